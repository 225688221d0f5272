/*
 * Links a location member, such as a device or scene, to a favourite slot with a display order.
 * Favourites are matched by FavoriteId and sorted by AlignOrder. The kind of member is read from
 * the MemberType string, and Clone copies the member object through its own Clone.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ZenlaLix.Common;
using ZenlaLix.Enum;

namespace ZenlaLix.AppCoreData
{
    /// <summary>
    /// Favourite entry. Equals and GetHashCode both use FavoriteId only.
    /// </summary>
    public class Favorite : IEqualityComparer<Favorite>, IComparable<Favorite>, ICloneable
    {
        [JsonProperty(PropertyName = "favorite_id")]
        public string FavoriteId { get; set; }

        [JsonProperty(PropertyName = "location_id")]
        public string LocationId { get; set; }

        [JsonProperty(PropertyName = "member_id")]
        public string MemberId { get; set; }

        [JsonProperty(PropertyName = "create_date")]
        public string CreateDate { get; set; }

        [JsonProperty(PropertyName = "last_update_date")]
        public string LastUpdateDate { get; set; }

        [JsonProperty(PropertyName = "member_type")]
        public string MemberType { get; set; }

        /// <summary>
        /// Read from the JSON "order" key; it is the only value CompareTo uses.
        /// </summary>
        [JsonProperty(PropertyName = "order")]
        public int AlignOrder { get; set; }

        public FavoriteType FavoriteType
        {
            get
            {
                // Uppercases first, so "device" and "Device" both map to Device and "scene" maps
                // to Scene; any other text gives Unknown. A null MemberType throws, which is why
                // ToString checks for null before reading this property.
                switch (this.MemberType.ToUpper())
                {
                    case "DEVICE": return FavoriteType.Device;
                    case "SCENE": return FavoriteType.Scene;
                    default: return FavoriteType.Unknown;
                }
            }
        }

        public IFavoriteSelectable Member { get; set; }

        public Favorite() : this(string.Empty)
        {
        }

        public Favorite(string id)
        {
            this.FavoriteId = id;
        }

        public object Clone()
        {
            // If the member's Clone returns something that is not IFavoriteSelectable, the as cast
            // leaves Member null in the copy.
            Favorite favorite = new Favorite
            {
                FavoriteId = this.FavoriteId,
                LocationId = this.LocationId,
                MemberId = this.MemberId,
                CreateDate = this.CreateDate,
                LastUpdateDate = this.LastUpdateDate,
                MemberType = this.MemberType,
                AlignOrder = this.AlignOrder,
                Member = this.Member?.Clone() as IFavoriteSelectable
            };

            return favorite;
        }

        public int CompareTo(Favorite other)
        {
            // Sorts ascending by AlignOrder: orders 3 and 1 sort as 1 then 3. Equal orders compare
            // as 0, and a null other throws.
            return this.AlignOrder.CompareTo(other.AlignOrder);
        }

        public bool Equals(Favorite x, Favorite y)
        {
            // Both comparer members hand off to the instance overrides on x or obj, so their first
            // argument must be non-null.
            return x.Equals(y);
        }

        public int GetHashCode(Favorite obj)
        {
            return obj.GetHashCode();
        }

        public bool Equals(Favorite other)
        {
            // Routes to the object overload, so every equality path compares FavoriteId alone.
            return this.Equals((object)other);
        }

        public override int GetHashCode()
        {
            // Throws if FavoriteId is null.
            return this.FavoriteId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return this.FavoriteId.Equals((obj as Favorite)?.FavoriteId);
        }

        public override string ToString()
        {
            return $"{{FavoriteId:{this.FavoriteId}, LocationId:{this.LocationId}, MemberId:{this.MemberId}, FavoriteType:{(this.MemberType == null ? FavoriteType.Unknown : this.FavoriteType)}, AlignOrder:{this.AlignOrder}, Member:{this.Member}}}";
        }
    }
}
