using System;
using SQLite;
using SQLitePCL;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// This class provides a shared database connection which replace the singleton method
    /// </summary>
    public class ControlDBHandler : IDisposable
    {
        /**
         * Transaction starts in the constructor and finished in Dispose
        */
        
        /* Database connection to be used */
        private SQLiteConnection conn;
        /// <summary>
        /// Start timestamp used to report the elapsed time at commit or rollback.
        /// </summary>
        private long time;
        private SQLite3.Result transactionStatus;
        private static double defaultTimeout = 5.0f;

        public ControlDBHandler()
        {
            FSLogger.InfoC("[START] %s1, default timeout(%f1)", s1: CCDB.PATH, f1: defaultTimeout);
            time = FSLogger.CurrentTime();
            // Starts as Error, so a handler whose status is never set to OK or Done rolls back on
            // Dispose.
            transactionStatus = SQLite3.Result.Error;
            ConnectDB(defaultTimeout);
        }

        /// <summary>
        /// As the default constructor, with the given busy timeout; an unchanged status rolls back.
        /// </summary>
        public ControlDBHandler(double timeout)
        {
            FSLogger.InfoC("[START] %s1, timeout(%f1)", s1: CCDB.PATH, f1: timeout);
            time = FSLogger.CurrentTime();
            transactionStatus = SQLite3.Result.Error;
            ConnectDB(timeout);
        }

        public bool IsTransaction()
        {
            // Returns false once Dispose has set conn to null.
            return conn?.IsInTransaction ?? false;
        }

        public void UpdateTransactionStatus(SQLite3.Result status)
        {
            transactionStatus = status;
        }

        public void RollbackTransaction()
        {
            // Dispose still calls Rollback and then Commit or Rollback afterwards, so a rollback
            // here is not the last step on the connection.
            conn.Rollback();
        }

        private void ConnectDB(double timeout)
        {
            conn = new SQLiteConnection(CCDB.PATH, true);

            /**
             * rollback when exception before commit
            */

            conn.Execute("PRAGMA cache_size=20");

            // Set before BeginTransaction so a locked database waits up to this many seconds
            // rather than failing at once.
            conn.BusyTimeout = TimeSpan.FromSeconds(timeout);

            // If query statement contains exception, rollback the DB in Dispose()
            // Else do nothing because query statement doesn't need to commit (e.g SELECT ...)
            conn.BeginTransaction();
            // The int field Seconds is only the seconds part, so 90 s logs 30 while TotalSeconds
            // logs 90.
            FSLogger.InfoC("Transaction(%s1), Timeout(%d1 / %f1)", conn.BusyTimeout.Seconds, s1: (conn.IsInTransaction ? "T" : "F"), f1: conn.BusyTimeout.TotalSeconds);
        }


        public void Dispose()
        {
            // Only OK and Done commit; any other status, including Busy or a constraint error,
            // rolls the transaction back.
            if (transactionStatus == SQLite3.Result.OK ||         /* SQLITE_OK = 0; Successful result */
                transactionStatus == SQLite3.Result.Done)         /* SQLITE_DONE = 101; sqlite_step() has finished executing */
            {
                FSLogger.InfoC("Transaction Commit: Time(%d1), Transaction Result(%s1)", FSLogger.CurrentTime() - time, s1: FSLogger.GetEnumName(transactionStatus));
                conn.Commit();
            }
            else
            {
                FSLogger.InfoC("Transaction Rollback: Time(%d1), Transaction Result(%s1)", FSLogger.CurrentTime() - time, s1: FSLogger.GetEnumName(transactionStatus));
                conn.Rollback();
            }
            conn.Dispose();
            // Reads BusyTimeout from the connection after it has been disposed.
            FSLogger.InfoC("[END] Transaction(%s1), Timeout(%d1 / %f1), %s2", conn.BusyTimeout.Seconds,
                           s1: (conn.IsInTransaction ? "T" : "F"), s2: CCDB.PATH, f1: conn.BusyTimeout.TotalSeconds);
            conn = null;
        }
        
        public SQLiteConnection Handle()
        {
            // The returned connection belongs to this handler and becomes unusable once Dispose
            // runs.
            return conn;
        }

    }
}
