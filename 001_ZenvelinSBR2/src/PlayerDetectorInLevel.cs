/*
 * Tracks whether a BikeAndCharacter is inside the AreaTrigger2D area, remembers which one entered,
 * and reports enter and exit through two callbacks.
 */
using MinoLor;
using UnityEngine;

namespace Zenvelin.SBR2
{
    public class PlayerDetectorInLevel : MonoBehaviour, ITrigger2DReceiver
    {
        public System.Action<PlayerDetectorInLevel, Collider2D> OnEnter;
        public System.Action<PlayerDetectorInLevel, Collider2D> OnExit;

        [System.NonSerialized]
        public bool PayerIsInside;

        public Trigger2D AreaTrigger2D;

        protected BikeAndCharacter bikeAndChar;

        public void OnCustomTriggerEnter2D(Trigger2D trigger, Collider2D other)
        {
            // GetComponentInParent lets any collider on a child part of the bike count as the
            // player.
            if (trigger == AreaTrigger2D && other.GetComponentInParent<BikeAndCharacter>() != null)
            {
                bikeAndChar = other.GetComponentInParent<BikeAndCharacter>();
                PayerIsInside = true;
                OnEnter?.Invoke(this, other);
            }
        }

        public void OnCustomTriggerStay2D(Trigger2D trigger, Collider2D other)
        {
            
        }

        public void OnCustomTriggerExit2D(Trigger2D trigger, Collider2D other)
        {
            // Exits count only for colliders under the remembered bike; before any enter, or after
            // ResetState, bikeAndChar is null and exits are ignored.
            if (trigger == AreaTrigger2D && bikeAndChar != null && other.transform.IsChildOf(bikeAndChar.transform))
            {
                PayerIsInside = false;
                OnExit?.Invoke(this, other);
            }
        }

        /// <summary>
        /// Clears the flag and the remembered bike without calling OnExit.
        /// </summary>
        public void ResetState()
        {
            PayerIsInside = false;
            if(bikeAndChar != null)
            {
                bikeAndChar = null;
            }
        }
    }
}
