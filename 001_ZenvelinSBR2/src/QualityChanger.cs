/*
 * Forwards a new quality level to every IQualityChanger script that Utils.GetScriptsWithInterface
 * returns for this GameObject.
 */
using System.Collections.Generic;
using MinoLor;
using UnityEngine;

namespace Zenvelin.SBR2
{
    public class QualityChanger : MonoBehaviour
    {
        public void ChangeQualityLevel(int newQualityLevel)
        {
            List<IQualityChanger> output = null;
            Utils.GetScriptsWithInterface(out output, gameObject);
            foreach (var change in output)
            {
                change.ChangeQualityLevel(newQualityLevel);
            }
        }
    }
}
