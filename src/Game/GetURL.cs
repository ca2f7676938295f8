/*
 * Shows a cross-promotion panel after enough game launches, driven by a text file downloaded from
 * a remote host and named after the product. Start hides the panel, loads the saved launch count
 * and starts Get, which parses the file into a picture URL, a launch threshold, a store link for
 * the current platform and localized text, then calls Init. Init either bumps and saves the count
 * or starts GetPic, which shows the picture and resets the count to 0. OpenWeb opens the chosen
 * link.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using TELVEREN.Foundation;

namespace TELVEREN.Game
{
	
	public class GetURL : MonoBehaviour
	{
		
		
		public GameObject prefab_CrossPromotion;
		public Image promoPic;
		public Text promoText;
		private string remotePromoSettingName;
		private string remotePromoPicUrl;
		private string remoteUrlSuffix;
	
		private static Dictionary<string, int> gameNameIndex;
	
		private string promoUrl;
		private string baseRemoteUrl = "http://www.promo-host.example/download/";
		private int promoCountSetting; 
		private int localGameCount;
		// Use this for initialization
		void Start ()
		{
		
			// The product name without spaces forms both the settings file name and the start of
			// the picture file name.
			remotePromoSettingName = Application.productName.Replace (" ", string.Empty);
			prefab_CrossPromotion.SetActive (false);
			
			if (ObscuredPrefs.HasKey (SaveData.GAME_COUNT)) {
				localGameCount = ObscuredPrefs.GetInt (SaveData.GAME_COUNT);
			}
			
			// Started by name, so the string must match the coroutine method's name.
			StartCoroutine ("Get");
		}
	
		/// <summary>
		/// Expects three ';'-separated sections: "name,picName,threshold", "androidLink,iosLink"
		/// and "english,simplifiedChinese,traditionalChinese"; any mismatch is logged and stops
		/// without showing anything.
		/// </summary>
		IEnumerator Get ()
		{
		
			Log.Trace ("{0} is the url", baseRemoteUrl + remotePromoSettingName);
			// Start a download of the given URL
			WWW www = new WWW (baseRemoteUrl + remotePromoSettingName);
		
			// wait until the download is done
			yield return www;
		
			// check for errors
			if (www.error == null) {

				Debug.Log ("www text content is : " + www.text);

				if (www.text.StartsWith (Application.productName)) {
					
					string[] targets = www.text.Split (new char[] { ';' });
					if (targets.Length == 3) {
					
						string[] nameData = targets [0].Split (new char[] { ',' });
						if (nameData.Length >= 3 && nameData [0] == Application.productName) {

							Log.Trace ("name matches, next step to get url to pic, name0 is {0}, name1 is {1}", nameData [0], nameData [1]);

							Log.Trace ("baseremoteurl is {0}, namedata[1] is {1}, remote setting name {2}", baseRemoteUrl, nameData [1], remotePromoSettingName);
							// Spaces in the picture name become 'T' and "T.jpg" is appended, so
							// picture name "Big Sale" under setting name "MyGame" gives the base
							// plus "MyGame_BigTSaleT.jpg".
							remotePromoPicUrl = baseRemoteUrl + remotePromoSettingName + "_" + nameData [1].Replace (" ", "T") + "T.jpg";
							Log.Trace ("remote pic url is {0}", remotePromoPicUrl);
						
							if (!int.TryParse (nameData [2], out promoCountSetting)) {
								Log.Trace ("promo count {0} is not a number, quit", nameData [2]);
								yield break;
							}
						
							string[] linkData = targets [1].Split (new char[] { ',' });
						
						
							// Android and other platforms use the first link; iPhone needs a
							// second link and stops without one.
							if (Application.platform == RuntimePlatform.Android) {
							
								promoUrl = linkData [0];
								Log.Trace ("promotion link to android {0} is {1}", nameData [0], linkData [0]);
							
							} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
								if (linkData.Length < 2) {
									Log.Trace ("no ios promotion link for {0}, quit", nameData [0]);
									yield break;
								}
								promoUrl = linkData [1];
							
							
								Log.Trace ("promotion link to ios {0} is {1}", nameData [0], linkData [1]);
							
							} else { 
								promoUrl = linkData [0];
							
								Log.Trace ("promotion link to app {0} is {1}", nameData [0], linkData [0]);
							}
						
						
							string[] localeData = targets [2].Split (new char[] { ',' });
							
							// Falls back to the first text when the locale's column is absent or
							// the locale isn't one of the listed Chinese ones.
							switch (LocaleLoader.CurrentLocale) {
							
							
							case "English":
							
								promoText.text = localeData [0];
							
								break;
							case "ChineseSimplified":
								promoText.text = localeData.Length > 1 ? localeData [1] : localeData [0];
							
								break;
							case "ChineseTraditional":
								promoText.text = localeData.Length > 2 ? localeData [2] : localeData [0];
								break;
							default:
							{
								promoText.text = localeData [0];
								break;

							}
							}
				
							Init ();
						} else {
						
							Log.Trace ("name not matching, stop");
						
						}
					} else {
					
						Log.Trace ("targets number {0} doesn't match 3, getting data failed, quit", targets.Length);
					
					}
				
				} else {
				
					Log.Trace ("www.text not start with {0}, file not exist", Application.productName
				);
				
				}

			} else {
				print ("WWW Error: " + www.error);
			}
		}
		
		void Init ()
		{
		
			// Strictly greater: with a threshold of 3 and a count starting at 0, four runs raise
			// it to 4 and the fifth shows the promo and resets it, so it appears on every fifth
			// run that reaches Init.
			if (localGameCount > promoCountSetting) {
				
				Log.Trace ("game count {0}> {1}, crosspromo is displaying, then gamecount will be set to 0", localGameCount, promoCountSetting);
				StartCoroutine ("GetPic");
				
			} else {
			
				Log.Trace ("game count {0}<= {1}, we are not going to display crosspromo", localGameCount, promoCountSetting);
				localGameCount = localGameCount + 1;
			
				ObscuredPrefs.SetInt (SaveData.GAME_COUNT, localGameCount);
				SaveData.Save ();
			
			}
		
		}
		
		IEnumerator GetPic ()
		{
		
			WWW www = new WWW (remotePromoPicUrl);
		
		
			
			yield return www;
		
			if (www.error == null) {
			
				var tex = www.texture;
				// A pivot of Vector2.zero anchors the sprite at its bottom-left corner; the count
				// resets only after the picture downloads, so a failed picture is tried again on
				// the next run.
				Sprite spr = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), Vector2.zero);
				promoPic.sprite = spr;
				prefab_CrossPromotion.SetActive (true);
				ObscuredPrefs.SetInt (SaveData.GAME_COUNT, 0);
				SaveData.Save ();
				
			}
			
		}
		
		public void OpenWeb ()
		{
			
			Application.OpenURL (promoUrl);
		
		}

		
	}
	
}
