/*
 * Wraps AES in ECB mode with PKCS7 padding, keyed by the UTF-8 bytes of a string, with Base64 for
 * ciphertext, plus a lowercase 32-character MD5 hex digest. Encrypt and decrypt each build a fresh
 * Aes through CreateAes and dispose it. The key string must encode to 16, 24 or 32 bytes, or
 * setting Key throws.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 加密工具
/// </summary>
public static class SecretTool
{
    public static string RijndaelEncrypt(string data, string key)
    {
        using (var aes = CreateAes(key))
        {
            var bytes = Encoding.UTF8.GetBytes(data);
            return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }
    }

    public static string RijndaelDecrypt(string data, string key)
    {
        using (var aes = CreateAes(key))
        {
            var bytes = Convert.FromBase64String(data);
            return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(bytes, 0, bytes.Length));
        }
    }

    public static string Md5Encrypt(string data)
    {
        var hash = MD5.HashData(Encoding.UTF8.GetBytes(data));
        return Convert.ToHexString(hash).ToLowerInvariant();
    }

    private static Aes CreateAes(string key)
    {
        var aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(key);
        aes.Mode = CipherMode.ECB;
        aes.Padding = PaddingMode.PKCS7;
        return aes;
    }
}
