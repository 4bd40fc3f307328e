// Stand-in for Unity (UnityEngine): the host that plays frames, with time, input, screen,
// application, PlayerPrefs and Debug. The host surface is Host.Reset() and Host.Frame().
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> pendingDestroy = new List<Object>();
        static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        /// <summary>Empties the scene and input and sets Time to 0, as at a new start of the program.</summary>
        public static void Reset()
        {
            objects.Clear();
            pendingDestroy.Clear();
            Time.time = 0;
            Time.deltaTime = 0;
            Input.current = new Touch[0];
            Physics.overlapping.Clear();
            Microphone.Reset();
            Gizmos.Clear();
            SceneManagement.SceneManager.loaded.Clear();
            PlayerPrefs.Forget();
        }

        /// <summary>Plays one frame: Awake, Start, Update, LateUpdate, particles, OnDrawGizmos, triggers, then pending Destroy.</summary>
        public static void Frame(float deltaTime, params Touch[] touches)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.current = touches;
            Microphone.Record();

            List<MonoBehaviour> behaviours = Behaviours();
            foreach (MonoBehaviour b in behaviours)
            {
                if (Live(b)) Awake(b);
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (Live(b) && b.enabled && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (Live(b) && b.enabled && b.started) Send(b, "Update");
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (Live(b) && b.enabled && b.started) Send(b, "LateUpdate");
            }
            foreach (GameObject o in objects.ToArray())
            {
                ParticleSystem p = o.GetComponent<ParticleSystem>();
                if (p != null && o.activeInHierarchy) p.Simulate(deltaTime);
            }
            Gizmos.Clear();
            // OnDrawGizmos is sent on every frame here, whereas Unity calls it only in the editor,
            // to draw the scene view.
            foreach (MonoBehaviour b in behaviours)
            {
                if (Live(b) && b.enabled) Send(b, "OnDrawGizmos");
            }
            // Trigger messages arrive here after Update and LateUpdate, while Unity sends them
            // from its physics step, which comes before Update in the frame.
            Physics.SendTriggers();
            DestroyPending();
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject o in objects)
            {
                foreach (Component c in o.components)
                {
                    if (c is MonoBehaviour) found.Add((MonoBehaviour)c);
                }
            }
            return found;
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.gameObject.activeInHierarchy; }

        internal static void Awake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Send(b, "Awake");
        }

        internal static void AwakeTree(GameObject o)
        {
            foreach (Component c in o.components.ToArray())
            {
                if (c is MonoBehaviour) Awake((MonoBehaviour)c);
            }
            foreach (Transform child in o.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) AwakeTree(child.gameObject);
            }
        }

        /// <summary>Calls the named message, private or public, declared on the object's class or a base class.</summary>
        internal static void Send(object target, string message, params object[] args)
        {
            string key = target.GetType().FullName + "." + message + "/" + args.Length;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type t = target.GetType(); method == null && t != null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length == args.Length) method = m;
                    }
                }
                messages[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        static void DestroyPending()
        {
            Object[] pending = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object obj in pending)
            {
                if (obj is GameObject)
                {
                    GameObject o = (GameObject)obj;
                    if (o.transform.parent != null) o.transform.parent.children.Remove(o.transform);
                    DestroyTree(o);
                }
                else if (obj is Component)
                {
                    obj.destroyed = true;
                    ((Component)obj).gameObject.components.Remove((Component)obj);
                }
            }
        }

        static void DestroyTree(GameObject o)
        {
            o.destroyed = true;
            objects.Remove(o);
            foreach (Component c in o.components) c.destroyed = true;
            foreach (Transform child in o.transform.children) DestroyTree(child.gameObject);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Time moves only when Host.Frame runs, by exactly the deltaTime it is given, not by real
        /// elapsed time as in Unity.
        /// </summary>
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        /// <summary>Real seconds since the program started; the host does not set them.</summary>
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Touch[] current = new Touch[0];

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }

        /// <summary>Button 0 goes down when a touch began this frame, as Unity's mouse simulation does.</summary>
        public static bool GetMouseButtonDown(int button)
        {
            if (button != 0) return false;
            foreach (Touch t in current)
            {
                if (t.phase == TouchPhase.Began) return true;
            }
            return false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, assignable numbers here, unlike Unity, where Screen.width and
        /// Screen.height are read-only and report the real screen or window size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout = -2;
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public enum SystemLanguage { English, French, Unknown }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin-persistent");

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            // This setter exists only here, since Unity's persistentDataPath is read-only.
            set { dataPath = value; }
        }

        /// <summary>
        /// This is a plain field fixed at LinuxPlayer, whereas Unity's Application.platform is
        /// read-only and reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "fr": return SystemLanguage.French;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }
    }

    /// <summary>Settings kept in a file in persistentDataPath, so they outlive the program.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Forget() { values = null; }

        static Dictionary<string, string> Values()
        {
            if (values == null || loadedFrom != File)
            {
                values = new Dictionary<string, string>();
                loadedFrom = File;
                if (System.IO.File.Exists(File))
                {
                    foreach (string line in System.IO.File.ReadAllLines(File))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
            }
            return values;
        }

        static void Set(string key, string value)
        {
            Values()[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values) lines.Add(pair.Key + "\t" + pair.Value);
            // Every set rewrites the whole file at once, while Unity keeps changes in memory until
            // PlayerPrefs.Save or a normal quit.
            System.IO.File.WriteAllLines(File, lines);
        }

        public static bool HasKey(string key) { return Values().ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int result;
            string text;
            return Values().TryGetValue(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        /// <summary>
        /// Only the one-argument form exists, so a missing or unreadable key gives 0; Unity also
        /// offers GetFloat with a default value.
        /// </summary>
        public static float GetFloat(string key)
        {
            float result;
            string text;
            return Values().TryGetValue(key, out text) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0f;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are not written: loading one records its name, which the host can read.</summary>
    public static class SceneManager
    {
        public static readonly System.Collections.Generic.List<string> loaded = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Returns nothing, whereas Unity's LoadSceneAsync returns an AsyncOperation.
        /// </summary>
        public static void LoadSceneAsync(string sceneName) { loaded.Add(sceneName); }
    }
}
