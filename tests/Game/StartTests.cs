using System;
using System.IO;
using UnityEngine;
using Zenvelin.SBR2;
using Xunit;

namespace Tests.Game
{
    /// <summary>Z25: the scene's main object starts the game's services, and the code reaches them through Main.Instance.</summary>
    public class StartTests : GameTest
    {
        [Fact]
        public void Main_CreatedByTheScene_StartsProvidersSoundAndPurchasing()
        {
            new GameObject("Main").AddComponent<Main>();
            EngineLoop.Frame(0.02f);

            var main = Main.Instance;
            Assert.NotNull(main);
            Assert.NotNull(main.Purchasing);
            Assert.False(main.UserAnchorProvider.UserAnchor.IsValid());

            // The save game provider writes the save where the engine keeps persistent data.
            var provider = main.SaveGameProvider;
            provider.SaveGame.AddResource(Resource.Coin, 42);
            Assert.True(provider.Persist());
            Assert.True(File.Exists(Path.Combine(DataPath, provider.FileName)));

            main.SoundPlayer.Play(Config.AudioEffectCollectCoin, 0.5f, 0f, 1.2f);
            var source = main.GetComponent<AudioSource>();
            Assert.True(source.isPlaying);
            Assert.Equal("Audio/" + Config.AudioEffectCollectCoin, source.clip.name);
            Assert.Equal(1.2f, source.pitch);

            // The next start loads the persisted save.
            EngineLoop.Clear();
            new GameObject("Main").AddComponent<Main>();
            EngineLoop.Frame(0.02f);
            Assert.Equal(42, Main.Instance.SaveGameProvider.SaveGame.GetResource(Resource.Coin));
        }
    }
}
