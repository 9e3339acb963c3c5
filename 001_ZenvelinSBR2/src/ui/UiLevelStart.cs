using System;
using UnityEngine;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// A request to start a level, with the challenge to play or null.
    /// </summary>
    public delegate void OnLevelStartRequested(LevelConfig levelConfig, ChallengeConfig challengeConfig);

    /// <summary>
    /// The regions' level map.
    /// </summary>
    public class UiRegions : MonoBehaviour
    {
        protected OnLevelStartRequested onLevelStartRequested;

        public void InitDelegates(OnLevelStartRequested onLevelStartRequested)
        {
            this.onLevelStartRequested = onLevelStartRequested;
        }

        public void StartLevel(LevelConfig levelConfig, ChallengeConfig challengeConfig)
        {
            onLevelStartRequested?.Invoke(levelConfig, challengeConfig);
        }
    }

    /// <summary>
    /// The inventory before and during a race: start the level, open the settings at a tab,
    /// cancel the race.
    /// </summary>
    public class UiInventory : MonoBehaviour
    {
        protected OnLevelStartRequested onLevelStartRequested;
        protected Action<int> openSettings;
        protected Action onCancelRace;

        public void InitDelegates(OnLevelStartRequested onLevelStartRequested, Action<int> openSettings, Action onCancelRace)
        {
            this.onLevelStartRequested = onLevelStartRequested;
            this.openSettings = openSettings;
            this.onCancelRace = onCancelRace;
        }

        public void StartLevel(LevelConfig levelConfig, ChallengeConfig challengeConfig)
        {
            onLevelStartRequested?.Invoke(levelConfig, challengeConfig);
        }

        public void OnSettingsButtonClicked(int tabId)
        {
            openSettings?.Invoke(tabId);
        }

        public void OnCancelRaceButtonClicked()
        {
            onCancelRace?.Invoke();
        }
    }

    /// <summary>
    /// The competition's events.
    /// </summary>
    public class UiCompetition : MonoBehaviour
    {
        protected OnLevelStartRequested onLevelStartRequested;

        public void InitCustomDelegates(OnLevelStartRequested onLevelStartRequested)
        {
            this.onLevelStartRequested = onLevelStartRequested;
        }

        public void StartLevel(LevelConfig levelConfig, ChallengeConfig challengeConfig)
        {
            onLevelStartRequested?.Invoke(levelConfig, challengeConfig);
        }
    }
}
