using System;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// The menu's footer with the button that opens the meta menu.
    /// </summary>
    public class UiFooter : UiPanel
    {
        public enum State
        {
            Default,
            Hidden
        }

        protected Action onOpenMetaMenu;

        public void InitDelegates(Action onOpenMetaMenu)
        {
            this.onOpenMetaMenu = onOpenMetaMenu;
        }

        public void SetState(State state)
        {
            gameObject.SetActive(state == State.Default);
        }

        /// <summary>
        /// The meta menu button's click.
        /// </summary>
        public void OnMetaMenuButtonClicked()
        {
            if (InputEnabled)
            {
                onOpenMetaMenu?.Invoke();
            }
        }
    }
}
