/*
 * Shows a level's challenges in the level details view and starts one when its row is clicked.
 * SetData stores the start callback, level config and level data, then updateVisuals fills the
 * child UiLevelChallengeEntry rows with one challenge each from Config.GetChallenges and hides any
 * extra rows. A row plays its completion animation when runtime data flags a pending completion
 * display and the last race's new challenge matches the row on type, difficulty, region and level.
 * The title, the completed count and the medal follow the rows. As a UI event receiver, it handles
 * only pointer clicks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MinoLor;
using System;
using TMPro;
using Zenvelin.InputSystem;

namespace Zenvelin.SBR2
{
    public class UiLevelDetailsChallenges : MonoBehaviour, IUiEventReceiver
    {
        public RuntimeDataProvider RuntimeDataProvider;
        public TextMeshProUGUI TitleTf;
        public TextMeshProUGUI CompletedChallengesTf;
        public ContentSizeFitterForChildren ContentSizeFitter;
        public Image MedalImg;

        /// <summary>
        /// It stays null until SetData runs, and the null-conditional call in OnPointerClick then
        /// skips it.
        /// </summary>
        protected Action<ChallengeConfig, LevelConfig> onStartChallenge;
        protected LevelConfig levelConfig;
        protected LevelData levelData;
        protected List<UiLevelChallengeEntry> challengeEntries;
        protected List<ChallengeConfig> challengeConfigs;

        public void SetData(Action<ChallengeConfig, LevelConfig> onStartChallenge, LevelConfig levelConfig, LevelData levelData)
        {
            this.onStartChallenge = onStartChallenge;
            this.levelConfig = levelConfig;
            this.levelData = levelData;

            updateVisuals(levelConfig, levelData);
        }

        public void updateVisuals(LevelConfig levelConfig, LevelData levelData)
        {
            challengeConfigs = Config.GetChallenges(levelConfig);
            
            bool newlyUnlocked = false;

            // Passing true includes inactive entries, so an entry hidden by an earlier call with
            // fewer challenges is still found and shown again.
            var entries = GetComponentsInChildren<UiLevelChallengeEntry>(true);
            // Rows pair with challenges by index. Example: with three rows and two challenges,
            // rows 0 and 1 are filled and row 2 is hidden. With more challenges than rows, the
            // extra challenges get no row, but the count text still includes them.
            for (int i = 0; i < entries.Length; i++)
            {
                if (i < challengeConfigs.Count)
                {
                    entries[i].gameObject.SetActive(true);
                    // Animate new unlock
                    bool newUnlock =    RuntimeDataProvider.Data.NeedsToShowChallengeCompletedInLevelDetails &&
                                        RuntimeDataProvider.Data.RaceResult.CompletedNewChallenge != null &&
                                        RuntimeDataProvider.Data.RaceResult.CompletedNewChallenge.ChallengeType == challengeConfigs[i].ChallengeType &&
                                        RuntimeDataProvider.Data.RaceResult.CompletedNewChallenge.Difficulty == challengeConfigs[i].Difficulty &&
                                        RuntimeDataProvider.Data.RaceResult.CompletedNewChallenge.Region == challengeConfigs[i].Region &&
                                        RuntimeDataProvider.Data.RaceResult.CompletedNewChallenge.Level == challengeConfigs[i].Level;

                    if (newUnlock) {
                        newlyUnlocked = true;
                    }

                    // Completion is looked up in levelData by challenge type, and the row is
                    // clickable only when the level is unlocked.
                    entries[i].SetData(levelData.HasCompletetedChallenge(challengeConfigs[i].ChallengeType), challengeConfigs[i], RuntimeDataProvider.Data.NeedsToShowChallengeCompletedInLevelDetails & newUnlock, levelData.Unlocked);
                }
                else
                {
                    entries[i].gameObject.SetActive(false);
                }
            }
            Localize.SetTermAndLocalizeFont(TitleTf, "ChallengesDetails", Localize.Font.FontTextBold);
            // The term receives the completed count and the total, for example "1" and "3" when
            // one of three challenges is done.
            Localize.SetTermAndLocalizeFont(CompletedChallengesTf, "CompletedChallenges", Localize.Font.FontText, Localize.Preset.Default, new[] { levelData.NumOfCompletedChallenges().ToString(), challengeConfigs.Count.ToString() });
            // The medal appears only once every challenge of the level is completed.
            MedalImg.gameObject.SetActive(levelData.HasCompletetedAllChallenges());
            if(newlyUnlocked)
            {
                Debug.Log("TODO: show MEDAL UNLOCKED effect.");
            } 
        }

        public void OnEnable()
        {
            // Recomputes the content size each time the panel becomes active.
            ContentSizeFitter.Refresh();
        }

        public bool OnPointerClick(GameObject target)
        {
            bool clicked = false;
            // A hit counts only if the target lies under this object and itself carries a
            // UiLevelChallengeEntry. A nested element without that component makes the method
            // return false.
            if (target.transform.IsChildOf(transform))
            {
                UiLevelChallengeEntry challengeEntry = target.GetComponent<UiLevelChallengeEntry>();
                if (challengeEntry != null)
                {
                    onStartChallenge?.Invoke(challengeEntry.ChallengConfig, levelConfig);
                    
                    clicked = true;
                }
            }

            return clicked;
        }
        /// <summary>
        /// Every other pointer and touch event returns false, so none of them is consumed here.
        /// </summary>
        public bool OnPointerDown(GameObject target) {
            return false;
        }
        public bool OnPointerUp(GameObject target) {
            return false;
        }
        public bool OnTouchStart(GameObject target) {
            return false;
        }
        public bool OnTouchEnd(GameObject target) {
            return false;
        }
    }
}
