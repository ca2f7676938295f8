// Replacement for the anti-cheat prefs (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs): values kept in a file under the data path, each with a check that reveals a change made outside the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        static Dictionary<string, string> values;
        static HashSet<string> altered;
        static string loadedFrom;

        /// <summary>Raised when a value that was changed outside the game is read.</summary>
        public static event Action onAlterationDetected;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                    Load();
                return values;
            }
        }

        static void Load()
        {
            loadedFrom = FilePath;
            values = new Dictionary<string, string>();
            altered = new HashSet<string>();
            if (!File.Exists(loadedFrom))
                return;
            foreach (var entry in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(loadedFrom)))
            {
                values[entry.Key] = entry.Value[0];
                if (entry.Value[1] != Check(entry.Key, entry.Value[0]))
                    altered.Add(entry.Key);
            }
        }

        static string Check(string key, string value)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(key + "=" + value)));
        }

        static string Read(string key)
        {
            if (!Values.TryGetValue(key, out var value))
                return null;
            if (!altered.Contains(key))
                return value;
            onAlterationDetected?.Invoke();
            return null;
        }

        static void Write(string key, string value)
        {
            Values[key] = value;
            altered.Remove(key);
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key) { return int.TryParse(Read(key), out var value) ? value : 0; }

        public static void SetInt(string key, int value) { Write(key, value.ToString()); }

        public static string GetString(string key) { return Read(key) ?? ""; }

        public static void SetString(string key, string value) { Write(key, value); }

        public static bool GetBool(string key) { return GetInt(key) == 1; }

        public static void Save()
        {
            var saved = Values.ToDictionary(e => e.Key, e => new[] { e.Value, Check(e.Key, e.Value) });
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            altered.Clear();
            File.Delete(FilePath);
        }
    }
}
