// Stand-in for DOTween (DG.Tweening): tweens, sequences, their types and the tween manager.
// A tween runs on the engine's virtual clock (ticked on EngineHost.FrameTick by Time.deltaTime): after its
// delay it reads its start value, goes to its end value over its duration (ease shapes are all linear),
// loops (Restart or Yoyo; -1 never ends), then fires OnComplete. A tween whose target was destroyed stops
// silently.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, InOutSine, OutBack, Flash }
    public enum LoopType { Restart, Yoyo }
    public enum PathMode { Full3D }
    public enum PathType { Linear, CatmullRom }
    public enum RotateMode { Fast, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween : ABSSequentiable
    {
        internal object target;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1, curLoop;
        internal LoopType loopType;
        internal bool autoKill = true, playing = true, started, completed, killed;
        internal Sequence parent;
        internal TweenCallback onComplete, onPlay;

        internal Tween() { }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal virtual void Startup() { }
        internal abstract void Apply(float t);   // t: time within one loop

        /// <summary>Moves to pos on its own timeline (delay excluded); fires OnPlay at the start, OnComplete at the end.</summary>
        internal void Goto(float pos)
        {
            if (TargetGone) return;
            if (!started) { started = true; Startup(); Fire(onPlay); }
            bool end = duration <= 0 || pos >= FullDuration;
            int loop = end ? Math.Max(loops, 1) - 1 : (int)(pos / duration);
            if (loop < curLoop) curLoop = loop;
            for (; curLoop < loop; curLoop++) Render(curLoop, duration);   // finish the loops passed over
            Render(loop, end ? duration : pos - loop * duration);
            position = end ? FullDuration : pos;
            bool was = completed;
            completed = end;
            if (end && !was) Fire(onComplete);
        }

        void Render(int loop, float t) => Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - t : t);

        internal void Rewind()
        {
            if (duration > 0) Apply(0);
            position = 0; curLoop = 0; completed = false;
        }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { EngineHost.LogException(e); }
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { }
        internal abstract void SetFrom();
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<(float at, Tween t)> items = new List<(float, Tween)>();
        internal float lastAt;

        internal Sequence() { }

        internal void Add(float at, Tween t)
        {
            t.parent = this;
            t.autoKill = false;
            items.Add((at, t));
            duration = Math.Max(duration, at + t.FullDuration);
        }

        // parts not reached yet go back to their start (last first), then the reached ones move in order
        internal override void Apply(float t)
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var (at, c) = items[i];
                if (t < at && c.started && (c.position > 0 || c.completed)) c.Rewind();
            }
            for (int i = 0; i < items.Count; i++)
            {
                var (at, c) = items[i];
                if (t < at || c.killed) continue;
                float cp = Math.Min(t - at, c.FullDuration);
                if (c.started && (c.completed ? cp >= c.FullDuration : cp == c.position)) continue;
                c.Goto(cp);
            }
        }
    }

    sealed class CallbackTween : Tween
    {
        internal override void Apply(float t) { }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => TweenManager.Add(new Sequence());

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => TweenManager.V3(null, getter, setter, endValue, duration);
    }

    static class TweenManager
    {
        static readonly List<Tween> active = new List<Tween>();

        // set up with the first tween: a reset of the engine (its scene) takes the tweens with it
        static TweenManager() { EngineHost.FrameTick += Tick; EngineHost.OnReset += active.Clear; }

        internal static T Add<T>(T t) where T : Tween { active.Add(t); return t; }

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (var t in active.ToArray())
            {
                if (t.killed || t.parent != null || t.TargetGone) { active.Remove(t); continue; }
                if (!t.playing || t.completed) continue;
                float step = dt;
                if (t.elapsedDelay < t.delay)
                {
                    t.elapsedDelay += dt;
                    if (t.elapsedDelay < t.delay) continue;
                    step = t.elapsedDelay - t.delay;
                }
                try { t.Goto(t.position + step); }
                catch (Exception e)
                {
                    // safe mode: a setter that reaches a destroyed object (DOTween.To) kills its tween quietly
                    if (!(e is NullReferenceException))
                        EngineHost.LogException(e);
                    t.killed = true;
                }
                if (t.completed && t.autoKill) t.killed = true;
            }
        }

        internal static TweenerCore<T1, T2, O> Make<T1, T2, O>(object target, DOGetter<T1> get, DOSetter<T1> set, T2 end, float dur,
            Func<T1, T2> read, Func<T2, T2, float, T1> lerp) where O : struct, IPlugOptions
            => Add(new TweenerCore<T1, T2, O> { target = target, getter = get, setter = set, endValue = end, duration = dur, read = read, lerp = lerp });

        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float dur)
            => Make<Vector3, Vector3, VectorOptions>(target, get, set, end, dur, v => v, L);

        // linear; exactly the end value at the end
        internal static Vector3 L(Vector3 a, Vector3 b, float f) => f >= 1 ? b : a + (b - a) * f;
        internal static Vector2 L(Vector2 a, Vector2 b, float f) => f >= 1 ? b : (Vector2)L((Vector3)a, (Vector3)b, f);
        internal static float L(float a, float b, float f) => f >= 1 ? b : a + (b - a) * f;
        internal static Color L(Color a, Color b, float f) => f >= 1 ? b : Color.Lerp(a, b, f);
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class ABSSequentiable { internal ABSSequentiable() { } }

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T2 startValue, endValue;
        internal Func<T1, T2> read;
        internal Func<T2, T2, float, T1> lerp;
        internal Func<T2, T2, T2> add;   // relative end: start + given
        bool fromSet;

        internal TweenerCore() { }

        internal override void Startup()
        {
            if (fromSet) return;
            startValue = read(getter());
            if (add != null) endValue = add(startValue, endValue);
        }

        internal override void Apply(float t)
        {
            if (!TargetGone) setter(lerp(startValue, endValue, duration > 0 ? t / duration : 1f));
        }

        // From(): start at the given value now, go to the current one
        internal override void SetFrom()
        {
            startValue = endValue;
            endValue = read(getter());
            fromSet = true;
            setter(lerp(startValue, endValue, 0f));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions { }
    public struct FloatOptions : IPlugOptions { }
    public struct VectorOptions : IPlugOptions { }
    public struct QuaternionOptions : IPlugOptions { }
    public struct ColorOptions : IPlugOptions { }
    public struct PathOptions : IPlugOptions { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>Waypoints; the tween goes from its start through each in turn, an equal share of the time each.</summary>
    public class Path
    {
        internal readonly Vector3[] wps;
        internal Path(Vector3[] wps) { this.wps = wps; }

        internal Vector3 Eval(Vector3 from, float f)
        {
            if (f >= 1 || wps.Length == 0) return wps.Length == 0 ? from : wps[wps.Length - 1];
            float x = f * wps.Length;
            int i = (int)x;
            Vector3 a = i == 0 ? from : wps[i - 1];
            return a + (wps[i] - a) * (x - i);
        }
    }
}
