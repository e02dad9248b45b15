// Stand-in for the Unity engine's player loop and for its scene files: the host steps frames and builds scene objects here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal sealed class Invocation
        {
            public readonly MonoBehaviour target; public readonly string method; public float time; public readonly float repeat;
            public Invocation(MonoBehaviour target, string method, float time, float repeat) { this.target = target; this.method = method; this.time = time; this.repeat = repeat; }
        }

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly HashSet<string> reported = new HashSet<string>();
        static bool inFrame;

        /// <summary>Exceptions thrown by the game's messages, coroutines and invokes (the engine logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static List<GameObject> Objects() { return new List<GameObject>(gameObjects); }
        internal static bool InFrame { get { return inFrame; } }

        /// <summary>Starts a clean engine: no objects, time at zero, no input, PlayerPrefs read from the data folder.</summary>
        public static void Reset(string dataPath)
        {
            foreach (GameObject go in Objects()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            gameObjects.Clear(); behaviours.Clear(); invokes.Clear(); delayedDestroys.Clear(); Errors.Clear(); reported.Clear();
            inFrame = false;
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            AndroidJavaObject.Calls.Clear();
            Microphone.Reset();
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Load();
        }

        /// <summary>Runs one frame of the player loop with the given real time step.</summary>
        public static void Step(float deltaTime)
        {
            inFrame = true;
            Time.Advance(deltaTime);
            Input.BeginFrame();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Live(mb) && !mb.started) { mb.started = true; Send(mb, "Start"); }
            Each("FixedUpdate");
            Each("Update");
            foreach (Invocation inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv) || Time.time < inv.time) continue;
                if (inv.repeat < 0f) invokes.Remove(inv); else inv.time += Mathf.Max(inv.repeat, 0.0001f);
                if (!inv.target.destroyed) Send(inv.target, inv.method);
            }
            RunCoroutines(false);
            Each("LateUpdate");
            RunCoroutines(true);
            foreach (var d in delayedDestroys.ToArray())
                if (Time.time >= d.Value) { delayedDestroys.Remove(d); Object.Destroy(d.Key); }
            inFrame = false;
            SceneManager.EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given time in game seconds.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += deltaTime) Step(deltaTime);
        }

        /// <summary>Quits as the engine does: OnApplicationQuit to every script, then PlayerPrefs written.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed) Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Send(mb, message);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                foreach (Coroutine co in mb.coroutines.ToArray())
                    if (co.Ready(endOfFrame)) co.Advance();
        }

        internal static MethodInfo FindMethod(Type type, string name, object argument)
        {
            string key = type.FullName + "." + name + (argument == null ? "" : "/1");
            if (methods.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 || n == 1 && argument != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(argument)) { found = m; if (n == 1) break; }
                }
            methods[key] = found;
            return found;
        }

        internal static void Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, null);
            if (m != null) Call(mb, m, null);
        }

        internal static void Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine && m.ReturnType == typeof(IEnumerator)) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException, mb, m.Name); }
        }

        internal static void Report(Exception e, Object where, string what)
        {
            Errors.Add(e);
            string line = e.GetType().Name + ": " + e.Message + " (" + where.GetType().Name + "." + what + ")";
            if (reported.Add(line)) Console.WriteLine(line);
        }

        /// <summary>
        /// What the scene file would hold: the script on a new object, with each public reference field that is
        /// still null filled by a blank placeholder of its type (a new object, or a component on a new object; arrays
        /// and lists empty). With active false the object waits inactive, so the caller can set values before Awake.
        /// </summary>
        public static T Create<T>(string name = null, bool active = true) where T : Component
        {
            var go = new GameObject(name ?? typeof(T).Name);
            go.SetActive(false);
            T script = go.AddComponent<T>();
            Fill(script, 3);
            if (active) go.SetActive(true);
            return script;
        }

        /// <summary>
        /// Fills the null public reference fields of a script with blank placeholders. Fields hidden from the
        /// inspector stay null, as a scene leaves them (the game sets them itself).
        /// </summary>
        public static void Fill(object script, int depth = 3)
        {
            for (Type t = script.GetType(); t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(script) != null || f.FieldType.IsValueType || f.IsInitOnly) continue;
                    if (f.IsDefined(typeof(HideInInspector), true)) continue;
                    object value = Placeholder(f.FieldType, f.Name, depth);
                    if (value != null) f.SetValue(script, value);
                }
        }

        static object Placeholder(Type type, string name, int depth)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type == typeof(GameObject)) return new GameObject(name);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                var go = new GameObject(name);
                if (type == typeof(RectTransform)) go.AddComponent<RectTransform>();
                return go.transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.Assembly != typeof(Host).Assembly && depth <= 0) return null;
                var go = new GameObject(name);
                go.SetActive(false);
                Component c = go.AddComponent(type);
                if (type.Assembly != typeof(Host).Assembly) Fill(c, depth - 1);
                go.SetActive(true);
                return c;
            }
            if (typeof(Object).IsAssignableFrom(type)) { var o = (Object)Activator.CreateInstance(type); o.name = name; return o; }
            if (type.IsInterface || type.IsAbstract || typeof(Delegate).IsAssignableFrom(type)) return null;
            if (type.GetConstructor(Type.EmptyTypes) == null) return null;
            return Activator.CreateInstance(type);
        }
    }
}
