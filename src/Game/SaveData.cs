/*
 * Names the ObscuredPrefs keys used across the game, some fixed and some built from a level index
 * or ball id, and wraps a few reads with defaults. As a component it also writes ObscuredPrefs to
 * storage every interval seconds, when the app loses focus and on quit. If ObscuredPrefs reports
 * that stored values were altered, it erases all of them.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVEREN.Game
{
    public class SaveData : MonoBehaviour
    {
        // values for shop item id
        public static string REMOVE_AD_KEY = "remove_ad";
        public static string INCOME_MULTIPLIER = "income_multiplier";
        public static string UNLOCK_LEVELS_KEY = "unlock_levels";
        public static string ENDLESS_MODE_KEY = "endless_mode";

        // consumable will not store here

        // last state of ad watching
        public const string AD_WATCH_COUNT = "ad_watch_count";

        // app locale
        public const string LOCALE_KEY = "locale";

        // level select
        public const string LAST_LEVEL_SELECT_KEY = "last_level_select";
        public const string LAST_LEVEL_TOGGLE_KEY = "last_level_toggle";
        public const string SCROLLRECT_POS_KEY = "scrollrect_pos";
        public static string GOLD_HIGHSCORE_KEY(int levelIdx)
        {
            // Per-level keys put the index first, e.g. level 3 gives "3_gold_hs", "3_progress_hs"
            // and "3_bigcoin".
            return string.Format("{0}_gold_hs", levelIdx);
        }
        public static string PROGRESS_HIGHSCORE_KEY(int levelIdx)
        {
            return string.Format("{0}_progress_hs", levelIdx);
        }
        public static string LEVEL_BIGCOIN_KEY(int levelIdx)
        {
            return string.Format("{0}_bigcoin", levelIdx);
        }

        // audio
        public const string SOUND_EFFECT_KEY = "sound_effect";
        public const string BGM_KEY = "bgm";

        // game statistics
        public const string GOLD_KEY = "gold";
        public const string TOTAL_BIGCOIN_KEY = "bigcoin";
        public const string GAME_COUNT = "gamecount";

        // ball store, use string as ball id
        public static string BALL_KEY(string ballID)
        {
            // E.g. ball id "red" gives "ball_red".
            return string.Format("ball_{0}", ballID);
        }
        /// <summary>
        /// Private, so the current ball is read and written only through GetCurrentBallID and
        /// SetCurrentBallID.
        /// </summary>
        const string CURRENT_BALL_KEY = "current_ball";

        [SerializeField]
        float interval = 180.0f; // three minutes to save data to prevent data corruption
        float lastSaveTime = 0;

        // returns with minimum one
        public static int GetIncomeMultiplier()
        {
            // A stored 0 becomes 1 so callers can multiply income by the result without zeroing
            // it; any other value, negatives included, is returned unchanged.
            int multiplier = ObscuredPrefs.GetInt(INCOME_MULTIPLIER);
            if (multiplier == 0)
                multiplier = 1;
            return multiplier;
        }

        /// <summary>
        /// Gets the current ball identifier.
        /// </summary>
        /// <returns>The current ball identifier.</returns>
        public static string GetCurrentBallID()
        {
            // Falls back to the default ball until a current ball has been set.
            string ballID = PlayerProperties.DEFAULT_BALL_ID;
            if(ObscuredPrefs.HasKey(CURRENT_BALL_KEY))
            {
                ballID = ObscuredPrefs.GetString(CURRENT_BALL_KEY);
            }
            return ballID;
        }

        /// <summary>
        /// Sets the current ball identifier.
        /// </summary>
        /// <param name="ballID">Ball identifier.</param>
        public static void SetCurrentBallID(string ballID)
        {
            ObscuredPrefs.SetString(CURRENT_BALL_KEY, ballID);
        }

        public static void Save()
        {
            ObscuredPrefs.Save();
        }

        void Start()
        {
            // The timer starts here, so the first periodic save comes interval seconds after
            // Start.
            lastSaveTime = Time.time;

            // Any detected alteration erases every stored pref, the remove-ad key and highscores
            // included, through ClearPrefs.
            ObscuredPrefs.onAlterationDetected += ClearPrefs;
        }

        // handle saving
        void Update()
        {
            // Time.time follows timeScale, so while GameLevel holds time at 0 before and after a
            // game, the clock stops and no periodic save fires; with the default 180 a save comes
            // after about three minutes of play.
            if(Time.time - lastSaveTime < interval)
            {
                return;
            }

            Save();
            lastSaveTime = Time.time;
        }

        void OnApplicationFocus(bool focus)
        {
            if(focus) // focusing back, do nothing
            {
                return;
            }

            // Losing focus writes prefs at once but leaves the periodic timer as it was.
            Save();
        }

        void OnDestroy()
        {
            // The event is static, so without unsubscribing a destroyed SaveData would still be
            // called to clear prefs.
            ObscuredPrefs.onAlterationDetected -= ClearPrefs;
        }

        void OnApplicationQuit()
        {
            Save();
        }

        void ClearPrefs()
        {
            ObscuredPrefs.DeleteAll();
        }
    }
}
