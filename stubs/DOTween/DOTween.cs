// Stand-in for DOTween's shortcuts (DOMove, DOScale, DOLocalRotate, DOFade, DOColor, DOFieldOfView), DOKill and DOTween.Kill.
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Plugins;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// Kill matches tweens only by target reference, while DOTween's own Kill also kills tweens
    /// whose id equals the given object.
    /// </summary>
    public static class DOTween
    {
        // Kills the live tweens of a target; returns how many.
        public static int Kill(object target, bool complete = false) => TweenUpdater.Kill(target, complete);
    }

    public static class ShortcutExtensions
    {
        static Tweener Go(Object target, float duration, System.Func<bool, System.Action<float>> begin) =>
            new Tweener(target, duration, begin);

        static Vector3 Snap(Vector3 v, bool snapping) =>
            snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;

        // A float value: relative adds to the start.
        static Tweener Float(Object target, float duration, float end, System.Func<float> get, System.Action<float> set) =>
            Go(target, duration, rel =>
            {
                float a = get(), b = rel ? a + end : end;
                return f => set(Mathf.LerpUnclamped(a, b, f));
            });

        static Tweener Colour(Object target, float duration, Color end, System.Func<Color> get, System.Action<Color> set) =>
            Go(target, duration, rel =>
            {
                Color a = get(), b = rel ? a + end : end;
                return f => set(Color.LerpUnclamped(a, b, f));
            });

        static Color Alpha(Color c, float a)
        {
            c.a = a;
            return c;
        }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false) =>
            Go(t, duration, rel =>
            {
                Vector3 a = t.position, b = rel ? a + end : end;
                return f => t.position = Snap(Vector3.LerpUnclamped(a, b, f), snapping);
            });

        public static Tweener DOMove(this Rigidbody2D rb, Vector2 end, float duration, bool snapping = false) =>
            Go(rb, duration, rel =>
            {
                Vector2 a = rb.position, b = rel ? a + end : end;
                return f => rb.position = Snap(Vector3.LerpUnclamped(a, b, f), snapping);
            });

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            Go(t, duration, rel =>
            {
                Vector3 a = t.localScale, b = rel ? a + end : end;
                return f => t.localScale = Vector3.LerpUnclamped(a, b, f);
            });

        public static Tweener DOScale(this Transform t, float end, float duration) =>
            t.DOScale(new Vector3(end, end, end), duration);

        // Euler angles; not relative turns each axis the short way (Fast), relative adds the full angles.
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            Go(t, duration, rel =>
            {
                Vector3 a = t.localRotation.eulerAngles, d = rel ? end : end - a;
                if (!rel)
                {
                    d = new Vector3(Wrap(d.x), Wrap(d.y), Wrap(d.z));
                }
                return f => t.localRotation = Quaternion.Euler(a + d * f);
            });

        static float Wrap(float deg) => ((deg + 180f) % 360f + 360f) % 360f - 180f;

        public static Tweener DOFieldOfView(this Camera c, float end, float duration) =>
            Float(c, duration, end, () => c.fieldOfView, v => c.fieldOfView = v);

        public static Tweener DOFade(this CanvasGroup g, float end, float duration) =>
            Float(g, duration, end, () => g.alpha, v => g.alpha = v);

        public static Tweener DOFade(this AudioSource s, float end, float duration) =>
            Float(s, duration, end, () => s.volume, v => s.volume = v);

        public static Tweener DOFade(this Image img, float end, float duration) =>
            Float(img, duration, end, () => img.color.a, v => img.color = Alpha(img.color, v));

        public static Tweener DOFade(this SpriteRenderer sr, float end, float duration) =>
            Float(sr, duration, end, () => sr.color.a, v => sr.color = Alpha(sr.color, v));

        public static Tweener DOFade(this Text txt, float end, float duration) =>
            Float(txt, duration, end, () => txt.color.a, v => txt.color = Alpha(txt.color, v));

        public static Tweener DOColor(this Image img, Color end, float duration) =>
            Colour(img, duration, end, () => img.color, v => img.color = v);

        public static Tweener DOColor(this SpriteRenderer sr, Color end, float duration) =>
            Colour(sr, duration, end, () => sr.color, v => sr.color = v);

        public static Tweener DOColor(this Light l, Color end, float duration) =>
            Colour(l, duration, end, () => l.color, v => l.color = v);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
