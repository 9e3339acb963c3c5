// Stand-in of the game's servers: the API that ServerAPI calls (under /api/) and the old API that OldServerAPI calls (under /old/api/), on loopback, with an in-memory store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>
    /// Requests are json objects of parameters. The API answers {"Error":"","ErrorMessage":"","Data":{…}}
    /// or {"Error":code,"ErrorMessage":text}; the old API answers {"Success":true,"Error":"","Data":{…}}
    /// or {"Success":false,"Error":text}. Unknown paths get 404.
    /// </summary>
    public class StandInServer
    {
        class ApiError(string code, string message) : Exception(message) { public readonly string Code = code; }
        class Player { public string UniqueId, PlayerKey, Name, Email, Language, SaveGame = ""; public int Increment; public List<Message> Messages = new(); }
        class Message { public string UniqueId, Text; public long Created; public bool Consumed; }
        class Recording { public string UniqueId, PlayerUniqueId, Label, CohortId, Data; public int Type, Value; }
        class Event { public string UniqueId, Label; public int Type, Timing; public long Start, End; public List<(string Id, List<string> Players)> Cohorts = new(); }
        class Participation { public int Value, DataType; public string Data; }

        static readonly JsonSerializerOptions json = new() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, IncludeFields = true };
        readonly Dictionary<string, Player> players = new();
        readonly List<Recording> recordings = new();
        readonly List<Event> events = new();
        readonly Dictionary<(string Event, string Player), Participation> participations = new();
        readonly Dictionary<string, string> newsletter = new();
        HttpListener listener;
        Dictionary<string, JsonElement> parameters;
        int nextId;

        /// <summary>Players per event cohort; a join opens a new cohort when the last one is full.</summary>
        public int CohortSize = 50;
        /// <summary>Every support request received (both APIs), its parameters as sent.</summary>
        public readonly List<Dictionary<string, string>> SupportRequests = new();
        public IReadOnlyDictionary<string, string> NewsletterSignUps => newsletter;
        public string BaseUrl { get; private set; }
        /// <summary>UNITY_WEB_HOST_MAP value that points the API's host and the old API's host here.</summary>
        public string HostMap(string apiHost, string oldApiHost) => $"{apiHost}={BaseUrl};{oldApiHost}={BaseUrl}old";

        public StandInServer()
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            AddEvent("event-1", 0, 0, "Weekly race", now - 86400, now + 6 * 86400);
        }

        /// <summary>Listens on 127.0.0.1:port (0 picks a free port); returns the base url ("http://127.0.0.1:port/").</summary>
        public string Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = $"http://127.0.0.1:{port}/";
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            Task.Run(Serve);
            return BaseUrl;
        }

        public void Stop() => listener?.Close();

        public string AddMessage(string playerUniqueId, string text)
        {
            lock (this)
            {
                var message = new Message { UniqueId = NewId("msg"), Text = text, Created = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
                FindPlayer(playerUniqueId).Messages.Add(message);
                return message.UniqueId;
            }
        }

        public void AddEvent(string uniqueId, int type, int timing, string label, long start, long end)
        {
            lock (this) events.Add(new Event { UniqueId = uniqueId, Type = type, Timing = timing, Label = label, Start = start, End = end });
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            bool old = path.StartsWith("/old/api/");
            var route = old ? path["/old/api/".Length..] : path.StartsWith("/api/") ? path["/api/".Length..] : null;
            object answer;
            lock (this)
            {
                try
                {
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        var body = reader.ReadToEnd();
                        parameters = string.IsNullOrWhiteSpace(body) ? new() : JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(body);
                    }
                    Need("apiKey");
                    var data = route == null ? null : old ? HandleOld(route) : Handle(route);
                    answer = old ? new { Success = true, Error = "", Data = data } : (object)new { Error = "", ErrorMessage = "", Data = data };
                }
                catch (KeyNotFoundException)
                {
                    context.Response.StatusCode = 404;
                    answer = old ? new { Success = false, Error = "Unknown call " + path } : (object)new { Error = "unknownCall", ErrorMessage = "Unknown call " + path };
                }
                catch (Exception e)
                {
                    var code = e is ApiError error ? error.Code : "invalidParameters";
                    answer = old ? new { Success = false, Error = e.Message } : (object)new { Error = code, ErrorMessage = e.Message };
                }
            }
            var bytes = JsonSerializer.SerializeToUtf8Bytes(answer, json);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }

        object HandleOld(string route)
        {
            switch (route)
            {
                case "ping": return null;
                case "support/new": NewSupportRequest(); return new { id = SupportRequests.Count };
                case "newsletter/new": return new { id = SignUp().Item2 };
                default: throw new KeyNotFoundException();
            }
        }

        object Handle(string route)
        {
            switch (route)
            {
                case "ping":
                    return new { time = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
                case "player/new":
                    {
                        string uniqueId = Text("uniqueId"), playerKey = Text("playerKey"), name = Text("name");
                        if (!string.IsNullOrEmpty(uniqueId) && players.TryGetValue(uniqueId, out var player))
                        {
                            if (player.PlayerKey != playerKey) throw new ApiError("invalidPlayerKey", "Wrong player key.");
                        }
                        else
                        {
                            player = new Player { UniqueId = string.IsNullOrEmpty(uniqueId) ? NewId("player") : uniqueId, PlayerKey = string.IsNullOrEmpty(playerKey) ? Guid.NewGuid().ToString("N") : playerKey };
                            players[player.UniqueId] = player;
                        }
                        if (!string.IsNullOrEmpty(name) || player.Name == null) player.Name = string.IsNullOrEmpty(name) ? "Rider" + players.Count : name;
                        return Out(player, true);
                    }
                case "player/name/get":
                    {
                        var player = FindPlayer(Need("uniqueId"));
                        if (!string.IsNullOrEmpty(Text("playerKey")) && Text("playerKey") != player.PlayerKey) throw new ApiError("invalidPlayerKey", "Wrong player key.");
                        return Out(player, false);
                    }
                case "player/name/set":
                    {
                        var player = Authorized();
                        player.Name = Need("name");
                        return Out(player, false);
                    }
                case "player/backupEmail":
                    {
                        var player = Authorized();
                        player.Email = Need("email");
                        player.Language = Text("language");
                        return Out(player, false);
                    }
                case "player/messages":
                    return new { messages = Authorized().Messages.Where(m => !m.Consumed).Select(Out).ToArray() };
                case "player/message/consume":
                    {
                        var id = Need("messageUniqueId");
                        var message = Authorized().Messages.FirstOrDefault(m => m.UniqueId == id && !m.Consumed) ?? throw new ApiError("messageNotFound", "No unconsumed message " + id);
                        message.Consumed = true;
                        return Out(message);
                    }
                case "savegame/get":
                    {
                        var player = Authorized();
                        return new { data = player.SaveGame, increment = player.Increment };
                    }
                case "savegame/set":
                    {
                        var player = Authorized();
                        int increment = Number("increment");
                        var data = Need("data");
                        if (Text("ignoreIncrement") != "1" && increment < player.Increment)
                            throw new ApiError("savegameIncrementTooLow", $"Increment {increment} is below the stored {player.Increment}.");
                        player.SaveGame = data;
                        player.Increment = increment;
                        return new { increment };
                    }
                case "player/recording/set":
                    {
                        var player = Authorized();
                        var recording = new Recording { PlayerUniqueId = player.UniqueId, Label = Need("label"), Type = Number("type"), Value = Number("value"), CohortId = Empty(Text("eventCohortUniqueId")), Data = Need("data") };
                        var stored = FindRecording(player.UniqueId, recording.Label, recording.Type, recording.CohortId);
                        recording.UniqueId = stored?.UniqueId ?? NewId("rec");
                        recordings.Remove(stored);
                        recordings.Add(recording);
                        return Out(recording, false);
                    }
                case "player/recording/get":
                    {
                        var player = FindPlayer(Need("uniqueId"));
                        string label = Need("label"), cohortId = Empty(Text("eventCohortUniqueId"));
                        int type = Number("type");
                        var recording = FindRecording(player.UniqueId, label, type, cohortId)
                            ?? throw new ApiError("recordingNotFound", $"No recording of {label} for {player.UniqueId}.");
                        return Out(recording, true);
                    }
                case "player/recording/headers":
                    {
                        var player = FindPlayer(Need("uniqueId"));
                        string label = Text("label"), type = Text("type");
                        return new { recordings = recordings.Where(r => r.PlayerUniqueId == player.UniqueId && (label == null || r.Label == label) && (type == null || r.Type == Number("type"))).Select(r => Out(r, false)).ToArray() };
                    }
                case "recordings/difficulty":
                    {
                        string label = Need("label");
                        int type = Number("type");
                        // Easiest first: the slowest time or the lowest score.
                        var candidates = recordings.Where(r => r.Label == label && r.Type == type).OrderBy(r => type == 0 ? -r.Value : r.Value).ToList();
                        int target;
                        if (Text("difficulty") != null)
                        {
                            var difficulty = Math.Clamp(float.Parse(Need("difficulty"), CultureInfo.InvariantCulture), 0f, 1f);
                            target = candidates.Count == 0 ? 0 : candidates[(int)Math.Round(difficulty * (candidates.Count - 1))].Value;
                        }
                        else
                            target = Number("value");
                        bool withData = Text("headersOnly") != "true";
                        return new { recordings = candidates.OrderBy(r => Math.Abs((long)r.Value - target)).Take(5).Select(r => Out(r, withData)).ToArray() };
                    }
                case "support/new":
                    return new { uniqueId = NewSupportRequest()["uniqueId"] };
                case "newsletter/new":
                    return new { uniqueId = SignUp().Item1 };
                case "events":
                    return new { events = events.Select(e => new { uniqueId = e.UniqueId, type = e.Type, timing = e.Timing, label = e.Label, start = e.Start, end = e.End }).ToArray() };
                case "event/join":
                    {
                        var player = Authorized();
                        var ev = FindEvent();
                        var cohort = CohortOf(ev, player.UniqueId);
                        if (cohort.Id == null)
                        {
                            if (ev.Cohorts.Count == 0 || ev.Cohorts[^1].Players.Count >= CohortSize)
                                ev.Cohorts.Add((NewId("cohort"), new List<string>()));
                            cohort = ev.Cohorts[^1];
                            cohort.Players.Add(player.UniqueId);
                        }
                        return new { eventUniqueId = ev.UniqueId, eventCohortUniqueId = cohort.Id };
                    }
                case "event/player/cohortId":
                    {
                        var player = Authorized();
                        var ev = FindEvent();
                        return new { eventUniqueId = ev.UniqueId, eventCohortUniqueId = Joined(ev, player.UniqueId) };
                    }
                case "event/player/cohorts":
                    {
                        var player = Authorized();
                        return new { cohorts = events.SelectMany(e => e.Cohorts.Where(c => c.Players.Contains(player.UniqueId)).Select(c => new { eventUniqueId = e.UniqueId, eventCohortUniqueId = c.Id })).ToArray() };
                    }
                case "event/cohort":
                    {
                        var ev = FindEvent();
                        var id = Need("eventCohortUniqueId");
                        var cohort = ev.Cohorts.FirstOrDefault(c => c.Id == id);
                        if (cohort.Id == null) throw new ApiError("cohortNotFound", "No cohort " + id);
                        return new { eventUniqueId = ev.UniqueId, eventCohortUniqueId = id, players = cohort.Players.Select(p => Out(ev, players[p], participations.GetValueOrDefault((ev.UniqueId, p)) ?? new Participation())).ToArray() };
                    }
                case "event/participation/get":
                    {
                        var ev = FindEvent();
                        var player = FindPlayer(Need("uniqueId"));
                        var participation = participations.GetValueOrDefault((ev.UniqueId, player.UniqueId)) ?? throw new ApiError("participationNotFound", "No participation data of " + player.UniqueId);
                        return Out(ev, player, participation);
                    }
                case "event/participation/set":
                    {
                        var player = Authorized();
                        var ev = FindEvent();
                        Joined(ev, player.UniqueId);
                        var participation = participations[(ev.UniqueId, player.UniqueId)] = new Participation { Value = Number("value"), DataType = Number("dataType"), Data = Text("data") };
                        return Out(ev, player, participation);
                    }
                default:
                    throw new KeyNotFoundException();
            }
        }

        Dictionary<string, string> NewSupportRequest()
        {
            Need("email");
            Need("details");
            var request = parameters.Keys.Where(k => k != "apiKey").ToDictionary(k => k, Text);
            request["uniqueId"] = NewId("support");
            SupportRequests.Add(request);
            return request;
        }

        /// <summary>Signs an email up once (a later sign-up keeps its id); returns its id and number.</summary>
        (string, int) SignUp()
        {
            var email = Need("email");
            if (!newsletter.ContainsKey(email)) newsletter[email] = NewId("newsletter");
            return (newsletter[email], newsletter.Keys.ToList().IndexOf(email) + 1);
        }

        /// <summary>A parameter as text: strings as they are, other json values as json; null when missing or null.</summary>
        string Text(string key)
        {
            if (!parameters.TryGetValue(key, out var value) || value.ValueKind == JsonValueKind.Null) return null;
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }

        string Need(string key)
        {
            var value = Text(key);
            return string.IsNullOrEmpty(value) ? throw new ApiError("missingParameter", "Missing parameter: " + key) : value;
        }

        int Number(string key) => int.Parse(Need(key), CultureInfo.InvariantCulture);
        static string Empty(string text) => string.IsNullOrEmpty(text) ? null : text;
        string NewId(string prefix) => $"{prefix}-{++nextId}-{Guid.NewGuid().ToString("N")[..8]}";

        Player FindPlayer(string uniqueId) => players.GetValueOrDefault(uniqueId) ?? throw new ApiError("playerNotFound", "No player " + uniqueId);

        Player Authorized()
        {
            var player = FindPlayer(Need("uniqueId"));
            return player.PlayerKey == Need("playerKey") ? player : throw new ApiError("invalidPlayerKey", "Wrong player key.");
        }

        Event FindEvent()
        {
            var id = Need("eventUniqueId");
            return events.FirstOrDefault(e => e.UniqueId == id) ?? throw new ApiError("eventNotFound", "No event " + id);
        }

        /// <summary>The player's cohort of the event; Id is null when the player has not joined.</summary>
        static (string Id, List<string> Players) CohortOf(Event ev, string playerUniqueId) => ev.Cohorts.FirstOrDefault(c => c.Players.Contains(playerUniqueId));

        /// <summary>The one recording a player keeps per label, type and cohort; null when there is none.</summary>
        Recording FindRecording(string playerUniqueId, string label, int type, string cohortId)
            => recordings.FirstOrDefault(r => r.PlayerUniqueId == playerUniqueId && r.Label == label && r.Type == type && r.CohortId == cohortId);

        string Joined(Event ev, string playerUniqueId)
        {
            return CohortOf(ev, playerUniqueId).Id ?? throw new ApiError("notJoined", $"{playerUniqueId} has not joined {ev.UniqueId}.");
        }

        static object Out(Player p, bool withKey) => new { uniqueId = p.UniqueId, playerKey = withKey ? p.PlayerKey : null, name = p.Name, email = p.Email };
        static object Out(Message m) => new { uniqueId = m.UniqueId, text = m.Text, created = m.Created };
        object Out(Recording r, bool withData) => new { uniqueId = r.UniqueId, playerUniqueId = r.PlayerUniqueId, playerName = players[r.PlayerUniqueId].Name, label = r.Label, type = r.Type, value = r.Value, eventCohortUniqueId = r.CohortId, data = withData ? r.Data : "" };
        static object Out(Event ev, Player p, Participation d) => new { eventUniqueId = ev.UniqueId, uniqueId = p.UniqueId, name = p.Name, value = d.Value, dataType = d.DataType, data = d.Data };
    }
}
