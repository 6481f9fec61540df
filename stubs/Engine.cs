// Stand-in for the Unity engine's player loop: the loaded scene, its frames and coroutines, and scene
// loads. Scenes are not files here: the start registers a builder for each scene name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the frames of the loaded scene: Awake, Start, Update and coroutines, then a pending load.
    /// </summary>
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public double resumeAt;
            public int frame;
        }

        public static List<GameObject> objects = new List<GameObject>();
        public static string scene;
        internal static string pending;
        private static Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static List<Routine> routines = new List<Routine>();
        private static double time;
        private static int frameCount;

        public static void Register(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>
        /// Loads the scene at once: the loaded scene's objects and coroutines go, the builder makes
        /// the new ones, and the active scripts get Awake and then Start.
        /// </summary>
        public static void LoadScene(string name)
        {
            if (!builders.ContainsKey(name))
            {
                Console.WriteLine("error no scene " + name);
                return;
            }
            objects.Clear();
            routines.Clear();
            scene = name;
            Console.WriteLine("load " + name);
            builders[name]();
            AwakeAndStart();
        }

        public static void Frame(double seconds)
        {
            frameCount++;
            Time.deltaTime = (float)(seconds * Time.timeScale);
            time += seconds * Time.timeScale;
            AwakeAndStart();
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.started && script.enabled && script.gameObject.activeInHierarchy)
                {
                    Send(script, "Update");
                }
            }
            foreach (Routine r in routines.ToList())
            {
                if (routines.Contains(r) && r.owner.gameObject.activeInHierarchy && frameCount > r.frame && time >= r.resumeAt)
                {
                    Resume(r);
                }
            }
            if (pending != null)
            {
                string name = pending;
                pending = null;
                LoadScene(name);
            }
        }

        /// <summary>
        /// Calls a script's method as the engine does: an exception prints one error line and the
        /// frame goes on.
        /// </summary>
        public static void Invoke(MonoBehaviour script, MethodInfo method, params object[] args)
        {
            try
            {
                method.Invoke(script, args);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException, script, method.Name);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine { owner = owner, routine = routine };
            if (routine.MoveNext())
            {
                Wait(r);
                routines.Add(r);
            }
        }

        internal static void StopCoroutine(IEnumerator routine)
        {
            routines.RemoveAll(r => r.routine == routine);
        }

        static void AwakeAndStart()
        {
            foreach (MonoBehaviour script in Scripts())
            {
                if (!script.awoken && script.gameObject.activeInHierarchy)
                {
                    script.awoken = true;
                    Send(script, "Awake");
                }
            }
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.awoken && !script.started && script.gameObject.activeInHierarchy)
                {
                    script.started = true;
                    Send(script, "Start");
                }
            }
        }

        static List<MonoBehaviour> Scripts()
        {
            return objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        static void Send(MonoBehaviour script, string message)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
            {
                Invoke(script, method);
            }
        }

        static void Resume(Routine r)
        {
            bool more = false;
            try
            {
                more = r.routine.MoveNext();
            }
            catch (Exception e)
            {
                // The compiler names a coroutine's class "<Method>d__N".
                Log(e, r.owner, r.routine.GetType().Name.Split('<', '>')[1]);
            }
            if (more)
            {
                Wait(r);
            }
            else
            {
                routines.Remove(r);
            }
        }

        /// <summary>
        /// A WaitForSeconds resumes once its seconds of scaled time have passed; anything else, the
        /// next frame.
        /// </summary>
        static void Wait(Routine r)
        {
            WaitForSeconds wait = r.routine.Current as WaitForSeconds;
            r.frame = frameCount;
            r.resumeAt = time + (wait != null ? wait.seconds : 0);
        }

        static void Log(Exception e, MonoBehaviour script, string method)
        {
            Console.WriteLine("error " + e.GetType().Name + ": " + e.Message + " (" + script.GetType().Name + "." + method + ")");
        }
    }
}
