/*
 * Builds a favorite record from a JSON string: the constructor parses it, reads each field through
 * JsonUtil under its FavoriteKey name and keeps the untouched text in JsonData. CompareTo and
 * Equals use different tests. CompareTo checks the parsed fields one by one and logs the first
 * mismatch. Equals compares only the raw JSON text. So two favorites whose JSON differs only in
 * whitespace or key order give CompareToResult.Same from CompareTo but are not Equal.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static Tizen.TV.GarvaVel.CompareToResult;

namespace Tizen.TV.GarvaVel
{
    internal class Favorite : IFavorite
    {
        public string Id { get; set; }
        public string LocationId { get; set; }
        public string MemberId { get; set; }
        public string MemberType { get; set; }
        public string CreateDate { get; set; }
        public string LastUpdateDate { get; set; }
        public int AscSortOrder { get; set; }
        public string JsonData { get; set; }

        /// <summary>
        /// Construction and parsing are one step. Text that is not valid JSON makes JObject.Parse
        /// throw, so no Favorite exists for malformed input.
        /// </summary>
        public Favorite(string favoriteJson)
        {
            RetrieveFavorite(favoriteJson);
        }

        private void RetrieveFavorite(string favoriteJson)
        {
            JObject favoriteObj = JObject.Parse(favoriteJson);
            Id = JsonUtil.GetString(favoriteObj, FavoriteKey.FavoriteId);
            LocationId = JsonUtil.GetString(favoriteObj, FavoriteKey.LocationId);
            MemberId = JsonUtil.GetString(favoriteObj, FavoriteKey.MemberId);
            MemberType = JsonUtil.GetString(favoriteObj, FavoriteKey.MemberType);
            CreateDate = JsonUtil.GetString(favoriteObj, FavoriteKey.CreateDate);
            LastUpdateDate = JsonUtil.GetString(favoriteObj, FavoriteKey.LastUpdateDate);
            // The sort order is read as an int under FavoriteKey.Order, a key name that differs
            // from the property name.
            AscSortOrder = JsonUtil.GetInt(favoriteObj, FavoriteKey.Order);
            // Stored exactly as received, not re-serialized, because Equals compares this string
            // character for character.
            JsonData = favoriteJson;

            // Logs the whole record through ToString, including the full raw JSON.
            Logger.Info($"{this}");
        }

        /// <summary>
        /// Fields are checked in a fixed order: Id, LocationId, MemberId, MemberType, CreateDate,
        /// LastUpdateDate, then AscSortOrder. The method returns at the first mismatch, so only
        /// that one difference is logged even when several fields differ. other must not be null,
        /// because other.Id is read without a check.
        /// </summary>
        public int CompareTo(Favorite other)
        {
            if (Id != other.Id)
            {
                Logger.Info("id diff : " + Id + " -> " + other.Id);
                return CompareToResult.Different;
            }
            else if (LocationId != other.LocationId)
            {
                Logger.Info("LocationId diff : " + LocationId + " -> " + other.LocationId);
                return CompareToResult.Different;
            }
            else if (MemberId != other.MemberId)
            {
                Logger.Info("MemberId diff : " + MemberId + " -> " + other.MemberId);
                return CompareToResult.Different;
            }
            else if (MemberType != other.MemberType)
            {
                Logger.Info("MemberType diff : " + MemberType + " -> " + other.MemberType);
                return CompareToResult.Different;
            }
            else if (CreateDate != other.CreateDate)
            {
                Logger.Info("CreateDate diff : " + CreateDate + " -> " + other.CreateDate);
                return CompareToResult.Different;
            }
            else if (LastUpdateDate != other.LastUpdateDate)
            {
                Logger.Info("LastUpdateDate diff : " + LastUpdateDate + " -> " + other.LastUpdateDate);
                return CompareToResult.Different;
            }
            else if (AscSortOrder != other.AscSortOrder)
            {
                Logger.Info($"AscSortOrder diff : {AscSortOrder} -> {other.AscSortOrder}");
                return CompareToResult.Different;
            }
            return CompareToResult.Same;
        }

        public override string ToString() => $"{{Id:{Id}, LocationId:{LocationId}, MemberId:{MemberId}, MemberType:{MemberType}, " +
                                             $"CreateDate:{CreateDate}, LastUpdateDate:{LastUpdateDate}, AscSortOrder:{AscSortOrder}, JsonData:{JsonData}}}";


        /// <summary>
        /// If obj is null or not a Favorite, input is null and JsonData.Equals(null) gives false.
        /// Otherwise the result is an ordinal string comparison of the two raw JSON texts.
        /// </summary>
        public override bool Equals(object obj)
        {
            Favorite input = obj as Favorite;

            return JsonData.Equals(input?.JsonData);
        }
    }
}
