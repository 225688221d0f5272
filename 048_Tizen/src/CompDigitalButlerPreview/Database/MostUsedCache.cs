/*
 * Data row for the MostUsedCache table: the Column attributes map each property to its SQL column
 * so query results fill it, and ToString renders the row as JSON for logging.
 */
using Newtonsoft.Json;
using SQLite;
using System;

namespace CompDigitalButlerPreview.Database
{
    class MostUsedCache : ICache
    {
        [PrimaryKey, Column("userAccount")]
        public string UserAccount { get; set; }

        [MaxLength(40), Column("locationId")]
        public string LocationId { get; set; }

        [MaxLength(40), Column("memberId")]
        public string MemberId { get; set; }

        [MaxLength(7), Column("type")]
        public string Type { get; set; }

        [Column("usedCount")]
        public int UsedCount { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

}
