using SQLite;

namespace RendaVan.Database
{
    /// <summary>
    /// IOT 백그라운드 업데이트에 사용되는 category 및 다양한 아이콘 정보의 캐시
    /// </summary>
    internal class PossibleIconCache : ICache
    {
        [PrimaryKey, MaxLength(50), Column("iconKey")]
        public string IconKey { get; set; }

        /// <summary>
        /// Paired with IconKey as a composite key. This class does not override Equals, so
        /// instances compare by reference.
        /// </summary>
        [PrimaryKey, MaxLength(50), Column("possibleIconKey")]
        public string PossibleIconKey { get; set; }

        [Column("iconPath")]
        public string IconPath { get; set; }

        public override string ToString()
        {
            return "{IconKey:" + IconKey + ", PossibleIconKey:" + PossibleIconKey + ", IconPath:" + IconPath + "}";
        }
    }
}
