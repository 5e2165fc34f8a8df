using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypts save.json with AES under the key held here; each text gets its own IV, stored before the
/// cipher text, and the whole is written as base64.
/// </summary>
public static class Crypto
{
    private static readonly byte[] key = Encoding.UTF8.GetBytes("TubeGameSaveDataEncryptionKey#32");

    public static string EncryptStringAES(string plainText)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);

            byte[] result = new byte[aes.IV.Length + cipher.Length];
            aes.IV.CopyTo(result, 0);
            cipher.CopyTo(result, aes.IV.Length);
            return Convert.ToBase64String(result);
        }
    }

    public static string DecryptStringAES(string cipherText)
    {
        byte[] data = Convert.FromBase64String(cipherText);

        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            byte[] iv = data[..16];
            return Encoding.UTF8.GetString(aes.DecryptCbc(data[16..], iv));
        }
    }
}
