/*
 * Reports game milestones to the Adjust attribution SDK. OnCreate builds an AdjustConfig from
 * inspector values and starts the SDK. It then subscribes to purchase and tutorial events on
 * GameLogicEventManager and sends the install event (only while the first-time flag is set)
 * followed by the launch event. Each handler maps one game event to one inspector-set event token,
 * and purchases also carry revenue. The SDK's success callback clears the first-time flag once the
 * install event is confirmed, and OnTerminate removes the same three subscriptions that OnCreate
 * adds.
 */
using com.adjust.sdk;
using UnityEngine;
using UnityEngine.Purchasing;

namespace NordeTix
{
    public class AdjustAnalyticsManager : Logic.JuicyManager<AdjustAnalyticsManager>
    {
        /// <summary>
        /// These are read once in OnCreate to build the AdjustConfig, so changing them at runtime
        /// afterwards has no effect.
        /// </summary>
        [Header("Adjust settings")] 
        [SerializeField] 
        private string appToken = string.Empty;
        [SerializeField] 
        private AdjustEnvironment environment;
        [SerializeField]
        private AdjustLogLevel logLevel = AdjustLogLevel.Info;
        [SerializeField] 
        private bool sendInBackground;
        [SerializeField] 
        private bool eventBuffering;
        [SerializeField] 
        private bool launchDeferredDeeplink;
        /// <summary>
        /// Event tokens, one per tracked milestone, each passed unchanged to a new AdjustEvent.
        /// </summary>
        [Header("Event tokens")] 
        [SerializeField] 
        private string appInstall = string.Empty;
        [SerializeField] 
        private string appLaunch = string.Empty;
        [SerializeField] 
        private string iapPricePoint = string.Empty;
        [SerializeField] 
        private string iapPurchase = string.Empty;
        [SerializeField] 
        private string tutorialComplete = string.Empty;
        
        public override void OnCreate()
        {
            base.OnCreate();
            
            // The third argument is true only when the chosen level is Suppress, which the SDK
            // requires before it will accept that level in setLogLevel.
            AdjustConfig config = new AdjustConfig(appToken, environment, logLevel == AdjustLogLevel.Suppress);
            config.setLogLevel(logLevel);
            config.setSendInBackground(sendInBackground);
            config.setEventBufferingEnabled(eventBuffering);
            config.setLaunchDeferredDeeplink(launchDeferredDeeplink);
            // The delegates are registered before Adjust.start so that results of the events sent
            // just below already reach them.
            config.setEventSuccessDelegate(EventSuccessCallback);
            config.setEventFailureDelegate(EventFailedCallback);
            
            Adjust.start(config);

            GameLogicEventManager.Instance.OnProductPurchased += OnProductPurchased;
            GameLogicEventManager.Instance.OnProductPrePurchase += OnProductPrePurchase;
            GameLogicEventManager.Instance.OnTutorialLevelCompleted += OnTutorialCompleted;

            // Install is checked before launch, so on a first run the install event is tracked
            // ahead of the launch event.
            CheckFirstInstallEvent();
            AppLaunchEvent();
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            
            GameLogicEventManager.Instance.OnProductPurchased -= OnProductPurchased;
            GameLogicEventManager.Instance.OnProductPrePurchase -= OnProductPrePurchase;
            GameLogicEventManager.Instance.OnTutorialLevelCompleted -= OnTutorialCompleted;
        }
        
        public override void OnPause()
        {
            base.OnPause();
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        private void CheckFirstInstallEvent()
        {
            // The flag is cleared only in EventSuccessCallback, so if the install event is never
            // confirmed it is sent again on each later start.
            if (GameDataManager.Instance.GameData.IsUserFirstTimeInApp)
            {
                TriggerSimpleEvent(appInstall);
            }
        }

        private void AppLaunchEvent()
        {
            TriggerSimpleEvent(appLaunch);
        }

        private void TriggerSimpleEvent(string eventToken) 
        {
            AdjustEvent eventTracker = new AdjustEvent(eventToken);
            Adjust.trackEvent(eventTracker);
        }

        private void TriggerPurchaseEvent(string eventToken, double price, string currency) 
        {
            AdjustEvent eventTracker = new AdjustEvent(eventToken);
            eventTracker.setRevenue(price, currency);
            Adjust.trackEvent(eventTracker);
        }

        void EventSuccessCallback(AdjustEventSuccess eventSuccessData)
        {
            // Confirmation of the install token is what ends first-time status; other tokens are
            // only logged.
            if (eventSuccessData.EventToken == appInstall)
            {
                GameDataManager.Instance.GameData.IsUserFirstTimeInApp = false;
            }
            
            Debug.Log(string.Format("AdjustAnalyticsManager: EventSuccessCallback() EventToken={0}",
                eventSuccessData.EventToken));
        }

        void EventFailedCallback(AdjustEventFailure eventFailureData) {
            Debug.Log(string.Format("AdjustAnalyticsManager: EventFailedCallback() EventToken={0}",
                eventFailureData.EventToken));
        }

        private void OnProductPrePurchase(Product product)
        {
            TriggerSimpleEvent(iapPricePoint);
        }
        
        private void OnProductPurchased(Product product)
        {
            // localizedPrice is a decimal and is cast to double for setRevenue, paired with the
            // store's ISO currency code; for example, 0.99 with USD is tracked as that revenue.
            TriggerPurchaseEvent(iapPurchase, (double) product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
        }
        
        private void OnTutorialCompleted()
        {
            TriggerSimpleEvent(tutorialComplete);
        }
    }
}
