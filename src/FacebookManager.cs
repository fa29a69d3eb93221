/*
 * Initializes the Facebook SDK and logs app activation, tutorial completion and purchases.
 * Activation runs on create and on every resume. The two GameLogicEventManager subscriptions turn
 * game events into Facebook app events, with the purchase's sku passed as an extra parameter.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace NordeTix
{
    public class FacebookManager : Logic.JuicyManager<FacebookManager>
    {
        public override void OnCreate()
        {
            TryToInitializeAndActivateIfNeeded();

            GameLogicEventManager.Instance.OnTutorialLevelCompleted += OnTutorialCompleted;
            GameLogicEventManager.Instance.OnPurchaseCompleted += OnPurchaseCompleted;
        }

        public override void OnResume()
        {
            TryToInitializeAndActivateIfNeeded();
        }

        private void TryToInitializeAndActivateIfNeeded()
        {
            if (FB.IsInitialized)
            {
                FB.ActivateApp();
            }
            else
            {
                // When the SDK is not yet initialized, activation waits for the Init callback so
                // that it runs only once the SDK is ready.
                FB.Init(delegate { FB.ActivateApp(); });
            }
        }

        private void OnTutorialCompleted()
        {
            FB.LogAppEvent("tutorial_completed");
        }

        private void OnPurchaseCompleted(float purchaseValue, string currency, string sku)
        {
            Dictionary<string, object> purchaseParameters = new Dictionary<string, object>();
            purchaseParameters["sku"] = sku;
            
            FB.LogPurchase(purchaseValue, currency, purchaseParameters);
        }
    }
}
