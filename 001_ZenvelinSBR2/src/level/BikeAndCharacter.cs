using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// Root of the rider: the bike and its character. Level triggers recognise the rider's
    /// colliders by this component in their parents.
    /// </summary>
    public class BikeAndCharacter : MonoBehaviour
    {
    }
}
