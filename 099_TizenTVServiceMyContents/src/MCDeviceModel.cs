/*
 * Describes one attached storage device, with its mount path, identifiers, sizes, type and bus
 * position, filled in by a single constructor.
 */
using System;
using System.Runtime;

using Tizen.TV.Multimedia.ContentService;

namespace Tizen.TV.Service.MyContents
{
    public class MCDeviceModel
    {
        public string MountPath { get; set; }
        public string SerialNumber { get; set; }
        public MCCommonDefine.DeviceType Type { get; set; }
        public string StorageId { get; set; }
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public int Index { get; set; }
        public long AvailableSize { get; set; }
        public long TotalSize {get; set; }
        /// <summary>
        /// The vendor name, IP and the bQuavilorDevice flag are kept private with no accessor.
        /// </summary>
        private string venderName;
        public bool Uhd { get; set; }
        public string Name { get; set; }
        public int Address { get; set; }
        public int Bus { get; set; }
        private string ip;
        public bool IsGear360 { get; set; }
        private bool bQuavilorDevice;

        /// <summary>
        /// Name, Uhd and IsGear360 are not set here and keep their defaults (null, false and false)
        /// until assigned. ip defaults to an empty string.
        /// </summary>
        public MCDeviceModel(int index, string displayName, string mountPath, ulong availableSize, ulong totalSize, string serialNumber, string storageId, string venderName, MCCommonDefine.DeviceType type, int address, int bus, string ip = "", bool bQuavilorDevice = false)
        {
            this.Index = index;
            this.DisplayName = displayName;
            this.MountPath = mountPath;
            // The unsigned sizes are cast to long. In the default unchecked context, a value above
            // long.MaxValue wraps to a negative number.
            this.AvailableSize = (long)availableSize;
            this.TotalSize = (long)totalSize;
            this.SerialNumber = serialNumber;
            this.StorageId = storageId;
            this.venderName = venderName;
            this.Type = type;
            this.Address = address;
            this.Bus = bus;
            this.ip = ip;
            this.bQuavilorDevice = bQuavilorDevice;
        }

    }
    
}
