/*
 * Keeps a list of animations with no duplicates, created on first use by AddAnimation or OnEnable.
 * RemoveAnimation does nothing while the list is still null. The list is marked NonSerialized, so
 * it is never saved with the component and is filled only at run time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MinoLor
{
    /// <summary>
    /// A component holding a group of animations that derived classes start together.
    /// </summary>
    public class ControllableAnimationGroup : MonoBehaviour
    {
        [System.NonSerialized]
        public List<IControllableAnimation> animations;

        public void AddAnimation(IControllableAnimation animation)
        {
            if (animations == null)
                animations = new List<IControllableAnimation>();

            animations.AddIfNotContained(animation);
        }

        public void RemoveAnimation(IControllableAnimation animation)
        {
            animations?.Remove(animation);
        }

        /// <summary>
        /// A derived class that overrides this should call the base, or AddAnimation will be the
        /// only place that creates the list.
        /// </summary>
        public virtual void OnEnable()
        {
            if (animations == null)
                animations = new List<IControllableAnimation>();
        }
    }
}
