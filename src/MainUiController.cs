/*
 * Shows the running match's values by subscribing to GameUiEventManager on enter and removing the
 * same handlers on exit. Each display is filled once from PlayerStatsController on enter, because
 * the events only report changes. The controls tutorial overlay follows the saved
 * ShowControlsTutorial flag, and the update hook clears that flag on the first press.
 */
using NordeTix.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace NordeTix
{
    /// <summary>
    /// The match's screen: score, match coins, hearts, the new high score moment, and the controls
    /// tutorial until the first touch.
    /// </summary>
    public class MainUiController : UiController
    {
        public Text levelDebugText;

        [SerializeField] private Text scoreText;
        [SerializeField] private Text coinsText;
        [SerializeField] private LivesUiController livesUiController;
        [SerializeField] private Animator highScoreAnimator;
        [SerializeField] private TutorialProjectileController controlsTutorial;

        public override void OnEnterUiController()
        {
            GameUiEventManager gameUiEventManager = JuicyManager<GameUiEventManager>.Instance;
            gameUiEventManager.OnScoreChanged += OnScoreChanged;
            gameUiEventManager.OnCurrentMatchCoinsChanged += OnCurrentMatchCoinsChanged;
            // The hearts widget is subscribed directly, so the event's arguments go straight to
            // SetHearts.
            gameUiEventManager.OnLivesChanged += livesUiController.SetHearts;
            gameUiEventManager.OnHighScoreReached += OnHighScoreReached;

            PlayerStatsController playerStatsController = JuicyManager<PlayerManager>.Instance.PlayerStatsController;
            // Initial fill, needed because nothing is raised until a value changes.
            OnScoreChanged(playerStatsController.GetCurentMatchScore());
            OnCurrentMatchCoinsChanged(playerStatsController.GetCurrentMatchCoins());
            livesUiController.SetHearts(playerStatsController.GetLives(), false);
            // Shown only while the saved flag is still true, so after the first touch later
            // matches start without it.
            controlsTutorial.gameObject.SetActive(playerStatsController.ShowControlsTutorial);
        }

        public override void OnExitUiController()
        {
            GameUiEventManager gameUiEventManager = JuicyManager<GameUiEventManager>.Instance;
            gameUiEventManager.OnScoreChanged -= OnScoreChanged;
            gameUiEventManager.OnCurrentMatchCoinsChanged -= OnCurrentMatchCoinsChanged;
            gameUiEventManager.OnLivesChanged -= livesUiController.SetHearts;
            gameUiEventManager.OnHighScoreReached -= OnHighScoreReached;
            // Hidden on exit so it never appears over another state.
            controlsTutorial.gameObject.SetActive(false);
        }

        /// <summary>
        /// The first touch ends the controls tutorial for good.
        /// </summary>
        public override void UpdateUiController()
        {
            // GetMouseButton(0) also reports the first touch on a touch screen; the activeSelf
            // check keeps this from running again once the overlay is hidden.
            if (controlsTutorial.gameObject.activeSelf && Input.GetMouseButton(0))
            {
                // Writing the flag into the stats controller is what keeps the tutorial from
                // showing in later matches.
                JuicyManager<PlayerManager>.Instance.PlayerStatsController.ShowControlsTutorial = false;
                controlsTutorial.gameObject.SetActive(false);
            }
        }

        private void OnScoreChanged(int score)
        {
            scoreText.text = Utility.NumberToStringWithSeparator(score, false);
        }

        private void OnCurrentMatchCoinsChanged(int coins)
        {
            coinsText.text = Utility.NumberToStringWithSeparator(coins, false);
        }

        private void OnHighScoreReached()
        {
            // The trigger name must match a trigger parameter in the animator's controller.
            highScoreAnimator.SetTrigger("NewHighScore");
        }
    }
}
