using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: loads the main menu, then plays the engine's part from typed commands, one a line.
/// </summary>
public static class Program
{
    /// <summary>
    /// Seconds of one frame.
    /// </summary>
    public const double Frame = 0.02;

    public static void Main()
    {
        Scenes.Register();
        Engine.LoadScene("MainManager");
        Run(Console.In);
    }

    /// <summary>
    /// Runs each command line to the end of the input; blank lines and lines starting with # are
    /// skipped.
    /// </summary>
    public static void Run(TextReader input)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            try
            {
                Execute(line);
            }
            catch (Exception e)
            {
                Console.WriteLine("error " + e.Message);
            }
        }
    }

    static void Execute(string line)
    {
        string[] words = line.Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "pref":
                string[] pref = rest.Split(' ', 2);
                if (int.TryParse(pref[1], out int number))
                {
                    PlayerPrefs.SetInt(pref[0], number);
                }
                else
                {
                    PlayerPrefs.SetString(pref[0], pref[1]);
                }
                break;
            case "load":
                Engine.LoadScene(rest);
                break;
            case "frames":
                for (int i = int.Parse(rest); i > 0; i--)
                {
                    Engine.Frame(Frame);
                }
                break;
            case "call":
                Call(rest.Split(' ', 3));
                break;
            case "set":
                Set(rest.Split(' ', 3));
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("error no command " + words[0]);
                break;
        }
    }

    /// <summary>
    /// A touch on a button, or the physics' trigger message: the method of the object's script, then
    /// one frame.
    /// </summary>
    static void Call(string[] words)
    {
        MonoBehaviour script = Script(words[0]);
        MethodInfo method = script?.GetType().GetMethod(words[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (script != null && method == null)
        {
            Console.WriteLine("error no method " + words[1] + " on " + words[0]);
        }
        if (method != null)
        {
            Engine.Invoke(script, method, method.GetParameters().Select(p => Value(p.ParameterType, words[2])).ToArray());
            Engine.Frame(Frame);
        }
    }

    /// <summary>
    /// What the car's own scripts report through a public field of the object's script, then one
    /// frame.
    /// </summary>
    static void Set(string[] words)
    {
        MonoBehaviour script = Script(words[0]);
        FieldInfo field = script?.GetType().GetField(words[1]);
        if (script != null && field == null)
        {
            Console.WriteLine("error no field " + words[1] + " on " + words[0]);
        }
        if (field != null)
        {
            field.SetValue(script, Value(field.FieldType, words[2]));
            Engine.Frame(Frame);
        }
    }

    static MonoBehaviour Script(string name)
    {
        GameObject o = GameObject.Find(name);
        if (o == null)
        {
            Console.WriteLine("error no active object " + name);
        }
        return o?.GetComponent<MonoBehaviour>();
    }

    /// <summary>
    /// A whole number, true or false, or for a Collider the name of the object that holds it.
    /// </summary>
    static object Value(Type type, string text)
    {
        if (type == typeof(Collider))
        {
            return GameObject.Find(text).GetComponent<Collider>();
        }
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The scene, then each object active in the hierarchy with what it shows, then the prefs.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("scene " + Engine.scene + " timeScale " + Time.timeScale + " quality " + QualitySettings.GetQualityLevel());
        foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
        {
            Text text = o.GetComponent<Text>();
            Button button = o.GetComponent<Button>();
            Vector3 p = o.transform.position;
            Console.WriteLine("  " + o.name
                + (text != null && text.enabled ? " \"" + text.text + "\"" : "")
                + (button != null && button.interactable ? " interactable" : "")
                + (p.Equals(default(Vector3)) ? "" : " (" + p.x + ", " + p.y + ", " + p.z + ")"));
        }
        Console.WriteLine("prefs " + string.Join(" ", PlayerPrefs.values.Select(v => v.Key + "=" + v.Value)));
    }
}
