// Working replacement for the ZPlayerPrefs plug-in (outside code): PlayerPrefs with every key and
// value encrypted by AES under a key derived from the password and salt, stored as Base64 text.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    private static byte[] key, iv;

    public static void Initialize(string password, string salt)
    {
        byte[] derived = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 1000, HashAlgorithmName.SHA256, 48);
        key = derived[..32];
        iv = derived[32..];
    }

    public static bool HasKey(string name) => PlayerPrefs.HasKey(Encrypt(name));

    public static void SetInt(string name, int value) => PlayerPrefs.SetString(Encrypt(name), Encrypt(value.ToString()));

    public static int GetInt(string name, int defaultValue = 0) =>
        HasKey(name) ? int.Parse(Decrypt(PlayerPrefs.GetString(Encrypt(name)))) : defaultValue;

    private static string Encrypt(string text)
    {
        using Aes aes = Aes.Create();
        aes.Key = key;
        return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv));
    }

    private static string Decrypt(string text)
    {
        using Aes aes = Aes.Create();
        aes.Key = key;
        return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), iv));
    }
}
