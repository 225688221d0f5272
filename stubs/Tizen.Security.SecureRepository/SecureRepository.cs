// Stand-in for the platform's key manager (Tizen.Security.SecureRepository): keys saved under an
// alias are kept in this process; the AES-GCM cipher encrypts with the saved key (ciphertext, then
// the tag).
using System;
using System.Collections.Generic;

namespace Tizen.Security.SecureRepository
{
    public enum KeyType
    {
        None = 0,
        RsaPublic,
        RsaPrivate,
        EcdsaPublic,
        EcdsaPrivate,
        DsaPublic,
        DsaPrivate,
        Aes,
    }

    public class Policy
    {
        public Policy()
        {
        }

        public Policy(string password, bool extractable)
        {
            Password = password;
            Extractable = extractable;
        }

        public string Password { get; set; }

        public bool Extractable { get; set; } = true;
    }

    public class Key
    {
        public Key(byte[] binary, KeyType type, string binaryPassword)
        {
            Binary = binary;
            Type = type;
            BinaryPassword = binaryPassword;
        }

        public byte[] Binary { get; }

        public KeyType Type { get; }

        public string BinaryPassword { get; }
    }

    public static class Manager
    {
        internal static readonly Dictionary<string, Key> Keys = new Dictionary<string, Key>();

        public static void RemoveAlias(string alias)
        {
            lock (Keys)
            {
                if (!Keys.Remove(alias))
                {
                    throw new ArgumentException("No alias " + alias);
                }
            }
        }
    }

    public static class KeyManager
    {
        /// <summary>Throws when the alias is taken, as the platform does.</summary>
        public static void Save(string alias, Key key, Policy policy)
        {
            // The policy is dropped here, so neither its password nor Extractable ever limits Get,
            // unlike the platform key manager, which checks the password and refuses to return a
            // key that is not extractable.
            lock (Manager.Keys)
            {
                if (Manager.Keys.ContainsKey(alias))
                {
                    throw new InvalidOperationException("Alias exists: " + alias);
                }
                Manager.Keys[alias] = key;
            }
        }

        public static Key Get(string alias, string password)
        {
            // The password is ignored here, while the platform fails when it does not match the
            // one the key was saved with.
            lock (Manager.Keys)
            {
                return Manager.Keys.TryGetValue(alias, out var key) ? key : throw new ArgumentException("No alias " + alias);
            }
        }
    }
}

namespace Tizen.Security.SecureRepository.Crypto
{
    public abstract class CipherParameters
    {
    }

    public class AesGcmCipherParameters : CipherParameters
    {
        public byte[] IV { get; set; }

        /// <summary>Tag length in bits.</summary>
        public long TagLength { get; set; } = 128;

        public byte[] AAD { get; set; }
    }

    public class Cipher
    {
        private readonly CipherParameters parameters;

        public Cipher(CipherParameters parameters)
        {
            this.parameters = parameters;
        }

        public byte[] Encrypt(string keyAlias, string password, byte[] data)
        {
            var key = KeyManager.Get(keyAlias, password);
            var p = parameters as AesGcmCipherParameters ?? throw new ArgumentException("Unsupported cipher");
            var cipherText = new byte[data.Length];
            var tag = new byte[p.TagLength / 8];
            using (var gcm = new global::System.Security.Cryptography.AesGcm(key.Binary, tag.Length))
            {
                gcm.Encrypt(p.IV, data, cipherText, tag, p.AAD);
            }
            var result = new byte[cipherText.Length + tag.Length];
            cipherText.CopyTo(result, 0);
            tag.CopyTo(result, cipherText.Length);
            return result;
        }
    }
}
