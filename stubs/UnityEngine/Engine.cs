// Stand-in for the engine's player loop on a simulated clock (frames of 1/60 s, fixed steps of
// 0.02 s), with Time, Screen, Application, Input, Debug and PlayerPrefs. The host boots it and
// steps it; the lifecycle (Awake, OnEnable, Start, Update, coroutines, OnDisable, OnDestroy) runs
// as the engine runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 60f;
        public const float FixedStep = 0.02f;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Queue<Action> inputQueue = new Queue<Action>();
        internal static readonly List<Action> updateHooks = new List<Action>();
        internal static double time, fixedTime;
        internal static int frameCount, fixedCount;

        /// <summary>Exceptions thrown by the game's callbacks, logged as the engine logs them.</summary>
        public static int ExceptionCount { get; private set; }

        /// <summary>Sets the folders and the network state before the scene is built.</summary>
        public static void Boot(string dataPath, string persistentDataPath, bool offline)
        {
            Application.dataPath = dataPath.TrimEnd('/');
            Application.persistentDataPath = persistentDataPath.TrimEnd('/');
            Directory.CreateDirectory(Application.persistentDataPath);
            Application.internetReachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static IEnumerable<GameObject> Roots => roots.ToList();

        /// <summary>Queues a pointer action (press, release, drag) for the next frame's event pass.</summary>
        public static void QueueInput(Action action) => inputQueue.Enqueue(action);

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-6));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            frameCount++;
            time += FrameTime;
            while (fixedTime + FixedStep <= time + 1e-9)
            {
                fixedTime += FixedStep;
                fixedCount++;
                foreach (var b in behaviours.ToList()) if (Live(b) && b.started) Call(b, "FixedUpdate");
                Resume(c => c.wait is WaitForFixedUpdate && c.yieldFrame < fixedCount);
            }
            foreach (var b in behaviours.ToList())
                if (Live(b) && !b.started) { b.started = true; Call(b, "Start"); }
            Input.BeginFrame();
            if (inputQueue.Count > 0) Guard(inputQueue.Dequeue());
            foreach (var b in behaviours.ToList()) if (Live(b) && b.started) Call(b, "Update");
            Resume(c => c.wait == null && c.yieldFrame < frameCount
                        || c.wait is WaitForSeconds && time >= c.resumeAt - 1e-9);
            foreach (var hook in updateHooks.ToList()) Guard(hook);
            foreach (var b in behaviours.ToList()) if (Live(b) && b.started) Call(b, "LateUpdate");
            var queue = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (var o in queue) DestroyNow(o);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static bool Live(Behaviour b) => !b.destroyed && b.enableCalled;

        #region objects

        internal static void AddRoot(GameObject go)
        {
            go.sceneRoot = true;
            if (!roots.Contains(go)) roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            go.sceneRoot = false;
            roots.Remove(go);
        }

        public static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<Transform>(roots.Select(r => r.transform).Reverse());
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            if (!IsInScene(go)) return;
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static bool IsInScene(GameObject go)
        {
            var t = go.transform;
            while (t.parentTr != null) t = t.parentTr;
            return t.gameObject.sceneRoot;
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parentTr != null) go.transform.parentTr.children.Remove(go.transform);
                else RemoveRoot(go);
            }
            else
            {
                DestroyComponent((Component)obj);
                ((Component)obj).gameObject.components.Remove((Component)obj);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
                if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                Call(b, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now) Activate(go);
            else if (wasActive && !now) Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToList()) Wake(c);
            foreach (Transform child in go.transform) if (child.gameObject.active) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToList())
            {
                if (c is Behaviour b && b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
                if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
            }
            foreach (Transform child in go.transform) if (child.gameObject.active) Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.enableCalled) { b.enableCalled = false; Call(b, "OnDisable"); }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            var map = Prefab.CloneTree(original is GameObject g ? g : ((Component)original).gameObject);
            var root = (GameObject)map[original is GameObject ? original : ((Component)original).gameObject];
            root.name += "(Clone)";
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            else { AddRoot(root); Activate(root); }
            return map[original];
        }

        #endregion

        #region calls and coroutines

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        static void Call(Behaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null) return;
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { LogException(e); }
        }

        static void LogException(Exception e)
        {
            ExceptionCount++;
            Debug.LogException(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (var c in coroutines.Where(due).ToList())
                if (!c.done) Step(c);
        }

        static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (!more || c.done)
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            c.wait = c.routine.Current;
            c.yieldFrame = c.wait is WaitForFixedUpdate ? fixedCount : frameCount;
            if (c.wait is WaitForSeconds w) c.resumeAt = time + w.seconds;
        }

        #endregion
    }

    public static class Time
    {
        public static float time => (float)PlayerLoop.time;
        /// <summary>
        /// In this stub deltaTime is always one frame of 1/60 s and ignores timeScale. Unity gives
        /// the measured frame time scaled by timeScale, so a timeScale of 0 would give 0 there.
        /// </summary>
        public static float deltaTime => PlayerLoop.FrameTime;
        /// <summary>
        /// In this stub this is the simulated game clock. Unity returns real elapsed time, which
        /// timeScale does not affect.
        /// </summary>
        public static float realtimeSinceStartup => (float)PlayerLoop.time;
        /// <summary>
        /// Nothing in this stub reads timeScale, so setting it neither slows nor pauses the clock,
        /// coroutine waits or timers.
        /// </summary>
        public static float timeScale = 1f;
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1334;
        public static int height { get; internal set; } = 750;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string dataPath { get; internal set; } = "src";
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string persistentDataPath { get; internal set; } = "data";
        public static NetworkReachability internetReachability { get; internal set; }
        /// <summary>
        /// In this stub the version is a fixed value. Unity returns the version set in the
        /// project's player settings.
        /// </summary>
        public static string version => "1.0.0";
    }

    public static class Input
    {
        internal static bool down, up;
        /// <summary>
        /// No press, release or drag in this stub sets mousePosition, so it stays at zero unless
        /// the host sets it.
        /// </summary>
        public static Vector3 mousePosition { get; internal set; }

        internal static void BeginFrame() => down = up = false;
        /// <summary>
        /// Only button 0 can ever report a press in this stub. Unity also reports the right and
        /// middle buttons, as 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
    }

    /// <summary>Kept in PlayerPrefs.json under persistentDataPath, written on each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Application.persistentDataPath + "/PlayerPrefs.json";

        static Dictionary<string, string> Values => values ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }
    }
}
