using System;
using System.IO;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public abstract class StorageBase
    {
        private const string RWPath = "/opt/usr";

        /// <summary>
        /// 200 MiB = 209,715,200 bytes, kept back from the free device space as headroom.
        /// </summary>
        private const long MemoryBufferSize = 200L * 1024 * 1024;

        public abstract StorageTypes StorageType { get; }

        public abstract StorageInfo StorageInfo { get; }

        public abstract bool MakeFreeMemory(long size);

        /// <summary>
        /// Gets the total amount of space currently being used by the content
        /// </summary>
        public abstract long GetUsedMemory();

        /// <summary>
        /// Gets the available system memory
        /// </summary>
        public static long GetAvailableSystemMemory()
        {
            long availableSystemMemory = 0;
            try
            {
                DriveInfo rwDrive = new DriveInfo(RWPath);
                // Any failure leaves this at 0, which callers then read as no free space.
                availableSystemMemory = rwDrive.AvailableFreeSpace;
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }

            ArtLog.I($"path : {RWPath}, available : {availableSystemMemory}");
            return availableSystemMemory;
        }

        /// <summary>
        /// Determines whether available memory
        /// </summary>
        public bool IsAvailableMemory(long size, out MemoryInsufficientTypes result)
        {
            try
            {
                // Determine the system memory
                result = MemoryInsufficientTypes.None;
                long availableSystemMemory = GetAvailableSystemMemory();

                // Add 200MB buffer size for extra memory allocation and file IO.
                availableSystemMemory = availableSystemMemory > MemoryBufferSize ? availableSystemMemory - MemoryBufferSize : 0;

                // The device-wide limit is checked first, so System is reported before MyPhoto
                // when both are short.
                if (availableSystemMemory < size)
                {
                    ArtLog.I($"availableSystemMemory :{availableSystemMemory} ,size:{size} ");
                    result = MemoryInsufficientTypes.System;
                    return false;
                }

                // Determine only personal photo memory
                long availableMemory = GetAvailableMemory();
                ArtLog.I($"availableMemory : {availableMemory}, size : {size}");
                // Strictly greater, so a request that exactly fills the remaining quota is refused
                // as MyPhoto.
                if (availableMemory > size)
                {
                    return true;
                }

                result = MemoryInsufficientTypes.MyPhoto;
                return false;
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
                throw new StorageManagerException(e.Message);
            }
        }

        /// <summary>
        /// Verifies whether available memory is more than threshold value
        /// </summary>
        public bool CheckInsufficientStorage()
        {
            long usedMemory = GetUsedMemory();
            long installAvailableMemory = GetInstallAvailableMemory();
            // Remained appears to be the target free space. A positive value means that much must
            // be freed to bring installable space back up to it.
            long diffRemainedLimitVal = this.StorageInfo.Remained - installAvailableMemory;
            // A positive value is how far usage is over Threshold.
            long diffThresholdVal = usedMemory - this.StorageInfo.Threshold;
            // The larger shortfall wins. For example, remainedLimit 30 and thresholdLimit 50 give
            // a request to free 50.
            long limit = (diffRemainedLimitVal > diffThresholdVal) ? diffRemainedLimitVal : diffThresholdVal;
            ArtLog.E($"install available : {installAvailableMemory} , used : {usedMemory} , remainedLimit : {diffRemainedLimitVal}, thresholdLimit : {diffThresholdVal}, limit : {limit}");
            if (limit > 0)
            {
                // Adjust the used memory to remain space.
                ArtLog.E($"MakeFreeMemory");
                return MakeFreeMemory(limit);
            }

            // True when neither limit is exceeded, and no deletion is requested.
            return true;
        }

        /// <summary>
        /// Gets the allocated memory of storage
        /// </summary>
        public long GetStorageMemory()
        {
            return this.StorageInfo.Size;
        }

        /// <summary>
        /// Gets the available memory (total unused space of storage)
        /// </summary>
        public long GetAvailableMemory()
        {
            try
            {
                long storageMemory = GetStorageMemory();
                long usedMemory = GetUsedMemory();
                ArtLog.I($"storageMemory : {storageMemory}, usedMemory : {usedMemory}");
                if (usedMemory > storageMemory)
                {
                    // Usage can go over the allocation, because MakeFreeMemory allows more than
                    // 100%, so this is clamped to 0.
                    return 0;
                }

                return storageMemory - usedMemory;
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
                throw new StorageManagerException(e.Message);
            }
        }

        /// <summary>
        /// Gets the install available memory
        /// </summary>
        private long GetInstallAvailableMemory()
        {
            long usedMemory = GetUsedMemory();
            long availableSystemMemory = GetAvailableSystemMemory();

            // Add 200MB buffer size for extra memory allocation and file IO.
            availableSystemMemory = availableSystemMemory - MemoryBufferSize;
            long availableStorageMemory = this.StorageInfo.Size - usedMemory;

            // The result is the smaller of the storage quota left and the device space left, with
            // 0 as the floor only when the quota is used up.
            if (availableStorageMemory > availableSystemMemory)
            {
                return availableSystemMemory;
            }
            else if (availableStorageMemory <= 0)
            {
                return 0;
            }
            else
            {
                return availableStorageMemory;
            }
        }
    }
}
