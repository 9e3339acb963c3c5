using System;
using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// The challenges' panel at the end of a race.
    /// </summary>
    public class UiGameChallengesEnd : MonoBehaviour
    {
        /// <summary>
        /// The decoration shown for a challenge type.
        /// </summary>
        [Serializable]
        public class ChallengeTypeToGameObject
        {
            public GameObject GameObject;
            public ChallengeType ChallengeType;
        }
    }
}
