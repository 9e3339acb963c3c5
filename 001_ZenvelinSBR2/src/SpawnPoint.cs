using System.Collections.Generic;
using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// Spawn point active only for one race direction.
    /// </summary>
    public class SpawnPoint : MonoBehaviour, IRaceDirectionReceiver
    {
        public enum TurnBehaviour
        { 
            TurnRight,
            TurnLeft,
            /// <summary>
            /// How the rider faces at start; Memorize keeps a previous choice rather than a fixed
            /// side.
            /// </summary>
            Memorize
        }

        public TurnBehaviour StartTurnBehaviour;
        public RaceDirection ActiveForRaceDirection;

        /// <summary>
        /// Mechanics which may be needed here and that should
        /// be pre-loaded (if they aren't already unlocked by the player).
        /// </summary>
        public List<Mechanic> MechanicsToPreload;

        public bool IgnoreTutorialClearSlots = false;

        public bool IgnoreTutorials = false;
        public DevAutoStartLevelInfo DevAutoStartLevelInfo;

        public void SetRaceDirection(RaceDirection raceDirection)
        {
            // Any other direction disables this spawn point.
            gameObject.SetActive(raceDirection == ActiveForRaceDirection);
        }
    }
}
