/*
 * Keeps a single SQLite database of channel entries in the shared resource folder. The entries are
 * split over three tables, channel0 to channel2, which share one schema, and a ResetTable
 * remembers the factory and service reset counters read from vconf. The private constructor is
 * reached only through Instance. It deletes the file when those counters have changed, migrates
 * tables that lack the service_mode column, or builds a fresh file, and it leaves the one shared
 * connection open. Every query method requires that connection to exist and be open. The public
 * read and write methods rethrow failures, while the schema helpers only log them.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace Shortcut.Service
{
    /// <summary>
    /// DB를 관리하는 서비스
    /// </summary>
    internal class DBService
    {
        /// <summary>
        /// Hidden file in the shared folder; whether it exists decides in the constructor between
        /// reusing it and building a fresh schema.
        /// </summary>
        private static readonly string DBPath = Shortcut.Data.Resource.SharedPath + "/.shortcut.db";
        /// <summary>
        /// Lock object used only by Instance around the first construction.
        /// </summary>
        private static object sync = new object();
        private static DBService instance = null;

        /// <summary>
        /// Vconf keys whose integer values are stored in ResetTable; a change in either value since
        /// the file was written causes the whole database to be deleted and rebuilt.
        /// </summary>
        private static readonly string VCONF_KEY_FACTORY_RESET_COUNT = "db/factory/factory_reset_count";
        private static readonly string VCONF_KEY_SERVICE_RESET_COUNT = "db/factory/service_reset_count";

        /// <summary>
        /// The one connection used by every method; Connect only creates it while this is null, so
        /// Dispose must null it before a new connection string can take effect.
        /// </summary>
        private SqliteConnection dbConnection = null;
        /// <summary>
        /// Set by RecoveryTable when at least one table was migrated to the service_mode schema;
        /// nothing in this class resets it afterwards.
        /// </summary>
        private bool dbMigration = false;

        /// <summary>
        /// Constructor of DBService
        /// </summary>
        private DBService()
        {
            // Both counters are read before the file is touched, because they are needed both to
            // compare against the stored row and to seed a new ResetTable.
            int FactoryCnt;
            Tizen.TV.System.Vconf.GetInt(VCONF_KEY_FACTORY_RESET_COUNT, out FactoryCnt);

            int ServiceCnt;
            Tizen.TV.System.Vconf.GetInt(VCONF_KEY_SERVICE_RESET_COUNT, out ServiceCnt);

            // First pass: an existing file is opened, and if its stored reset counts no longer
            // match it is closed, released and deleted, so the second existence check below sees
            // no file.
            if (System.IO.File.Exists(DBPath))
            {
                Connect("Data Source=" + DBPath);
                Open();
                if ( CheckResetTable(FactoryCnt, ServiceCnt) == true)
                {
                    // Dispose clears dbConnection so the Connect call in the rebuild branch below
                    // creates a fresh connection instead of keeping the released one.
                    Close();
                    Dispose();
                    System.IO.File.Delete(DBPath);
                }
            }

            // If the file survived, the connection opened above is still open and RecoveryTable
            // works on it; otherwise a new file is created with all three channel tables and a
            // ResetTable holding the current counters.
            if (System.IO.File.Exists(DBPath))
            {
                RecoveryTable();
            }
            else
            {
                Connect("URI=file:" + DBPath);
                Open();
                CreateTable(0);
                CreateTable(1);
                CreateTable(2);
                CreateResetTable(FactoryCnt, ServiceCnt);
            }
        }

        /// <summary>
        /// Destructor of DBService
        /// </summary>
        ~DBService()
        {
            // Runs on finalization; both calls do nothing when the connection is already closed or
            // null.
            Close();
            Dispose();
        }

        /// <summary>
        /// DBService instance
        /// </summary>
        public static DBService Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids taking the lock once the instance
                // exists, and the inner one stops two threads that both saw null from building two
                // instances.
                if (instance == null)
                {
                    lock (sync)
                    {
                        if (instance == null)
                            instance = new DBService();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Connect the database
        /// </summary>
        /// <param name="connection">connection string</param>
        public void Connect(string connection)
        {
            try
            {
                // A second call while a connection exists is ignored, even with a different
                // connection string. Construction errors are logged, not thrown, which leaves
                // dbConnection null.
                if (dbConnection == null)
                    dbConnection = new SqliteConnection(connection);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Open the database
        /// </summary>
        public void Open()
        {
            try
            {
                // An already open connection is not opened again. If dbConnection is null, the
                // resulting exception is caught and logged like any open failure, so callers learn
                // of it only when a later query reports the connection missing.
                if (!(dbConnection.State == System.Data.ConnectionState.Open))
                    dbConnection.Open();
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Close the database
        /// </summary>
        public void Close()
        {
            try
            {
                // Does nothing when there is no connection or it is not open.
                if ((dbConnection != null) && (dbConnection.State == System.Data.ConnectionState.Open))
                    dbConnection.Close();
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Release the resource
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Setting the field to null after disposing lets a later Connect create a new
                // connection.
                if (dbConnection != null)
                {
                    dbConnection.Dispose();
                    dbConnection = null;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Get DB migration information
        /// </summary>
        /// <returns>If DB is migrated, return true</returns>
        public bool GetDbMigration()
        {
            // True after construction when RecoveryTable rewrote a table; the rows copied by that
            // rewrite have a null service_mode.
            return dbMigration;
        }

        /// <summary>
        /// Any integer is accepted: 0, 1 and 2 give the tables the constructor creates, while 5,
        /// for example, gives channel5, which it never creates.
        /// </summary>
        private string GetTableName(int table)
        {
            return "channel" + table.ToString();
        }

        /// <summary>
        /// Matches the tmp_ prefix that RenameColumn adds, so RecoveryTable can drop the renamed
        /// original table.
        /// </summary>
        private string GetTempTableName(int table)
        {
            return "tmp_channel" + table.ToString();
        }

        private int CheckTable(int table)
        {
            // Counts schema entries of type table with that name; since table names are unique,
            // this yields 1 or 0.
            string query = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = '" + GetTableName(table) + "'";
            Logger.Verbose(query);

            try
            {
                if (dbConnection == null)
                    throw new Exception("DB was not connected");
                if (!(dbConnection.State == System.Data.ConnectionState.Open))
                    throw new Exception("DB was not opened");

                using (var cmd = new SqliteCommand(query, dbConnection))
                {
                    return Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (System.Exception e)
            {
                Logger.Error(e.Message);
            }

            // Errors, including a closed or missing connection, also yield 0, so RecoveryTable
            // then calls CreateTable, whose IF NOT EXISTS leaves an existing table untouched.
            return 0;
        }

        private void DropTable(string table_name)
        {
            // The statement has no IF EXISTS, so dropping a missing table raises an error, which
            // is only logged.
            string cmd = "DROP TABLE " + table_name;
            Logger.Verbose(cmd);

            try
            {
                if (dbConnection == null)
                    throw new Exception("DB was not connected");
                if (!(dbConnection.State == System.Data.ConnectionState.Open))
                    throw new Exception("DB was not opened");
                Open();

                using (var query = new SqliteCommand(cmd, dbConnection))
                {
                    query.ExecuteNonQuery();
                }
            }
            catch (System.Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        private bool CheckColumn(string TableName, string columnName)
        {
            // table_info returns one row per column of the table; an unknown table gives no rows,
            // so the method returns false.
            string query = string.Format("PRAGMA table_info({0})", TableName);
            Logger.Verbose(query);

            try
            {
                if (dbConnection == null)
                    throw new Exception("DB was not connected");
                if (!(dbConnection.State == System.Data.ConnectionState.Open))
                    throw new Exception("DB was not opened");

                using (SqliteCommand sqlCommand = new SqliteCommand(query, dbConnection))
                {
                    SqliteDataReader sqlDataReader = sqlCommand.ExecuteReader();
                    int order = sqlDataReader.GetOrdinal("Name");

                    while (sqlDataReader.Read())
                    {
                        if (sqlDataReader.GetString(order).Equals(columnName))
                        {
                            // The reader is not in a using block, so it is disposed explicitly on
                            // both exits.
                            sqlDataReader.Dispose();
                            return true;
                        }
                    }
                    sqlDataReader.Dispose();
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }

            // False means either that the column is absent or that the check failed; RecoveryTable
            // treats both as a table needing migration.
            return false;
        }

        /// <summary>
        /// Rebuilds an older table into the current schema. The old table is renamed with a tmp_
        /// prefix and a new table with the original name is created. Rows are then copied with
        /// service_type mapped to channel_type and ch_order kept, which leaves service_mode null in
        /// every copied row. The three statements run in one transaction, so a failure before
        /// Commit is rolled back when the transaction is disposed.
        /// </summary>
        private void RenameColumn(string tableName)
        {
            Logger.Verbose("Rename column " + tableName);
            Logger.Verbose("BEGIN TRANSACTION;");

            try
            {
                if (dbConnection == null)
                    throw new Exception("DB was not connected");
                if (!(dbConnection.State == System.Data.ConnectionState.Open))
                    throw new Exception("DB was not opened");

                using (var cmd = new SqliteCommand(dbConnection))
                {
                    using (var trans = dbConnection.BeginTransaction())
                    {
                        // Example: channel1 becomes tmp_channel1, which GetTempTableName(1) later
                        // returns for DropTable.
                        string tmp_tName = "tmp_" + tableName;

                        cmd.CommandText = "ALTER TABLE " + tableName + " RENAME TO " + tmp_tName;
                        Logger.Verbose(cmd.CommandText);
                        cmd.ExecuteNonQuery();

                        // Must match the schema in CreateTable so that migrated and newly created
                        // tables answer the same queries.
                        cmd.CommandText = "CREATE TABLE IF NOT EXISTS " + tableName + " (service_id NVARCHAR(1024) NOT NULL PRIMARY KEY, channel_type INT NULL, service_mode INT NULL, ch_order INT NULL)";
                        Logger.Verbose(cmd.CommandText);
                        cmd.ExecuteNonQuery();

                        cmd.CommandText = "INSERT INTO " + tableName + "(service_id, channel_type, ch_order) SELECT service_id, service_type, ch_order FROM " + tmp_tName;
                        Logger.Verbose(cmd.CommandText);
                        cmd.ExecuteNonQuery();

                        cmd.Cancel();
                        trans.Commit();
                        Logger.Verbose("END TRANSACTION;");
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
            finally
            {
                // The connection is closed on every exit, success or failure, so the caller must
                // reopen it before issuing further commands; RecoveryTable does this before
                // DropTable.
                Close();
            }
        }

        private void RecoveryTable()
        {
            // Walks the three channel tables in order. A missing table is created empty, while an
            // existing table without service_mode is migrated, its temporary copy dropped and
            // dbMigration set.
            for (int i = 0; i < 3; i++)
            {
                if (CheckTable(i) == 0)
                {
                    CreateTable(i);
                }
                else
                {
                    // These log lines run CheckColumn in addition to the test below; they do not
                    // change any state.
                    Logger.Verbose("column is " + CheckColumn(GetTableName(i), "service_id"));
                    Logger.Verbose("column is " + CheckColumn(GetTableName(i), "service_mode"));
                    if (CheckColumn(GetTableName(i), "service_mode") == false)
                    {
                        RenameColumn(GetTableName(i));
                        // Needed because RenameColumn closed the connection; without it, DropTable
                        // and every later query would find the connection not open.
                        Open();
                        DropTable(GetTempTableName(i));
                        dbMigration = true;
                    }
                }
            }
        }

        private void CreateTable(int table)
        {
            // service_id is the primary key, so each table holds at most one row per service; the
            // other three columns may be null.
            string query = "CREATE TABLE IF NOT EXISTS " + GetTableName(table) + " (service_id NVARCHAR(1024) NOT NULL PRIMARY KEY, channel_type INT NULL, service_mode INT NULL, ch_order INT NULL)";
            Logger.Verbose(query);

            try
            {
                if (dbConnection == null)
                    throw new Exception("DB was not connected");
                if (!(dbConnection.State == System.Data.ConnectionState.Open))
                    throw new Exception("DB was not opened");

                using (var cmd = new SqliteCommand(query, dbConnection))
                {
                    // Executing through a reader that is disposed at once runs the statement
                    // without reading any result.
                    cmd.ExecuteReader().Dispose();
                }
            }
            catch (System.Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Insert a service
        /// </summary>
        /// <param name="table">table index</param>
        /// <param name="service_id">service id</param>
        /// <param name="channel_type">channel type</param>
        /// <param name="service_mode">service mode</param>
        public void Insert(int table, string service_id, int channel_type, int service_mode)
        {
            // ch_order is always written as 0, so new rows sort together until Update gives them
            // an order. Only service_id is bound as a parameter; the two integers are formatted
            // into the text.
            string query = "INSERT INTO " + GetTableName(table)
                + " ('service_id', 'channel_type', 'service_mode', 'ch_order') VALUES (@service_id, '"
                + channel_type.ToString() + "', '" + service_mode.ToString() + "', '0')";
            Logger.Verbose(query);

            try
            {
                if (dbConnection == null)
                    throw new Exception("DB was not connected");
                if (!(dbConnection.State == System.Data.ConnectionState.Open))
                    throw new Exception("DB was not opened");

                using (var cmd = new SqliteCommand(query, dbConnection))
                {
                    // A null id is stored as an empty string. Inserting an id already in the table
                    // breaks the primary key, and that error is rethrown.
                    cmd.Parameters.AddWithValue("@service_id", service_id ?? string.Empty);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception e)
            {
                // Unlike in the schema helpers, failures reach the caller, rethrown as a plain
                // Exception that carries only the original message.
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Delete a service
        /// </summary>
        /// <param name="table">table index</param>
        /// <param name="service_id">service id</param>
        public void Delete(int table, string service_id)
        {
            // Deleting an id that is not present affects no rows and raises no error.
            string query = "DELETE FROM " + GetTableName(table) + " WHERE service_id = @service_id";
            Logger.Verbose(query);

            try
            {
                if (dbConnection == null)
                    throw new Exception("DB was not connected");
                if (!(dbConnection.State == System.Data.ConnectionState.Open))
                    throw new Exception("DB was not opened");

                using (var cmd = new SqliteCommand(query, dbConnection))
                {
                    cmd.Parameters.AddWithValue("@service_id", service_id ?? string.Empty);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Get a list of service id
        /// </summary>
        /// <param name="table">table index</param>
        /// <returns>a list of service id</returns>
        public List<System.UInt64> GetListServiceId(int table)
        {
            Logger.Debug("get table: " + table.ToString());
            // Only rows whose service_mode is null are returned, in ch_order order; rows given a
            // mode by UpdateServiceProfile drop out of this list and are read through GetList
            // instead.
            string query = "SELECT service_id FROM " + GetTableName(table) + " WHERE service_mode is null ORDER by ch_order ASC";
            Logger.Verbose(query);

            try
            {
                if (dbConnection == null)
                    throw new Exception("DB was not connected");
                if (!(dbConnection.State == System.Data.ConnectionState.Open))
                    throw new Exception("DB was not opened");

                using (var cmd = new SqliteCommand(query, dbConnection))
                {
                    using (SqliteDataReader sqlDataReader = cmd.ExecuteReader())
                    {
                        List<System.UInt64> listServiceId = new List<System.UInt64>();

                        while (sqlDataReader.Read())
                        {
                            // Each stored id must be a decimal number: "1002" becomes 1002, while
                            // a non-numeric id throws and ends the whole call through the rethrow
                            // below.
                            listServiceId.Add(UInt64.Parse(sqlDataReader["service_id"].ToString(), TextResourcesShortcut.Resources.Culture));
                            Logger.Debug("add table: " + sqlDataReader["service_id"].ToString());
                        }
                        // An empty table gives an empty list, not null.
                        return listServiceId;
                    }
                }
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Get a list of service information
        /// </summary>
        /// <param name="table">table index</param>
        /// <param name="service_mode">service mode</param>
        /// <returns>a list of service information</returns>
        public List<Tuple<string, int>> GetList(int table, int service_mode)
        {
            // Rows match only the exact mode given and are sorted by ch_order; rows with a null
            // mode never match.
            string query = "SELECT * FROM " + GetTableName(table) + " WHERE service_mode = '" + service_mode.ToString() + "' ORDER by ch_order ASC";
            Logger.Verbose(query);

            try
            {
                if (dbConnection == null)
                    throw new Exception("DB was not connected");
                if (!(dbConnection.State == System.Data.ConnectionState.Open))
                    throw new Exception("DB was not opened");

                using (var cmd = new SqliteCommand(query, dbConnection))
                {
                    using (SqliteDataReader sqlDataReader = cmd.ExecuteReader())
                    {
                        List<Tuple<string, int>> listInfo = new List<Tuple<string, int>>();

                        while (sqlDataReader.Read())
                        {
                            // Each entry pairs the id text with channel_type; a row whose
                            // channel_type is null cannot be cast to int, and that error is
                            // rethrown.
                            listInfo.Add(new Tuple<string, int>(
                                (sqlDataReader["service_id"].ToString()),
                                (int)sqlDataReader["channel_type"]));
                        }
                        return listInfo;
                    }
                }
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Update a service
        /// </summary>
        /// <param name="table">table index</param>
        /// <param name="service_id">service id</param>
        /// <param name="service_mode">the service mode that will be updated</param>
        public void UpdateServiceProfile(int table, string service_id, int service_mode)
        {
            // Sets service_mode for one id; any non-null mode moves that row from the results of
            // GetListServiceId to those of GetList for the same mode. An id that is not present
            // changes nothing.
            string query = "UPDATE " + GetTableName(table)
                + " SET service_mode = '" + service_mode.ToString()
                + "' WHERE service_id = @service_id";
            Logger.Verbose(query);

            try
            {
                if (dbConnection == null)
                    throw new Exception("DB was not connected");
                if (!(dbConnection.State == System.Data.ConnectionState.Open))
                    throw new Exception("DB was not opened");

                using (var cmd = new SqliteCommand(query, dbConnection))
                {
                    cmd.Parameters.AddWithValue("@service_id", service_id ?? string.Empty);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Update a service
        /// </summary>
        /// <param name="table">table index</param>
        /// <param name="service_id">service id</param>
        /// <param name="ch_order">channel order that will be updated</param>
        public void Update(int table, string service_id, int ch_order)
        {
            // ch_order is the sort key for both list methods; when two rows share a value, their
            // relative order is left to SQLite.
            string query = "UPDATE " + GetTableName(table)
                + " SET ch_order = '" + ch_order.ToString()
                + "' WHERE service_id = @service_id";
            Logger.Verbose(query);

            try
            {
                if (dbConnection == null)
                    throw new Exception("DB was not connected");
                if (!(dbConnection.State == System.Data.ConnectionState.Open))
                    throw new Exception("DB was not opened");

                using (var cmd = new SqliteCommand(query, dbConnection))
                {
                    cmd.Parameters.AddWithValue("@service_id", service_id ?? string.Empty);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }


        /// <summary>
        /// Create reset table
        /// </summary>
        private void CreateResetTable(int factory_cnt, int service_cnt)
        {
            try
            {
                if (dbConnection == null)
                    throw new Exception("DB was not connected");
                if (!(dbConnection.State == System.Data.ConnectionState.Open))
                    throw new Exception("DB was not opened");

                // Uses the same primary key column name as the channel tables; the table holds one
                // row, keyed reset_count.
                string query = "CREATE TABLE IF NOT EXISTS ResetTable (service_id NVARCHAR(1024) NOT NULL PRIMARY KEY, factory_reset INT NULL, service_reset INT NULL)";
                Logger.Verbose(query);

                using (var cmd = new SqliteCommand(query, dbConnection))
                {
                    cmd.ExecuteReader().Dispose();
                }

                // A plain INSERT, so an existing reset_count row would be rejected by the primary
                // key and the error rethrown. It is called only for a new file or when the table
                // was missing, where no row exists yet.
                query = "INSERT INTO ResetTable ('service_id', 'factory_reset', 'service_reset') VALUES ('reset_count', '" + factory_cnt.ToString() + "', '" + service_cnt.ToString() + "')";
                Logger.Verbose(query);

                using (var cmd = new SqliteCommand(query, dbConnection))
                {
                    cmd.ExecuteNonQuery();
                }
            }
            catch (System.Exception e)
            {
                throw new System.Exception(e.Message);
            }
        }

        /// <summary>
        /// Check whether the stored reset counts differ from the current ones
        /// </summary>
        private bool CheckResetTable(int factory_cnt, int service_cnt)
        {
            try
            {
                if (dbConnection == null)
                    throw new Exception("DB was not connected");
                if (!(dbConnection.State == System.Data.ConnectionState.Open))
                    throw new Exception("DB was not opened");

                string query = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = 'ResetTable'";
                Logger.Verbose(query);

                using (var cmd = new SqliteCommand(query, dbConnection))
                {
                    int count = Convert.ToInt32(cmd.ExecuteScalar());
                    Logger.Debug("reset table count " + count.ToString());
                    // A database without ResetTable gets one holding the current counters and is
                    // kept, so its channel data survives the first check of the counters.
                    if( count == 0)
                    {
                        CreateResetTable(factory_cnt, service_cnt);
                        return false;
                    }
                }

                query = "SELECT * FROM ResetTable";
                Logger.Verbose(query);

                using (var cmd = new SqliteCommand(query, dbConnection))
                {
                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        // Any row whose stored counters differ from either current value returns
                        // true. Example: stored 3 and 1 against current 4 and 1 gives true, and
                        // the constructor then deletes the file.
                        while (reader.Read())
                        {
                            Logger.Info("reset count from DB " + reader["factory_reset"]?.ToString() +" "+reader["service_reset"]?.ToString() );

                            if ((int)reader["factory_reset"] != factory_cnt || (int)reader["service_reset"] != service_cnt)
                            {
                                Logger.Debug("reset count  " + factory_cnt.ToString() + " " + service_cnt.ToString());
                                return true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Errors, including one rethrown by CreateResetTable, are logged and lead to
                // false, so the existing file is kept.
                Logger.Error(e.Message);
            }

            // Also reached when the table exists but has no rows, which also keeps the file.
            return false;
        }
    }
}
