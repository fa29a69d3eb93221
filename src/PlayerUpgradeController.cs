/*
 * Sells weapon upgrades for coins. The speed and burst levels stored in PlayerStatsController are
 * indexes into the PlayerUpgradeData arrays. An upgrade adds an amount to the current level, looks
 * up the item at that index, and goes ahead only if the item exists and the player has at least
 * its price. It then spends the coins, stores the new level and logs the change to analytics.
 * While enabled, the component listens for UI click events, and each click asks for a one-level
 * upgrade.
 */
namespace NordeTix {
	using NordeTix.Logic;

	using UnityEngine;

	public class PlayerUpgradeController : MonoBehaviour {
		private const string TAG = "PlayerUpgradeController";

		public PlayerUpgradeData playerUpgradeData;

		public void UpgradePaintballWeaponSpeed(int amount) {
			// The price charged is that of the target level's item. At level 2 with three entries,
			// amount 1 looks up index 3, which is out of range, so nothing happens. The last array
			// entry is therefore the top level.
			int nextLevel = JuicyManager<PlayerManager>.Instance.PlayerStatsController.PaintballWeaponSpeedUpgradeLevel + amount;
			PaintballWeaponSpeedUpgradeItem nextItem = GetPaintballWeaponSpeedUpgradeItem(nextLevel);
			if (nextItem == null) {
				return;
			}

			// With too few coins the call returns quietly, with no event or message.
			if (JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetCoins() >= nextItem.price) {
				JuicyManager<PlayerManager>.Instance.PlayerStatsController.SpendCoins(nextItem.price);
				JuicyManager<PlayerManager>.Instance.PlayerStatsController.PaintballWeaponSpeedUpgradeLevel = nextLevel;

				// Logs the level after the update and the play count, both as strings.
				MonoSingleton<AnalyticsManager>.Instance.LogUpgradeSpeed(JuicyManager<PlayerManager>.Instance.PlayerStatsController.PaintballWeaponSpeedUpgradeLevel.ToString(), JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetPlayCount().ToString());
			}
		}

		/// <summary>
		/// Works the same way as the speed upgrade, using the burst array and level.
		/// </summary>
		public void UpgradePaintballWeaponBurst(int amount) {
			int upgradeLevel = JuicyManager<PlayerManager>.Instance.PlayerStatsController.PaintballWeaponBurstUpgradeLevel + amount;
			PaintballWeaponBurstUpgradeItem item = GetPaintballWeaponBurstUpgradeItem(upgradeLevel);
			if (item == null) {
				return;
			}

			if (JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetCoins() >= item.price) {
				JuicyManager<PlayerManager>.Instance.PlayerStatsController.SpendCoins(item.price);
				JuicyManager<PlayerManager>.Instance.PlayerStatsController.PaintballWeaponBurstUpgradeLevel = upgradeLevel;

				MonoSingleton<AnalyticsManager>.Instance.LogUpgradeBurst(JuicyManager<PlayerManager>.Instance.PlayerStatsController.PaintballWeaponBurstUpgradeLevel.ToString(), JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetPlayCount().ToString());
			}
		}

		public PaintballWeaponSpeedUpgradeItem GetPaintballWeaponSpeedUpgradeItem(int level) {
			// Negative or too-large levels give null, which callers treat as "no item".
			if (level < 0 || level >= playerUpgradeData.paintballWeaponSpeedUpgrades.Length) {
				return null;
			}

			return playerUpgradeData.paintballWeaponSpeedUpgrades[level];
		}

		public PaintballWeaponBurstUpgradeItem GetPaintballWeaponBurstUpgradeItem(int level) {
			if (level < 0 || level >= playerUpgradeData.paintballWeaponBurstUpgrades.Length) {
				return null;
			}

			return playerUpgradeData.paintballWeaponBurstUpgrades[level];
		}

		public PaintballWeaponSpeedUpgradeItem GetPaintballWeaponSpeedUpgradeItem() {
			return GetPaintballWeaponSpeedUpgradeItem(JuicyManager<PlayerManager>.Instance.PlayerStatsController.PaintballWeaponSpeedUpgradeLevel);
		}

		public PaintballWeaponBurstUpgradeItem GetPaintballWeaponBurstUpgradeItem() {
			return GetPaintballWeaponBurstUpgradeItem(JuicyManager<PlayerManager>.Instance.PlayerStatsController.PaintballWeaponBurstUpgradeLevel);
		}

		/// <summary>
		/// Returns null when the current level is already the last entry.
		/// </summary>
		public PaintballWeaponSpeedUpgradeItem GetNextPaintballWeaponSpeedUpgradeItem() {
			return GetPaintballWeaponSpeedUpgradeItem(JuicyManager<PlayerManager>.Instance.PlayerStatsController.PaintballWeaponSpeedUpgradeLevel + 1);
		}

		public PaintballWeaponBurstUpgradeItem GetNextPaintballWeaponBurstUpgradeItem() {
			return GetPaintballWeaponBurstUpgradeItem(JuicyManager<PlayerManager>.Instance.PlayerStatsController.PaintballWeaponBurstUpgradeLevel + 1);
		}

		/// <summary>
		/// Subscribing here and unsubscribing in OnDisable keeps the handlers paired, so a disabled
		/// object ignores upgrade clicks.
		/// </summary>
		private void OnEnable() {
			JuicyManager<GameUiEventManager>.Instance.OnUpgradePaintballWeaponSpeedClicked += OnUpgradePaintballWeaponSpeedClicked;
			JuicyManager<GameUiEventManager>.Instance.OnUpgradePaintballWeaponBurstClicked += OnUpgradePaintballWeaponBurstClicked;
		}

		private void OnDisable() {
			JuicyManager<GameUiEventManager>.Instance.OnUpgradePaintballWeaponSpeedClicked -= OnUpgradePaintballWeaponSpeedClicked;
			JuicyManager<GameUiEventManager>.Instance.OnUpgradePaintballWeaponBurstClicked -= OnUpgradePaintballWeaponBurstClicked;
		}

		private void OnUpgradePaintballWeaponSpeedClicked() {
			UpgradePaintballWeaponSpeed(1);
		}

		private void OnUpgradePaintballWeaponBurstClicked() {
			UpgradePaintballWeaponBurst(1);
		}
	}
}
