/*
 * Lists USB storage devices and checks mount paths through two separate TV system services.
 * GetUSBs waits until the source service is ready, then fetches the source list inside
 * FSTimeoutCall and keeps only HID-type sources. For each of these it fetches USB data and reads
 * capacity from DriveInfo on the device path. The public constructor runs a full enumeration and
 * copies the entry whose mount path matches. IsValidMountPath instead queries the storage-class
 * device list directly. Each public entry point calls the privilege checker first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.TV.System.Manager;
using Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.CoBA.Common
{
    ///@cond
    /// <summary>
    /// USB information class
    /// </summary>
    public sealed class USBInfo
    {
        /// <summary>
        /// USB display name
        /// </summary>
        public string Name { get; private set; } = null;

        /// <summary>
        /// USB mount path
        /// </summary>
        public string MountPath { get; private set; } = null;

        /// <summary>
        /// USB total capacity in bytes
        /// </summary>
        public long TotalSize { get; private set; } = 0;

        /// <summary>
        /// USB total free capacity
        /// </summary>
        public long TotalFreeSize { get; private set; } = 0;

        /// <summary>
        /// Constructor
        /// </summary>
        public USBInfo(string mountPath)
        {
            // Each construction enumerates every device through GetUSBs, including the readiness
            // wait and the service calls.
            FSPrivilegeUtil.PrivilegeChecker();
            foreach (USBInfo usb in USBInfo.GetUSBs())
            {
                if (usb.MountPath == mountPath)
                {
                    Name = usb.Name;
                    MountPath = usb.MountPath;
                    TotalSize = usb.TotalSize;
                    TotalFreeSize = usb.TotalFreeSize;
                    break;
                }
            }
            // GetUSBs returns an empty list on any error, so a service that is not ready also
            // surfaces here as an ArgumentException.
            if (Name == null || MountPath == null)
            {
                throw new ArgumentException("cannot find " + mountPath);
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        private USBInfo()
        {
        }

        /// <summary>
        /// Get USBs
        /// </summary>
        /// <returns>list of USBs</returns>
        public static List<USBInfo> GetUSBs()
        {
            FSPrivilegeUtil.PrivilegeChecker();
            using (var prof = new CheckTime("USBInfo.GetUSBs"))
            {
                // Return list
                List<USBInfo> infoList = new List<USBInfo>();

                try
                {
                    if(IsSourceServiceReady() == false)
                    {
                        // Thrown inside the try, so the caller receives an empty list rather than
                        // this exception.
                        throw new Exception("Source Serivce is not ready yet!!!");
                    }

                    List<SourceItem> sourceList = null;
                    bool result = FSTimeoutCall.Run(delegate (object o)
                    {
                        Tizen.TV.Service.SourceList.SourceList.GetSourceList(out sourceList);
                    }, null);

                    // sourceList is set only by the call inside the delegate; if it is still null
                    // afterwards, enumeration stops here.
                    if (sourceList == null)
                    {
                        throw new InvalidOperationException("GetSourceList returns NULL");
                    }

                    foreach (var src in sourceList)
                    {
                        // Only sources of the HID type are treated as USB storage.
                        if (src.sourceType != Convert.ToInt32(SourceType.HID))
                            continue;

                        USBData data = null; // Usb data
                        FSTimeoutCall.Run(delegate (object o)
                        {
                            Tizen.TV.Service.SourceList.SourceList.GetUsbData(src.uniqueKey, out data);
                        }, null);

                        if (data == null)
                            continue;

                        // Get capacity info
                        long totalSize = 0;
                        long totalFreeSize = 0;
                        // An exception from DriveInfo ends the whole loop; entries already added
                        // are still returned, and later ones are dropped.
                        DriveInfo dInfo = new DriveInfo(data.devicePath);
                        totalSize = dInfo.TotalSize;
                        totalFreeSize = dInfo.TotalFreeSpace;
                        // Entries are built through the private constructor, because the property
                        // setters are private.
                        infoList.Add(new USBInfo()
                        {
                            Name = src.detectedName,
                            MountPath = data.devicePath,
                            TotalSize = totalSize,
                            TotalFreeSize = totalFreeSize
                        });
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                return infoList;
            }
        }

        /// <summary>
        /// Compares exact mount-path strings against the storage-class device list; a null list or
        /// an error returns false.
        /// </summary>
        public static bool IsValidMountPath(string mountPath)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            List<UsbDeviceData> list = null;
            bool valid = false;

            try
            {
                FSTimeoutCall.Run(delegate (object o)
                {
                    list = UsbDevice.GetDeviceList(UsbClassE.Storage);
                    valid = list?.Any(usb => usb.GetMountPath() == mountPath) ?? false;
                }, null);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.InfoC("MountPath: [%s1|%s2]", s1: mountPath, s2: valid ? "T" : "F");
            return valid;
        }

        /// <summary>
        /// Caches only a positive result. Once true, later calls skip the wait; a false result is
        /// not stored, so the next call waits again.
        /// </summary>
        private static bool sourceServiceReady = false;

        /// <summary>
        /// Check if SourceList is ready
        /// </summary>
        /// <returns>true: ready, false: not ready</returns>
        private static bool IsSourceServiceReady()
        {
            if (sourceServiceReady)
            {
                return true;
            }

            if (ServiceReadyChecker.WaitServiceReady("/run/user/5001/source_service_ready"))
            {
                FSLogger.InfoC("Ready to use SourceList");
                sourceServiceReady = true;
                return true;
            }
            else
            {
                FSLogger.InfoC("SourceList is not ready yet!!!");
                return false;
            }
        }
    }
    ///@endcond
}
