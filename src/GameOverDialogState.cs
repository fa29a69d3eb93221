/*
 * Reads the finished match's score and coins from PlayerStatsController when the dialog opens and
 * binds both buttons. The matchRewardApplied flag links the entry and the continue button: the
 * first continue raises OnMatchRewardApplied and then lets the toy dialog decide whether the
 * dialog stays open. Ads go through TapDaqManager, and the state change through GameStateManager.
 */
using NordeTix.Logic;
using NordeTix.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace NordeTix
{
    /// <summary>
    /// Shows the match's score and coins, doubles the coins for a rewarded video, and on continue
    /// applies the match reward, shows the toys it unlocked, then goes back to Home.
    /// </summary>
    public class GameOverDialogState : DialogState
    {
        [SerializeField] private Text scoreText;
        [SerializeField] private Text coinsText;
        [SerializeField] private UiButton doubleCoinsButton;
        [SerializeField] private UiButton continueButton;
        [SerializeField] private ToyCollectionDialogController toyCollectionDialogController;

        private bool matchRewardApplied;

        public override void OnEnterDialogState()
        {
            base.OnEnterDialogState();
            // Cleared on each entry so that each game over hands out the reward exactly once.
            matchRewardApplied = false;

            PlayerStatsController playerStatsController = JuicyManager<PlayerManager>.Instance.PlayerStatsController;
            scoreText.text = Utility.NumberToStringWithSeparator(playerStatsController.GetCurentMatchScore(), false);
            coinsText.text = Utility.NumberToStringWithSeparator(playerStatsController.GetCurrentMatchCoins(), true);
            // Whether a video is ready is checked only on entry; if none is ready, the button
            // stays disabled for the whole dialog.
            doubleCoinsButton.interactable = JuicyManager<TapDaqManager>.Instance.IsRewardedVideoAvailable();
            doubleCoinsButton.BindEvent(OnDoubleCoinsClicked);
            continueButton.BindEvent(OnContinueClicked);
        }

        private void OnDoubleCoinsClicked()
        {
            JuicyManager<TapDaqManager>.Instance.DisplayRewardedVideo(valid =>
            {
                // Only a valid video doubles the coins, and the button is then disabled, so coins
                // can be doubled at most once; a failed video leaves the button usable.
                if (valid)
                {
                    JuicyManager<PlayerManager>.Instance.PlayerStatsController.DoubleCurrentMatchCoins();
                    coinsText.text = Utility.NumberToStringWithSeparator(JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetCurrentMatchCoins(), true);
                    doubleCoinsButton.interactable = false;
                }
            });
        }

        /// <summary>
        /// The first continue applies the reward; when it unlocked toys they are shown and the
        /// next continue leaves.
        /// </summary>
        private void OnContinueClicked()
        {
            if (!matchRewardApplied)
            {
                matchRewardApplied = true;
                // Once the reward has been handed out, doubling would no longer change it, so the
                // button is closed off first.
                doubleCoinsButton.interactable = false;
                // An event with no subscribers is null, so it is invoked only when something
                // listens.
                if (JuicyManager<GameLogicEventManager>.Instance.OnMatchRewardApplied != null)
                {
                    JuicyManager<GameLogicEventManager>.Instance.OnMatchRewardApplied();
                }

                // A true result means unlocked toys are now on screen, so the dialog stays open;
                // because the flag is already set, the next click skips this block and leaves.
                if (toyCollectionDialogController.Refresh())
                {
                    return;
                }
            }

            // The interstitial is requested before the dialog closes and the game returns to HOME.
            JuicyManager<TapDaqManager>.Instance.DisplayVideoInterstitial();
            JuicyManager<GameStateManager>.Instance.CloseCurrentDialog();
            JuicyManager<GameStateManager>.Instance.SwitchGameState(GameStateId.HOME);
        }
    }
}
