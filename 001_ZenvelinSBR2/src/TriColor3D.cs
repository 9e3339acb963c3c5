/*
 * Drives a renderer's four-color and pattern-mask shader properties through a
 * MaterialPropertyBlockSetter, scheduling each change and then applying it. Colors and patterns
 * set before Awake are stored in a cache object and replayed once Awake runs, so callers can
 * configure the component right after instantiation. DefaultVisuals holds the fallback look:
 * ResetColors and ResetPattern reapply it, OnDisable restores its colors, and
 * SetDefaultsFromItemVisuals fills it from item data.
 */
using UnityEngine;
using MinoLor;

namespace Zenvelin.SBR2
{
	public class TriColor3D : MonoBehaviour
	{
		[System.Serializable]
		public class VisualsObj
		{
			public Color Color0 = Color.white;
			public Color Color1 = Color.white;
			public Color Color2 = Color.white;
			public Color Color3 = Color.white;

			public bool HasColor;

			[UnityEngine.Serialization.FormerlySerializedAs("HelmetPatternTexture")]
			public Texture PatternTexture;

			public bool HasPattern => PatternTexture != null;
		}

		public MaterialPropertyBlockSetter PropertySetter;

		public VisualsObj DefaultVisuals = new VisualsObj();

		protected MaterialPropertyBlock MaterialPropertyBlock;

		protected bool awoken;

		/// <summary>
		/// Null until a setter runs before Awake; later calls overwrite the same fields, so only
		/// the last values are replayed.
		/// </summary>
		protected VisualsObj preAwakeVisuals;

		/// <summary>
		/// This is called by Unity.
		/// </summary>
		public void Awake()
		{
			MaterialPropertyBlock = new MaterialPropertyBlock();

			awoken = true;

			// Replayed after awoken is set, otherwise SetColors and SetPatternTexture would just
			// store the values back into the cache.
			if (preAwakeVisuals != null)
			{
				if (preAwakeVisuals.HasColor)
				{
					SetColors(preAwakeVisuals.Color0, preAwakeVisuals.Color1, preAwakeVisuals.Color2, preAwakeVisuals.Color3);
				}

				if (preAwakeVisuals.HasPattern)
				{
					SetPatternTexture(preAwakeVisuals.PatternTexture);
				}

				preAwakeVisuals = null;
			}
		}

		/// <summary>
		/// This is called by Unity.
		/// </summary>
		public void OnDisable()
		{
			// Only colors are reset here; the pattern texture stays as it was.
			ResetColors();
		}

		public void SetTintColor(Color newTintColor)
		{
			PropertySetter.ScheduleColorChange("_BaseColor", newTintColor);
			PropertySetter.Apply();
		}

		public void SetColors(Color newColor0, Color newColor1, Color newColor2, Color newColor3)
		{
			if (!awoken)
			{
				if (preAwakeVisuals == null)
					preAwakeVisuals = new VisualsObj();
				// HasColor records that colors were given, since the default white values alone
				// can't show it.
				preAwakeVisuals.HasColor = true;
				preAwakeVisuals.Color0 = newColor0;
				preAwakeVisuals.Color1 = newColor1;
				preAwakeVisuals.Color2 = newColor2;
				preAwakeVisuals.Color3 = newColor3;
				return;
			}

			PropertySetter.ScheduleColorChange("_BackgroundColor", newColor0);
			PropertySetter.ScheduleColorChange("_ColorBottom", newColor1);
			PropertySetter.ScheduleColorChange("_ColorMiddle", newColor2);
			PropertySetter.ScheduleColorChange("_ColorTop", newColor3);
			PropertySetter.Apply();
		}

		public void SetColor(int index, Color newColor)
		{
			if (index == 0)
			{
				PropertySetter.ScheduleColorChange("_BackgroundColor", newColor);
			}
			if (index == 1)
			{
				PropertySetter.ScheduleColorChange("_ColorBottom", newColor);
			}
			if (index == 2)
			{
				PropertySetter.ScheduleColorChange("_ColorMiddle", newColor);
			}
			// Any index of 3 or more targets _ColorTop; a negative index schedules nothing, but
			// Apply still runs.
			if (index >= 3)
			{
				PropertySetter.ScheduleColorChange("_ColorTop", newColor);
			}

			PropertySetter.Apply();
		}

		[EasyButtons.Button]
		public void ResetColors()
		{
			SetColors(DefaultVisuals.Color0, DefaultVisuals.Color1, DefaultVisuals.Color2, DefaultVisuals.Color3);
		}

		[EasyButtons.Button]
		public void applyCache()
		{
			if (preAwakeVisuals != null)
			{
				if (preAwakeVisuals.HasColor)
				{
					SetColors(preAwakeVisuals.Color0, preAwakeVisuals.Color1, preAwakeVisuals.Color2, preAwakeVisuals.Color3);
				}

				if (preAwakeVisuals.HasPattern)
				{
					SetPatternTexture(preAwakeVisuals.PatternTexture);
				}

				preAwakeVisuals = null;
			}
		}

		public void SetPatternTexture(Texture newTexture)
		{
			if (!awoken)
			{
				if (preAwakeVisuals == null)
					preAwakeVisuals = new VisualsObj();
				// A null texture leaves HasPattern false, so Awake won't replay it.
				preAwakeVisuals.PatternTexture = newTexture;
				return;
			}

			PropertySetter.ScheduleTextureChange("_ColorMask", newTexture);
			PropertySetter.Apply();
		}

		public void ResetPattern()
		{
			SetPatternTexture(DefaultVisuals.PatternTexture);
		}

		/// <summary>
		/// Only changes DefaultVisuals; nothing is applied until ResetColors, ResetPattern or
		/// OnDisable runs.
		/// </summary>
		public void SetDefaultsFromItemVisuals(ItemVisualData itemVisuals)
		{
			if (itemVisuals == null)
				return;

			// Slots 0 to 3 map to Color0 to Color3, with the existing default passed along.
			DefaultVisuals.Color0 = itemVisuals.GetColor(0, DefaultVisuals.Color0);
			DefaultVisuals.Color1 = itemVisuals.GetColor(1, DefaultVisuals.Color1);
			DefaultVisuals.Color2 = itemVisuals.GetColor(2, DefaultVisuals.Color2);
			DefaultVisuals.Color3 = itemVisuals.GetColor(3, DefaultVisuals.Color3);

			if (itemVisuals.HasPattern())
			{
				DefaultVisuals.PatternTexture = MechanicVisuals.GetItemPatternTexture(Mechanic.DecoGliderPaint, itemVisuals.GetPattern());
			}
			else
			{
				// Without an item pattern the default is cleared, so ResetPattern then sets a null
				// mask.
				DefaultVisuals.PatternTexture = null;
			}
		}
	}
}
