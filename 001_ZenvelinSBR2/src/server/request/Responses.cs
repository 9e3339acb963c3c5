/*
 * Gives every call's answer a concrete type to read json into. Response holds the error fields,
 * Response<T> adds Data of the call's data class, and each empty subclass pins T so a request can
 * name its answer by one type.
 */
using System;

namespace Zenvelin.SBR2.server.request
{
    /// <summary>
    /// The server's answer: Error is empty on success, else an error code with ErrorMessage.
    /// </summary>
    [Serializable] public class Response { public string Error; public string ErrorMessage; }
    /// <summary>
    /// Keeping Error and ErrorMessage in the non-generic base lets code such as
    /// Main.OnSaveGameUploadComplete read a failure from any request without knowing T.
    /// </summary>
    [Serializable] public class Response<T> : Response { public T Data; }

    [Serializable] public class PingResponse : Response<PingData> { }
    /// <summary>
    /// The four player answers share PlayerData; only the type name tells them apart.
    /// </summary>
    [Serializable] public class PlayerNewResponse : Response<PlayerData> { }
    [Serializable] public class PlayerNameGetResponse : Response<PlayerData> { }
    [Serializable] public class PlayerNameSetResponse : Response<PlayerData> { }
    [Serializable] public class PlayerBackupEmailResponse : Response<PlayerData> { }
    [Serializable] public class PlayerMessagesResponse : Response<PlayerMessagesData> { }
    [Serializable] public class PlayerMessageConsumeResponse : Response<PlayerMessageData> { }
    [Serializable] public class SaveGameGetResponse : Response<SaveGameGetData> { }
    [Serializable] public class SaveGameSetResponse : Response<SaveGameSetData> { }
    /// <summary>
    /// Set and get of a recording read the same RecordingData.
    /// </summary>
    [Serializable] public class PlayerRecordingSetResponse : Response<RecordingData> { }
    [Serializable] public class PlayerRecordingGetResponse : Response<RecordingData> { }
    [Serializable] public class PlayerRecordingHeadersResponse : Response<RecordingsData> { }
    [Serializable] public class RecordingsDifficultyResponse : Response<RecordingsData> { }
    [Serializable] public class SupportNewResponse : Response<SupportNewData> { }
    [Serializable] public class NewsletterNewResponse : Response<NewsletterNewData> { }
    [Serializable] public class EventsResponse : Response<EventsData> { }
    /// <summary>
    /// Join and cohortId answers both carry an EventCohortIdData pair.
    /// </summary>
    [Serializable] public class EventJoinResponse : Response<EventCohortIdData> { }
    [Serializable] public class EventPlayerCohortIdResponse : Response<EventCohortIdData> { }
    [Serializable] public class EventPlayerCohortsResponse : Response<EventPlayerCohortsData> { }
    [Serializable] public class EventCohortResponse : Response<EventCohortData> { }
    [Serializable] public class EventParticipationDataGetResponse : Response<EventParticipationData> { }
    [Serializable] public class EventParticipationDataSetResponse : Response<EventParticipationData> { }
}
