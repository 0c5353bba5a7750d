using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Helpers the profile save uses: colours as hex text, Base64 over UTF-8 text, and AES with a key
/// derived from a key string.
/// </summary>
public static class ExtensionMethods
{
    /// <summary>
    /// "RRGGBB" or "RRGGBBAA" to a colour.
    /// </summary>
    public static Color HexToColor(this string hex)
    {
        byte r = Convert.ToByte(hex.Substring(0, 2), 16);
        byte g = Convert.ToByte(hex.Substring(2, 2), 16);
        byte b = Convert.ToByte(hex.Substring(4, 2), 16);
        byte a = hex.Length >= 8 ? Convert.ToByte(hex.Substring(6, 2), 16) : (byte)255;
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// A colour to "RRGGBBAA", each channel clamped to 0..1.
    /// </summary>
    public static string ToHex(this Color color)
    {
        return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2") + ToByte(color.a).ToString("X2");
    }

    private static byte ToByte(float channel)
    {
        return (byte)Math.Round(Math.Max(0f, Math.Min(1f, channel)) * 255f);
    }

    public static class Base64
    {
        public static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string Decode(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }

    /// <summary>
    /// AES-256 in CBC mode. The key is the SHA-256 of the key string; the random IV is written
    /// before the cipher text, and the whole is Base64 text.
    /// </summary>
    public static class AES
    {
        public static string Encrypt(string text, string key)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                aes.GenerateIV();
                using (MemoryStream stream = new MemoryStream())
                {
                    stream.Write(aes.IV, 0, aes.IV.Length);
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    byte[] cipher = aes.EncryptCbc(plain, aes.IV);
                    stream.Write(cipher, 0, cipher.Length);
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }

        public static string Decrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
                byte[] iv = new byte[16];
                Array.Copy(data, iv, 16);
                byte[] cipher = new byte[data.Length - 16];
                Array.Copy(data, 16, cipher, 0, cipher.Length);
                return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, iv));
            }
        }
    }
}
