// Stand-in for DOTween (DG.Tweening): the settings and control extensions (TweenSettingsExtensions,
// TweenExtensions) and the shortcuts on engine objects (ShortcutExtensions; the UI ones under their old
// class name ShortcutExtensions46).
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { if (t.parent == null) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t.parent == null) t.delay = delay; return t; }
        /// <summary>
        /// The ease argument is ignored in this stub, so easing never changes; DOTween's SetEase
        /// sets the curve the tween follows.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        public static T SetLoops<T>(this T t, int loops) where T : Tween => t.SetLoops(loops, t.loopType);
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t.parent != null || t.started) return t;
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T From<T>(this T t) where T : Tweener { if (!t.started) t.SetFrom(); return t; }

        public static Sequence Append(this Sequence s, Tween t) => s.Insert(s.duration, t);
        public static Sequence Join(this Sequence s, Tween t) => s.Insert(s.lastAt, t);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (t == null || t.parent != null || t == s || t.killed) return s;
            atPosition += t.delay;
            t.delay = 0;
            if (t.loops < 0) t.loops = 1;
            s.lastAt = atPosition;
            s.Add(atPosition, t);
            return s;
        }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (callback != null) s.Add(s.duration, new CallbackTween { onComplete = callback });
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Kill(true) first jumps to the end (firing OnComplete); a tween that loops for ever can't be completed
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.parent != null || t.killed) return;
            if (complete && t.loops >= 0) { t.elapsedDelay = t.delay; t.Goto(t.FullDuration); }
            t.killed = true;
        }
        public static T Pause<T>(this T t) where T : Tween { if (t != null && t.parent == null) t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || t.parent != null || t.killed || t.playing) return t;
            t.playing = true;
            if (t.started) Tween.Fire(t.onPlay);
            return t;
        }
        /// <summary>
        /// Same as Play in this stub; DOTween's PlayForward also turns round a tween that is
        /// playing backwards.
        /// </summary>
        public static void PlayForward(this Tween t) => t.Play();
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here and in every shortcut below that takes it; in DOTween true
        /// rounds the tweened values to whole numbers.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => TweenManager.V3(target, () => target.position, v => target.position = v, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => TweenManager.V3(target, () => target.position, v => { var p = target.position; p.x = v.x; target.position = p; }, new Vector3(endValue, 0, 0), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => TweenManager.V3(target, () => target.position, v => { var p = target.position; p.y = v.y; target.position = p; }, new Vector3(0, endValue, 0), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => TweenManager.V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => TweenManager.V3(target, () => target.localPosition, v => { var p = target.localPosition; p.x = v.x; target.localPosition = p; }, new Vector3(endValue, 0, 0), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => TweenManager.V3(target, () => target.localPosition, v => { var p = target.localPosition; p.y = v.y; target.localPosition = p; }, new Vector3(0, endValue, 0), duration);

        // moves by byValue, adding its steps to the position so that it blends with other moves
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 done = Vector3.zero;
            return TweenManager.V3(target, () => done, v => { Vector3 step = v - done; done = v; target.localPosition += step; }, byValue, duration);
        }

        /// <summary>
        /// pathType, pathMode, resolution and gizmoColor are not used in this stub; in DOTween
        /// pathType chooses straight or curved segments and resolution sets how finely a curved
        /// path is sampled.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
            => TweenManager.Make<Vector3, Path, PathOptions>(target, () => target.localPosition, v => target.localPosition = v, new Path(path), duration,
                v => new Path(new[] { v }), (s, e, f) => e.Eval(s.wps[0], f));

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, () => Quaternion.Euler(target.localEulerAngles.x, target.localEulerAngles.y, target.localEulerAngles.z),
                q => target.localEulerAngles = q.eulerAngles, endValue, duration, mode);

        static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotate(Transform target, DOGetter<Quaternion> get, DOSetter<Quaternion> set, Vector3 end, float duration, RotateMode mode)
        {
            var t = TweenManager.Make<Quaternion, Vector3, QuaternionOptions>(target, get, set, end, duration, q => q.eulerAngles,
                (a, b, f) => { Vector3 e = TweenManager.L(a, b, f); return Quaternion.Euler(e.x, e.y, e.z); });
            if (mode != RotateMode.Fast) t.add = (s, by) => s + by;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
            => TweenManager.V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
            => TweenManager.V3(target, () => target.localScale, v => { var s = target.localScale; s.x = v.x; target.localScale = s; }, new Vector3(endValue, 0, 0), duration);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
            => TweenManager.V3(target, () => target.localScale, v => { var s = target.localScale; s.y = v.y; target.localScale = s; }, new Vector3(0, endValue, 0), duration);
    }

    public static class ShortcutExtensions46
    {
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration) => ToColor(target, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Text target, Color endValue, float duration) => ToColor(target, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) => Fade(target, endValue, duration);
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration) => Fade(target, endValue, duration);

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
            => TweenManager.Make<float, float, FloatOptions>(target, () => target.alpha, a => target.alpha = a, endValue, duration, a => a, TweenManager.L);

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => TweenManager.Make<Vector2, Vector2, VectorOptions>(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, v => v, TweenManager.L);

        static TweenerCore<Color, Color, ColorOptions> ToColor(Graphic g, Color end, float duration)
            => TweenManager.Make<Color, Color, ColorOptions>(g, () => g.color, c => g.color = c, end, duration, c => c, TweenManager.L);

        // alpha only
        static TweenerCore<Color, Color, ColorOptions> Fade(Graphic g, float end, float duration)
            => TweenManager.Make<Color, Color, ColorOptions>(g, () => g.color, c => { var k = g.color; k.a = c.a; g.color = k; }, new Color(0, 0, 0, end), duration, c => c, TweenManager.L);
    }
}
