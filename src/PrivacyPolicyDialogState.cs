using NordeTix.Logic;
using NordeTix.Ui;
using UnityEngine;

namespace NordeTix
{
    /// <summary>
    /// Asks the player to accept the privacy policy and terms; accepting is kept in the game data.
    /// </summary>
    public class PrivacyPolicyDialogState : DialogState
    {
        [SerializeField] private UiButton acceptButton;

        public override void OnEnterDialogState()
        {
            base.OnEnterDialogState();
            acceptButton.BindEvent(OnAcceptClicked);
        }

        private void OnAcceptClicked()
        {
            JuicyManager<PlayerManager>.Instance.PlayerStatsController.PrivacyPolicyAndTosAccepted = true;
            JuicyManager<GameStateManager>.Instance.CloseCurrentDialog();
        }
    }
}
