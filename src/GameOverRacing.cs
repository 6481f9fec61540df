/*
 * Start runs once when the race result scene loads. It adds the saved Earning to TotalEarning,
 * picks the crash, time-up, complete or skipped view from the GameOver key, and plays the matching
 * clip. A completed or skipped race unlocks the next Level only when it was the highest unlocked
 * one. Next and NextSkip then raise Level and reload GamePlay, where GameManagerScript reads it.
 * Instance points at this object from its Start onward.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Race-mode result screen. The same flow as GameOver, but it uses the Level and
/// UnlockedLevel keys.
/// </summary>
public class GameOverRacing : MonoBehaviour
{
    public AudioClip click;
    public GameObject skipLevelDialogue;
    public GameObject NextBtnSkip;
    public GameObject crash;
    public GameObject timeUp;
    public GameObject levelComplete;
    public GameObject buttons;
    public GameObject nextButton;
    public GameObject loading;
	public GameObject dialog;
    public AudioClip levelCompleteClip, gameOverClip;
    private AudioSource mAudioSource1, mAudioSource2;
    public Text earningTxt, timeTxt, skippedLevelText;
    public int totalEarning;
    private RaycastHit hit;
    private Ray myRay;

    /// <summary>
    /// Set in Start, so Instance gives other scripts this result screen only after that point.
    /// </summary>
    private static GameOverRacing _instance;

    public static GameOverRacing Instance
    {
        get
        {
            return _instance;
        }
    }
    void Awake()
    {
        
    }
    /// <summary>
    /// Plays through the first AudioSource that GetComponent finds on this object, which can be one
    /// added in Start.
    /// </summary>
    void PlayClickSoundGT()
    {
        gameObject.GetComponent<AudioSource>().PlayOneShot(click);
    }
    void Start()
    {
        AdmobScript.instance.HideBannerView();
        AdmobScript.instance.ShowInterstital();
        _instance = this;
        // Adds the Earning that GameManagerScript wrote for the run.
        totalEarning = PlayerPrefs.GetInt("TotalEarning") + PlayerPrefs.GetInt("Earning");
        PlayerPrefs.SetInt("TotalEarning", totalEarning);
        if (PlayerPrefs.GetString("GameOver") == "TimeUp")
        {
            mAudioSource1 = gameObject.AddComponent<AudioSource>();
            mAudioSource1.clip = gameOverClip;
            mAudioSource1.Play();
            timeUp.SetActive(true);
            // Time is 0 for time-up and crash runs, because GameManagerScript writes 0 in both
            // cases.
            timeTxt.text = " " + PlayerPrefs.GetInt("Time") + " Sec";
            earningTxt.text = " $ 0";
        }
        if (PlayerPrefs.GetString("GameOver") == "Crash")
        {
            mAudioSource1 = gameObject.AddComponent<AudioSource>();
            mAudioSource1.clip = gameOverClip;
            mAudioSource1.Play();
            crash.SetActive(true);
            timeTxt.text = " " + PlayerPrefs.GetInt("Time") + " Sec";
            earningTxt.text = " $ 0";
        }

        if (PlayerPrefs.GetString("GameOver") == "LevelComplete")
        {
            timeTxt.text = " " + PlayerPrefs.GetInt("Time") + " Sec";
            // Shows the accumulated total rather than this race's earning alone.
            earningTxt.text = " $ " + totalEarning;
            // With UnlockedLevel 5, finishing race 5 unlocks 6, while finishing race 3 leaves 5
            // unchanged.
            if (PlayerPrefs.GetInt("UnlockedLevel") == PlayerPrefs.GetInt("Level"))
            {
                PlayerPrefs.SetInt("UnlockedLevel", PlayerPrefs.GetInt("UnlockedLevel") + 1);
            }
            if (PlayerPrefs.GetInt("Level") < 10)
            {

                levelComplete.SetActive(true);
                nextButton.SetActive(true);
            }
            // Race 10 shows the complete panel with no Next button.
            if (PlayerPrefs.GetInt("Level") == 10)
            {
                levelComplete.SetActive(true);
                nextButton.SetActive(false);
            }

        }

        // Only a completion plays the clip here; the skipped view below adds its own source for
        // it.
        if (PlayerPrefs.GetString("GameOver") == "LevelComplete")
        {
            mAudioSource2 = gameObject.AddComponent<AudioSource>();
            mAudioSource2.clip = levelCompleteClip;
            mAudioSource2.Play();
        }


        // Earning is 0 for a skip, so TotalEarning stays the same, and the time and earnings texts
        // are hidden.
        if (PlayerPrefs.GetString("GameOver") == "LevelSkipped" && PlayerPrefs.GetInt("Level") < 15)
        {
            buttons.SetActive(false);
            if (PlayerPrefs.GetInt("Level") < 15)
            {
                mAudioSource1 = gameObject.AddComponent<AudioSource>();
                mAudioSource1.clip = levelCompleteClip;
                timeTxt.gameObject.SetActive(false);
                earningTxt.gameObject.SetActive(false);
                mAudioSource1.Play();
                skippedLevelText.text = "You Have Skip Level No " + PlayerPrefs.GetInt("Level");
                // Unlocks the next level only when the skipped level is the highest unlocked one.
                if (PlayerPrefs.GetInt("UnlockedLevel") == PlayerPrefs.GetInt("Level"))
                {
                    PlayerPrefs.SetInt("UnlockedLevel", PlayerPrefs.GetInt("UnlockedLevel") + 1);
                }
                skipLevelDialogue.SetActive(true);
            }
        }
    }

    public void RateYes()
    {
        dialog.SetActive(false);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.driftgame");
        PlayerPrefs.SetInt("RateUs",1);
    }

    public void RateNo()
    {
        dialog.SetActive(false);
    }

    public void RateNow()
    {

    }

    public void RateLater()
    {

    }

    /// <summary>
    /// Reloads GamePlay with Level unchanged, so the same race is played again.
    /// </summary>
    public void Restart()
    {
        PlayClickSoundGT();
        loading.SetActive(true);
        Application.LoadLevel("GamePlay");
    }

    /// <summary>
    /// Raises Level by one before reloading, so GameManagerScript places the car and enemy for the
    /// next race. From race 10 on, nothing happens.
    /// </summary>
    public void Next()
    {        
        if (PlayerPrefs.GetInt("Level") < 10)
        {
            levelComplete.SetActive(false);
            PlayClickSoundGT();
            loading.SetActive(true);

            PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
            Application.LoadLevel("GamePlay");

        }
    }
    public void MainMenuFun()
    {
        SceneManager.LoadScene("MainManager");
    }

    /// <summary>
    /// Relies on skipLevelyesButton having restored the time scale to 1, so the scaled delay in
    /// waitforNextLevel can end.
    /// </summary>
    public void NextSkip()
    {
        if (PlayerPrefs.GetInt("Level") < 15)
        {
            skipLevelDialogue.SetActive(false);
            loading.SetActive(true);
            StartCoroutine(waitforNextLevel());
            print("CoRoutine...");

        }
    }

    /// <summary>
    /// Reloads GamePlay after two seconds of scaled time.
    /// </summary>
    IEnumerator RestartWait()
    {
        yield return new WaitForSeconds(2);
        Application.LoadLevel("GamePlay");
        StopCoroutine(RestartWait());
    }

    /// <summary>
    /// Waits two seconds of scaled time, then raises Level by one, so skipping race 4 starts race
    /// 5.
    /// </summary>
    IEnumerator waitforNextLevel()
    {
        yield return new WaitForSeconds(2);
        PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 1);
        SceneManager.LoadScene("GamePlay");
        StopCoroutine(waitforNextLevel());
    }



}
