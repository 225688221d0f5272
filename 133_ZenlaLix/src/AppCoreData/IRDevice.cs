/*
 * Describes an infrared-controlled device found by scanning, with its code set, detection type,
 * visibility and list index. Identity and sort order both come from DeviceId. Clone copies every
 * value and calls Clone on the icon.
 */
using System;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using ZenlaLix.Enum.Things;

namespace ZenlaLix.AppCoreData
{
    public class IRDevice : IScanableDevice, IComparable<IRDevice>, ICommonDevice, ICloneable
    {
        public string DeviceId { get; set; }

        public string Name { get; set; }

        public string CodeSet { get; set; }

        public string DetectionType { get; set; }

        public bool Visible { get; set; }

        public int Index { get; set; }

        /// <summary>
        /// These defaults mark a new instance as an IR service device of unknown type and action
        /// state; IconInfo, unlike Device's, starts null.
        /// </summary>
        public DeviceService DeviceService { get; set; } = DeviceService.IRService;
        public DeviceType DeviceType { get; set; } = DeviceType.Unknown;
        public D2DDeviceType D2DDeviceType { get; set; }

        public IRControlState IRControlState { get; set; }

        public ActionState ActionState { get; set; } = ActionState.Unknown;

        public DeviceIcon IconInfo { get; set; }

        public string StateText { get; set; } = string.Empty;

        public IRDevice() : this(string.Empty)
        {
        }

        public IRDevice(string deviceId)
        {
            this.DeviceId = deviceId;
        }

        public object Clone()
        {
            IRDevice irDevice = new IRDevice
            {
                DeviceId = this.DeviceId,
                Name = this.Name,
                CodeSet = this.CodeSet,
                DetectionType = this.DetectionType,
                Visible = this.Visible,
                Index = this.Index,
                D2DDeviceType = this.D2DDeviceType,
                IRControlState = this.IRControlState,
                IconInfo = this.IconInfo?.Clone() as DeviceIcon,
                StateText = this.StateText,
                DeviceService = this.DeviceService,
                DeviceType = this.DeviceType,
                ActionState = this.ActionState
            };
            return irDevice;
        }

        public int CompareTo(IRDevice other)
        {
            // Orders by DeviceId using string comparison. A null other throws, and an other whose
            // DeviceId is null sorts before this one.
            return this.DeviceId.CompareTo(other.DeviceId);
        }

        public override int GetHashCode()
        {
            return this.DeviceId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Only DeviceId counts, so two entries with different names or code sets but the same
            // id are equal; an argument that is not an IRDevice gives false.
            return this.DeviceId.Equals((obj as IRDevice)?.DeviceId);
        }

        public override string ToString()
        {
            // DeviceService, DeviceType, ActionState and StateText are left out.
            return $"{{DeviceId:{this.DeviceId}, Name:{this.Name}, CodeSet:{this.CodeSet}, D2DDeviceType:{this.D2DDeviceType}, DetectionType:{this.DetectionType}, Visible:{this.Visible}, Index:{this.Index}, IRControlState:{this.IRControlState}, IconInfo:{this.IconInfo}}}";
        }
    }
}
