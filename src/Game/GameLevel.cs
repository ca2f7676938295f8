/*
 * Holds the level controller that freezes time on wake, loads the saved ball prefab under the
 * player, and exposes its serialized parts through static accessors that read the last-awakened
 * instance. StartGame resumes time and clears the per-run gold and big-coin caches. EndGame runs
 * once: it freezes time, stops movement and input, makes the ball kinematic and raises OnEndGame.
 * It then records gold, achievements, popup weights and the progress highscore, and may queue an
 * interstitial ad. Most static accessors dereference the instance, so they fail if read before
 * Awake sets it.
 */
using UnityEngine;
using System.Collections;
using TELVEREN.Foundation;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVEREN.Game
{
    public class GameLevel : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the last GameLevel to wake wins, and every static accessor below reads
        /// through it.
        /// </summary>
        static GameLevel instance;
        [SerializeField]
        Transform deadEffect;
        [SerializeField]
        BallProperties ballProperties;
        [SerializeField]
        Transform player;

        [SerializeField]
        AutoMove autoMove;
        [SerializeField]
        HorizontalMove horizontalMove;
        [SerializeField]
        VerticalJump verticalJump;
        [SerializeField]
        PlayerControl playerControl;
        [SerializeField]
        CameraXPosition cameraControl;
        [SerializeField]
        CameraShake cameraShake;
        [SerializeField]
        AudioSource audioSource;
        [SerializeField]
        SoundEffectControl soundEffect;
        /// <summary>
        /// Only reported through IsInvincible for other code to read; nothing in this class acts on
        /// it.
        /// </summary>
        [SerializeField]
        bool isInvincible;

        /// <summary>
        /// started and ended are one-way flags that nothing here resets, so each GameLevel instance
        /// can start once and end once.
        /// </summary>
        bool started;
        bool ended;

        /// <summary>
        /// Raised from EndGame with the win flag after movement and input are stopped but before
        /// any save data is written.
        /// </summary>
        public System.Action<bool> OnEndGame;

        public static GameLevel I { get { return instance; } }
        public static Transform Player { get { return instance.player; } }
        public static Transform Ball { get { return instance.ballProperties.ball; } }
        public static Transform DeadEffect { get { return instance.deadEffect; } }
        public static AutoMove AutoMove { get { return instance.autoMove; } }
        public static HorizontalMove HorizontalMove { get { return instance.horizontalMove; } }
        public static VerticalJump VerticalJump { get { return instance.verticalJump; } }
        public static PlayerControl PlayerControl { get { return instance.playerControl; } }
        public static SphereCollider BallCollider {
            get { return instance.ballProperties.ballCollider; }
        }
        public static Rigidbody BallRigidbody {
            get { return instance.ballProperties.ballRigidbody; }
        }
        public static MeshRenderer BallMeshRenderer {
            get { return instance.ballProperties.ballMeshRenderer; }
        }
        public static GameObject BuffEffect {
            get { return instance.ballProperties.buffEffect; }
        }
        /// <summary>
        /// Looked up with GetComponent on every read rather than cached, so like the other ball
        /// accessors it follows whichever ball LoadBall installed last.
        /// </summary>
        public static AutoRotate AutoRotate {
            get { return instance.ballProperties.ball.GetComponent<AutoRotate>(); }
        }
        public static CameraXPosition CameraControl { get { return instance.cameraControl; } }
        public static CameraShake CameraShake { get { return instance.cameraShake; } }
        public static AudioSource AudioSource { get { return instance.audioSource; } }
        public static SoundEffectControl SoundEffect { get { return instance.soundEffect; } }
        public static bool IsInvincible { get { return instance.isInvincible; } }
        public bool Started { get { return started; } }
        public bool Ended { get { return ended; } }

        public void StartGame()
        {
            // Repeat calls are ignored, so the gold and big-coin caches are cleared only once per
            // level.
            if (started)
            {
                Log.Trace("Game has already started.");
                return;
            }
            Log.Trace("Starting game.");
            // Undoes the timeScale of 0 set in Awake.
            Time.timeScale = 1;
            started = true;

            PlayerProperties.ResetGoldCache();
            PlayerProperties.ResetBigCoinCache();
        }

        public void EndGame(bool win)
        {
            // This guard makes the records, counters and ad coroutine below run at most once.
            if (ended)
            {
                Log.Trace("Game has already ended.");
                return;
            }
            Log.Trace("Ending game.");
            Time.timeScale = 0;
            ended = true;
            autoMove.SetSpeed(0f);
            playerControl.enabled = false;
            // A kinematic rigidbody is no longer moved by physics, so the ball stays where the run
            // stopped when progress is measured below.
            ballProperties.ballRigidbody.isKinematic = true;
            if (OnEndGame != null)
                OnEndGame(win);

            // Fetched once for both branches; its win_weight and lose_weight fields set how much
            // each outcome adds to the "review_popup" counter while the "reviewed" flag is unset.
            var reviewConfig = ConfigManager.I.GetConfig("ReviewConfig");
            if (win)
            {
                Log.Trace("Level has been successfully completed.");

                PlayerProperties.RecordCachedGold();
                PlayerProperties.RecordCachedBigCoin();

                PlayerProperties.UpdateGoldHighScore(LevelInfo.LevelIdx);

                // review
                if (!ObscuredPrefs.GetBool("reviewed"))
                {
                    CounterEventSystem.AddToCounter("review_popup", reviewConfig.QueryInt("win_weight"));
                }

                // 金收集achievement
                if (PlayerProperties.GoldHighscore == LevelInfo.GetConfigValue<int>("gold_count"))
                {
                    SocialReport.UpdateAchievement(LevelInfo.LevelIdx, "goldd", 100);
                }

                // The medal needs every character of the record to be '1'; an empty record leaves
                // isMedal true, so it is granted then too.
                bool isMedal = true;
                var bigCoinRecord = PlayerProperties.GetBigCoinRecord();
                foreach (char e in bigCoinRecord)
                {
                    if(e != '1') // big coin record contain only '1' and '0'
                    {
                        isMedal = false;
                        break;
                    }
                }
                if(isMedal)
                {
                    SocialReport.UpdateAchievement(LevelInfo.LevelIdx, "medall", 100);
                }
            }
            else
            {
                Log.Trace("Level has been failed.");
                // On a loss the ball is scaled down to nothing, and the dead effect is moved to
                // where the ball was and shown.
                var scaler = ballProperties.GetComponentInChildren<ObjectScaler>();
                scaler.ScaleTo(Vector3.zero);
                deadEffect.position = ballProperties.ball.position;
                deadEffect.gameObject.SetActive(true);

                // review
                if (!ObscuredPrefs.GetBool("reviewed"))
                {
                    CounterEventSystem.AddToCounter("review_popup", reviewConfig.QueryInt("lose_weight"));
                }
            }

            // progress at highscore
            string progressHighscoreKey = SaveData.PROGRESS_HIGHSCORE_KEY(LevelInfo.LevelIdx);
            // Runs for wins and losses alike; the stored value only ever rises, e.g. a stored 60
            // is kept when this run reaches 45 and replaced when it reaches 72.
            int progressHighscore = LevelInfo.CalcLevelProgress();
            if (progressHighscore > ObscuredPrefs.GetInt(progressHighscoreKey))
            {
                ObscuredPrefs.SetInt(progressHighscoreKey, progressHighscore);
            }

            // The interstitial is queued only when the remove-ad key is absent from the prefs.
            if (ObscuredPrefs.HasKey(SaveData.REMOVE_AD_KEY) == false)
            {
                StartCoroutine(DelayedShowAd());
            }
        }

        /// <summary>
        /// Loads Resources/Balls/&lt;prefabName&gt;, destroys the previous BallProperties object
        /// and parents the new ball under the player as its first child.
        /// </summary>
        public void LoadBall(string prefabName)
        {
            Log.Trace("Load ball prefab {0}.", prefabName);
            string resPath = string.Format("Balls/{0}", prefabName);
            Object prefab = Resources.Load(resPath, typeof(GameObject));
            GameObject go = Object.Instantiate(prefab) as GameObject;
            // Instantiate without a parent places the ball at the prefab's stored position. That
            // value is reapplied as localPosition after reparenting, so the prefab's own offset
            // becomes its offset under the player.
            var originalPos = go.transform.position; // record orignal position
            go.name = prefab.name;
            BallProperties properties = go.GetComponent<BallProperties>();
            Log.Assert(properties != null);
            // When called from Awake, this destroys the serialized ball, if one was assigned,
            // before the loaded one takes over.
            if (ballProperties != null)
            {
                Destroy(ballProperties.gameObject);
            }
            ballProperties = properties;

            go.transform.SetParent(player);
            go.transform.SetSiblingIndex(0);
            // reset position
            go.transform.localPosition = originalPos;
        }

        void Awake()
        {
            instance = this;
            // pause game to wait player to start
            Time.timeScale = 0.0f;

            // audio
            if (ObscuredPrefs.HasKey(SaveData.BGM_KEY))
                AudioListener.volume = ObscuredPrefs.GetBool(SaveData.BGM_KEY) ? 1.0f : 0.0f;
            
            // load selected ball
            string ballID = SaveData.GetCurrentBallID();
            // The ball id selects a row of the Balls config whose prefab field names the resource
            // to load.
            var ballConfig = ConfigManager.I.GetConfig("Balls");
            var ballInfo = ballConfig.QueryDbase(ballID);
            var prefabName = ballInfo.QueryString("prefab");
            LoadBall(prefabName);
        }

        IEnumerator DelayedShowAd()
        {
            // Half a second after the game ends, the interstitial counter is bumped by one;
            // InterstitialAd decides from that counter when an ad is shown.
            yield return UnityTools.WaitForSeconds(0.5f);
            CounterEventSystem.AddToCounter(InterstitialAd.EVENT_KEY, 1);
        }
    }
}
