/*
 * Checks the game scripts end to end by feeding Program.Run the same command lines a user would
 * type. It then reads the results from PlayerPrefs, Engine.scene, GameObject.Find and the captured
 * console text. Time passes only through commands: "frames n" advances n × 0.02 s of scaled time,
 * and "call" and "set" each add one frame. Several tests assert twice around a wait, first that
 * nothing has happened yet and then that it has, to bound when a delayed step fires.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job, fed through the start's commands on its own scenes, then the rules the jobs rest
/// on. The engine stand-in's state is global, so the tests of this one class run one at a time.
/// </summary>
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this resets the global prefs and timeScale,
    /// which an earlier test may have left at 0. Engine.objects is not cleared here; the first load
    /// in each test clears it.
    /// </summary>
    public JobTests()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Scenes.Register();
    }

    /// <summary>
    /// Runs the start's command lines and returns what they printed.
    /// </summary>
    static string Run(params string[] lines)
    {
        // Console output is redirected so the returned string holds only what these lines printed,
        // and the finally block restores the console even if Program.Run throws.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            // Program.Run trims each line, so any carriage returns left after joining with "\n" do
            // no harm.
            Program.Run(new StringReader(string.Join("\n", lines)));
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    static T Script<T>()
    {
        // Scenes names each script's object after the script's class. Find skips inactive objects,
        // so this throws NullReferenceException when the script's object is hidden.
        return GameObject.Find(typeof(T).Name).GetComponent<T>();
    }

    static bool Shown(string name)
    {
        // True only when the object and every one of its parents are active.
        return GameObject.Find(name) != null;
    }

    /// <summary>
    /// A time-attack run (Mode 0) of LevelT 1, 250 s.
    /// </summary>
    static void TimeAttack()
    {
        // The clock starts at 250 s, which ClockPauseAndResume expects to show as " 4:10" (4 × 60
        // + 10).
        Run("pref Mode 0", "pref LevelT 1", "pref Level 1", "pref Vehicle 1", "load GamePlay");
    }

    [Fact]
    public void LevelPicker()
    {
        // Starting from UnlockedLevel 3, levelunlockadd is expected to raise it to 4, enabling
        // buttons 1 to 4 and hiding their locks, while button 5 stays locked.
        Run("pref UnlockedLevel 3", "load MainManager", "call LevelSelectionScript levelunlockadd");
        Assert.Equal(4, PlayerPrefs.GetInt("UnlockedLevel"));
        Assert.True(GameObject.Find("levelButton4").GetComponent<Button>().interactable);
        Assert.False(Shown("levelButton4.lock"));
        Assert.False(GameObject.Find("levelButton5").GetComponent<Button>().interactable);
        Assert.True(Shown("levelButton5.lock"));

        // 45 frames (0.9 s) are not enough for the panel switch, but 10 more (1.1 s in all) are.
        Run("call LevelSelectionScript Back", "frames 45");
        Assert.False(Shown("modeSelectionPanel"));
        Run("frames 10");
        Assert.True(Shown("modeSelectionPanel") && Shown("modeSelectionScript"));
        Assert.False(Shown("levelSelectionPanelGamePlay") || Shown("LevelSelectionScript") || Shown("loading"));

        // With no prefs at all, loading the menu is expected to store UnlockedLevel 1.
        PlayerPrefs.DeleteAll();
        Run("load MainManager");
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockedLevel"));
        Assert.True(GameObject.Find("levelButton1").GetComponent<Button>().interactable);
        // After 94 frames (1.88 s), the menu is still loaded with the loading object shown; 10
        // more frames print "load GamePlay", the line Engine.LoadScene writes.
        Run("call LevelSelectionScript LoadLevel 3", "frames 94");
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
        Assert.True(Shown("loading"));
        Assert.Equal("MainManager", Engine.scene);
        Assert.Contains("load GamePlay", Run("frames 10"));
    }

    [Fact]
    public void TimeAttackSetUp()
    {
        // The mappings asserted are Vehicle 3 to car3, LevelT 4 to spawnPointTimeAttack4 with 290
        // s on the clock, and quality pref 1 to quality level 3.
        Run("pref Mode 0", "pref LevelT 4", "pref Level 1", "pref Vehicle 3", "pref quality 1", "load GamePlay");
        GameManagerScript game = Script<GameManagerScript>();
        Assert.Same(game.car3, game.car);
        Assert.True(Shown("car3"));
        Assert.False(Shown("car1"));
        Assert.Equal(GameObject.Find("spawnPointTimeAttack4").transform.position, game.car.transform.position);
        Assert.Equal(290f, game.totalTime);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.False(Shown("EnemyCars") || Shown("Laps"));
        Assert.True(Shown("timeImage"));
    }

    [Fact]
    public void RaceSetUp()
    {
        // Level 5 is expected to show only the fifth waypoint, brakepoint and enemy group and to
        // put car2 at spawnPoint5, (5, 0, 1).
        Run("pref Mode 1", "pref Level 5", "pref Vehicle 2", "load GamePlay");
        GameManagerScript game = Script<GameManagerScript>();
        Assert.True(Shown("WaypointsList5") && Shown("BrakepointsList5"));
        Assert.False(Shown("WaypointsList4") || Shown("BrakepointsList6"));
        Assert.False(Shown("parkingPoint"));
        Assert.True(Shown("EnemyCars5"));
        Assert.False(Shown("EnemyCars4"));
        Assert.Equal(GameObject.Find("spawnPoint5").transform.position, game.car2.transform.position);
        Assert.True(Shown("car2"));
        Assert.False(game.timeText.enabled);
        Assert.False(Shown("timeImage"));
    }

    [Fact]
    public void ClockPauseAndResume()
    {
        TimeAttack();
        GameManagerScript game = Script<GameManagerScript>();
        Run("frames 1");
        Assert.Equal(" 4:10", game.timeText.text);
        // Program.Set runs one frame after writing, so the text already reflects mytime 30.5.
        Run("set GameManagerScript mytime 30.5");
        Assert.Equal(" 30 Sec", game.timeText.text);

        // While paused, mytime must not change over 50 frames; after ResumeFun, a single frame
        // must lower it.
        Run("call GameManagerScript PauseBtnFun");
        float paused = game.mytime;
        Run("frames 50");
        Assert.Equal(paused, game.mytime);
        Assert.True(Shown("pauseMenu"));
        Run("call GameManagerScript ResumeFun", "frames 1");
        Assert.False(Shown("pauseMenu"));
        Assert.True(game.mytime < paused);
    }

    [Fact]
    public void FinishWritesTheResult()
    {
        TimeAttack();
        // Setting endPosition and the frame it runs both write the result and load Game Over,
        // because a pending scene loads at the end of that same frame.
        Run("frames 10", "set GameManagerScript endPosition true");
        Assert.Equal(200, PlayerPrefs.GetInt("Earning"));
        Assert.Equal(249, PlayerPrefs.GetInt("Time"));
        Assert.Equal("LevelComplete", PlayerPrefs.GetString("GameOver"));
        Assert.Equal("Game Over", Engine.scene);
    }

    [Fact]
    public void TimeUpAndCrashEarnNothing()
    {
        TimeAttack();
        // mytime 1 runs out within 50 frames (1 s), and the earning of 70 must be reset to 0.
        Run("pref Earning 70", "set GameManagerScript mytime 1", "frames 50");
        Assert.Equal("TimeUp", PlayerPrefs.GetString("GameOver"));
        Assert.Equal(0, PlayerPrefs.GetInt("Earning"));

        TimeAttack();
        // Calling gameOverFunction directly and setting the gameOver flag must both give the Crash
        // result.
        Run("pref Earning 70", "call GameManagerScript gameOverFunction");
        Assert.Equal("Crash", PlayerPrefs.GetString("GameOver"));
        Assert.Equal(0, PlayerPrefs.GetInt("Earning"));

        TimeAttack();
        Run("pref Earning 70", "set GameManagerScript gameOver true");
        Assert.Equal("Crash", PlayerPrefs.GetString("GameOver"));
        Assert.Equal(0, PlayerPrefs.GetInt("Earning"));
        Assert.Equal("Game Over", Engine.scene);
    }

    [Fact]
    public void RestartMainMenuAndSkip()
    {
        TimeAttack();
        Run("call GameManagerScript RestartFun", "frames 94");
        Assert.True(Shown("Loading"));
        Assert.Contains("load GamePlay", Run("frames 10"));

        Run("call GameManagerScript MainMenuFun");
        Assert.Equal("MainManager", Engine.scene);

        TimeAttack();
        // The skip dialog is expected to stop scaled time (timeScale 0); "No" restores it and
        // clears isPause.
        Run("call GameManagerScript skipLevelButtonClick");
        Assert.True(Shown("SkipLevelDialog"));
        Assert.Equal(0, Time.timeScale);
        Run("call GameManagerScript skipLevelNoButton");
        Assert.False(Shown("SkipLevelDialog"));
        Assert.False(Script<GameManagerScript>().isPause);
        Assert.Equal(1, Time.timeScale);

        // Skipping goes to Game Over with timeScale back at 1 and TotalEarning left at 5, so a
        // skip earns nothing.
        Run("pref Earning 70", "pref TotalEarning 5", "call GameManagerScript skipLevelButtonClick", "call GameManagerScript skipLevelyesButton");
        Assert.Equal("Game Over", Engine.scene);
        Assert.True(Shown("skipLevelDialogue"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(5, PlayerPrefs.GetInt("TotalEarning"));
    }

    /// <summary>
    /// Each result screen, with its mode's level keys.
    /// </summary>
    [Theory]
    [InlineData(0, "GameOver", "LevelT", "UnlockedLevelT")]
    [InlineData(1, "GameOverRacing", "Level", "UnlockedLevel")]
    public void ResultScreen(int mode, string screen, string level, string unlocked)
    {
        // Kept as an array so each part can reset the level keys, because Next and NextSkip change
        // them.
        string[] result = { "pref Mode " + mode, "pref " + level + " 3", "pref " + unlocked + " 3", "pref TotalEarning 10" };
        Run(result);
        Run("pref GameOver TimeUp", "pref Time 0", "load Game Over");
        Assert.True(Shown("timeUp"));
        Assert.Equal(" $ 0", GameObject.Find("earningTxt").GetComponent<Text>().text);
        Run("pref GameOver Crash", "load Game Over");
        Assert.True(Shown("crash"));
        Run("call " + screen + " Restart");
        Assert.Equal("GamePlay", Engine.scene);

        Run(result);
        // The total goes from 10 to 160 by adding Earning 150, and completing level 3, the highest
        // unlocked, raises the unlock to 4.
        Run("pref GameOver LevelComplete", "pref Earning 150", "pref Time 120", "load Game Over");
        Assert.Equal(160, PlayerPrefs.GetInt("TotalEarning"));
        Assert.Equal(" $ 160", GameObject.Find("earningTxt").GetComponent<Text>().text);
        Assert.Equal(" 120 Sec", GameObject.Find("timeTxt").GetComponent<Text>().text);
        Assert.Equal(4, PlayerPrefs.GetInt(unlocked));
        Assert.True(Shown("levelComplete") && Shown("nextButton"));
        // RateYes is expected to open an https link through Application.OpenURL, which prints
        // "open " plus the URL.
        Assert.Contains("open https://", Run("call " + screen + " RateYes"));
        Assert.Equal(1, PlayerPrefs.GetInt("RateUs"));
        Assert.False(Shown("dialog"));
        Run("call " + screen + " Next");
        Assert.Equal(4, PlayerPrefs.GetInt(level));
        Assert.Equal("GamePlay", Engine.scene);

        Run(result);
        Run("pref GameOver LevelSkipped", "load Game Over", "call " + screen + " RateNo");
        Assert.False(Shown("dialog") || Shown("buttons"));
        Assert.Equal("You Have Skip Level No 3", GameObject.Find("skippedLevelText").GetComponent<Text>().text);
        Assert.Equal(4, PlayerPrefs.GetInt(unlocked));
        // NextSkip advances the level only after a wait: still 3 after 94 frames, then 4 along
        // with the GamePlay load after 10 more.
        Run("call " + screen + " NextSkip", "frames 94");
        Assert.Equal(3, PlayerPrefs.GetInt(level));
        Run("frames 10");
        Assert.Equal(4, PlayerPrefs.GetInt(level));
        Assert.Equal("GamePlay", Engine.scene);

        // From level 12, NextSkip gives 13, so the skip path has no stop at ten, unlike Next in
        // the last test.
        Run("pref " + level + " 12", "load Game Over", "call " + screen + " NextSkip", "frames 104");
        Assert.Equal(13, PlayerPrefs.GetInt(level));

        Run("load Game Over", "call " + screen + " MainMenuFun");
        Assert.Equal("MainManager", Engine.scene);
    }

    [Fact]
    public void GatesOpenAndClose()
    {
        TimeAttack();
        // Each call passes the named wall's Collider and runs one frame; the expected output fixes
        // the order of the gate triggers.
        string output = Run("call car1 OnTriggerEnter triggerwall", "call car1 OnTriggerExit triggerwall",
            "call car1 OnTriggerEnter triggerwall1", "call car1 OnTriggerExit triggerwall1");
        // Removing "\r" makes the comparison hold where Console writes "\r\n" line ends.
        Assert.Equal("trigger _openGate open\ntrigger _openGate close\n"
            + "trigger _open2gate opengate\ntrigger _rod2gate openrod\n"
            + "trigger _open2gate closegate\ntrigger _rod2gate closerod\n", output.Replace("\r", ""));
    }

    [Fact]
    public void EarningBands()
    {
        TimeAttack();
        GameManagerScript game = Script<GameManagerScript>();
        // Each following set runs one frame, after which earning is read back.
        Run("set GameManagerScript isPause true");
        // The pairs trace the bands: more than 0.5 left earns 200, more than 0.3 up to 0.5 earns
        // 150, and 0.3 or less earns 100.
        foreach ((float left, int earning) in new[] { (0.51f, 200), (0.5f, 150), (0.31f, 150), (0.3f, 100), (0.01f, 100) })
        {
            Run("set GameManagerScript timeBarValue " + left);
            Assert.Equal(earning, game.earning);
        }
    }

    [Fact]
    public void LevelCompleteUnlocksOnlyTheHighestAndNextStopsAtTen()
    {
        // Completing LevelT 2 while 5 is unlocked leaves UnlockedLevelT at 5, so only finishing
        // the highest unlocked level raises it.
        Run("pref Mode 0", "pref LevelT 2", "pref UnlockedLevelT 5", "pref GameOver LevelComplete", "load Game Over");
        Assert.Equal(5, PlayerPrefs.GetInt("UnlockedLevelT"));

        // At LevelT 10, nextButton stays hidden, and calling Next anyway leaves the level at 10
        // and stays on the Game Over scene.
        Run("pref LevelT 10", "load Game Over");
        Assert.True(Shown("levelComplete"));
        Assert.False(Shown("nextButton"));
        Run("call GameOver Next");
        Assert.Equal(10, PlayerPrefs.GetInt("LevelT"));
        Assert.Equal("Game Over", Engine.scene);
    }
}
