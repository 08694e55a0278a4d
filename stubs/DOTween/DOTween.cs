// Stand-in for DOTween (DG.Tweening): tweens run on the engine clock from the value they find when
// they start (after their delay) to their end value, with loops, kill and OnComplete. Ease is
// accepted and blended linearly. The extension methods take a null tween and return it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    /// <summary>A tween over a value of type T, read and written through the getter and setter.</summary>
    public class TweenerCore<T> : Tweener
    {
        internal Func<T> getter;
        internal Action<T> setter;
        internal Func<T, float, T> blend;
        T start;

        internal override void Begin() => start = getter();
        internal override void Apply(float position) => setter(blend(start, position));
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>UIGamePanel and UIOverPanel import this namespace and use nothing in it.</summary>
    public struct NoOptions { }
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public enum Ease { Linear, InSine }
    public enum LoopType { Restart, Yoyo, Incremental }
    public delegate void TweenCallback();

    public struct Color2
    {
        public Color ca, cb;
        public Color2(Color ca, Color cb) { this.ca = ca; this.cb = cb; }
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool started, killed;

        internal abstract void Begin();
        internal abstract void Apply(float position);

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete)
            {
                if (!started) Begin();
                Apply(EndPosition());
                onComplete?.Invoke();
            }
            killed = true;
        }

        float EndPosition() => loopType == LoopType.Incremental ? loops : loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1;

        internal void Update(float dt)
        {
            if (killed) return;
            if (target is UnityEngine.Object o && o == null) { killed = true; return; }
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started) { started = true; Begin(); }
            float t = elapsed - delay;
            int loop = duration <= 0 ? int.MaxValue : (int)(t / duration);
            if (loops >= 0 && loop >= Math.Max(1, loops))
            {
                Apply(EndPosition());
                killed = true;
                onComplete?.Invoke();
                return;
            }
            float frac = t / duration - loop;
            Apply(loopType == LoopType.Incremental ? loop + frac : loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - frac : frac);
        }
    }

    public abstract class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() => PlayerLoop.updateHooks.Add(() =>
        {
            foreach (var t in tweens.ToList()) t.Update(Time.deltaTime);
            tweens.RemoveAll(t => t.killed);
        });

        internal static TweenerCore<T> To<T>(object target, Func<T> getter, Action<T> setter, Func<T, float, T> blend, float duration)
        {
            var t = new TweenerCore<T> { target = target, getter = getter, setter = setter, blend = blend, duration = duration };
            tweens.Add(t);
            return t;
        }

        internal static TweenerCore<Vector3> To(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration) =>
            To(target, getter, setter, (s, p) => Vector3.LerpUnclamped(s, end, p), duration);

        internal static int Kill(object target, bool complete)
        {
            var list = tweens.Where(t => t.target == target && !t.killed).ToList();
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
        /// <summary>
        /// The curve is ignored as well, so the 1.1 overshoot from MyTools.GetButtonAnimCurve never
        /// shows here, unlike DOTween, which follows the curve.
        /// </summary>
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween => t;

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null) { t.loops = loops; t.loopType = loopType; }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float p) => Vector3.LerpUnclamped(a, b, p);

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            DOTween.To(t, () => t.localScale, v => t.localScale = v, end, duration);

        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(Vector3.one * end, duration);

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
            DOTween.To(t, () => t.position, v => t.position = v, end, duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) =>
            DOTween.To(t, () => t.localPosition, v => t.localPosition = v, end, duration);

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration) =>
            DOTween.To<float>(t, () => t.localPosition.x, v => t.localPosition = new Vector3(v, t.localPosition.y, t.localPosition.z),
                (s, p) => s + (end - s) * p, duration);

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) =>
            DOTween.To<float>(t, () => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z),
                (s, p) => s + (end - s) * p, duration);

        /// <summary>
        /// Euler angles are blended directly, so turning from 350 to 10 degrees goes 340 degrees
        /// the long way, unlike DOTween's default mode, which takes the shorter way.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 end, float duration) =>
            DOTween.To<Vector3>(t, () => t.eulerAngles, v => t.eulerAngles = v, (s, p) => Lerp(s, end, p), duration);

        /// <summary>Swings the rotation about its start by a strength that fades to nothing.</summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90) =>
            DOTween.To<Quaternion>(t, () => t.localRotation, v => t.localRotation = v,
                (s, p) => s * Quaternion.Euler(strength * ((float)Math.Sin(p * vibrato * Math.PI) * (1 - Math.Min(1, p)))), duration);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration) =>
            DOTween.To<Vector2>(t, () => t.anchoredPosition, v => t.anchoredPosition = v, (s, p) => s + (end - s) * p, duration);

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration) =>
            DOTween.To<float>(t, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v),
                (s, p) => s + (end - s) * p, duration);

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 end, float duration) =>
            DOTween.To<Vector2>(t, () => t.sizeDelta, v => t.sizeDelta = v, (s, p) => s + (end - s) * p, duration);

        public static Tweener DOColor(this Graphic g, Color end, float duration) =>
            DOTween.To<Color>(g, () => g.color, v => g.color = v, (s, p) => Color.LerpUnclamped(s, end, p), duration);

        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            DOTween.To<float>(g, () => g.color.a, v => g.color = new Color(g.color.r, g.color.g, g.color.b, v),
                (s, p) => s + (end - s) * p, duration);

        public static Tweener DOColor(this LineRenderer l, Color2 start, Color2 end, float duration) =>
            DOTween.To<Color2>(l, () => start, v => { l.startColor = v.ca; l.endColor = v.cb; },
                (s, p) => new Color2(Color.LerpUnclamped(s.ca, end.ca, p), Color.LerpUnclamped(s.cb, end.cb, p)), duration);

        public static Tweener DOOffset(this Material m, Vector2 end, float duration) =>
            DOTween.To<Vector2>(m, () => m.mainTextureOffset, v => m.mainTextureOffset = v, (s, p) => s + (end - s) * p, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static int DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
