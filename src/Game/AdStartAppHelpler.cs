using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVEREN.Game
{
	public class AdStartAppHelpler : MonoBehaviour
	{
	
		// Use this for initialization
		void Start ()
		{
			
			
			// init must run before loadAd.
			StartApp.StartAppWrapper.init();
			StartApp.StartAppWrapper.loadAd();
			
		}
	
		void OnGUI ()
		{
		
			
		}
	
		public void DisplayInters()
		{
			// Shows the loaded interstitial, then loads the next one so a later call has an ad
			// ready.
			StartApp.StartAppWrapper.showAd();
			StartApp.StartAppWrapper.loadAd();
		}
		
		// Update is called once per frame
		void Update ()
		{
		
		}
	}
}
