/*
 * Defines the data for weapon upgrade tiers and toy unlock rules, and the PlayerUpgradeData asset
 * that holds them. Each ToyUnlockRule maps a toy type to score thresholds, where a threshold's
 * array index is the toy level it unlocks. UnlockToysIfNeeded unlocks every non-excluded level
 * above the saved level whose threshold the high score meets. GetNextAvailableUpgrade finds the
 * lowest non-excluded threshold still above the high score.
 */
namespace NordeTix {
	using System.Collections.Generic;
	using System.Linq;

	using NordeTix.Logic;

	using UnityEngine;

	[System.Serializable]
	public class WeaponUpgradeItem {
		public int price;

		public WeaponUpgradeItem(int price) {
			this.price = price;
		}
	}

	[System.Serializable]
	public class ToyUnlockScoreThreshold{
	    [SerializeField]
	    public int scoreThreshold;
	    [SerializeField]
	    public bool exclude;
	}

	[System.Serializable]
	public class ToyUnlockRule {
		public ConveyorBeltItemType itemTypeToUnlock;

		/// <summary>
		/// Index j of this array is the toy level that threshold unlocks. Entries marked exclude
		/// are skipped by both search methods.
		/// </summary>
		public ToyUnlockScoreThreshold[] scoreTreshold = new ToyUnlockScoreThreshold[3];
	}

	public class ItemTypeAndLevel {
		public ConveyorBeltItemType itemType;
		public int level;
		public int score;

		public ItemTypeAndLevel(ConveyorBeltItemType itemType, int level, int score) {
			this.itemType = itemType;
			this.level = level;
			this.score = score;
		}
	}

	[System.Serializable]
	public class PaintballWeaponSpeedUpgradeItem : WeaponUpgradeItem {
		public float interval;
		public float speed;

		public PaintballWeaponSpeedUpgradeItem(int price, float interval, float speed) : base(price) {
			this.price = price;
			this.interval = interval;
			this.speed = speed;
		}
	}

	[System.Serializable]
	public class PaintballWeaponBurstUpgradeItem : WeaponUpgradeItem {
		public int value;

		public PaintballWeaponBurstUpgradeItem(int price, int value) : base(price) {
			this.value = value;
		}
	}

	[CreateAssetMenu(fileName = "PlayerUpgradeData", menuName = "NordeTix/PlayerUpgradeData")]
	public class PlayerUpgradeData : ScriptableObject {
		public PaintballWeaponSpeedUpgradeItem[] paintballWeaponSpeedUpgrades;

		public PaintballWeaponBurstUpgradeItem[] paintballWeaponBurstUpgrades;

		public ToyUnlockRule[] toyUnlockRules;

		/// <summary>
		/// The saved level is read again for each j. Take thresholds 0, 100 and 300, saved level 0
		/// and high score 150. j=0 fails because j is not above the level, j=1 passes because 150
		/// is at least 100, and j=2 fails because 150 is below 300. The result is one entry: the
		/// rule's type, level 1, score 100.
		/// </summary>
		public List<ItemTypeAndLevel> UnlockToysIfNeeded (int highScore) {
			List<ItemTypeAndLevel> toyUpgradeItemTypes = new List<ItemTypeAndLevel>();
			for (int i = 0; i < toyUnlockRules.Length; i++) {
				for (int j = 0; j < toyUnlockRules[i].scoreTreshold.Length; j++) {
				    if (toyUnlockRules[i].scoreTreshold[j].exclude) {
				        continue;
				    }
					int currentLevel = JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetToyCollectionLevel(toyUnlockRules[i].itemTypeToUnlock);
					int scoreTreshold = toyUnlockRules[i].scoreTreshold[j].scoreThreshold;
					if (highScore >= scoreTreshold && j > currentLevel) {
						toyUpgradeItemTypes.Add(new ItemTypeAndLevel(toyUnlockRules[i].itemTypeToUnlock, j, toyUnlockRules[i].scoreTreshold[j].scoreThreshold));
						JuicyManager<PlayerManager>.Instance.PlayerStatsController.UnlockNextToyCollection(toyUnlockRules[i].itemTypeToUnlock, j);
					}
				}
			}

			//sort them by score
			toyUpgradeItemTypes = toyUpgradeItemTypes.OrderBy(o => o.score).ToList();

			return toyUpgradeItemTypes;
		}

		/// <summary>
		/// Both comparisons are strict, so a threshold equal to the high score is skipped and,
		/// among equal thresholds, the first one found wins. With thresholds 100 and 300 in one
		/// rule and 200 in another, a high score of 150 gives 200. Dummy marks that nothing was
		/// found, and the method returns null.
		/// </summary>
		public ItemTypeAndLevel GetNextAvailableUpgrade (int highScore) {
			ConveyorBeltItemType bestType = ConveyorBeltItemType.Dummy;
			int bestScore = int.MaxValue;
			int bestLevel = -1;
			for (int i = 0; i < toyUnlockRules.Length; i++) {
				for (int j = 0; j < toyUnlockRules[i].scoreTreshold.Length; j++) {
				    if (toyUnlockRules[i].scoreTreshold[j].exclude) {
				        continue;
				    }
					if (toyUnlockRules[i].scoreTreshold[j].scoreThreshold > highScore && toyUnlockRules[i].scoreTreshold[j].scoreThreshold < bestScore) {
						bestScore = toyUnlockRules[i].scoreTreshold[j].scoreThreshold;
						bestLevel = j;
						bestType = toyUnlockRules[i].itemTypeToUnlock;
					}
				}
			}
			if (bestType != ConveyorBeltItemType.Dummy) {
				return new ItemTypeAndLevel(bestType, bestLevel, bestScore);
			} else {
				return null;
			}
		}
	}
}
