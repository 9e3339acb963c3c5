/*
 * Binds each server call to its path and the typed answer it reads. Every class passes its url,
 * api key, api version and game version unchanged to the Request<T> base and only overrides Path.
 * The generic argument picks the Response subclass the answer's json is read into, and through it
 * the data class from RequestData that fills Data. Adding a call takes a data class, a Response
 * subclass and a class here with its own Path.
 */
using Zenvelin.SBR2.server.request;

namespace Zenvelin.SBR2.server
{
    // One class per API call: the path below the server's Url and the response its answer is read into.
    // RecordingsDifficulty also serves Server.RecordingsValue (a value instead of a difficulty).
    public class PingRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<PingResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "ping"; }
    /// <summary>
    /// Answers with a PlayerData: uniqueId, playerKey, name and email of the new player.
    /// </summary>
    public class PlayerNewRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<PlayerNewResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "player/new"; }
    public class PlayerNameGetRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<PlayerNameGetResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "player/name/get"; }
    /// <summary>
    /// Setting the name answers with the same PlayerData shape as getting it, so the caller can
    /// read back the stored name.
    /// </summary>
    public class PlayerNameSetRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<PlayerNameSetResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "player/name/set"; }
    /// <summary>
    /// Also answers with PlayerData, so the stored email comes back in the same record as the name.
    /// </summary>
    public class PlayerBackupEmailRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<PlayerBackupEmailResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "player/backupEmail"; }
    /// <summary>
    /// Data holds an array of PlayerMessageData, each with its uniqueId, text and created time.
    /// </summary>
    public class PlayerMessagesRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<PlayerMessagesResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "player/messages"; }
    /// <summary>
    /// Answers with one PlayerMessageData rather than the list, the message that was consumed.
    /// </summary>
    public class PlayerMessageConsumeRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<PlayerMessageConsumeResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "player/message/consume"; }
    /// <summary>
    /// Data carries the save game as base64 of its json ("" when the server stores none) plus its
    /// increment.
    /// </summary>
    public class SaveGameGetRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<SaveGameGetResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "savegame/get"; }
    /// <summary>
    /// The answer holds only the increment, with no save game data.
    /// </summary>
    public class SaveGameSetRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<SaveGameSetResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "savegame/set"; }
    /// <summary>
    /// Set and get both read a single RecordingData, so both answers have the same fields.
    /// </summary>
    public class PlayerRecordingSetRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<PlayerRecordingSetResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "player/recording/set"; }
    public class PlayerRecordingGetRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<PlayerRecordingGetResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "player/recording/get"; }
    /// <summary>
    /// Reads a RecordingsData whose entries keep every field except data, which is "" in headers.
    /// </summary>
    public class PlayerRecordingHeadersRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<PlayerRecordingHeadersResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "player/recording/headers"; }
    /// <summary>
    /// Reads the same RecordingsData as the headers call, a list of recordings.
    /// </summary>
    public class RecordingsDifficultyRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<RecordingsDifficultyResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "recordings/difficulty"; }
    public class SupportNewRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<SupportNewResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "support/new"; }
    public class NewsletterNewRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<NewsletterNewResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "newsletter/new"; }
    /// <summary>
    /// Each EventData carries type, timing, label, and start and end as unix seconds.
    /// </summary>
    public class EventsRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<EventsResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "events"; }
    /// <summary>
    /// Joining and asking for the player's cohort both answer with one EventCohortIdData, an event
    /// id paired with a cohort id.
    /// </summary>
    public class EventJoinRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<EventJoinResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "event/join"; }
    public class EventPlayerCohortIdRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<EventPlayerCohortIdResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "event/player/cohortId"; }
    /// <summary>
    /// Same pairs as the join call, but as an array, one per cohort the player is in.
    /// </summary>
    public class EventPlayerCohortsRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<EventPlayerCohortsResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "event/player/cohorts"; }
    /// <summary>
    /// Data lists the cohort's players as EventParticipationData, each with its value, data type
    /// and json data.
    /// </summary>
    public class EventCohortRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<EventCohortResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "event/cohort"; }
    /// <summary>
    /// Get and set share EventParticipationData; after a set, data is the json that was set.
    /// </summary>
    public class EventParticipationDataGetRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<EventParticipationDataGetResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "event/participation/get"; }
    public class EventParticipationDataSetRequest(string url, string apiKey, string apiVersion, string gameVersion) : Request<EventParticipationDataSetResponse>(url, apiKey, apiVersion, gameVersion) { protected override string Path => "event/participation/set"; }
}
