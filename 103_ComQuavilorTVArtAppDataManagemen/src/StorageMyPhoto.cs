/*
 * Describes the MyPhoto storage. Its directory and quota come from Config and StorageDefine,
 * freeing memory is a no-op that reports success, and used memory is the total size of the files
 * directly inside the directory.
 */
using System;
using System.IO;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class StorageMyPhoto : StorageBase
    {
        public override StorageTypes StorageType
        {
            get
            {
                return StorageTypes.MyPhoto;
            }
        }

        /// <summary>
        /// Built anew on every read, so each access recomputes the quota through
        /// StorageDefine.GetMemory.
        /// </summary>
        public override StorageInfo StorageInfo
        {
            get
            {
                return new StorageInfo(Config.Path.MyPhotoDirectory, StorageDefine.GetMemory(StorageType));
            }
        }

        public override bool MakeFreeMemory(long size)
        {
            return true;
        }

        public override long GetUsedMemory()
        {
            long usedMemory = 0;
            try
            {
                ArtLog.I($"path = {StorageInfo.Path}");
                DirectoryInfo di = new DirectoryInfo(StorageInfo.Path);

                // Only top-level entries are listed, and the FileInfo cast skips directories, so
                // files inside subfolders are not counted.
                FileSystemInfo[] fileSystemInfoArray = di.GetFileSystemInfos();
                foreach (FileSystemInfo fileSystemInfo in fileSystemInfoArray)
                {
                    FileInfo fi = fileSystemInfo as FileInfo;
                    if (fi != null)
                    {
                        usedMemory += fi.Length;
                    }
                }

                ArtLog.I($"usedMemory = {usedMemory}");

                return usedMemory;
            }
            catch (FileNotFoundException Fe)
            {
                ArtLog.E($"{Fe.Message}, current usedMemory = {usedMemory}");
                return usedMemory;
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.Message);
                throw new StorageManagerException(ex.Message);
            }
        }
    }
}
