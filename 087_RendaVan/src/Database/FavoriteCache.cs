/*
 * SQLite row for one home favorite, keyed by FavoriteId, with owner account, location, member,
 * favorite type and display order. Equals and GetHashCode identify a row by FavoriteId alone,
 * while PropertyEquals compares selected content fields of two rows with the same identity.
 */
using ZenlaLix.Enum;
using SQLite;

namespace RendaVan.Database
{
    /// <summary>
    /// IOT 홈 즐겨찾기 정보
    /// </summary>
    internal class FavoriteCache : ICache
    {
        [MaxLength(15), Column("userAccountUId")]
        public string UserAccountUId { get; set; }

        [PrimaryKey, MaxLength(40), Column("favoriteId")]
        public string FavoriteId { get; set; }

        [MaxLength(40), Column("locationId")]
        public string LocationId { get; set; }

        [MaxLength(40), Column("memberId")]
        public string MemberId { get; set; }

        [Column("favoriteType")]
        public int FavoriteType { get; set; }

        [Column("alignOrder")]
        public int AlignOrder { get; set; }

        /// <summary>
        /// Compares location, member and align order only; FavoriteType and UserAccountUId are
        /// ignored, and LocationId and MemberId must be non-null on this instance.
        /// </summary>
        public bool PropertyEquals(FavoriteCache other)
        {
            return LocationId.Equals(other.LocationId) &&
                MemberId.Equals(other.MemberId) &&
                AlignOrder.Equals(other.AlignOrder);
        }

        public override int GetHashCode()
        {
            return FavoriteId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return FavoriteId.Equals((obj as FavoriteCache)?.FavoriteId);
        }

        public override string ToString()
        {
            // FavoriteType is printed through GetFavoriteType rather than as the raw int.
            return $"{{UserAccountUId:{UserAccountUId}, FavoriteId:{FavoriteId}, LocationId:{LocationId}, MemberId:{MemberId}, FavoriteType:{FavoriteType.GetFavoriteType()}, AlignOrder:{AlignOrder}}}";
        }
    }
}
