/*
 * SQLite row for one scene, stored under automationId with its location, name, automation type and
 * a short icon id. Identity in Equals and hashing is SceneId alone; PropertyEquals compares only
 * name and icon.
 */
using ZenlaLix.Enum;
using SQLite;

namespace RendaVan.Database
{
    /// <summary>
    /// IOT Scene 정보
    /// </summary>
    internal class SceneCache : ICache
    {
        /// <summary>
        /// Property SceneId maps to column automationId; raw SQL sees only the column name.
        /// </summary>
        [PrimaryKey, MaxLength(40), Column("automationId")]
        public string SceneId { get; set; }
        [MaxLength(40), Column("locationId")]
        public string LocationId { get; set; }
        [Column("name")]
        public string Name { get; set; }
        [Column("automationType")]
        public int AutomationType { get; set; }
        [MaxLength(5), Column("iconId")]
        public string IconId { get; set; }

        /// <summary>
        /// Cache 없이 생성될 수 있으므로 Prameterless Constructor 필요
        /// </summary>
        public SceneCache() : this(string.Empty)
        {
        }

        public SceneCache(string sceneId)
        {
            SceneId = sceneId;
        }

        /// <summary>
        /// LocationId and AutomationType are not compared; Name and IconId must be non-null on this
        /// instance.
        /// </summary>
        public bool PropertyEquals(SceneCache other)
        {
            return Name.Equals(other.Name)
                && IconId.Equals(other.IconId);
        }

        public override int GetHashCode()
        {
            return SceneId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return SceneId.Equals((obj as SceneCache)?.SceneId);
        }

        public override string ToString()
        {
            // AutomationType is left out of the printed form.
            return "{SceneId:" + SceneId + ", LocationId:" + LocationId + ", Name:" + Name + ", IconId:" + IconId + "}";
        }
    }
}
