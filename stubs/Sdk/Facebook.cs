// Stand-in for the Facebook SDK: Init completes at once; activations and app events are printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        internal static void Reset()
        {
            IsInitialized = false;
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            // Completes at once here, unlike the Facebook SDK, whose initialization finishes
            // later.
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Debug.Log("Facebook: app activated");
        }

        /// <summary>
        /// valueToSum and parameters are dropped here.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("Facebook: event " + logEvent);
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            string data = parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            Debug.Log($"Facebook: purchase {logPurchase} {currency} {{{data}}}");
        }
    }
}
