/*
 * Derives the client-side password hash sent for login: the password is SHA-256 hashed and Base64
 * encoded, then that text is run through PBKDF2 with HMAC-SHA256 for 10000 iterations, using a
 * salt taken from the login ID. The result is a 32-byte key returned as a 44-character Base64
 * string. Only GetPBKDF2WithHMacSHA256 and the string Base64Encode are public; the rest are steps
 * of that chain.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using CSAccount.Common_Util;

namespace CSAccount.Common_Util
{
    public class SSOStringEncryptor
    {
        /// <summary>
        /// Iteration count for PBKDF2; changing it changes every derived hash, so hashes made
        /// before and after a change will not match.
        /// </summary>
        private static readonly int PBKDF2_ITERATIONS_CLIENT = 10000;
        /// <summary>
        /// Number of trailing characters kept as the salt for login IDs that are not email
        /// addresses.
        /// </summary>
        private static readonly int PLAIN_ID_SALT_LENGTH = 7;

        public static string Base64Encode(string str)
        {
            var encodeBytes = System.Text.Encoding.UTF8.GetBytes(str);
            var encoded = System.Convert.ToBase64String(encodeBytes);
            return encoded;
        }

        static string Base64Encode(byte[] encodeBytes)
        {
            var encoded = System.Convert.ToBase64String(encodeBytes);
            return encoded;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of source with SHA-256 and returns the 32-byte digest as 44
        /// Base64 characters.
        /// </summary>
        static string HashData(string source)
        {
            using (var hash = SHA256.Create())
            {
                return Base64Encode(hash?.ComputeHash(Encoding.UTF8.GetBytes(source)));
            }
        }

        /// <summary>
        /// PBKDF2 as defined in RFC 2898 with HMAC-SHA256 as the pseudo-random function, always
        /// producing 32 bytes; the password bytes are the HMAC key and the salt is extended with a
        /// 4-byte block index.
        /// </summary>
        static byte[] PBKDF2Sha256GetBytes(byte[] password, byte[] salt, int iterationCount)
        {
            int dk_len = 32;
            using (var hmac = new HMACSHA256(password))
            {
                // HashSize is 256 bits, so hLen is 32 and no rounding occurs; with dk_len 32 this
                // gives k = 32 / 32 = 1 block and no remainder.
                var hLen = hmac.HashSize / 8; // HashSize is in bits
                if ((hmac.HashSize & 7) != 0) // Round up
                    hLen++;
                var k = dk_len / hLen;

                if (dk_len > (0xffffffffL * hLen) || dk_len < 0)
                    throw new ArgumentOutOfRangeException(string.Format("{0}", dk_len));

                if (dk_len % hLen != 0)
                    k++;

                // Salt followed by four bytes reserved for the block index written in the loop.
                var extendedkey = new byte[salt.Length + 4];
                Buffer.BlockCopy(salt, 0, extendedkey, 0, salt.Length);

                using (var ms = new MemoryStream())
                {
                    for (var i = 0; i < k; i++)
                    {
                        // Writes the 1-based block number big-endian into the last four bytes; for
                        // the first block that is 00 00 00 01.
                        extendedkey[salt.Length] = (byte)(((i + 1) >> 24) & 0xFF);
                        extendedkey[salt.Length + 1] = (byte)(((i + 1) >> 16) & 0xFF);
                        extendedkey[salt.Length + 2] = (byte)(((i + 1) >> 8) & 0xFF);
                        extendedkey[salt.Length + 3] = (byte)(((i + 1)) & 0xFF);

                        // U1 = HMAC(password, salt || index); the index bytes are cleared right
                        // after, as the loop rewrites them for the next block.
                        var u = hmac.ComputeHash(extendedkey);
                        Array.Clear(extendedkey, salt.Length, 4);
                        // f starts as U1 itself, and each later ComputeHash returns a new array,
                        // so XORing into f accumulates U1 ^ U2 ^ ... without overwriting the Us.
                        var f = u;
                        // Runs iterationCount - 1 more HMAC rounds, each hashing the previous U;
                        // with 10000 iterations that is 9999 rounds per block.
                        for (var j = 1; j < iterationCount; j++)
                        {
                            u = hmac.ComputeHash(u);
                            for (var l = 0; l < f.Length; l++)
                                f[l] ^= u[l];
                        }

                        // Blocks are appended in order; the key is the first dk_len bytes of their
                        // concatenation.
                        ms.Write(f, 0, f.Length);
                        Array.Clear(u, 0, u.Length);
                        Array.Clear(f, 0, f.Length);
                    }

                    // Copies out exactly 32 bytes from the start of the stream, which with one
                    // 32-byte block is the whole of it.
                    var dk = new byte[dk_len];
                    ms.Position = 0;
                    ms.Read(dk, 0, dk_len);

                    // Overwrites the stream's contents with zeros before it is disposed, as the
                    // extended-key buffer is cleared below.
                    ms.Position = 0;
                    for (var l = 0; l < ms.Length; l++)
                        ms.WriteByte(0);
                    Array.Clear(extendedkey, 0, extendedkey.Length);
                    return dk;
                }
            }
        }

        static string CreateClientPasswordHash(byte[] password, byte[] salt)
        {
            return Base64Encode(PBKDF2Sha256GetBytes(password, salt, PBKDF2_ITERATIONS_CLIENT));
        }
        /// <summary>
        /// Picks the salt from a login ID: an ID containing "@" is used lowercased in full, an ID
        /// without "@" longer than seven characters gives its last seven lowercased characters, and
        /// any other ID is returned as given.
        /// </summary>
        static String GetSaltKeyFromLoginID(String loginId)
        {
            String plainID = loginId;
            loginId = loginId.ToLowerInvariant();
            if (loginId != null && !"".Equals(loginId))
            {
                if (!loginId.Contains("@"))
                {
                    String tempPlainID = loginId;
                    // Example: "JohnSmith123" lowercases to "johnsmith123" (12 characters), and
                    // Substring(5, 7) yields "mith123".
                    if (tempPlainID.Length > PLAIN_ID_SALT_LENGTH)
                    {
                        plainID = tempPlainID.Substring(tempPlainID.Length - PLAIN_ID_SALT_LENGTH, PLAIN_ID_SALT_LENGTH);
                    }
                }
                else
                {
                    plainID = loginId;
                }
            }
            return plainID;
        }
        /// <summary>
        /// The salt argument is the login ID, not a ready salt; it is reduced by
        /// GetSaltKeyFromLoginID before use.
        /// </summary>
        public static string GetPBKDF2WithHMacSHA256(string password, string salt)
        {
            string pid = GetSaltKeyFromLoginID(salt);
            // The Base64 text of the SHA-256 digest, not the raw digest, is what becomes the
            // PBKDF2 password, via its UTF-8 bytes.
            password = HashData(password);
            password = CreateClientPasswordHash(Encoding.UTF8.GetBytes(password), Encoding.UTF8.GetBytes(pid));
            return password;
        }
    }
}
