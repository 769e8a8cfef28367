// Stand-in for the PlayerPrefsUtility plug-in: encrypted strings and ints (AES, stored as Base64
// under the same key) and bools as 0 or 1, all kept in PlayerPrefs.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class PlayerPrefsUtility
{
    static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("PlayerPrefsUtility"));

    static string Encrypt(string plain)
    {
        using (var aes = Aes.Create())
        {
            aes.Key = Key;
            aes.GenerateIV();
            byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV);
            var all = new byte[aes.IV.Length + data.Length];
            aes.IV.CopyTo(all, 0);
            data.CopyTo(all, aes.IV.Length);
            return Convert.ToBase64String(all);
        }
    }

    static string Decrypt(string cipher)
    {
        byte[] all = Convert.FromBase64String(cipher);
        using (var aes = Aes.Create())
        {
            aes.Key = Key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(16).ToArray(), all.AsSpan(0, 16).ToArray()));
        }
    }

    public static void SetEncryptedString(string key, string value) { PlayerPrefs.SetString(key, Encrypt(value)); }

    public static string GetEncryptedString(string key, string defaultValue = "")
    {
        if (!PlayerPrefs.HasKey(key)) return defaultValue;
        try { return Decrypt(PlayerPrefs.GetString(key)); }
        catch (Exception) { return defaultValue; }
    }

    public static void SetEncryptedInt(string key, int value) { SetEncryptedString(key, value.ToString()); }

    public static int GetEncryptedInt(string key, int defaultValue = 0)
    {
        return int.TryParse(GetEncryptedString(key, string.Empty), out var v) ? v : defaultValue;
    }

    public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) == 1 : defaultValue;
    }
}
