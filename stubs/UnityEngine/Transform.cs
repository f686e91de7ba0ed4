// Part of the stand-in for the Unity engine: Transform and RectTransform (tree and plain stored values).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();

        protected internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        // World values: parent's value plus the local one (no rotation or scale applied).
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }
        public Vector3 eulerAngles
        {
            get => _parent == null ? localEulerAngles : _parent.eulerAngles + localEulerAngles;
            set => localEulerAngles = _parent == null ? value : value - _parent.eulerAngles;
        }
        public Quaternion rotation { get { var e = eulerAngles; return Quaternion.Euler(e.x, e.y, e.z); } set => eulerAngles = value.eulerAngles; }

        public void Rotate(Vector3 eulers) => localEulerAngles += eulers;
        public void Translate(Vector3 translation) => localPosition += translation;

        public Transform parent { get => _parent; set => SetParent(value); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            SetParentRaw(p);
            if (worldPositionStays) position = world;
            if (go != null) Engine.RefreshTree(go);
        }

        internal void SetParentRaw(Transform p)
        {
            if (_parent != null) _parent.children.Remove(this);
            else if (go != null) Engine.roots.Remove(go);
            _parent = p;
            if (p != null) p.children.Add(this);
            else if (go != null && !go.asset && !go.destroyed) Engine.roots.Add(go);
        }

        public int childCount => children.Count;

        /// <summary>Past the end, blank children are made up to index.</summary>
        public Transform GetChild(int index)
        {
            // Only a negative index throws here; Unity also throws for an index at or past
            // childCount, where this stub makes blank children instead.
            if (index < 0) throw new UnityException("Transform child out of bounds");
            while (children.Count <= index) GameObject.Blank("New Game Object", this);
            return children[index];
        }

        /// <summary>Path "a/b/c"; missing parts are made blank.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var seg in path.Split('/'))
            {
                if (seg.Length == 0) continue;
                Transform next = null;
                foreach (var ch in t.children) if (ch.go.name == seg) { next = ch; break; }
                // A missing segment gets a blank child, so Find never returns null here, while
                // Unity returns null when no child matches.
                t = next ?? GameObject.Blank(seg, t).tr;
            }
            return t;
        }
        public Transform FindChild(string path) => Find(path);

        public int GetSiblingIndex() => _parent == null ? Engine.roots.IndexOf(go) : _parent.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place in this stub; Unity reorders root objects in the scene
            // too.
            if (_parent == null) return;
            var l = _parent.children;
            l.Remove(this);
            l.Insert(Math.Clamp(index, 0, l.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }
    }

    public sealed class RectTransform : Transform
    {
        public RectTransform() { }
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    }
}
