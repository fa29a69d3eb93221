/*
 * Shows one pooled coin. PlayCoinRewardAnimation records the owning pool, sets the sprite and
 * plays the legacy Animation. OnAnimationCompleted and ForceStopAnimation both return the coin to
 * the recorded pool, so PlayCoinRewardAnimation must have run first.
 */
using UnityEngine;

namespace NordeTix
{
	public class CoinRewardUiController : MonoBehaviour 
	{
		[SerializeField]
		private Animation animation;
		[SerializeField]
		private SpriteRenderer coinRenderer;

		private CoinRewardPoolUiController poolController;

		public void PlayCoinRewardAnimation(CoinRewardPoolUiController poolController, Sprite coinRewardSprite) 
		{
			this.poolController = poolController;
			coinRenderer.sprite = coinRewardSprite;
			if (animation.isPlaying) {
				// Stopping a clip that is still playing makes a reused coin start its animation
				// over rather than carry on from the middle.
				animation.Stop();
			}
			animation.Play();
		}

		public void OnAnimationCompleted() {
			poolController.ReturnToPool(this);		
		}

		public void ForceStopAnimation() 
		{
			animation.Stop();
			poolController.ReturnToPool(this);
		}
	}
}
