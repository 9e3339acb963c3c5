/*
 * Plays the journal's show and hide clips on a legacy Animation component, pairing each with the
 * open or close menu sound, and reports the clip lengths so callers can wait for an animation to
 * end. While CameraHolder is set, every frame copies its position, so the journal follows
 * whichever holder a caller assigns.
 */
using System;
using UnityEngine;

namespace Zenvelin.SBR2
{
    // Holds the journal and animates it.
    public class MenuJournalHolder : MonoBehaviour
    {
        public const string ShowAnimClipName = "JournalShowAnimation";
        public const string HideAnimClipName = "JournalHideAnimation";

        public Animation Animations;
        
        [NonSerialized]
        public Transform CameraHolder;

        /// <summary>
        /// Because Update is public, a caller can snap the journal to a newly assigned holder in
        /// the same frame.
        /// </summary>
        public void Update()
        {
            if (CameraHolder != null)
            {
                transform.position = CameraHolder.position;
            }
        }

        /// <summary>
        /// The clip names must match clips on Animations; otherwise GetClip returns null and
        /// reading its length throws.
        /// </summary>
        public float GetShowAnimLengthInSec()
        {
            return Animations.GetClip(ShowAnimClipName).length;
        }

        public float GetHideAnimLengthInSec()
        {
            return Animations.GetClip(HideAnimClipName).length;
        }

        public void PlayShowAnimation()
        {
            Animations.Play(ShowAnimClipName);
            Main.Instance.SoundPlayer.Play(Config.AudioEffectOpenMenu);
        }

        public void PlayHideAnimation()
        {
            Animations.Play(HideAnimClipName);
            Main.Instance.SoundPlayer.Play(Config.AudioEffectCloseMenu);
        }
    }
}
