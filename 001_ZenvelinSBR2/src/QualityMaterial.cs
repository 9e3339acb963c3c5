/*
 * Picks one of five materials for a quality level, falling back to lower assigned tiers and then
 * to higher ones.
 */
using UnityEngine;

namespace Zenvelin.SBR2
{
    [System.Serializable]
    public class QualityMaterial
    {
        public Material Bad;
        public Material Low;
        public Material Mid;
        public Material High;
        public Material Ultra;

        public Material GetMaterial()
        {
            return GetMaterial(QualitySettings.GetQualityLevel());
        }

        public Material GetMaterial(int qualityLevel)
        {
            // The first chain returns the highest assigned material at or below the level.
            // Example: level 3 with High unassigned and Mid assigned gives Mid.
            if (qualityLevel >= 4 && Ultra != null)
            {
                return Ultra;
            }
            else if (qualityLevel >= 3 && High != null)
            {
                return High;
            }
            else if (qualityLevel >= 2 && Mid != null)
            {
                return Mid;
            }
            else if (qualityLevel >= 1 && Low != null)
            {
                return Low;
            }
            else if (Bad != null)
            {
                // If Bad is also unassigned, the code below searches upward instead. Example:
                // level 1 with only Mid and Ultra assigned gives Mid.
                return Bad;
            }

            // fall back
            if (qualityLevel <= 0 && Bad != null)
            {
                return Bad;
            }
            else if (qualityLevel <= 1 && Low != null)
            {
                return Low;
            }
            else if (qualityLevel <= 2 && Mid != null)
            {
                return Mid;
            }
            else if (qualityLevel <= 3 && High != null)
            {
                return High;
            }
            else if (Ultra != null)
            {
                return Ultra;
            }

            // Null only when all five materials are unassigned.
            return null;
        }
    }
}
