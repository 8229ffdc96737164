// Stand-in for DOTween (DG.Tweening): tweens that interpolate from the value found when they start
// to an end value over their duration, advanced on the engine's frame loop (EngineLoop.Tweens),
// with eases, loops (Restart / Yoyo / Incremental), scaled or unscaled time, callbacks and Kill.
// Only the shortcuts and settings the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, OutCubic, InQuint, OutExpo, OutBack }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { Linear }
    public enum PathMode { Full3D }

    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public class Tween
    {
        internal UnityEngine.Object target;
        internal bool hasTarget, active = true, playing = true, started, unscaled;
        internal float duration, elapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;
        internal Action capture;        // reads the start value(s)
        internal Action<float> apply;   // sets the target from an eased factor (start = 0, end = 1)

        internal Tween(UnityEngine.Object target, float duration)
        {
            this.target = target;
            hasTarget = target is not null;
            this.duration = duration;
            TweenManager.Add(this);
        }

        internal void Step(float dt)
        {
            if (hasTarget && target == null) { active = false; return; }
            if (!playing) return;
            if (!started)
            {
                started = true;
                capture();
                Call(onStart);
                if (!active) return;
            }
            elapsed += dt;
            while (true)
            {
                if (duration > 0 && elapsed < duration)
                {
                    ApplyAt(elapsed / duration, completedLoops);
                    Call(onUpdate);
                    return;
                }
                ApplyAt(1, completedLoops);
                completedLoops++;
                bool last = loops >= 0 && completedLoops >= loops;
                Call(onUpdate);
                if (!active) return;
                Call(onStepComplete);
                if (!active) return;
                if (last)
                {
                    active = false;
                    Call(onComplete);
                    return;
                }
                if (duration <= 0) { elapsed = 0; return; }   // one loop per tick when there is no duration
                elapsed -= duration;
            }
        }

        void ApplyAt(float pos, int loop)
        {
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            float e = EaseValue(ease, back ? 1 - pos : pos);
            if (loopType == LoopType.Incremental) e += loop;
            apply(e);
        }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            active = false;
            if (!complete || loops < 0) return;
            if (!started) { started = true; capture(); }
            ApplyAt(1, loops - 1);
            Call(onComplete);
        }

        static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogError("Tween callback failed: " + e); }
        }

        static float EaseValue(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.OutCubic: { float u = 1 - t; return 1 - u * u * u; }
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
                case Ease.OutBack:
                    {
                        const float s = 1.70158f;
                        float u = t - 1;
                        return u * u * ((s + 1) * u + s) + 1;
                    }
                default: return t;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration) : base(target, duration) { }
    }

    static class TweenManager
    {
        static readonly List<Tween> live = new List<Tween>();

        static TweenManager() { EngineLoop.Tweens += Tick; EngineLoop.Cleared += live.Clear; }

        internal static void Add(Tween t) => live.Add(t);

        // Tweens made during this tick (in callbacks) start on the next one.
        static void Tick()
        {
            foreach (var t in live.ToArray())
                if (t.active) t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            live.RemoveAll(t => !t.active);
        }

        internal static Tweener Make<T>(UnityEngine.Object target, DOGetter<T> get, DOSetter<T> set, T end,
            float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            var tw = new Tweener(target, duration);
            tw.capture = () => start = get();
            tw.apply = f => set(lerp(start, end, f));
            return tw;
        }

        internal static float Lerp(float a, float b, float f) => a + (b - a) * f;
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float f) => a + (b - a) * f;
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float f) => a + (b - a) * f;
        internal static float Snap(float v, bool snapping) => snapping ? MathF.Round(v) : v;

        internal static Tweener Rotate(Transform tr, bool local, Vector3 end, float duration, RotateMode mode)
        {
            Vector3 start = default, to = end;
            var tw = new Tweener(tr, duration);
            tw.capture = () =>
            {
                start = local ? tr.localEulerAngles : tr.eulerAngles;
                if (mode == RotateMode.Fast)   // shortest way per axis
                    to = new Vector3(start.x + Wrap(end.x - start.x), start.y + Wrap(end.y - start.y), start.z + Wrap(end.z - start.z));
            };
            tw.apply = f =>
            {
                Vector3 v = Lerp(start, to, f);
                if (local) tr.localEulerAngles = v; else tr.eulerAngles = v;
            };
            return tw;
        }

        static float Wrap(float d)
        {
            d %= 360;
            if (d > 180) d -= 360;
            else if (d < -180) d += 360;
            return d;
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => TweenManager.Make(null, getter, setter, endValue, duration, TweenManager.Lerp);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => TweenManager.Make(null, getter, setter, endValue, duration, (a, b, f) => (int)MathF.Round(a + (b - a) * f));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween { t.target = gameObject; t.hasTarget = true; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    // Like DOTween, a null or already dead tween is ignored.
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.playing = false;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => TweenManager.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, TweenManager.Lerp);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => TweenManager.Make(target, () => target.position,
                v => target.position = snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v,
                endValue, duration, TweenManager.Lerp);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => TweenManager.Make(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(TweenManager.Snap(x, snapping), p.y, p.z);
            }, endValue, duration, TweenManager.Lerp);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => TweenManager.Make(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, TweenManager.Snap(y, snapping), p.z);
            }, endValue, duration, TweenManager.Lerp);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => TweenManager.Rotate(target, false, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => TweenManager.Rotate(target, true, endValue, duration, mode);

        // Adds byValue to the scale step by step, so it combines with other changes to the scale.
        public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
        {
            Vector3 added = Vector3.zero;
            var tw = new Tweener(target, duration);
            tw.capture = () => added = Vector3.zero;
            tw.apply = f =>
            {
                Vector3 now = byValue * f;
                target.localScale = target.localScale + (now - added);
                added = now;
            };
            return tw;
        }

        // Moves along straight segments from the current position through the waypoints at even speed.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            var pts = new List<Vector3>();
            var lengths = new List<float>();
            float total = 0;
            var tw = new Tweener(target, duration);
            tw.capture = () =>
            {
                pts.Clear(); lengths.Clear(); total = 0;
                pts.Add(target.position);
                pts.AddRange(path);
                for (int i = 1; i < pts.Count; i++)
                {
                    Vector3 d = pts[i] - pts[i - 1];
                    float len = MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
                    lengths.Add(len);
                    total += len;
                }
            };
            tw.apply = f =>
            {
                float dist = Math.Clamp(f, 0, 1) * total;
                for (int i = 0; i < lengths.Count; i++)
                {
                    if (dist <= lengths[i] || i == lengths.Count - 1)
                    {
                        float seg = lengths[i] > 0 ? Math.Clamp(dist / lengths[i], 0, 1) : 1;
                        target.position = TweenManager.Lerp(pts[i], pts[i + 1], seg);
                        return;
                    }
                    dist -= lengths[i];
                }
            };
            return tw;
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => TweenManager.Make(target, () => target.anchoredPosition,
                v => target.anchoredPosition = snapping ? new Vector2(MathF.Round(v.x), MathF.Round(v.y)) : v,
                endValue, duration, TweenManager.Lerp);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => TweenManager.Make(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, TweenManager.Snap(y, snapping)),
                endValue, duration, TweenManager.Lerp);

        public static Tweener DOFade(this Image target, float endValue, float duration)
            => TweenManager.Make(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, TweenManager.Lerp);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => TweenManager.Make(target, () => target.fillAmount, v => target.fillAmount = v,
                Math.Clamp(endValue, 0, 1), duration, TweenManager.Lerp);

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
            => TweenManager.Make(target, () => target.horizontalNormalizedPosition,
                v => target.horizontalNormalizedPosition = TweenManager.Snap(v, snapping), endValue, duration, TweenManager.Lerp);
    }

    // DOTween Pro's inspector-configured animation component. Its settings live in the editor and
    // are not part of these scripts, so here it starts no tween and DOKill has nothing to stop.
    public class DOTweenAnimation : MonoBehaviour
    {
        public void DOKill() { }
    }
}
