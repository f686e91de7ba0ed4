// Part of the stand-in for the Unity engine: the frame loop (life cycle messages, coroutines, Invoke,
// destroys, scene loads) and EngineHost, the plumbing the host and the tests drive it with (not Unity API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Virtual seconds per frame (Time.deltaTime at timeScale 1).</summary>
        public static float FrameStep = 0.02f;
        public static string ResourcesDir = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>Scene name -> builder that makes the scene's root objects.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Raised once a frame after Updates, coroutines and invokes.</summary>
        public static event Action FrameTick;
        /// <summary>Application.Quit calls it.</summary>
        public static Action QuitHandler;
        /// <summary>Raised at the end of Reset: what lives beside the scene (DOTween's tweens) goes with it.</summary>
        public static event Action OnReset;

        public static int PendingRequests => Volatile.Read(ref Engine.pending);

        /// <summary>Blocks in real time until no WWW is in flight; false on timeout.</summary>
        public static bool WaitForRequests(int timeoutMs)
        {
            var sw = Stopwatch.StartNew();
            while (PendingRequests > 0 && sw.ElapsedMilliseconds < timeoutMs) Thread.Sleep(2);
            return PendingRequests == 0;
        }

        public static IEnumerable<GameObject> Roots => Engine.roots.ToArray();
        public static IEnumerable<Component> ComponentsOf(GameObject go) => go.comps.ToArray();

        /// <summary>The live component of a type in the scene: an active one first; null when there is none.</summary>
        public static Component Live(Type type) => Engine.Live(type, null);

        /// <summary>A type of the game or the engine (or another assembly built on it) by its short or full name; null when none.</summary>
        public static Type FindType(string name) => Engine.FindType(name);

        /// <summary>Logs the exception as the engine logs one that a script threw.</summary>
        public static void LogException(Exception ex) => Engine.LogException(ex);

        public static void RunFrame() => Engine.RunFrame(FrameTick);

        /// <summary>Destroys the scene and clears timers, coroutines, pending loads, the asset cache and the clock.</summary>
        public static void Reset()
        {
            foreach (var r in Engine.roots.ToArray()) Engine.DestroyNow(r);
            Engine.behaviours.Clear();
            Engine.coroutines.Clear(); Engine.invokes.Clear(); Engine.destroys.Clear();
            Engine.pendingScene = null;
            Resources.cache.Clear();
            Engine.frame = 0; Engine.time = 0; Time.timeScale = 1;
            OnReset?.Invoke();
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static string pendingScene;
        internal static int frame, pending;
        internal static float time;

        internal sealed class Invocation { internal MonoBehaviour owner; internal string method; internal float at, rate; internal bool cancelled; }

        internal static void RunFrame(Action tick)
        {
            frame++;
            time += Time.deltaTime;
            foreach (var b in behaviours.ToArray())
                if (b.on && !b.started && !b.destroyed)
                {
                    b.started = true;
                    if (Message(b, "Start") is IEnumerator e && b.go.activeInHierarchy) b.StartCoroutine(e);
                }
            foreach (var b in behaviours.ToArray())
                if (b.on && b.started && !b.destroyed) Message(b, "Update");
            foreach (var co in coroutines.ToArray())
                if (Alive(co) && Ready(co)) Step(co);
            foreach (var inv in invokes.ToArray())
            {
                if (inv.cancelled || inv.at > time + 1e-4f) continue;
                if (inv.owner.destroyed) { inv.cancelled = true; continue; }
                if (inv.rate > 0) inv.at += inv.rate; else inv.cancelled = true;
                var m = FindMethod(inv.owner.GetType(), inv.method, false);
                if (m.info == null) Debug.LogError($"Trying to Invoke method: {inv.owner.GetType().Name}.{inv.method} couldn't be called.");
                else Call(inv.owner, m, null);
            }
            invokes.RemoveAll(i => i.cancelled);
            if (tick != null)
                foreach (Action h in tick.GetInvocationList())
                    try { h(); } catch (Exception ex) { LogException(ex); }
            foreach (var co in coroutines.ToArray())
                if (Alive(co) && co.wait is WaitForEndOfFrame && co.frame <= frame) Step(co);
            coroutines.RemoveAll(c => c.done);
            var due = new List<Object>();
            destroys.RemoveAll(d => { if (d.at > time + 1e-4f) return false; due.Add(d.obj); return true; });
            foreach (var obj in due) DestroyNow(obj);
            if (pendingScene != null) LoadScene();
        }

        static void LoadScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (var r in roots.ToArray()) DestroyNow(r);
            if (EngineHost.Scenes.TryGetValue(name, out var build))
                try { build(); } catch (Exception ex) { LogException(ex); }
            else Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
        }

        static bool Alive(Coroutine co)
        {
            if (!co.done && (co.owner.destroyed || !co.owner.go.activeInHierarchy)) co.done = true;
            return !co.done;
        }

        static bool Ready(Coroutine co) => co.wait switch
        {
            WaitForSeconds _ => time + 1e-4f >= co.until,
            WaitForEndOfFrame _ => false,
            Coroutine c => c.done,
            CustomYieldInstruction y => frame > co.frame && !y.keepWaiting,
            _ => frame > co.frame,
        };

        /// <summary>Runs the coroutine up to its next yield.</summary>
        internal static void Step(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                object y = top.Current;
                // a CustomYieldInstruction (WWW) is a wait checked from the next frame on, not a nested routine
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.frame = frame;
                if (y is WaitForSeconds w) co.until = time + w.seconds;
                return;
            }
        }

        /// <summary>Brings the behaviour's Awake/OnEnable/OnDisable state in line with its object's activity.</summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.go == null) return;
            bool act = mb.go.activeInHierarchy;
            if (act && !mb.awoken)
            {
                mb.awoken = true;
                Message(mb, "Awake");
                act = mb.go.activeInHierarchy;   // Awake may have deactivated its object: then no OnEnable
            }
            bool want = act && mb.enabled;
            if (want != mb.on)
            {
                mb.on = want;
                Message(mb, want ? "OnEnable" : "OnDisable");
            }
            if (!act) foreach (var c in coroutines) if (c.owner == (object)mb) c.done = true;
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
            foreach (var ch in go.tr.children.ToArray()) RefreshTree(ch.go);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var all = new List<MonoBehaviour>();
                Collect(go, all);
                foreach (var mb in all) if (mb.on) { mb.on = false; Message(mb, "OnDisable"); }
                foreach (var mb in all) if (mb.awoken) Message(mb, "OnDestroy");
                MarkDestroyed(go);
                go.tr.SetParentRaw(null);
                roots.Remove(go);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed. Destroy the game object instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.on) { mb.on = false; Message(mb, "OnDisable"); }
                    if (mb.awoken) Message(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                c.destroyed = true;
                c.go?.comps.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Collect(GameObject go, List<MonoBehaviour> all)
        {
            foreach (var c in go.comps) if (c is MonoBehaviour mb) all.Add(mb);
            foreach (var ch in go.tr.children) Collect(ch.go, all);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var c in go.comps) { c.destroyed = true; if (c is MonoBehaviour mb) behaviours.Remove(mb); }
            foreach (var ch in go.tr.children) MarkDestroyed(ch.go);
        }

        internal static IEnumerable<Component> SceneComponents()
        {
            var stack = new Stack<Transform>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i].tr);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                foreach (var c in t.go.comps.ToArray()) yield return c;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        /// <summary>The first component of the type in the scene whose object is active, else the first one; those in held are passed over.</summary>
        internal static Component Live(Type type, HashSet<object> held)
        {
            Component first = null;
            foreach (var c in SceneComponents())
            {
                if (!type.IsInstanceOfType(c) || c is MonoBehaviour mb && mb.destroyed || held != null && held.Contains(c)) continue;
                if (c.go.activeInHierarchy) return c;
                first ??= c;
            }
            return first;
        }

        // types by short and full name, from the engine's assembly and the loaded ones that reference it (the game, DOTween, the host…)
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static readonly HashSet<Assembly> indexed = new HashSet<Assembly>();

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t)) return t;
            // a miss: index the assemblies loaded since (none, mostly), then look again
            var engine = typeof(Object).Assembly;
            string engineName = engine.GetName().Name;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic || !indexed.Add(a)) continue;
                if (a != engine && !a.GetReferencedAssemblies().Any(r => r.Name == engineName)) continue;
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { all = ex.Types.Where(x => x != null).ToArray(); }
                // the first of a name is kept, but a game's type shadows the engine's type of that name
                foreach (var x in all)
                    foreach (var key in new[] { x.FullName, x.Name })
                        if (key != null && (!types.TryGetValue(key, out var had) || had.Assembly == engine && x.Assembly != engine)) types[key] = x;
            }
            return types.TryGetValue(name, out t) ? t : null;
        }

        static readonly Dictionary<(Type, string, bool), (MethodInfo, int)> methods = new Dictionary<(Type, string, bool), (MethodInfo, int)>();

        /// <summary>A method of any access level, declared on the type or a base, with 0 parameters (or 1 when an argument is given),
        /// and its number of parameters; info is null when there is none.</summary>
        internal static (MethodInfo info, int args) FindMethod(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out var found)) return found;
            MethodInfo best = null;
            int args = 0;
            for (var t = type; t != null && best == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == (withArg ? 1 : 0)) { best = m; args = n; break; }
                    if (n <= 1 && best == null) { best = m; args = n; }
                }
            return methods[(type, name, withArg)] = (best, args);
        }

        internal static object Message(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, false);
            return m.info == null || m.args != 0 ? null : Call(mb, m, null);
        }

        /// <summary>Calls the method; an exception is logged and the frame goes on.</summary>
        internal static object Call(object target, (MethodInfo info, int args) m, object arg)
        {
            try { return m.info.Invoke(target, m.args == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
            catch (Exception ex) { LogException(ex); }
            return null;
        }

        internal static void LogException(Exception ex)
        {
            var lines = (ex.StackTrace ?? "").Split('\n').Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_"));
            Debug.LogError($"{ex.GetType().FullName}: {ex.Message}\n{string.Join("\n", lines).TrimEnd()}");
        }
    }
}
