using UnityEngine;

namespace MinoLor
{
    /// <summary>
    /// Gets the trigger contacts of a Trigger2D, which tells which trigger it was.
    /// </summary>
    public interface ITrigger2DReceiver
    {
        void OnCustomTriggerEnter2D(Trigger2D trigger, Collider2D other);
        void OnCustomTriggerStay2D(Trigger2D trigger, Collider2D other);
        void OnCustomTriggerExit2D(Trigger2D trigger, Collider2D other);
    }

    /// <summary>
    /// Hands the trigger contacts of its collider on to every ITrigger2DReceiver on this object and
    /// its parents, so one receiver can tell several triggers apart.
    /// </summary>
    public class Trigger2D : MonoBehaviour
    {
        protected void OnTriggerEnter2D(Collider2D other)
        {
            foreach (var receiver in GetComponentsInParent<ITrigger2DReceiver>())
                receiver.OnCustomTriggerEnter2D(this, other);
        }

        protected void OnTriggerStay2D(Collider2D other)
        {
            foreach (var receiver in GetComponentsInParent<ITrigger2DReceiver>())
                receiver.OnCustomTriggerStay2D(this, other);
        }

        protected void OnTriggerExit2D(Collider2D other)
        {
            foreach (var receiver in GetComponentsInParent<ITrigger2DReceiver>())
                receiver.OnCustomTriggerExit2D(this, other);
        }
    }
}
