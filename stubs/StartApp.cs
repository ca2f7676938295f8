// Stand-in for the StartApp ad SDK (StartApp.StartAppWrapper): prints each call.
namespace StartApp
{
    public static class StartAppWrapper
    {
        public static void init() { System.Console.WriteLine("StartApp: init"); }
        public static void loadAd() { System.Console.WriteLine("StartApp: load ad"); }
        public static void showAd() { System.Console.WriteLine("StartApp: show ad"); }
    }
}
