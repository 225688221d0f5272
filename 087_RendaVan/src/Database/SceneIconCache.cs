/*
 * SQLite row giving a scene icon id, at most 5 characters like SceneCache.IconId, its path and
 * name.
 */
using SQLite;

namespace RendaVan.Database
{
    /// <summary>
    /// IOT Scene Icon 정보
    /// </summary>
    internal class SceneIconCache : ICache
    {
        /// <summary>
        /// All three strings start empty, not null, so a fresh row has no null fields.
        /// </summary>
        [PrimaryKey, MaxLength(5), Column("iconId")]
        public string IconId { get; set; } = string.Empty;

        [Column("iconPath")]
        public string IconPath { get; set; } = string.Empty;

        [MaxLength(20), Column("iconName")]
        public string IconName { get; set; } = string.Empty;

        public override string ToString()
        {
            return "{IconId:" + IconId + ", IconPath:" + IconPath + ", IconName:" + IconName + "}";
        }
    }
}
