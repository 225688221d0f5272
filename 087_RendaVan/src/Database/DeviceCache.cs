using ZenlaLix.Enum;
using SQLite;
using System;

namespace RendaVan.Database
{
    /// <summary>
    /// IOT 년월나 디바이스 정보
    /// </summary>
    internal class DeviceCache : ICache
    {
        /// <summary>
        /// Primary key, capped at 40 characters; equality and hashing use only this id, so two
        /// records with different properties still count as the same device.
        /// </summary>
        [PrimaryKey, MaxLength(40), Column("deviceId")]
        public string DeviceId { get; set; }
        [Column("locationId")]
        public string LocationId { get; set; }
        [Column("roomId")]
        public string RoomId { get; set; }
        [Column("nickName")]
        public string NickName { get; set; }
        [Column("name")]
        public string Name { get; set; }
        [Column("deviceControlType")]
        public int DeviceControlType { get; set; }
        [Column("deviceType")]
        public int DeviceType { get; set; }
        [Column("subDeviceType")]
        public string SubDeviceType { get; set; }
        [Column("serverDpUri")]
        public string ServerDpUri { get; set; }
        [Column("coreDeviceNetworkType")]
        public string CoreDeviceNetworkType { get; set; }
        [Column("iconUrlInUIMeta")]
        public string IconUrlInUIMeta { get; set; }
        [Column("innerViewSupport")]
        public int InnerViewSupport { get; set; }
        [Column("visible")]
        public int Visible { get; set; }
        [Column("placed")]
        public int Placed { get; set; }
        [Column("positionX")]
        public int PositionX { get; set; }
        [Column("positionY")]
        public int PositionY { get; set; }
        [Column("positionZ")]
        public int PositionZ { get; set; }
        [Column("sizeX")]
        public int SizeX { get; set; }
        [Column("sizeY")]
        public int SizeY { get; set; }
        [Column("sizeZ")]
        public int SizeZ { get; set; }

        /// <summary>
        /// Cache 없이 생성될 수 있으므로 Prameterless Constructor 필요
        /// </summary>
        public DeviceCache() : this(string.Empty)
        {
        }

        /// <summary>
        /// An empty id from the parameterless constructor makes Equals and GetHashCode work without
        /// throwing, but all such records compare equal.
        /// </summary>
        public DeviceCache(string deviceId)
        {
            DeviceId = deviceId;
        }

        /// <summary>
        /// Change check for sync: compares only location, room, nickname, name and icon URL, so
        /// changes in type, visibility, position or size are not reported. Reports a change if any of these
        /// strings is null on this instance only when it is not null on the other.
        /// </summary>
        public bool PropertyEquals(DeviceCache other)
        {
            return string.Equals(LocationId, other.LocationId)
                && string.Equals(RoomId, other.RoomId)
                && string.Equals(NickName, other.NickName)
                && string.Equals(Name, other.Name)
                && string.Equals(IconUrlInUIMeta, other.IconUrlInUIMeta);
        }

        /// <summary>
        /// Delegates to the object overload, so a null argument yields false instead of throwing.
        /// </summary>
        public bool Equals(DeviceCache other)
        {
            return Equals((object)other);
        }

        public override int GetHashCode()
        {
            return DeviceId.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            // A non-DeviceCache argument gives a null id, so the result is false; a null DeviceId
            // on this instance throws.
            return DeviceId.Equals((obj as DeviceCache)?.DeviceId);
        }

        public override string ToString()
        {
            // InnerViewSupport is stored as an int and printed as true only when it equals 1.
            return $"{{DeviceId:{DeviceId}, Name:{Name}, LocationId:{LocationId}, RoomId:{RoomId}, DeviceControlType:{DeviceControlType.GetDeviceControlType()}, DeviceType:{DeviceType.GetDeviceType()}, SubDeviceType:{SubDeviceType}, ServerDpUri:{ServerDpUri}, CoreDeviceNetworkType:{CoreDeviceNetworkType}, IconUrlInUIMeta:{IconUrlInUIMeta}, InnerViewSupport:{InnerViewSupport == 1}}}";
        }
    }
}
