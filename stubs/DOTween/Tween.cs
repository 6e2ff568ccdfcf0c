// Stand-in for DOTween's Tween/Tweener, their settings (SetEase, SetRelative, OnComplete, SetUpdate) and Ease.
using System;
using UnityEngine;
using DG.Tweening.Plugins;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Unset means the default ease, OutQuad.
    public enum Ease
    {
        Unset, Linear, OutQuad, OutCubic, InExpo, OutElastic
    }

    public enum UpdateType { Normal }

    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal Object target;
        internal float duration, elapsed;
        internal Ease ease;
        internal AnimationCurve curve;
        internal bool relative, active = true;
        internal TweenCallback onComplete;
        // begin(relative) reads the start value and returns the setter for an eased 0..1 fraction.
        Func<bool, Action<float>> begin;
        Action<float> apply;

        internal Tween(Object target, float duration, Func<bool, Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            TweenUpdater.Add(this);
        }

        // Stops the tween; with complete it first jumps to the end and calls OnComplete.
        public void Kill(bool complete = false)
        {
            if (active && complete && target != null)
            {
                Finish();
            }
            active = false;
        }

        internal void Step(float dt)
        {
            if (!active)
            {
                return;
            }
            if (target == null)
            {
                active = false;
                return;
            }
            apply ??= begin(relative);
            elapsed += dt;
            if (elapsed < duration)
            {
                apply(Eval(elapsed / duration));
            }
            else
            {
                Finish();
            }
        }

        void Finish()
        {
            apply ??= begin(relative);
            apply(Eval(1f));
            active = false;
            onComplete?.Invoke();
        }

        float Eval(float t) => curve != null ? curve.Evaluate(t) : Evaluate(ease, t);

        // The standard easing formulas on t in 0..1.
        static float Evaluate(Ease e, float t)
        {
            const float c4 = 2f * Mathf.PI / 3f;
            if (t <= 0f || t >= 1f)
            {
                return t <= 0f ? 0f : 1f;
            }
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.OutCubic: return 1f - Mathf.Pow(1f - t, 3f);
                case Ease.InExpo: return Mathf.Pow(2f, 10f * t - 10f);
                case Ease.OutElastic: return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * c4) + 1f;
                default: return 1f - (1f - t) * (1f - t); // OutQuad
            }
        }
    }

    public sealed class Tweener : Tween
    {
        internal Tweener(Object target, float duration, Func<bool, Action<float>> begin) : base(target, duration, begin)
        {
        }
    }

    // Settings; they count if made before the tween's first update, as tweens start there.
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.curve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween
        {
            t.curve = curve;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.relative = isRelative;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Normal, the only update there is: scaled time, in Update.
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween => t;
    }
}
