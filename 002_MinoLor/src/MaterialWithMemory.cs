using System;
using UnityEngine;

namespace MinoLor
{
	[Serializable]
	public class MaterialWithMemory
	{
		/// <summary>
		/// The copy of the material before it was changed.
		/// </summary>
		[NonSerialized]
		public Material Memory;

		/// <summary>
		/// The material which is currenty in use.
		/// </summary>
		public Material Material;

		/// <summary>
		/// Snapshots the material right away, so Restore works without a separate Memorize call.
		/// </summary>
		public MaterialWithMemory(Material material)
		{
			Material = material;
			Memorize();
		}

		/// <summary>
		/// Apply the remembered material to the one you are currently using.
		/// You can use this to replay an animation.
		/// </summary>
		/// <returns>true is the remembered material was applied successfuly</returns>
		public bool Restore()
		{
			return ApplyTo(Material);
		}

		/// <summary>
		/// Apply the remembered material to the given material.
		/// Changes the material parameters and does NOT create a new one.
		/// </summary>
		/// <param name="target"></param>
		/// <returns>true is the remembered material was applied successfuly</returns>
		public bool ApplyTo(Material target)
		{
			if(Memory != null && target != null)
			{
				// Copies values into the existing target, so every renderer sharing that material
				// sees the change.
				target.CopyPropertiesFromMaterial(Memory);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Remember how the nodes current material looks.
		/// </summary>
		/// <returns>true is the material was remembered successfuly</returns>
		public bool Memorize()
		{
			if (Material != null)
			{
				// Copying the material means later edits to Material do not reach Memory.
				if (Memory != null)
					UnityEngine.Object.Destroy(Memory);
				Memory = new Material(Material);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// After Clear, Restore and Memorize both return false until Material is set again.
		/// </summary>
		public void Clear()
		{
			if (Memory != null)
				UnityEngine.Object.Destroy(Memory);
			Memory = null;
			Material = null;
		}
	}
}
