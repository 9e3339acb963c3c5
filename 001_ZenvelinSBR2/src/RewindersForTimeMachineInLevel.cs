/*
 * Holds one setting, AffectedByTimeMachine, which is true by default; the class defines nothing
 * else.
 */
using UnityEngine;

namespace Zenvelin.SBR2
{
    public class RewindersForTimeMachineInLevel : MonoBehaviour
    {
        public bool AffectedByTimeMachine = true;
    }
}
