using UnityEngine;
using Zenvelin.SBR2;

/// <summary>
/// Trigger area of a level: tells every ITriggerAreaInLevelReceiver on this object and its parents
/// when a collider of the rider enters or leaves it.
/// </summary>
public class TriggerAreaInLevel : MonoBehaviour
{
    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponentInParent<BikeAndCharacter>() != null)
        {
            foreach (var receiver in GetComponentsInParent<ITriggerAreaInLevelReceiver>())
            {
                receiver.TriggerAreaEnter(this);
            }
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.GetComponentInParent<BikeAndCharacter>() != null)
        {
            foreach (var receiver in GetComponentsInParent<ITriggerAreaInLevelReceiver>())
            {
                receiver.TriggerAreaExit(this);
            }
        }
    }
}
