/*
 * Writes debug logs describing source entries and source-list change events. _PrintSourceInfo
 * turns one SourceInfo into a fixed set of "PSI" lines and emits them through DebugC.
 * _PrintSourceInfoList logs the dictionary's count, then for each entry logs its key as the source
 * ID and prints the entry. PrintSourceListChangedEventArgs prints the whole list marked as
 * internal, then the counts and IDs of the added, removed and modified lists. A null argument to
 * either static printer throws, while exceptions raised during iteration are caught and logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Tizen.Applications;
using Tizen.System;
using Tizen.TV.Service.Bnr;
using Tizen.TV.Service.ContentService;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.SourceList;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;
using Tizen.TV.System.Mbr;
using static Tizen.TV.Service.CoBA.Common.FSLogger;
using static Tizen.TV.Service.CoBA.Core.Manager.SourceManager;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager : IConfigStrListener, FSPowerManager.IListener
    {
        /// <summary>
        /// Print Source Information
        /// </summary>
        private static void _PrintSourceInfo(SourceInfo sourceInfo, bool internalCall = false)
        {
            if (sourceInfo == null)
            {
                throw new NullReferenceException("sourceInfo is null");
            }

            // Lines are collected first and emitted together at the end, so nothing is logged if
            // building any line throws.
            List<string> log = new List<string>();

            // Falls back to "-" when EditName is null or empty, or has no entry in EditIconPath;
            // otherwise it looks up the icon path keyed by the edited name.
            string editedIconPath = (string.IsNullOrEmpty(sourceInfo.EditName) || !sourceInfo.EditIconPath.ContainsKey(sourceInfo.EditName)) ? "-" : sourceInfo.EditIconPath[sourceInfo.EditName];
            // The USB summary is built only for USB sources; for any other type it is empty, so
            // the last PSI line logs just its indentation.
            string usb = (sourceInfo.SourceType == Common.SourceType.USB) ? "usb => [" + sourceInfo.UsbCalledApp + " | D:" + sourceInfo.UsbDeviceType + " | D:" + sourceInfo.UsbDeviceName + " | Ven:" + sourceInfo.UsbVendorName + " | Vol:" + sourceInfo.UsbVolumeName + " | M:" + sourceInfo.UsbDevicePath + "]" : "";

            log.Add("PSI - Internal:[" + internalCall + "]");
            log.Add("PSI  [S:" + sourceInfo.SourceType + " | I:" + sourceInfo.MbrActivityIndex + "], [E:" + sourceInfo.EditName + " | D:" + sourceInfo.DetectedName + "]");
            log.Add("PSI      [CI:" + sourceInfo.IconPath + " | OI:" + sourceInfo.OrgIconPath + "]");
            log.Add("PSI        [EI:" + editedIconPath + "]");
            log.Add("PSI      [LFI:" + sourceInfo.LauncherFocusedIconPath + " | LUFI:" + sourceInfo.LauncherUnfocusedIconPath + "]");
            log.Add("PSI      [U:" + sourceInfo.UniqueKey + "], [C:" + sourceInfo.ConnectionState + " | P:" + sourceInfo.PowerState + "], [" + sourceInfo.Conditions + "], [SC:" + sourceInfo.SourceCategory + "], [EDT:" + sourceInfo.EditDeviceType + "], [AM:" + sourceInfo.MbrActivityMode + "], [SM:" + sourceInfo.SettingMethod + "]");
            log.Add("PSI      " + usb);

            log.ForEach(line => { DebugC(line); });
        }
        private static void _PrintSourceInfoList(Dictionary<string, SourceInfo> sourceInfoList, bool internalCall = false)
        {
            if (sourceInfoList == null)
            {
                throw new NullReferenceException("sourceInfoList is null");
            }

            // The count is logged before iterating, so an empty dictionary produces only this
            // line.
            DebugC("SourceInfoList Count : %d1", sourceInfoList.Count);

            // A null SourceInfo value makes _PrintSourceInfo throw; the catch below logs it and
            // skips the remaining entries instead of propagating to the caller.
            try
            {
                foreach (KeyValuePair<string, SourceInfo> pair in sourceInfoList)
                {
                    string sourceId = pair.Key;
                    SourceInfo sourceInfo = pair.Value;

                    DebugC("SourceID : %s1", sourceId);

                    _PrintSourceInfo(sourceInfo, internalCall);
                }
            }
            catch (Exception ex)
            {
                DebugC("Exception: %s1", ex.Message);
            }
        }

        private void PrintSourceListChangedEventArgs(SourceListChangedEventArgs args)
        {
            DebugC("PrintSourceListChangedEventArgs");
            // Passes true so every entry's first PSI line reads "Internal:[True]". The list
            // printer has its own try/catch, so a failure there does not prevent the change lists
            // below from printing.
            _PrintSourceInfoList(args.sourceInfoList, true);
            // An exception in one change list, such as a null list, ends printing of the lists
            // that follow it.
            try
            {
                DebugC("  AddedList : %d1", args.addedList.Count);
                foreach (var addedItem in args.addedList)
                {
                    DebugC("    SourceID : %s1", addedItem);
                }
                DebugC("  RemovedList : %d1", args.removedList.Count);
                foreach (var removedItem in args.removedList)
                {
                    DebugC("    SourceID : %s1", removedItem);
                }
                DebugC("  ModifiedList : %d1", args.modifiedList.Count);
                foreach (var modifiedItem in args.modifiedList)
                {
                    DebugC("    SourceID : %s1", modifiedItem);
                }
            }
            catch (Exception ex)
            {
                DebugC("Exception: %s1", ex.Message);
            }
        }
    }
}
