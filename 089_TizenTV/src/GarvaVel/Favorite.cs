/*
 * Turns one favorite record, given as JSON text, into typed properties and keeps the raw text next
 * to them. The constructor parses at once, so text that is not a JSON object makes construction
 * throw. The class has two kinds of equality. CompareTo checks the seven parsed fields and logs
 * the first one that differs. Equals compares only the stored raw text, so two records with the
 * same fields but different formatting or extra keys are Same under CompareTo yet unequal under
 * Equals.
 */
using Newtonsoft.Json.Linq;

namespace Tizen.TV.GarvaVel {
    // 단말 - 아이템 매핑 저장 객체. user r/w
    internal class Favorite : IFavorite {
        public string Id { get; set; }
        public string LocationId { get; set; }
        public string MemberId { get; set; }
        public string MemberType { get; set; }
        public string CreateDate { get; set; }
        public string LastUpdateDate { get; set; }
        public int AscSortOrder { get; set; }
        public string JsonData { get; set; }

        public Favorite (string favoriteJson) {
            RetrieveFavorite(favoriteJson);
        }

        private void RetrieveFavorite (string favoriteJson) {
            // JObject.Parse throws on invalid JSON and also on valid JSON whose root is not an
            // object, such as an array.
            JObject jsonObject = JObject.Parse(favoriteJson);
            Id = JsonUtil.GetString(
                jsonObject, FavoriteKey.FavoriteId);
            LocationId = JsonUtil.GetString(
                jsonObject, FavoriteKey.LocationId);
            MemberId = JsonUtil.GetString(
                jsonObject, FavoriteKey.MemberId);
            MemberType = JsonUtil.GetString(
                jsonObject, FavoriteKey.MemberType);
            CreateDate = JsonUtil.GetString(
                jsonObject, FavoriteKey.CreateDate);
            LastUpdateDate = JsonUtil.GetString(
                jsonObject, FavoriteKey.LastUpdateDate);
            // This is the only numeric field, and it is read from the key FavoriteKey.Order.
            AscSortOrder = JsonUtil.GetInt(
                jsonObject, FavoriteKey.Order);
            // The exact input string is stored, not a re-serialization, and Equals compares this
            // text.
            JsonData = favoriteJson;
            Logger.Info($"{this}");
        }

        /// <summary>
        /// This returns CompareToResult constants rather than an ordering, and other must be
        /// non-null. It stops at the first mismatch: if Id matches but LocationId differs, it logs
        /// "LocationId diff" and returns Different without checking the later fields.
        /// </summary>
        public int CompareTo (Favorite other) {
            if (Id != other.Id) {
                Logger.Info("id diff : " + Id + " -> " + other.Id);
                return CompareToResult.Different;
            }
            if (LocationId != other.LocationId) {
                Logger.Info("LocationId diff : " + LocationId + " -> " + other.LocationId);
                return CompareToResult.Different;
            }
            if (MemberId != other.MemberId) {
                Logger.Info("MemberId diff : " + MemberId + " -> " + other.MemberId);
                return CompareToResult.Different;
            }
            if (MemberType != other.MemberType) {
                Logger.Info("MemberType diff : " + MemberType + " -> " + other.MemberType);
                return CompareToResult.Different;
            }
            if (CreateDate != other.CreateDate) {
                Logger.Info("CreateDate diff : " + CreateDate + " -> " + other.CreateDate);
                return CompareToResult.Different;
            }
            if (LastUpdateDate != other.LastUpdateDate) {
                Logger.Info("LastUpdateDate diff : " + LastUpdateDate + " -> " + other.LastUpdateDate);
                return CompareToResult.Different;
            }
            if (AscSortOrder != other.AscSortOrder) {
                Logger.Info($"AscSortOrder diff : {AscSortOrder} -> {other.AscSortOrder}");
                return CompareToResult.Different;
            }
            return CompareToResult.Same;
        }

        public override string ToString () {
            return $"{{Id:{Id}, LocationId:{LocationId}, MemberId:{MemberId}, " +
                    $"MemberType:{MemberType}, CreateDate:{CreateDate}, LastUpdateDate:{LastUpdateDate}, AscSortOrder:{AscSortOrder}, JsonData:{JsonData}}}";
        }

        /// <summary>
        /// If obj is not a Favorite, the as-cast gives null, the ?. gives null and
        /// string.Equals(null) returns false.
        /// </summary>
        public override bool Equals (object obj) {
            return JsonData.Equals((obj as Favorite)?.JsonData);
        }
    }
}
