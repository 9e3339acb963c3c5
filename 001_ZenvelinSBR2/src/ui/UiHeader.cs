using System;
using System.Collections.Generic;
using MinoLor.Tweening;
using TMPro;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// The menu's header with the player's resources.
    /// </summary>
    public class UiHeader : UiPanel
    {
        public enum State
        {
            Default,
            NoResources,
            Hidden
        }

        [Serializable]
        public class ResourceDisplay
        {
            public Resource Resource;
            public TextMeshProUGUI Text;
        }

        public SaveGameProvider SaveGameProvider;
        public List<ResourceDisplay> ResourceDisplays = new List<ResourceDisplay>();
        /// <summary>
        /// Show and hide the resources.
        /// </summary>
        public List<UiTween> ResourceTweens = new List<UiTween>();

        public State CurrentState { get; protected set; }

        public void UpdateDisplayedResoures()
        {
            foreach (var display in ResourceDisplays)
            {
                display.Text.text = SaveGameProvider.SaveGame.GetResource(display.Resource).ToString();
            }
        }

        /// <summary>
        /// Hidden hides the header; NoResources shows it with the resources tweened out. Without
        /// force, setting the current state again does nothing; without animated, the tweens jump
        /// to their end.
        /// </summary>
        public void SetState(State state, bool animated, bool force)
        {
            if (state == CurrentState && !force)
            {
                return;
            }
            CurrentState = state;
            gameObject.SetActive(state != State.Hidden);
            if (state == State.Default)
            {
                UiTween.In(ResourceTweens, animated ? -1f : 0f);
            }
            else
            {
                UiTween.Out(ResourceTweens, animated ? -1f : 0f);
            }
        }
    }
}
