/*
 * Tests that every ServerAPI call reaches the test servers and hands the answer to its callback,
 * covering online checks, offline mode, failures and the old API. The constructor starts the
 * servers, puts ServerAPI and OldServerAPI on one object tagged "server" and runs a frame. Call
 * sends one request and runs frames until its callback fires; Ok also requires success and unwraps
 * the typed data. Failure tests point the host at other URLs through the UNITY_WEB_HOST_MAP
 * environment variable, using ClosedPortUrl for a port with no listener.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;
using Zenvelin.SBR2;
using Zenvelin.SBR2.oldserver;
using Zenvelin.SBR2.server;

namespace Tests
{
    /// <summary>Z1 ServerAPI / Server and Z2 OldServerAPI against the servers' stand-in.</summary>
    public class ServerTests : GameTest
    {
        /// <summary>
        /// Kept so the tests can check that the singleton instances are the components on this
        /// object.
        /// </summary>
        readonly GameObject serverObject;

        public ServerTests()
        {
            StartServers();
            serverObject = new GameObject("Server") { tag = "server" };
            serverObject.AddComponent<ServerAPI>();
            serverObject.AddComponent<OldServerAPI>();
            EngineLoop.Frame(0.02f);
        }

        /// <summary>Sends one call, runs frames until its onComplete had the request, which must be the finished one returned.</summary>
        static Request Call(Func<Action<Request>, Request> send)
        {
            Request completed = null;
            // The callback stores the request it receives, and RunUntil pumps frames until that
            // happens.
            var request = send(r => completed = r);
            RunUntil(() => completed != null);
            // The callback must receive the same object the call returned, already finished.
            Assert.Same(request, completed);
            Assert.True(completed.Finished);
            return completed;
        }

        static T Ok<T>(Func<Action<Request>, Request> send)
        {
            var request = Call(send);
            // The response's error message becomes the assertion message, so a failing call shows
            // the server's reason.
            Assert.True(request.IsSuccess(), request.Response?.ErrorMessage);
            return request.GetData<T>();
        }

        static string ClosedPortUrl()
        {
            // Port 0 lets the system pick a free port; stopping the listener leaves that port with
            // nothing listening, so connections to it are refused.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port;
        }

        [Fact]
        public void EveryCallReachesTheServerAndDeliversWhatItAnswered()
        {
            var api = ServerAPI.Instance;
            Assert.Same(serverObject.GetComponent<ServerAPI>(), api);
            Assert.True(Ok<PingData>(c => api.Ping(c)).time > 0);

            // The new player's id and key sign all the later calls.
            var player = Ok<PlayerData>(c => api.PlayerNew("Ann", null, null, c));
            string id = player.uniqueId, key = player.playerKey;
            Assert.Equal("Ann", Ok<PlayerData>(c => api.PlayerNameGet(id, key, c)).name);
            Ok<PlayerData>(c => api.PlayerNameSet(id, key, "Bea", c));
            // The name is read back with a null key, and the call still succeeds.
            Assert.Equal("Bea", Ok<PlayerData>(c => api.PlayerNameGet(id, null, c)).name);
            Assert.Equal("bea@mail.example", Ok<PlayerData>(c => api.PlayerBackupEmail(id, key, "bea@mail.example", "en", c)).email);

            // AddMessage puts a message on the server side. Consuming it returns its id, and the
            // list is empty afterwards.
            var message = Servers.AddMessage(id, "Welcome");
            Assert.Equal("Welcome", Ok<PlayerMessagesData>(c => api.PlayerMessages(id, key, c)).messages.Single().text);
            Assert.Equal(message, Ok<PlayerMessageData>(c => api.PlayerMessageConsume(id, key, message, c)).uniqueId);
            Assert.Empty(Ok<PlayerMessagesData>(c => api.PlayerMessages(id, key, c)).messages);

            var save = ScriptableObject.CreateInstance<SaveGame>();
            save.Increment = 3;
            // The server echoes the increment. The data comes back as Base64 of the save's
            // JsonUtility JSON.
            Assert.Equal(3, Ok<SaveGameSetData>(c => api.SaveGameSet(id, key, false, save, c)).increment);
            var saved = Ok<SaveGameGetData>(c => api.SaveGameGet(id, key, c));
            Assert.Equal((3, JsonUtility.ToJson(save)), (saved.increment, Request.Base64Decode(saved.data)));

            var recording = new Recording { Label = "lvl_1_1_1", Type = Recording.RecordingType.Score, Score = 120 };
            var set = Ok<RecordingData>(c => api.RecordingSet(id, key, null, recording, c));
            Assert.Equal(120, set.value);
            // Fetching by player id, label and type returns the recording as Base64 JSON.
            Assert.Equal(JsonUtility.ToJson(recording), Request.Base64Decode(Ok<RecordingData>(c => api.RecordingGet(id, "lvl_1_1_1", Recording.RecordingType.Score, null, c)).data));
            Assert.Equal(set.uniqueId, Ok<RecordingsData>(c => api.RecordingHeaders(id, c)).recordings.Single().uniqueId);
            // A second rider's better score: the lowest difficulty finds the first, the value 300 the second.
            var other = Ok<PlayerData>(c => api.PlayerNew(null, null, null, c));
            Ok<RecordingData>(c => api.RecordingSet(other.uniqueId, other.playerKey, null, new Recording { Label = "lvl_1_1_1", Type = Recording.RecordingType.Score, Score = 300 }, c));
            var easiest = Ok<RecordingsData>(c => api.RecordingsDifficulty("lvl_1_1_1", Recording.RecordingType.Score, 0f, false, c)).recordings[0];
            Assert.Equal((120, JsonUtility.ToJson(recording)), (easiest.value, Request.Base64Decode(easiest.data)));
            var byValue = Ok<RecordingsData>(c => api.RecordingsValue("lvl_1_1_1", Recording.RecordingType.Score, 300, true, c)).recordings[0];
            // The value lookup returns an empty data string, unlike the difficulty lookup.
            Assert.Equal((300, other.uniqueId, ""), (byValue.value, byValue.playerUniqueId, byValue.data));

            Assert.NotNull(Ok<SupportNewData>(c => api.SendSupportRequest("bea@mail.example", "Stuck", c)).uniqueId);
            // SupportRequests records the fields the request sent.
            Assert.Equal("Stuck", Servers.SupportRequests.Single()["details"]);
            var signUp = Ok<NewsletterNewData>(c => api.NewsletterNew("bea@mail.example", "menu", c)).uniqueId;
            Assert.Equal(Servers.NewsletterSignUps["bea@mail.example"], signUp);

            // The test server offers exactly one event. Joining returns a cohort id, and both
            // player lookups return that same id.
            var ev = Ok<EventsData>(c => api.Events(c)).events.Single();
            var cohort = Ok<EventCohortIdData>(c => api.EventJoin(ev.uniqueId, id, key, c)).eventCohortUniqueId;
            Assert.Equal(cohort, Ok<EventCohortIdData>(c => api.EventPlayerCohortId(ev.uniqueId, id, key, c)).eventCohortUniqueId);
            Assert.Equal(cohort, Ok<EventPlayerCohortsData>(c => api.EventPlayerCohorts(id, key, c)).cohorts.Single().eventCohortUniqueId);
            // Value 42 and data type 1 are stored. The participation data is compared with plain
            // JSON, not Base64 as for recordings.
            Ok<EventParticipationData>(c => api.EventParticipationDataSet(ev.uniqueId, id, key, 42, 1, recording, c));
            var participation = Ok<EventParticipationData>(c => api.EventParticipationDataGet(ev.uniqueId, id, c));
            Assert.Equal((42, 1, JsonUtility.ToJson(recording)), (participation.value, participation.dataType, participation.data));
            // The cohort lists the player under the name set earlier, with the stored value.
            Assert.Equal(("Bea", 42), Ok<EventCohortData>(c => api.EventCohort(ev.uniqueId, cohort, c)).players.Select(p => (p.name, p.value)).Single());
        }

        [Fact]
        public void UpdateIsOnlineIsTrueOnlyWhenTheServerAnswersInTime()
        {
            // Each UpdateIsOnline result is appended, so the count shows how many pings have
            // answered.
            var answers = new List<bool>();
            ServerAPI.Instance.UpdateIsOnline(answers.Add);
            RunUntil(() => answers.Count == 1);
            Assert.True(ServerAPI.IsOnline);

            // At the closed port the ping fails with RequestFailed, and IsOnline turns false.
            Environment.SetEnvironmentVariable("UNITY_WEB_HOST_MAP", "airborne.example=" + ClosedPortUrl());
            var refused = ServerAPI.Instance.UpdateIsOnline(answers.Add);
            RunUntil(() => answers.Count == 2);
            Assert.False(ServerAPI.IsOnline);
            Assert.Equal(RequestError.RequestFailed, refused.RequestError);

            // A server that takes the connection but never answers: the 1 s timeout ends the ping.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                // IsOnline is set true first, so the false afterwards must come from this ping.
                ServerAPI.IsOnline = true;
                Environment.SetEnvironmentVariable("UNITY_WEB_HOST_MAP", "airborne.example=http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
                var clock = Stopwatch.StartNew();
                // Timeout of 1 second; the 0.9–4 s range leaves room for frame overhead.
                ServerAPI.Instance.UpdateIsOnline(answers.Add, 1);
                RunUntil(() => answers.Count == 3);
                Assert.InRange(clock.Elapsed.TotalSeconds, 0.9, 4);
                Assert.Equal(new[] { true, false, false }, answers);
                Assert.False(ServerAPI.IsOnline);
            }
            finally { silent.Stop(); }
        }

        [Fact]
        public void OfflineModeSendsNothing()
        {
            // In offline mode the ping finishes at once with false, and even after half a second
            // of frames no response appears.
            Config.OfflineMode = true;
            bool? answer = null;
            var ping = ServerAPI.Instance.UpdateIsOnline(a => answer = a);
            Assert.True(ping.Finished);
            Assert.Equal(false, answer);
            Run(0.5f);
            Assert.Null(ping.Response);
            Assert.False(ServerAPI.IsOnline);
        }

        [Fact]
        public void FailuresReachTheCallbackWithTheirError()
        {
            var api = ServerAPI.Instance;
            var player = Ok<PlayerData>(c => api.PlayerNew(null, null, null, c));
            // Nothing to encode: the request is not sent and ends in the local error response.
            var saveSet = Call(c => api.SaveGameSet(player.uniqueId, player.playerKey, false, null, c));
            var recordingSet = Call(c => api.RecordingSet(player.uniqueId, player.playerKey, null, null, c));
            Assert.Equal(("savegameSetFailed", "playerRecordingNewFailed"), (saveSet.Response.Error, recordingSet.Response.Error));
            Assert.False(saveSet.IsSuccess() || recordingSet.IsSuccess());
            // The failed set stored nothing, so the save read back has empty data.
            Assert.Equal("", Ok<SaveGameGetData>(c => api.SaveGameGet(player.uniqueId, player.playerKey, c)).data);
            // Without a callback the local error response still ends the request.
            var server = new Server();
            Assert.Equal(("savegameSetFailed", "playerRecordingNewFailed"), (server.SaveGameSet(api, player.uniqueId, player.playerKey, false, null).Response.Error,
                server.PlayerRecordingSet(api, player.uniqueId, player.playerKey, null, null).Response.Error));

            var wrongKey = Call(c => api.PlayerNameSet(player.uniqueId, "not-the-key", "Eve", c));
            Assert.False(wrongKey.IsSuccess());
            // A wrong key is a server answer, not a transport failure: RequestError stays None and
            // the error is "invalidPlayerKey".
            Assert.Equal((RequestError.None, "invalidPlayerKey"), (wrongKey.RequestError, wrongKey.Response.Error));
        }

        [Fact]
        public void OldServerReportsSuccessWithDataAndFailureWithTheError()
        {
            var logs = new List<string>();
            // Ping takes no callback, so its outcome is read from the log messages collected here.
            Application.LogCallback log = (text, _, _) => logs.Add(text);
            Application.logMessageReceived += log;
            var old = OldServerAPI.GetInstance();
            Assert.Same(serverObject.GetComponent<OldServerAPI>(), old);
            var results = new List<(bool Success, int? Id, string Error)>();
            old.Ping();
            old.SendSupportRequest("ann@mail.example", "Stuck", (ok, data, error) => results.Add((ok, data?.id, error)));
            old.NewsletterNew("ann@mail.example", "menu", (ok, data, error) => results.Add((ok, data?.id, error)));
            old.SendSupportRequest("", "Stuck", (ok, data, error) => results.Add((ok, data?.id, error)));
            old.NewsletterNew(null, "menu", (ok, data, error) => results.Add((ok, data?.id, error)));
            RunUntil(() => results.Count == 4 && logs.Contains("onServerPingResponse success"));
            Assert.Equal(new (bool, int?, string)[] { (true, 1, null), (true, 1, null), (false, null, "Missing parameter: email"), (false, null, "Missing parameter: email") },
                results.OrderBy(r => !r.Success).ToArray());
            // Only the request with an email reached the server.
            Assert.Equal(("ann@mail.example", "Stuck"), (Servers.SupportRequests.Single()["email"], Servers.SupportRequests.Single()["details"]));

            // With the old API's host pointed at a closed port, the ping logs a connection error.
            Environment.SetEnvironmentVariable("UNITY_WEB_HOST_MAP", "sunsetracer.example=" + ClosedPortUrl());
            old.Ping();
            RunUntil(() => logs.Contains("onServerPingResponse ERROR Cannot connect to destination host"));
            // Unsubscribing keeps the handler from collecting logs in later tests.
            Application.logMessageReceived -= log;
        }
    }
}
