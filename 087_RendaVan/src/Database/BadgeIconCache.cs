/*
 * Maps one SQLite row through sqlite-net attributes: a device id and a badge icon key, both marked
 * as primary key, plus five icon strings for the badge's colored, dimmed, activated, inactivated
 * and disconnected states.
 */
using SQLite;
using RendaVan.Database;

namespace RendaVan.Database
{
    internal class BadgeIconCache : ICache
    {
        /// <summary>
        /// Stored column names come from the Column attributes, so renaming a property leaves its
        /// column unchanged; MaxLength caps this key at 40 characters.
        /// </summary>
        [PrimaryKey]
        [MaxLength(40)]
        [Column("deviceId")]
        public string DeviceId { get; set; }

        [PrimaryKey]
        [MaxLength(50)]
        [Column("badgeIconKey")]
        public string BadgeIconKey { get; set; }

        [Column("coloredIcon")]
        public string ColoredIcon { get; set; }

        [Column("dimmedIcon")]
        public string DimmedIcon { get; set; }

        [Column("activatedIcon")]
        public string ActivatedIcon { get; set; }

        [Column("inactivatedIcon")]
        public string InActivatedIcon { get; set; }

        [Column("disconnectedIcon")]
        public string DisconnectedIcon { get; set; }

        public override string ToString()
        {
            // Doubled braces emit literal braces around all seven property values.
            return $"{{DeviceId:{DeviceId}, BadgeIconKey:{BadgeIconKey}, ColoredIcon:{ColoredIcon}, DimmedIcon:{DimmedIcon}, ActivatedIcon:{ActivatedIcon}, InActivatedIcon:{InActivatedIcon}, DisconnectedIcon:{DisconnectedIcon}}}";
        }
    }
}
