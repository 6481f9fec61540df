/*
 * Runs the race level-selection panel. Start makes sure UnlockedLevel is at least 1, and Update
 * re-reads it every frame and enables that many level buttons, so an unlock made anywhere shows on
 * the next frame. LoadLevel stores the chosen Level, which GameManagerScript reads, and loads
 * GamePlay after two seconds. Back returns to the mode-selection panel after one second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelSelectionScript : MonoBehaviour
{

    public Button[] levelButton;
    public int levelNum = 1;
    private int unlockLevelNum;
    public GameObject unlockaddbutton;
    public GameObject loading;
    public GameObject levelSelectionPanelGamePlay;
    public GameObject levelselectionscript;
    public GameObject modeSelectionScript;
    public GameObject modeSelectionPanel;
    public AudioClip click;
    // Use this for initialization
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // A stored 0 means nothing is unlocked yet, so level 1 is unlocked by default.
        if (PlayerPrefs.GetInt("UnlockedLevel") == 0)
        {
            PlayerPrefs.SetInt("UnlockedLevel", 1);
            unlockLevelNum = PlayerPrefs.GetInt("UnlockedLevel");
        }
        else
        {
            unlockLevelNum = PlayerPrefs.GetInt("UnlockedLevel");
        }
        levelNum = 1;
        unlockLevels(unlockLevelNum);
        setLevelDefault();
    }
    void PlayClickSoundL()
    {
        gameObject.GetComponent<AudioSource>().PlayOneShot(click);
    }

    // Update is called once per frame
    void Update()
    {
        // Uses the value read on the previous frame, so the unlock button hides one frame after
        // UnlockedLevel reaches 10.
        if (unlockLevelNum == 10)
        {
            unlockaddbutton.SetActive(false);
        }
        unlockLevelNum = PlayerPrefs.GetInt("UnlockedLevel");
        unlockLevels(unlockLevelNum);
    }

    /// <summary>
    /// Enables the first num buttons, capped at the array length: num 3 enables buttons 0 to 2 and
    /// hides each one's second child. Later buttons keep their scene setup.
    /// </summary>
    void unlockLevels(int num)
    {
        for (int i = 0; i < num && i < levelButton.Length; i++)
        {
            levelButton[i].transform.GetComponent<Image>().color = new Color(255, 255, 255, 1);
            levelButton[i].GetComponent<Button>().interactable = true;
            levelButton[i].transform.GetChild(1).gameObject.SetActive(false);
        }
    }

    void setLevelDefault()
    {
        for (int i = 0; i < levelButton.Length; i++)
        {
            int j = i + 1;
        }
    }

    /// <summary>
    /// level comes from the button and is one-based, matching the Level - 1 indexing in
    /// GameManagerScript.
    /// </summary>
    public void LoadLevel(int level)
    {

        PlayClickSoundL();
        loading.SetActive(true);
        PlayerPrefs.SetInt("Level", level);
        StartCoroutine(waitforLevel());
    }

    public void levelunlockadd()
    {
        // Unlocks one more level and refreshes the buttons at once, without waiting for Update.
        PlayerPrefs.SetInt("UnlockedLevel", PlayerPrefs.GetInt("UnlockedLevel") + 1);
        unlockLevelNum = PlayerPrefs.GetInt("UnlockedLevel");
        unlockLevels(unlockLevelNum);
    }

    public void Back()
    {
        loading.SetActive(true);
        StartCoroutine(waitBack());
    }
    IEnumerator waitBack()
    {
        yield return new WaitForSeconds(1);
        levelSelectionPanelGamePlay.SetActive(false);
        levelselectionscript.SetActive(false);
        modeSelectionPanel.SetActive(true);
        modeSelectionScript.SetActive(true);
        loading.SetActive(false);
        StopCoroutine(waitBack());
    }

    IEnumerator waitforLevel()
    {
        // Hides the banner before the wait; the two-second delay counts scaled time.
        AdmobScript.instance.HideBannerView();
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene("GamePlay");
        StopCoroutine(waitforLevel());
    }



}
