/*
 * Builds each scene's objects in code, so that Engine.LoadScene can call the builder registered
 * under the scene's name. Register maps the three scene names to builders. Each builder makes
 * GameObjects through Make, whose GameObject constructor adds them to Engine.objects. It then
 * attaches the script component and fills the script's fields with those objects. Objects made
 * inactive stay out of GameObject.Find until something activates them. GameOverScene reads the
 * Mode pref while building, so that pref must be set before "load Game Over".
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The three scenes that the scripts load, built in code with the objects and inspector values that
/// the scripts use. Each object is named after the field that holds it; objects are blank.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Engine.Register assigns by key, so calling Register again, as every test constructor does,
    /// just replaces the same three builders.
    /// </summary>
    public static void Register()
    {
        Engine.Register("MainManager", MainManager);
        Engine.Register("GamePlay", GamePlay);
        Engine.Register("Game Over", GameOverScene);
    }

    /// <summary>
    /// The main menu with the race level picker.
    /// </summary>
    static void MainManager()
    {
        // Program.Script takes the first MonoBehaviour on an object; AudioSource is only a
        // Behaviour, so the script added next is the one that commands reach.
        GameObject o = Make("LevelSelectionScript");
        o.AddComponent<AudioSource>();
        LevelSelectionScript s = o.AddComponent<LevelSelectionScript>();
        // The level buttons are parented under this panel, so hiding the panel hides every button
        // with it.
        s.levelSelectionPanelGamePlay = Make("levelSelectionPanelGamePlay");
        s.levelButton = new Button[10];
        for (int i = 0; i < s.levelButton.Length; i++)
        {
            // Names run levelButton1 to levelButton10; each button has ".label" and ".lock"
            // children, which the tests look up by full name, such as "levelButton4.lock".
            GameObject button = Make("levelButton" + (i + 1), true, s.levelSelectionPanelGamePlay);
            button.AddComponent<Image>();
            s.levelButton[i] = button.AddComponent<Button>();
            // All buttons start not interactable, so any interactable button after loading was
            // enabled by the script.
            s.levelButton[i].interactable = false;
            Make(button.name + ".label", true, button);
            Make(button.name + ".lock", true, button);
        }
        s.unlockaddbutton = Make("unlockaddbutton");
        s.loading = Make("loading", false);
        s.levelselectionscript = o;
        s.modeSelectionScript = Make("modeSelectionScript", false);
        s.modeSelectionPanel = Make("modeSelectionPanel", false);
        // AudioSource.Play and PlayOneShot print the clip's name, so a click prints "sound click".
        s.click = new AudioClip { name = "click" };
    }

    /// <summary>
    /// The level, for both modes.
    /// </summary>
    static void GamePlay()
    {
        GameManagerScript s = Make("GameManagerScript").AddComponent<GameManagerScript>();
        // All seven cars' GateAnimations share these four Animators, so a trigger on any car
        // prints the same gate names.
        Animator[] gates = new[] { "_openGate", "_closeGate", "_open2gate", "_rod2gate" }.Select(n => Make(n).AddComponent<Animator>()).ToArray();
        GameObject[] cars = new GameObject[7];
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i] = Make("car" + (i + 1));
            GateAnimations g = cars[i].AddComponent<GateAnimations>();
            g._openGate = gates[0];
            g._closeGate = gates[1];
            g._open2gate = gates[2];
            g._rod2gate = gates[3];
        }
        s.car1 = cars[0];
        s.car2 = cars[1];
        s.car3 = cars[2];
        s.car4 = cars[3];
        s.car5 = cars[4];
        s.car6 = cars[5];
        s.car7 = cars[6];
        // car defaults to car1; the time-attack set-up asserts that the Vehicle pref picks the car
        // instead (Vehicle 3 gives car3).
        s.car = s.car1;
        s.pauseMenu = Make("pauseMenu", false);
        s.SkipLevelDialog = Make("SkipLevelDialog", false);
        s.Loading = Make("Loading", false);
        s.timeText = Make("timeText").AddComponent<Text>();
        s.skipBtn = Make("skipBtn");
        s.driftImage = Make("driftImage").AddComponent<Image>();
        s.timeImage = Make("timeImage");
        s.Dimage = Make("Dimage");
        s.Laps = Make("Laps");
        // The row sets z, so groups never overlap: spawnPoint5 sits at (5, 0, 1) and
        // spawnPointTimeAttack4 at (4, 0, 2).
        s.spawnPoint = Group("spawnPoint", 1);
        s.spawnPointTimeAttack = Group("spawnPointTimeAttack", 2);
        s.parkingPoint = Group("parkingPoint", 3);
        s.EnemyCars = Group("EnemyCars", 4);
        // Fifteen waypoint and brakepoint objects each, top-level and active, named with suffixes
        // 1 to 15.
        s.WaypointsList = Enumerable.Range(1, 15).Select(n => Make("WaypointsList" + n)).ToList();
        s.BrakepointsList = Enumerable.Range(1, 15).Select(n => Make("BrakepointsList" + n)).ToList();
        foreach (string wall in new[] { "triggerwall", "triggerwall1" })
        {
            GameObject w = Make(wall);
            // Each wall is tagged with its own name and carries a Collider, so "call car1
            // OnTriggerEnter triggerwall" can pass it through Program.Value.
            w.tag = wall;
            w.AddComponent<Collider>();
        }
    }

    /// <summary>
    /// The result screen of the mode being played: GameOver for time attack (Mode 0), GameOverRacing
    /// for the race (Mode 1). Both have the same fields, set here by name.
    /// </summary>
    static void GameOverScene()
    {
        // Any Mode other than 1, including a missing key (GetInt gives 0), builds the time-attack
        // screen.
        bool race = PlayerPrefs.GetInt("Mode") == 1;
        GameObject o = Make(race ? "GameOverRacing" : "GameOver");
        o.AddComponent<AudioSource>();
        MonoBehaviour s = race ? o.AddComponent<GameOverRacing>() : o.AddComponent<GameOver>();
        // Fields with these names start inactive; every other GameObject field starts active.
        string[] hidden = { "crash", "timeUp", "levelComplete", "nextButton", "loading", "skipLevelDialogue" };
        // GetFields returns only public fields, so private fields of the result scripts stay null.
        foreach (FieldInfo f in s.GetType().GetFields())
        {
            if (f.FieldType == typeof(GameObject))
            {
                f.SetValue(s, Make(f.Name, !hidden.Contains(f.Name)));
            }
            if (f.FieldType == typeof(Text))
            {
                f.SetValue(s, Make(f.Name).AddComponent<Text>());
            }
            if (f.FieldType == typeof(AudioClip))
            {
                f.SetValue(s, new AudioClip { name = f.Name });
            }
        }
    }

    static GameObject Make(string name, bool active = true, GameObject parent = null)
    {
        GameObject o = new GameObject(name);
        o.SetActive(active);
        // With no parent the object stays top-level; the Transform.parent setter keeps the
        // parent's child list in step.
        o.transform.parent = parent?.transform;
        return o;
    }

    /// <summary>
    /// A parent with 15 children, child n at (n, 0, row).
    /// </summary>
    static GameObject Group(string name, int row)
    {
        GameObject group = Make(name);
        for (int n = 1; n <= 15; n++)
        {
            // Child n gets x = n, so Group("spawnPoint", 1) puts spawnPoint3 at (3, 0, 1).
            Make(name + n, true, group).transform.position = new Vector3(n, 0, row);
        }
        return group;
    }
}
