// Part of the stand-in for the Unity engine: asset types (plain value holders) and Resources.Load.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 64;
        public virtual int height { get; set; } = 64;
    }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        Texture2D _texture;
        public Texture2D texture => _texture ??= new Texture2D { name = name };
    }

    public class AudioClip : Object { }

    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { name = source.name; mainTexture = source.mainTexture; }
        public Texture mainTexture { get; set; }
        public void SetInt(string name, int value) { }   // shader values: nothing is drawn
    }

    /// <summary>
    /// Load(path): a TextAsset where a file ResourcesDir/path.ext exists; a prefab asset where ResourcesDir/path.prefab
    /// exists (a text file naming the root's component types, one a line, or "child/path Type" for a child's, with "field=value" words for serialized values, "field=N" for an array's length, "tag=T" and "active=false"); otherwise a blank placeholder.
    /// Assets are cached per path and live outside the scene until Instantiate copies them in.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

        static Object Load(string path, Type type)
        {
            string dir = Path.Combine(EngineHost.ResourcesDir, Path.GetDirectoryName(path) ?? "");
            string leaf = Path.GetFileName(path);
            bool prefabType = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            if (!prefabType && (type == typeof(Object) || type == typeof(TextAsset)) && Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, leaf + ".*"))
                    if (Path.GetFileNameWithoutExtension(f) == leaf && !f.EndsWith(".prefab"))
                        return Cached(path + "|text", () => new TextAsset { name = leaf, text = File.ReadAllText(f) });
            if (prefabType || type == typeof(Object))
            {
                var go = (GameObject)Cached(path + "|prefab", () => Prefab(Path.Combine(dir, leaf + ".prefab"), leaf));
                return type == typeof(GameObject) || type == typeof(Object) ? go : go.GetOrAdd(type);
            }
            if (type.IsAbstract) return null;
            return Cached(path + "|" + type.Name, () => { var o = (Object)Activator.CreateInstance(type, true); o.name = leaf; return o; });
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (!cache.TryGetValue(key, out var o) || o == null) cache[key] = o = make();
            return o;
        }

        static GameObject Prefab(string file, string name)
        {
            var go = GameObject.Raw(name);
            go.asset = true;
            go.Attach(new Transform());
            if (File.Exists(file))
                foreach (var line in File.ReadAllLines(file))
                {
                    // "[child/path] Type [field=value …]": a script on the root or on an active child, with its serialized values
                    // (a value "@child/path" links the prefab's own object there, as a field of a prefab points into it;
                    // "res:Path" links the prefab asset at that Resources path, as a field points at another prefab)
                    var words = new List<string>(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                    var values = words.FindAll(w => w.Contains('='));
                    words.RemoveAll(w => w.Contains('='));
                    if (words.Count == 0) continue;
                    Transform at = words.Count < 2 ? go.tr : go.tr.Find(words[0]);
                    for (var p = at; p != go.tr; p = p._parent) p.go.activeSelfRaw = true;
                    Type t = Engine.FindType(words[words.Count - 1]);
                    if (t != null && !typeof(Component).IsAssignableFrom(t)) t = null;
                    if (t == null) { Debug.LogWarning($"Prefab {file}: no component type {words[words.Count - 1]}"); continue; }
                    Component c = at.go.GetOrAdd(t);
                    foreach (var v in values)
                    {
                        if (v.StartsWith("tag=")) { at.go.tag = v.Substring(4); continue; }
                        if (v == "active=false") { at.go.activeSelfRaw = false; continue; }   // a child the prefab keeps hidden until code shows it
                        var f = t.GetField(v.Split('=')[0], System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                        string value = v.Substring(v.IndexOf('=') + 1);
                        if (f.FieldType.IsArray && int.TryParse(value, out int n))
                        {
                            // "field=N": an array field holding N elements (blank ones past the first)
                            f.SetValue(c, BlankScene.Resize((Array)f.GetValue(c), f.FieldType, f.Name, at.go, n));
                            continue;
                        }
                        if (value.StartsWith("@") && value.Contains(','))
                        {
                            // "@a,@b,…": a List<> field holding the prefab's own objects in that order
                            var list = (System.Collections.IList)Activator.CreateInstance(f.FieldType);
                            foreach (var p in value.Split(',')) list.Add(go.tr.Find(p.Substring(1)).go.GetOrAdd(f.FieldType.GetGenericArguments()[0]));
                            f.SetValue(c, list);
                            continue;
                        }
                        if (value.StartsWith("@") || value.StartsWith("res:"))
                        {
                            var to = value[0] == '@' ? go.tr.Find(value.Substring(1)).go : (GameObject)Load(value.Substring(4), typeof(GameObject));
                            f.SetValue(c, f.FieldType == typeof(GameObject) ? to : to.GetOrAdd(f.FieldType));
                            continue;
                        }
                        f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value) : Convert.ChangeType(value, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            return go;
        }
    }
}
