/*
 * Holds fixed storage quotas in megabytes per storage type, with separate values for 8 GB and 16
 * GB flash devices. GetMemory picks a column by Config.IsFrame8GFlash and converts the value to
 * bytes for StorageMyPhoto and StorageControl.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class StorageDefine
    {
        //Byte 단위로 저장
        internal const long systemPreservedSize = 209715200L; // 200 Mbyte
        //단위는 MB 이다.
        internal const long lifeStyleHomeMaxSize = 20;            // Big Size image(Home folder) has around 500KB size
        internal const long lifeStyleHomeMaxSize4K = 70;          // Big Size image(Home folder) has around 1.7MB size

        private static readonly long MegaByte = 1048576;
        private static readonly List<StorageSizeInfo> strorageSizeInfos = new List<StorageSizeInfo>()
        {
            new StorageSizeInfo() { Type = StorageTypes.ArtStoreThumbnail, _8GFlashSize = 700 , _16GFlashSize = 1024},
            new StorageSizeInfo() { Type = StorageTypes.ArtStore, _8GFlashSize = 500, _16GFlashSize = 1024},
            new StorageSizeInfo() { Type = StorageTypes.MyPhoto, _8GFlashSize = 500, _16GFlashSize = 6144},
            new StorageSizeInfo() { Type = StorageTypes.AmbientApp, _8GFlashSize = 700, _16GFlashSize = 700},
            new StorageSizeInfo() { Type = StorageTypes.AmbientImage, _8GFlashSize = 300, _16GFlashSize = 300},
            new StorageSizeInfo() { Type = StorageTypes.AmbientPhoto, _8GFlashSize = 1024, _16GFlashSize = 1024},
        };

        /// <summary>
        /// special storage size을 가져온다.
        /// </summary>
        /// <param name="type">StorageTypes</param>
        /// <returns>storage size[byte]</returns>
        internal static long GetMemory(StorageTypes type)
        {
            // Finds the table row for the type; the first match wins.
            StorageSizeInfo instance = strorageSizeInfos.Find(x => x.Type == type);
            long memory = Config.IsFrame8GFlash ? instance._8GFlashSize : instance._16GFlashSize;

            // For Home, the thumbnail allowance (70 MB at UHD resolution, otherwise 20 MB) is
            // subtracted only when the quota is larger than it. For example, 1024 MB at UHD
            // becomes 954 MB.
            if (type == StorageTypes.Home)
            {
                long thumbnailSize = Tizen.TV.Service.CoBA.Common.FSSystemProperty.Resolution == Tizen.TV.Service.CoBA.Common.FSSystemProperty.ImageResolution.UHD ? lifeStyleHomeMaxSize4K : lifeStyleHomeMaxSize;
                ArtLog.I($"{type} type :memory({memory}) MB - homeThumbnailStorageSize({thumbnailSize})MB");
                memory = memory > thumbnailSize ? (memory - thumbnailSize) : memory;
            }

            ArtLog.I($"[{Config.FLASH_SIZE}]{type} type memory :{memory} MB");

            // Example: MyPhoto on an 8 GB device is 500 MB, which becomes 500 × 1048576 =
            // 524,288,000 bytes.
            memory *= MegaByte;

            return memory;
        }

        private class StorageSizeInfo
        {
            public StorageTypes Type { get; set; }
            public long _8GFlashSize { get; set; }
            public long _16GFlashSize { get; set; }
        }
    }
}
