/*
 * Sets up the home screen state. On awake it sets a 60 fps target with vSync off, since
 * targetFrameRate only takes effect when vSyncCount is 0, and initializes TapDaqManager. On Start
 * it opens the privacy policy dialog until the player has accepted it, and on each entry it calls
 * TrySetSystemLanguage with English.
 */
using UnityEngine;
using NordeTix.Logic;
using NordeTix.Localization;

namespace NordeTix
{
    public class HomeGameState : GameState
    {
        #region Inherited Methods

        public override void OnAwakeGameState()
        {
            base.OnAwakeGameState();

            Application.targetFrameRate = 60;
            QualitySettings.vSyncCount = 0;
            JuicyManager<TapDaqManager>.Instance.Initialize();
        }

        private void Start()
        {
            if (!JuicyManager<PlayerManager>.Instance.PlayerStatsController.PrivacyPolicyAndTosAccepted)
            {
                JuicyManager<GameStateManager>.Instance.OpenDialog(DialogId.PrivacyPolicy);
            }
        }

        public override void OnEnterGameState()
        {
            base.OnEnterGameState();

            JuicyManager<LocalizationManager>.Instance.TrySetSystemLanguage(LocalizationLanguage.English);
        }

        #endregion
    }
}
