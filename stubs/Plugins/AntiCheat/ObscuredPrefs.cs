// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: PlayerPrefs whose keys and values are
// stored encoded (Base64 of the UTF-8 text XOR-ed with a fixed key), each value tagged with its type.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        const string CryptoKey = "ObscuredPrefs";

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            var text = Get(key, 'i');
            return text == null ? defaultValue : int.Parse(text, CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key, float defaultValue)
        {
            var text = Get(key, 'f');
            return text == null ? defaultValue : float.Parse(text, CultureInfo.InvariantCulture);
        }

        public static void SetBool(string key, bool value) { Set(key, 'b', value ? "1" : "0"); }
        public static bool GetBool(string key, bool defaultValue)
        {
            var text = Get(key, 'b');
            return text == null ? defaultValue : text == "1";
        }

        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }

        static string Encode(string text, string key) { return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text), key)); }

        static byte[] Xor(byte[] bytes, string key)
        {
            for (int i = 0; i < bytes.Length; i++) bytes[i] ^= (byte)key[i % key.Length];
            return bytes;
        }

        /// <summary>
        /// Values are only XOR-encoded here, and nothing checks whether a stored value was altered;
        /// the toolkit detects such changes and reports them through its alteration event.
        /// </summary>
        static void Set(string key, char type, string value) { PlayerPrefs.SetString(Encode(key, CryptoKey), Encode(type + value, CryptoKey + key)); }

        /// <summary>The stored text of a value of this type, or null when missing, of another type or unreadable.</summary>
        static string Get(string key, char type)
        {
            var stored = PlayerPrefs.GetString(Encode(key, CryptoKey), null);
            if (string.IsNullOrEmpty(stored)) return null;
            try
            {
                var text = Encoding.UTF8.GetString(Xor(Convert.FromBase64String(stored), CryptoKey + key));
                return text.Length > 0 && text[0] == type ? text.Substring(1) : null;
            }
            catch (FormatException) { return null; }
        }
    }
}
