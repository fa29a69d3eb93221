/*
 * Pools the coin reward visuals. PlayCoinRewardAnimation pulls an instance from the pool built in
 * Awake (10 is passed as its size argument), moves it to the given position and starts its
 * animation. Each instance hands itself back through ReturnToPool when it finishes or is stopped,
 * and OnReset force-stops every active one.
 */
using UnityEngine;

namespace NordeTix
{
	public class CoinRewardPoolUiController : MonoSingleton<CoinRewardPoolUiController>
	{
		[SerializeField]
		private CoinRewardUiController coinRewardPrefab;

		private UnityObjectPool<CoinRewardUiController> coinPool;

		protected override void Awake() 
		{
			base.Awake();
			coinPool = new UnityObjectPool<CoinRewardUiController>(transform, coinRewardPrefab, 10);
		}

		public void PlayCoinRewardAnimation(Vector3 worldPosition, Sprite coinRewardSprite) {
			CoinRewardUiController coinRewardUiController = coinPool.Pull();
			coinRewardUiController.transform.position = worldPosition;
			coinRewardUiController.PlayCoinRewardAnimation(this, coinRewardSprite);
		}

		public void ReturnToPool(CoinRewardUiController coinController) {
			coinPool.Put(coinController);	
		}

		public void OnReset()
		{
			var activeObjects = coinPool.GetActiveObjects();
			// Each ForceStopAnimation calls ReturnToPool while this list is being walked. Counting
			// down from the last index keeps the indexes still to visit valid if returned items
			// leave the list.
			for (int i = activeObjects.Count - 1; i >= 0; i--) {
				activeObjects[i].ForceStopAnimation();
			}
		}
	}
}
