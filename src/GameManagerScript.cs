/*
 * Runs one play session in the GamePlay scene. Awake reads the saved Mode and shows the objects
 * for time attack (0) or racing (1). Start picks the saved vehicle, places it on the spawn point
 * for the saved level and sets the time limit. Each frame, Update counts the remaining time down
 * through gameCalculation, which derives the time bar fraction and the earning band. On
 * completion, time-out or crash, it writes Earning, Time and GameOver to PlayerPrefs and loads the
 * Game Over scene, whose scripts read those keys. The pause, resume, skip and restart handlers
 * change isPause and Time.timeScale together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public class GameManagerScript : MonoBehaviour
{
    public GameObject car;
    public GameObject car1, car2, car3, car4, car5, car6,car7;
    public GameObject pauseMenu;
    public GameObject SkipLevelDialog;
    public Text timeText;
    /// <summary>
    /// While true, gameCalculation stops subtracting frame time from mytime; pauseFunction and
    /// skipLevelButtonClick set it and resumeFunction clears it.
    /// </summary>
    public bool isPause;
    /// <summary>
    /// Set by gameOverFunction or from another script. Once true, timeBarValue stops updating, and
    /// gameCalculation reports a crash unless time has already run out.
    /// </summary>
    public bool gameOver;
    /// <summary>
    /// When true and the run is not over, gameCalculation saves the earning and the whole seconds
    /// left and loads the Game Over scene as LevelComplete.
    /// </summary>
    public bool endPosition = false;
	/// <summary>
	/// Remaining time as a TimeSpan, rebuilt from mytime each frame only to format timeText.
	/// </summary>
	TimeSpan remainTime; 
    /// <summary>
    /// Seconds left. setLevelValues sets it in time attack and Awake sets it to 9999 in racing; it
    /// falls by frame time while not paused.
    /// </summary>
    public float mytime;
    /// <summary>
    /// Fraction of the starting time left: 1 at Start, falling toward 0, where the run ends as
    /// TimeUp.
    /// </summary>
    public float timeBarValue;
    /// <summary>
    /// Starting value of mytime, kept as the denominator for timeBarValue.
    /// </summary>
    public float totalTime;
    public int lifes;
    /// <summary>
    /// Reward band chosen from timeBarValue each frame: 200, 150, 100 or 0.
    /// </summary>
    public int earning;
    public GameObject enemyCarstooff;
    private RaycastHit hit;
    private Ray myRay,ray;
    public Touch touch;
    public GameObject parkingPoint;
    public GameObject spawnPoint, spawnPointTimeAttack;
    public GameObject EnemyCars;

    /// <summary>
    /// Each of the three loops in Start appends parkingPoint's children from index 0, so the same
    /// child can be added more than once.
    /// </summary>
    List<GameObject> parkingPoints = new List<GameObject>();
    List<GameObject> spawnPoints = new List<GameObject>();
    List<GameObject> spawnPointsTimeAttack = new List<GameObject>();
    /// <summary>
    /// Filled from the children of EnemyCars; Start leaves only the one at index Level - 1 active.
    /// </summary>
    public List<GameObject> enemyCarsList = new List<GameObject>();

    /// <summary>
    /// One waypoint set per race level, indexed by Level - 1; Awake leaves only the current set
    /// active.
    /// </summary>
    public List<GameObject> WaypointsList = new List<GameObject>();
    public List<GameObject> BrakepointsList = new List<GameObject>();

    bool consumeLifeFlag;

    public GameObject Loading;
    public GameObject skipBtn;
    public Image driftImage;
    public GameObject timeImage;
    public GameObject Dimage;
    public GameObject Laps;

    /// <summary>
    /// Assigned in Start rather than Awake, so other scripts reach this object through Instance
    /// only after this Start has run.
    /// </summary>
    private static GameManagerScript _instance;

    public static GameManagerScript Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Runs before Start, so the objects for the mode are already shown or hidden when Start places
    /// the car.
    /// </summary>
    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // if mode is 0 then mode is time attack ,, if equal to 1 then mode is proper racing game
        if (PlayerPrefs.GetInt("Mode") == 0)    // time attack
        {
            EnemyCars.SetActive(false);
            timeImage.SetActive(true);
            Laps.SetActive(false);
        }
        if (PlayerPrefs.GetInt("Mode") == 1)   // racing game
        {
            // Level is one-based and must lie between 1 and the list size. Level 3, for example,
            // activates element 2 of both WaypointsList and BrakepointsList.
            int idx = PlayerPrefs.GetInt("Level");          // check which level is active
            for (int i = 0; i < WaypointsList.Count; i++)   // deactivate all the way points
            {
                WaypointsList[i].SetActive(false);
            }
            WaypointsList[idx - 1].SetActive(true);         // now activate only that set  of way points that is current active

            // now do the same for brake points
            for (int i = 0; i < BrakepointsList.Count; i++)   // deactivate all the brake points
            {
                BrakepointsList[i].SetActive(false);
            }
            BrakepointsList[idx - 1].SetActive(true);       // now activate only that set  of brake points that is current active

            parkingPoint.SetActive(false);
            EnemyCars.SetActive(true);
            // With a 9999 s limit, timeBarValue stays near 1 for a long time: after 100 s it is
            // about 0.99, inside the 200 earning band. The time text is hidden in this mode.
            mytime=9999;
            timeText.enabled=false;
            timeImage.SetActive(false);
            Dimage.SetActive(false);
        }
    }

    void Start()
    {
        AdsController.instance.ShowBannerTC();
        _instance = this;

        // Maps the saved quality choices 0, 1 and 2 to Unity quality levels 2, 3 and 5; any other
        // value leaves the current level unchanged.
        if(PlayerPrefs.GetInt("quality") == 0)
        {
            QualitySettings.SetQualityLevel(2);
        }
        if(PlayerPrefs.GetInt("quality") == 1)
        {
            QualitySettings.SetQualityLevel(3);
        }
        if(PlayerPrefs.GetInt("quality") == 2)
        {
           QualitySettings.SetQualityLevel(5);
        }
        

        // Time.timeScale is global and outlives scene loads, so it is reset here in case a
        // previous scene left it at 0.
        Time.timeScale = 1.0f;
        gameOver = false;
		remainTime = TimeSpan.FromSeconds(mytime); 
        // spawnPoint children are indexed by Level - 1 for racing and spawnPointTimeAttack
        // children by LevelT - 1 for time attack. parkingPoint must have at least as many children
        // as each of these parents, or GetChild throws.
        for (int i = 0; i < spawnPoint.transform.childCount; i++)
        {
            spawnPoints.Add(spawnPoint.transform.GetChild(i).gameObject);
            parkingPoints.Add(parkingPoint.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < spawnPointTimeAttack.transform.childCount; i++)
        {
            spawnPointsTimeAttack.Add(spawnPointTimeAttack.transform.GetChild(i).gameObject);
            parkingPoints.Add(parkingPoint.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < EnemyCars.transform.childCount; i++)
        {
            enemyCarsList.Add(EnemyCars.transform.GetChild(i).gameObject);
            parkingPoints.Add(parkingPoint.transform.GetChild(i).gameObject);
        }
        // Must run before totalTime is copied, so that the time-attack limit becomes the
        // denominator. For LevelT 4, mytime and totalTime both become 290.
        setLevelValues();
        totalTime = mytime;
        // Starts full; gameCalculation recomputes it on the first Update.
        timeBarValue = 1.0f;
        consumeLifeFlag = true;
        // All seven vehicles start hidden, so that only the chosen one is shown. A Vehicle value
        // outside 1 to 7 keeps the car assigned in the Inspector.
        car1.SetActive(false);
        car2.SetActive(false);
        car3.SetActive(false);
        car4.SetActive(false);
        car5.SetActive(false);
        car6.SetActive(false);
        car7.SetActive(false);
        if (PlayerPrefs.GetInt("Vehicle") == 1)
        {
            car = car1;
        }
        if (PlayerPrefs.GetInt("Vehicle") == 2)
        {
            car = car2;
        }

        if (PlayerPrefs.GetInt("Vehicle") == 3)
        {
            car = car3;
        }

        if (PlayerPrefs.GetInt("Vehicle") == 4)
        {
            car = car4;
        }
        if (PlayerPrefs.GetInt("Vehicle") == 5)
        {
            car = car5;
        }
        if (PlayerPrefs.GetInt("Vehicle") == 6)
        {
            car = car6;
        }
        if (PlayerPrefs.GetInt("Vehicle") == 7)
        {
            car = car7;
        }

        // Racing uses the Level key and spawnPoints, and time attack uses LevelT and
        // spawnPointsTimeAttack; both are one-based, so LevelT 2 places the car on the second
        // time-attack spawn point.
        if (PlayerPrefs.GetInt("Mode") == 1)
        {
            int idx = PlayerPrefs.GetInt("Level");
            car.transform.position = spawnPoints[idx - 1].transform.position;
            car.transform.rotation = spawnPoints[idx - 1].transform.rotation;
            car.SetActive(true);
        }
        if (PlayerPrefs.GetInt("Mode") == 0)
        {
            int idx = PlayerPrefs.GetInt("LevelT");
            car.transform.position = spawnPointsTimeAttack[idx - 1].transform.position;
            car.transform.rotation = spawnPointsTimeAttack[idx - 1].transform.rotation;
            car.SetActive(true);
        }
        // The enemy car is chosen by Level in both modes. In time attack, Awake deactivated the
        // EnemyCars parent, so the activated child stays hidden.
        int num = PlayerPrefs.GetInt("Level");
        for (int i = 0; i < enemyCarsList.Count; i++)
        {
            enemyCarsList[i].SetActive(false);
        }
        enemyCarsList[num - 1].SetActive(true);
    }

    void Update()
    {
            // remainTime is rebuilt before gameCalculation subtracts this frame's time, so the
            // text shows the value from the start of the frame.
            remainTime = TimeSpan.FromSeconds(mytime); 
            gameCalculation();
            timeText.text = " " + mytime.ToString("0");
            // TimeSpan.ToString gives hh:mm:ss, with a fraction when there is one. Above 60 s,
            // characters 4 to 7 give m:ss, so 250.3 s (00:04:10.3000000) shows 4:10. Otherwise
            // characters 6 and 7 give the seconds, so 45.2 s shows 45 Sec.
            if( remainTime > TimeSpan.FromSeconds(60))
            {
                timeText.text =" "  + remainTime.ToString().Substring(4,4);
            }
            else
            {
                timeText.text = " " + remainTime.ToString().Substring(6,2)  + " Sec";
            }
    }

    /// <summary>
    /// Called once per frame from Update. It first counts time down, then checks for completion,
    /// time-out and crash, each of which writes the result keys and loads Game Over, and it updates
    /// the earning band last.
    /// </summary>
    public void gameCalculation()
    {
        if (!isPause)
        {
            mytime = mytime - Time.deltaTime;
            if (!gameOver)
            {
                // Subtracts one more frame's time before dividing by totalTime. With totalTime 250
                // and mytime 100, the result is just under 0.4.
                timeBarValue = ((mytime - Time.deltaTime) / totalTime);
            }
        }
        // The earning saved here is the band set on the previous frame, because the bands are
        // recomputed below. Time is truncated, so 87.9 s left is stored as 87.
        if (endPosition && !gameOver)
        {
            PlayerPrefs.SetInt("Earning", earning);
            PlayerPrefs.SetInt("Time", (int)mytime);
            PlayerPrefs.SetString("GameOver", "LevelComplete");
            Application.LoadLevel("Game Over");
        }
        // Running out of time takes precedence: a crash is reported only while timeBarValue is
        // still above 0.
        if (timeBarValue <= 0.0f)
        {
            gameOver = true;
            PlayerPrefs.SetInt("Earning", 0);
            PlayerPrefs.SetInt("Time", 0);
            PlayerPrefs.SetString("GameOver", "TimeUp");
            Application.LoadLevel("Game Over");
        }
        else if (gameOver)
        {
            gameOver = true;
            PlayerPrefs.SetString("GameOver", "Crash");
            PlayerPrefs.SetInt("Earning", 0);
            PlayerPrefs.SetInt("Time", 0);
            Application.LoadLevel("Game Over");
        }
        // The bands are checked in order, and later ones win at shared edges: 0.5 gives 150 and
        // 0.3 gives 100. For a 250 s limit with 100 s left, timeBarValue is about 0.4, so earning
        // is 150.
        if (timeBarValue <= 2.9f && timeBarValue >= 0.5f)
        {
            earning = 200;
        }
        if (timeBarValue <= 0.5f && timeBarValue >= 0.3f)
        {
            earning = 150;
        }
        if (timeBarValue <= 0.3f && timeBarValue > 0.0f)
        {
            earning = 100;
        }
        if (timeBarValue <= 0.0f)
        {
            earning = 0;
        }
    }

    /// <summary>
    /// Ends the run at once as a crash with no earning, writing the same keys as the crash branch
    /// in gameCalculation.
    /// </summary>
    public void gameOverFunction()
    {
        gameOver = true;
        PlayerPrefs.SetInt("Earning", 0);

        PlayerPrefs.SetInt("Time", 0);
        PlayerPrefs.SetString("GameOver", "Crash");
        Application.LoadLevel("Game Over");
    }



    /// <summary>
    /// Only stops the countdown and shows the menu; PauseBtnFun also sets Time.timeScale to 0 so
    /// the rest of the game freezes.
    /// </summary>
    public void pauseFunction()
    {
        isPause = true;
        pauseMenu.SetActive(true);
    }

    /// <summary>
    /// The time scale is restored by the callers ResumeFun and skipLevelNoButton, not here.
    /// </summary>
    public void resumeFunction()
    {
        isPause = false;
        pauseMenu.SetActive(false);
    }



    /// <summary>
    /// Sets the time-attack limit and life count from LevelT, for example 310 s and 3 lives for
    /// LevelT 5. Racing mode, and any LevelT outside 0 to 15, keep the current mytime and lifes.
    /// </summary>
    void setLevelValues()
    {
        if (PlayerPrefs.GetInt("Mode") == 0)
        {
            switch (PlayerPrefs.GetInt("LevelT"))
            {
            case 0:
                mytime = 250f;
                lifes = 10;
                break;
            case 1:
                mytime = 250f;
                lifes = 3;
                break;
            case 2:
                mytime = 250f;
                lifes = 3;
                break;
            case 3:
                mytime = 270f; 
                lifes = 3;
                break;
            case 4:
                mytime = 290f;
                lifes = 3;
                break;
            case 5:
                mytime = 310f;
                lifes = 3;
                break;
            case 6:
                mytime = 350f;
                lifes = 3;
                break;
            case 7:
                mytime = 350f;
                lifes = 3;
                break;
            case 8:
                mytime = 400f;
                lifes = 3;
                break;
            case 9:
                mytime = 400f;
                lifes = 3;
                break;
            case 10:
                mytime = 400f;
                lifes = 3;
                break;
            case 11:
                mytime = 400f;
                lifes = 3;
                break;
            case 12:
                mytime = 400f;
                lifes = 3;
                break;
            case 13:
                mytime = 400f;
                lifes = 3;
                break;
            case 14:
                mytime = 400f;
                lifes = 3;
                break;
            case 15:
                mytime = 400f;
                lifes = 3;
                break;
            }
        }
    }


    public void PauseBtnFun()
    {
        // A time scale of 0 stops physics and scaled time along with the countdown.
        Time.timeScale = 0;
        pauseFunction();

    }
    public void MainMenuFun()
    {
        // Restored before loading because the time scale carries over into the next scene.
        Time.timeScale = 1;
        Application.LoadLevel("MainManager");
    }

    public void ResumeFun()
    {
        resumeFunction();
        Time.timeScale = 1;
    }

    /// <summary>
    /// Freezes play in the same way as a pause while the skip dialog is open; skipLevelNoButton
    /// undoes both.
    /// </summary>
    public void skipLevelButtonClick()
    {
        isPause = true;
        Time.timeScale = 0;
        SkipLevelDialog.SetActive(true);
    }

    public void skipLevelyesButton()
    {

        // Sets back the timeScale of 0 from skipLevelButtonClick, and earns nothing. Time keeps the
        // value from the previous run.
        Time.timeScale = 1;
        PlayerPrefs.SetInt("Earning", 0);
        PlayerPrefs.SetString("GameOver", "LevelSkipped");
        Application.LoadLevel("Game Over");
    }

    public void skipLevelNoButton()
    {
        Time.timeScale = 1;
        SkipLevelDialog.SetActive(false);
        // Clears isPause and also hides the pause menu, even though this path did not open it.
        resumeFunction();
    }

    public void RestartFun()
    {
        // Must be back at 1 before the coroutine starts, since WaitForSeconds counts scaled time
        // and would not finish at 0.
        Time.timeScale = 1;
        Loading.SetActive(true);
        StartCoroutine(wait());
    }

    /// <summary>
    /// Reloads GamePlay after two seconds with Loading shown, so the same saved mode, level and
    /// vehicle are played again.
    /// </summary>
    IEnumerator wait()
    {
        yield return new WaitForSeconds(2f);
        Application.LoadLevel("GamePlay");
        StopCoroutine(wait());
    }

}
