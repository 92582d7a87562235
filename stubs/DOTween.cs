// Stand-in for DOTween (DG.Tweening): tweens on the stand-in engine's objects, advanced by the engine host once per frame through DOTween.Step.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate void DOSetter<T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    internal struct NoOptions { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InBack, InCubic, OutBack, OutCubic, OutQuart, OutQuad }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal bool killed;
        internal bool inSequence;
        float waited;

        // Float frame steps add up just short of round durations; this much short still counts as reached.
        internal const float Slack = 1e-5f;

        internal Tween() { }

        // Moves the tween on by dt: returns the time left over once it has finished, or -1 while it still runs.
        internal abstract float Advance(float dt);

        internal bool PastDelay(ref float dt)
        {
            if (waited >= delay) return true;
            waited += dt;
            if (waited + Slack < delay) return false;
            dt = Math.Max(0f, waited - delay);
            waited = delay;
            return true;
        }
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply;
        bool started;
        double elapsed;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        internal override float Advance(float dt)
        {
            if (target is UnityEngine.Object o && !o) { killed = true; return -1f; }
            if (!PastDelay(ref dt)) return -1f;
            if (!started) { started = true; begin?.Invoke(); }
            elapsed += dt;
            double full = (double)duration * loops;
            bool done = loops > 0 && elapsed + Slack >= full;
            long loop;
            double p;
            if (done || duration <= 0f) { loop = Math.Max(loops, 1) - 1; p = 1; }
            else { double n = elapsed / duration; loop = (long)Math.Floor(n); p = n - loop; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
            apply(Eval(ease, (float)p));
            return done ? (float)Math.Max(0, elapsed - full) : -1f;
        }

        static float Eval(Ease ease, float t)
        {
            const float s = 1.70158f;
            if (t == 0f || t == 1f) return t;
            float u = t - 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: return u * u * ((s + 1f) * u + s) + 1f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return u * u * u + 1f;
                case Ease.OutQuart: return 1f - u * u * u * u;
                default: return -t * (t - 2f);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int current;

        internal Sequence() { }

        public Sequence Append(Tween t)
        {
            DOTween.Adopt(t);
            items.Add(t);
            return this;
        }

        internal override float Advance(float dt)
        {
            if (!PastDelay(ref dt)) return -1f;
            while (current < items.Count)
            {
                Tween t = items[current];
                float left = t.Advance(dt);
                if (t.killed) killed = true;
                if (killed || left < 0f) return -1f;
                current++;
                t.onComplete?.Invoke();
                if (killed) return -1f;
                dt = left;
            }
            return dt;
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> playing = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(Core.DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Add(new Tweener(null, duration, null, t => setter(ShortcutExtensions.Lerp(startValue, endValue, t))));
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            // Real DOTween completes the tweens before killing them when complete is true; this
            // stub throws NotSupportedException instead, also through DOKill(true).
            if (complete) throw new NotSupportedException("this DOTween stand-in cannot complete on kill");
            if (targetOrId == null) return 0;
            int n = 0;
            foreach (Tween t in playing)
                if (!t.killed && ReferenceEquals(t.target, targetOrId)) { t.killed = true; n++; }
            return n;
        }

        internal static void KillAll()
        {
            foreach (Tween t in playing) t.killed = true;
            playing.Clear();
        }

        internal static void Step(float dt)
        {
            foreach (Tween t in playing.ToArray())
            {
                if (t.killed || t.inSequence) continue;
                float left = t.Advance(dt);
                if (t.killed || left < 0f) continue;
                t.killed = true;
                t.onComplete?.Invoke();
            }
            playing.RemoveAll(t => t.killed);
        }

        internal static T Add<T>(T t) where T : Tween
        {
            playing.Add(t);
            return t;
        }

        internal static void Adopt(Tween t)
        {
            t.inSequence = true;
            playing.Remove(t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween => t;
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = default;
            return Run(target, duration, () => from = target.localPosition,
                t => target.localPosition = new Vector3(Snap(Lerp(from.x, endValue.x, t), snapping), Snap(Lerp(from.y, endValue.y, t), snapping), Snap(Lerp(from.z, endValue.z, t), snapping)));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return Run(target, duration, () => from = target.localPosition.x,
                t => { Vector3 p = target.localPosition; p.x = Snap(Lerp(from, endValue, t), snapping); target.localPosition = p; });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return Run(target, duration, () => from = target.localPosition.y,
                t => { Vector3 p = target.localPosition; p.y = Snap(Lerp(from, endValue, t), snapping); target.localPosition = p; });
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = default, to = default;
            return Run(target, duration, () =>
            {
                from = target.localEulerAngles;
                if (mode == RotateMode.FastBeyond360) to = endValue;
                else if (mode == RotateMode.LocalAxisAdd) to = new Vector3(from.x + endValue.x, from.y + endValue.y, from.z + endValue.z);
                else to = new Vector3(from.x + DeltaAngle(from.x, endValue.x), from.y + DeltaAngle(from.y, endValue.y), from.z + DeltaAngle(from.z, endValue.z));
            }, t => target.localEulerAngles = mode == RotateMode.Fast && t == 1f ? endValue : Lerp(from, to, t));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default;
            return Run(target, duration, () => from = target.localScale, t => target.localScale = Lerp(from, endValue, t));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 from = default;
            return Run(target, duration, () => from = target.anchoredPosition,
                t => target.anchoredPosition = new Vector2(Snap(Lerp(from.x, endValue.x, t), snapping), Snap(Lerp(from.y, endValue.y, t), snapping)));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return Run(target, duration, () => from = target.anchoredPosition.x,
                t => { Vector2 p = target.anchoredPosition; p.x = Snap(Lerp(from, endValue, t), snapping); target.anchoredPosition = p; });
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            float from = 0f;
            return Run(target, duration, () => from = target.color.a,
                t => { Color c = target.color; c.a = Lerp(from, endValue, t); target.color = c; });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0f;
            return Run(target, duration, () => from = target.color.a,
                t => { Color c = target.color; c.a = Lerp(from, endValue, t); target.color = c; });
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        static Tweener Run(object target, float duration, Action begin, Action<float> apply)
        {
            return DOTween.Add(new Tweener(target, duration, begin, apply));
        }

        internal static float Lerp(float a, float b, float t) => a * (1f - t) + b * t;

        static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));

        static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            else if (d <= -180f) d += 360f;
            return d;
        }
    }
}
