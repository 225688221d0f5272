using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.IO;
using System.Globalization;
using SQLite;

namespace Tizen.TV.Service.CoBA.Common
{
    public partial class ControlCoBADB : Singleton<ControlCoBADB>
    {
        /// <summary>
        /// The one connection every query runs on. Each OpenDB attempt replaces it, and it is set
        /// to null when an attempt throws.
        /// </summary>
        private SqliteConnection connection = null;
        /// <summary>
        /// Serialises GetDB, ExcuteDB and whole ExecuteMulti batches on the shared connection. It
        /// is a Monitor lock, so a thread that already holds it can take it again.
        /// </summary>
        private object dblock = new object ();
        //----------------------------------------------------------------------------------------------------------------
        // DB create function start
        //----------------------------------------------------------------------------------------------------------------
        private void CreateNewDB()
        {
            FSLogger.ErrorC("CreateNewDB");

            // Removing an existing file makes OpenDB create a fresh empty database instead of
            // reopening the one that failed verification.
            FileInfo fi = new FileInfo(DBPath.Path);
            if (fi.Exists == true) {
                fi.Delete ();
            }
            OpenDB ();
        }
        /// <summary>
        /// tryNum is the number of attempts: the default 2 gives at most two opens. With tryNum 0
        /// the loop never runs and connection keeps its previous value.
        /// </summary>
        private bool OpenDB(int tryNum = 2)
        {
            FSLogger.ErrorC ("OpenDB Start");
            while (tryNum > 0)
            {
                // Decremented before the attempt, so the value logged on failure is the number of
                // attempts still left (1, then 0 for the default).
                tryNum--;
                try
                {
                    SqliteConnectionStringBuilder conn = new SqliteConnectionStringBuilder
                    {
                        DataSource = DBPath.Path
                    };

                    connection = new SqliteConnection(conn.ConnectionString);
                    connection.Open();

                    FSLogger.ErrorC ("OpenDB Done");
                    return true;
                }
                catch (Exception)
                {
                    FSLogger.ErrorC ("try : %d1 connection fail", tryNum);
                    connection = null;
                }
            }

            // When at least one attempt ran and all of them failed, connection is null here, so
            // the exception is always logged in that case.
            if (connection == null) FSLogger.Exception (new Exception("DB Open Fail"));
            return false;
        }
        //Missing scenario : System shutdown, create the file and .journal file, but file not created
        private bool OpenDBWithVerification()
        {
            // Any false result makes the constructor delete and recreate the database file. The
            // cheap file checks run before the integrity check opens a connection.
            if (File.Exists (DBPath.Path) == false) {
                FSLogger.ErrorC ("DB Validation step.1 : File existance checking Failed");
                return false;
            }

            // A zero-length file would open as an empty database and pass integrity_check, so it
            // is rejected here.
            if (new FileInfo (DBPath.Path).Length <= 0) {
                FSLogger.ErrorC ("DB Validation step.2 : File size 0 checking Failed");
                return false;
            }

            if (CheckDBIntegrity () == false) {
                FSLogger.ErrorC ("DB Validation step.3 : DB Integrity checking Failed");
                return false;
            }

            return true;
        }
        //This only check a valid db or not. It's not a table checking function.
        private bool CheckDBIntegrity()
        {
            string commandText = "PRAGMA integrity_check;";

            try {
                // A single attempt is made and its result is not checked. If the open fails,
                // connection is null, the command below throws, and the catch turns that into
                // false.
                OpenDB (1);

                using(new CheckTime("CheckDBIntegrity", "CheckDBIntegrity"))
                using (SqliteCommand cmd = new SqliteCommand (commandText, connection)) {
                    using (SqliteDataReader reader = cmd.ExecuteReader ()) {
                        while (reader.Read ()) {
                            // integrity_check returns one row "ok" for a healthy database, and
                            // otherwise one row per problem, so the first row that is not "ok"
                            // fails the check. A null cell also compares unequal.
                            if (reader [0]?.ToString () != ("ok")) {
                                return false;
                            }
                        }
                    }
                }
            } catch (Exception ) {
                return false;
            }
            return true;
        }
        //This is a table checking function. It checks the table exists or not.
        private bool CheckTableImpl(string tableName)
        {
            string commandText = "SELECT name FROM sqlite_master WHERE type='table' AND name = @name;";
            using (new CheckTime ("CheckDBIntegrity : "+ tableName, "CheckTableImpl"))
            using (SqliteCommand cmd = new SqliteCommand (commandText, connection)) {
                // A null name is bound as an empty string. That matches no table, so the method
                // returns false.
                cmd.Parameters.AddWithValue ("@name", tableName ?? "");
                using (SqliteDataReader reader = cmd.ExecuteReader ()) {
                    // No row from sqlite_master means that no table of that name exists.
                    if (reader.HasRows == false) {
                        FSLogger.ErrorC ("DB Validation step.5 : Table %s1 checking Failed, has no rows", tableName);
                        return false;
                    }
                    while (reader.Read ()) {
                        if (reader [0]?.ToString ().Equals (tableName) == false) {
                            FSLogger.ErrorC ("DB Validation step.5 : Table %s1 checking Failed, table name not match", tableName);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        private static void AddParameters(SqliteCommand cmd, Dictionary<string, string> parameters)
        {
            if (parameters == null)
            {
                return;
            }

            foreach (KeyValuePair<string, string> pair in parameters)
            {
                cmd.Parameters.AddWithValue(pair.Key, pair.Value);
            }
        }

        //----------------------------------------------------------------------------------------------------------------
        // get db function start
        //----------------------------------------------------------------------------------------------------------------

        List<Dictionary<string, string>> GetDB(string command, Dictionary<string, string> parameters = null)
        {
            List<Dictionary<string, string>> dbList = new List<Dictionary<string, string>>();
            try
            {
                // The timing label uses at most the first 100 characters: a 250-character command
                // is cut to 100, and a 40-character one is used whole.
                var minent = command.Length > 100 ? 100 : command.Length;
                using(CheckTime ct = new CheckTime( "GetDB : " + command.Substring(0, minent)))
                lock (dblock)
                {
                    ct.Check ();
                    using (SqliteCommand cmd = new SqliteCommand(command, connection))
                    {
                        AddParameters(cmd, parameters);
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while(reader.Read()) {
                                // One dictionary per row, keyed by column name. Add throws on
                                // duplicate column names (for example two "Id" columns from a
                                // join), and the catch below turns that into a null result.
                                Dictionary<string, string> data = new Dictionary<string, string> ();
                                for (int i = 0; i < reader.FieldCount; i++)
                                {
                                    string name = reader.GetName(i);
                                    // Every column is converted to a string; a NULL column is
                                    // stored as null.
                                    string value = reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
                                    data.Add (name, value);

                                    // A value in a column named "Data" is logged unless it starts
                                    // with '{'.
                                    if (name == "Data" && value != null && !value.StartsWith("{")) {
                                        FSLogger.InfoC (value);
                                    }
                                }
                                dbList.Add (data);
                            }

                        }
                    }
                }
            } catch (Exception e) {
                // Any failure, including a null connection, returns null. An empty list means the
                // query ran and matched no rows, so callers must tell the two apart.
                FSLogger.DebugC ("commandText: %s1", command);
                FSLogger.DebugC (e.Message);
                return null;
            }
            return dbList;
        }

        //----------------------------------------------------------------------------------------------------------------
        // set db function start
        //----------------------------------------------------------------------------------------------------------------

        void ExcuteDB(string command, Dictionary<string, string> parameters = null)
        {
            try
            {
                var minent = command.Length > 100 ? 100 : command.Length;
                using(CheckTime ct = new CheckTime("ExcuteDB: " + command.Substring(0, minent)))
                lock (dblock)
                {
                    ct.Check ();
                    using (SqliteCommand cmd = new SqliteCommand(command, connection))
                    {
                        AddParameters(cmd, parameters);
                        int nUpdate = cmd.ExecuteNonQuery();
                        FSLogger.DebugC ("nUpdate: %d1", nUpdate);
                    }
                }
            } catch (Exception e) {
                // Errors end here and are not rethrown, so callers such as InsertDB, and
                // ExecuteMulti through them, cannot see that a statement failed.
                FSLogger.DebugC ("commandText: %s1", command);
                FSLogger.ErrorC (e.Message);
            }
        }
    }
}
