/*
 * Turns groups of GameObjects on or off according to the quality level, applying the current
 * QualitySettings level in Awake and any later level passed to ChangeQualityLevel.
 */
using UnityEngine;

namespace Zenvelin.SBR2
{
    [RequireComponent(typeof(QualityChanger))]
    [System.Serializable]
    public class QualityEnabler : MonoBehaviour, IQualityChanger
    {
        /// <summary>
        /// Overwritten in Awake with the current QualitySettings level, so the serialized 2 does
        /// not decide the initial state.
        /// </summary>
        public int QualityLevel = 2;

        public QualityEnableAction[] Actions;

        [System.Serializable]
        public class QualityEnableAction
        {
            public int QualityLevel;
            public DisableCond DisableIf = DisableCond.LevelIsLower;
            public GameObject[] Targets;

            /// <summary>
            /// The disable rule for an action whose level does not match. LevelIsUnequal disables
            /// at any other level; the other two disable only on one side.
            /// </summary>
            public enum DisableCond
            {
                LevelIsUnequal,
                LevelIsLower,
                LevelIsHigher,
            }
        }

        /// <summary>
        /// Applies the quality level at load, so objects start in the right state without a later
        /// change.
        /// </summary>
        void Awake()
        {
            QualityLevel = QualitySettings.GetQualityLevel();
            ChangeQualityLevel(QualityLevel);
        }

        public void ChangeQualityLevel(int newQualityLevel)
        {
            QualityLevel = newQualityLevel;
            foreach (var action in Actions)
            {
                // A matching level always enables, whatever DisableIf says. Example: level 2 with
                // LevelIsLower enables at 2, disables at 1, and leaves targets as they are at 3.
                if (action.QualityLevel == QualityLevel)
                {
                    foreach (var target in action.Targets)
                    {
                        // Null entries are skipped, and SetActive is called only when the state
                        // actually changes.
                        if (target != null && !target.activeSelf)
                        {
                            target.SetActive(true);
                        }
                    }
                }
                else if (
                    (action.DisableIf == QualityEnableAction.DisableCond.LevelIsUnequal && QualityLevel != action.QualityLevel)
                    || (action.DisableIf == QualityEnableAction.DisableCond.LevelIsLower && QualityLevel < action.QualityLevel) 
                    || (action.DisableIf == QualityEnableAction.DisableCond.LevelIsHigher && QualityLevel > action.QualityLevel)
                )
                {
                    foreach (var target in action.Targets)
                    {
                        if (target != null && target.activeSelf)
                        {
                            target.SetActive(false);
                        }
                    }
                }
            }
        }
    }
}
