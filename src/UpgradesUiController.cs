/*
 * Keeps the speed and burst upgrade buttons in step with the player's coins and upgrade levels.
 * For each upgrade, Refresh looks up the next item. If there is one, the button is enabled only
 * when the coins cover its price, shows that price, and fires the ready trigger when affordable.
 * Otherwise the button is disabled, shows MAX and has its ready triggers cleared. Awake refreshes
 * once and binds each button to its GameUiEventManager callback.
 */
using UnityEngine;
using UnityEngine.UI;
using NordeTix.Logic;
using NordeTix.Ui;

namespace NordeTix
{
    public class UpgradesUiController : MonoBehaviour
    {
        #region Helpers

        #endregion

        #region Serialized Members

        [SerializeField] UiButton buttonSpeedUpgrade;
        [SerializeField] UiButton buttonBurstUpgrade;
        [SerializeField] Text textSpeedPrice;
        [SerializeField] Text textBurstPrice;
        [SerializeField] UpgradeBarController speedUpgradeBarController;
        [SerializeField] UpgradeBarController trippleShotUpgradeBarController;
        [SerializeField] Animator speedUpgradeButtonAnimator;
        [SerializeField] Animator burstUpgradeButtonAnimator;
		bool delayAnimations; // hack for now to let toys animations play on HomeUi Start

	   #endregion

        #region Private Members

        

        #endregion

        #region Getters Setters

		public bool DelayAnimations {
			set {
				delayAnimations = value;
			}
		}

        #endregion

        #region Public Methods

        /// <summary>
        /// animateUpgrades affects only the progress bars, while the ready triggers fire on every
        /// refresh where the upgrade is affordable.
        /// </summary>
        public void Refresh(bool animateUpgrades = false)
        {
            PaintballWeaponSpeedUpgradeItem speedUpgradeItem = JuicyManager<PlayerManager>.Instance.PlayerUpgradeController.GetNextPaintballWeaponSpeedUpgradeItem();
            PaintballWeaponBurstUpgradeItem burstUpgradeItem = JuicyManager<PlayerManager>.Instance.PlayerUpgradeController.GetNextPaintballWeaponBurstUpgradeItem();

			// Picks the delayed trigger while DelayAnimations is set; the flag stays until it is
			// set again.
			string animationName = delayAnimations ? "UpgradeReadyDelayed" : "UpgradeReady";

            if (speedUpgradeItem != null)
            { 
				bool isSpeedUpEnough = JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetCoins() >= speedUpgradeItem.price;
				buttonSpeedUpgrade.interactable = isSpeedUpEnough;

                textSpeedPrice.text = Utility.NumberToStringWithSeparator(speedUpgradeItem.price, false);

				if (isSpeedUpEnough)
					speedUpgradeButtonAnimator.SetTrigger(animationName);
            }
            else
            {
                buttonSpeedUpgrade.interactable = false;

				// Clears both ready triggers so one left pending by an earlier refresh does not
				// fire on a maxed button.
				speedUpgradeButtonAnimator.ResetTrigger("UpgradeReadyDelayed");
				speedUpgradeButtonAnimator.ResetTrigger("UpgradeReady");

                textSpeedPrice.text = "MAX";
				// Nothing in this class sets MaxUpgrades back to false.
				speedUpgradeButtonAnimator.SetBool("MaxUpgrades", true);
            }

            if (burstUpgradeItem != null)
            {
				bool isBurstUpEnough = JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetCoins() >= burstUpgradeItem.price;
				buttonBurstUpgrade.interactable = isBurstUpEnough;
                textBurstPrice.text = Utility.NumberToStringWithSeparator(burstUpgradeItem.price, false);

				if (isBurstUpEnough)
					burstUpgradeButtonAnimator.SetTrigger(animationName);
            }
            else
            {
                buttonBurstUpgrade.interactable = false;

				burstUpgradeButtonAnimator.ResetTrigger("UpgradeReadyDelayed");
				burstUpgradeButtonAnimator.ResetTrigger("UpgradeReady");

                textBurstPrice.text = "MAX";
				burstUpgradeButtonAnimator.SetBool("MaxUpgrades", true);
            }

            // The stat level is the filled segment count, so level 2 lights segments 0 and 1.
            speedUpgradeBarController.SetProgress(JuicyManager<PlayerManager>.Instance.PlayerStatsController.PaintballWeaponSpeedUpgradeLevel, animateUpgrades);
            trippleShotUpgradeBarController.SetProgress(JuicyManager<PlayerManager>.Instance.PlayerStatsController.PaintballWeaponBurstUpgradeLevel, animateUpgrades);
        }

        #endregion

        #region Private Methods

        void Awake()
        {
            Refresh();

            buttonSpeedUpgrade.BindEvent(() =>
            {
                // The click does nothing without a bound handler. After the handler runs,
                // Refresh(true) redraws the prices and animates any newly filled segment.
                if (JuicyManager<GameUiEventManager>.Instance.OnUpgradePaintballWeaponSpeedClicked != null)
                {
                    JuicyManager<GameUiEventManager>.Instance.OnUpgradePaintballWeaponSpeedClicked();
                    Refresh(true);
                }
            });

            buttonBurstUpgrade.BindEvent(() =>
            {
                if (JuicyManager<GameUiEventManager>.Instance.OnUpgradePaintballWeaponBurstClicked != null)
                {
                    JuicyManager<GameUiEventManager>.Instance.OnUpgradePaintballWeaponBurstClicked();
                    Refresh(true);
                }
            });
        }

        #endregion

        #region Update Methods



        #endregion
    }
}
