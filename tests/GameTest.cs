using System;
using System.IO;
using Zenvelin.SBR2;
using Zenvelin.SBR2.server;

namespace Tests
{
    /// <summary>
    /// A run of the game: its own persistent data folder (save game, anchor, prefs) and, when started, the
    /// servers' stand-in with the game's hosts pointed at it. Both are cleaned up after the test.
    /// </summary>
    public abstract class GameTest : EngineTest
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        protected GameServer.StandInServer Servers;

        protected GameTest() => Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);

        protected void StartServers()
        {
            Servers = new GameServer.StandInServer();
            Servers.Start();
            Environment.SetEnvironmentVariable("UNITY_WEB_HOST_MAP", Servers.HostMap("airborne.example", "sunsetracer.example"));
        }

        /// <summary>A new account on the servers through the game's ServerAPI, as its code "id,key".</summary>
        protected static string NewPlayer(string name = null)
        {
            var request = ServerAPI.Instance.PlayerNew(name, null, null);
            RunUntil(() => request.Finished);
            var player = request.GetData<PlayerData>();
            return player.uniqueId + "," + player.playerKey;
        }

        public override void Dispose()
        {
            base.Dispose();
            Servers?.Stop();
            Config.OfflineMode = ServerAPI.OfflineMode = false;
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
            Environment.SetEnvironmentVariable("UNITY_WEB_HOST_MAP", null);
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
