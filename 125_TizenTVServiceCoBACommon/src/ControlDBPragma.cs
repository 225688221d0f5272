using System;
using SQLite;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    ///
    /// This class provide a interface for control server DB
    /// </summary>
    public static class ControlDBPragma
    {
        /// <summary>
        ///
        /// This method provide a execute pragma command
        /// </summary>
        public static T ExecutePragmaCommand<T>(string query)
        {
            FSLogger.InfoC("[Start] Execute Pragma Command: %s1, %s2", s1: query, s2: CCDB.PATH);
            try
            {
                T ret;
                // Reading CCDB.PATH also triggers the one-time provider setup, and the using block
                // closes the connection before the result is logged.
                using (var conn = new SQLiteConnection(CCDB.PATH, true))
                {
                    ret = conn.ExecuteScalar<T>(query);
                }
                FSLogger.InfoC("[End] Result: %s1", s1: ret.ToString());
                return ret;
            }
            catch (SQLiteException ex)
            {
                FSLogger.ErrorC("[SQLiteDB Exception] Failed to execute pragma command(%s1): %s2, %s3", s1: query, s2: ex.Message, s3: CCDB.PATH);
                FSLogger.Exception(ex);
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[Exception] Failed to execute pragma command(%s1): %s2, %s3", s1: query, s2: ex.Message, s3: CCDB.PATH);
                FSLogger.Exception(ex);
            }
            // Exceptions are logged and absorbed, so callers get default(T), such as 0 for int or
            // null for string.
            return default(T);
        }
    }
}
