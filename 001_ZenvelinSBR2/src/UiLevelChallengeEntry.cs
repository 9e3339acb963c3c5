/*
 * Renders one row of a level's challenge list. SetData stores the challenge config, writes its
 * localized text, sets the checkbox and the button's interactability, and plays the check-mark
 * animation only for a challenge completed just now. The text switch picks a localization term per
 * challenge type. Balls2 and Balls3 pass the challenge's Value, formatted as a time, as the term's
 * argument. Deco objects are shown only for the matching type.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using MinoLor;
using UnityEngine.UI;
using TMPro;

namespace Zenvelin.SBR2
{
    public class UiLevelChallengeEntry : MonoBehaviour
    {
        public List<UiGameChallengesEnd.ChallengeTypeToGameObject> ChallengeDeco;
        public Button Button;
        public Image BgButtonImage;
        public UiCheckbox Checkbox;
        public TextMeshProUGUI Text;
        [NonSerialized]
        public ChallengeConfig ChallengConfig;
        public Animation CheckMarkAnimation;

        public void SetData(bool completed, ChallengeConfig challengeConfig, bool completedJustNow, bool interactable)
        {
            ChallengConfig = challengeConfig;

            setTextForChallenge(Text, challengeConfig);
            Checkbox.Checked = completed;
            Button.interactable = interactable;
            if(completedJustNow) CheckMarkAnimation.Play();
        }

        protected void setTextForChallenge(TextMeshProUGUI tf, ChallengeConfig challengeConfig)
        {
            switch (challengeConfig.ChallengeType)
            {
                case ChallengeType.Balls1:
                    Localize.SetTermAndLocalizeFont(tf, "ChallengeBalls1", Localize.Font.FontText);
                break;

                case ChallengeType.Balls2:
                    Localize.SetTermAndLocalizeFont(tf, "ChallengeBalls2", Localize.Font.FontText, Localize.Preset.Default, new[] { UtilsGame.FormatTime(challengeConfig.Value) });
                break;

                case ChallengeType.Balls3:
                    Localize.SetTermAndLocalizeFont(tf, "ChallengeBalls3", Localize.Font.FontText, Localize.Preset.Default, new[] { UtilsGame.FormatTime(challengeConfig.Value) });
                break;

                default:
                    // An unlisted type shows a plain, unlocalized string that includes the enum
                    // name.
                    Localize.SetTextAndLocalizeFont(tf, "Unkown challenge: " + challengeConfig.ChallengeType, Localize.Font.FontText);
                break;
            }

            // Every deco entry is switched on or off, so reusing a row for another type hides the
            // previous type's deco.
            foreach (var item in ChallengeDeco)
            {
                item.GameObject.SetActive(item.ChallengeType == challengeConfig.ChallengeType);
            }
            
        }
    }
}
