/*
 * Binds the home screen's widgets to PlayerStatsController and GameUiEventManager. Button and
 * toggle bindings are made once, in the awake hook. The coin and high score events are subscribed
 * on enter and released on exit. On each enter the toy shelf is set up first, and its pending toys
 * decide whether the upgrade panel delays its animations.
 */
using NordeTix.Logic;
using NordeTix.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace NordeTix
{
    /// <summary>
    /// Home's screen: Play, coins and high score, the music and sound toggles, the upgrades and the
    /// toy shelf.
    /// </summary>
    public class HomeUiController : UiController
    {
        [SerializeField] private UiButton playButton;
        [SerializeField] private Text coinsText;
        [SerializeField] private Text highScoreText;
        [SerializeField] private UiToggle musicToggle;
        [SerializeField] private UiToggle soundToggle;
        [SerializeField] private UpgradesUiController upgradesUiController;
        [SerializeField] private ToyCollectionController toyCollectionController;

        /// <summary>
        /// The toggles show the saved settings, which are applied to the mixer here.
        /// </summary>
        public override void OnAwakeUiController()
        {
            PlayerStatsController playerStatsController = JuicyManager<PlayerManager>.Instance.PlayerStatsController;
            // The logic controller is looked up at click time, not cached, so the call always
            // reaches the one that is current.
            playButton.BindEvent(() => JuicyManager<GameStateManager>.Instance.GetCurrentLogicController<HomeLogicController>().Play());

            musicToggle.IsOn = playerStatsController.IsMusicEnabled;
            soundToggle.IsOn = playerStatsController.IsSfxEnabled;
            // Each toggle writes straight into the stats controller, so a change is kept with the
            // saved data and needs no separate save step.
            musicToggle.BindEvent(isOn => playerStatsController.IsMusicEnabled = isOn);
            soundToggle.BindEvent(isOn => playerStatsController.IsSfxEnabled = isOn);
            // Assigning each property to itself runs its setter with the saved value while leaving
            // the value unchanged.
            playerStatsController.IsMusicEnabled = playerStatsController.IsMusicEnabled;
            playerStatsController.IsSfxEnabled = playerStatsController.IsSfxEnabled;
        }

        /// <summary>
        /// Upgrade animations wait while new toys are shown on the shelf.
        /// </summary>
        public override void OnEnterUiController()
        {
            // The events only report later changes, so the two calls below fill both texts right
            // away.
            JuicyManager<GameUiEventManager>.Instance.OnCoinsChanged += OnCoinsChanged;
            JuicyManager<GameUiEventManager>.Instance.OnHighScoreChanged += OnHighScoreChanged;
            OnCoinsChanged(JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetCoins());
            OnHighScoreChanged(JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetHighScore());

            // The order matters: the shelf must be initialised before it is asked about pending
            // toys, DelayAnimations must be set before Refresh, and the check for new toys comes
            // last.
            toyCollectionController.Init();
            upgradesUiController.DelayAnimations = toyCollectionController.HasPendingToys();
            upgradesUiController.Refresh();
            toyCollectionController.CheckForNewToysAcquired();
        }

        public override void OnExitUiController()
        {
            JuicyManager<GameUiEventManager>.Instance.OnCoinsChanged -= OnCoinsChanged;
            JuicyManager<GameUiEventManager>.Instance.OnHighScoreChanged -= OnHighScoreChanged;
            // Shelf effects are stopped on exit so that none keep playing over the next state.
            toyCollectionController.StopVFX();
        }

        private void OnCoinsChanged(int coins)
        {
            coinsText.text = Utility.NumberToStringWithSeparator(coins, false);
        }

        private void OnHighScoreChanged(int highScore)
        {
            highScoreText.text = Utility.NumberToStringWithSeparator(highScore, false);
        }
    }
}
