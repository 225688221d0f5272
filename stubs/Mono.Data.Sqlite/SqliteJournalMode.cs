// Replacement for Mono.Data.Sqlite (not served): double-quoted string literals on every connection (as
// the TV's SQLite takes them), the connection string's journal mode and read-only flag. Microsoft's
// connection string knows no journal mode, so the builder writes "Journal Mode=<mode>" into the string
// it gives, the connection takes it out again and sets it (PRAGMA journal_mode) when it opens.
// Read-only is Microsoft's Mode=ReadOnly.
using System;
using System.Data.Common;
using MS = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public enum SQLiteJournalModeEnum
    {
        Delete = 0,
        Persist = 1,
        Off = 2,
    }

    public partial class SqliteConnectionStringBuilder
    {
        internal const string JournalModeKeyword = "Journal Mode";

        private SQLiteJournalModeEnum? journalMode;

        public SQLiteJournalModeEnum JournalMode
        {
            get => journalMode ?? SQLiteJournalModeEnum.Delete;
            set => journalMode = value;
        }

        public bool ReadOnly
        {
            get => Mode == MS.SqliteOpenMode.ReadOnly;
            set => Mode = value ? MS.SqliteOpenMode.ReadOnly : MS.SqliteOpenMode.ReadWriteCreate;
        }

        /// <summary>The connection string, with the journal mode when one was set.</summary>
        public new string ConnectionString
        {
            get => journalMode == null ? base.ConnectionString : base.ConnectionString + ";" + JournalModeKeyword + "=" + journalMode;
            set => base.ConnectionString = value;
        }
    }

    public partial class SqliteConnection
    {
        private string journalModeToSet;

        public override string ConnectionString
        {
            get => base.ConnectionString;
            set
            {
                var builder = new DbConnectionStringBuilder { ConnectionString = value ?? "" };
                if (builder.TryGetValue(SqliteConnectionStringBuilder.JournalModeKeyword, out var mode))
                {
                    journalModeToSet = Enum.TryParse(mode?.ToString(), true, out SQLiteJournalModeEnum parsed) ? parsed.ToString().ToUpperInvariant() : null;
                    builder.Remove(SqliteConnectionStringBuilder.JournalModeKeyword);
                    value = builder.ConnectionString;
                }
                base.ConnectionString = value;
            }
        }

        private const int SQLITE_DBCONFIG_DQS_DML = 1013;
        private const int SQLITE_DBCONFIG_DQS_DDL = 1014;

        /// <summary>
        /// Opens as Mono's connection over the TV's SQLite: "double-quoted" text is a string where no
        /// column has that name (a native library built without that, e.g. e_sqlite3, gets it back
        /// here), then the journal mode the connection string asked for.
        /// </summary>
        public override void Open()
        {
            base.Open();
            SQLitePCL.raw.sqlite3_db_config(Handle, SQLITE_DBCONFIG_DQS_DML, 1, out int _);
            SQLitePCL.raw.sqlite3_db_config(Handle, SQLITE_DBCONFIG_DQS_DDL, 1, out int _);
            if (journalModeToSet != null)
            {
                using (var command = CreateCommand())
                {
                    command.CommandText = "PRAGMA journal_mode=" + journalModeToSet + ";";
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
