/*
 * Registers a counter event that shows a Start.io interstitial and then loads the next one. The
 * event uses the min_count and max_count step bounds read from AdConfig, and GameLevel feeds its
 * counter after each game ends.
 */
using UnityEngine;
using TELVEREN.Foundation;

namespace TELVEREN.Game
{
    // Start.io Integration, attach it to a GameObject and let it handle ad showing
    public class InterstitialAd : MonoBehaviour
    {
        public const string EVENT_KEY = "interstitial_ad";

        void Start()
        {
            var adConfig = ConfigManager.I.GetConfig("AdConfig");

            int minStep = adConfig.QueryInt("min_count");
            int maxStep = adConfig.QueryInt("max_count");

            CounterEventSystem.RegisterEvent(EVENT_KEY, minStep, maxStep, ShowInterstitialAd);
        }

        void ShowInterstitialAd()
        {
            StartApp.StartAppWrapper.showAd();
            StartApp.StartAppWrapper.loadAd();
        }
    }
}
