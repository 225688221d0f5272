// Stand-in for the TV's secure storage (Tizen.TV.Security.SecureStorage): data written under a
// name with a module's credentials is kept in this process (one store a module id). Data the device
// holds already come from the run's settings: securestorage.<module id>.<name>=<text>.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Security.SecureStorage
{
    public struct Credentials
    {
        public uint ModuleId;
        public ulong Uuid1;
        public ulong Uuid2;
        public uint VersionMajor;
        public uint VersionMinor;
    }

    public static class API
    {
        static readonly Dictionary<string, byte[]> store = new Dictionary<string, byte[]>();

        static string Key(string name, Credentials credentials) => credentials.ModuleId + "/" + name;

        public static int InitCredentials(ref Credentials credentials, uint moduleId, ulong uuid1, ulong uuid2, uint versionMajor, uint versionMinor)
        {
            credentials = new Credentials { ModuleId = moduleId, Uuid1 = uuid1, Uuid2 = uuid2, VersionMajor = versionMajor, VersionMinor = versionMinor };
            return 0;
        }

        /// <summary>0 and the data, or -1 when nothing is stored under the name.</summary>
        public static int Read(ref byte[] data, string name, Credentials credentials)
        {
            lock (store)
            {
                if (name == null || !store.TryGetValue(Key(name, credentials), out var value))
                {
                    string held = StubHost.Host.Setting("securestorage." + credentials.ModuleId + "." + name);
                    if (held == null)
                    {
                        return -1;
                    }
                    value = global::System.Text.Encoding.UTF8.GetBytes(held);
                }
                data = (byte[])value.Clone();
                return 0;
            }
        }

        public static int Write(byte[] data, string name, Credentials credentials)
        {
            if (name == null || data == null)
            {
                return -1;
            }
            lock (store)
            {
                store[Key(name, credentials)] = (byte[])data.Clone();
                return 0;
            }
        }

        public static int Delete(string name, Credentials credentials)
        {
            lock (store)
            {
                return name != null && store.Remove(Key(name, credentials)) ? 0 : -1;
            }
        }
    }
}
