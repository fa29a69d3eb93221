// Stand-in for the Adjust attribution SDK: events tracked after start are printed and answered
// through the config's success delegate, or its failure delegate when the token is empty.
using System;
using UnityEngine;

namespace com.adjust.sdk
{
    /// <summary>
    /// Has no members here, unlike Adjust's enum of Sandbox and Production; the constructor ignores
    /// it and allowSuppressLogLevel.
    /// </summary>
    public enum AdjustEnvironment
    {
    }

    public enum AdjustLogLevel
    {
        Info, Suppress
    }

    public class AdjustEventSuccess
    {
        public string EventToken { get; set; }
    }

    public class AdjustEventFailure
    {
        public string EventToken { get; set; }
    }

    public class AdjustConfig
    {
        internal readonly string appToken;
        internal Action<AdjustEventSuccess> success;
        internal Action<AdjustEventFailure> failure;

        public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel)
        {
            this.appToken = appToken;
        }

        /// <summary>
        /// This and the next three setters ignore their argument here, unlike Adjust, where they
        /// configure the SDK.
        /// </summary>
        public void setLogLevel(AdjustLogLevel logLevel)
        {
        }

        public void setSendInBackground(bool sendInBackground)
        {
        }

        public void setEventBufferingEnabled(bool eventBufferingEnabled)
        {
        }

        public void setLaunchDeferredDeeplink(bool launchDeferredDeeplink)
        {
        }

        public void setEventSuccessDelegate(Action<AdjustEventSuccess> eventSuccessDelegate)
        {
            success = eventSuccessDelegate;
        }

        public void setEventFailureDelegate(Action<AdjustEventFailure> eventFailureDelegate)
        {
            failure = eventFailureDelegate;
        }
    }

    public class AdjustEvent
    {
        internal readonly string eventToken;
        internal double? revenue;
        internal string currency;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }
    }

    public static class Adjust
    {
        private static AdjustConfig config;

        internal static void Reset()
        {
            config = null;
        }

        public static void start(AdjustConfig adjustConfig)
        {
            config = adjustConfig;
            Debug.Log("Adjust: started " + adjustConfig.appToken);
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (config == null)
            {
                return;
            }

            Debug.Log("Adjust: event " + adjustEvent.eventToken + (adjustEvent.revenue.HasValue ? $" revenue {adjustEvent.revenue} {adjustEvent.currency}" : string.Empty));
            // The delegate answers at once and fails only on an empty token, unlike Adjust, which
            // answers after its server replies.
            if (string.IsNullOrEmpty(adjustEvent.eventToken))
            {
                config.failure?.Invoke(new AdjustEventFailure { EventToken = adjustEvent.eventToken });
            }
            else
            {
                config.success?.Invoke(new AdjustEventSuccess { EventToken = adjustEvent.eventToken });
            }
        }
    }
}
