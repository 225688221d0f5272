/*
 * Classifies SQLite failures by result code and acts on them. A reset deletes the database, its
 * journal and a ready marker, then exits the process. A full disk sets a disable flag, and a
 * missing table is logged along with that table's columns. The static predicates take a bare
 * result code, so the retry helpers can apply them to any SQLiteException, while the instance
 * overloads read this exception's own Result. RetryDBException rethrows as this type on the last
 * attempt or for a reset or disable code, and HandleDBException then picks one action in the order
 * reset, disable, missing table, falling back to reset.
 */
using System;
using System.IO;
using System.Threading;
using SQLite;
using SQLite3 = SQLite.SQLite3;

using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// Carries an SQLite result code and message; the constructor is protected, so code outside the
    /// class and its subclasses creates instances through New.
    /// </summary>
    class BusinessDBException : SQLiteException
    {
        protected BusinessDBException(SQLite3.Result r, string message) : base(r, message)
        { }

        public static BusinessDBException New(SQLite3.Result r, string message)
        {
            return new BusinessDBException(r, message);
        }

        /// <summary>
        /// True for codes meaning the file itself cannot be relied on (corrupt, not a database,
        /// schema changed, mismatch, no large-file support); HandleDBException answers these by
        /// deleting the files and exiting.
        /// </summary>
        public static bool IsDBResetException(SQLite3.Result exceptionType)
        {
            bool bResetFlag = false;

            switch (exceptionType)
            {
                case SQLite3.Result.Corrupt: // 11
                case SQLite3.Result.NonDBFile: // 26
                case SQLite3.Result.SchemaChngd: // 17
                case SQLite3.Result.Mismatch: // 20
                case SQLite3.Result.NotImplementedLFS: // 22
                    bResetFlag = true;
                    break;
            }

            return bResetFlag;
        }

        public bool IsDBResetException()
        {
            return IsDBResetException(Result);
        }


        /// <summary>
        /// Deletes the ready marker, the database file and its journal, in that order. File.Delete
        /// does nothing when a file is absent, and any other failure is only logged. The finally
        /// block still exits the application, so every path through this method ends the process.
        /// </summary>
        private void DBReset()
        {
            try
            {
                string journalPath = DB.PATH_SHARED_TRUSTED + "/sqlite.db-journal";
                string readyPath = DB.PATH_SHARED_TRUSTED + "/db_ready";
                FSLogger.ErrorC("[BusinessDB Exception] Delete DB Files: %s1, %s2", s1: CCDB.PATH, s2: journalPath);
                File.Delete(readyPath);
                File.Delete(CCDB.PATH);
                File.Delete(journalPath);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            finally
            {
                FSLogger.ErrorC("[BusinessDB Exception] %s1 process will be restarted", s1: Application.Current?.Name);
                Application.Current?.Exit();
            }
        }

        /// <summary>
        /// Only a full disk counts here; HandleDBException reports it to its caller through
        /// dbDisableFlag instead of resetting.
        /// </summary>
        public static bool IsDBDisableException(SQLite3.Result exceptionType)
        {
            bool bResetFlag = false;

            switch (exceptionType)
            {
                case SQLite3.Result.Full: // 13
                    bResetFlag = true;
                    break;
            }

            return bResetFlag;
        }

        public bool IsDBDisableException()
        {
            return IsDBDisableException(Result);
        }


        /// <summary>
        /// True only for a generic Error whose message contains "no such table". As a side effect
        /// it logs the table's columns through DisplayDBInfo, which opens its own connection to
        /// CCDB.PATH.
        /// </summary>
        public static bool IsInvalidTableException(SQLite3.Result exceptionType, string Message)
        {
            bool bReFlag = false;
            // SQL error or missing database + no such table: TVServerToken

            switch (exceptionType)
            {
                case SQLite3.Result.Error: // 1
                    if (Message.Contains("no such table"))
                    {
                        DisplayDBInfo(Message);
                        bReFlag = true;
                    }
                    break;
            }

            return bReFlag;
        }

        public bool IsInvalidTableException()
        {
            return IsInvalidTableException(Result, Message);
        }


        /// <summary>
        /// Logs what is known about the table named in the message: whether the database file
        /// exists, its size, and each column. Every failure is caught and logged, including the
        /// FileNotFoundException that FileInfo.Length throws when the file is missing, so this
        /// never throws to its caller.
        /// </summary>
        public static void DisplayDBInfo(string message)
        {
            try
            {
                if (string.IsNullOrEmpty(message))
                {
                    FSLogger.ErrorC("[BusinessDB Exception] exception message is null");
                    return;
                }
                string tableName = GetTableName(message);
                if (string.IsNullOrEmpty(tableName))
                {
                    FSLogger.ErrorC("[BusinessDB Exception] TableName is null: %s1", s1: message);
                    return;
                }

                FileInfo info = new FileInfo(CCDB.PATH);
                FSLogger.ErrorC("[BusinessDB Exception] TableName(%s1), DBFile Exist(%s2), Size(%d1): %s3",
                    d1: info.Length, s1: tableName, s2: info.Exists ? "T" : "F", s3: info.FullName);

                List<SQLiteConnection.ColumnInfo> tableInfos;
                // A separate short-lived connection is opened and disposed just to read the
                // schema, independent of whichever connection raised the error.
                using (var connection = new SQLiteConnection(CCDB.PATH))
                {
                    tableInfos = connection.GetTableInfo(tableName);
                }

                // For a table that does not exist, the table_info query yields no rows, which
                // lands here.
                if (tableInfos == null || tableInfos.Count == 0)
                {
                    FSLogger.ErrorC("[BusinessDB Exception] No TableInfo: TableName(%s1), %s2", s1: tableName, s2: CCDB.PATH);
                    return;
                }

                FSLogger.ErrorC("[BusinessDB Exception] TableName(%s1), ColumnCount(%d1), %s2", d1: tableInfos.Count, s1: tableName, s2: CCDB.PATH);
                foreach (var tableInfo in tableInfos)
                {
                    // d1 is the total column count on every line, not the column's position.
                    FSLogger.ErrorC("[BusinessDB Exception] [%s1, %d1] Column Name: %s2", d1: tableInfos.Count, s1: tableName, s2: tableInfo.Name);
                }
            }
            catch (SQLiteException e)
            {
                FSLogger.ErrorC("[BusinessDB Exception] %s1", s1: e.Message);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[BusinessDB Exception] %s1", s1: e.Message);
            }
        }

        /// <summary>
        /// Takes the text after the last space as the table name. Example: "no such table:
        /// TvsAppToken" has its last space at index 14, so Substring(15) gives "TvsAppToken". With
        /// no space, LastIndexOf returns -1 and the whole message is used. If the message ends in a
        /// space, the result is empty and DisplayDBInfo stops at its empty-name check.
        /// </summary>
        public static string GetTableName(string exceptionMessage)
        {
            if (string.IsNullOrEmpty(exceptionMessage))
                return null;

            // SQL error or missing database + no such table: TvsAppToken
            int idx = exceptionMessage.LastIndexOf(' ');
            string tableName = exceptionMessage.Substring(idx + 1);

            FSLogger.ErrorC("[BusinessDB Exception] Get TableName: %s1 => %s2 (%d1 / %d2)",
                d1: idx, d2: exceptionMessage.Length, s1: exceptionMessage, s2: tableName);

            return tableName.Trim();
        }


        /// <summary>
        /// Logs the database path as HandleDBException's response to a missing-table error; no SQL
        /// is run here.
        /// </summary>
        private void CreateTable()
        {
            FSLogger.ErrorC("[BusinessDB Exception] Create Table: %s1", s1: CCDB.PATH);
        }



        /// <summary>
        /// Covers every code from 1 to 28 except the reset codes and Full, so no code is both
        /// retryable and reset or disable. Codes not listed, such as OK, return false.
        /// </summary>
        public static bool IsRetryException(SQLite3.Result exceptionType)
        {
            bool bReFlag = false;

            switch (exceptionType)
            {
                case SQLite3.Result.Error: // 1
                case SQLite3.Result.Internal: // 2
                case SQLite3.Result.Perm: // 3
                case SQLite3.Result.Abort: // 4
                case SQLite3.Result.Busy: // 5
                case SQLite3.Result.Locked: // 6
                case SQLite3.Result.NoMem: // 7
                case SQLite3.Result.ReadOnly: // 8
                case SQLite3.Result.Interrupt: // 9
                case SQLite3.Result.IOError: // 10
                case SQLite3.Result.NotFound: // 12
                case SQLite3.Result.CannotOpen: // 14
                case SQLite3.Result.LockErr: // 15
                case SQLite3.Result.Empty: // 16
                case SQLite3.Result.TooBig: // 18
                case SQLite3.Result.Constraint: // 19
                case SQLite3.Result.Misuse: // 21
                case SQLite3.Result.AccessDenied: // 23
                case SQLite3.Result.Format: // 24
                case SQLite3.Result.Range: // 25
                case SQLite3.Result.Notice: // 27
                case SQLite3.Result.Warning: // 28
                    bReFlag = true;
                    break;
            }

            return bReFlag;
        }

        public bool IsRetryException()
        {
            return IsRetryException(Result);
        }


        /// <summary>
        /// count is zero-based: with totalCount 3, attempts 0 and 1 return false and attempt 2
        /// returns true.
        /// </summary>
        public static bool IsRetryDone(in int count, in int totalCount)
        {
            return (count + 1) == totalCount;
        }


        /// <summary>
        /// Logs the failure, then takes exactly one action. The missing-table test runs only after
        /// the reset and disable tests. Anything matching none of the three, retryable codes
        /// included, also goes to DBReset, which exits the process. dbDisableFlag ends true only
        /// for Full.
        /// </summary>
        public void HandleDBException(out bool dbDisableFlag)
        {
            FSLogger.ErrorC("[BusinessDB Exception] %s1(%d1): %s2",
                d1: (int)Result, s1: FSLogger.GetEnumName(Result), s2: Message);
            FSLogger.Exception(this);

            dbDisableFlag = false;

            if (IsDBResetException())
            {
                DBReset();
            }
            else if (IsDBDisableException())
            {
                FSLogger.ErrorC("[BusinessDB Exception] DB Operations will be disabled of %s1 process", s1: Application.Current?.Name);
                dbDisableFlag = true;
            }
            else if (IsInvalidTableException())
            {
                CreateTable();
            }
            else
            {
                DBReset();
            }
        }


        /// <summary>
        /// Logs the attempt as 1-based (count 0 of 3 prints 1 / 3). On the last attempt, or for a
        /// reset or disable code, it throws a BusinessDBException carrying the same result and
        /// message; otherwise it returns without throwing.
        /// </summary>
        public static void RetryDBException(in SQLiteException dbex, in int count, in int totalCount)
        {
            FSLogger.ErrorC("[BusinessDB Exception][Retry(%d1 / %d2)] %s1(%d3): %s2",
                d1: count + 1, d2: totalCount, d3: (int)dbex.Result,
                s1: FSLogger.GetEnumName(dbex.Result), s2: dbex.Message
                );

            if (IsRetryDone(count, totalCount) || IsDBResetException(dbex.Result) || IsDBDisableException(dbex.Result))
            {
                throw new BusinessDBException(dbex.Result, dbex.Message);
            }
        }


        /// <summary>
        /// Waits a fixed 500 ms only when dbExceptionFlag is true, and hands the flag back
        /// unchanged.
        /// </summary>
        public static bool RetrySleep(in bool dbExceptionFlag, in int count, in int totalCount)
        {
            if (dbExceptionFlag)
            {
                FSLogger.ErrorC("[BusinessDB Exception][Retry(%d1 / %d2)] Waiting...%d3 ms", d1: count + 1, d2: totalCount, d3: 500);
                Thread.Sleep(500);
            }
            return dbExceptionFlag;
        }

    }
}
