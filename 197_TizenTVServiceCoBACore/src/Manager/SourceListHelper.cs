/*
 * Turns TV source-list service data into SourceInfo records, derives condition flags for each
 * source, and reconciles consecutive snapshots of sources. A lock-guarded cache of mounted USB
 * source IDs is rebuilt from a source dictionary, trimmed one entry at a time, and queried.
 * GetLatestSourceList fetches the raw item list, and BuildSourceInfo, UpdateUSBInfo,
 * BuildSourceCondition and the edit and name helpers fill in one record each.
 * BuildMbrChangedCondition takes HDMI counts of the shape GetSecondDepthHdmi produces, and
 * CheckRemovedUSBList and CoordinateList rewrite the removed, modified and MBR-changed lists in
 * place. Hash strings built from formatted item text let two snapshots be compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    static class SourceListHelper
    {
        /// <summary>
        /// Holds source IDs of USB entries that were mounted. The list object is also the lock that
        /// every method touching it takes, so its reads and writes do not interleave.
        /// </summary>
        static List<string> cachedMountedList = new List<string>();
        static readonly string USB_PREFIX = "USBDrive";

        /// <summary>
        /// Rebuilds the cache from scratch, keeping only keys whose value is USB with mounted set.
        /// If anything throws partway, such as a null dictionary or a null value, the catch empties
        /// the cache, so it never keeps a half-built list.
        /// </summary>
        public static void BuildCachedMountedList(Dictionary<string, SourceInfo> sourceInfoList)
        {
            lock (cachedMountedList)
            {
                try
                {
                    cachedMountedList.Clear();
                    foreach (KeyValuePair<string, SourceInfo> kvp in sourceInfoList)
                    {
                        if (kvp.Value.SourceType == SourceType.USB && kvp.Value.mounted == true)
                        {
                            cachedMountedList.Add(kvp.Key);
                            FSLogger.Info("Cached USB List: {0}", kvp.Key);
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Exception: {0}", e.Message);
                    cachedMountedList.Clear();
                }
            }
        }

        /// <summary>
        /// Empties the cache under the same lock used by every other cache access.
        /// </summary>
        public static void ClearCachedMountedList()
        {
            FSLogger.Info("");
            lock (cachedMountedList)
            {
                cachedMountedList.Clear();
            }
        }

        /// <summary>
        /// Removes the ID only while the given record is still USB and mounted. An unmounted record
        /// leaves the ID cached, and removing an ID that is not there does nothing.
        /// </summary>
        public static void RemoveCachedMountedItem(string sourceID, SourceInfo sourceInfo)
        {
            lock (cachedMountedList)
            {
                if (sourceInfo.SourceType == SourceType.USB && sourceInfo.mounted == true)
                {
                    cachedMountedList.Remove(sourceID);
                    FSLogger.Info("Remove Cached USB: {0}", sourceID);
                }
            }
        }

        /// <summary>
        /// Plain membership test under the lock. An ID that was never cached returns false.
        /// </summary>
        public static bool HasCachedMountedItem(string sourceID)
        {
            lock (cachedMountedList)
            {
                return cachedMountedList.Contains(sourceID);
            }
        }

        /// <summary>
        /// Returns true only when a non-null list was obtained. The incoming value of
        /// latestSourceList is always overwritten, even on failure. If the source service is not
        /// ready, the thrown exception is caught at once and the output is set to null without
        /// calling the service.
        /// </summary>
        public static bool GetLatestSourceList(ref List<Tizen.TV.Service.SourceList.SourceItem> latestSourceList)
        {
            List<Tizen.TV.Service.SourceList.SourceItem> sourceList = null;

            try
            {
                if (!SourceManager.GetInstance().IsSourceServiceReady())
                {
                    throw new Exception("Source Serivce is not ready yet!!! ===> ABNORMAL OPERATION!!!");
                }

                // The fetch goes through FSTimeoutCall.Run with 5000 passed in. If Run throws, the
                // catch below nulls the output.
                FSTimeoutCall.Run(delegate (object o) { Tizen.TV.Service.SourceList.SourceList.GetSourceList(out sourceList); }, null, 5000, true, "SourceList.GetSourceList");

                // sourceList can still be null here if the delegate never assigned it. In that
                // case the method returns false.
                latestSourceList = sourceList;

                if (sourceList == null)
                {
                    FSLogger.Error("SourceList.GetSourceList returns NULL");
                }
                else
                {
                    FSLogger.Error("SourceList: [{0}]", sourceList.Count);
                }
            }
            catch (Exception e)
            {
                latestSourceList = null;
                FSLogger.Error(e);
            }

            return latestSourceList != null;
        }

        /// <summary>
        /// Counts how many items report each of HDMI1 to HDMI8. All eight keys start at 0, so later
        /// lookups by any HDMI type never miss. For example, items of type HDMI1, HDMI1 and HDMI2
        /// give HDMI1:2 and HDMI2:1, and only HDMI1 is logged as a 2nd depth device because its
        /// count is above 1. A null list throws.
        /// </summary>
        public static void GetSecondDepthHdmi(List<Tizen.TV.Service.SourceList.SourceItem> sourceList,
            out Dictionary<SourceType, int> secondDepthHdmi)
        {
            /* Initialize dictionary */
            secondDepthHdmi = new Dictionary<SourceType, int>
            {
                { SourceType.HDMI1, 0 },
                { SourceType.HDMI2, 0 },
                { SourceType.HDMI3, 0 },
                { SourceType.HDMI4, 0 },
                { SourceType.HDMI5, 0 },
                { SourceType.HDMI6, 0 },
                { SourceType.HDMI7, 0 },
                { SourceType.HDMI8, 0 },
            };

            foreach (Tizen.TV.Service.SourceList.SourceItem item in sourceList)
            {
                FSLogger.Error("SLI  [{0}]", GetSourceItemPrintLog(item));

                switch ((SourceType)item.sourceType)
                {
                    case SourceType.HDMI1:
                    case SourceType.HDMI2:
                    case SourceType.HDMI3:
                    case SourceType.HDMI4:
                    case SourceType.HDMI5:
                    case SourceType.HDMI6:
                    case SourceType.HDMI7:
                    case SourceType.HDMI8:
                        // The key is always present because all eight HDMI types were seeded
                        // above, and every other type falls to default.
                        secondDepthHdmi[(SourceType)item.sourceType]++;
                        break;
                    default:
                        break;
                }
            }

            foreach (var item in secondDepthHdmi)
            {
                if(item.Value > 1)
                {
                    FSLogger.Error("{0} is 2nd depth device", FSLogger.GetEnumName(item.Key));
                }    
            }
        }

        /// <summary>
        /// Appends the decimal hash code of each item's formatted text in list order. For example,
        /// hashes 12 and -7 give "12-7". Reordering the same items changes the result, and an empty
        /// list gives "". string.GetHashCode can differ between process runs, so these strings only
        /// match reliably within one run.
        /// </summary>
        public static string BuildHashString(List<Tizen.TV.Service.SourceList.SourceItem> sourceList)
        {
            string hashString = "";
            foreach (Tizen.TV.Service.SourceList.SourceItem item in sourceList)
            {
                string printLog = GetSourceItemPrintLog(item);

                hashString += printLog.GetHashCode().ToString();
            }

            return hashString;
        }

        /// <summary>
        /// Covers eleven item fields. Adding or removing a field here changes every value produced
        /// by BuildHashString.
        /// </summary>
        static string GetSourceItemPrintLog(Tizen.TV.Service.SourceList.SourceItem item)
        {
            return string.Format("CS:{0}|DN:{1}|EN:{2}|IP:{3}|LIP:{4}|LUIP:{5}|MAI:{6}|SM:{7}|PS:{8}|ST:{9}|UK:{10}",
                item.connectionState, item.detectedName,
                item.editName, item.iconPath,
                item.launcherFocusedIconPath, item.launcherUnfocusedIconPath,
                item.mbrActivityIndex, item.settingMethod,
                item.powerState, item.sourceType,
                item.uniqueKey);
        }

        /// <summary>
        /// Null fields become empty text in the concatenation, so a missing vendor name still
        /// yields "|Ven:|".
        /// </summary>
        static string GetUSBInfoPrintLog(SourceInfo sourceInfo)
        {
            return "DN:" + sourceInfo.UsbDeviceName
                + "|Ven:" + sourceInfo.UsbVendorName
                + "|UK:" + sourceInfo.UniqueKey
                + "|Vol:" + sourceInfo.UsbVolumeName
                + "|DP:" + sourceInfo.UsbDevicePath;
        }

        /// <summary>
        /// Hashes only the five USB fields in GetUSBInfoPrintLog. Two records that match in those
        /// fields give the same string even when other fields differ.
        /// </summary>
        public static string BuildHashStringForUSB(SourceInfo sourceInfo)
        {
            string printLog = GetUSBInfoPrintLog(sourceInfo);

            return printLog.GetHashCode().ToString();
        }

        /// <summary>
        /// Each of the six string fields is stored as null when it is empty, so later code only
        /// needs null checks. Numeric fields are cast straight to their enums without a range
        /// check.
        /// </summary>
        public static SourceInfo BuildSourceInfo(Tizen.TV.Service.SourceList.SourceItem item)
        {
            return new SourceInfo
            {
                SourceType = (SourceType)item.sourceType,
                EditName = (item.editName != null && item.editName.Length > 0) ? item.editName : null,
                DetectedName = (item.detectedName != null && item.detectedName.Length > 0) ? item.detectedName : null,
                IconPath = (item.iconPath != null && item.iconPath.Length > 0) ? item.iconPath : null,
                LauncherFocusedIconPath = (item.launcherFocusedIconPath != null && item.launcherFocusedIconPath.Length > 0) ? item.launcherFocusedIconPath : null,
                LauncherUnfocusedIconPath = (item.launcherUnfocusedIconPath != null && item.launcherUnfocusedIconPath.Length > 0) ? item.launcherUnfocusedIconPath : null,
                UniqueKey = (item.uniqueKey != null && item.uniqueKey.Length > 0) ? item.uniqueKey : null,
                ConnectionState = item.connectionState,
                PowerState = (SourcePowerState)item.powerState,
                MbrActivityIndex = (SourceMbrActivityIndex)item.mbrActivityIndex,
                SettingMethod = (SourceSettingMethod)item.settingMethod
            };
        }

        /// <summary>
        /// Looks up USB details by unique key and copies them in, turning empty strings into null.
        /// mounted is derived from whether the device path is a valid mount path. If GetUsbData
        /// yields null or a step throws, the error is only logged, and fields not yet reached keep
        /// their earlier values.
        /// </summary>
        public static void UpdateUSBInfo(ref SourceInfo sourceInfo, string usbUniqueKey)
        {
            Tizen.TV.Service.SourceList.USBData usbData = null;

            try
            {
                FSTimeoutCall.Run(delegate (object o) { Tizen.TV.Service.SourceList.SourceList.GetUsbData(usbUniqueKey, out usbData); }, null, 5000);

                if (usbData == null)
                {
                    throw new InvalidOperationException("GetUsbData returns NULL");
                }

                sourceInfo.UsbCalledApp = (usbData.calledApp != null && usbData.calledApp.Length > 0) ? usbData.calledApp : null;
                sourceInfo.UsbDeviceType = (usbData.deviceType != null && usbData.deviceType.Length > 0) ? usbData.deviceType : null;
                sourceInfo.UsbDeviceName = (usbData.deviceName != null && usbData.deviceName.Length > 0) ? usbData.deviceName : null;
                sourceInfo.UsbVendorName = (usbData.vendorName != null && usbData.vendorName.Length > 0) ? usbData.vendorName : null;
                sourceInfo.UsbVolumeName = (usbData.volumeName != null && usbData.volumeName.Length > 0) ? usbData.volumeName : null;
                sourceInfo.UsbDevicePath = (usbData.devicePath != null && usbData.devicePath.Length > 0) ? usbData.devicePath : null;
                sourceInfo.mounted = USBInfo.IsValidMountPath(sourceInfo.UsbDevicePath);

                FSLogger.Error("SLI    [{0}]", GetUSBInfoPrintLog(sourceInfo));
            }
            catch (Exception e)
            {
                FSLogger.Error("Error: SourceList.GetUsbData [{0}]", e.Message);
            }
        }

        /// <summary>
        /// Flags are only OR'd in and never cleared, so bits already in Conditions survive. Edited
        /// needs a non-empty EditName that differs from DetectedName. BrandLogo needs a non-null
        /// DetectedName plus both launcher icon paths non-empty. HDBT depends on the device type
        /// the service reports for this source type.
        /// </summary>
        public static void BuildSourceCondition(ref SourceInfo sourceInfo)
        {
            if (sourceInfo.DetectedName == Globals.ULTRA_HD_BD_WITH_FUNCTIONS)
            {
                sourceInfo.Conditions |= SourceCondition.UltraHD;
            }

            if (sourceInfo.MbrActivityIndex != SourceMbrActivityIndex.Invalid)
            {
                sourceInfo.Conditions |= SourceCondition.Mbr;
            }

            if (sourceInfo.EditName != null && sourceInfo.EditName.Length > 0 && sourceInfo.EditName != sourceInfo.DetectedName)
            {
                sourceInfo.Conditions |= SourceCondition.Edited;
            }

            if (sourceInfo.DetectedName != null
                && !String.IsNullOrEmpty(sourceInfo.LauncherFocusedIconPath)
                && !String.IsNullOrEmpty(sourceInfo.LauncherUnfocusedIconPath))
            {
                sourceInfo.Conditions |= SourceCondition.BrandLogo;
            }

            int deviceType;
            Tizen.TV.Service.SourceList.SourceList.GetSourceDeviceType(Convert.ToInt32(sourceInfo.SourceType), out deviceType);

            if (deviceType == Convert.ToInt32(Tizen.TV.Service.SourceList.DeviceType.HDBT))
            {
                sourceInfo.Conditions |= SourceCondition.HDBT;
            }
        }

        /// <summary>
        /// Searches previous entries whose key contains "HDMI" for the one this source replaced.
        /// IDs already in mbrChangedSourceIDs are skipped, so each previous ID pairs with at most
        /// one new source. IDs still present in the new list are also skipped.
        /// </summary>
        public static void BuildMbrChangedCondition(ref SourceInfo sourceInfo, ref List<string> mbrChangedSourceIDs,
            Dictionary<string, SourceInfo> prevSourceInfoList,
            Dictionary<string, SourceInfo> newSourceInfoList,
            Dictionary<SourceType, int> secondDepthHdmi)
        {
            foreach (KeyValuePair<string, SourceInfo> kvp in prevSourceInfoList.Where(kvp => kvp.Key.Contains("HDMI")))
            {
                if (mbrChangedSourceIDs.Contains(kvp.Key))
                {
                    FSLogger.Info("[{0}] exists in mbrChangedSourceIDs", kvp.Key);
                    continue;
                }
                else if (newSourceInfoList.ContainsKey(kvp.Key))
                {
                    FSLogger.Info("[{0}] exists in newSourceInfoList", kvp.Key);
                    continue;
                }
                else
                {
                    // For a previous ID that has gone, the search stops entirely if this source's
                    // port is shared by more than one item and the source has no MBR index. The
                    // check does not depend on the previous entry, so the first gone ID ends the
                    // loop.
                    if (secondDepthHdmi.ContainsKey(sourceInfo.SourceType)
                        && secondDepthHdmi[sourceInfo.SourceType] > 1
                        && sourceInfo.MbrActivityIndex == SourceMbrActivityIndex.Invalid)
                    {
                        FSLogger.Info("Second Depth Device : [{0}|{1}] ==> SKIP", FSLogger.GetEnumName(sourceInfo.SourceType), FSLogger.GetEnumName(sourceInfo.MbrActivityIndex));
                        break;
                    }
                }

                // The first match in dictionary order wins. IsMbrChanged records the previous ID,
                // sets MbrChanged and claims the ID. IsSameMbr ends the search without setting any
                // flag.
                if (Globals.IsMbrChanged(kvp.Value, sourceInfo))
                {
                    sourceInfo.ExtraPreSourceID = kvp.Key;
                    sourceInfo.Conditions |= SourceCondition.MbrChanged;

                    FSLogger.Info("FOUND - [{0}|{1}|{2}|{3}] ==>> [-|{4}|-|-]",
                        FSLogger.GetEnumName(sourceInfo.SourceType),
                        FSLogger.GetEnumName(kvp.Value?.MbrActivityIndex),
                        sourceInfo.EditName,
                        sourceInfo.DetectedName,
                        FSLogger.GetEnumName(sourceInfo.MbrActivityIndex));

                    mbrChangedSourceIDs.Add(kvp.Key);
                    break;
                }
                else if (Globals.IsSameMbr(kvp.Value, sourceInfo))
                {
                    FSLogger.Info("[{0}] is same", kvp.Key);
                    break;
                }
            }
        }

        /// <summary>
        /// An edited source with a cached entry keeps the cached original icon and the cached icon
        /// for its current EditName, or it records the current IconPath under that name. Any other
        /// source resets OrgIconPath to the current icon and drops all edit icons. EditIconPath.Add
        /// throws if the name is already in this record's map.
        /// </summary>
        public static void UpdateEditedSourceInfo(ref SourceInfo sourceInfo, string sourceID, Dictionary<string, SourceInfo> cachedSourceInfoList)
        {
            bool isSameSourceID = cachedSourceInfoList.ContainsKey(sourceID);

            /* Update Origin icon path */
            if ((sourceInfo.Conditions & SourceCondition.Edited) == SourceCondition.Edited && isSameSourceID)
            {
                /* no change origin */
                sourceInfo.OrgIconPath = cachedSourceInfoList[sourceID].OrgIconPath;

                /* Update edit icon path */
                if (cachedSourceInfoList[sourceID].EditIconPath.ContainsKey(sourceInfo.EditName))
                {
                    sourceInfo.EditIconPath.Add(sourceInfo.EditName,
                        cachedSourceInfoList[sourceID].EditIconPath[sourceInfo.EditName]);
                }
                else
                {
                    sourceInfo.EditIconPath.Add(sourceInfo.EditName, sourceInfo.IconPath);
                }
            }
            else
            {
                sourceInfo.OrgIconPath = sourceInfo.IconPath;
                sourceInfo.EditIconPath.Clear();
            }

            // EditDeviceType is carried over from the cache whenever the ID was cached, whether or
            // not the source is edited.
            if (isSameSourceID)
            {
                sourceInfo.EditDeviceType = cachedSourceInfoList[sourceID].EditDeviceType;
            }

            foreach (KeyValuePair<string, string> editIconPath in sourceInfo.EditIconPath)
            {
                FSLogger.Debug("EDT NEW----- [{0}|{1}]", editIconPath.Key, editIconPath.Value);
            }

            if (isSameSourceID)
            {
                foreach (KeyValuePair<string, string> editIconPath in cachedSourceInfoList[sourceID].EditIconPath)
                {
                    FSLogger.Debug("EDT OLD----- [{0}|{1}]", editIconPath.Key, editIconPath.Value);
                }
            }
        }

        /// <summary>
        /// Carries a previously set IsSourceNameReplaced flag forward, so once set it stays set
        /// while the ID remains cached. The flag is never cleared here.
        /// </summary>
        public static void UpdateSourceNameReplacedCondition(ref SourceInfo sourceInfo, string sourceID, Dictionary<string, SourceInfo> cachedSourceInfoList)
        {
            if (cachedSourceInfoList.ContainsKey(sourceID) && (cachedSourceInfoList[sourceID].Conditions & SourceCondition.IsSourceNameReplaced) == SourceCondition.IsSourceNameReplaced)
            {
                sourceInfo.Conditions |= SourceCondition.IsSourceNameReplaced;
            }
        }

        /// <summary>
        /// Every ID in removedList must be a key of prevSourceInfoList, or the indexer throws. USB
        /// entries are put back into the latest list and taken out of removedList. For a USBCAM
        /// entry, one current USBCAM entry, if any, is replaced by the previous one, so the old
        /// camera ID survives. Other types stay removed. Removals are staged in destList because
        /// changing removedList while enumerating it throws.
        /// </summary>
        public static void CheckRemovedUSBList(ref List<string> removedList,
            ref Dictionary<string, SourceInfo> latestSourceInfoList,
            Dictionary<string, SourceInfo> prevSourceInfoList)
        {
            List<string> destList = new List<string>();

            foreach (string sourceID in removedList)
            {
                /* Is it USB ? */
                if (prevSourceInfoList[sourceID].SourceType == SourceType.USB)
                {
                    string mountPath = prevSourceInfoList[sourceID].UsbDevicePath;
                    // nodePath is used only in the log line below.
                    string nodePath = GetUSBNodeInfo(mountPath);
                    FSLogger.Error("Keep USB Node: [{0}|{1}|{2}]", nodePath, mountPath, sourceID);

                    // Dictionary.Add throws if the ID is already in the latest list.
                    latestSourceInfoList.Add(sourceID, prevSourceInfoList[sourceID]);

                    destList.Add(sourceID);
                }
                /* Is it USBCAM ? */
                else if (prevSourceInfoList[sourceID].SourceType == SourceType.USBCAM)
                {
                    KeyValuePair<string, SourceInfo> another = latestSourceInfoList
                        .Where(item => item.Value.SourceType == SourceType.USBCAM).FirstOrDefault();

                    /* Found another camera */
                    if (!another.Equals(default(KeyValuePair<string, SourceInfo>)))
                    {
                        FSLogger.Error("Keep USBCam: [{0} (Remove:{1})]", sourceID, another.Key);
                        latestSourceInfoList.Remove(another.Key);
                    }

                    latestSourceInfoList.Add(sourceID, prevSourceInfoList[sourceID]);

                    destList.Add(sourceID);
                }
                else
                {
                    FSLogger.Debug("NOT USB or USBCAM : {0}", sourceID);
                }
            }

            foreach (string sourceID in destList)
            {
                removedList.Remove(sourceID);
            }
        }

        /// <summary>
        /// For each MBR-changed pair whose value appears in both removedList and modifiedList, the
        /// pair leaves mbrChangedList and its value in removedList is replaced by its key. For
        /// example, {A→B} with removed [B] and modified [B] becomes {} with removed [A]. Changes
        /// are staged in destList because a dictionary cannot be modified while it is being
        /// enumerated.
        /// </summary>
        public static void CoordinateList(ref Dictionary<string, string> mbrChangedList,
            ref List<string> removedList, ref List<string> modifiedList)
        {
            /* Temporary list */
            Dictionary<string, string> destList = new Dictionary<string, string>();

            foreach (KeyValuePair<string, string> kvp in mbrChangedList)
            {
                if (removedList.Any(item => item == kvp.Value) && modifiedList.Any(item => item == kvp.Value))
                {
                    destList.Add(kvp.Key, kvp.Value);

                    FSLogger.Debug("Found - coordinated source [{0}|{1}]", kvp.Key, kvp.Value);
                }
            }

            /* Move items to removedList */
            foreach (KeyValuePair<string, string> kvp in destList)
            {
                mbrChangedList.Remove(kvp.Key);
                // IndexOf returns the first occurrence, so only that one slot is replaced.
                removedList[removedList.IndexOf(kvp.Value)] = kvp.Key;
            }
        }

        /// <summary>
        /// Takes the character after the last "USBDrive" in the path, appends it to "/dev/sd" and
        /// lowercases the result. For example, "/x/USBDriveA" gives position 3, then the character
        /// 'A' at index 11, then "/dev/sda". A null or too-short path throws inside the try, and
        /// the method returns null.
        /// </summary>
        private static string GetUSBNodeInfo(string mountPath)
        {
            try
            {
                int pos = mountPath.LastIndexOf(USB_PREFIX);
                string result = "/dev/sd" + mountPath[pos + USB_PREFIX.Length];
                result = result.ToLowerInvariant();
                FSLogger.Info("{0} Node Info: [{1}]", mountPath, result);

                return result;
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception: {0}", e.Message);
            }

            return null;
        }
    }
}
