/*
 * Sends Unity Analytics custom events. Each method sends one named event whose parameters are the
 * strings it receives, under fixed keys such as bucket, level and play_count.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace NordeTix
{
    /// <summary>
    /// Sends the game's custom analytics events.
    /// </summary>
    public class AnalyticsManager : MonoSingleton<AnalyticsManager>
    {
        public void LogLifeLost(string bucket)
        {
            Analytics.CustomEvent("life_lost", new Dictionary<string, object> { { "bucket", bucket } });
        }

        /// <summary>
        /// Level and play count arrive as strings, so callers do the number formatting.
        /// </summary>
        public void LogUpgradeSpeed(string level, string playCount)
        {
            Analytics.CustomEvent("upgrade_speed", new Dictionary<string, object> { { "level", level }, { "play_count", playCount } });
        }

        public void LogUpgradeBurst(string level, string playCount)
        {
            Analytics.CustomEvent("upgrade_burst", new Dictionary<string, object> { { "level", level }, { "play_count", playCount } });
        }
    }
}
