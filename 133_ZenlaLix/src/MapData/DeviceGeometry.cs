/*
 * Models one device's placement on the floor map. JSON-mapped fields carry its identity, room,
 * icon and a position and size, each a three-element int array; runtime-only state such as cloud
 * status, energy and favorite is ignored by JSON. An unplaced device holds
 * Unit.UnassignedUnitValue in x and y, which IsValidPosition checks and MakeUnplaced restores.
 * Clone deep-copies the arrays, icon and energy data, while the copy constructor and Update go
 * through AssignOther, which shares those references and marks the instance changed.
 */
using System;
using Newtonsoft.Json;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum.Things;

namespace ZenlaLix.MapData
{
    public class DeviceGeometry : ICloneable
    {
        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }
        [JsonProperty("roomId")]
        public string RoomId { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("placed")]
        public bool Placed { get; set; }
        [JsonProperty("type")]
        public string DeviceType { get; set; }
        [JsonProperty("iconUrl")]
        public string IconType { get; set; }
        [JsonProperty("attribute")]
        public string Attribute { get; set; }
        [JsonIgnore]
        public string IconUrlInUIMeta { get; set; }
        [JsonProperty("locationId")]
        public string LocationId { get; set; }

        [JsonIgnore]
        public DeviceIcon IconInfo { get; set; }
        [JsonIgnore]
        public ActiveState ActiveState { get; set; }
        [JsonIgnore]
        public CloudDeviceStatus CloudStatus { get; set; }
        [JsonIgnore]
        public DeviceControlType DeviceControlType { get; set; }
        [JsonIgnore]
        public EnergyData EnergyData { get; set; }
        [JsonIgnore]
        public bool IsFavorite { get; set; }
        [JsonIgnore]
        public bool RunningState { get; set; }
        [JsonIgnore]
        public bool ChangedFlag { get; set; }
        [JsonIgnore]
        public string ServerDpUri { get; set; }
        [JsonIgnore]
        public bool InnerViewSupport { get; set; }
        [JsonIgnore]
        public bool IsIR { get; set; }

        [JsonProperty("visible")]
        public bool Visible { get; set; } = true;

        /// <summary>
        /// Defaults to unassigned x and y with z at the default height of 50. The static
        /// defaultHeight declared below is initialized before any instance exists, so its later
        /// declaration does not matter.
        /// </summary>
        [JsonProperty("position")]
        public int[] Position { get; set; } = new int[] {Unit.UnassignedUnitValue,
                                                         Unit.UnassignedUnitValue,
                                                         defaultHeight};

        /// <summary>
        /// Every axis starts at the default size of 1.
        /// </summary>
        [JsonProperty("size")]
        public int[] Size { get; set; } = new int[] { defaultSize, defaultSize, defaultSize };

        [JsonIgnore]
        private static readonly int defaultHeight = 50;

        [JsonIgnore]
        private static readonly int defaultSize = 1;
        [JsonIgnore]
        public string StateText { get; set; } = string.Empty;

        public DeviceGeometry()
        {
        }

        public DeviceGeometry(DeviceGeometry other)
        {
            AssignOther(other);
        }

        /// <summary>
        /// Makes a deep copy: the Position and Size arrays are cloned so the copy can be edited on
        /// its own, and IconInfo and EnergyData are cloned when present. ChangedFlag is copied as
        /// is, whereas AssignOther forces it to true.
        /// </summary>
        public object Clone()
        {
            return new DeviceGeometry()
            {
                DeviceId = this.DeviceId,
                RoomId = this.RoomId,
                Name = this.Name,
                Visible = this.Visible,
                Placed = this.Placed,
                DeviceType = this.DeviceType,
                IconType = this.IconType,
                Attribute = this.Attribute,
                Position = this.Position.Clone() as int[],
                Size = this.Size.Clone() as int[],
                IconUrlInUIMeta = this.IconUrlInUIMeta,
                LocationId = this.LocationId,
                IconInfo = this.IconInfo?.Clone() as DeviceIcon,
                ActiveState = this.ActiveState,
                StateText = this.StateText,
                CloudStatus = this.CloudStatus,
                DeviceControlType = this.DeviceControlType,
                EnergyData = this.EnergyData?.Clone() as EnergyData,
                IsFavorite = this.IsFavorite,
                RunningState = this.RunningState,
                ChangedFlag = this.ChangedFlag,
                ServerDpUri = this.ServerDpUri,
                InnerViewSupport = this.InnerViewSupport,
                IsIR = this.IsIR
            };
        }

        /// <summary>
        /// Restores the same defaults the property initializers give, so a removed device looks
        /// like a newly created one.
        /// </summary>
        public void MakeUnplaced()
        {
            Placed = false;
            Position = new int[] {Common.Unit.UnassignedUnitValue, Common.Unit.UnassignedUnitValue, defaultHeight};
            Size = new int[] { defaultSize, defaultSize, defaultSize };
        }

        /// <summary>
        /// A position counts as valid once neither x nor y holds the unassigned marker; z is not
        /// checked.
        /// </summary>
        public bool IsValidPosition()
        {
            return Position[0] != Unit.UnassignedUnitValue && Position[1] != Unit.UnassignedUnitValue;
        }

        /// <summary>
        /// Replaces the array instead of writing into it, so an array shared with another instance
        /// through AssignOther is left untouched.
        /// </summary>
        public void SetPosition(int x, int y, int z)
        {
            Position = new int[] { x, y, z };
        }

        public void SetSize(int x, int y, int z)
        {
            // A single negative component rejects the whole call with a debug log and keeps the
            // old size; zero is accepted.
            if (x < 0 || y < 0 || z < 0)
            {
                Common.Logger.Debug("[MAP MODEL] Try to set invalid size");
            }
            else
            {
                Size = new int[] { x, y, z };
            }
        }

        public void SetEnergyData(EnergyData data)
        {
            EnergyData = data;
        }

        /// <summary>
        /// Treats a device as unassigned to a room when its RoomId equals its LocationId.
        /// </summary>
        public bool IsNoRoomAssigned => LocationId == RoomId;

        public bool IsSupportEnergy => EnergyData != null;

        public bool EnergySavingMode => EnergyData?.EnergySavingMode ?? false;

        public int ConsumedEnergy => EnergyData != null ? EnergyData.ConsumedEnergy : 0;

        /// <summary>
        /// Shows Wh below 1000 and kWh with two decimals from 1000 up: 999 gives "999 Wh", and 1500
        /// gives 1500 / 1000.0, shown as "1.50 kWh". Without EnergyData the result is "0 Wh".
        /// </summary>
        public string ConsumedEnergyString
        {
            get
            {
                if (EnergyData == null)
                {
                    return string.Format("{0} Wh", 0);
                }
                else if (ConsumedEnergy >= 1000)
                {
                    return string.Format("{0:0.00} kWh", ConsumedEnergy / 1000.0);
                }
                else
                {
                    return string.Format("{0} Wh", ConsumedEnergy);
                }
            }
        }

        /// <summary>
        /// Only data for the same device may overwrite this one; a different id throws
        /// ArgumentException naming both ids.
        /// </summary>
        public void Update(DeviceGeometry other)
        {
            if (DeviceId != other.DeviceId)
            {
                throw new ArgumentException("Impossible to update DeviceGeometry when they have different Ids " + DeviceId + " and " + other.DeviceId);
            }

            AssignOther(other);
        }

        /// <summary>
        /// Copies references rather than cloning, so Position, Size, IconInfo and EnergyData end up
        /// shared with other. A null Position or Size in other keeps the current value. ChangedFlag
        /// is always set to true here instead of being copied.
        /// </summary>
        private void AssignOther(DeviceGeometry other)
        {
            DeviceId = other.DeviceId;
            Name = other.Name;
            RoomId = other.RoomId;
            LocationId = other.LocationId;
            Visible = other.Visible;
            Placed = other.Placed;
            ActiveState = other.ActiveState;
            StateText = other.StateText;
            IconUrlInUIMeta = other.IconUrlInUIMeta;
            DeviceType = other.DeviceType;
            Attribute = other.Attribute;
            Position = other.Position != null ? other.Position : Position;
            Size = other.Size != null ? other.Size : Size;
            IsIR = other.IsIR;
            DeviceControlType = other.DeviceControlType;
            ChangedFlag = true;
            IconInfo = other.IconInfo;
            ActiveState = other.ActiveState;
            StateText = other.StateText;
            CloudStatus = other.CloudStatus;
            EnergyData = other.EnergyData;
            IsFavorite = other.IsFavorite;
            RunningState = other.RunningState;
            ServerDpUri= other.ServerDpUri;
            InnerViewSupport = other.InnerViewSupport;
        }

        public override string ToString()
        {
            // Indexes Position and Size directly, so both need at least three elements.
            return string.Format("{{DeviceId:{0}, Name:{1}, RoomId:{2}, LocationId:{3}, Visible:{4}, Placed:{5}, DeviceType:{6}, IconType:{7}, Attribute:{8}, Position:[{9}, {10}, {11}], Size:[{12}, {13}, {14}], IsSupportEnergy:{15}, EnergySavingMode:{16}, ConsumedEnergy:{17}}}",
                DeviceId, Name, RoomId, LocationId, Visible, Placed, DeviceType, IconType, Attribute, Position[0], Position[1], Position[2], Size[0], Size[1], Size[2], IsSupportEnergy, EnergySavingMode, ConsumedEnergy);
        }
    }
}
