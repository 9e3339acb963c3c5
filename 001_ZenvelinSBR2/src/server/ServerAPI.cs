/*
 * Unity component that lets game code reach the server. It is found by the "server" tag and cached
 * in a static field, and it creates its Server lazily through SetupServer. SetupServer also copies
 * Config.OfflineMode into the static OfflineMode flag and resets IsOnline. This means OfflineMode
 * holds the configured value only after the Server has been created, which the Instance accessor
 * forces. Each endpoint wrapper passes itself as the coroutine host and turns the two-argument
 * server callback into an Action<Request>. UpdateIsOnline is the only method that checks
 * OfflineMode and changes IsOnline.
 */
using Zenvelin.SBR2.server;
using System;
using System.Text;
using UnityEngine;

namespace Zenvelin.SBR2.server
{
    public class ServerAPI : MonoBehaviour
    {
        /// <summary>
        /// Per-component Server, created on first use by the Server property and reused by every
        /// call afterwards.
        /// </summary>
        protected Server server;
        /// <summary>
        /// Static, so every caller shares one component once it has been found by tag.
        /// </summary>
        protected static ServerAPI instance;

        /// <summary>
        /// Static and false after setup. Only UpdateIsOnline changes it, and only when its ping
        /// completes or when offline mode applies.
        /// </summary>
        public static bool IsOnline = false;
        /// <summary>
        /// Copied from Config in SetupServer. Instance and UpdateIsOnline read it.
        /// </summary>
        public static bool OfflineMode = false;

        protected Server Server
        {
            get
            {
                if (server == null)
                {
                    server = SetupServer();
                }
                return server;
            }
        }

        /// <summary>
        /// Finds the tagged component on the first access and returns the cached one afterwards.
        /// </summary>
        public static ServerAPI Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = MinoLor.Utils.FindObjectWithTag<ServerAPI>("server");
                }
                // Reading instance.Server runs SetupServer on first access, which sets OfflineMode
                // from Config, so this check sees the configured value. The warning is logged
                // again on every access while offline mode is on.
                if (instance.Server != null && OfflineMode)
                {
                    UnityEngine.Debug.LogWarning("Server Api is in OFFLINE MODE.");
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns a new Server without storing it in the field, but still resets both static
        /// flags. Calling it directly therefore sets IsOnline back to false.
        /// </summary>
        public Server SetupServer()
        {
            var server = new Server()
            {
                ApiKey = "YOUR_API_KEY",
                Url = "https://airborne.example/api/",
            };

            OfflineMode = Config.OfflineMode;
            IsOnline = false;
            return server;
        }

        public Request UpdateIsOnline(System.Action<bool> onComplete = null, int timeoutInSec = 5)
        {
            // In offline mode nothing is sent. The returned ping request is already Finished, and
            // onComplete gets false at once.
            if (OfflineMode)
            {
                IsOnline = false;
                onComplete?.Invoke(IsOnline);
                return new PingRequest(null, null, null, Config.GetGameVersion()) { Finished = true };
            }

            // IsOnline changes only when the ping callback runs; until then it keeps its earlier
            // value. The default timeout here is 5 seconds, against 10 for Ping.
            return Server.Ping(this, timeoutInSec, (request, response) =>
            {
                IsOnline = request.IsSuccess();
                if (onComplete != null)
                    onComplete.Invoke(IsOnline);
            });
        }

        /// <summary>
        /// A plain ping that reports the request but leaves IsOnline unchanged.
        /// </summary>
        public Request Ping(System.Action<Request> onComplete = null, int timeoutInSec = 10)
        {
            return Server.Ping(this, timeoutInSec, (req, res) => onComplete?.Invoke(req));
        }

        /// <param name="name">can be null for default name to be returned</param>
        /// <param name="uniqueId">can be null for on to be created server side</param>
        public Request PlayerNew(string name, string uniqueId, string playerKey, System.Action<Request> onComplete = null)
        {
            // Like the wrappers below, this drops the response argument. Callers read the result
            // from the Request passed to onComplete, for example its Response. The call is sent
            // even when OfflineMode is set.
            return Server.PlayerNew(this, name, uniqueId, playerKey, (req, res) => onComplete?.Invoke(req));
        }

        public Request PlayerNameGet(string uniqueId, string playerKey = null, System.Action<Request> onComplete = null)
        {
            return Server.PlayerNameGet(this, uniqueId, playerKey, (req, res) => onComplete?.Invoke(req));
        }

        public Request PlayerNameSet(string uniqueId, string playerKey, string name, System.Action<Request> onComplete = null)
        {
            return Server.PlayerNameSet(this, uniqueId, playerKey, name, (req, res) => onComplete?.Invoke(req));
        }

        public Request PlayerBackupEmail(string uniqueId, string playerKey, string email, string language, System.Action<Request> onComplete = null)
        {
            return Server.PlayerBackupEmail(this, uniqueId, playerKey, email, language, (req, res) => onComplete?.Invoke(req));
        }

        public Request PlayerMessages(string uniqueId, string playerKey, System.Action<Request> onComplete = null)
        {
            return Server.PlayerMessages(this, uniqueId, playerKey, (req, res) => onComplete?.Invoke(req));
        }

        public Request PlayerMessageConsume(string uniqueId, string playerKey, string messageUniqueId, System.Action<Request> onComplete = null)
        {
            return Server.PlayerMessageConsume(this, uniqueId, playerKey, messageUniqueId, (req, res) => onComplete?.Invoke(req));
        }

        public Request SaveGameGet(string uniqueId, string playerKey, System.Action<Request> onComplete = null)
        {
            return Server.SaveGameGet(this, uniqueId, playerKey, (req, res) => onComplete?.Invoke(req));
        }

        public Request SaveGameSet(string uniqueId, string playerKey, bool ignoreIncrement, SaveGame saveGame, System.Action<Request> onComplete = null)
        {
            // If serialization throws, onComplete receives the already finished request before
            // this method returns.
            return Server.SaveGameSet(this, uniqueId, playerKey, ignoreIncrement, saveGame, (req, res) => onComplete?.Invoke(req));
        }

        public Request RecordingSet(string uniqueId, string playerKey, string eventCohortUniqueId, Recording recording, System.Action<Request> onComplete = null)
        {
            // Forwards to PlayerRecordingSet, so a client-side serialization failure reaches
            // onComplete at once with the "playerRecordingNewFailed" response.
            return Server.PlayerRecordingSet(this, uniqueId, playerKey, eventCohortUniqueId, recording, (req, res) => onComplete?.Invoke(req));
        }

        public Request RecordingGet(string uniqueId, string label, Recording.RecordingType type, string eventCohortUniqueId, System.Action<Request> onComplete = null)
        {
            return Server.PlayerRecordingGet(this, uniqueId, label, type, eventCohortUniqueId, (req, res) => onComplete?.Invoke(req));
        }

        public Request RecordingHeaders(string uniqueId, System.Action<Request> onComplete = null)
        {
            // Passes null for both label and type, so neither filter is added and only uniqueId is
            // sent.
            return Server.PlayerRecordingHeaders(this, uniqueId, null, null, (req, res) => onComplete?.Invoke(req));
        }

        public Request RecordingsDifficulty(string label, Recording.RecordingType type, float difficulty, bool headersOnly, System.Action<Request> onComplete = null)
        {
            return Server.RecordingsDifficulty(this, label, type, difficulty, headersOnly, (req, res) => onComplete?.Invoke(req));
        }

        public Request RecordingsValue(string label, Recording.RecordingType type, int value, bool headersOnly, System.Action<Request> onComplete = null)
        {
            return Server.RecordingsValue(this, label, type, value, headersOnly, (req, res) => onComplete?.Invoke(req));
        }

        /// <summary>
        /// Device model and operating system come from SystemInfo. The save game field is the empty
        /// JSON object "{}" in Base64, and the game version is the fixed string "0.1".
        /// </summary>
        public Request SendSupportRequest(string email, string text, System.Action<Request> onComplete = null)
        {
            var deviceModel = UnityEngine.SystemInfo.deviceModel;
            var saveGame = Convert.ToBase64String(Encoding.UTF8.GetBytes("{}"));
            var gameVersion = "0.1";
            var osVersion = UnityEngine.SystemInfo.operatingSystem;
            return Server.SupportRequestNew(this, email, text, deviceModel, saveGame, gameVersion, osVersion, (req, res) => onComplete?.Invoke(req));
        }

        public Request NewsletterNew(string email, string source, System.Action<Request> onComplete = null)
        {
            return Server.NewsletterNew(this, email, source, (req, res) => onComplete?.Invoke(req));
        }

        public Request Events(System.Action<Request> onComplete = null)
        {
            return Server.Events(this, (req, res) => onComplete?.Invoke(req));
        }

        public Request EventJoin(string eventUniqueId, string uniqueId, string playerKey, System.Action<Request> onComplete = null)
        {
            return Server.EventJoin(this, eventUniqueId, uniqueId, playerKey, (req, res) => onComplete?.Invoke(req));
        }

        public Request EventPlayerCohortId(string eventUniqueId, string uniqueId, string playerKey, System.Action<Request> onComplete = null)
        {
            return Server.EventPlayerCohortId(this, eventUniqueId, uniqueId, playerKey, (req, res) => onComplete?.Invoke(req));
        }

        public Request EventPlayerCohorts(string uniqueId, string playerKey, System.Action<Request> onComplete = null)
        {
            return Server.EventPlayerCohorts(this, uniqueId, playerKey, (req, res) => onComplete?.Invoke(req));
        }

        public Request EventCohort(string eventUniqueId, string eventCohortUniqueId, System.Action<Request> onComplete = null)
        {
            return Server.EventCohort(this, eventUniqueId, eventCohortUniqueId, (req, res) => onComplete?.Invoke(req));
        }

        public Request EventParticipationDataGet(string eventUniqueId, string playerUniqueId, System.Action<Request> onComplete = null)
        {
            return Server.EventParticipationDataGet(this, eventUniqueId, playerUniqueId, (req, res) => onComplete?.Invoke(req));
        }

        public Request EventParticipationDataSet(string eventUniqueId, string playerUniqueId, string playerKey, int value, int dataType, object data, System.Action<Request> onComplete = null)
        {
            // data is forwarded unchanged; Server.EventParticipationDataSet adds it as a plain
            // object.
            return Server.EventParticipationDataSet(this, eventUniqueId, playerUniqueId, playerKey, value, dataType, data, (req, res) => onComplete?.Invoke(req));
        }
    }
}
