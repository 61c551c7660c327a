// Stand-in for the Unity engine, not the engine itself: the frame loop, scenes, input, time and log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The engine's side of a frame: Start, physics, Update, coroutines, then destruction and scene loads.
    internal static class Host
    {
        internal class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            internal float wake;
        }

        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        internal static HashSet<string> held = new HashSet<string>(), wasHeld = new HashSet<string>();
        internal static string scene, next;
        internal static bool quit;
        internal static float time;
        static int frame;

        // Replaces the scene's objects by those the host registered under the name, then wakes them.
        internal static void Load(string name)
        {
            foreach (var o in objects.ToList()) Kill(o);
            routines.Clear();
            doomed.Clear();
            Physics.touching.Clear();
            scene = name;
            next = null;
            scenes[name]();
            foreach (var m in Scripts()) Call(m, "Awake");
        }

        internal static void Frame(float deltaTime, IEnumerable<string> keys)
        {
            wasHeld = held;
            held = new HashSet<string>(keys);
            Time.deltaTime = deltaTime;
            time = ++frame * deltaTime;
            var scripts = Scripts();
            foreach (var m in scripts.Where(m => !m.started))
            {
                m.started = true;
                Call(m, "Start");
            }
            Physics.Step(deltaTime);
            foreach (var m in scripts.Where(m => m.gameObject.activeSelf)) Call(m, "Update");
            // A routine ends with its object; it resumes the frame after a null, or once its wait is over.
            foreach (var r in routines.ToList())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeSelf) routines.Remove(r);
                else if (time >= r.wake) Resume(r);
            }
            foreach (var o in doomed) Kill(o);
            doomed.Clear();
            if (next != null) Load(next);
        }

        internal static void Resume(Routine r)
        {
            routines.Remove(r);
            if (!r.body.MoveNext()) return;
            r.wake = time + (r.body.Current is WaitForSeconds w ? w.seconds - 1e-3f : 1e-3f);
            routines.Add(r);
        }

        static List<MonoBehaviour> Scripts() =>
            objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

        static void Kill(GameObject o)
        {
            o.destroyed = true;
            foreach (var c in o.components) c.destroyed = true;
            objects.Remove(o);
        }

        // Calls a script's message method, public or private, if it has one.
        internal static void Call(Component c, string message, params object[] args) =>
            c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public enum KeyCode { Space, Escape }

    public static class Input
    {
        // True while the key of that name is held.
        public static bool GetKey(string name) => Host.held.Contains(name);

        // True only in the frame the key goes down.
        public static bool GetKeyDown(KeyCode key) =>
            Host.held.Contains(key.ToString().ToLower()) && !Host.wasHeld.Contains(key.ToString().ToLower());
    }

    public static class Application
    {
        public static void Quit() => Host.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is replaced at the end of the frame.
        public static void LoadScene(string sceneName) => Host.next = sceneName;
    }
}
