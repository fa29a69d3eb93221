/*
 * Opened when the player runs out of lives. The time of entry is recorded so that a successful
 * rewarded video can restore lives, move the level's timing past the pause, and resume play.
 * Giving up swaps this dialog for the game over dialog. WasSaveLivesAlreadyUsed is set here and
 * cleared by MainLogicController at the start of each match.
 */
using NordeTix.Logic;
using NordeTix.Ui;
using UnityEngine;

namespace NordeTix
{
    /// <summary>
    /// Offers one revive a match for a rewarded video; giving up opens the game over dialog.
    /// </summary>
    public class OutOfLivesDialogState : DialogState
    {
        [SerializeField] private UiButton watchVideoButton;
        [SerializeField] private UiButton giveUpButton;
        /// <summary>
        /// The number of lives a revive grants; it can be set in the inspector.
        /// </summary>
        [SerializeField] private int livesRestored = 5;

        private float timeOfEnter;

        public override void OnEnterDialogState()
        {
            base.OnEnterDialogState();
            // Unscaled time is used so the measurement holds even if time scale is changed while
            // the dialog is open.
            timeOfEnter = Time.unscaledTime;
            watchVideoButton.interactable = JuicyManager<TapDaqManager>.Instance.IsRewardedVideoAvailable();
            watchVideoButton.BindEvent(OnWatchVideoClicked);
            giveUpButton.BindEvent(OnGiveUpClicked);
        }

        private void OnWatchVideoClicked()
        {
            JuicyManager<TapDaqManager>.Instance.DisplayRewardedVideo(OnRewardedVideoValidated);
        }

        /// <summary>
        /// The time spent in this dialog does not count toward the match's speed.
        /// </summary>
        private void OnRewardedVideoValidated(bool valid)
        {
            // A failed or skipped video leaves the dialog open, so the player can still give up.
            if (!valid)
            {
                return;
            }

            PlayerStatsController playerStatsController = JuicyManager<PlayerManager>.Instance.PlayerStatsController;
            playerStatsController.WasSaveLivesAlreadyUsed = true;
            playerStatsController.AddLives(livesRestored, true);
            // The offset is the real time spent in the dialog: entered at 100.0 and validated at
            // 130.5 gives 30.5.
            JuicyManager<PlayerManager>.Instance.CharacterController.LevelController.SetSavemeTimeOffset(Time.unscaledTime - timeOfEnter);

            JuicyManager<GameStateManager>.Instance.CloseCurrentDialog();
            // Gameplay is marked active again only after the dialog is closed.
            playerStatsController.IsPlayerInActiveGameplay = true;
        }

        private void OnGiveUpClicked()
        {
            JuicyManager<GameStateManager>.Instance.CloseCurrentDialog();
            // This dialog is closed before the game over dialog opens, so the two are never open
            // together.
            JuicyManager<GameStateManager>.Instance.OpenDialog(GameStateId.DIALOG_GAME_OVER);
        }
    }
}
