using UnityEngine;
using TELVEREN.Foundation;

namespace TELVEREN.Game {

    /// <summary>
    /// Reports achievements and leaderboard scores to the platform's game service.
    /// </summary>
    public static class SocialReport {

        // The achievement id is the name followed by the level index, e.g. "medall2".
        public static void UpdateAchievement(int levelIdx, string name, double progress) {
            string id = string.Format("{0}{1}", name, levelIdx);
            Social.ReportProgress(id, progress, success => Log.Trace("Achievement {0} reported: {1}.", id, success));
        }

        public static void UpdateLeaderboard(string name, long score) {
            Social.ReportScore(score, name, success => Log.Trace("Leaderboard {0} reported: {1}.", name, success));
        }
    }
}
