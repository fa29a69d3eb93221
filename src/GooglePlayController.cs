/*
 * Sends a score to a leaderboard through Unity's Social API and logs whether the report succeeded;
 * the leaderboard id can be changed in the inspector.
 */
using UnityEngine;

namespace NordeTix
{
    /// <summary>
    /// Reports scores to the Google Play leaderboard.
    /// </summary>
    public class GooglePlayController : MonoSingleton<GooglePlayController>
    {
        [SerializeField] private string leaderboardId = "leaderboard_high_score";

        public void ReportHighScore(int score)
        {
            Social.ReportScore(score, leaderboardId, success => Debug.Log("GooglePlayController: ReportHighScore() success=" + success));
        }
    }
}
