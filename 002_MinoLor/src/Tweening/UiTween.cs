/*
 * Defines the base UI tween, whose In and Out hooks do nothing until a subclass overrides them,
 * plus static helpers that drive a whole list of tweens at once. Each helper walks the list in
 * index order and passes its arguments to the per-tween Kill, In or Out. A null list makes any
 * helper return without doing anything. The Except variants skip one tween, or every tween found
 * in a second list, so a caller can animate all siblings except the ones that should stay put.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MinoLor.Tweening
{
    /// <summary>
    /// Simple animation controller for UI elements. Derive from this for actual implementation.
    /// </summary>
    public class UiTween : ControllableAnimation
    {
        /// <summary>
        /// Anims this tween IN. Use override to implement.
        /// </summary>
        public virtual void In(float durationOverride = -1) { }

        /// <summary>
        /// Anims this tween OUT. Use override to implement.
        /// </summary>
        public virtual void Out(float durationOverride = -1) { }

        /// <summary>
        /// Passes rewind and complete unchanged to each tween's own Kill; the defaults rewind
        /// without completing.
        /// </summary>
        public static void Kill(IList<UiTween> tweens, bool rewind = true, bool complete = false)
        {
            if (tweens == null)
                return;

            for (int i = 0; i < tweens.Count; i++)
            {
                tweens[i].Kill(rewind, complete);
            }
        }

        /// <summary>
        /// A negative durationOverride (default -1) leaves each shown subclass on its own
        /// configured duration, while zero or more is used as the duration itself.
        /// </summary>
        public static void In(IList<UiTween> tweens, float durationOverride = -1)
        {
            if (tweens == null) 
                return;

            for (int i = 0; i < tweens.Count; i++)
            {
                tweens[i].In(durationOverride);
            }
        }

        public static void InExcept(IList<UiTween> tweens, UiTween exemptedTween, float durationOverride = -1)
        {
            if (tweens == null)
                return;

            for (int i = 0; i < tweens.Count; i++)
            {
                // Only the exact instance passed as exemptedTween is skipped; another tween with
                // the same settings is still sent In.
                if (tweens[i] != exemptedTween)
                    tweens[i].In(durationOverride);
            }
        }

        public static void InExcept(IList<UiTween> tweens, IList<UiTween> exemptedTweens, float durationOverride = -1)
        {
            if (tweens == null)
                return;

            for (int i = 0; i < tweens.Count; i++)
            {
                // A null exemption list exempts nothing, so every tween is sent In. Example:
                // tweens [A, B, C] with exemptions [B] runs In on A and C only.
                if (exemptedTweens == null || !exemptedTweens.Contains(tweens[i]))
                    tweens[i].In(durationOverride);
            }
        }

        public static void Out(IList<UiTween> tweens, float durationOverride = -1)
        {
            if (tweens == null)
                return;

            for (int i = 0; i < tweens.Count; i++)
            {
                tweens[i].Out(durationOverride);
            }
        }

        public static void OutExcept(IList<UiTween> tweens, UiTween exemptedTween, float durationOverride = -1)
        {
            if (tweens == null)
                return;

            for (int i = 0; i < tweens.Count; i++)
            {
                if (tweens[i] != exemptedTween)
                    tweens[i].Out(durationOverride);
            }
        }

        public static void OutExcept(IList<UiTween> tweens, IList<UiTween> exemptedTweens, float durationOverride = -1)
        {
            if (tweens == null)
                return;

            for (int i = 0; i < tweens.Count; i++)
            {
                // Mirrors the list form of InExcept: with a null exemption list every tween goes
                // Out, otherwise only those not found in it.
                if (exemptedTweens == null || !exemptedTweens.Contains(tweens[i]))
                    tweens[i].Out(durationOverride);
            }
        }

    }
}
