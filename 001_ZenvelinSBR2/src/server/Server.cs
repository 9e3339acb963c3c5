/*
 * Builds one typed request per server endpoint, fills in its named parameters and starts it. Every
 * method creates the request from the shared Url, ApiKey, ApiVersion and Config.GetGameVersion(),
 * adds its parameters, calls Send with the caller's MonoBehaviour and callback, and returns the
 * request at once. The caller can keep that request and check it later, while results come through
 * the OnServerResponse callback. SaveGameSet and PlayerRecordingSet wrap serialization and sending
 * in a try block. On any exception they return a request that is already finished and carries a
 * client-built error response.
 */
using Zenvelin.SBR2.server.request;
using UnityEngine;

namespace Zenvelin.SBR2.server
{
    public class Server
    {
        /// <summary>
        /// This is the version of the API NOT the version of the Game (see Config.GetGameVersion() for that).
        /// 
        /// APIs from 1.0 to 1.9 are not compatible. Keep the number below the next mayor version to avoid blocking
        /// users with old versions.
        /// 
        /// Match this to the online API implementation.
        /// </summary>
        public const string ApiVersion = "1.*";

        /// <summary>
        /// Base address read by every method when it builds a request, so it must be set before the
        /// first call.
        /// </summary>
        public string Url;
        /// <summary>
        /// Key handed to every request constructor together with Url.
        /// </summary>
        public string ApiKey;

        /// <summary>
        /// Ping is the only method here that sets a timeout. It is assigned in the initializer so
        /// it is in place before Send starts the request.
        /// </summary>
        public Request Ping(MonoBehaviour monoForCoroutine, int timeoutInSec, OnServerResponse callback = null)
        {
            var request = new PingRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion())
            {
                Timeout = timeoutInSec
            };
            request.Send(monoForCoroutine, callback);
            return request;
        }

        /// <summary>
        /// All three values are optional and default to null, but each is still added. What a null
        /// value turns into is left to AddParameter.
        /// </summary>
        public Request PlayerNew(MonoBehaviour monoForCoroutine, string name = null, string uniqueId = null, string playerKey = null, OnServerResponse callback = null)
        {
            var request = new PlayerNewRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("name", name, true);
            request.AddParameter("uniqueId", uniqueId, true);
            request.AddParameter("playerKey", playerKey, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        /// <summary>
        /// Reads a player's name by uniqueId; playerKey is optional here, unlike in PlayerNameSet.
        /// </summary>
        public Request PlayerNameGet(MonoBehaviour monoForCoroutine, string uniqueId, string playerKey = null, OnServerResponse callback = null)
        {
            var request = new PlayerNameGetRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("uniqueId", uniqueId, true);
            request.AddParameter("playerKey", playerKey, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        public Request PlayerNameSet(MonoBehaviour monoForCoroutine, string uniqueId, string playerKey, string name, OnServerResponse callback = null)
        {
            var request = new PlayerNameSetRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("uniqueId", uniqueId, true);
            request.AddParameter("playerKey", playerKey, true);
            request.AddParameter("name", name, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        /// <summary>
        /// Sends the player's identity plus an email address and a language string, all as string
        /// parameters.
        /// </summary>
        public Request PlayerBackupEmail(MonoBehaviour monoForCoroutine, string uniqueId, string playerKey, string email, string language, OnServerResponse callback = null)
        {
            var request = new PlayerBackupEmailRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("uniqueId", uniqueId, true);
            request.AddParameter("playerKey", playerKey, true);
            request.AddParameter("email", email, true);
            request.AddParameter("language", language, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        public Request PlayerMessages(MonoBehaviour monoForCoroutine, string uniqueId, string playerKey, OnServerResponse callback = null)
        {
            var request = new PlayerMessagesRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("uniqueId", uniqueId, true);
            request.AddParameter("playerKey", playerKey, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        /// <summary>
        /// Identifies one message by messageUniqueId in addition to the player's uniqueId and
        /// playerKey.
        /// </summary>
        public Request PlayerMessageConsume(MonoBehaviour monoForCoroutine, string uniqueId, string playerKey, string messageUniqueId, OnServerResponse callback = null)
        {
            var request = new PlayerMessageConsumeRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("uniqueId", uniqueId, true);
            request.AddParameter("playerKey", playerKey, true);
            request.AddParameter("messageUniqueId", messageUniqueId, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        public Request SaveGameGet(MonoBehaviour monoForCoroutine, string uniqueId, string playerKey, OnServerResponse callback = null)
        {
            var request = new SaveGameGetRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("uniqueId", uniqueId, true);
            request.AddParameter("playerKey", playerKey, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        /// <summary>
        /// Uploads a save game together with its Increment counter and an ignoreIncrement switch.
        /// Any exception from building or sending ends in the catch block, not in the caller.
        /// </summary>
        public Request SaveGameSet(MonoBehaviour monoForCoroutine, string uniqueId, string playerKey, bool ignoreIncrement, SaveGame saveGame, OnServerResponse callback = null)
        {
            var request = new SaveGameSetRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            try 
            {
                // Increment is read first. A null saveGame therefore throws here and jumps to the
                // catch block before any parameter is added or anything is sent.
                var increment = saveGame.Increment.ToString();
                // The switch travels as text: true becomes "1" and false becomes "0".
                var boolStr = ignoreIncrement ? "1" : "0";
                // The whole save game is serialized with JsonUtility and then Base64-encoded; the
                // result is sent as "data".
                var json = Request.Base64Encode(JsonUtility.ToJson(saveGame));
                request.AddParameter("uniqueId", uniqueId, true);
                request.AddParameter("playerKey", playerKey, true);
                request.AddParameter("increment", increment, true);
                request.AddParameter("ignoreIncrement", boolStr, true);
                request.AddParameter("data", json, true);
                // Send sits inside the try block as well, so an exception thrown while starting
                // the request is also turned into the error response below.
                request.Send(monoForCoroutine, callback);
            }
            catch(System.Exception e)
            {
                // Builds the failure by hand: error code "savegameSetFailed", a message that ends
                // with the exception text, and no Data. Setting Finished and Response lets a
                // caller polling the returned request see it done with this error.
                var response = new SaveGameSetResponse();
                response.Error = "savegameSetFailed";
                response.ErrorMessage = "Savegame set failed on client (probably json encode or base64 failed).\n" + e.Message;
                response.Data = null;
                request.Finished = true;
                request.Response = response;
                // The callback runs before SaveGameSet returns, and only if one was given.
                callback?.Invoke(request, response);
            }

            return request;
        }

        /// <summary>
        /// Uploads a recording for a player and an event cohort, following the same try/catch
        /// pattern as SaveGameSet. Its fields come from the recording itself: Label, Type,
        /// GetValue() and the serialized recording.
        /// </summary>
        public Request PlayerRecordingSet(MonoBehaviour monoForCoroutine, string uniqueId, string playerKey, string eventCohortUniqueId, Recording recording, OnServerResponse callback = null)
        {
            var request = new PlayerRecordingSetRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            try
            {
                var json = Request.Base64Encode(JsonUtility.ToJson(recording));
                request.AddParameter("uniqueId", uniqueId, true);
                request.AddParameter("playerKey", playerKey, true);
                request.AddParameter("eventCohortUniqueId", eventCohortUniqueId, true);
                request.AddParameter("label", recording.Label, true);
                // The enum is sent as its integer value. Numeric values use the two-argument
                // AddParameter, while strings pass true as the third argument.
                request.AddParameter("type", (int)recording.Type);
                request.AddParameter("value", recording.GetValue());
                request.AddParameter("data", json, true);
                request.Send(monoForCoroutine, callback);
            }
            catch (System.Exception e)
            {
                // Uses the error code "playerRecordingNewFailed". As in SaveGameSet, the request
                // is marked Finished and the callback is invoked at once.
                var response = new PlayerRecordingSetResponse();
                response.Error = "playerRecordingNewFailed";
                response.ErrorMessage = "Recording new failed on client (probably json encode or base64 failed).\n" + e.Message;
                response.Data = null;
                request.Finished = true;
                request.Response = response;
                callback?.Invoke(request, response);
            }

            return request;
        }

        /// <summary>
        /// Needs no playerKey: only uniqueId, label, type as an integer, and the cohort id are
        /// sent.
        /// </summary>
        public Request PlayerRecordingGet(MonoBehaviour monoForCoroutine, string uniqueId, string label, Recording.RecordingType type, string eventCohortUniqueId, OnServerResponse callback = null)
        {
            var request = new PlayerRecordingGetRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("uniqueId", uniqueId, true);
            request.AddParameter("label", label, true);
            request.AddParameter("type", (int)type);
            request.AddParameter("eventCohortUniqueId", eventCohortUniqueId, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        /// <summary>
        /// Both filters are optional. label is added only if it is non-empty, and type only if it
        /// has a value. For example, label "" and type null send just uniqueId.
        /// </summary>
        public Request PlayerRecordingHeaders(MonoBehaviour monoForCoroutine, string uniqueId, string label = null, Recording.RecordingType? type = null, OnServerResponse callback = null)
        {
            var request = new PlayerRecordingHeadersRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("uniqueId", uniqueId, true);
            if (!string.IsNullOrEmpty(label))
                request.AddParameter("label", label, true);
            if (type.HasValue)
                request.AddParameter("type", (int)type.Value);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        /// <summary>
        /// Queries recordings by label and type around a float difficulty, with no player identity.
        /// headersOnly is passed as a bool.
        /// </summary>
        public Request RecordingsDifficulty(MonoBehaviour monoForCoroutine, string label, Recording.RecordingType type, float difficulty, bool headersOnly, OnServerResponse callback = null)
        {
            var request = new RecordingsDifficultyRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("label", label, true);
            request.AddParameter("type", (int)type);
            request.AddParameter("difficulty", difficulty);
            request.AddParameter("headersOnly", headersOnly);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        /// <summary>
        /// Same parameters as RecordingsDifficulty, except that an integer "value" is sent in place
        /// of "difficulty".
        /// </summary>
        public Request RecordingsValue(MonoBehaviour monoForCoroutine, string label, Recording.RecordingType type, int value, bool headersOnly, OnServerResponse callback = null)
        {
            var request = new RecordingsDifficultyRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("label", label, true);
            request.AddParameter("type", (int)type);
            request.AddParameter("value", value);
            request.AddParameter("headersOnly", headersOnly);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        /// <summary>
        /// Sends six string fields as given; saveGame is expected to be encoded already by the
        /// caller. gameVersion travels as its own parameter, separate from the
        /// Config.GetGameVersion() passed to the constructor.
        /// </summary>
        public Request SupportRequestNew(MonoBehaviour monoForCoroutine, string email, string details, string device, string saveGame, string gameVersion, string osVersion, OnServerResponse callback = null)
        {
            var request = new SupportNewRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("email", email, true);
            request.AddParameter("details", details, true);
            request.AddParameter("device", device, true);
            request.AddParameter("saveGame", saveGame, true);
            request.AddParameter("gameVersion", gameVersion, true);
            request.AddParameter("osVersion", osVersion, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        public Request NewsletterNew(MonoBehaviour monoForCoroutine, string email, string source, OnServerResponse callback = null)
        {
            var request = new NewsletterNewRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("email", email, true);
            request.AddParameter("source", source, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        /// <summary>
        /// Adds no parameters of its own; only what the constructor receives goes with it.
        /// </summary>
        public Request Events(MonoBehaviour monoForCoroutine, OnServerResponse callback = null)
        {
            var request = new EventsRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.Send(monoForCoroutine, callback);
            return request;
        }

        /// <summary>
        /// The player's id goes out under the name "uniqueId" even though the argument is
        /// playerUniqueId, matching the player endpoints above.
        /// </summary>
        public Request EventJoin(MonoBehaviour monoForCoroutine, string eventUniqueId, string playerUniqueId, string playerKey, OnServerResponse callback = null)
        {
            var request = new EventJoinRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("eventUniqueId", eventUniqueId, true);
            request.AddParameter("uniqueId", playerUniqueId, true);
            request.AddParameter("playerKey", playerKey, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        public Request EventPlayerCohortId(MonoBehaviour monoForCoroutine, string eventUniqueId, string playerUniqueId, string playerKey, OnServerResponse callback = null)
        {
            var request = new EventPlayerCohortIdRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("eventUniqueId", eventUniqueId, true);
            request.AddParameter("uniqueId", playerUniqueId, true);
            request.AddParameter("playerKey", playerKey, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        public Request EventPlayerCohorts(MonoBehaviour monoForCoroutine, string playerUniqueId, string playerKey, OnServerResponse callback = null)
        {
            var request = new EventPlayerCohortsRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("uniqueId", playerUniqueId, true);
            request.AddParameter("playerKey", playerKey, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        /// <summary>
        /// Needs no player identity, only the event id and the cohort id.
        /// </summary>
        public Request EventCohort(MonoBehaviour monoForCoroutine, string eventUniqueId, string eventCohortUniqueId, OnServerResponse callback = null)
        {
            var request = new EventCohortRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("eventUniqueId", eventUniqueId, true);
            request.AddParameter("eventCohortUniqueId", eventCohortUniqueId, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        /// <summary>
        /// Reads by event id and player id without a playerKey; EventParticipationDataSet below
        /// also requires the key.
        /// </summary>
        public Request EventParticipationDataGet(MonoBehaviour monoForCoroutine, string eventUniqueId, string playerUniqueId, OnServerResponse callback = null)
        {
            var request = new EventParticipationDataGetRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("eventUniqueId", eventUniqueId, true);
            request.AddParameter("uniqueId", playerUniqueId, true);
            request.Send(monoForCoroutine, callback);
            return request;
        }

        /// <summary>
        /// value and dataType are integers, and data is passed as a plain object with no JSON or
        /// Base64 step here. How it is encoded is left to AddParameter.
        /// </summary>
        public Request EventParticipationDataSet(MonoBehaviour monoForCoroutine, string eventUniqueId, string playerUniqueId, string playerKey, int value, int dataType, object data, OnServerResponse callback = null)
        {
            var request = new EventParticipationDataSetRequest(Url, ApiKey, ApiVersion, Config.GetGameVersion());
            request.AddParameter("eventUniqueId", eventUniqueId, true);
            request.AddParameter("uniqueId", playerUniqueId, true);
            request.AddParameter("playerKey", playerKey, true);
            request.AddParameter("value", value);
            request.AddParameter("dataType", dataType);
            request.AddParameter("data", data);
            request.Send(monoForCoroutine, callback);
            return request;
        }
    }
}
