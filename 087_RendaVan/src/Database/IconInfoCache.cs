/*
 * SQLite row for one icon, keyed by IconKey, holding its animation icon and last update date as
 * strings; identity in equality and hashing is IconKey alone.
 */
using SQLite;

namespace RendaVan.Database
{
    /// <summary>
    /// IOT 백그라운드 업데이트에 사용되는 아이콘 정보의 캐시
    /// </summary>
    internal class IconInfoCache : ICache
    {
        [PrimaryKey, MaxLength(50), Column("iconKey")]
        public string IconKey { get; set; }

        [Column("animationIcon")]
        public string AnimationIcon { get; set; }

        [Column("lastUpdateDate")]
        public string LastUpdateDate { get; set; }

        public override int GetHashCode()
        {
            return IconKey.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return IconKey.Equals((obj as IconInfoCache)?.IconKey);
        }

        public override string ToString()
        {
            // LastUpdateDate is not included in the printed form.
            return "{IconKey:" + IconKey + ", AnimationIcon:" + AnimationIcon + "}";
        }
    }
}
