/*
 * SQLite row linking a device to an icon key; equality and hashing use DeviceId alone.
 */
using SQLite;

namespace RendaVan.Database
{
    /// <summary>
    /// IOT 백그라운드 업데이트에 사용되는 디바이스 및 아이콘 정보의 캐시
    /// </summary>
    internal class DeviceIconCache : ICache
    {
        [PrimaryKey, MaxLength(40), Column("deviceId")]
        public string DeviceId { get; set; }

        [PrimaryKey, MaxLength(50), Column("iconKey")]
        public string IconKey { get; set; }

        /// <summary>
        /// DeviceId must be set before hashing; two rows for one device with different icon keys
        /// count as the same entry in sets and dictionaries.
        /// </summary>
        public override int GetHashCode()
        {
            return DeviceId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return DeviceId.Equals((obj as DeviceIconCache)?.DeviceId);
        }

        public override string ToString()
        {
            return "{DeviceId:" + DeviceId + ", IconKey:" + IconKey + "}";
        }
    }
}
