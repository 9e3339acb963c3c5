using System;

namespace Zenvelin.SBR2.server
{
    // The Data the server answers per call (json field names as the server writes them).
    [Serializable] public class PingData { public long time; }
    [Serializable] public class PlayerData { public string uniqueId; public string playerKey; public string name; public string email; }
    [Serializable] public class PlayerMessageData { public string uniqueId; public string text; public long created; }
    [Serializable] public class PlayerMessagesData { public PlayerMessageData[] messages; }
    /// <summary>data is the base64 of the save game's json ("" when none is stored).</summary>
    [Serializable] public class SaveGameGetData { public string data; public int increment; }
    [Serializable] public class SaveGameSetData { public int increment; }
    /// <summary>data is the base64 of the recording's json ("" in headers).</summary>
    [Serializable] public class RecordingData { public string uniqueId; public string playerUniqueId; public string playerName; public string label; public int type; public int value; public string eventCohortUniqueId; public string data; }
    [Serializable] public class RecordingsData { public RecordingData[] recordings; }
    [Serializable] public class SupportNewData { public string uniqueId; }
    [Serializable] public class NewsletterNewData { public string uniqueId; }
    /// <summary>start and end are unix seconds.</summary>
    [Serializable] public class EventData { public string uniqueId; public int type; public int timing; public string label; public long start; public long end; }
    [Serializable] public class EventsData { public EventData[] events; }
    [Serializable] public class EventCohortIdData { public string eventUniqueId; public string eventCohortUniqueId; }
    [Serializable] public class EventPlayerCohortsData { public EventCohortIdData[] cohorts; }
    /// <summary>uniqueId and name are the player's; data is the json that was set.</summary>
    [Serializable] public class EventParticipationData { public string eventUniqueId; public string uniqueId; public string name; public int value; public int dataType; public string data; }
    [Serializable] public class EventCohortData { public string eventUniqueId; public string eventCohortUniqueId; public EventParticipationData[] players; }
}
