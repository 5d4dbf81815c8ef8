using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine {
    /// <summary>
    /// The host's part of the engine stand-in: the scene list, the player loop and the mouse.
    /// The example and the tests drive it.
    /// </summary>
    public static class Player {
        public const float FrameTime = 1f / 30f;

        /// <summary>Layer names of the project settings; the host adds its own.</summary>
        public static readonly Dictionary<string, int> layers = new Dictionary<string, int> {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        /// <summary>Scene builders by scene name, registered by the host.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static string pendingScene;
        internal static int frame;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Starts the player afresh with that PlayerPrefs file and loads the scene.</summary>
        public static void Start(string prefsPath, string scene) {
            foreach (GameObject go in objects.ToArray()) { Kill(go); }
            coroutines.Clear();
            toDestroy.Clear();
            loads.Clear();
            pendingScene = null;
            Time.time = 0f;
            PlayerPrefs.Open(prefsPath);
            LoadScene(scene);
        }

        /// <summary>
        /// Makes a new object, before its components are added, a prefab: the player does not run
        /// it; only its copies live in the scene.
        /// </summary>
        public static GameObject Prefab(GameObject go) {
            go.isPrefab = true;
            return go;
        }

        /// <summary>The objects at the top of the hierarchy, prefabs left out.</summary>
        public static IEnumerable<GameObject> RootObjects() {
            return objects.Where(go => go.transform.parent is null && !go.isPrefab).ToArray();
        }

        /// <summary>Runs frames for that span in real time, 30 a second.</summary>
        public static void Run(float seconds) {
            Stopwatch clock = Stopwatch.StartNew();
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) {
                Frame(FrameTime);
                int ahead = (int)((i + 1) * FrameTime * 1000f - clock.ElapsedMilliseconds);
                if (ahead > 0) { Thread.Sleep(ahead); }
            }
        }

        /// <summary>
        /// Presses the mouse at one screen point, moves it to the other and releases it: a frame
        /// each 20 points at most, so no ball (60 points wide) falls between two frames.
        /// </summary>
        public static void Drag(Vector3 from, Vector3 to) {
            int steps = Math.Max(10, (int)Math.Ceiling((to - from).magnitude / 20f));
            for (int i = 0; i <= steps + 1; i++) {
                Input.down = i == 0;
                Input.up = i == steps + 1;
                float t = Math.Min(i, steps) / (float)steps;
                Input.mousePosition = from + (to - from) * t;
                Frame(FrameTime);
            }
        }

        /// <summary>
        /// One frame: Awake and Start where due, Update, coroutines, the physics step, then
        /// destroys and a pending scene switch.
        /// </summary>
        public static void Frame(float deltaTime) {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour b in behaviours.ToArray()) {
                if (Live(b) && !b.started) {
                    Wake(b.gameObject);
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray()) {
                if (Live(b) && b.started) { Call(b, "Update", null); }
            }
            foreach (Coroutine c in coroutines.ToArray()) { c.Step(); }
            coroutines.RemoveAll(c => c.done);
            Physics.Step(deltaTime);
            foreach (Object o in toDestroy.ToArray()) {
                if (o is GameObject go) {
                    Kill(go);
                } else if (o is Component c && !(c.owner is null)) {
                    c.destroyed = true;
                    c.owner.components.Remove(c);
                    if (c is MonoBehaviour b) { behaviours.Remove(b); }
                }
            }
            toDestroy.Clear();
            foreach (AsyncOperation op in loads.ToArray()) {
                if (op.Advance()) {
                    loads.Remove(op);
                    pendingScene = op.scene;
                }
            }
            Input.down = false;
            Input.up = false;
            if (pendingScene != null) {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the scene.</summary>
        static void LoadScene(string scene) {
            Action build;
            if (!scenes.TryGetValue(scene, out build)) {
                Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in objects.Where(o => o.transform.parent is null).ToArray()) {
                if (!go.keep) { Kill(go); }
            }
            loads.Clear();
            Debug.Log("Scene: " + scene);
            build();
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.gameObject.activeInHierarchy; }

        static void Kill(GameObject go) {
            if (go.destroyed) { return; }
            foreach (Transform child in go.transform) { Kill(child.gameObject); }
            go.destroyed = true;
            foreach (Component c in go.components) {
                c.destroyed = true;
                if (c is MonoBehaviour b) { behaviours.Remove(b); }
            }
            go.transform.Detach();
            objects.Remove(go);
        }

        /// <summary>Awake for the scripts of an active hierarchy that have not had it.</summary>
        internal static void Wake(GameObject go) {
            if (!go.activeInHierarchy) { return; }
            foreach (Component c in go.components.ToArray()) {
                if (c is MonoBehaviour b && !b.awoken && go.activeInHierarchy) {
                    b.awoken = true;
                    Call(b, "Awake", null);
                }
            }
            foreach (Transform child in go.transform) { Wake(child.gameObject); }
        }

        /// <summary>Calls a message on each script of the object that has it.</summary>
        internal static void Call(GameObject go, string name, object arg) {
            foreach (Component c in go.components.ToArray()) {
                if (c is MonoBehaviour b && !b.destroyed) { Call(b, name, arg); }
            }
        }

        static void Call(MonoBehaviour b, string name, object arg) {
            MethodInfo m = FindMethod(b.GetType(), name, arg == null ? 0 : 1);
            if (m != null) { Invoke(b, m, arg == null ? null : new object[] { arg }); }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount) {
            MethodInfo found;
            if (methods.TryGetValue((type, name, parameterCount), out found)) { return found; }
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType) {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount);
            }
            methods[(type, name, parameterCount)] = found;
            return found;
        }

        /// <summary>Runs script code; an exception is logged and the player goes on, as the engine does.</summary>
        internal static void Invoke(Component target, MethodInfo method, object[] args) {
            try {
                method.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Debug.LogError(e.InnerException);
            }
        }
    }
}
