using System.Security.Cryptography;
using System.Text;
using Tizen.TV.System;

namespace Tizen.TV.Service.Pisa.IPC
{
    /// <summary>
    /// The register token's parts: the secret this device shares with pisa-service, and the hash
    /// (SHA-256, lower-case hex) of the token string.
    /// </summary>
    internal class KeyUtil
    {
        /// <summary>Vconf key that holds the secret shared with pisa-service.</summary>
        private const string SecretKeyVconf = "memory/pisa/ipc_secret";

        internal string GetSecretKey()
        {
            return Vconf.GetString(SecretKeyVconf) ?? string.Empty;
        }

        internal string GetHash(string str)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(str));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
