/*
 * Gates ad display: returns true only when Unity Ads is initialized, supported on this platform,
 * not already showing and ready, logging the first check that fails.
 */
using UnityEngine;
using TELVEREN.Foundation;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

namespace TELVEREN.Game {
	public class AdvertisementCommon {
		
		public static bool IsAdvertisementReady() {
			// An uninitialized SDK starts initialization here but still reports false, so callers
			// must ask again later.
			if(!Advertisement.isInitialized) {
				UnityAdsHelper.Initialize();
				Log.Error ("Advertisement is not initialized.");
				return false;
			} else if(!Advertisement.isSupported) {
				Log.Error("Advertisement is not supported for current platform.");
				return false;
			} else if(Advertisement.isShowing) {
				Log.Trace("Already showing another advertisement.");
				return false;
			} else if(!Advertisement.IsReady()) {
				Log.Error("Advertisement is not ready.");
				return false;
			}

			return true;
		}
	}
}
