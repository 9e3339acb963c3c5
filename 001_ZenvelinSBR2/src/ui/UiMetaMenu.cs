/*
 * Routes the meta menu's four buttons to callbacks given through InitDelegates and closes the menu
 * itself. Each handler does nothing while InputEnabled is false, and a click before InitDelegates
 * does nothing because every callback is null-checked.
 */
using System;

namespace Zenvelin.SBR2
{
    /// <summary>
    /// The meta menu: feedback, settings, quit and account.
    /// </summary>
    public class UiMetaMenu : UiPanel
    {
        protected Action onOpenFeedback;
        protected Action openSettings;
        protected Action onQuitGame;
        protected Action openAccount;

        /// <summary>
        /// Calling this again replaces all four callbacks at once.
        /// </summary>
        public void InitDelegates(Action onOpenFeedback, Action openSettings, Action onQuitGame, Action openAccount)
        {
            this.onOpenFeedback = onOpenFeedback;
            this.openSettings = openSettings;
            this.onQuitGame = onQuitGame;
            this.openAccount = openAccount;
        }

        public void OnFeedbackButtonClicked()
        {
            if (InputEnabled) onOpenFeedback?.Invoke();
        }

        public void OnSettingsButtonClicked()
        {
            if (InputEnabled) openSettings?.Invoke();
        }

        public void OnQuitButtonClicked()
        {
            if (InputEnabled) onQuitGame?.Invoke();
        }

        public void OnAccountButtonClicked()
        {
            if (InputEnabled) openAccount?.Invoke();
        }

        public void OnCloseButtonClicked()
        {
            // Closing needs no callback; the panel switches itself off through SetActiveAndInput.
            if (InputEnabled) SetActiveAndInput(false);
        }
    }
}
