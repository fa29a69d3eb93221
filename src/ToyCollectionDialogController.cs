/*
 * Runs the toy unlock dialog. Refresh asks the upgrade data to unlock each toy the high score has
 * reached. If any were unlocked, it queues them and shows the first with the ToyUnlocked trigger.
 * Otherwise it shows the next toy still to unlock, or hides the panel when none remains.
 * OnNewToyUnlockedAnimationDone shows each remaining queued toy with ToyUnlockedAgain, so the toys
 * play one after another.
 */
using System.Collections;
using System.Collections.Generic;
using NordeTix.Audio;
using NordeTix.Logic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace NordeTix
{
	public class ToyCollectionDialogController : SerializedMonoBehaviour
	{
		[SerializeField]
		private Animator animator;
		[SerializeField]
		private Image lockedImage;
		[SerializeField]
		private Image lockedImage2;
        [SerializeField]
        private Image unlockedImage;
        [SerializeField]
        private Text scoreText;
		[SerializeField]
		private ToyCollectionImageData toyCollectionImageData;
		[SerializeField]
		private GameObject unlockToyPanel;

		private Queue<ItemTypeAndLevel> queuedToys;

		private void Awake() 
		{
			queuedToys = new Queue<ItemTypeAndLevel>();
		}

		/// <summary>
		/// Returns true only when this call unlocked at least one toy and started the unlock
		/// sequence.
		/// </summary>
		public bool Refresh()
		{
			bool result = false;
			List<ItemTypeAndLevel> unlockedItemTypeAndLevels = PlayerManager
				.Instance
				.PlayerUpgradeController
				.playerUpgradeData
				.UnlockToysIfNeeded(PlayerManager.Instance.PlayerStatsController.GetHighScore());
			ItemTypeAndLevel nextAvailableUpgrade = PlayerManager
				.Instance
				.PlayerUpgradeController
				.playerUpgradeData
				.GetNextAvailableUpgrade(PlayerManager.Instance.PlayerStatsController.GetHighScore());
			if (unlockedItemTypeAndLevels.Count > 0)
			{
				// Drops any toys left over from an earlier sequence that had not finished.
				queuedToys.Clear();
				for (int i = 0; i < unlockedItemTypeAndLevels.Count; i++) {
					queuedToys.Enqueue(unlockedItemTypeAndLevels[i]);
				}
				result = true;
				// With three unlocks, the first shows now and the other two wait for the next two
				// OnNewToyUnlockedAnimationDone calls.
				UnlockNewToy(queuedToys.Dequeue(), false);
			}
			else
			{
				if (nextAvailableUpgrade != null)
				{
					SetNextUnlockedToy(nextAvailableUpgrade);
				}
				else
				{
					unlockToyPanel.gameObject.SetActive(false);
				}
			}
			return result;
		}

		public void OnNewToyUnlockedAnimationDone()
		{
			if (queuedToys.Count > 0) {
				UnlockNewToy(queuedToys.Dequeue(), true);
			}
		}

		private void UnlockNewToy(ItemTypeAndLevel itemTypeAndLevel, bool playRepeatAnimation) 
		{
			// The item is used without a null check, so the image data must have an entry for
			// every type and level passed in here.
			ToyCollectionImageItem imageItem = toyCollectionImageData.GetToyCollectionImageItem(itemTypeAndLevel.itemType, itemTypeAndLevel.level);
            scoreText.text = itemTypeAndLevel.score.ToString();
            unlockedImage.sprite = imageItem.unlockedSprite;
			lockedImage.sprite = imageItem.lockedSprite;
			lockedImage2.sprite = imageItem.lockedSprite;
			if (playRepeatAnimation == false) {
				animator.SetTrigger("ToyUnlocked");
			}
			else {
				animator.SetTrigger("ToyUnlockedAgain");
			}
		}

		private void SetNextUnlockedToy(ItemTypeAndLevel itemTypeAndLevel)
		{
			ToyCollectionImageItem imageItem = toyCollectionImageData.GetToyCollectionImageItem(itemTypeAndLevel.itemType, itemTypeAndLevel.level);

			scoreText.text = itemTypeAndLevel.score.ToString();
			lockedImage.sprite = imageItem.lockedSprite;
			lockedImage2.sprite = imageItem.lockedSprite;
		}

		public void TriggerToyUnlockedSfx() {
			JuicyManager<AudioManager>
				.Instance
				.AudioObjects
				.NewToyUnlocked
				.Play();
		}
	}
}
