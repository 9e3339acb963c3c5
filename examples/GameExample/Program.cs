// The game's example: starts the game servers' stand-in, does the engine's part (creates the scene's
// main object and the "server" object, runs frames) and prints what the game did.
using System;
using System.IO;
using UnityEngine;
using Zenvelin.SBR2;
using Zenvelin.SBR2.oldserver;
using Zenvelin.SBR2.server;

var servers = new GameServer.StandInServer();
servers.Start();
Environment.SetEnvironmentVariable("UNITY_WEB_HOST_MAP", servers.HostMap("airborne.example", "sunsetracer.example"));
// The stand-in servers start empty, so the game starts without an earlier run's account and save.
var dataPath = Path.Combine(Path.GetTempPath(), "game-example");
if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);

new GameObject("Main").AddComponent<Main>();
var serverObject = new GameObject("Server") { tag = "server" };
serverObject.AddComponent<ServerAPI>();
serverObject.AddComponent<OldServerAPI>();
EngineLoop.Frame(0.02f);

// Frames run faster than real time; the servers answer in real time.
void RunUntil(Func<bool> done) { for (int i = 0; i < 500 && !done(); i++) { EngineLoop.Frame(0.02f); System.Threading.Thread.Sleep(10); } }

var ping = ServerAPI.Instance.UpdateIsOnline();
RunUntil(() => ping.Finished);
Console.WriteLine($"Online: {ServerAPI.IsOnline}");

var anchor = Main.Instance.UserAnchorProvider.UserAnchor;
if (!anchor.IsValid())
{
    var playerNew = ServerAPI.Instance.PlayerNew("Rider", null, null);
    RunUntil(() => playerNew.Finished);
    var player = playerNew.GetData<PlayerData>();
    anchor.FromString(player.uniqueId + "," + player.playerKey);
    Main.Instance.UserAnchorProvider.Persist();
}
Console.WriteLine($"Account: {anchor}");

var provider = Main.Instance.SaveGameProvider;
var saveGame = provider.SaveGame;
Console.WriteLine($"Save game loaded: version {saveGame.GameVersion}, gems {saveGame.GetResource(Resource.Gem)}");
saveGame.AddResource(Resource.Gem, 100);
provider.Persist();
provider.Upload("example");
RunUntil(() => Main.Instance.SaveGameUploadLog.ToString().Contains("Upload"));
Console.WriteLine($"Persisted and uploaded: gems {saveGame.GetResource(Resource.Gem)}, increment {saveGame.Increment}");
Console.Write(Main.Instance.SaveGameUploadLog);
servers.Stop();
