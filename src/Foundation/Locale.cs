using JsonFx.Json;

namespace TELVEREN.Foundation {

    /// <summary>
    /// The current locale's table of texts.
    /// </summary>
    public static class Locale {

        private static string name;
        private static Dbase table;

        public static void Load(string name, string text) {
            Locale.name = name;
            table = JsonReader.Deserialize<Dbase>(text);
        }
    }
}
