/*
 * Central hub of gameplay events, in which each public Action field is a channel that listeners
 * join with += and raisers invoke. The fields are plain delegates rather than events, so any code
 * holding the instance can also invoke them or overwrite them with =.
 */
using System;
using Facebook.Unity;
using UnityEngine.Purchasing;

namespace NordeTix
{
    public class GameLogicEventManager : Logic.JuicyManager<GameLogicEventManager>
    {
        public Action OnGameStart;
        public Action OnGameOver;
        public Action OnMatchRewardApplied;
        public Action<ConveyorBeltItem> OnConveyorBeltItemSpawned;
        public Action<ConveyorBeltItem> OnConveyorBeltItemDestroyed;
        public Action<ConveyorBeltItem> OnConveyorBeltItemEscaped;
        public Action<ToyController> OnToySpawned;
        public Action<ToyController> OnToyDestroyed;
        public Action<ToyController> OnToyEscaped;
        public Action<PowerUpItem, float> OnPowerUpPickup;
        public Action<PowerUpItem> OnPowerUpEnabled;
        public Action<PowerUpItem> OnPowerUpDisabled;
        public Action<ProjectileController, ConveyorBeltItem> OnPaintballProjectileToyCollision;
        public Action<Product> OnProductPrePurchase;
        public Action<Product> OnProductPurchased;
        public Action OnTutorialLevelCompleted;
        /// <summary>
        /// Only this channel starts with an empty delegate, so it can be invoked with no listeners;
        /// the others stay null until something subscribes.
        /// </summary>
        public Action<float, string, string> OnPurchaseCompleted = delegate { };
    }
}
