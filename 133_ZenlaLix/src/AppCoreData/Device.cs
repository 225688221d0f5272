/*
 * Holds one device's identity, placement (location and room), type, state and display data as
 * settable properties, with nested icon, map and refrigerator objects. Identity is DeviceId alone:
 * Equals, GetHashCode and the MemberId used for favourites all derive from it, so DeviceId should
 * be set before an instance goes into a hash set or dictionary. Clone builds a new Device that
 * takes the scalar values and calls Clone on each of the three nested objects. A nested object
 * that is null stays null in the copy rather than getting the fresh default.
 */
using System;
using ZenlaLix.Enum.Things;
using ZenlaLix.Common;

namespace ZenlaLix.AppCoreData
{
    public class Device : IFavoriteSelectable, ICloneable, ICommonDevice
    {
        public string DeviceId { get; set; }

        public string LocationId { get; set; }

        public string RoomId { get; set; }

        public string RoomName { get; set; }

        public string Name { get; set; }

        public string NickName { get; set; }

        public string SubDeviceType { get; set; }

        public string IconUrlInUIMeta { get; set; } = string.Empty;

        public string CoreDeviceNetworkType { get; set; } = string.Empty;

        public string CoreDeviceType { get; set; } = string.Empty;
        
        public DeviceService DeviceService { get; set; }

        public DeviceType DeviceType { get; set; }

        public ActiveState ActiveState { get; set; } = ActiveState.InActive;

        public bool RunningState { get; set; }

        public CloudDeviceStatus CloudDeviceStatus { get; set; } = CloudDeviceStatus.Connected;

        public DeviceIcon IconInfo { get; set; } = new DeviceIcon();

        public DeviceControlType DeviceControlType { get; set; }

        public bool Controllable { get; set; } = true;

        public ActionState ActionState { get; set; }

        public string StateText { get; set; } = string.Empty;

        public string ServerDpUri { get; set; }

        /// <summary>
        /// Returns DeviceId, so a device's favourite membership always follows its current id.
        /// </summary>
        public string MemberId => this.DeviceId;

        public DeviceMapInfo DeviceMapInfo { get; set; } = new DeviceMapInfo();

        public RefrigeratorInfo RefrigeratorInfo { get; set; } = new RefrigeratorInfo();

        /// <summary>
        /// Reads straight through RefrigeratorInfo, so that property must not be null; the default
        /// is a fresh RefrigeratorInfo whose flag is false.
        /// </summary>
        public bool InnerViewSupport => this.RefrigeratorInfo.InnerViewSupport;

        /// <summary>
        /// Chains to the id constructor with an empty string, so a parameterless Device has a
        /// non-null DeviceId and Equals and GetHashCode do not throw.
        /// </summary>
        public Device() : this(string.Empty)
        {
        }

        public Device(string deviceId)
        {
            this.DeviceId = deviceId;
        }

        public object Clone()
        {
            // The parameterless constructor runs first, then every listed property is overwritten;
            // MemberId and InnerViewSupport are computed, so they carry over through DeviceId and
            // the cloned RefrigeratorInfo.
            Device device = new Device
            {
                DeviceId = this.DeviceId,
                LocationId = this.LocationId,
                RoomId = this.RoomId,
                RoomName = this.RoomName,
                Name = this.Name,
                NickName = this.NickName,
                SubDeviceType = this.SubDeviceType,
                IconUrlInUIMeta = this.IconUrlInUIMeta,
                CoreDeviceNetworkType = this.CoreDeviceNetworkType,
                CoreDeviceType = this.CoreDeviceType,
                DeviceService = this.DeviceService,
                DeviceType = this.DeviceType,
                ActiveState = this.ActiveState,
                RunningState = this.RunningState,
                CloudDeviceStatus = this.CloudDeviceStatus,
                IconInfo = this.IconInfo?.Clone() as DeviceIcon,
                DeviceControlType = this.DeviceControlType,
                Controllable = this.Controllable,
                ActionState = this.ActionState,
                StateText = this.StateText,
                ServerDpUri = this.ServerDpUri,
                DeviceMapInfo = this.DeviceMapInfo?.Clone() as DeviceMapInfo,
                RefrigeratorInfo = this.RefrigeratorInfo?.Clone() as RefrigeratorInfo,
            };
            return device;
        }

        public bool IsIROCFDevice()
        {
            // Exact, case-sensitive match: "IR_OCF" gives true, "ir_ocf" gives false, and the
            // empty default gives false.
            return this.CoreDeviceNetworkType == "IR_OCF";
        }

        public override int GetHashCode()
        {
            return this.DeviceId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // An argument that is not a Device yields a null id here, so the result is false; two
            // devices with the same DeviceId are equal whatever their other values.
            return this.DeviceId.Equals((obj as Device)?.DeviceId);
        }

        public override string ToString()
        {
            // Not a full dump: RoomName, NickName, the two core device strings, DeviceService and
            // DeviceMapInfo are left out. The doubled braces print literal braces.
            return $"{{DeviceId:{this.DeviceId}, Name:{this.Name}, LocationId:{this.LocationId}, RoomId:{this.RoomId}, SubDeviceType:{this.SubDeviceType}, IconUrlInUIMeta:{this.IconUrlInUIMeta}, ServerDpUri:{this.ServerDpUri}, DeviceType:{this.DeviceType}, ActiveState:{this.ActiveState}, RunningState:{this.RunningState}, CloudDeviceStatus:{this.CloudDeviceStatus}, DeviceControlType:{this.DeviceControlType}, Controllable:{this.Controllable}, ActionState:{this.ActionState}, StateText:{this.StateText}, IconInfo:{this.IconInfo}, RefrigeratorInfo:{this.RefrigeratorInfo}}}";
        }
    }
}
