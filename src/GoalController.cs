/*
 * Applies match rules in response to game logic events. Starting a match marks the player as in
 * active gameplay. Destroying a toy adds its score and coins and may raise a one-time high-score
 * UI event. A toy escaping costs a life and plays the life-lost animation; on the last life it
 * raises OnGameOver and, after one real-time second, opens either the out-of-lives dialog or the
 * game-over dialog. Separately, Tapdaq ad display and close pause and resume the current game
 * state while the player is in active gameplay.
 */
#pragma warning disable 649

using Tapdaq;
using System.Collections;
using UnityEngine;

using NordeTix.Logic;

namespace   NordeTix
/*************************/
{
    public class GoalController : MonoBehaviour
    /*************************************/
    {
        /// <summary>
        /// Keeps OnHighScoreReached from firing more than once per match; OnGameStart clears it.
        /// </summary>
        private bool highScoreEventTriggered;

        #region UNITY METHODS
        /***********************/


        private void Awake()
        /******************/
        {
            // Ad callbacks are hooked in Awake and removed only in OnDestroy, so they keep firing
            // while this component is disabled.
            TDCallbacks.AdDidDisplay += AdDidDisplay;
            TDCallbacks.AdClosed += AdClosed;
        }

        private void OnDestroy()
        /*********************/
        {
            TDCallbacks.AdDidDisplay -= AdDidDisplay;
            TDCallbacks.AdClosed -= AdClosed;
        }

        private void OnEnable()
        /***********************/
        {
            // Game events are subscribed only while this component is enabled, unlike the ad
            // callbacks.
            JuicyManager<GameLogicEventManager>.Instance.OnGameStart += OnGameStart;
            JuicyManager<GameLogicEventManager>.Instance.OnToyDestroyed += OnToyDestroyed;
            JuicyManager<GameLogicEventManager>.Instance.OnToyEscaped += OnToyEscaped;
        }

        private void OnDisable()
        /************************/
        {
            JuicyManager<GameLogicEventManager>.Instance.OnToyEscaped -= OnToyEscaped;
            JuicyManager<GameLogicEventManager>.Instance.OnToyDestroyed -= OnToyDestroyed;
            JuicyManager<GameLogicEventManager>.Instance.OnGameStart -= OnGameStart;
        }

        #endregion  //UNITY METHODS


        #region GAME LOGIC EVENT HANDREDS
        /*******************************/


        private void OnGameStart()
        /************************/
        {
            this.highScoreEventTriggered = false;

            // This flag decides whether ad display pauses the game; the end-of-match dialog
            // coroutines clear it.
            JuicyManager<PlayerManager>.Instance.PlayerStatsController.IsPlayerInActiveGameplay = true;
        }

        private void OnToyDestroyed(ToyController toyController)
        /****************************************************/
        {           
            JuicyManager<PlayerManager>.Instance.PlayerStatsController.AddCurrentMatchScore(toyController.ScoreReward);
            JuicyManager<PlayerManager>.Instance.PlayerStatsController.AddCurrentMatchCoins(toyController.CoinsReward);

            //HighScore Callback
            bool isFirstSession = JuicyManager<PlayerManager>.Instance.PlayerStatsController.IsFirstSession();
            // The comparison comes after this toy's score is added, so the toy that first pushes
            // the match score above the stored high score triggers the event. With a high score of
            // 500 and a match score of 490, a 20-point toy makes 510 and fires it.
            bool isNewHighScore = JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetCurentMatchScore() > JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetHighScore();
            // Never fires during the first session.
            if (isNewHighScore && !highScoreEventTriggered && !isFirstSession)
            {
                highScoreEventTriggered = true;
                if (JuicyManager<GameUiEventManager>.Instance.OnHighScoreReached != null)
                {
                    JuicyManager<GameUiEventManager>.Instance.OnHighScoreReached();
                }
            }

            //Check Tutorials
            if (toyController.isTutorial)
            {
                // The flag is cleared before the tutorial is reported, so the same toy cannot
                // complete its tutorial twice.
                toyController.isTutorial = false;
                JuicyManager<PlayerManager>.Instance.PlayerStatsController.CompleteLevelTutorial(toyController.tutorialId);
            }
        }

        private void OnToyEscaped(ToyController toyController)
        /***************************************************/
        {
            // With no lives left, further escapes return at once, so OnGameOver and the dialogs
            // run only for the escape that takes the last life.
            if (JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetLives() == 0)
            {
                return;
            }

            int livesLeft = JuicyManager<PlayerManager>.Instance.PlayerStatsController.AddLives(-1);
            // Takes the better of the match score and the stored high score, so an existing high
            // score above the target can qualify the player for the out-of-lives offer.
            int finalScore = Mathf.Max(JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetCurentMatchScore(),
                                       JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetHighScore());

            //Play lifeLost animation
            {
                // The cast requires the MAIN_GAME state to be a MainGameState whose
                // LogicController is a MainLogicController.
                MainGameState mainGameState = (MainGameState)JuicyManager<GameStateManager>.Instance.GetGameState(GameStateId.MAIN_GAME);
                MainLogicController mainLogicController = mainGameState.LogicController as MainLogicController;
                mainLogicController. PlayLifeLostAnimation();
            }

            //Lose Match
            if (livesLeft == 0f)
            {
                //Check save lives and score requirementt
                bool saveLivesAlreadyUsed = JuicyManager<PlayerManager>.Instance.PlayerStatsController.WasSaveLivesAlreadyUsed;
                // The score must be strictly greater than the level's watch-time target; an equal
                // score does not qualify.
                bool scoreRequirementMeet = finalScore > JuicyManager<PlayerManager>.Instance.CharacterController.LevelController.GetWatchTimeScoreTarget();

                if (JuicyManager<GameLogicEventManager>.Instance.OnGameOver != null)
                {
                    // Raised before either dialog coroutine starts.
                    JuicyManager<GameLogicEventManager>.Instance.OnGameOver();
                }

                //Show out of lives screen
                if (!saveLivesAlreadyUsed && scoreRequirementMeet &&
                   (JuicyManager<TapDaqManager>.Instance.IsRewardedVideoAvailable() || BuildInfo.IsEditor()))
                {
                    // This coroutine runs only when save-lives has not been used, the score
                    // requirement is met, and a rewarded video is available or the build is the
                    // editor. Otherwise the game-over dialog opens.
                    StartCoroutine(OpenOutOfLivesDialogStateWithDelay());
                }
                //Game Over Screen
                else
                {
                    StartCoroutine(OpenGameOverDialogStateWithDelay());
                }
            }
        }


        private IEnumerator OpenOutOfLivesDialogStateWithDelay()
        /***************************************************/
        {
            //Wait and set game status
            yield return new UnityEngine.WaitForSecondsRealtime(1f);

            // The flag is cleared before the dialog opens, so ads shown from then on no longer
            // pause or resume the game state.
            JuicyManager<PlayerManager>.Instance.PlayerStatsController.IsPlayerInActiveGameplay = false;
            JuicyManager<GameStateManager>.Instance.OpenDialog(GameStateId.DIALOG_OUT_OF_LIVES);
        }

        private IEnumerator OpenGameOverDialogStateWithDelay()
        /**********************************************/
        {
            //Wait and set game status
            yield return new UnityEngine.WaitForSecondsRealtime(1f);

            JuicyManager<PlayerManager>.Instance.PlayerStatsController.IsPlayerInActiveGameplay = false;
            JuicyManager<GameStateManager>.Instance.OpenDialog(GameStateId.DIALOG_GAME_OVER);
        }


        #region TAPDAQ CALLBACKS
        /**********************/

        private void AdDidDisplay(TDAdEvent e)
        {
            // Pauses only while the player is in active gameplay; an ad shown outside a match
            // leaves the game state alone.
            if(JuicyManager<PlayerManager>.Instance.PlayerStatsController.IsPlayerInActiveGameplay )
            {
                JuicyManager<GameStateManager>.Instance.SetCurrentGameStatePaused(true, true);
            }
        }

        private void AdClosed(TDAdEvent e)
        {
            if (JuicyManager<PlayerManager>.Instance.PlayerStatsController.IsPlayerInActiveGameplay)
            {
                // Resumes under the same condition as the pause above.
                JuicyManager<GameStateManager>.Instance.SetCurrentGameStatePaused(false, true);
            }
        }
        #endregion  //TAPDAQ CALLBACKS

        #endregion  //GAME LOGIC EVENT HANDREDS
    }
}
