// Part of the stand-in for the Unity engine: GameObject (components, activity, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool asset;            // root of an asset (a loaded prefab): outside the scene
        internal bool activeSelfRaw = true;
        internal bool closedPanel;      // the blank scene's inactive stand-in for a game script field: copies of it are active, as a prefab's

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.roots.Add(this);
        }
        GameObject(int raw) { }

        internal static GameObject Raw(string name) => new GameObject(0) { name = name };

        /// <summary>A blank object made where the scene would have held one.</summary>
        internal static GameObject Blank(string name, Transform parent, bool active = true)
        {
            var go = Raw(name);
            go.activeSelfRaw = active;
            go.closedPanel = !active;
            go.Attach(new RectTransform());//the scene's objects are UI objects: each has a RectTransform
            go.tr.SetParentRaw(parent);
            return go;
        }

        internal void Attach(Transform t) { t.go = this; tr = t; comps.Add(t); }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => activeSelfRaw;
        public bool activeInHierarchy => !destroyed && activeSelfRaw && (tr._parent == null ? !asset : tr._parent.go.activeInHierarchy);
        internal bool IsAsset => tr._parent == null ? asset : tr._parent.go.IsAsset;

        public void SetActive(bool value)
        {
            if (activeSelfRaw == value) return;
            activeSelfRaw = value;
            Engine.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t))
            {
                if (!t.IsInstanceOfType(tr)) ReplaceTransform();
                return tr;
            }
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && Get(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            if (t.Namespace == "UnityEngine.UI" && !(tr is RectTransform)) ReplaceTransform();
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                if (t.Assembly != typeof(Object).Assembly) BlankScene.Fill(mb);
                Engine.Refresh(mb);
            }
            return c;
        }

        void ReplaceTransform()
        {
            Transform old = tr;
            var rt = new RectTransform { go = this, _parent = old._parent, children = old.children };
            rt.localPosition = old.localPosition; rt.localScale = old.localScale; rt.localEulerAngles = old.localEulerAngles;
            foreach (var ch in rt.children) ch._parent = rt;
            if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = rt;
            comps[comps.IndexOf(old)] = rt;
            tr = rt;
        }

        internal Component Get(Type t)
        {
            foreach (var c in comps) if (t.IsInstanceOfType(c)) return c;
            return null;
        }

        internal Component GetOrAdd(Type t)
        {
            var c = Get(t);
            if (c == null && !destroyed && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) c = AddComponent(t);
            return c;
        }

        // a game script that a parent carries is not added here: the scene holds it up there (code such as FindInParents looks on)
        public Component GetComponent(Type t) => Get(t) ?? (t.Assembly != typeof(GameObject).Assembly && InParents(t) ? null : GetOrAdd(t));

        public T GetComponent<T>() => GetComponent(typeof(T)) is T c ? c : default;

        bool InParents(Type t)
        {
            for (var p = tr._parent; p != null; p = p._parent) if (p.go.Get(t) != null) return true;
            return false;
        }

        public T GetComponentInChildren<T>()
        {
            foreach (var c in InChildren(this)) if (c is T t) return t;
            // When no component in this object or its active descendants matches, this falls back
            // to GetComponent, which may add one; Unity gives null.
            return GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            foreach (var c in InChildren(this)) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        // this object and its active descendants
        static IEnumerable<Component> InChildren(GameObject go)
        {
            foreach (var c in go.comps.ToArray()) yield return c;
            foreach (var ch in go.tr.children.ToArray())
                if (ch.go.activeSelfRaw) foreach (var c in InChildren(ch.go)) yield return c;
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool found = false;
            foreach (var c in comps.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                var m = Engine.FindMethod(mb.GetType(), methodName, value != null);
                if (m.info == null) continue;
                found = true;
                Engine.Call(mb, m, value);
            }
            if (!found) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        /// <summary>Finds by name or path; a missing path is made of blank objects.</summary>
        public static GameObject Find(string name)
        {
            // Unlike Unity, which gives null when nothing matches and finds only active objects,
            // this ignores whether an object is active and makes a missing root or path out of new
            // objects.
            string[] segs = name.Trim('/').Split('/');
            GameObject first = null;
            foreach (var r in Engine.roots) if (r.name == segs[0]) { first = r; break; }
            if (first == null)
                foreach (var c in Engine.SceneComponents()) if (c is Transform t && t.go.name == segs[0]) { first = t.go; break; }
            if (first == null) first = new GameObject(segs[0]);
            return segs.Length == 1 ? first : first.tr.Find(string.Join("/", segs, 1, segs.Length - 1)).gameObject;
        }
    }
}
