using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// Receives the TriggerInLevel below it that the rider touched.
    /// </summary>
    public interface ITriggerInLevelReceiver
    {
        void TriggerExecuted(TriggerInLevel triggerInLevel);
    }

    /// <summary>
    /// Trigger collider of a level object: when a collider of the rider enters it, every
    /// ITriggerInLevelReceiver on this object and its parents is told.
    /// </summary>
    public class TriggerInLevel : MonoBehaviour
    {
        public void OnTriggerEnter2D(Collider2D other)
        {
            if (other.GetComponentInParent<BikeAndCharacter>() == null)
            {
                return;
            }
            foreach (var receiver in GetComponentsInParent<ITriggerInLevelReceiver>())
            {
                receiver.TriggerExecuted(this);
            }
        }
    }
}
