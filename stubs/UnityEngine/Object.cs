// Stand-in for the game engine's UnityEngine core (objects, components, life cycle). Not the engine itself.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns. False (and == null) when null or destroyed.</summary>
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value;

        internal static bool IsNull(Object o) => o is null || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            if (a is null && b is null) return true;
            if (a is null) return b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)World.Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)World.Instantiate(original, parent);

        public static void Destroy(Object obj) => World.Destroy(obj);

        public static void DontDestroyOnLoad(Object target) => World.DontDestroyOnLoad(target);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = World.FindObjects(typeof(T), false);
            var result = new T[found.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)found[i];
            return result;
        }

        public static Object FindObjectOfType(Type type)
        {
            var found = World.FindObjects(type, true);
            return found.Count > 0 ? found[0] : null;
        }

        public static Object[] FindObjectsOfType(Type type) => World.FindObjects(type, false).ToArray();

        /// <summary>A copy with its own identity (used by Instantiate of assets).</summary>
        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }
    }

    /// <summary>A data asset.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }
}

namespace StandIn
{
    using System.Collections;
    using System.Reflection;
    using UnityEngine;
    using Object = UnityEngine.Object;

    /// <summary>Instantiate: copies a hierarchy with its components' serialized fields, pointing references that
    /// lead inside the copied hierarchy at the copies.</summary>
    internal static class Cloner
    {
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Assembly standIn = typeof(Object).Assembly;

        internal static GameObject CloneGameObject(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            if (original.destroyed) throw new ArgumentException("The Object you want to instantiate is destroyed.");
            var pairs = new List<(Component from, Component to)>();
            var root = CloneTree(original, parent, parent == null ? World.SceneForNewObject() : null, map, pairs);
            root.name = original.name + "(Clone)";
            if (parent == null)
            {
                root.transform.localPos = original.transform.position;
                root.transform.localRot = original.transform.rotation;
            }
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            World.ActivateTree(root);
            return root;
        }

        static GameObject CloneTree(GameObject original, Transform parent, World.SceneData scene, Dictionary<Object, Object> map,
            List<(Component, Component)> pairs)
        {
            var go = new GameObject(original.name, scene);
            go.tag = original.tag;
            go.SetActiveSilently(original.activeSelf);
            map[original] = go;
            if (original.transform is RectTransform) go.EnsureRectTransform();
            var t = go.transform;
            t.CopyPlacementFrom(original.transform);
            t.CopyExtraFrom(original.transform);
            map[original.transform] = t;
            if (parent != null)
            {
                t._parent = parent;
                parent.children.Add(t);
            }
            foreach (var c in original.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                go.components.Add(copy);
                World.RegisterComponent(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in original.transform.children.ToArray())
                if (!child._gameObject.destroyed) CloneTree(child._gameObject, t, null, map, pairs);
            return go;
        }

        internal static Object CloneAsset(Object original)
        {
            var copy = original.ShallowCopy();
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static bool IsEngineBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object);

        /// <summary>Copies the fields the engine would serialize: every field of a stand-in type; public or
        /// [SerializeField] fields of the game's types.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
            for (var t = from.GetType(); !IsEngineBase(t); t = t.BaseType)
                CopyDeclaredFields(t, from, to, map, 0);
        }

        static void CopyDeclaredFields(Type t, object from, object to, Dictionary<Object, Object> map, int depth)
        {
            bool ours = t.Assembly == standIn;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsLiteral) continue;
                if (!ours && !IsSerialized(f)) continue;
                if (f.IsInitOnly && !ours) continue;
                f.SetValue(to, CloneValue(f.GetValue(from), map, depth, ours));
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) return false;
            if (!f.IsPublic && !HasAttribute(f, "SerializeField")) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool HasAttribute(FieldInfo f, string name)
        {
            foreach (var a in f.GetCustomAttributes(true))
                if (a.GetType().Name == name || a.GetType().Name == name + "Attribute") return true;
            return false;
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Every struct counts as serializable in this stub, unlike Unity, which serializes a
            // custom struct only when it carries [Serializable].
            if (t.IsValueType) return true;
            // An array of arrays (int[][]) and a List of arrays or Lists pass here, unlike Unity,
            // which does not serialize nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CloneValue(object value, Dictionary<Object, Object> map, int depth, bool ours)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case UnityEngine.Events.UnityEventBase ev: return ev.Copy();
            }
            var t = value.GetType();
            if (t.IsValueType) return value;
            if (depth > 10) return ours ? value : null;
            if (value is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1, ours), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value) list.Add(CloneValue(item, map, depth + 1, ours));
                return list;
            }
            if (ours)
            {
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(HashSet<>)))
                    return Activator.CreateInstance(t, value);
                return value;
            }
            // a [Serializable] class of the game: a copy by value
            var clone = memberwiseClone.Invoke(value, null);
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                CopyDeclaredFields(bt, value, clone, map, depth + 1);
            return clone;
        }
    }
}
