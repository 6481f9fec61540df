/*
 * Shows the time-attack result after GameManagerScript loads this scene. Start reads the GameOver,
 * Earning and Time keys, adds Earning to the saved TotalEarning, and shows the crash, time-up,
 * level-complete or skipped-level view with its sound. A completed or skipped level unlocks the
 * next LevelT when the played level was the highest unlocked one. The button handlers then replay
 * the level, advance LevelT and reload GamePlay at once or after a delay, or return to the main
 * menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour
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
    void Awake()
    {
        
    }
    /// <summary>
    /// Uses the first AudioSource that GetComponent finds on this object, which can be one that
    /// Start added.
    /// </summary>
    void PlayClickSoundG()
    {
        gameObject.GetComponent<AudioSource>().PlayOneShot(click);
    }
    void Start()
    {
        AdmobScript.instance.HideBannerView();
        AdmobScript.instance.ShowInterstital();

        // Runs on every visit to this scene, so each run's Earning is added once per load: a
        // TotalEarning of 1000 and an Earning of 150 give 1150.
        totalEarning = PlayerPrefs.GetInt("TotalEarning") + PlayerPrefs.GetInt("Earning");
        PlayerPrefs.SetInt("TotalEarning", totalEarning);
        if (PlayerPrefs.GetString("GameOver") == "TimeUp")
        {
            mAudioSource1 = gameObject.AddComponent<AudioSource>();
            mAudioSource1.clip = gameOverClip;
            mAudioSource1.Play();
            timeUp.SetActive(true);
            // GameManagerScript writes Time as 0 for both time-up and crash, so these views show 0
            // Sec.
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
            // Shows the accumulated total, not only this run's earning.
            earningTxt.text = " $ " + totalEarning;
            // Advances the unlock only when the level just played was the highest unlocked. With
            // UnlockedLevelT 3, finishing level 3 unlocks 4, but replaying level 2 changes
            // nothing.
            if (PlayerPrefs.GetInt("UnlockedLevelT") == PlayerPrefs.GetInt("LevelT"))
            {
                PlayerPrefs.SetInt("UnlockedLevelT", PlayerPrefs.GetInt("UnlockedLevelT") + 1);
            }
            if (PlayerPrefs.GetInt("LevelT") < 10)
            {

                levelComplete.SetActive(true);
                nextButton.SetActive(true);
            }
            // Level 10 shows the complete panel without the Next button.
            if (PlayerPrefs.GetInt("LevelT") == 10)
            {
                levelComplete.SetActive(true);
                nextButton.SetActive(false);
            }

        }

        // Plays for a completed level only; a skipped level plays it below.
        if (PlayerPrefs.GetString("GameOver") == "LevelComplete")
        {
            mAudioSource2 = gameObject.AddComponent<AudioSource>();
            mAudioSource2.clip = levelCompleteClip;
            mAudioSource2.Play();
        }


        // A skip writes Earning as 0, so TotalEarning is unchanged. Time and earnings are hidden,
        // and the same unlock rule as for a completion applies.
        if (PlayerPrefs.GetString("GameOver") == "LevelSkipped" && PlayerPrefs.GetInt("LevelT") < 15)
        {
            buttons.SetActive(false);
            if (PlayerPrefs.GetInt("LevelT") < 15)
            {
                mAudioSource1 = gameObject.AddComponent<AudioSource>();
                mAudioSource1.clip = levelCompleteClip;
                timeTxt.gameObject.SetActive(false);
                earningTxt.gameObject.SetActive(false);
                mAudioSource1.Play();
                skippedLevelText.text = "You Have Skip Level No " + PlayerPrefs.GetInt("LevelT");
                if (PlayerPrefs.GetInt("UnlockedLevelT") == PlayerPrefs.GetInt("LevelT"))
                {
                    PlayerPrefs.SetInt("UnlockedLevelT", PlayerPrefs.GetInt("UnlockedLevelT") + 1);
                }
                skipLevelDialogue.SetActive(true);
            }
        }
        
    }
    
	/// <summary>
	/// Closes the dialog, opens the store page and stores RateUs as 1.
	/// </summary>
	public void RateYes()
	{		
		dialog.SetActive(false);
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.speedgame");
		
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
    /// Reloads GamePlay without changing LevelT, so the same level starts again.
    /// </summary>
    public void Restart()
    {
        PlayClickSoundG();
        loading.SetActive(true);
        Application.LoadLevel("GamePlay");
    }

    /// <summary>
    /// Raises LevelT before reloading, and GameManagerScript.Start then picks the spawn point and
    /// time limit for the new value. At level 10 or above, nothing happens.
    /// </summary>
    public void Next()
    {
        if (PlayerPrefs.GetInt("LevelT") < 10)
        {
            levelComplete.SetActive(false);
            PlayClickSoundG();
            loading.SetActive(true);
            PlayerPrefs.SetInt("LevelT", PlayerPrefs.GetInt("LevelT") + 1);
            Application.LoadLevel("GamePlay");

        }
    }
    public void MainMenuFun()
    {
        SceneManager.LoadScene("MainManager");
    }

    /// <summary>
    /// skipLevelyesButton already set the time scale back to 1, so the scaled WaitForSeconds delay
    /// in the coroutine can finish.
    /// </summary>
    public void NextSkip()
    {
        if (PlayerPrefs.GetInt("LevelT") < 15)
        {
            skipLevelDialogue.SetActive(false);
            loading.SetActive(true);
            StartCoroutine(waitforNextLevel());
            print("CoRoutine...");

        }
    }

    IEnumerator RestartWait()
    {
        yield return new WaitForSeconds(2);
        StopCoroutine(RestartWait());
    }

    IEnumerator waitforNextLevel()
    {
        yield return new WaitForSeconds(2);
        // LevelT is increased only after the delay, so the scene reload reads the new value.
        PlayerPrefs.SetInt("LevelT", PlayerPrefs.GetInt("LevelT") + 1);
        SceneManager.LoadScene("GamePlay");
        StopCoroutine(waitforNextLevel());
    }
}
