/*
 * Helpers for an MD5 hex digest and for decrypting a Base64 payload whose first 16 bytes are an
 * XOR mask and whose remainder is AES-CBC ciphertext. Decrypt strips off the mask, has
 * DecodeAES256 decrypt the rest with a key and IV taken from the secret string, then XORs the
 * plaintext with the mask.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Tizen;
using Com.Quavilor.TV.CLServerConnectionLCC.Internal;

namespace Com.Quavilor.TV.CLServerConnectionLCC
{
    public class CryptoUtil
    {
        /// <summary>
        /// Returns the 16-byte digest as 32 lowercase hex characters, two per byte.
        /// </summary>
        public static string GetMd5Hash(string input)
        {
            var md5Hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(input));
            // Convert byte array to a string 
            var sb = new StringBuilder();
            for (int i = 0; i < md5Hash.Length; i++)
                sb.Append(md5Hash[i].ToString("x2"));
            Log.Info(Define.LOG_TAG, input + " => " + sb.ToString());
            return sb.ToString();
        }

        public static string Decrypt(string input, string secret)
        {
            // Throws FormatException for invalid Base64, and fewer than 16 decoded bytes make the
            // copies below throw.
            var data = Convert.FromBase64String(input);

            var rand = new byte[16];
            Array.Copy(data, 0, rand, 0, 16);

            var t2 = new byte[data.Length - 16];
            Array.Copy(data, 16, t2, 0, data.Length - 16);

            var t3 = DecodeAES256(t2, secret);

            int rand_idx = 0;
            for (int i = 0; i < t3.Length; ++i)
            {
                // The 16-byte mask repeats over the plaintext: byte 0 uses rand[0], byte 15 uses
                // rand[15], and byte 16 uses rand[0] again.
                t3[i] ^= rand[rand_idx];
                rand_idx++;
                if (rand_idx == rand.Length)
                {
                    rand_idx = 0;
                }
            }
            return Encoding.UTF8.GetString(t3);
        }

        /// <summary>
        /// Writes the bytes to the log as space-separated decimal values.
        /// </summary>
        private static void PrintBytes(byte[] inp, string who)
        {
            string b = "";
            for (int i = 0; i < inp.Length; i++)
            {
                b += " " + inp[i];
            }
            Log.Info(Define.LOG_TAG, who + " : " + b);
        }

        private static byte[] DecodeAES256(byte[] input, string secret)
        {
            var provider = new RijndaelManaged();
            provider.Mode = CipherMode.CBC;
            provider.Padding = PaddingMode.PKCS7;
            provider.KeySize = 256;
            provider.BlockSize = 128;

            // The secret's UTF-8 bytes become the key, so there must be 16, 24 or 32 of them or
            // the Key assignment throws; that assignment also overrides the KeySize of 256.
            var key = Encoding.UTF8.GetBytes(secret);
            var iv = new byte[16];
            int size = key.Length;
            if (size > iv.Length)
            {
                size = iv.Length;
            }
            // The IV is the first 16 key bytes; a shorter key leaves the rest of the IV zero.
            Array.Copy(key, iv, size);

            provider.Key = key;
            provider.IV = iv;

            var decoder = provider.CreateDecryptor();
            // TransformFinalBlock removes the PKCS7 padding and throws CryptographicException if
            // the padding is malformed.
            return decoder.TransformFinalBlock(input, 0, input.Length);
        }
    }
}
