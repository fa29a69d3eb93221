/*
 * Drives the toy shelf. Each toy type maps to a row of slots, and each slot has a toy object, an
 * empty placeholder, an animation and a VFX anchor. Init has the player stats create data for the
 * configured types, then Refresh shows the slots up to each saved level. CheckForNewToysAcquired
 * plays the effect and animation for every pending level, clears those levels, and updates the
 * banner with the next upgrade reachable from the high score.
 */
using System;
using System.Collections.Generic;
using NordeTix.Logic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace NordeTix
{
	public class ToyCollectionController : SerializedMonoBehaviour
	{
		[Serializable]
		public class ToyCollectionGameObject
		{
			[SerializeField]
			public Animation animation;
			[SerializeField]
			public GameObject toyObject;
			[SerializeField]
			public GameObject emptyObject;
			[SerializeField]
			public Transform vfxTransform;
		}

		[Serializable]
		public class ToyCollectionItem
		{
			public List<ToyCollectionGameObject> toyCollectionGameObjects;

			public int startingLevel = -1;
			public int maxLevel = 3;
		}

		[Header("Banner")]
		[SerializeField]
		private ToyCollectionImageData imageData;
		[SerializeField]
		private GameObject banner;
		[SerializeField]
		private Image lockedImage1;
		[SerializeField]
		private Image lockedImage2;
		[SerializeField]
		private Text unlockText;
		[Header("Shelf")]
		[SerializeField]
		private LegacyAnimationVisualEffect newToyVfx;
        [SerializeField]
        Dictionary<ConveyorBeltItemType, ToyCollectionItem> toyCollection;

        public void Init()
		{
			// Runs before Refresh so that the stats hold data for each key in toyCollection.
			PlayerManager
				.Instance
				.PlayerStatsController
				.CheckAndInitToyCollectionData(toyCollection);
			Refresh();
            
        }

		public bool HasPendingToys() {
			// Returns true as soon as any type has a pending level, and false for an empty
			// dictionary.
			foreach (var kvp in toyCollection) {
				ToyCollectionData toyCollectionData = PlayerManager
					.Instance
					.PlayerStatsController
					.GetToyCollectionData(kvp.Key);

				if (toyCollectionData.pendingLevels.Count > 0) {
					return true;
				}
			}
			return false;
		}

		public void StopVFX() {
			// Clears every effect held by VisualEffectManager, not only the ones started by this
			// shelf.
			JuicyManager<VisualEffectManager>
				.Instance
				.Clear();
		}

		public void CheckForNewToysAcquired() {
			foreach (var kvp in toyCollection) {
				ToyCollectionData toyCollectionData = PlayerManager
					.Instance
					.PlayerStatsController
					.GetToyCollectionData(kvp.Key);

				if (toyCollectionData.pendingLevels.Count > 0) {
					for (int i = 0; i < toyCollectionData.pendingLevels.Count; i++) {
						// A pending level is used directly as a slot index, so it must be below
						// the row's slot count.
						ToyCollectionGameObject toyCollectionGameObject = kvp.Value.toyCollectionGameObjects[toyCollectionData.pendingLevels[i]];
						
						Vector3 vfxPosition = toyCollectionGameObject.vfxTransform.position;
						newToyVfx.Play(vfxPosition);
						

						toyCollectionGameObject.animation.Play();
					}
					// Cleared after the loop, so each pending level animates once and a later call
					// finds none.
					PlayerManager
						.Instance
						.PlayerStatsController
						.ClearPendingLevels(toyCollectionData.conveyorBeltItemType);
				}
			}

			ItemTypeAndLevel nextAvailableUpgrade = PlayerManager
				.Instance
				.PlayerUpgradeController
				.playerUpgradeData
				.GetNextAvailableUpgrade(PlayerManager.Instance.PlayerStatsController.GetHighScore());
			if (nextAvailableUpgrade != null) {
				banner.SetActive(true);
				ToyCollectionImageItem imageItem = imageData.GetToyCollectionImageItem(nextAvailableUpgrade.itemType, nextAvailableUpgrade.level);
				// When no image exists for that type and level, the banner is still shown and the
				// text and sprites keep their earlier values.
				if (imageItem != null) {
					unlockText.text = nextAvailableUpgrade.score.ToString();
					lockedImage1.sprite = imageItem.lockedSprite;
					lockedImage2.sprite = imageItem.lockedSprite;
				}
					
			}
			else {
				banner.SetActive(false);
			}
		}

		public void Refresh()
		{
			foreach (var kvp in toyCollection) {
				int toyLevel = PlayerManager
					.Instance
					.PlayerStatsController
					.GetToyCollectionLevel(kvp.Key);
				for (int i = 0; i < kvp.Value.toyCollectionGameObjects.Count; i++) {
					// Slots up to and including the level show the toy and the rest show the
					// placeholder. Level -1 leaves every slot empty, and level 1 shows toys in
					// slots 0 and 1.
					kvp.Value.toyCollectionGameObjects[i].emptyObject.SetActive(i > toyLevel);
					kvp.Value.toyCollectionGameObjects[i].toyObject.SetActive(i <= toyLevel);
				}
				
			}
		}
	}
}
