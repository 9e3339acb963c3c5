/*
 * Sets the shared material of listed MeshRenderers to the QualityMaterial pick for a quality
 * level, at Awake and on each later change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zenvelin.SBR2
{
    [System.Serializable]
    public class QualityMaterialUpdater : MonoBehaviour, IQualityChanger
    {
        [Header("Quality Materials")]
        public int QualityLevel = 2;
        public QualityMaterial QualityMaterial;

        [Header("Mesh Renderers")]
        public bool UpdateMeshRenderers = true;
        public List<MeshRenderer> MeshRenderers = new List<MeshRenderer>();

        /// <summary>
        /// Computed on each read from the stored level, so it matches the last level applied.
        /// </summary>
        public Material Material { get => QualityMaterial.GetMaterial(QualityLevel); }

        void Awake()
        {
            // The current QualitySettings level replaces the serialized default before the first
            // apply.
            QualityLevel = QualitySettings.GetQualityLevel();
            ChangeQualityLevel(QualityLevel);
        }

        public void ChangeQualityLevel(int newQualityLevel)
        {
            QualityLevel = newQualityLevel;

            if (UpdateMeshRenderers && MeshRenderers != null)
            {
                if (MeshRenderers.Count > 0)
                {
                    foreach (var mr in MeshRenderers)
                    {
                        // sharedMaterial sets the renderer's material without making a
                        // per-renderer copy. A null result from GetMaterial is assigned as is.
                        mr.sharedMaterial = QualityMaterial.GetMaterial(QualityLevel);
                    }
                }
            }
        }
    }
}
