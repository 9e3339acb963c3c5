/*
 * Groups UI tweens so that one In or Out call reaches every member. The members are stored in the
 * base class's animations list through AddAnimation and RemoveAnimation.
 */
using UnityEngine;
using DG.Tweening;

namespace MinoLor.Tweening
{
    /// <summary>
    /// A group of tweens that can be In or Out at the same time.
    /// </summary>
    public class UiTweenGroup : ControllableAnimationGroup
    {
        public void AddTween(UiTween tween)
        {
            AddAnimation(tween);
        }

        public void RemoveTween(UiTween tween)
        {
            RemoveAnimation(tween);
        }

        /// <summary>
        /// Each member is cast to UiTween and called in list order with the same durationOverride;
        /// a null or empty list does nothing.
        /// </summary>
        public void In(float durationOverride = -1)
        {
            if (animations != null && animations.Count > 0)
            {
                foreach (var animation in animations)
                {
                    var tween = animation as UiTween;
                    tween.In(durationOverride);
                }
            }
        }

        /// <summary>
        /// Mirrors In, sending Out with the same durationOverride to every member in list order.
        /// </summary>
        public void Out(float durationOverride = -1)
        {
            if (animations != null && animations.Count > 0)
            {
                foreach (var animation in animations)
                {
                    var tween = animation as UiTween;
                    tween.Out(durationOverride);
                }
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
        }
    }
}
