using System;
using System.Data.Common;
using System.IO;

using Mono.Data.Sqlite;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class DiagnosisService
    {
        private DBItemInformation dbItem;
        private string dbConnectionString;

        public DiagnosisService(DBItemInformation dbItem)
        {
            try
            {
                // An empty path is rejected here, but the exception is caught and only logged. The
                // object is still created, with dbItem and the connection string unset.
                if (dbItem.dbFilePath == "")
                {
                    throw new System.Exception("NULL db file or default db file");
                }
                // dbItem must be assigned before the builder call, because GetConnectionBuilder
                // reads the read-only and journal options from this field.
                this.dbItem = dbItem;
                dbConnectionString = GetConnectionBuilder(dbItem.dbFilePath);
            }
            catch (System.Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        private string GetConnectionBuilder(string dbFile)
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            builder.DataSource = dbFile;
            builder.ReadOnly = dbItem.readOnlyMode_optional;
            builder.JournalMode = dbItem.journalMode_optional;
            return builder.ConnectionString;
        }

        /// <summary>
        /// Order matters. FileInfo.Length throws for a missing file, so existence is checked before
        /// size. SQLite opens a zero-length file as an empty database, so the size check runs
        /// before the SQL-based checks. Exceptions from the SQL checks are not caught here.
        /// </summary>
        public DiagnosisDefine.Result CheckDBAllValidation()
        {
            ArtLog.E("+");
            if (!CheckFileExist())
            {
                ArtLog.E("VALIDATION_FAIL_NOEXIST_ERROR");
                return DiagnosisDefine.Result.VALIDATION_FAIL_NOEXIST_ERROR;
            }

            if(CheckSizeIsZero())
            {
                ArtLog.E("VALIDATION_FAIL_SIZE_ZERO_ERROR");
                return DiagnosisDefine.Result.VALIDATION_FAIL_SIZE_ZERO_ERROR;
            }

            if (!CheckDBIntegrity())
            {
                ArtLog.E("VALIDATION_FAIL_INTEGRITY_ERROR");
                return DiagnosisDefine.Result.VALIDATION_FAIL_INTEGRITY_ERROR;
            }

            if (!CheckMandatoryTables())
            {
                ArtLog.E("VALIDATION_FAIL_ESSENTIAL_TABLE_ERROR");
                return DiagnosisDefine.Result.VALIDATION_FAIL_ESSENTIAL_TABLE_ERROR;
            }

            if (!CheckVersionMisMatching())
            {
                ArtLog.E("VALIDATION_FAIL_OLD_VERSION_ERROR");
                return DiagnosisDefine.Result.VALIDATION_FAIL_OLD_VERSION_ERROR;
            }
            ArtLog.E("- STABLE_OK");
            return DiagnosisDefine.Result.STABLE_OK;
        }

        public bool CheckFileExist()
        {
            bool result = File.Exists(dbItem.dbFilePath);
            ArtLog.I(String.Format("{0}", result));
            return result;
        }

        public bool CheckSizeIsZero()
        {
            var info = new FileInfo(dbItem.dbFilePath);
            bool result = (info.Length <= 0 );

            ArtLog.I(String.Format("{0}", result));
            return result;
        }

        public bool CheckDBIntegrity()
        {
            ArtLog.I("+");

            SqliteConnection myDBConn = new SqliteConnection(dbConnectionString);
            using (SqliteCommand cmd = new SqliteCommand("PRAGMA integrity_check;", myDBConn))
            {
                cmd.Connection.Open();
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    // integrity_check yields a single row "ok" for a sound file and otherwise one
                    // row per problem, so the first row that is not "ok" decides failure.
                    while (reader.Read())
                    {
                        ArtLog.I("Result is " + reader[0]?.ToString());
                        if (reader[0]?.ToString() != "ok")
                        {
                            ArtLog.E("- false");
                            return false;
                        }
                    }
                }
            }
            ArtLog.I("- true");
            return true;
        }

        public bool CheckMandatoryTables()
        {

            ArtLog.I("+");
            // An empty table list passes. Each name gets its own connection and a parameterised
            // lookup in sqlite_master, and the first missing table returns false.
            foreach (string tableName in dbItem.verificationEssentialTables)
            {
                SqliteConnection myDBConn = new SqliteConnection(dbConnectionString);
                using (SqliteCommand cmd = new SqliteCommand("SELECT name FROM sqlite_master WHERE type='table' AND name = @name;", myDBConn))
                {
                    cmd.Parameters.AddWithValue("@name", tableName);
                    cmd.Connection.Open();
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows == false)
                        {
                            ArtLog.E("- HasRows false");
                            return false;
                        }

                        while (reader.Read())
                        {
                            if (reader[0]?.ToString().Equals(tableName) == false)
                            {
                                ArtLog.E("- table false");
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        private string GetConnectionString(DBItemInformation targetDB)
        {
            SqliteConnectionStringBuilder builderTarget = new SqliteConnectionStringBuilder();
            builderTarget.DataSource = targetDB.dbFilePath;
            builderTarget.ReadOnly = targetDB.readOnlyMode_optional;
            builderTarget.JournalMode = targetDB.journalMode_optional;


            return builderTarget.ConnectionString;
        }

        /// <summary>
        /// Returns true when the versions match, despite the name. The stored value must be
        /// non-empty and equal version_optional exactly: stored "1.2" against expected "1.2"
        /// passes, and "1.2" against "1.3" fails. An empty stored value fails even when the
        /// expected version is also empty.
        /// </summary>
        private bool CheckVersionMisMatching()
        {
            string TargetVersion = GetTableValue(dbItem.versionTableID_optional, dbItem.versionKey_optional, dbConnectionString);
            bool result = (!string.IsNullOrEmpty(TargetVersion) && TargetVersion.Equals(dbItem.version_optional));

            ArtLog.I(String.Format("{0} : ({1}) == ({2})", result, TargetVersion, dbItem.version_optional));
            return result;
        }

        /// <summary>
        /// Scans every row of the table and returns the Value column of the first row whose Key
        /// column equals key, or "" when no row matches. The table name is placed inside single
        /// quotes, with embedded quotes doubled. Only SqliteException is caught, so a missing table
        /// yields "", while other errors propagate to the caller.
        /// </summary>
        private string GetTableValue(string table, string key, string TargetDBConnection)
        {
            ArtLog.I("+");
            string returnValue = "";
            try
            {
                SqliteConnection myDBConn = new SqliteConnection(TargetDBConnection);
                using (SqliteCommand cmd = new SqliteCommand("SELECT * from '" + table?.Replace("'", "''") + "';", myDBConn))
                {
                    cmd.Connection.Open();
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (reader["Key"]?.ToString() == key)
                            {
                                returnValue = reader["Value"]?.ToString();
                                ArtLog.E("Table : " + table + " key : " + key + " value : " + returnValue);
                                break;
                            }
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                ArtLog.E("DB Access Error, so copy initial DB file!!!" + e.ToString());
            }

            ArtLog.I("- " + returnValue);
            return returnValue;

        }

    }
}
