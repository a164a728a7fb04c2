using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Keeps values in PlayerPrefs under encrypted keys. Encrypt gives the same output for the same input, so an
/// encrypted key can be looked up again, and Decrypt undoes it.
/// </summary>
public static class SecurityManager
{
    private static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("VelrolorChessMaster.key"));
    private static readonly byte[] iv = MD5.HashData(Encoding.UTF8.GetBytes("VelrolorChessMaster.iv"));

    public static string Encrypt(string plainText)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), iv));
        }
    }

    public static string Decrypt(string cipherText)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipherText), iv));
        }
    }

    public static void SaveInt(string keyName, int value)
    {
        PlayerPrefs.SetString(Encrypt(keyName), Encrypt(value.ToString()));
    }

    public static int RetrieveInt(string keyName)
    {
        return int.Parse(Decrypt(PlayerPrefs.GetString(Encrypt(keyName))));
    }

    public static bool HasKeyValue(string keyName)
    {
        return PlayerPrefs.HasKey(Encrypt(keyName));
    }
}
