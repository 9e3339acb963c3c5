using UnityEngine;
using System.Threading.Tasks;
using Zenvelin.SBR2.server;
using System.Threading;
using System;

namespace Zenvelin.SBR2
{
	/// <summary>
	/// Holds a save game either as asset or from disk depending on the flag "LoadFromDisk".
	/// </summary>
	[CreateAssetMenu(fileName = "SaveGameProvider", menuName = "ScriptableObjects/SaveGameProvider", order = 1)]
	public class SaveGameProvider : ScriptableObject
	{
		public string FileName;

		/// <summary>
		/// Hide this in the inspector, it can be used as asset only anyway. If not loading from disk.
		/// </summary>
		[System.NonSerialized]
		protected SaveGame _loadedSaveGame;
		[System.NonSerialized]
		protected bool _initializedAsset = false;

		[Tooltip("EDITOR ONLY: Always TRUE if not in editor. Check to load the file 'FileName' from disk instead of using the savegame Asset referenced in 'SaveGameAsset'.")]
		[SerializeField]
		protected bool editorLoadFromDisk = true;
		/// <summary>
		/// Always true outside the editor; in the editor editorLoadFromDisk decides.
		/// </summary>
		public bool LoadFromDisk { get { return !Application.isEditor || editorLoadFromDisk; } }

		[SerializeField]
		protected SaveGame SaveGameAsset = null;
		/// <summary>
		/// Use this to edit the loaded save game scriptable object in the editor.
		/// </summary>
		/// <value>EDITOR ONLY!</value>
		public SaveGame _EditorSaveGameAsset { get { return SaveGameAsset; } set { SaveGameAsset = value; } }

		[SerializeField]
		protected UserAnchorProvider UserAnchorProvider = null;

		public SaveGame SaveGame
		{
			get
			{
				if (LoadFromDisk)
				{
					// Lazily creates and loads the save once; after that the cached instance is
					// reused until CreateNew or Delete replaces or clears it.
					if (_loadedSaveGame == null)
					{
						_loadedSaveGame = CreateInstance<SaveGame>();
						_loadedSaveGame.Load(FileName);
					}
					return _loadedSaveGame;
				}
				else
				{
					if (!_initializedAsset)
					{
						SaveGameAsset.Init();
						_initializedAsset = true;
					}
					return SaveGameAsset;
				}
			}
		}

		/// <summary>
		/// Creates a new save game file. Only works if loading from disk.
		/// </summary>
		public void CreateNew()
		{
			if (LoadFromDisk)
			{
				_loadedSaveGame = CreateInstance<SaveGame>();
				_loadedSaveGame.GameVersion = Config.GetGameVersion();
				_loadedSaveGame.FileName = FileName;
			}
		}

		public bool Persist()
		{
			return SaveGame.Save(loadFromDisk: LoadFromDisk);
		}

		/// <summary>
		/// Deletes the save from disk.
		/// </summary>
		public bool Delete()
		{
			if(LoadFromDisk)
			{
				bool state = SaveGame.DeleteFromDisk(FileName);
				_loadedSaveGame = null;
				return state;
			}

			// We never delete assets.
			return true;
		}

		/// <summary>
		/// Downloads the save game file from the server and loads it.
		/// </summary>
		/// <returns>The request object wildrom you can query the content via GetText()</returns>
		public async Task<SaveGameGetRequest> Download(CancellationToken ct)
		{
			SaveGameGetRequest request = new SaveGameGetRequest(null, null, null, Config.GetGameVersion());
			// An already cancelled token still returns a request object, marked RequestFailed, so
			// callers never get null.
			if (ct.IsCancellationRequested)
			{
				request.SetRequestError(RequestError.RequestFailed);
				return request;
			}

			// An invalid anchor throws instead of returning an error request;
			// TryToChangeUserAnchorAndDownload only calls this after IsValid succeeds.
			if (UserAnchorProvider.UserAnchor.IsValid())
			{
				// Increment was done at upload, so we need to do it here for the next upload.
				SaveGame.AddToIncrement(1);

				// get savegame from db
				UserAnchor anchor = UserAnchorProvider.UserAnchor;
				request = ServerAPI.Instance.SaveGameGet(anchor.UniqueId, anchor.PlayerKey) as SaveGameGetRequest;
				await request.WaitUntilFinishedOrCancelled(ct);

				// parse savegame data
				var savegameData = request.GetData<SaveGameGetData>();
				if (savegameData != null)
				{
					try
					{
						// decode
						string json = Request.Base64Decode(savegameData.data);

						// A decoded payload of 100 characters or fewer is treated as no savegame:
						// the local save stays untouched and the request is returned as is.
						if (json.Length > 100)
						{
							// Reset runs first so fields missing from the json end up at their
							// reset values rather than keeping the old local ones, since
							// FromJsonOverwrite only writes fields present in the json.
							SaveGame.Reset(true);
							// Overwrite the values of the scriptableObject with the json.
							JsonUtility.FromJsonOverwrite(json, SaveGame);
							return request;
						}
					}
					catch (Exception e)
					{
						// Note that we cannot check if savegameData.data holds a valid string.
						request.Response.Error = "decodingFailedOnClient";
						request.Response.ErrorMessage = "Savegame decode failure! Error: " + e.Message;
						Debug.LogError("Savegame decode failure! Error: " + e.Message);
					}
				}
			}
			else
			{
				throw new Exception("Tried to download savegame with invalid anchor!");
			}

			return request;
		}

		public async Task<Request> TryToChangeUserAnchorAndDownload(CancellationToken ct, string newAnchor, UserAnchorProvider userAnchorProvider)
		{
			// The old anchor is kept as its "id,key" string so FromString can restore it on any
			// failure path.
			string oldAnchor = userAnchorProvider.UserAnchor.ToString();

			// reset
			userAnchorProvider.UserAnchor.UniqueId = null;
			userAnchorProvider.UserAnchor.PlayerKey = null;

			try
			{
				userAnchorProvider.UserAnchor.FromString(newAnchor);

				if (userAnchorProvider.UserAnchor.IsValid())
				{
					// load savegame
					var savegameResponse = await this.Download(ct);
					if (!savegameResponse.IsSuccess())
					{
						// Revert
						userAnchorProvider.UserAnchor.FromString(oldAnchor);
					}

					// save anchor
					userAnchorProvider.Persist();
					return savegameResponse;
				}
				else
				{
					// Revert
					userAnchorProvider.UserAnchor.FromString(oldAnchor);
					// Returns a FakeRequest so callers get the same Request type for format errors
					// as for server results.
					return new FakeRequest("Invalid input", "The given code format is invalid.");
				}
			}
			catch(Exception e)
			{
				// Revert
				userAnchorProvider.UserAnchor.FromString(oldAnchor);
				return new FakeRequest("Exception", e.Message);
			}
		}

		/// <summary>
		/// Uploads the save game file to the server.
		/// </summary>
		/// <param name="ignoreIncrement">If true the current increment will not be increased.</param>
		public async Task<bool> Upload(CancellationToken ct, bool ignoreIncrement = false, string reason = null)
		{
			if(!string.IsNullOrEmpty(reason))
				Main.Instance.AddToSaveGameUploadLog("Attempting upload because: " + reason + "\n");
			else
				Main.Instance.AddToSaveGameUploadLog("Attempting upload without reason.\n");

			if (ct.IsCancellationRequested)
				return false;

			if (ServerAPI.OfflineMode)
				return false;

			if (UserAnchorProvider.UserAnchor.IsValid())
			{
				// upload savegame to db
				UserAnchor anchor = UserAnchorProvider.UserAnchor;
				Request request = ServerAPI.Instance.SaveGameSet(anchor.UniqueId, anchor.PlayerKey, ignoreIncrement, SaveGame, null);

				// Polls once per frame via Task.Yield; cancelling stops waiting but does not
				// cancel the server request already sent.
				while (!request.Finished)
				{
					if (ct.IsCancellationRequested)
						return false;

					await Task.Yield();
				}

				Main.Instance.OnSaveGameUploadComplete(request);

				return request.IsSuccess();
			}
			return false;
		}

		public void Upload(string reason)
		{
			// Forwards to the callback overload with ignoreIncrement false and no callback.
			Upload(false, null, reason);
		}

		/// <summary>
		/// Fire and forget: unlike the async overload it does not check a cancellation token, and
		/// in offline mode neither onComplete nor OnSaveGameUploadComplete is called.
		/// </summary>
		public void Upload(bool ignoreIncrement = false, System.Action<Request> onComplete = null, string reason = null)
		{
			if(!string.IsNullOrEmpty(reason))
				Main.Instance.AddToSaveGameUploadLog("Attempting upload because: " + reason + "\n");

			if (ServerAPI.OfflineMode)
				return;

			if (UserAnchorProvider.UserAnchor.IsValid())
			{
				// upload savegame to db
				UserAnchor anchor = UserAnchorProvider.UserAnchor;
				ServerAPI.Instance.SaveGameSet(anchor.UniqueId, anchor.PlayerKey, ignoreIncrement, SaveGame,
					req => { onComplete?.Invoke(req); Main.Instance.OnSaveGameUploadComplete(req); });
			}
			else
			{
				// Request is always invalid because we lack the anchor obviously.
				var req = new SaveGameSetRequest(null, null, null, Config.GetGameVersion());
				req.SetRequestError(RequestError.InvalidParameters);
				onComplete?.Invoke(req);
				Main.Instance.OnSaveGameUploadComplete(req);
			}
		}
	}
}
