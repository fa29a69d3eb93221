/*
 * Logic for the home state, in which only the enter hook and Play do any work; the update and exit
 * hooks are empty.
 */
using NordeTix.Logic;

namespace NordeTix
{
    /// <summary>
    /// Home: restores an interrupted match's rewards on arrival and starts a match on Play.
    /// </summary>
    public class HomeLogicController : LogicController
    {
        public void Play()
        {
            PlayerStatsController playerStatsController = JuicyManager<PlayerManager>.Instance.PlayerStatsController;
            // The session flag and the play count are updated before the state switch, so both
            // already hold when the match state enters.
            playerStatsController.UserPressedPlayThisSession = true;
            playerStatsController.IncrementPlayCount();
            JuicyManager<GameStateManager>.Instance.SwitchGameState(GameStateId.MAIN_GAME);
        }

        public override void OnAwakeLogicController()
        {
        }

        public override void OnEnterLogicController()
        {
            // Runs on every return to Home, including the first launch, so any rewards still
            // pending are restored before the player can start again.
            JuicyManager<PlayerManager>.Instance.PlayerStatsController.RestoreCoinsAndScoreIfNeeded();
        }

        public override void UpdateLogicController()
        {
        }

        public override void FixedUpdateLogicController()
        {
        }

        public override void OnExitLogicController()
        {
        }
    }
}
