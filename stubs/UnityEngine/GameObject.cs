// Stand-in for the game engine's UnityEngine core (objects, components, life cycle). Not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    /// <summary>A thing in a scene: a name, a tag, an active flag, a transform and components.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal World.SceneData ownScene;   // meaningful for roots; null for prefabs (asset-like objects)
        bool _activeSelf = true;

        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, World.SceneForNewObject()) { }

        internal GameObject(string name, World.SceneData scene)
        {
            this.name = name;
            ownScene = scene;
            World.Register(this);
            var t = new Transform();
            t._gameObject = this;
            components.Add(t);
            World.RegisterComponent(t);
        }

        public Transform transform => (Transform)components[0];

        internal GameObject Root
        {
            get
            {
                var t = transform;
                while (t._parent != null) t = t._parent;
                return t._gameObject;
            }
        }

        internal World.SceneData Scene => Root.ownScene;

        /// <summary>In a scene (not a prefab) and not destroyed.</summary>
        internal bool IsLive => !destroyed && Scene != null;

        public bool activeSelf => _activeSelf;

        internal void SetActiveSilently(bool value) => _activeSelf = value;

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf) return false;
                var p = transform._parent;
                return p == null || p._gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            Engine.OnActiveSet(this, value);
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now) World.ActiveChanged(this, now);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t && !c.destroyed) return t;
            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, false);
            return list.ToArray();
        }

        static bool Collect<T>(GameObject go, bool includeInactive, List<T> into, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return false;
            foreach (var c in go.components)
                if (c is T t && !c.destroyed)
                {
                    into.Add(t);
                    if (firstOnly) return true;
                }
            foreach (var child in go.transform.children.ToArray())
                if (Collect(child._gameObject, includeInactive, into, firstOnly) && firstOnly) return true;
            return false;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform)) return EnsureRectTransform();
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            components.Add(c);
            World.RegisterComponent(c);
            if (c is EventSystems.UIBehaviour || c is Canvas) EnsureRectTransform();
            World.ComponentAdded(c);
            return c;
        }

        /// <summary>UI objects have a RectTransform in place of the plain Transform.</summary>
        internal RectTransform EnsureRectTransform()
        {
            if (transform is RectTransform r) return r;
            var old = transform;
            r = new RectTransform();
            r._gameObject = this;
            r.CopyPlacementFrom(old);
            r._parent = old._parent;
            if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = r;
            r.children.AddRange(old.children);
            foreach (var ch in r.children) ch._parent = r;
            old.destroyed = true;
            components[0] = r;
            World.RegisterComponent(r);
            return r;
        }

        /// <summary>Calls the named method (private too) on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                    received |= Magic.CallWithArgument(mb, methodName, value);
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>An active object by name, in every loaded scene.</summary>
        public static GameObject Find(string name)
        {
            foreach (var go in World.LiveObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in World.LiveObjects())
                if (go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            var all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
    }

    /// <summary>Part of a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;

        internal override string GetName() => _gameObject != null ? _gameObject.name : base.GetName();
        internal override void SetName(string value)
        {
            if (_gameObject != null) _gameObject.name = value; else base.SetName(value);
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    /// <summary>A component that can be switched on and off.</summary>
    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                World.EnabledChanged(this);
            }
        }

        internal bool ActiveAndEnabled => _enabled && !destroyed && _gameObject != null && _gameObject.IsLive && _gameObject.activeInHierarchy;
    }

    /// <summary>A game script: its Awake/OnEnable/Start/Update/OnDisable/OnDestroy are called by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);

        public void Invoke(string methodName, float time) => World.AddInvoke(this, methodName, time);
    }

    /// <summary>Place of a GameObject; parent and children.</summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = new Quaternion(0f, 0f, 0f, 1f);

        static Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public Vector3 position
        {
            get => _parent == null ? localPos : Add(_parent.position, _parent.rotation * localPos);
            set => localPos = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRot : _parent.rotation * localRot;
            set => localRot = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.rotation = rotation;
            this.position = position;
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (parent == _parent) return;
            for (var p = parent; p != null; p = p._parent)
                if (p == this) throw new InvalidOperationException("A transform cannot be its own ancestor.");
            var go = _gameObject;
            bool wasActive = go.activeInHierarchy;
            var oldScene = go.Scene;
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (_parent != null) _parent.children.Remove(this);
            _parent = parent;
            if (parent != null) parent.children.Add(this);
            else go.ownScene = oldScene;
            if (worldPositionStays) { this.rotation = rot; this.position = pos; }
            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive) World.ActiveChanged(go, nowActive);
        }

        internal void CopyPlacementFrom(Transform other)
        {
            localPos = other.localPos;
            localRot = other.localRot;
        }

        internal virtual void CopyExtraFrom(Transform other) { }
    }

    /// <summary>The transform of a UI object.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        internal override void CopyExtraFrom(Transform other)
        {
            if (other is RectTransform r) sizeDelta = r.sizeDelta;
        }
    }
}
