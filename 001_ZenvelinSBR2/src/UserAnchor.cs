/*
 * Holds a user's id and key pair and keeps it as JSON in two stores: a file under Unity's
 * persistent data path and a PlayerPrefs entry keyed by the file name. Saving and deleting write
 * to both stores but return only the disk result, while loading tries the file first and falls
 * back to prefs. Each storage helper catches every exception and returns false instead. ToString
 * and FromString convert to and from the comma-separated text form used when a user enters a code.
 */
using System.IO;
using UnityEngine;

namespace Zenvelin.SBR2
{
	[CreateAssetMenu(fileName = "DEBUG-UserAnchor", menuName = "ScriptableObjects/DEBUG-UserAnchor", order = 2)]
	public class UserAnchor : ScriptableObject
	{
		public string UniqueId;
		public string PlayerKey;

		public const string FILENAME = "anchor.json";

		public override string ToString()
		{
			return UniqueId + "," + PlayerKey;
		}

		/// <summary>
		/// For " abc , xyz " the text is trimmed and split into "abc" and "xyz", both fields are
		/// set and true is returned. "abc,xyz,1" or "abc," leave the fields unchanged and return
		/// false.
		/// </summary>
		public bool FromString(string anchorString)
		{
			if (string.IsNullOrEmpty(anchorString))
				return false;

			var split = anchorString.Trim().Split(',');
			if(split.Length == 2 && split[0].Trim().Length > 0 && split[1].Trim().Length > 0)
			{
				UniqueId = split[0].Trim();
				PlayerKey = split[1].Trim();
				return true;
			}

			return false;
		}

		public void Reset(bool delete)
		{
			this.UniqueId = null;
			this.PlayerKey = null;
			if(delete)
				DeleteFromDiskAndPrefs();
		}

		/// <summary>
		/// Whitespace-only values count as valid here, since only null and empty are rejected.
		/// </summary>
		public bool IsValid()
		{
			return !string.IsNullOrEmpty(this.UniqueId) && !string.IsNullOrEmpty(this.PlayerKey);
		}

		/// <summary>
		/// The filepath where the anchor is written to on the device.
		/// </summary>
		public static string GetPersistentFilePath()
		{
			return Application.persistentDataPath + "/" + UserAnchor.FILENAME;
		}

		/// <summary>
		/// The prefs result is ignored, so true means only that the file was written.
		/// </summary>
		public bool SaveToDiskAndPrefs()
		{
			bool state = saveToDisk();
			saveToPrefs();
			return state;
		}

		/// <summary>
		/// A present file wins even when prefs hold other values.
		/// </summary>
		public bool LoadFromDiskOrPrefs()
		{
			// Try to load from disk.
			bool state = loadFromDisk();

			if(!state)
				state = loadFromPrefs();

			return state;
		}

		public bool DeleteFromDiskAndPrefs()
		{
			bool state = deleteFromDisk();
			deleteFromPrefs();
			return state;
		}

		protected bool saveToPrefs()
		{
			try
			{
				if (!string.IsNullOrEmpty(UserAnchor.FILENAME))
				{
					var json = JsonUtility.ToJson(this);
					PlayerPrefs.SetString(UserAnchor.FILENAME, json);
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		protected bool loadFromPrefs()
		{
			try
			{
				if (!string.IsNullOrEmpty(UserAnchor.FILENAME)
				 && PlayerPrefs.HasKey(UserAnchor.FILENAME))
				{
					string json = PlayerPrefs.GetString(UserAnchor.FILENAME);
					// FromJsonOverwrite only writes fields present in the JSON, so missing ones
					// keep their current values.
					JsonUtility.FromJsonOverwrite(json, this);
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		protected bool deleteFromPrefs()
		{
			try
			{
				if (!string.IsNullOrEmpty(UserAnchor.FILENAME))
				{
					PlayerPrefs.DeleteKey(UserAnchor.FILENAME);
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		protected bool saveToDisk()
		{
			try
			{
				if (!string.IsNullOrEmpty(UserAnchor.FILENAME))
				{
					string path = UserAnchor.GetPersistentFilePath();
					var json = JsonUtility.ToJson(this);
					File.WriteAllText(path, json);
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		protected bool loadFromDisk()
		{
			try
			{
				if(!string.IsNullOrEmpty(UserAnchor.FILENAME))
				{
					string path = UserAnchor.GetPersistentFilePath();
					if (File.Exists(path))
					{
						string json = File.ReadAllText(path);
						JsonUtility.FromJsonOverwrite(json, this);
						return true;
					}
				}

				return false;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		protected bool deleteFromDisk()
		{
			try
			{
				if (!string.IsNullOrEmpty(UserAnchor.FILENAME))
				{
					string path = UserAnchor.GetPersistentFilePath();
					// A missing file still counts as success.
					if (File.Exists(path))
						File.Delete(path);
					return true;
				}
				else
				{
					return false;
				}
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Each load overwrites the fields, and a failed load leaves them as they were, so a line
		/// can repeat the previous store's values. The last call restores the normal
		/// disk-then-prefs result.
		/// </summary>
		public string ToStringDebug()
		{
			string res = "";

			loadFromDisk();
			res += "disk: "+this.UniqueId+","+this.PlayerKey;

			loadFromPrefs();
			res += "\nprefs: "+this.UniqueId+","+this.PlayerKey;

			LoadFromDiskOrPrefs();

			return res;
		}
	}
}
