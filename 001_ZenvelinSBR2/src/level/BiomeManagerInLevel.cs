using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// Kind of landscape of a level part. TerrainType names the same kinds in the same order, so
    /// one casts to the other.
    /// </summary>
    public enum BiomeType
    {
        Snow,
        Forest,
        Desert
    }

    public enum TerrainType
    {
        Snow,
        Forest,
        Desert
    }

    /// <summary>
    /// Shows the objects of the current biome and hides those of the others.
    /// </summary>
    public class BiomeManagerInLevel : MonoBehaviour
    {
        [Serializable]
        public class BiomeObject
        {
            public BiomeType BiomeType;
            public GameObject GameObject;
        }

        public List<BiomeObject> BiomeObjects = new List<BiomeObject>();

        public BiomeType CurrentBiome { get; protected set; }

        public void ChangeBiomeTo(BiomeType biomeType)
        {
            CurrentBiome = biomeType;
            foreach (var biomeObject in BiomeObjects)
            {
                biomeObject.GameObject.SetActive(biomeObject.BiomeType == biomeType);
            }
        }
    }
}
