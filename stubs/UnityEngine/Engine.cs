// Plain stand-in for the Unity player loop, plus the driver that the example and the tests call
// (Engine: scene builders, frames at a fixed time step, the pointer). It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>One frame is one fixed step.</summary>
        public const float FrameTime = 0.02f;
        public static string DataPath = Setting("UNITY_DATA_PATH", "Assets");
        public static string ServerPath = Setting("UNITY_SERVER_PATH", Path.Combine("stubs", "server"));
        public static string BundleId = Environment.GetEnvironmentVariable("UNITY_BUNDLE_ID") ?? "com.example.program";
        public static bool QuitRequested;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static bool building;
        internal static float time;
        internal static int frame;
        internal static Vector3 pointer;
        internal static bool pointerDown, pointerHeld, pointerUp;
        static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        internal static string activeScene = "";

        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
            internal Invocation(MonoBehaviour owner, string method, float due) { this.owner = owner; this.method = method; this.due = due; }
        }

        static string Setting(string name, string fallback)
        {
            return Path.GetFullPath(Environment.GetEnvironmentVariable(name) ?? fallback);
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static bool HasScene(string name) { return scenes.ContainsKey(name); }

        /// <summary>Every live object, in creation order.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        public static void BuildScene(string name)
        {
            Console.WriteLine("Scene " + name);
            activeScene = name;
            Build(scenes[name]);
        }

        /// <summary>Runs a builder; the Awake and OnEnable of what it makes wait until it returns.</summary>
        public static void Build(Action build)
        {
            // While building is set, Refresh returns at once, so no component the builder adds
            // gets Awake or OnEnable until it returns. In Unity, AddComponent on an active object
            // runs Awake at once.
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) Refresh(go);
        }

        public static void Reset()
        {
            foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            PlayerPrefs.DeleteAll();
            time = 0;
            frame = 0;
            pendingScene = null;
            activeScene = "";
            pointerDown = pointerHeld = pointerUp = false;
            QuitRequested = false;
        }

        public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }
        public static void Wait(float seconds) { Frames((int)Math.Ceiling(seconds / FrameTime - 1e-4)); }

        public static void Press(float x, float y) { pointer = new Vector3(x, y, 0); pointerDown = pointerHeld = true; Frame(); pointerDown = false; }
        public static void Move(float x, float y) { pointer = new Vector3(x, y, 0); Frame(); }
        public static void Release(float x, float y) { pointer = new Vector3(x, y, 0); pointerHeld = false; pointerUp = true; Frame(); pointerUp = false; }
        public static void Tap(float x, float y) { Press(x, y); Release(x, y); }

        public static void Frame()
        {
            time += FrameTime * Time.timeScale;
            frame++;
            foreach (Component c in Live())
                if (!c.started && c is MonoBehaviour && c.live) { c.started = true; Call(c, "Start", null); }
            // FixedUpdate runs exactly once a frame here, even at timeScale 0. Unity runs it zero
            // or more times a frame to match elapsed time, and not at all while time is stopped.
            foreach (Component c in Live()) if (c.started && c.live) Call(c, "FixedUpdate", null);
            // Bodies move by velocity alone. Unity's 2D physics would also apply gravity, drag and
            // collisions.
            foreach (Component c in Live())
                if (c is Rigidbody2D && c.live) c.transform.position += (Vector3)(((Rigidbody2D)c).velocity * FrameTime * Time.timeScale);
            foreach (Component c in Live()) if (c.started && c.live) Call(c, "Update", null);
            foreach (Invocation i in invokes.ToArray())
                if (i.due <= time + 1e-5f && invokes.Remove(i) && !i.owner.destroyed) Call(i.owner, i.method, null);
            foreach (Coroutine r in routines.ToArray())
                if (!r.done && r.resumeFrame <= frame && r.resumeTime <= time + 1e-5f && (r.waitFor == null || r.waitFor.done)) Step(r);
            routines.RemoveAll(r => r.done);
            foreach (Component c in Live()) if (c.started && c.live) Call(c, "LateUpdate", null);
            foreach (KeyValuePair<Object, float> d in doomed.ToArray())
                if (d.Value <= time + 1e-5f) { doomed.Remove(d); DestroyNow(d.Key); }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.parent == null && !go.keep) DestroyNow(go);
                if (scenes.ContainsKey(name)) BuildScene(name);
                else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            }
        }

        static List<Component> Live()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in objects) if (!go.destroyed && go.activeInHierarchy) list.AddRange(go.components);
            return list;
        }

        internal static void LoadScene(string name) { pendingScene = name; }

        /// <summary>Brings each component's Awake/OnEnable/OnDisable in line with its object's activity.</summary>
        internal static void Refresh(GameObject go)
        {
            if (building || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Refresh(Component c)
        {
            if (building || c.destroyed) return;
            bool active = c.go.activeInHierarchy;
            if (active && !c.awoken && !(c is Transform))
            {
                c.awoken = true;
                Call(c, "Awake", null);
                active = c.go.activeInHierarchy && !c.destroyed;
            }
            bool live = active && (!(c is Behaviour) || ((Behaviour)c).enabled);
            if (live == c.live) return;
            c.live = live;
            Call(c, live ? "OnEnable" : "OnDisable", null);
            if (!active && c is MonoBehaviour) ((MonoBehaviour)c).StopAllCoroutines();
        }

        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message method by name (with one argument when one is given and the method takes it).</summary>
        internal static void Call(Component c, string name, object arg)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = arg != null ? FindMethod(c.GetType(), name, 1) ?? FindMethod(c.GetType(), name, 0) : FindMethod(c.GetType(), name, 0);
            if (m == null) return;
            object result;
            try { result = m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { arg } : null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            if (result is IEnumerator) StartRoutine((MonoBehaviour)c, (IEnumerator)result);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine r = new Coroutine { owner = owner, routine = routine };
            if (!owner.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); r.done = true; return r; }
            routines.Add(r);
            Step(r);
            return r;
        }

        static void Step(Coroutine r)
        {
            r.waitFor = null;
            if (r.owner.destroyed || !r.routine.MoveNext()) { r.done = true; return; }
            object y = r.routine.Current;
            r.resumeFrame = frame + 1;
            r.resumeTime = 0;
            if (y is WaitForSeconds) r.resumeTime = time + ((WaitForSeconds)y).seconds;
            else if (y is Coroutine) r.waitFor = (Coroutine)y;
            else if (y is IEnumerator) r.waitFor = StartRoutine(r.owner, (IEnumerator)y);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null)) doomed.Add(new KeyValuePair<Object, float>(obj, time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                if (c.live) { c.live = false; Call(c, "OnDisable", null); }
                if (c.awoken) Call(c, "OnDestroy", null);
                c.destroyed = true;
                foreach (Coroutine r in routines) if (r.owner == c) r.done = true;
                if (!(c is Transform)) c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }
    }

    public static class Time
    {
        public static float time { get { return Engine.time; } }
        /// <summary>
        /// Always FrameTime times timeScale, so 0.02 at normal speed. Unity measures each real
        /// frame, so its deltaTime varies.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
        public static float timeScale = 1f;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get { return Engine.pointer; } }
        /// <summary>
        /// Only button 0 can ever read as pressed here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.pointerDown; }
        public static bool GetMouseButton(int button) { return button == 0 && Engine.pointerHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && Engine.pointerUp; }
    }

    /// <summary>In memory only.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static T Get<T>(string key, T fallback) { object v; return values.TryGetValue(key, out v) && v is T ? (T)v : fallback; }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Application
    {
        public static string dataPath { get { return Engine.DataPath.Replace('\\', '/'); } }
        public static string bundleIdentifier { get { return Engine.BundleId; } }
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
        /// <summary>
        /// Prints and sets QuitRequested for the driver to read. The player keeps running, where a
        /// Unity build would close.
        /// </summary>
        public static void Quit() { Console.WriteLine("Application.Quit"); Engine.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Reads dataPath/Resources/&lt;path&gt;.txt; null when it is missing.</summary>
    public static class Resources
    {
        /// <summary>
        /// Only text files load, as TextAsset. A sprite, prefab, clip or any other asset type that
        /// Unity's Resources.Load would return gives null here.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(Engine.DataPath, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    /// <summary>
    /// https://HOST/PATH is answered at once from Engine.ServerPath/HOST/PATH, the ad/analytics
    /// server's plain stand-in; a missing file is a 404 error.
    /// </summary>
    public class WWW
    {
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            string line = (form == null ? "GET " : "POST ") + url;
            if (form != null) foreach (KeyValuePair<string, string> f in form.fields) line += " " + f.Key + "=" + f.Value;
            Console.WriteLine(line);
            int scheme = url.IndexOf("://");
            string path = url.Substring(scheme + 3).Split('?')[0];
            string file = url.StartsWith("file://") ? path : Path.Combine(Engine.ServerPath, path);
            if (File.Exists(file)) bytes = File.ReadAllBytes(file);
            else error = "404 Not Found";
        }

        /// <summary>Sized from the PNG header; data that is no image gives Unity's 8 x 8 error texture.</summary>
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                if (b == null || b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return new Texture2D(8, 8);
                return new Texture2D(BigEndian(b, 16), BigEndian(b, 20));
            }
        }
        static int BigEndian(byte[] b, int i) { return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>At the end of the frame: destroys every object not kept by DontDestroyOnLoad, then builds the scene.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}
