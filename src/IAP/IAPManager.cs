/*
 * Registers the inspector-listed product ids with Unity Purchasing as non-consumables, and passes
 * itself as the store listener. The store controller arrives later through the listener callback,
 * is kept, and is then passed on through the public OnInitialized event. Until that happens,
 * ownership queries answer false.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace NordeTix.IAP
{
    /// <summary>
    /// Initializes the store with the game's products and tells whether one is owned.
    /// </summary>
    public class IAPManager : Logic.JuicyManager<IAPManager>, IStoreListener
    {
        /// <summary>
        /// Each id here is registered as NonConsumable; if the list is empty, the store is
        /// initialised with no products.
        /// </summary>
        [SerializeField]
        private string[] nonConsumableProductIds = { "com.nordetix.toysplash.remove_ads" };

        /// <summary>
        /// Null until the store reports that it has initialised.
        /// </summary>
        private IStoreController storeController;

        public event Action<IStoreController, IExtensionProvider> OnInitialized;

        /// <summary>
        /// The store answers later, through OnInitialized.
        /// </summary>
        public override void OnCreate()
        {
            base.OnCreate();

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            for (int i = 0; i < nonConsumableProductIds.Length; i++)
            {
                builder.AddProduct(nonConsumableProductIds[i], ProductType.NonConsumable);
            }

            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsProductPurchased(string productId)
        {
            // The null-conditional makes this return false before initialisation, and also for an
            // id the store does not know.
            Product product = storeController?.products.WithID(productId);
            return product != null && product.hasReceipt;
        }

        /// <summary>
        /// Explicit interface implementation, because the public event has the same name; the
        /// controller is stored before the event is raised, so subscribers can already query
        /// ownership.
        /// </summary>
        void IStoreListener.OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;
            OnInitialized?.Invoke(controller, extensions);
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("IAPManager: OnInitializeFailed() " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // Every purchase is reported to the store as completed here.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.Log("IAPManager: OnPurchaseFailed() " + reason);
        }
    }
}
