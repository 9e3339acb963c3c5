/*
 * Extends the pickup with a resource type and amount and reports collection once through
 * OnCollected. It also shows ProximityVisuals while its proximity trigger is entered and hides
 * them again on exit.
 */
using UnityEngine;
using System;
using MinoLor;

namespace Zenvelin.SBR2
{
    public class ResourceInLevel : PickupInLevel, 
        ITriggerInLevelReceiver, ITrigger2DReceiver
    {
        public UnityEngine.GameObject Visuals;
        public UnityEngine.GameObject ProximityVisuals;
        public Trigger2D ProximityTrigger;

        [NonSerialized]
        public Resource Resource = Resource.Coin;

        [NonSerialized]
        public int ResourceAmount;

        [NonSerialized]
        public bool Collected;

        public System.Action<Resource, int> OnCollected;

        /// <summary>
        /// Called by ResourcesInLevel to assign the amount; it also clears Collected so the pickup
        /// can report again.
        /// </summary>
        public void Init(Resource resource, int resourceAmout)
        {
            Collected = false;
            this.Resource = resource;
            this.ResourceAmount = resourceAmout;
        }

        public override void ResetEverything(bool fromCheckpoint)
        {
            base.ResetEverything(fromCheckpoint);

            if (fromCheckpoint)
            {
                // After the base class restores the checkpoint snapshot, an inactive pickup is one
                // that was already taken before the checkpoint.
                Collected = !this.gameObject.activeSelf;
            }
            else
            {
                Collected = false;
            }

            // Hidden on every reset, because a trigger exit may not arrive when the object is
            // reset.
            ProximityVisuals.SetActive(false);
        }

        public override void Update()
        {
            base.Update();
        }

        public override void TriggerExecuted(TriggerInLevel triggerInLevel)
        {
            base.TriggerExecuted(triggerInLevel);

            // The guard makes OnCollected fire only once until Init or a reset clears Collected.
            if (!Collected)
            {
                Collected = true;
                OnCollected?.Invoke(Resource, ResourceAmount);
            }
        }

        public void OnCustomTriggerEnter2D(Trigger2D trigger, Collider2D other)
        {
            // Does not check which trigger or collider fired, so any trigger enter this component
            // receives shows the visuals.
            ProximityVisuals.gameObject.SetActive(true);
        }

        public void OnCustomTriggerStay2D(Trigger2D trigger, Collider2D other)
        {
        }

        public void OnCustomTriggerExit2D(Trigger2D trigger, Collider2D other)
        {
            ProximityVisuals.gameObject.SetActive(false);
        }
    }
}
