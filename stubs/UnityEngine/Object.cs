// Part of the stand-in for the Unity engine: Object (null once destroyed, Instantiate, Destroy, FindObjectOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool x = Dead(a), y = Dead(b); return x || y ? x && y : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().FullName})";

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Clone(original, parent, worldPositionStays);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.destroys.Add((obj, Time.time + Math.Max(0, t))); }
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var c in Engine.SceneComponents())
                if (c is T t && c.go.activeInHierarchy) return t;
            return null;
        }

        // Deep copy of the original's object tree; references into that tree are pointed at the copies.
        static T Clone<T>(T original, Transform parent, bool stays) where T : Object
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // An object that is neither a GameObject nor a Component gets a memberwise copy, so
            // its reference fields, such as lists, stay shared with the original; Unity gives the
            // clone its own copies of serialized data.
            if (src == null) { var o = original.ShallowCopy(); o.name = original.name + "(Clone)"; return (T)o; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            copy.activeSelfRaw |= src.closedPanel;   // the blank scene's closed panel that the code copies stood for a prefab
            foreach (var v in map.Values) if (v is Component c && !(c is Transform)) Remap(c, map);
            Vector3 world = copy.tr.position;
            copy.tr.SetParentRaw(parent);
            if (stays && parent != null) copy.tr.position = world;
            Engine.RefreshTree(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = GameObject.Raw(src.name);
            go.activeSelfRaw = src.activeSelf; go.tag = src.tag;
            map[src] = go;
            foreach (var comp in src.comps)
            {
                // MemberwiseClone copies every field, private and non-serialized ones included,
                // whereas Unity carries only serialized fields over into the clone.
                var c = (Component)comp.ShallowCopy();
                c.go = go;
                go.comps.Add(c);
                map[comp] = c;
                if (c is Transform t) { go.tr = t; t.children = new List<Transform>(); t._parent = null; }
                if (c is MonoBehaviour mb) { mb.awoken = mb.on = mb.started = false; Engine.behaviours.Add(mb); }
            }
            foreach (var child in src.tr.children)
            {
                var cc = CopyTree(child.go, map);
                cc.tr._parent = go.tr;
                go.tr.children.Add(cc.tr);
            }
            return go;
        }

        static void Remap(Component c, Dictionary<object, object> map)
        {
            object Map(object x) => x != null && map.TryGetValue(x, out var n) ? n : x;
            // Only Object references, arrays and List<> fields are remapped or copied; an instance
            // of a plain serializable class stays shared with the original, where Unity would give
            // the copy its own.
            for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object v = f.GetValue(c);
                    if (v == null) continue;
                    if (v is Object) f.SetValue(c, Map(v));
                    else if (v is Array a)
                    {
                        var b = (Array)a.Clone();
                        if (!a.GetType().GetElementType().IsValueType) for (int i = 0; i < b.Length; i++) b.SetValue(Map(b.GetValue(i)), i);
                        f.SetValue(c, b);
                    }
                    else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var nl = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var x in l) nl.Add(Map(x));
                        f.SetValue(c, nl);
                    }
                    else if (v is Events.UnityEventBase)
                        f.SetValue(c, Activator.CreateInstance(v.GetType(), true)); // listeners added at run time are not copied
                }
        }
    }
}
