/*
 * Keeps one registered StorageBase per StorageTypes value and routes quota queries to it.
 * AddStorageInfo rejects a second entry of the same type with false. Every per-type query throws
 * StorageManagerException when its type was never registered, so StorageControl's constructor,
 * which does the registration, must run before any query. The system-wide free-space query
 * bypasses the registry and calls StorageBase directly.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class StorageManagerException : Exception
    {
        public StorageManagerException()
        {
        }

        public StorageManagerException(string message) : base(message)
        {
        }

        public StorageManagerException(string message, Exception inner) : base(message, inner)
        {
        }
    }

    public sealed class StorageManager
    {
        private const string rwPath = "/opt/usr";
        /// <summary>
        /// Searched linearly by type; AddStorageInfo keeps at most one entry per type.
        /// </summary>
        private List<StorageBase> artStorages = new List<StorageBase>();

        private StorageManager()
        {
        }

        /// <summary>
        /// Any exception raised while checking or adding is logged and rethrown as
        /// StorageManagerException carrying only its message, without the original as the inner
        /// exception.
        /// </summary>
        public bool AddStorageInfo(StorageBase info)
        {
            try
            {
                if (artStorages.Exists(x => x.StorageType == info.StorageType))
                {
                    ArtLog.E($"Already {info.StorageType} is existance");
                    return false;
                }
                artStorages.Add(info);
                return true;
            }
            catch (Exception excep)
            {
                ArtLog.E(excep.Message);
                throw new StorageManagerException(excep.Message);
            }
        }

        public bool CheckInsufficientStorage(StorageTypes storageType)
        {
            // FindIndex gives −1 for an unregistered type, and that is turned into a
            // StorageManagerException instead of an index error. The lookups below follow the same
            // pattern.
            int index = artStorages.FindIndex(x => x.StorageType == storageType);
            if (index < 0) { throw new StorageManagerException($"Not exist {storageType}"); }
            return artStorages[index].CheckInsufficientStorage();
        }

        public bool IsAvailableMemory(StorageTypes storageType, long size, out MemoryInsufficientTypes result)
        {
            int index = artStorages.FindIndex(x => x.StorageType == storageType);
            if (index < 0) { throw new StorageManagerException($"Not exist {storageType}"); }
            return artStorages[index].IsAvailableMemory(size, out result);
        }

        public long GetUsedMemory(StorageTypes storageType)
        {
            int index = artStorages.FindIndex(x => x.StorageType == storageType);
            if (index < 0) { throw new StorageManagerException($"Not exist {storageType}"); }
            return artStorages[index].GetUsedMemory();
        }

        public long GetAvailableMemory(StorageTypes storageType)
        {
            int index = artStorages.FindIndex(x => x.StorageType == storageType);
            if (index < 0) { throw new StorageManagerException($"Not exist {storageType}"); }
            return artStorages[index].GetAvailableMemory();
        }

        public long GetAvailableSystemMemory()
        {
            return StorageBase.GetAvailableSystemMemory();
        }

        // Instance
        public static StorageManager Instance { get; } = new StorageManager();
    }
}
