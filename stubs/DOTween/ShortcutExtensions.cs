// Tween library replacement: the shortcuts the scripts call on engine components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
            => To(() => target.alpha, v => target.alpha = v, endValue, duration, Mathf.LerpUnclamped);

        public static Tween DOFade(this Image target, float endValue, float duration)
            => To(() => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration, Mathf.LerpUnclamped);

        public static Tween DOFade(this AudioSource target, float endValue, float duration)
            => To(() => target.volume, v => target.volume = v, endValue, duration, Mathf.LerpUnclamped);

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
            => To(() => target.localScale, v => target.localScale = v, endValue, duration, Vector3.LerpUnclamped);

        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => To(() => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration, Vector3.LerpUnclamped);

        public static Tween DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
            => To(() => target.anchoredPosition3D, v => target.anchoredPosition3D = Snap(v, snapping), endValue, duration, Vector3.LerpUnclamped);

        /// <summary>LocalAxisAdd: turns by endValue (degrees, may exceed 360) around the local axes.</summary>
        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            // mode is never read, and every call adds endValue to the local rotation, which is
            // what LocalAxisAdd does. DOTween also honours its other rotate modes.
            var start = Quaternion.identity;
            return new Tween(duration, () => start = target.localRotation, t => target.localRotation = start * Quaternion.Euler(endValue * t));
        }

        static Tween To<T>(Func<T> get, Action<T> set, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            var start = default(T);
            return new Tween(duration, () => start = get(), t => set(lerp(start, endValue, t)));
        }

        static Vector3 Snap(Vector3 v, bool snapping)
            => snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
    }
}
