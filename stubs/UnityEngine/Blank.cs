// Part of the stand-in for the Unity engine: the blank scene. When a game script is added, its serialized
// fields that are null get what the scene would have held (see the README of the stand-ins).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class BlankScene
    {
        static int depth;
        static readonly System.Reflection.Assembly engine = typeof(Object).Assembly;

        internal static void Fill(MonoBehaviour mb)
        {
            if (depth >= 8) return;
            depth++;
            var held = new HashSet<object>();//a script held by another field of this one is not handed out twice (two fields, two objects in a scene)
            try
            {
                for (var t = mb.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (!Serialized(f) || f.GetValue(mb) != null) continue;
                        object v = Make(f.FieldType, f.Name, mb.go, held);
                        if (v != null) { f.SetValue(mb, v); held.Add(v); }
                    }
            }
            finally { depth--; }
        }

        static bool Serialized(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
            && !f.IsDefined(typeof(HideInInspector), true);

        static bool EngineObject(Type t) => typeof(Object).IsAssignableFrom(t) && t.Assembly == engine && !t.IsAbstract;

        // a prefab's array that holds more (or fewer) than the blank 10: the first elements kept, blanks added up to n
        internal static Array Resize(Array a, Type ft, string name, GameObject owner, int n)
        {
            var r = Array.CreateInstance(ft.GetElementType(), n);
            for (int i = 0; i < n; i++) r.SetValue(a != null && i < a.Length ? a.GetValue(i) : Make(ft.GetElementType(), name + "_" + i, owner, new HashSet<object>()), i);
            return r;
        }

        static object Make(Type ft, string name, GameObject owner, HashSet<object> held)
        {
            if (ft == typeof(string)) return "";
            if (ft == typeof(GameObject)) return GameObject.Blank(name, owner.tr);
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract) return null;
                if (EngineObject(ft)) return GameObject.Blank(name, owner.tr).GetOrAdd(ft);
                //an active one first, as the scene's own would be
                return Engine.Live(ft, held) ?? GameObject.Blank(name, owner.tr, false).AddComponent(ft);
            }
            if (typeof(Object).IsAssignableFrom(ft))
            {
                if (!EngineObject(ft)) return null;
                var o = (Object)Activator.CreateInstance(ft, true);
                o.name = name;
                return o;
            }
            if (ft.IsArray)
            {
                Type et = ft.GetElementType();
                var a = Array.CreateInstance(et, EngineObject(et) ? 10 : 0);
                for (int i = 0; i < a.Length; i++) a.SetValue(Make(et, name + "_" + i, owner, held), i);
                return a;
            }
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
            {
                // a list of engine objects is serialized as an array is: 10 blank elements
                Type et = ft.GetGenericArguments()[0];
                var l = (System.Collections.IList)Activator.CreateInstance(ft);
                if (EngineObject(et))
                    for (int i = 0; i < 10; i++) l.Add(Make(et, name + "_" + i, owner, held));
                return l;
            }
            if (ft.IsClass && !ft.IsAbstract && !ft.IsGenericType && !typeof(Delegate).IsAssignableFrom(ft) && ft.Assembly != typeof(object).Assembly
                && ft.GetConstructor(Type.EmptyTypes) != null && (ft.IsSerializable || ft.Assembly == engine))
                return Activator.CreateInstance(ft);
            return null;
        }
    }
}
