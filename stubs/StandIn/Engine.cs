// Stand-in for the game engine's player loop (scenes, frames, input, life cycle), and the host/test API that
// drives it. Not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace StandIn
{
    /// <summary>What the host (and the tests) use to build scenes, run frames and feed input.</summary>
    public static class Engine
    {
        /// <summary>Time.deltaTime; Time.time advances by it each Frame().</summary>
        public static float FrameStep = 1f / 30f;

        /// <summary>Where Debug.Log, scene loads, OpenURL/Quit and SetCursor lines go.</summary>
        public static Action<string> Output = Console.WriteLine;

        /// <summary>Raised by every UI.Text / TMP text set.</summary>
        public static event Action<Component, string> TextSet;

        public static void OnTextSet(Component c, string text) => TextSet?.Invoke(c, text);

        /// <summary>Raised when a sound starts (AudioSource.Play or PlayOneShot with a clip), with the volume it plays at.</summary>
        public static event Action<Component, float> SoundPlayed;

        public static void OnSoundPlayed(Component c, float volume) => SoundPlayed?.Invoke(c, volume);

        /// <summary>Raised when a script shows or hides an object (SetActive outside a scene build).</summary>
        public static event Action<GameObject, bool> ActiveSet;

        public static void OnActiveSet(GameObject go, bool value)
        {
            if (!World.Building) ActiveSet?.Invoke(go, value);
        }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        public static void RegisterScene(string name, Action build) => World.builders[name] = build;

        /// <summary>Runs build with Awake/OnEnable deferred until it returns, then calls them in creation order.</summary>
        public static void Build(Action build) => World.Build(build);

        /// <summary>An asset-like GameObject: outside every scene, no callbacks, never found; Instantiate it for a live clone.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, null);

        /// <summary>One frame: Start, Update, coroutines, Invokes, animators, triggers, destroys, scene loads.</summary>
        public static void Frame() => World.Frame();

        /// <summary>GetButtonDown and GetButton are true during the next Frame() only.</summary>
        public static void Press(string button) => World.pressNext.Add(button);

        /// <summary>GetButton is true while held (GetButtonDown on the first frame).</summary>
        public static void Hold(string button, bool held)
        {
            if (held) { if (World.held.Add(button)) World.pressNext.Add(button); }
            else World.held.Remove(button);
        }

        /// <summary>GetAxis returns the value until it is changed.</summary>
        public static void SetAxis(string axis, float value) => World.axes[axis] = value;

        static string _prefsPath;

        /// <summary>Setting it loads the file if it exists; PlayerPrefs.Save writes it.</summary>
        public static string PrefsPath
        {
            get => _prefsPath;
            set
            {
                _prefsPath = value;
                if (value != null) PlayerPrefs.LoadFile(value);
            }
        }

        /// <summary>Destroys every object, clears scenes, builders, pending loads, time, input, prefs in memory.</summary>
        public static void Reset()
        {
            World.Reset();
            PlayerPrefs.Clear();
            _prefsPath = null;
            QuitRequested = false;
        }
    }

    /// <summary>The stand-in's world: every object, the loaded scenes, and the frame loop.</summary>
    internal static class World
    {
        internal sealed class SceneData
        {
            public string name;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static readonly SceneData ddolScene = new SceneData { name = "DontDestroyOnLoad" };
        internal static SceneData activeScene, buildScene;
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<(string name, LoadSceneMode mode)> pendingLoads = new List<(string, LoadSceneMode)>();

        static int deferDepth;
        internal static bool Building => deferDepth > 0;
        static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static readonly List<Object> pendingDestroy = new List<Object>();

        internal static double time;
        internal static int frame;

        internal static readonly HashSet<string> pressNext = new HashSet<string>();
        internal static readonly HashSet<string> down = new HashSet<string>();
        internal static readonly HashSet<string> held = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        sealed class InvokeEntry { public MonoBehaviour owner; public string method; public double at; public int frame; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        // ---------- registry ----------

        internal static SceneData SceneForNewObject()
        {
            if (buildScene != null) return buildScene;
            if (activeScene == null)
            {
                activeScene = new SceneData { name = "Untitled" };
                loaded.Add(activeScene);
            }
            return activeScene;
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void RegisterComponent(Component c) => comps.Add(c);

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (var go in objects.ToArray())
                if (go.IsLive) yield return go;
        }

        /// <summary>Components (or GameObjects) of the type on active objects in the loaded scenes, in creation order.</summary>
        internal static List<Object> FindObjects(Type type, bool firstOnly)
        {
            var list = new List<Object>();
            if (type == typeof(GameObject))
            {
                foreach (var go in LiveObjects())
                    if (go.activeInHierarchy) { list.Add(go); if (firstOnly) break; }
                return list;
            }
            foreach (var c in comps.ToArray())
                if (!c.destroyed && type.IsInstanceOfType(c) && c._gameObject.IsLive && c._gameObject.activeInHierarchy)
                {
                    list.Add(c);
                    if (firstOnly) break;
                }
            return list;
        }

        // ---------- life cycle ----------

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && c._gameObject.IsLive && c._gameObject.activeInHierarchy)
            {
                if (deferDepth > 0) deferred.Add(mb);
                else Activate(mb);
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (!go.IsLive) return;
            if (nowActive) ActivateTree(go);
            else
            {
                foreach (var mb in TreeBehaviours(go, true))
                {
                    if (mb.enableCalled)
                    {
                        mb.enableCalled = false;
                        Magic.Call(mb, "OnDisable");
                    }
                    Coroutines.StopAll(mb);
                }
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (!go.IsLive || !go.activeInHierarchy) return;
            foreach (var mb in TreeBehaviours(go, true))
            {
                if (deferDepth > 0) deferred.Add(mb);
                else Activate(mb);
            }
        }

        /// <summary>MonoBehaviours of the object and its descendants, parent first (activeOnly: skip inactive children).</summary>
        static List<MonoBehaviour> TreeBehaviours(GameObject go, bool activeOnly)
        {
            var list = new List<MonoBehaviour>();
            void Walk(GameObject g)
            {
                foreach (var c in g.components)
                    if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
                foreach (var ch in g.transform.children.ToArray())
                    if (!activeOnly || ch._gameObject.activeSelf) Walk(ch._gameObject);
            }
            Walk(go);
            return list;
        }

        static void Activate(MonoBehaviour mb)
        {
            var go = mb._gameObject;
            if (mb.destroyed || !go.IsLive || !go.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Magic.Call(mb, "Awake");
            }
            if (mb._enabled && !mb.enableCalled && !mb.destroyed && go.activeInHierarchy)
            {
                mb.enableCalled = true;
                Magic.Call(mb, "OnEnable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || mb.destroyed || !mb._gameObject.IsLive || !mb._gameObject.activeInHierarchy) return;
            if (mb._enabled)
            {
                if (deferDepth > 0) deferred.Add(mb);
                else Activate(mb);
            }
            else if (mb.enableCalled)
            {
                mb.enableCalled = false;
                Magic.Call(mb, "OnDisable");
            }
        }

        internal static void Build(Action build)
        {
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            if (deferDepth > 0) return;
            var list = deferred.ToArray();
            deferred.Clear();
            foreach (var mb in list) Activate(mb);
            FlushDestroys();
        }

        // ---------- destroy ----------

        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj) || pendingDestroy.Contains(obj)) return;
            pendingDestroy.Add(obj);
        }

        internal static void FlushDestroys()
        {
            bool any = false;
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) { DestroyNow(o); any = true; }
            }
            if (any) Compact();
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            comps.RemoveAll(c => c.destroyed);
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            switch (o)
            {
                case GameObject go: DestroyGameObject(go, true); break;
                case Transform _: Debug.LogError("Can't destroy Transform component of '" + o.name + "'."); break;
                case Component c: DestroyComponent(c); break;
                default: o.destroyed = true; break;
            }
        }

        static void DestroyGameObject(GameObject go, bool callbacks)
        {
            if (callbacks && go.IsLive)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                foreach (var mb in TreeBehaviours(go, false))
                    if (mb.awoken && !mb.destroyed) Magic.Call(mb, "OnDestroy");
            }
            if (go.destroyed) return;
            var parent = go.transform._parent;
            if (parent != null) parent.children.Remove(go.transform);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
            foreach (var ch in go.transform.children.ToArray()) MarkDestroyed(ch._gameObject);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && c._gameObject.IsLive)
            {
                if (mb.enableCalled) { mb.enableCalled = false; Magic.Call(mb, "OnDisable"); }
                if (mb.awoken) Magic.Call(mb, "OnDestroy");
                Coroutines.StopAll(mb);
            }
            c.destroyed = true;
            c._gameObject.components.Remove(c);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?._gameObject;
            if (Object.IsNull(go)) return;
            var root = go.Root;
            if (root.ownScene != null) root.ownScene = ddolScene;
        }

        // ---------- instantiate ----------

        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.CloneGameObject(go, parent, new Dictionary<Object, Object>());
            if (original is Component comp)
            {
                var map = new Dictionary<Object, Object>();
                Cloner.CloneGameObject(comp._gameObject, parent, map);
                return map[comp];
            }
            return Cloner.CloneAsset(original);
        }

        // ---------- invoke ----------

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
            => invokes.Add(new InvokeEntry { owner = mb, method = method, at = time + delay, frame = frame });

        static void RunInvokes()
        {
            foreach (var e in invokes.ToArray())
            {
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (frame <= e.frame || time + 1e-6 < e.at) continue;
                invokes.Remove(e);
                if (!Magic.CallWithArgument(e.owner, e.method, Magic.NoArgument))
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
            }
        }

        // ---------- frame ----------

        internal static void Frame()
        {
            frame++;
            time += Engine.FrameStep;
            down.Clear();
            down.UnionWith(pressNext);
            pressNext.Clear();

            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour mb && !mb.started && mb.enableCalled && !mb.destroyed && mb._gameObject.IsLive)
                {
                    mb.started = true;
                    Magic.Call(mb, "Start");
                }

            // The event system updates before the other scripts, as the engine's default execution order (-1000) has it.
            foreach (bool eventSystems in new[] { true, false })
                foreach (var c in comps.ToArray())
                    if (c is MonoBehaviour mb && mb is UnityEngine.EventSystems.EventSystem == eventSystems && mb.started && mb.enableCalled && !mb.destroyed && mb._gameObject.IsLive)
                        Magic.Call(mb, "Update");

            Coroutines.Tick();
            RunInvokes();

            foreach (var c in comps.ToArray())
                if (c is Animator a && a.ActiveAndEnabled) a.Tick(Engine.FrameStep);

            // Trigger checks run once per Frame(), after Update, coroutines, Invokes and
            // animators. Unity runs its physics step in the fixed-time loop before Update, so it
            // may run zero or several times in one frame.
            Physics.Tick();
            FlushDestroys();
            RunPendingLoads();
            down.Clear();
        }

        // ---------- scenes ----------

        internal static void QueueLoad(string name, LoadSceneMode mode) => pendingLoads.Add((name, mode));

        static void RunPendingLoads()
        {
            // A load asked for by a loaded scene's Awake is done too, before the next frame's Start calls.
            while (pendingLoads.Count > 0)
            {
                var list = pendingLoads.ToArray();
                pendingLoads.Clear();
                foreach (var (name, mode) in list) LoadNow(name, mode);
            }
        }

        static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.transform._parent == null && go.ownScene != null && go.ownScene != ddolScene)
                        DestroyGameObject(go, true);
                FlushDestroys();
                Compact();
                loaded.Clear();
                activeScene = null;
            }
            var scene = new SceneData { name = name };
            loaded.Add(scene);
            if (activeScene == null) activeScene = scene;
            if (!builders.TryGetValue(name, out var builder))
            {
                Engine.Output("Scene loaded: " + name + " (no builder)");
                return;
            }
            Engine.Output("Scene loaded: " + name);
            var previous = buildScene;
            buildScene = scene;
            try { Build(builder); }
            finally { buildScene = previous; }
        }

        // ---------- reset ----------

        internal static void Reset()
        {
            foreach (var go in objects) go.destroyed = true;
            foreach (var c in comps) c.destroyed = true;
            objects.Clear();
            comps.Clear();
            loaded.Clear();
            activeScene = buildScene = null;
            builders.Clear();
            pendingLoads.Clear();
            deferDepth = 0;
            deferred.Clear();
            pendingDestroy.Clear();
            invokes.Clear();
            Coroutines.Clear();
            Physics.Clear();
            time = 0;
            frame = 0;
            pressNext.Clear();
            down.Clear();
            held.Clear();
            axes.Clear();
            UnityEngine.EventSystems.EventSystem.current = null;
        }
    }

    /// <summary>Engine messages found by name on scripts (private too), cached per type.</summary>
    internal static class Magic
    {
        internal static readonly object NoArgument = new object();
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>Methods of that name, most derived first, declared below the stand-in's base classes.</summary>
        internal static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var found)) return found;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
            found = list.ToArray();
            cache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a parameterless engine message (Awake, Start, Update...). IEnumerator results run as coroutines.</summary>
        internal static void Call(MonoBehaviour mb, string name)
        {
            foreach (var m in Find(mb.GetType(), name))
                if (m.GetParameters().Length == 0)
                {
                    // Any message found here whose result is an IEnumerator is started as a
                    // coroutine, including Awake, OnEnable and Update. Unity allows this for Start
                    // but not for Update.
                    var result = Invoke(mb, m, null);
                    if (result is IEnumerator e) mb.StartCoroutine(e);
                    return;
                }
        }

        /// <summary>Calls name(arg) or name() (SendMessage, Invoke). Returns whether a receiver was found.</summary>
        internal static bool CallWithArgument(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo noParam = null;
            foreach (var m in Find(mb.GetType(), name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) { if (noParam == null) noParam = m; continue; }
                if (ps.Length != 1 || arg == NoArgument) continue;
                var pt = ps[0].ParameterType;
                if (arg == null ? !pt.IsValueType : pt.IsInstanceOfType(arg))
                {
                    Invoke(mb, m, new[] { arg });
                    return true;
                }
            }
            if (noParam == null) return false;
            Invoke(mb, noParam, null);
            return true;
        }

        /// <summary>Calls an animation event's function with the AnimationEvent (or its int/float/string/object value).</summary>
        internal static bool CallAnimationEvent(MonoBehaviour mb, AnimationEvent ev)
        {
            foreach (var m in Find(mb.GetType(), ev.functionName))
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) { Invoke(mb, m, null); return true; }
                if (ps.Length != 1) continue;
                var pt = ps[0].ParameterType;
                object arg;
                if (pt == typeof(AnimationEvent)) arg = ev;
                else if (pt == typeof(int)) arg = ev.intParameter;
                else if (pt == typeof(float)) arg = ev.floatParameter;
                else if (pt == typeof(string)) arg = ev.stringParameter;
                else if (typeof(Object).IsAssignableFrom(pt) && (ev.objectReferenceParameter is null || pt.IsInstanceOfType(ev.objectReferenceParameter))) arg = ev.objectReferenceParameter;
                else continue;
                Invoke(mb, m, new[] { arg });
                return true;
            }
            return false;
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
        }

        /// <summary>As the engine does: an exception in a script is logged and the frame goes on.</summary>
        internal static void Report(Exception e)
        {
            var kept = new List<string>();
            // Only the first four stack-trace lines that are not reflection frames are written to
            // Engine.Output, and Debug.LogException is never used. Unity's console keeps the whole
            // trace.
            foreach (var line in (e.StackTrace ?? "").Split('\n'))
                if (kept.Count < 4 && !line.TrimStart().StartsWith("at System.Reflection.")) kept.Add(line.TrimEnd('\r'));
            var top = string.Join("\n", kept);
            Engine.Output("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + top);
        }
    }
}
