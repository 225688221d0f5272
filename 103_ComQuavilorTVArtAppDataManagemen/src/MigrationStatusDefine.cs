/*
 * Defines shared read-only strings pairing a status key with an under-migration value.
 */
using Mono.Data.Sqlite;
using System.Timers;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class MigrationStatusDefine
    {
        public static readonly string key = "Status";
        public static readonly string UnderMigration = "UnderMigration";
    }
}
