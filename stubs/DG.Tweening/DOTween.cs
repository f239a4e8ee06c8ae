// Stand-in for DOTween (DG.Tweening): DOMove and DOAnchorPos tweens that really move their target over
// frames (Engine.TweenStep, scaled Time.deltaTime), eased; OnComplete fires when one ends; a tween
// whose target is destroyed is killed without completing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal int createdFrame;
        internal bool started, killed;
        internal abstract void Begin();
        internal abstract void Apply(float easedTime);
    }

    public abstract class Tweener : Tween { }

    sealed class ValueTweener<T> : Tweener
    {
        internal Func<T> get; internal Action<T> set; internal Func<T, T, float, T> lerp;
        internal T from, to;
        internal override void Begin() => from = get();
        internal override void Apply(float t) => set(t >= 1f ? to : lerp(from, to, t));
    }

    public static partial class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Resetting += () => tweens.Clear();
            Engine.TweenStep += Step;
        }

        internal static Tweener To<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            var t = new ValueTweener<T> { target = target, get = get, set = set, to = endValue, duration = duration, lerp = lerp, createdFrame = Time.frameCount };
            tweens.Add(t);
            return t;
        }

        /// <summary>A tween starts in the frame after it is made and takes its start value then.</summary>
        static void Step()
        {
            foreach (var t in tweens.ToList())
            {
                if (t.killed || Time.frameCount <= t.createdFrame) continue;
                if (t.target == null) { t.killed = true; continue; }
                if (!t.started) { t.started = true; t.Begin(); }
                t.elapsed += Time.deltaTime;
                float p = t.duration <= 0 ? 1f : Mathf.Clamp01(t.elapsed / t.duration);
                t.Apply(p >= 1f ? 1f : Evaluate(t.ease, p));
                if (p < 1f) continue;
                t.killed = true;
                try { t.onComplete?.Invoke(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                default: return Out(t, 2); // OutQuad, DOTween's default ease
            }
        }
        static float In(float t, int power) => Mathf.Pow(t, power);
        static float Out(float t, int power) => 1f - Mathf.Pow(1f - t, power);
        static float InOut(float t, int power) => t < 0.5f ? Mathf.Pow(2f, power - 1) * Mathf.Pow(t, power) : 1f - Mathf.Pow(-2f * t + 2f, power) / 2f;
    }

    public static partial class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static partial class ShortcutExtensions
    {
        /// <summary>
        /// The snapping argument is ignored in this stub. In DOTween, passing true rounds the
        /// tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.position, v => target.position = v, endValue, duration, Vector3.LerpUnclamped);
    }

    public static partial class DOTweenModuleUI
    {
        /// <summary>
        /// The snapping argument is ignored here as well. DOTween would round the anchored position
        /// to whole numbers when it is true.
        /// </summary>
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.To(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, (a, b, t) => a + (b - a) * t);
    }
}
