using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

namespace TELVEREN.Foundation {

    /// <summary>
    /// Named configs from Resources/Configs, each parsed once into a Dbase.
    /// </summary>
    public class ConfigManager {

        private static ConfigManager instance;

        private Dictionary<string, Dbase> configs = new Dictionary<string, Dbase>();

        public static ConfigManager I {
            get {
                if (instance == null) {
                    instance = new ConfigManager();
                }
                return instance;
            }
        }

        public Dbase GetConfig(string name) {
            Dbase config;
            if (!configs.TryGetValue(name, out config)) {
                TextAsset asset = Resources.Load(string.Format("Configs/{0}", name), typeof(TextAsset)) as TextAsset;
                Log.Assert(asset != null, "Config {0} not found.", name);
                config = JsonReader.Deserialize<Dbase>(asset.text);
                configs[name] = config;
            }
            return config;
        }
    }
}
