using UnityEngine;

namespace Zenvelin.SBR2
{
	/// <summary>
	/// Holds an anchor either as asset or from disk depending on the flag "LoadFromDisk".
	/// </summary>
	[CreateAssetMenu(fileName = "UserAnchorProvider", menuName = "ScriptableObjects/UserAnchorProvider", order = 1)]
	public class UserAnchorProvider : ScriptableObject
	{
		protected UserAnchor _loadedAnchor;

		[Tooltip("EDITOR ONLY: Always TRUE if not in editor. Check to load the file 'FileName' from disk instead of using the anchor Asset referenced in 'AnchorAsset'.")]
		[SerializeField]
		protected bool editorLoadFromDisk = true;
		/// <summary>
		/// Always true outside the editor; in the editor editorLoadFromDisk decides.
		/// </summary>
		public bool LoadFromDisk { get { return !Application.isEditor || editorLoadFromDisk; } }

		[SerializeField]
		protected UserAnchor UserAnchorAsset = null;

		public UserAnchor UserAnchor
		{
			get
			{
				if (LoadFromDisk)
				{
					// Created and loaded once; later calls return the same instance, whose fields
					// callers such as TryToChangeUserAnchorAndDownload modify directly.
					if (_loadedAnchor == null)
					{
						_loadedAnchor = CreateInstance<UserAnchor>();
						_loadedAnchor.LoadFromDiskOrPrefs();
					}
					return _loadedAnchor;
				}
				else
				{
					return UserAnchorAsset;
				}
			}
		}

		/// <summary>
		/// Saves to both disk and prefs; returns only whether the disk write succeeded.
		/// </summary>
		public bool Persist()
		{
			if(LoadFromDisk)
				return UserAnchor.SaveToDiskAndPrefs();

			return true;
		}

		/// <summary>
		/// Deletes the values in the anchor.
		/// </summary>
		/// <param name="delete">If true then the stored anchor is deleted from disk and prefs too.</param>
		public void ResetAnchor(bool delete)
		{
			// Resets both the asset and the loaded anchor, so whichever one the getter returns
			// ends up cleared.
			if (UserAnchorAsset != null)
			{
				UserAnchorAsset.Reset(delete);
			}

			if (_loadedAnchor != null)
			{
				_loadedAnchor.Reset(delete);
			}
		}
	}
}
