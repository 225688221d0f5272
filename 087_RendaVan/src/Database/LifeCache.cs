/*
 * SQLite row for one entry of the Life screen, tying an installed app and its endpoint app to a
 * location, plugin, rendering data and type. Three notions of sameness coexist: Equals matches
 * InstalledAppId and LocationId, GetHashCode uses InstalledAppId only, which stays consistent
 * because equal rows share that id, and CompareTo orders by InstalledAppId. PropertyEquals
 * compares the remaining content.
 */
using SQLite;
using ZenlaLix.Enum;
using System;

namespace RendaVan.Database
{
    /// <summary>
    /// Life 화면 정보
    /// </summary>
    internal class LifeCache : IComparable<LifeCache>, ICache
    {
        [MaxLength(15), Column("userAccountUId")]
        public string UserAccountUId { get; set; }

        [PrimaryKey, MaxLength(40), Column("installedAppId")]
        public string InstalledAppId { get; set; }

        [PrimaryKey, MaxLength(40), Column("endPointAppId")]
        public string EndPointAppId { get; set; }

        [PrimaryKey, Column("appInternalName")]
        public string AppInternalName { get; set; }

        [PrimaryKey, MaxLength(40), Column("locationId")]
        public string LocationId { get; set; }

        [PrimaryKey, MaxLength(40), Column("pluginId")]
        public string PluginId { get; set; }

        [PrimaryKey, Column("pluginUri")]
        public string PluginUri { get; set; }

        [PrimaryKey, Column("renderingData")]
        public string RenderingData { get; set; }

        [PrimaryKey, Column("type")]
        public int Type { get; set; }

        /// <summary>
        /// Compares every field except UserAccountUId; each string on this instance must be
        /// non-null, while nulls on other just yield false.
        /// </summary>
        public bool PropertyEquals(LifeCache other)
        {
            return InstalledAppId.Equals(other.InstalledAppId) &&
                EndPointAppId.Equals(other.EndPointAppId) &&
                AppInternalName.Equals(other.AppInternalName) &&
                LocationId.Equals(other.LocationId) &&
                PluginId.Equals(other.PluginId) &&
                PluginUri.Equals(other.PluginUri) &&
                RenderingData.Equals(other.RenderingData) &&
                Type.Equals(other.Type);
        }

        /// <summary>
        /// Uses culture-sensitive string comparison; a null other, or a null id on it, sorts this
        /// row after it, since a string compares greater than null.
        /// </summary>
        public int CompareTo(LifeCache other)
        {
            return InstalledAppId.CompareTo(other?.InstalledAppId);
        }

        public override int GetHashCode()
        {
            return InstalledAppId.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return InstalledAppId.Equals((obj as LifeCache)?.InstalledAppId) &&
                LocationId.Equals((obj as LifeCache)?.LocationId);
        }

        public override string ToString()
        {
            return $"{{UserAccountUId:{UserAccountUId}, InstalledAppId:{InstalledAppId}, EndPointAppId:{EndPointAppId}, AppInternalName:{AppInternalName}, LocationId:{LocationId}, PluginId:{PluginId}, PluginUri:{PluginUri}, RenderingData:{RenderingData}, Type:{Type}}}";
        }
    }
}
