/*
 * Tracks the gold and big coins collected during a run in static caches and writes them into
 * ObscuredPrefs when the run is recorded. coinIdxCache starts null, so ResetBigCoinCache must run
 * before any big coin is added or recorded. OnGoldChange is raised after the stored gold balance
 * changes. The class also decides whether a ball counts as purchased.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using TELVEREN.Foundation;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVEREN.Game {
    public class PlayerProperties {
        public const string DEFAULT_BALL_ID = "default";

        public static Action OnGoldChange;

        private static int goldHighscore;
        public static int GoldHighscore { get { return goldHighscore; } }

        private static int goldCache;
        public static int GoldCache { get { return goldCache; } }

        private static List<int> coinIdxCache;
        public static List<int> CoinIdxCache { get { return coinIdxCache; } }

        public static string GetBigCoinRecord() {
            return GetBigCoinRecord(LevelInfo.LevelIdx);
        }

        /// <summary>
        /// A level's record is a string with one character per big coin, '1' where collected. If
        /// nothing is saved, it returns big_coin_count zeros, such as "000" for three coins.
        /// </summary>
        public static string GetBigCoinRecord(int levelIdx) {
            string key = SaveData.LEVEL_BIGCOIN_KEY(levelIdx);
            string record = ObscuredPrefs.GetString(key);
            if (!string.IsNullOrEmpty(record)) {
                return record;
            }

            int count = LevelInfo.GetConfigValue<int>(levelIdx, "big_coin_count");
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < count; ++i) {
                sb.Append(0);
            }

            return sb.ToString();
        }

        public static void AddToBigCoinCache(int coinIdx) {
            // A duplicate index is logged as an error and ignored, so each coin is counted once
            // per run.
            if (coinIdxCache.Contains(coinIdx)) {
                Log.Error("Coin index cache already contains {0}.", coinIdx);
                return;
            }

            Log.Trace("Add coin index {0} to big coin cache.", coinIdx);
            coinIdxCache.Add(coinIdx);
        }

        public static void ResetBigCoinCache() {
            Log.Trace("Reset big coin cache.");
            coinIdxCache = new List<int>(8);
        }

        /// <summary>
        /// Marks each cached index as '1' in the current level's record and adds the cached count
        /// to the saved total. Indices must be below the record length, or the array write throws.
        /// </summary>
        public static void RecordCachedBigCoin() {
            if (coinIdxCache.Count <= 0) {
                Log.Trace("Did not score any new big coin this run.");
                return;
            }

            Log.Trace("Recording {0} cached big coin.", coinIdxCache.Count);

            string record = GetBigCoinRecord();
            char[] recChars = record.ToCharArray();
            foreach (int item in coinIdxCache) {
                recChars[item] = '1';
            }

            record = new String(recChars);
            string key = SaveData.LEVEL_BIGCOIN_KEY(LevelInfo.LevelIdx);
            ObscuredPrefs.SetString(key, record);

            int bigCoinCount = ObscuredPrefs.GetInt(SaveData.TOTAL_BIGCOIN_KEY);
            ObscuredPrefs.SetInt(SaveData.TOTAL_BIGCOIN_KEY,
                bigCoinCount + coinIdxCache.Count);
        }

        /// <summary>
        /// goldCache holds all gold gained this run, while goldHighscore holds only the amounts
        /// flagged for the highscore.
        /// </summary>
        public static void AddToGoldCache(int amount, bool addToHighscore) {
            goldCache += amount;
            if (addToHighscore) {
                goldHighscore += amount;
            }
        }

        /// <summary>
        /// Adds the level's base_gold to the cache, then multiplies by the saved income multiplier
        /// when one exists. For example, a cache of 30, a base of 20 and a multiplier of 2 give
        /// 100, which is added to the saved gold.
        /// </summary>
        public static void RecordCachedGold() {
            int bonus = LevelInfo.GetConfigValue<int>("base_gold");
            int collected = goldCache + bonus;

            if (ObscuredPrefs.HasKey(SaveData.INCOME_MULTIPLIER)) {
                int multi = ObscuredPrefs.GetInt(SaveData.INCOME_MULTIPLIER);
                collected *= multi;
            }

            Log.Trace("Recording {0} gained gold from cache.", collected);
            int gold = ObscuredPrefs.GetInt(SaveData.GOLD_KEY);
            ObscuredPrefs.SetInt(SaveData.GOLD_KEY, gold + collected);

            if (OnGoldChange != null) {
                OnGoldChange();
            }
        }

        /// <summary>
        /// Refuses, with an error log and no event, when the amount exceeds the saved balance.
        /// Spending exactly the balance leaves zero.
        /// </summary>
        public static void SpendGold(int amount) {
            int gold = ObscuredPrefs.GetInt(SaveData.GOLD_KEY);
            if (amount > gold) {
                Log.Error("Insufficient gold for player to spend.");
                return;
            }

            Log.Trace("Spending {0} gold.", amount);
            ObscuredPrefs.SetInt(SaveData.GOLD_KEY, gold - amount);
            if (OnGoldChange != null) {
                OnGoldChange();
            }
        }

        public static void ResetGoldCache() {
            Log.Trace("Reset gold cache.");
            goldCache = 0;
            goldHighscore = 0;
        }

        /// <summary>
        /// Saves the run's highscore gold only when it beats the stored value for that level.
        /// </summary>
        public static void UpdateGoldHighScore(int levelIdx) {
            Log.Trace("Update gold highscore for level index {0}.", levelIdx);
            string key = SaveData.GOLD_HIGHSCORE_KEY(levelIdx);

            int record = ObscuredPrefs.GetInt(key);
            if (goldHighscore > record) {
                ObscuredPrefs.SetInt(key, goldHighscore);
            }
        }

        /// <summary>
        /// The default ball is always owned. A ball whose unlock_type is big_coin is owned once the
        /// saved big coin total reaches its count, and any other ball is owned when its BALL_KEY
        /// entry exists.
        /// </summary>
        public static bool IsBallPurchased(string ballID) {
            if (ballID == DEFAULT_BALL_ID) {
                // default one is always purchased
                return true;
            }

            Dbase all = ConfigManager.I.GetConfig("Balls");
            Dbase ball = all.QueryDbase(ballID);

            string unlockType = ball.QueryString("unlock_type");
            if (unlockType == "big_coin") {
                int bigCoin = ObscuredPrefs.GetInt(SaveData.TOTAL_BIGCOIN_KEY);
                return ball.QueryInt("count") <= bigCoin;
            }

            string key = SaveData.BALL_KEY(ballID);
            return ObscuredPrefs.HasKey(key);
        }
    }
}
