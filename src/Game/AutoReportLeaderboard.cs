/*
 * Keeps one persistent object that, every interval seconds, totals saved per-level results over
 * all levels in the GameLevels config and posts three scaled scores to leaderboards: average
 * progress, medals collected out of those available, and gold collected out of the gold available.
 * The static flag makes later copies destroy themselves, so only the first instance keeps running
 * across scene loads.
 */
using System.Collections.Generic;
using TELVEREN.Foundation;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace TELVEREN.Game {
    public class AutoReportLeaderboard : MonoBehaviour {
        private static bool isInitialized;

        [SerializeField]
        private float interval = 90;

        private void Start() {
            if (isInitialized) {
                Log.Trace("Auto report leader board is initialized.");
                Destroy(gameObject);
                return;
            }
            isInitialized = true;

            DontDestroyOnLoad(gameObject);

            StartCoroutine(ReportToLeaderBoard());
        }

        /// <summary>
        /// Loops for the object's lifetime; config keys must be integer strings, since each is
        /// parsed to build the saved-data keys, and each config value must be a Dbase holding the
        /// per-level counts.
        /// </summary>
        private System.Collections.IEnumerator ReportToLeaderBoard() {
            while(true) {
                yield return UnityTools.WaitForSeconds(interval);

                int totalProgress = 0;

                Dbase conf = ConfigManager.I.GetConfig("GameLevels");
                ICollection<string> levelIdxs = conf.Keys;

                foreach (string levelIdx in levelIdxs)
                {
                    int idx = int.Parse(levelIdx);
                    string key = SaveData.PROGRESS_HIGHSCORE_KEY(idx);
                    int progress = ObscuredPrefs.GetInt(key);

                    totalProgress += progress;
                }

                // Average progress scaled by 100; e.g. two levels at 40 and 60 give 100 * 100 / 2
                // = 5000.
                int score = Mathf.RoundToInt((float)(totalProgress * 100) / levelIdxs.Count);

                SocialReport.UpdateLeaderboard("tcpp", score);

                // begin top medal premier
                int totalPossibleMedals = 0;
                int totalMedals = 0;

                foreach (KeyValuePair<string, object> kvp in conf)
                {
                    int idx = int.Parse(kvp.Key);
                    string record = PlayerProperties.GetBigCoinRecord(idx);

                    // Each '1' character in the level's record counts as one collected medal.
                    foreach (char c in record)
                    {
                        if(c == '1')
                            totalMedals += 1;
                    }

                    Dbase db = kvp.Value as Dbase;
                    int count = db.QueryInt("big_coin_count");
                    totalPossibleMedals += count;
                }

                // Ratio scaled by 10000, so 3 medals out of 8 gives 30000 / 8 = 3750.
                score = Mathf.RoundToInt((float)(totalMedals * 10000) / totalPossibleMedals);

                SocialReport.UpdateLeaderboard("tmpp", score);

                // begin top gold premier
                int totalPossibleGold = 0;
                int totalGold = 0;
                foreach (KeyValuePair<string, object> kvp in conf)
                {
                    int idx = int.Parse(kvp.Key);
                    string key = SaveData.GOLD_HIGHSCORE_KEY(idx);

                    int gold = ObscuredPrefs.GetInt(key);
                    totalGold += gold;

                    Dbase db = kvp.Value as Dbase;
                    int count = db.QueryInt("gold_count");
                    totalPossibleGold += count;
                }

                score = Mathf.RoundToInt((float)(totalGold * 10000) / totalPossibleGold);

                SocialReport.UpdateLeaderboard("tgpp", score);
            }
        }
    }
}
