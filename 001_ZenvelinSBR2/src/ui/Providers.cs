using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// The configuration asset the menu is set up with (the values themselves are in Config).
    /// </summary>
    [CreateAssetMenu(fileName = "ConfigProvider", menuName = "ScriptableObjects/ConfigProvider", order = 1)]
    public class ConfigProvider : ScriptableObject
    {
    }

    /// <summary>
    /// Data shared at runtime between the menu, the UI and the game.
    /// </summary>
    [CreateAssetMenu(fileName = "RuntimeDataProvider", menuName = "ScriptableObjects/RuntimeDataProvider", order = 1)]
    public class RuntimeDataProvider : ScriptableObject
    {
        public class RuntimeData
        {
            public UiHeader UiHeader;
            public UiLevelDetailsDialog UiLevelDetailsDialog;
            public bool NeedsToShowChallengeCompletedInLevelDetails;
            public RaceResultData RaceResult = new RaceResultData();
        }

        /// <summary>
        /// The outcome of the last race.
        /// </summary>
        public class RaceResultData
        {
            /// <summary>
            /// The challenge first completed in the last race, or null.
            /// </summary>
            public ChallengeConfig CompletedNewChallenge;
        }

        [System.NonSerialized]
        public RuntimeData Data = new RuntimeData();
    }
}
