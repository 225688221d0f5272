/*
 * Provides hashing and decryption helpers. GetMd5Hash returns the lowercase hex MD5 digest of the
 * UTF-8 input. Decrypt undoes a layered format in four steps: it decodes base64, takes the first
 * 16 bytes as a mask, AES-256-CBC decrypts the remaining bytes with a key and IV taken from the
 * secret, then XORs the result with the repeating mask and reads it as UTF-8.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using Tizen;

namespace Com.Quavilor.TV.CLServerConnection
{
    public class CryptoUtil
    {
        public static string GetMd5Hash(string input)
        {
            MD5 md5 = MD5.Create();
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // Convert the byte array to hexadecimal string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // "x2" gives two lowercase hex digits per byte, so the 16-byte digest becomes a
                // 32-character string.
                sb.Append(hash[i].ToString("x2"));
            }

            Log.Info(Internal.Define.LOG_TAG, input + " => " + sb.ToString());

            return sb.ToString();
        }

        public static string Decrypt(string input, string secret)
        {
            Log.Info(Internal.Define.LOG_TAG, "input : " + input);

            var data = System.Convert.FromBase64String(input);
            PrintBytes(data, "T1");

            // first 16 byte
            byte[] rand = new byte[16];
            // Input that decodes to fewer than 16 bytes makes this copy, or the array size above
            // it, throw.
            System.Array.Copy(data, 0, rand, 0, 16);
            PrintBytes(rand, "RAND");

            // last except first 16 byte
            byte[] t2 = new byte[data.Length - 16];
            System.Array.Copy(data, 16, t2, 0, data.Length - 16);
            PrintBytes(t2, "T2");

            var t3 = DecodeAES256(t2, secret);
            PrintBytes(t3, "T3");

            int randIdx = 0;
            // The 16-byte mask repeats over the plaintext. For example, byte 16 wraps back to
            // rand[0], and byte 17 uses rand[1].
            for (int i = 0; i < t3.Length; ++i)
            {
                t3[i] = (byte)(t3[i] ^ rand[randIdx]);
                ++randIdx;
                if (randIdx == rand.Length)
                {
                    randIdx = 0;
                }
            }

            PrintBytes(t3, "plain");
            
            var utf8 = System.Text.Encoding.UTF8.GetString(t3);
            return utf8;
        }

        static void PrintBytes(byte[] inp, string who)
        {
            Log.Info(Internal.Define.LOG_TAG, who + " : " + inp.Length + " bytes");
        }

        static byte[] DecodeAES256(byte[] input, string secret)
        {
            RijndaelManaged aes = new RijndaelManaged();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            byte[] IV = new byte[16];
            aes.KeySize = 256;
            aes.BlockSize = 128;

            // The secret's full UTF-8 bytes become the key, so their length must be one AES
            // accepts (16, 24 or 32 bytes). The IV takes the first up to 16 of those bytes, and
            // any remaining IV bytes stay zero.
            byte[] secData = System.Text.Encoding.UTF8.GetBytes(secret);
            int ivLen = secData.Length;
            if (ivLen > IV.Length)
            {
                ivLen = IV.Length;
            }

            Array.Copy(secData, IV, ivLen);
            aes.Key = secData;
            aes.IV = IV;

            // PKCS7 padding is removed here. A wrong key or corrupt data usually throws
            // CryptographicException.
            var decrypted = aes.CreateDecryptor().TransformFinalBlock(input, 0, input.Length);
            return decrypted;
        }
    }
}
