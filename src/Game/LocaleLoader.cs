/*
 * On Awake, picks a locale from the system language, falling back to English, and loads the
 * matching Resources/Locale text asset into Locale.
 */
using UnityEngine;
using TELVEREN.Foundation;

namespace TELVEREN.Game
{
    public class LocaleLoader : MonoBehaviour
    {
        public const string ENGLISH = "English";
        public const string CN_SIMPLIFIED = "ChineseSimplified";
        public const string CN_TRADITIONAL = "ChineseTraditional";
        public const string CHINESE = "Chinese";

        public static string CurrentLocale { get; private set; }

        /// <summary>
        /// Public, so other code can switch locale; Locale.Load receives the asset's name, not the
        /// locale argument.
        /// </summary>
        static public void LoadLocale(string locale)
        {
            TextAsset txtAsset = Resources.Load(
                string.Format("Locale/{0}", locale), typeof(TextAsset)) as TextAsset;
            Log.Assert(txtAsset != null);
            Log.Trace("Loaded locale file for {0}.", locale);
            Locale.Load(txtAsset.name, txtAsset.text);
        }

        static string GetCurrentLocale()
        {
            string system = Application.systemLanguage.ToString();
            Log.Trace("Detecting system locale {0}.", system);
            // Chinese maps to ChineseSimplified, the two Chinese variants map to themselves, and
            // any other language such as French gives English, so only these three names need an
            // asset.
            string ret = ENGLISH;
            if(system == CHINESE) // use Chinese Simplified as default
                ret = CN_SIMPLIFIED;
            else if(system == CN_SIMPLIFIED || system == CN_TRADITIONAL)
                ret = system;
            return ret;
        }

        void Awake()
        {
            CurrentLocale = GetCurrentLocale();
            LocaleLoader.LoadLocale(CurrentLocale);
        }
    }
}
