/*
 * Provides RC4 encryption of UTF-8 text to Base64 and back, keyed from the application resources,
 * plus request signing. ComposeData builds the canonical string and GenerateSecureHash takes its
 * HMAC-SHA256. Because RC4 XORs the data with a keystream, one Transform serves both directions.
 */
using Common.Constants.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SOLRANEX.Security
{
    public static class RC4DataEncryption
    {
        public static string EncryptData(string data)
        {
            return Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(data)));
        }

        public static string DecryptData(string data)
        {
            return Encoding.UTF8.GetString(Transform(Convert.FromBase64String(data)));
        }

        private static byte[] Transform(byte[] data)
        {
            byte[] key = Encoding.UTF8.GetBytes(SOLRANEX_App_GlobalResources.RC4Key);
            // Key scheduling starts from the identity permutation 0..255 and mixes it with the
            // repeating key bytes.
            byte[] s = Enumerable.Range(0, 256).Select(x => (byte)x).ToArray();
            for (int i = 0, j = 0; i < 256; i++)
            {
                j = (j + s[i] + key[i % key.Length]) & 255;
                Swap(s, i, j);
            }
            byte[] result = new byte[data.Length];
            // The permutation is rebuilt from the key on every call, so each message starts the
            // keystream afresh, which is what lets DecryptData undo EncryptData.
            for (int n = 0, i = 0, j = 0; n < data.Length; n++)
            {
                i = (i + 1) & 255;
                j = (j + s[i]) & 255;
                Swap(s, i, j);
                result[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 255]);
            }
            return result;
        }

        private static void Swap(byte[] s, int i, int j)
        {
            byte t = s[i];
            s[i] = s[j];
            s[j] = t;
        }
    }

    public static class SecureHashGenerator
    {
        public static string ComposeData(Dictionary<string, string> parameters)
        {
            // Ordinal order compares character codes, so {"b":"2","A":"1"} gives "A=1&b=2", and
            // both sides must sort this way for hashes to match.
            return string.Join("&", parameters.OrderBy(x => x.Key, StringComparer.Ordinal).Select(x => x.Key + "=" + x.Value));
        }
    }

    public static class SecureHash
    {
        public static string GenerateSecureHash(string message, string key)
        {
            // Removing BitConverter's dashes leaves 64 uppercase hex characters for the 32-byte
            // digest.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
                return BitConverter.ToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(message))).Replace("-", "");
        }
    }
}
