/*
 * Holds the current level's index, its start and end points and its big coins, with static access
 * through the last instance to wake. Config values come from the GameLevels row named by the level
 * index. Progress is the ball's z between the two points as a clamped percentage. Start numbers
 * the big coins and plays the level's bgm.
 */
using UnityEngine;
using TELVEREN.Foundation;

namespace TELVEREN.Game
{
    public class LevelInfo : MonoBehaviour
    {
        static LevelInfo instance;
        [SerializeField]
        int levelIdx;
        [SerializeField]
        Transform startPoint;
        [SerializeField]
        Transform endPoint;
        [SerializeField]
        CollectBigCoin[] bigCoins;

        public static int LevelIdx { get { return instance.levelIdx; } }

        // get level config by level idx
        public static T GetConfigValue<T>(string key)
        {
            return GetConfigValue<T>(LevelIdx, key);
        }

        // get other level config
        public static T GetConfigValue<T>(int levelIndex, string key)
        {
            var gameLevels = ConfigManager.I.GetConfig("GameLevels");
            var levelInfo = gameLevels.QueryDbase(levelIndex.ToString());
            return (T)levelInfo.Query(key);
        }

        public static int CalcLevelProgress()
        {
            return instance._CalcLevelProgress();
        }

        private int _CalcLevelProgress()
        {
            float progress = GameLevel.Ball.position.z - startPoint.position.z;
            float fullLength = endPoint.position.z - startPoint.position.z;
            // E.g. start at z 0, end at 200 and the ball at 73.4 give RoundToInt(36.7) = 37; a
            // ball behind the start or past the end is clamped to 0 or 100.
            int progressByPercent = Mathf.RoundToInt(progress * 100 / fullLength);
            if (progressByPercent < 0)
                progressByPercent = 0;
            if (progressByPercent > 100)
                progressByPercent = 100;
            return progressByPercent;
        }

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            if(bigCoins != null)
            {
                for(int i = 0;i < bigCoins.Length;++i)
                {
                    // Each big coin receives its array position as its index.
                    bigCoins[i].Init(i);
                }
            }

            // play bgm
            var audio = GameLevel.AudioSource;
            var resName = GetConfigValue<string>("bgm");
            // Without a bgm entry the level logs an error and plays nothing, although the big
            // coins were already initialised.
            if(resName == null)
            {
                Log.Error("Bgm not set for level {0}.", levelIdx);
                return;
            }

            string resPath = string.Format("Bgm/{0}", resName);
            var clip = Resources.Load(resPath, typeof(AudioClip)) as AudioClip;
            audio.clip = clip;
            audio.Play();
        }
    }
}
