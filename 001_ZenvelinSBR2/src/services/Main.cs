using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using Zenvelin.SBR2.server;

namespace Zenvelin.SBR2
{
	/// <summary>
	/// The game's start, on the scene's main object: Awake creates the providers of the anchor and the save
	/// game, the sound player and the purchasing, and the code reaches them through Main.Instance.
	/// </summary>
	public class Main : MonoBehaviour
	{
		public const string SaveGameFileName = "savegame.json";

		public static Main Instance { get; private set; }

		public UserAnchorProvider UserAnchorProvider { get; private set; }
		public SaveGameProvider SaveGameProvider { get; private set; }
		public SoundPlayer SoundPlayer { get; private set; }
		public PurchasingForUnity Purchasing { get; private set; }

		/// <summary>What the save game uploads tried and how they ended, oldest first.</summary>
		public readonly StringBuilder SaveGameUploadLog = new StringBuilder();

		void Awake()
		{
			Instance = this;
			UserAnchorProvider = ScriptableObject.CreateInstance<UserAnchorProvider>();
			SaveGameProvider = ScriptableObject.CreateInstance<SaveGameProvider>();
			SaveGameProvider.FileName = SaveGameFileName;
			// The provider's inspector reference to the anchor provider, set as the engine sets serialized fields.
			typeof(SaveGameProvider).GetField("UserAnchorProvider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(SaveGameProvider, UserAnchorProvider);
			SoundPlayer = gameObject.AddComponent<SoundPlayer>();
			Purchasing = new PurchasingForUnity();
		}

		void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}

		public void AddToSaveGameUploadLog(string text)
		{
			SaveGameUploadLog.Append(text);
		}

		public void OnSaveGameUploadComplete(Request request)
		{
			if (request.IsSuccess())
				AddToSaveGameUploadLog("Upload complete.\n");
			else
				AddToSaveGameUploadLog("Upload failed: " + request.Response?.Error + " " + request.Response?.ErrorMessage + "\n");
		}

		/// <summary>Shows the player's account code, which moves the save game to another device.</summary>
		public void ShowAccountDialog()
		{
			var anchor = UserAnchorProvider.UserAnchor;
			_ = DialogAlert.Spawn(CancellationToken.None, anchor.IsValid() ? Localize.Term("AccountCode", anchor.ToString()) : Localize.Term("AccountMissing"));
		}
	}
}
