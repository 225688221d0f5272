/*
 * Describes one input source and defines value equality over most of its properties. EditIconPath,
 * MbrActivityMode, ExtraPreSourceID and mounted are left out of that equality. Instances are
 * written to JSON by the source cache, apart from the mounted flag.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed class SourceInfo : IEquatable<SourceInfo>
    {
        /// <summary>
        /// other must not be null. SettingMethod counts only when both DetectedName values are PC,
        /// and the BrandsPowerOn bit is masked out of Conditions, so conditions that differ only in
        /// that bit compare equal. The class does not override Equals(object) or GetHashCode, so
        /// non-generic lookups fall back to reference equality.
        /// </summary>
        public bool Equals(SourceInfo other)
        {

            return
                SourceType.Equals(other.SourceType) &&
                EditName == other.EditName &&
                DetectedName == other.DetectedName &&
                IconPath == other.IconPath &&
                LauncherFocusedIconPath == other.LauncherFocusedIconPath &&
                LauncherUnfocusedIconPath == other.LauncherUnfocusedIconPath &&
                OrgIconPath == other.OrgIconPath &&
                UniqueKey == other.UniqueKey &&
                ConnectionState == other.ConnectionState &&
                PowerState == other.PowerState &&
                MbrActivityIndex == other.MbrActivityIndex &&
                UsbCalledApp == other.UsbCalledApp &&
                UsbDeviceType == other.UsbDeviceType &&
                UsbDeviceName == other.UsbDeviceName &&
                UsbVendorName == other.UsbVendorName &&
                UsbVolumeName == other.UsbVolumeName &&
                UsbDevicePath == other.UsbDevicePath &&
                SourceCategory == other.SourceCategory &&
                EditDeviceType == other.EditDeviceType &&
                ((DetectedName == "PC" && other.DetectedName == "PC") ? SettingMethod == other.SettingMethod : true) &&
                (Conditions & ~SourceCondition.BrandsPowerOn) == (other.Conditions & ~SourceCondition.BrandsPowerOn);
            // MbrActivityMode is excluded from the comparison on purpose.
        }

        public SourceType SourceType { get; set; } = SourceType.Undefined;
        public string EditName { get; set; } = null;
        public string DetectedName { get; set; } = null;
        public string IconPath { get; set; } = null;
        public string LauncherFocusedIconPath { get; set; } = null;
        public string LauncherUnfocusedIconPath { get; set; } = null;
        public string OrgIconPath { get; set; } = null;
        /// <summary>
        /// Not compared in Equals, so icon edits alone leave two instances equal.
        /// </summary>
        public Dictionary<string, string> EditIconPath { get; set; } = new Dictionary<string, string>();
        public string UniqueKey { get; set; } = null;
        public bool ConnectionState { get; set; } = false;
        public SourcePowerState PowerState { get; set; } = SourcePowerState.Unknown;
        /// <summary>
        /// Invalid is the default, and IsMbrChanged treats an equal index of Invalid as no
        /// assignment.
        /// </summary>
        public SourceMbrActivityIndex MbrActivityIndex { get; set; } = SourceMbrActivityIndex.Invalid;
        public string UsbCalledApp { get; set; } = null;
        public string UsbDeviceType { get; set; } = null;
        public string UsbDeviceName { get; set; } = null;
        public string UsbVendorName { get; set; } = null;
        public string UsbVolumeName { get; set; } = null;
        public string UsbDevicePath { get; set; } = null;
        public SourceCategory SourceCategory { get; set; } = SourceCategory.None;
        public string EditDeviceType { get; set; } = null;
        public SourceMbrActivityMode MbrActivityMode { get; set; } = SourceMbrActivityMode.None;
        public SourceSettingMethod SettingMethod { get; set; } = SourceSettingMethod.None;
        public SourceCondition Conditions { get; set; } = SourceCondition.None;

        /// <summary>
        /// A public field that Json.NET still serializes, but that is not part of Equals.
        /// </summary>
        public string ExtraPreSourceID = null;

        /// <summary>
        /// Excluded from JSON, so it is false on every instance read back from the cache.
        /// </summary>
        [JsonIgnore]
        internal bool mounted = false;

    }
}
