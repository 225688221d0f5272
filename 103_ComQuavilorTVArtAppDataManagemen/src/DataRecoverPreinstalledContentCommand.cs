/*
 * Restores preinstalled content either from mounted storage or from the app itself, depending on
 * the RecoveryType given to the constructor. Execute first asks RecoveryControl whether a recovery
 * is already running and drops a request of a different type in that case. Otherwise it calls the
 * RecoveryControl method that matches the type and passes the target content list through
 * unchanged. For the storage case, GetUSBMountPathList must first find a preinstalled_contents
 * directory, and recovery starts only when one is found.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Multimedia.ContentService;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Data recover preinstalled content command.
    /// </summary>
    internal class DataRecoverPreinstalledContentCommand : CommandBase
    {
        /// <summary>
        /// Fixed at construction; it picks the recovery branch and is compared against any recovery
        /// already in progress.
        /// </summary>
        private RecoveryType recoveryType;
        private List<string> targetContentList;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataRecoverPreinstalledContentCommand"/> class.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="targetContentList">Target content list.</param>
        public DataRecoverPreinstalledContentCommand(RecoveryType type, List<string> targetContentList)
        {
            this.recoveryType = type;
            this.targetContentList = targetContentList;
        }

        /// <summary>
        /// Execute command thread.
        /// </summary>
        public override void Execute()
        {
            ArtLog.E("ArtDataRecoverPreinstalledContentCommand Execute");
            // Check The RecoveryState.
            if (RecoveryControl.Instance.IsRecoveryState() && !RecoveryControl.Instance.IsSameType(this.recoveryType))
            {
                ArtLog.E("Invalid Recovery Request.");
                return;
            }

            // Types other than USB and App fall through the switch and nothing is done.
            switch (this.recoveryType)
            {
                case RecoveryType.USB:
                    // When no storage holds the directory, or the search throws, the USB branch
                    // ends without a recovery call or an error to the caller.
                    if (this.GetUSBMountPathList(out string path))
                    {
                        RecoveryControl.Instance.RecoverPreintalledContentFromUSB(path, this.targetContentList);
                    }
                    break;
                case RecoveryType.App:
                    RecoveryControl.Instance.RecoverPreintalledContentFromApp(this.targetContentList);
                    break;
            }
        }

        /// <summary>
        /// Returns true with src set to the first matching directory in storage list order; on zero
        /// storages, no match or an exception it returns false and src stays empty.
        /// </summary>
        private bool GetUSBMountPathList(out string src)
        {
            StorageList list = null;
            src = string.Empty;
            try
            {
                list = new StorageList(StorageDeviceType.Mmc);
                // A zero count returns at once; the finally block still disposes the list.
                var storageCount = list?.GetListCount() ?? 0;
                if (storageCount == 0)
                {
                    ArtLog.E("list is null or storage count is zero");
                    return false;
                }
                ArtLog.I($"Storage count : {storageCount}");
                for (var idx = 0; idx < storageCount; idx++)
                {
                    // The using block disposes each StorageItem even on the early return, and the
                    // list is disposed in finally on every exit path.
                    using (var storage = new StorageItem(list, idx))
                    {
                        // The path keeps a trailing slash: a mount path "/media/A" gives
                        // "/media/A/preinstalled_contents/".
                        var factoryContentsPathInUsb = storage.MountPath + "/preinstalled_contents/";
                        if (System.IO.Directory.Exists(factoryContentsPathInUsb))
                        {
                            ArtLog.E($"{factoryContentsPathInUsb} exists.");
                            src = factoryContentsPathInUsb;
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                return false;
            }
            finally
            {
                list?.Dispose();
            }
            return false;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "ArtDataRecoverPreinstalledContentCommand, thread ID : " + Thread.CurrentThread.ManagedThreadId;
        }
    }
}
