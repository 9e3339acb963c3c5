/*
 * Tests for the account code (unique id and player key), kept on disk and in PlayerPrefs, and for
 * the save game, kept in a local file and synced with the server. The constructor starts the test
 * servers, creates a Main and an object tagged "server" that carries ServerAPI, then runs one
 * frame so their start-up code runs before any test. Anchor and Provider read through Main, so
 * every test works on Main's own anchor and save. Async provider calls advance only while frames
 * run, so Wait and RunUntil pump frames until a task or request finishes.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using Zenvelin.SBR2;
using Zenvelin.SBR2.server;

namespace Tests.Game
{
    /// <summary>Jobs Z3 (account anchor) and Z4 (save game provider): the game's Main and "server" object, a run folder and the servers' stand-in per test.</summary>
    public class SaveGameTests : GameTest
    {
        /// <summary>
        /// Main owns the anchor provider, the save game provider and the upload log that the tests
        /// read.
        /// </summary>
        readonly Main main;
        /// <summary>
        /// Kept so a test can destroy it and make later server calls fail.
        /// </summary>
        readonly GameObject serverObject;

        public SaveGameTests()
        {
            StartServers();
            main = new GameObject("Main").AddComponent<Main>();
            serverObject = new GameObject("Server") { tag = "server" };
            serverObject.AddComponent<ServerAPI>();
            // Runs one frame so the new components finish starting up before a test sends
            // anything.
            EngineLoop.Frame(0.02f);
        }

        UserAnchor Anchor => main.UserAnchorProvider.UserAnchor;
        SaveGameProvider Provider => main.SaveGameProvider;
        /// <summary>
        /// The same FILENAME serves as the file name here and as the PlayerPrefs key in the tests.
        /// </summary>
        static string AnchorFile => Path.Combine(Application.persistentDataPath, UserAnchor.FILENAME);
        /// <summary>
        /// A fresh provider loads the anchor from storage, so this shows what was persisted rather
        /// than the anchor held in memory.
        /// </summary>
        static string StoredAnchor => ScriptableObject.CreateInstance<UserAnchorProvider>().UserAnchor.ToString();

        static T Wait<T>(Func<Task<T>> start)
        {
            EngineLoop.Frame(0.02f);
            var task = start();
            RunUntil(() => task.IsCompleted);
            // Result rethrows if the task faulted, so a failed call fails the test here.
            return task.Result;
        }


        /// <summary>Another device of the account uploads a save with these gems.</summary>
        static void UploadFromOtherDevice(string code, int gems)
        {
            var save = ScriptableObject.CreateInstance<SaveGame>();
            save.AddResource(Resource.Gem, gems);
            // A code is "uniqueId,playerKey"; the split yields its two parts.
            var request = ServerAPI.Instance.SaveGameSet(code.Split(',')[0], code.Split(',')[1], false, save);
            RunUntil(() => request.Finished);
            Assert.True(request.IsSuccess());
        }

        /// <summary>The account's stored save becomes the given data (as an old game version or a broken store gives it).</summary>
        void StoreData(string code, string data)
        {
            // Built by hand so the raw data string is stored as given, without SaveGame encoding.
            // Increment 0 is sent together with ignoreIncrement 1.
            var request = new SaveGameSetRequest("https://airborne.example/api/", "key", Server.ApiVersion, "0.9");
            request.AddParameter("uniqueId", code.Split(',')[0], true);
            request.AddParameter("playerKey", code.Split(',')[1], true);
            request.AddParameter("increment", "0", true);
            request.AddParameter("ignoreIncrement", "1", true);
            request.AddParameter("data", data, true);
            // Sent with Main as host and no callback; completion is seen only through Finished.
            request.Send(main, null);
            RunUntil(() => request.Finished);
            Assert.True(request.IsSuccess());
        }

        [Fact]
        public void AccountCodeIsKeptForTheNextStart()
        {
            // FromString trims the spaces around both parts, and the value read back from storage
            // is the trimmed code.
            Assert.True(Anchor.FromString(" player-1 , key-1 "));
            Assert.True(main.UserAnchorProvider.Persist());
            Assert.Equal("player-1,key-1", StoredAnchor);
        }

        [Fact]
        public void SaveGoesToTheServerAndComesBack()
        {
            Anchor.FromString(NewPlayer());
            Provider.SaveGame.AddResource(Resource.Gem, 40);
            // Persist writes the local file, Upload sends the save, and Delete removes the local
            // copy, which leaves 0 gems until Download brings back 40.
            Assert.True(Provider.Persist());
            Assert.True(Wait(() => Provider.Upload(CancellationToken.None, false, "gems won")));
            Assert.True(Provider.Delete());
            Assert.Equal(0, Provider.SaveGame.GetResource(Resource.Gem));
            Assert.True(Wait(() => Provider.Download(CancellationToken.None)).IsSuccess());
            Assert.Equal(40, Provider.SaveGame.GetResource(Resource.Gem));
        }

        /// <summary>
        /// Only input with exactly two comma-separated parts, both non-blank after trimming, is
        /// accepted. Anything else, including empty or null, returns false and leaves the earlier
        /// "old,key" anchor unchanged.
        /// </summary>
        [Theory]
        [InlineData(" a , b ", "a,b")]
        [InlineData("a,b,c", "old,key")]
        [InlineData("a, ", "old,key")]
        [InlineData(" ,b", "old,key")]
        [InlineData("ab", "old,key")]
        [InlineData("", "old,key")]
        [InlineData(null, "old,key")]
        public void FromStringTakesExactlyTwoNonBlankParts(string code, string expected)
        {
            var anchor = ScriptableObject.CreateInstance<UserAnchor>();
            anchor.FromString("old,key");
            Assert.Equal(expected == "a,b", anchor.FromString(code));
            Assert.Equal(expected, anchor.ToString());
        }

        [Fact]
        public void AnchorIsReadFromDiskElsePrefs()
        {
            var anchor = ScriptableObject.CreateInstance<UserAnchor>();
            anchor.FromString("prefs,2");
            // One save writes both the file and the PlayerPrefs entry.
            Assert.True(anchor.SaveToDiskAndPrefs());
            Assert.True(File.Exists(AnchorFile));
            Assert.Contains("prefs", PlayerPrefs.GetString(UserAnchor.FILENAME));
            // Rewrites only the file, so disk and prefs now hold different anchors.
            File.WriteAllText(AnchorFile, "{\"UniqueId\":\"disk\",\"PlayerKey\":\"1\"}");

            var loaded = ScriptableObject.CreateInstance<UserAnchor>();
            // When both exist, the disk copy wins. ToStringDebug lists both copies without
            // changing the loaded anchor, as the recheck after it shows.
            Assert.True(loaded.LoadFromDiskOrPrefs());
            Assert.Equal("disk,1", loaded.ToString());
            Assert.Equal("disk: disk,1\nprefs: prefs,2", loaded.ToStringDebug());
            Assert.Equal("disk,1", loaded.ToString());

            // With the file gone, loading falls back to the prefs copy.
            File.Delete(AnchorFile);
            Assert.True(loaded.LoadFromDiskOrPrefs());
            Assert.Equal("prefs,2", loaded.ToString());
            Assert.True(loaded.DeleteFromDiskAndPrefs());
            Assert.False(PlayerPrefs.HasKey(UserAnchor.FILENAME));
            // With neither copy present, loading returns false.
            Assert.False(ScriptableObject.CreateInstance<UserAnchor>().LoadFromDiskOrPrefs());

            loaded.SaveToDiskAndPrefs();
            // Reset(false) clears only the anchor in memory and leaves the stored copies.
            // Reset(true) also deletes the file and the prefs entry.
            loaded.Reset(false);
            Assert.False(loaded.IsValid());
            Assert.Equal("prefs,2", StoredAnchor);
            loaded.Reset(true);
            Assert.False(File.Exists(AnchorFile) || PlayerPrefs.HasKey(UserAnchor.FILENAME));
        }

        [Fact]
        public void AnchorProviderLoadsOncePersistsAndResets()
        {
            var stored = ScriptableObject.CreateInstance<UserAnchor>();
            stored.FromString("a,1");
            stored.SaveToDiskAndPrefs();
            var provider = ScriptableObject.CreateInstance<UserAnchorProvider>();
            // The first read of UserAnchor loads from storage. Later writes to storage do not
            // change that instance, and Persist writes its "a,1" back over "b,2".
            var anchor = provider.UserAnchor;
            Assert.Equal("a,1", anchor.ToString());

            stored.FromString("b,2");
            stored.SaveToDiskAndPrefs();
            Assert.Same(anchor, provider.UserAnchor);
            Assert.Equal("a,1", anchor.ToString());
            Assert.True(provider.Persist());
            Assert.Equal("a,1", StoredAnchor);

            // ResetAnchor follows the same rule: false invalidates the anchor only in memory, and
            // true also removes both stored copies.
            provider.ResetAnchor(false);
            Assert.False(anchor.IsValid());
            Assert.Equal("a,1", StoredAnchor);
            provider.ResetAnchor(true);
            Assert.False(File.Exists(AnchorFile) || PlayerPrefs.HasKey(UserAnchor.FILENAME));
        }

        [Fact]
        public void SaveGameLoadsItsFileOrStartsNew()
        {
            var save = Provider.SaveGame;
            // A new save carries the running Application.version and increment 0, and the provider
            // keeps returning that same instance.
            Assert.Equal((Application.version, 0), (save.GameVersion, save.Increment));
            Assert.Same(save, Provider.SaveGame);
            save.AddResource(Resource.Coin, 12);
            save.AddToIncrement(3);
            Assert.True(Provider.Persist());
            Assert.True(File.Exists(Path.Combine(DataPath, Main.SaveGameFileName)));

            // A fresh provider given the file name loads the persisted save, as on the next start.
            var nextStart = ScriptableObject.CreateInstance<SaveGameProvider>();
            nextStart.FileName = Main.SaveGameFileName;
            Assert.Equal((12, 3), (nextStart.SaveGame.GetResource(Resource.Coin), nextStart.SaveGame.Increment));
            // Reset(true) clears resources but keeps the increment at 3; Reset(false) zeroes the
            // increment too.
            nextStart.SaveGame.Reset(true);
            Assert.Equal((0, 3), (nextStart.SaveGame.GetResource(Resource.Coin), nextStart.SaveGame.Increment));
            nextStart.SaveGame.Reset(false);
            Assert.Equal(0, nextStart.SaveGame.Increment);

            // CreateNew swaps in a new empty instance. Once Delete removes the file,
            // DeleteFromDisk on the old save finds nothing and returns false.
            Provider.CreateNew();
            Assert.NotSame(save, Provider.SaveGame);
            Assert.Equal(0, Provider.SaveGame.GetResource(Resource.Coin));
            Assert.True(Provider.Delete());
            Assert.False(File.Exists(Path.Combine(DataPath, Main.SaveGameFileName)));
            Assert.False(save.DeleteFromDisk(Main.SaveGameFileName));
        }

        [Fact]
        public void DownloadOverwritesOnlyWithALongEnoughSave()
        {
            // Without a valid anchor, Download fails at once; the message arrives as the task's
            // inner exception.
            Assert.Equal("Tried to download savegame with invalid anchor!", Provider.Download(CancellationToken.None).Exception.InnerException.Message);
            var cancelled = new CancellationTokenSource();
            cancelled.Cancel();
            // An already cancelled token does not throw; the task completes with RequestFailed.
            Assert.Equal(RequestError.RequestFailed, Wait(() => Provider.Download(cancelled.Token)).RequestError);

            // No save stored yet: the local one stays; the increment counts the download.
            string code = NewPlayer();
            Anchor.FromString(code);
            var save = Provider.SaveGame;
            save.AddResource(Resource.Coin, 9);
            // With no stored save, the 9 local coins stay and the increment goes from 0 to 1.
            Assert.True(Wait(() => Provider.Download(CancellationToken.None)).IsSuccess());
            Assert.Equal((9, 1), (save.GetResource(Resource.Coin), save.Increment));

            // An older version's save without resources: the local ones are reset, not kept.
            StoreData(code, Request.Base64Encode("{\"GameVersion\":\"0.9\",\"Increment\":7,\"DaysPlayed\":4,\"LastDayPlayed\":1,\"UnlockedRegions\":[\"1_2\"],\"Purchases\":[]}"));
            Assert.True(Wait(() => Provider.Download(CancellationToken.None)).IsSuccess());
            Assert.Equal(("0.9", 7, 0), (save.GameVersion, save.Increment, save.GetResource(Resource.Coin)));
            Assert.True(save.IsRegionUnlocked(1, 2));

            // Data that cannot be decoded ends in the client-side error "decodingFailedOnClient"
            // and a logged decode failure, and the local save keeps version "0.9".
            StoreData(code, "not base64!");
            var broken = Wait(() => Provider.Download(CancellationToken.None));
            Assert.Equal("decodingFailedOnClient", broken.Response.Error);
            Assert.Contains(Errors, e => e.StartsWith("Savegame decode failure!"));
            Assert.Equal("0.9", save.GameVersion);
        }

        [Fact]
        public void FailedAccountSwitchKeepsTheOldAnchor()
        {
            string code = NewPlayer();
            Anchor.FromString(code);
            main.UserAnchorProvider.Persist();

            // Switching to an unknown account fails, and both the anchor in memory and the stored
            // one keep the old code.
            var unknown = Wait(() => Provider.TryToChangeUserAnchorAndDownload(CancellationToken.None, "nobody,key", main.UserAnchorProvider));
            Assert.False(unknown.IsSuccess());
            Assert.Equal(code, Anchor.ToString());
            Assert.Equal(code, StoredAnchor);

            // With the server object gone, the switch ends in the "Exception" error, and the old
            // anchor is still kept.
            UnityEngine.Object.DestroyImmediate(serverObject);
            var failed = Wait(() => Provider.TryToChangeUserAnchorAndDownload(CancellationToken.None, "other,key", main.UserAnchorProvider));
            Assert.Equal("Exception", failed.Response.Error);
            Assert.Equal(code, Anchor.ToString());
            Assert.Equal(code, StoredAnchor);
        }

        [Fact]
        public void UploadLogsItsReasonAndReportsTheResult()
        {
            var cancelled = new CancellationTokenSource();
            cancelled.Cancel();
            // The cancelled and offline uploads return false but still write their "Attempting"
            // lines. The log shows one line with the reason, then two without, followed by the
            // single completed upload.
            Assert.False(Wait(() => Provider.Upload(cancelled.Token, false, "level won")));
            Anchor.FromString(NewPlayer());
            ServerAPI.OfflineMode = true;
            Assert.False(Wait(() => Provider.Upload(CancellationToken.None)));
            ServerAPI.OfflineMode = false;

            Provider.SaveGame.AddToIncrement(5);
            Assert.True(Wait(() => Provider.Upload(CancellationToken.None)));
            // After 5 was uploaded, a save with increment 2 is refused, and the log line starts
            // with "Upload failed: ".
            Provider.SaveGame.Increment = 2;
            Assert.False(Wait(() => Provider.Upload(CancellationToken.None, false, "stale")));
            Assert.StartsWith("Attempting upload because: level won\nAttempting upload without reason.\nAttempting upload without reason.\nUpload complete.\n"
                + "Attempting upload because: stale\nUpload failed: ", main.SaveGameUploadLog.ToString());
        }

        [Fact]
        public void UploadWithoutAnchorCallsBackInvalidParameters()
        {
            Request answer = null;
            // With no anchor, the callback runs before this call returns, so answer is set without
            // running any frames.
            Provider.Upload(false, r => answer = r, "no account");
            Assert.Equal(RequestError.InvalidParameters, answer.RequestError);
            Assert.EndsWith("Upload failed: InvalidParameters InvalidParameters\n", main.SaveGameUploadLog.ToString());
        }

        [Fact]
        public void TwoPlayersSwitchAccounts()
        {
            // Player b's save is uploaded from a separate SaveGame. The switch to b downloads its
            // 25 gems and persists b's code. An invalid code changes nothing, and switching back
            // to a downloads the 10 gems uploaded earlier.
            string a = NewPlayer(), b = NewPlayer();
            UploadFromOtherDevice(b, 25);
            Anchor.FromString(a);
            main.UserAnchorProvider.Persist();
            Provider.SaveGame.AddResource(Resource.Gem, 10);
            Assert.True(Wait(() => Provider.Upload(CancellationToken.None, false, "A plays")));

            Assert.True(Wait(() => Provider.TryToChangeUserAnchorAndDownload(CancellationToken.None, b, main.UserAnchorProvider)).IsSuccess());
            Assert.Equal(25, Provider.SaveGame.GetResource(Resource.Gem));
            Assert.Equal(b, StoredAnchor);

            var bad = Wait(() => Provider.TryToChangeUserAnchorAndDownload(CancellationToken.None, "not a code", main.UserAnchorProvider));
            Assert.Equal("Invalid input", bad.Response.Error);
            Assert.Equal(b, Anchor.ToString());
            Assert.Equal(25, Provider.SaveGame.GetResource(Resource.Gem));

            Assert.True(Wait(() => Provider.TryToChangeUserAnchorAndDownload(CancellationToken.None, a, main.UserAnchorProvider)).IsSuccess());
            Assert.Equal(10, Provider.SaveGame.GetResource(Resource.Gem));
        }
    }
}
