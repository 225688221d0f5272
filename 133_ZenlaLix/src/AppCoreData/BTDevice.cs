/*
 * Holds what the app shows about a Bluetooth device: its connection, bonding, profile, service,
 * state text and icon. As with BLEDevice, identity comes only from DeviceId, so CompareTo, Equals
 * and GetHashCode agree, and collections merge entries that share an id. Clone gives an
 * independent snapshot, including a cloned icon, so the copy can be changed without touching the
 * source.
 */
using System;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using ZenlaLix.Enum.Things;

namespace ZenlaLix.AppCoreData
{
    public class BTDevice : IScanableDevice, ICommonDevice, ICloneable, IComparable<BTDevice>
    {
        public string DeviceId { get; set; }
        public string Name { get; set; }
        public string MacAddress { get; set; }
        /// <summary>
        /// These defaults keep a fresh instance in known values (empty state text, the BT service,
        /// and Unknown action and device types) until a caller fills them in.
        /// </summary>
        public string StateText { get; set; } = string.Empty;
        public DeviceService DeviceService { get; set; } = DeviceService.BTService;
        public ActionState ActionState { get; set; } = ActionState.Unknown;
        public DeviceType DeviceType { get; set; } = DeviceType.Unknown;
        public bool IsConnected { get; set; }
        public bool IsBonded { get; set; }
        public bool InfoSync { get; set; }
        public D2DDeviceType D2DDeviceType { get; set; }
        public BTProfileType BTProfileType { get; set; }
        public DeviceIcon IconInfo { get; set; }
        /// <summary>
        /// Copies every property, so a new property must be added here too or clones will drop it.
        /// IconInfo is copied through its own Clone; a null icon stays null because of the ?. and
        /// the as cast.
        /// </summary>
        public object Clone()
        {
            return new BTDevice()
            {
                DeviceId = this.DeviceId,
                Name = this.Name,
                MacAddress = this.MacAddress,
                StateText = this.StateText,
                DeviceService = this.DeviceService,
                ActionState = this.ActionState,
                DeviceType = this.DeviceType,
                IsConnected = this.IsConnected,
                IsBonded = this.IsBonded,
                InfoSync = this.InfoSync,
                D2DDeviceType = this.D2DDeviceType,
                BTProfileType = this.BTProfileType,
                IconInfo = this.IconInfo?.Clone() as DeviceIcon,
            };
        }
        public int CompareTo(BTDevice other)
        {
            return this.DeviceId.CompareTo(other.DeviceId);
        }
        public override int GetHashCode()
        {
            return this.DeviceId.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            return this.DeviceId.Equals((obj as BTDevice)?.DeviceId);
        }

        /// <summary>
        /// Leaves out StateText, DeviceService, ActionState and DeviceType, so these do not appear
        /// in log lines.
        /// </summary>
        public override string ToString()
        {
            return $"{{DeviceId:{DeviceId}, Name:{Name}, MacAddress:{MacAddress}, " +
                $"D2DDeviceType:{D2DDeviceType}, IsConnected:{IsConnected}, IsBonded:{IsBonded}, " +
                $"InfoSync:{InfoSync}, BTProfileType:{BTProfileType}, IconInfo:{IconInfo}}}";
        }
    }
}
