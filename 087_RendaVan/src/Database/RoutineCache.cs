/*
 * SQLite rows for routines and their conditions. RoutineCache holds a routine's name, enabled flag
 * and update time per location, with identity by RoutineId; RoutineConditionCache holds one
 * precondition or postcondition entry, linked to its routine by RoutineId and identified by Idx,
 * with IsPrecondition deciding how its Type int is read.
 */
using ZenlaLix.Enum;
using SQLite;
using System;

namespace RendaVan.Database
{
    /// <summary>
    /// IOT Routine 정보
    /// </summary>
    internal class RoutineCache : ICache
    {
        [MaxLength(15), Column("userAccountUId")]
        public string UserAccountUId { get; set; }

        [PrimaryKey, MaxLength(40), Column("locationId")]
        public string LocationId { get; set; }

        [PrimaryKey, MaxLength(40), Column("routineId")]
        public string RoutineId { get; set; }

        [Column("name")]
        public string Name { get; set; }
        [Column("enabled")]
        public int Enabled { get; set; }
        [Column("updatedTime")]
        public string UpdatedTime { get; set; }

        /// <summary>
        /// Compares location, id, name and enabled flag; UpdatedTime and UserAccountUId are left
        /// out, and each string here must be non-null on this instance.
        /// </summary>
        public bool PropertyEquals(RoutineCache other)
        {
            return LocationId.Equals(other.LocationId) &&
                RoutineId.Equals(other.RoutineId) &&
                Name.Equals(other.Name) &&
                Enabled.Equals(other.Enabled);
        }

        public override int GetHashCode()
        {
            return RoutineId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return RoutineId.Equals((obj as RoutineCache)?.RoutineId);
        }

        public override string ToString()
        {
            return $"{{UserAccountUId:{UserAccountUId}, LocationId:{LocationId}, RoutineId:{RoutineId}, Name:{Name}, Enabled:{Enabled==1}, UpdatedTime:{UpdatedTime}}}";
        }
    }

    /// <summary>
    /// IOT Routine Precondition/Postcondition 정보
    /// </summary>
    internal class RoutineConditionCache : ICache, IComparable<RoutineConditionCache>
    {
        /// <summary>
        /// Not a key column, so several condition rows can share one RoutineId and are told apart
        /// by Idx.
        /// </summary>
        [MaxLength(40), Column("routineId")]
        public string RoutineId { get; set; }

        [Column("type")]
        public int Type { get; set; }

        [Column("id")]
        public string Id { get; set; }

        [Column("state")]
        public string State { get; set; }

        [Column("iconPath")]
        public string IconPath { get; set; }

        [Column("isPrecondition")]
        public bool IsPrecondition { get; set; }

        /// <summary>
        /// Sole key of the condition table; Equals, GetHashCode and CompareTo all rest on it.
        /// </summary>
        [PrimaryKey, Column("idx")]
        public int Idx { get; set; }

        /// <summary>
        /// The same Type int is read as a precondition type or a postcondition type depending on
        /// IsPrecondition, so flipping IsPrecondition changes what Type means.
        /// </summary>
        private string TypeStr => IsPrecondition ? Type.GetPreconditionType().ToString() : Type.GetPostconditionType().ToString();
        private string ConditionTypeStr => IsPrecondition ? "Precondition" : "Postcondition";

        public bool PropertyEquals(RoutineConditionCache other)
        {
            return Type.Equals(other.Type) &&
                Id.Equals(other.Id) &&
                State.Equals(other.State) &&
                IconPath.Equals(other.IconPath) &&
                IsPrecondition.Equals(other.IsPrecondition);
        }

        /// <summary>
        /// Orders by Idx ascending in int order; other must be non-null.
        /// </summary>
        public int CompareTo(RoutineConditionCache other)
        {
            return Idx.CompareTo(other.Idx);
        }

        public override int GetHashCode()
        {
            return Idx.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // A null obj or one of another type yields a null Idx here, which makes Equals false.
            return Idx.Equals((obj as RoutineConditionCache)?.Idx);
        }

        public override string ToString()
        {
            return "{RoutineId:" + RoutineId + ", Type:" + TypeStr + ", Id:" + Id +
                ", State:" + State + ", IconPath:" + IconPath + ", Condition:" + ConditionTypeStr + "}";
        }
    }
}
