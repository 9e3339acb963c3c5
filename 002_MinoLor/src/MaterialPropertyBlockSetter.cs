/*
 * Collects color and texture overrides for one material slot of a renderer and writes them through
 * a MaterialPropertyBlock, so the shared material asset is not modified. Callers schedule changes
 * with ScheduleColorChange or ScheduleTextureChange, which keep one entry per property name, and
 * then call Apply, or Flush, which also clears the schedule. Apply starts from the renderer's
 * current block for the slot, so earlier overrides that are not rescheduled stay in place. A null
 * texture is replaced by a small solid-color texture, whose color comes from the per-property
 * table or DefaultTextureColor, built once per color and shared through the static cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MinoLor
{
	/// <summary>
	/// Use this if you need to change material properties (like color or textures) but don't want to
	/// loose the GPU instancing. There are no info or asset stores on this topic so most of this stuff
	/// was taken from Unitys docu and 1on1 forum posts.
	/// 
	/// Just make sure to set "Instancing Variants" in the "Graphics" tab in the Project Settings.
	/// </summary>
	public class MaterialPropertyBlockSetter : MonoBehaviour
	{
        /// <summary>
        /// Caches default textures by color.
        /// </summary>
        [System.NonSerialized]
        protected static Dictionary<Vector4, Texture2D> defaultTextureCache = null;


        /// <summary>
        /// Must be assigned before Apply or ResetProperties, which throw if it is null.
        /// </summary>
        public Renderer Renderer;
		/// <summary>
		/// Index into the renderer's materials, used both by GetSharedMaterial and as the
		/// per-material slot of the property block.
		/// </summary>
		public int MaterialIndex = 0;

        [Header("Default Texture Colors")]
        [Tooltip("Use this to specify default color for a specific shader Texture property")]
        public Color DefaultTextureColor = Color.black;
		[Serializable]
		public struct PropertyDefaultColor
		{
			public string ShaderPropertyName;
			public Color ShaderDefaultColor;
		}
		public PropertyDefaultColor[] DefaultTextureColors;

		/// <summary>
		/// Pending changes in first-scheduled order, one entry per property name; null until the
		/// first change is scheduled.
		/// </summary>
		protected List<MaterialProperty<Color>> cachedColors; 
		protected List<MaterialProperty<Texture>> cachedTextures;
		protected MaterialPropertyBlock propertyBlock;

		public class MaterialProperty<T>
        {
            public string PropertyName;
			public T Value;

            public MaterialProperty(string propertyName, T value)
            {
                PropertyName = propertyName;
				Value = value;
            }
        }

		/// <summary>
		/// We use one global cache for all instances since textures are shared anyway.
		/// </summary>
		/// <param name="defaultTextureColor"></param>
		/// <returns></returns>
		protected static Texture2D getDefaultTexture(Vector4 defaultTextureColor)
		{
			// Created lazily and shared by every instance; nothing in this class removes entries,
			// so each distinct color keeps its texture alive.
			if(defaultTextureCache == null)
				defaultTextureCache = new Dictionary<Vector4, Texture2D>();

			if(defaultTextureCache.ContainsKey(defaultTextureColor))
			{
				return defaultTextureCache[defaultTextureColor];
			}

            // Builds a 4x4 texture pixel by pixel, with the Vector4 key converted back to a Color
            // for SetPixel; the Apply call below uploads the pixels, and without it the texture
            // would not show the color.
            Texture2D tex = new Texture2D(4, 4);

            for (int x = 0; x < tex.width; x++)
			{
                for (int y = 0; y < tex.height; y++)
				{
					tex.SetPixel(x, y, defaultTextureColor);
				}
			}
			tex.Apply();

			defaultTextureCache.Add(defaultTextureColor, tex);

			return tex;
		}

		/// <summary>
		/// Linear search for the first entry whose name matches exactly; with no table or no match,
		/// the single DefaultTextureColor is used. Example: with only an _EmissionMap entry, a
		/// lookup of _MainTex returns DefaultTextureColor, which is black unless changed.
		/// </summary>
		public Color GetDefaultTextureColor(string propertyName)
		{
			if(DefaultTextureColors == null)
				return DefaultTextureColor;

			foreach(var entry in DefaultTextureColors)
			{
				if(entry.ShaderPropertyName == propertyName)
					return entry.ShaderDefaultColor;
			}

			return DefaultTextureColor;
        }

		/// <summary>
		/// Apply does not empty the lists, so this stays true after Apply until ClearScheduled or
		/// Flush runs.
		/// </summary>
		public bool HasScheduledChanges()
		{
			return cachedColors != null && cachedColors.Count > 0 ||
				cachedTextures != null && cachedTextures.Count > 0;
		}

		/// <summary>
		/// Throws if Renderer is null or MaterialIndex is outside sharedMaterials.
		/// </summary>
		public Material GetSharedMaterial()
		{
			return Renderer.sharedMaterials[MaterialIndex];
		}

		#region Scheduling

		public void ScheduleColorChange(string colorPropertyName, Color color)
		{
			if(cachedColors == null)
			{
				cachedColors = new List<MaterialProperty<Color>>();
			}

			addOrUpdateScheduled(cachedColors, colorPropertyName, color);
		}

		/// <summary>
		/// A null texture is allowed here; Apply substitutes the default solid texture for that
		/// property.
		/// </summary>
		public void ScheduleTextureChange(string colorPropertyName, Texture texture)
		{
			if(cachedTextures == null)
			{
				cachedTextures = new List<MaterialProperty<Texture>>();
			}

			addOrUpdateScheduled(cachedTextures, colorPropertyName, texture);
		}

		/// <summary>
		/// Scheduling a property again overwrites its value instead of adding a second entry.
		/// Example: scheduling _Color red and then blue leaves one _Color entry holding blue.
		/// </summary>
		protected void addOrUpdateScheduled<T>(IList<MaterialProperty<T>> source, string propertyName, T propertyValue)
		{
			int foundAtIndex = -1;
			for(int i=0; i<source.Count; i++)
			{
				if(source[i].PropertyName == propertyName)
				{
					foundAtIndex = i;
					break;
				}
			}

			if(foundAtIndex < 0)
			{
				source.Add(new MaterialProperty<T>(propertyName, propertyValue));
				return;
			}
			else
			{
				source[foundAtIndex].Value = propertyValue;
				return;
			}
		}
        #endregion

        #region Apply

        /// <summary>
        /// After this, the overrides remain on the renderer and only the pending lists are emptied.
        /// </summary>
        public void Flush()
        {
            Apply();
            ClearScheduled();
        }

        public void Apply()
        {
            if (propertyBlock == null)
                propertyBlock = new MaterialPropertyBlock();

            if (Renderer == null)
                throw new Exception("Renderer is null.");

            // Starting from the renderer's existing block for this slot keeps overrides that were
            // set earlier and not rescheduled.
            Renderer.GetPropertyBlock(propertyBlock, MaterialIndex);

            if (cachedColors != null)
            {
                foreach (var property in cachedColors)
                {
                    propertyBlock.SetColor(property.PropertyName, property.Value);
                }
            }

            if (cachedTextures != null)
            {
                foreach (var property in cachedTextures)
                {
                    if (property.Value != null)
                    {
                        propertyBlock.SetTexture(property.PropertyName, property.Value);
                    }
                    else
                    {
						// A null texture gets the cached solid texture in that property's default
						// color.
						Texture2D tex = getDefaultTexture(GetDefaultTextureColor(property.PropertyName));
						propertyBlock.SetTexture(property.PropertyName, tex);
					}
                }
            }

            // Nothing reaches the renderer before this call; calling Apply again writes the same
            // pending values once more.
            Renderer.SetPropertyBlock(propertyBlock, MaterialIndex);
        }

        /// <summary>
        /// Empties the pending lists without changing what the renderer already shows.
        /// </summary>
        public void ClearScheduled()
        {
            if (cachedColors != null)
            {
                cachedColors.Clear();
            }

            if (cachedTextures != null)
            {
                cachedTextures.Clear();
            }
        }

        public void ResetProperties()
        {
            if (Renderer == null)
                throw new Exception("Renderer is null.");

            // A fresh empty block removes every override on this slot, so the shared material's
            // values show again; the pending lists are kept, so a later Apply sets them again.
            propertyBlock = new MaterialPropertyBlock();
            Renderer.SetPropertyBlock(propertyBlock, MaterialIndex);

        }

        #endregion
    }
}
