/*
 * SQLite row for one location, keyed by LocationId, with its name, owner name and a permission
 * value stored in the isOwner column. Identity in Equals, hashing and sorting is LocationId alone;
 * PropertyEquals compares the other three fields.
 */
using ZenlaLix.Enum;
using SQLite;
using System;

namespace RendaVan.Database
{
    /// <summary>
    /// IOT Location 정보
    /// </summary>
    internal class LocationCache : IComparable<LocationCache>, ICache
    {
        [PrimaryKey, MaxLength(40), Column("locationId")]
        public string LocationId { get; set; }
        [Column("locationName")]
        public string LocationName { get; set; }
        [Column("ownerName")]
        public string OwnerName { get; set; }
        /// <summary>
        /// Property name and column name differ: the int lands in column isOwner, and ToString
        /// shows it through GetPermissionType.
        /// </summary>
        [Column("isOwner")]
        public int PermissionType { get; set; }

        /// <summary>
        /// Cache 없이 생성될 수 있으므로 Prameterless Constructor 필요
        /// </summary>
        public LocationCache() : this(string.Empty)
        {
        }

        /// <summary>
        /// The parameterless constructor passes an empty string here, so LocationId is not null on
        /// a new row unless it is later set to null.
        /// </summary>
        public LocationCache(string locationId)
        {
            LocationId = locationId;
        }

        public bool PropertyEquals(LocationCache other)
        {
            return LocationName.Equals(other.LocationName)
                && OwnerName.Equals(other.OwnerName)
                && PermissionType.Equals(other.PermissionType);
        }

        public int CompareTo(LocationCache other)
        {
            return LocationId.CompareTo(other?.LocationId);
        }

        public override int GetHashCode()
        {
            return LocationId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return LocationId.Equals((obj as LocationCache)?.LocationId);
        }

        public override string ToString()
        {
            return $"{{LocationId:{LocationId}, LocationName:{LocationName}, OwnerName:{OwnerName}, PermissionType:{PermissionType.GetPermissionType()}}}";
        }
    }
}
