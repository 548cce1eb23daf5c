// Stand-in for the Unity engine: the player loop, driven by the start and the tests (no Unity counterpart).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>A loaded scene; each GameObject points to the one it belongs to.</summary>
    internal sealed class SceneData
    {
        public string name;
    }

    public static class Engine
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at, repeat;
        }

        internal sealed class PendingScene
        {
            public string name;
            public LoadSceneMode mode;
            public bool unload;
            public AsyncOperation operation;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly List<PendingScene> pendingScenes = new List<PendingScene>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly SceneData dontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
        private static readonly List<Action> posted = new List<Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static SceneData activeScene, buildingScene;
        internal static int deferAwake, frameCount;
        private static bool creatingPrefab;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();

        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested;

        /// <summary>File that PlayerPrefs keeps its values in; null keeps them in memory.</summary>
        public static string PlayerPrefsPath
        {
            get { return PlayerPrefs.path; }
            set { PlayerPrefs.Open(value); }
        }

        /// <summary>Folder that Resources.Load reads.</summary>
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Where Debug.Log writes.</summary>
        public static TextWriter Log = Console.Out;

        static Engine() { Reset(); }

        internal static SceneData CreationScene { get { return creatingPrefab ? null : buildingScene ?? activeScene; } }

        /// <summary>Registers the code that builds a scene; SceneManager.LoadScene runs it.</summary>
        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        /// <summary>Runs an action on the main loop at the start of the next frame.</summary>
        public static void Post(Action action) { posted.Add(action); }

        /// <summary>A GameObject outside every scene: no lifecycle, not found by Find*; Instantiate clones it into the active scene.</summary>
        public static GameObject CreatePrefab(string name)
        {
            creatingPrefab = true;
            try { return new GameObject(name); }
            finally { creatingPrefab = false; }
        }

        public static void PressKey(KeyCode key) { keysNext.Add(key); }

        /// <summary>Runs frames until that much unscaled time has passed.</summary>
        public static void Run(float seconds, float step = 0.1f)
        {
            for (float passed = 0; passed < seconds - 1e-4f; passed += step) Frame(Math.Min(step, seconds - passed));
        }

        /// <summary>One frame: posted actions, scene loads, Start, Update, coroutines, Invoke timers, then deferred Destroy.</summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.Advance(deltaTime);
            keysDown = keysNext;
            keysNext = new HashSet<KeyCode>();

            List<Action> actions = posted.ToList();
            posted.Clear();
            foreach (Action a in actions) Guard(a);

            foreach (PendingScene p in pendingScenes.ToList())
            {
                // An async load is marked 0.9 after one frame and built on a later frame once
                // allowSceneActivation is true, so no load time is simulated; a load without an
                // operation is built on the next frame.
                if (p.operation != null && p.operation.progress < 0.9f) { p.operation.progress = 0.9f; continue; }
                if (p.operation != null && !p.operation.allowSceneActivation) continue;
                pendingScenes.Remove(p);
                if (p.unload) UnloadScene(p.name); else BuildScene(p.name, p.mode);
                if (p.operation != null) { p.operation.progress = 1f; p.operation.isDone = true; }
            }

            foreach (MonoBehaviour mb in Behaviours())
                if (mb.awoken && !mb.started && mb.enabledField && mb.gameObject.activeInHierarchy && !Doomed(mb))
                {
                    mb.started = true;
                    Guard(() => mb.Call("Start"));
                }
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enabledField && mb.gameObject.activeInHierarchy && !Doomed(mb)) Guard(() => mb.Call("Update"));

            foreach (Coroutine c in coroutines.ToList()) Guard(c.Step);
            coroutines.RemoveAll(c => c.done);

            foreach (Invocation i in invokes.ToList())
            {
                if (Time.time < i.at || !invokes.Contains(i)) continue;
                if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
                if (!i.owner) { invokes.Remove(i); continue; }
                Guard(() => FindMethod(i.owner.GetType(), i.method).Invoke(i.owner, null));
            }

            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        /// <summary>Destroys every object and scene, clears posted actions, time, PlayerPrefs in memory and input. Keeps registered builders.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pendingScenes.Clear(); posted.Clear();
            scenes.Clear();
            activeScene = new SceneData { name = "" };
            scenes.Add(activeScene);
            buildingScene = null; deferAwake = 0; frameCount = 0;
            Time.Reset();
            PlayerPrefs.Open(null);
            keysDown.Clear(); keysNext.Clear();
            QuitRequested = false;
            SceneManager.ClearListeners();
        }

        /// <summary>Calls OnApplicationQuit on every live behaviour, as Unity does when the player quits.</summary>
        internal static void Quit()
        {
            foreach (MonoBehaviour mb in Behaviours()) if (mb.awoken) Guard(() => mb.Call("OnApplicationQuit"));
        }

        internal static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(go => go.components.OfType<MonoBehaviour>().ToList()).Where(mb => mb);
        }

        // A behaviour destroyed (or on an object destroyed) this frame, e.g. in its Awake, gets no Start or Update.
        private static bool Doomed(MonoBehaviour mb)
        {
            return destroyQueue.Contains(mb) || destroyQueue.Contains(mb.gameObject);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        /// <summary>Calls Awake (then OnEnable) on behaviours of an active object in a scene and its active children that were not awoken yet.</summary>
        internal static void Wake(GameObject go)
        {
            if (deferAwake > 0 || !go || go.scene == null || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.awoken || !mb || !go.activeInHierarchy) continue;
                mb.awoken = true;
                mb.Call("Awake");
                if (mb && mb.enabledField && go.activeInHierarchy) mb.Call("OnEnable");
            }
            foreach (Transform child in go.transform.children.ToList()) Wake(child.gameObject);
        }

        /// <summary>Stops the coroutines of behaviours in an object that was deactivated.</summary>
        internal static void Deactivated(GameObject go)
        {
            var inside = new HashSet<MonoBehaviour>(go.GetComponentsInChildren<MonoBehaviour>(true));
            foreach (Coroutine c in coroutines) if (inside.Contains(c.owner)) c.done = true;
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
                go.destroyed = true;
                return;
            }
            // Only OnDestroy is sent: unlike Unity, which first calls OnDisable on an enabled
            // behaviour of an active object, this stub sends no OnDisable when destroying.
            if (o is MonoBehaviour mb && mb.awoken) Guard(() => mb.Call("OnDestroy"));
            if (o is Component comp) comp.gameObject.components.Remove(comp);
            o.destroyed = true;
        }

        internal static AsyncOperation QueueScene(string name, LoadSceneMode mode, bool unload, bool async)
        {
            var op = async ? new AsyncOperation() : null;
            pendingScenes.Add(new PendingScene { name = name, mode = mode, unload = unload, operation = op });
            return op;
        }

        private static void BuildScene(string name, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(name, out Action build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered."); return; }
            if (mode == LoadSceneMode.Single)
                foreach (SceneData s in scenes.ToList()) UnloadScene(s, false);
            var scene = new SceneData { name = name };
            scenes.Add(scene);
            SceneData previous = activeScene;
            if (mode == LoadSceneMode.Single) activeScene = scene;
            buildingScene = scene;
            deferAwake++;
            try { build(); }
            finally { deferAwake--; buildingScene = null; }
            foreach (GameObject go in objects.Where(o => o.scene == scene && o.transform.parent == null).ToList()) Wake(go);
            if (mode == LoadSceneMode.Single) SceneManager.RaiseActiveSceneChanged(previous, scene);
        }

        private static void UnloadScene(string name)
        {
            SceneData s = scenes.LastOrDefault(x => x.name == name);
            if (s != null) UnloadScene(s, true);
        }

        private static void UnloadScene(SceneData s, bool activateAnother)
        {
            foreach (GameObject go in objects.Where(o => o.scene == s && o.transform.parent == null).ToList()) DestroyNow(go);
            scenes.Remove(s);
            if (activateAnother && s == activeScene && scenes.Count > 0)
            {
                activeScene = scenes[scenes.Count - 1];
                SceneManager.RaiseActiveSceneChanged(s, activeScene);
            }
        }
    }
}
