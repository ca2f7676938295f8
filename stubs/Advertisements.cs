// Stand-in for the engine's ad SDK (UnityEngine.Advertisements and its UnityAdsHelper): ads are supported on phones and ready once initialized; none is ever shown.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static bool isShowing { get { return false; } }

        public static bool isSupported
        {
            get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
        }

        public static void Initialize()
        {
            isInitialized = true;
        }

        public static bool IsReady() { return isInitialized; }
    }
}

public static class UnityAdsHelper
{
    public static void Initialize()
    {
        UnityEngine.Advertisements.Advertisement.Initialize();
    }
}
