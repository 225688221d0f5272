/*
 * Keeps a per-account use counter for each device in a SQLite file at Globals.dbPath.
 * InitMostUsedDBManagerManager must run first: it checks integrity and deletes the damaged files,
 * sets the journal mode, drops the table when the stored schema version differs from dbVersion,
 * and then creates the table. Setup statements go through ExecuteNonQuery and ExecuteScalar, which
 * open a short-lived connection for each statement. The count methods instead share the
 * dbConnection field, which CreateConnection replaces. IncreaseMostUsedCount reads the account's
 * count, writes count + 1 with insert or replace, and reads the count again for the log.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Tv.App.CoBA.Components.SmartThingsPreview;

namespace CompDigitalButlerPreview.Database
{
    class MostUsedDBManager
    {
        private static readonly int dbVersion = 6;

        /// <summary>
        /// Created lazily on first access to GetDBManager. The getter does not take locker.
        /// </summary>
        private static MostUsedDBManager DBManagerObj = null;
        /// <summary>
        /// Serializes the statements run by ExecuteNonQuery and ExecuteScalar. The count methods
        /// that use dbConnection do not take it.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// GetMostUsedCount and IsMostUsedExistinAccount read this field without opening it. An
        /// earlier CreateConnection call, made directly or through GetUsedCount,
        /// GetAccountUsedCount or IncreaseMostUsedCount, must already have set it.
        /// </summary>
        private SQLiteConnection dbConnection;

        public static MostUsedDBManager GetDBManager
        {
            get
            {
                if (DBManagerObj == null)
                {
                    DBManagerObj = new MostUsedDBManager();
                }
                return DBManagerObj;
            }
        }

        /// <summary>
        /// Private, so the only instance comes from GetDBManager.
        /// </summary>
        private MostUsedDBManager()
        {

        }

        public void InitMostUsedDBManagerManager()
        {
            PreviewLogger.Entry();
            if (!IsIntegrity())
            {
                PreviewLogger.Fatal("Integrity of cache db is not valid.");
                // After both files are deleted, the next connection starts a new empty file. Its
                // user_version is 0, so CheckDBVersion drops the table, which does nothing, and
                // writes dbVersion before CreateTable runs.
                RemoveDBFile(Globals.dbPath);
                RemoveDBFile(Globals.dbJournalPath);
            }
            else
            {
                PreviewLogger.Info("Integrity of cache db is valid.");
            }

            // The order matters: the version check may drop the table, and CreateTable must come
            // last so the table exists afterwards.
            SetJournalMode();
            CheckDBVersion();
            CreateTable();

            PreviewLogger.Exit();
        }

        /// <summary>
        /// integrity_check returns the single value "ok" on a healthy file and problem text
        /// otherwise. A failed query yields null through ExecuteScalar, and that counts as not
        /// intact.
        /// </summary>
        private bool IsIntegrity()
        {
            PreviewLogger.Entry();

            string query = "PRAGMA integrity_check;";

            string result = ExecuteScalar<string>(query);

            PreviewLogger.Info("Integrity check result : " + result);

            if (result.IsNullOrEmpty())
            {
                PreviewLogger.Warn("result is null or empty.");
                return false;
            }

            return result == "ok";
        }

        /// <summary>
        /// Delete failures are logged and swallowed, so initialization carries on even when the
        /// file remains.
        /// </summary>
        public void RemoveDBFile(string dbPath)
        {
            PreviewLogger.Entry();

            if (System.IO.File.Exists(dbPath))
            {
                try
                {
                    System.IO.File.Delete(dbPath);
                    PreviewLogger.Info(dbPath + " is deleted.");
                }
                catch (Exception e)
                {
                    PreviewLogger.Error("Can not delete " + dbPath + ".");
                    PreviewLogger.Error("Message : " + e.Message);
                    PreviewLogger.Error("Stack : " + e.StackTrace);
                }
            }
            else
            {
                PreviewLogger.Info("There is no db file. Path : " + dbPath);
            }
        }

        private void SetJournalMode()
        {
            PreviewLogger.Entry();
            string query = "PRAGMA journal_mode = delete;";
            string result = ExecuteScalar<string>(query);
            PreviewLogger.Info("Journal mode : " + result);
        }

        /// <summary>
        /// Example: a stored version of 5 against dbVersion 6 drops MostUsedCache and writes 6, so
        /// every count is lost and CreateTable then builds an empty table.
        /// </summary>
        private void CheckDBVersion()
        {
            PreviewLogger.Entry();
            int old = GetUserDBVersion();

            if (old != dbVersion)
            {
                PreviewLogger.Warn(string.Format("Database version is old. Current : {0}, Old : {1}", dbVersion, old));
                DropTable();
                WriteNewDBVersion();
            }
            else
            {
                PreviewLogger.Info(string.Format("Database version is latest. Current : {0}", dbVersion));
            }
        }

        private int GetUserDBVersion()
        {
            PreviewLogger.Entry();

            string query = "PRAGMA user_version;";
            // If the query fails, ExecuteScalar returns default(int), which is 0, and that is
            // treated as a version mismatch.
            int version = ExecuteScalar<int>(query);

            PreviewLogger.Info(string.Format("DB Version : {0}", version));

            return version;
        }

        private void WriteNewDBVersion()
        {
            PreviewLogger.Entry();

            string query = string.Format("PRAGMA user_version = {0};", dbVersion);
            ExecuteNonQuery(query);
        }

        // table 생성
        internal void CreateTable()
        {
            PreviewLogger.Entry();

            // The composite key allows one row per account and device. This is what lets insert or
            // replace in IncreaseMostUsedCount overwrite the existing count. "if not exists" keeps
            // the rows when the table is already there.
            string query = @"create table if not exists MostUsedCache (
                                    userAccount     text        not null,
                                    locationId      varchar(40) not null,
                                    memberId        varchar(40) not null,
                                    type            varchar(7)  not null,
                                    usedCount       integer     not null,
                                    primary key(userAccount, memberId));";

            ExecuteNonQuery(query);
        }

        /// <summary>
        /// The lock covers opening, executing and disposing the connection. The method returns true
        /// only when exactly one row changed, and callers in this class ignore the result.
        /// </summary>
        private bool ExecuteNonQuery(string sql)
        {
            PreviewLogger.Entry();

            lock (locker)
            {
                try
                {
                    using (SQLiteConnection connection = new SQLiteConnection(Globals.dbPath, true))
                    {
                        SQLiteCommand command = new SQLiteCommand(connection);
                        command.CommandText = sql;
                        return command.ExecuteNonQuery() == 1;
                    }
                }
                catch (Exception ex)
                {
                    PreviewLogger.Error("sql : " + sql);
                    PreviewLogger.Error("ex.Message : " + ex.Message);
                    PreviewLogger.Error("ex.StackTrace : " + ex.StackTrace);
                }
            }
            return false;
        }

        /// <summary>
        /// The connection opens outside the lock, and only the execution is locked. Errors at
        /// either level are logged and default(T) is returned, so a failure looks the same as a
        /// null or 0 result.
        /// </summary>
        private T ExecuteScalar<T>(string sql)
        {
            PreviewLogger.Entry();

            T result = default(T);
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(Globals.dbPath, true))
                {
                    PreviewLogger.Info("dbConnection");

                    SQLiteCommand command = new SQLiteCommand(connection);
                    command.CommandText = sql;
                    lock (locker)
                    {
                        try
                        {
                            result = command.ExecuteScalar<T>();
                        }
                        catch (Exception ex)
                        {
                            PreviewLogger.Error("Query : " + sql);
                            PreviewLogger.Error("ex.Message : " + ex.Message);
                            PreviewLogger.Error("ex.StackTrace : " + ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PreviewLogger.Error("Exception is - " + e.Message);
            }

            return result;
        }

        /// <summary>
        /// Replaces the shared connection field each call, closing the previous one first.
        /// </summary>
        public bool CreateConnection()
        {
            PreviewLogger.Entry();

            bool returnValue = false;
            try
            {
                // If the constructor throws, the field still points to the disposed connection and
                // the method returns false.
                dbConnection?.Dispose();
                dbConnection = new SQLiteConnection(Globals.dbPath, true);
                returnValue = true;
                PreviewLogger.Info("Most Used DB Connection is Successful");
            }
            catch (Exception exp)
            {
                PreviewLogger.Error("Exeption caught " + exp.Message);
            }
            return returnValue;
        }

        /// <summary>
        /// Filters on memberId only. When several accounts have a row for the same device, the
        /// count comes from the first row returned. When no row matches, the method returns 0.
        /// </summary>
        public int GetUsedCount(string memberId)
        {
            PreviewLogger.Entry();

            int usedCount = 0;

            try
            {
                // The return value is ignored. If opening fails, the command runs on whatever
                // connection the field still holds, and the exception path returns 0.
                CreateConnection();
                SQLiteCommand cmd = new SQLiteCommand(dbConnection);
                cmd.CommandText = "select usedCount from MostUsedCache where memberId = ?;";
                cmd.Bind(memberId);
                var queryResult = cmd.ExecuteScalar<int>();
                usedCount = queryResult;
                PreviewLogger.Info("################Query : " + cmd.CommandText);
                PreviewLogger.Info(string.Format("################Query result : {0}", queryResult));
            }
            catch (Exception exp)
            {
                PreviewLogger.Error(exp.Message);
                PreviewLogger.Error(exp.StackTrace);
            }

            PreviewLogger.Info(string.Format("UsedCount of id: {0} is: {1}\n", memberId, usedCount));

            PreviewLogger.Exit();
            return usedCount;
        }

        /// <summary>
        /// The account's own count of memberId; 0 when none exists or the query fails.
        /// </summary>
        public int GetAccountUsedCount(string userId, string memberId)
        {
            try
            {
                CreateConnection();
                SQLiteCommand cmd = new SQLiteCommand(dbConnection);
                cmd.CommandText = "select usedCount from MostUsedCache where userAccount = ? and memberId = ?;";
                cmd.Bind(userId);
                cmd.Bind(memberId);
                // Bind appends values by position, so userId and memberId must stay in the order
                // of the ? markers. A missing row gives default 0, so a device's first use starts
                // from 0.
                return cmd.ExecuteScalar<int>();
            }
            catch (Exception exp)
            {
                PreviewLogger.Error(exp.Message);
                PreviewLogger.Error(exp.StackTrace);
            }
            return 0;
        }

        /// <summary>
        /// Returns every row of the account in storage order with no sorting. On failure, or when
        /// the account has no rows, it returns an empty list.
        /// </summary>
        public List<MostUsedCache> GetMostUsedCount(string userId)
        {
            PreviewLogger.Info("UserId Is Going to Search : " + userId);
            List<MostUsedCache> queryResult = new List<MostUsedCache>();

            try
            {
                SQLiteCommand cmd = new SQLiteCommand(dbConnection);
                cmd.CommandText = "select * from MostUsedCache where userAccount = ?;";
                cmd.Bind(userId);
                queryResult = cmd.ExecuteQuery<MostUsedCache>();
                PreviewLogger.Info("Query : " + cmd.CommandText);
                PreviewLogger.Info(string.Format("Corin Query result : {0}", queryResult));
            }
            catch (Exception exp)
            {
                PreviewLogger.Error(exp.Message);
                PreviewLogger.Error(exp.StackTrace);
            }

            return queryResult;
        }

        /// <summary>
        /// Runs the same query as GetMostUsedCount. The result is true when at least one row
        /// exists. An exception leaves the list empty, so the method returns false.
        /// </summary>
        public bool IsMostUsedExistinAccount(string userId)
        {
            PreviewLogger.Info("UserId Is Going to Search : " + userId);
            List<MostUsedCache> queryResult = new List<MostUsedCache>();

            try
            {
                SQLiteCommand cmd = new SQLiteCommand(dbConnection);
                cmd.CommandText = "select * from MostUsedCache where userAccount = ?;";
                cmd.Bind(userId);
                queryResult = cmd.ExecuteQuery<MostUsedCache>();
                PreviewLogger.Info("Query : " + cmd.CommandText);
                PreviewLogger.Info(string.Format("Corin Query result : {0}", queryResult));
            }
            catch (Exception exp)
            {
                PreviewLogger.Error(exp.Message);
                PreviewLogger.Error(exp.StackTrace);
            }

            if (queryResult.Count > 0)
            {
                return true;
            }

            return false;
        }

        // Device의 used count를 1 올려주는 명령어, 기존에 있으면
        public void IncreaseMostUsedCount(string userId, string locationId, string memberId, string type)
        {
            PreviewLogger.Info("UserId : " + userId +
                        " | LocationId : " + locationId +
                        " | MemberId : " + memberId +
                        " | Type : " + type);

            bool queryResult = false;
            int usedCount = 0;

            try
            {
                usedCount = GetAccountUsedCount(userId, memberId);
                PreviewLogger.Info(string.Format("Before Update UsedCount of Device {0} is {1}"
                    , memberId
                    , usedCount));

                // Runs on the connection that GetAccountUsedCount just opened through
                // CreateConnection.
                SQLiteCommand cmd = new SQLiteCommand(dbConnection);
                cmd.CommandText = "insert or replace into MostUsedCache(userAccount, locationId, memberId, type, usedCount) " +
                        "values(?, ?, ?, ?, ?);";
                // The five bindings must follow the column list in the insert.
                cmd.Bind(userId);
                cmd.Bind(locationId);
                cmd.Bind(memberId);
                cmd.Bind(type);
                cmd.Bind(usedCount + 1);
                PreviewLogger.Info("ExecuteNonQuery -");
                queryResult = (cmd.ExecuteNonQuery() == 1);
                PreviewLogger.Info("Query : " + cmd.CommandText);
                PreviewLogger.Info(string.Format("Query result : {0}", queryResult));

                // Calls CreateConnection again, replacing the connection used for the insert. The
                // value read back is used only for logging.
                usedCount = GetAccountUsedCount(userId, memberId);
                PreviewLogger.Info(string.Format("After update UsedCount of Device {0} is {1}"
                    , memberId
                    , usedCount));
            }
            catch (Exception exp)
            {
                PreviewLogger.Error("Exception Caught");
                PreviewLogger.Error(exp.Message);
                PreviewLogger.Error(exp.StackTrace);
            }

        }

        /// <summary>
        /// Deletes every stored count. CheckDBVersion calls it when the schema version changes.
        /// </summary>
        internal void DropTable()
        {
            PreviewLogger.Entry();

            string query = "drop table if exists MostUsedCache;";

            ExecuteNonQuery(query);
        }
    }
}
