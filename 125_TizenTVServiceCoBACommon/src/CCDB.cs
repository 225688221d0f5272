/*
 * Lazily sets up the SQLitePCL native provider on the first read of PATH, then returns the
 * database path. When no path has been set, the path defaults to a file named sqlite.db under
 * DB.PATH_SHARED_TRUSTED.
 */
using System;
using SQLitePCL;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    ///
    /// This class provide a common asset for flat DB and SQLite DB
    ///
    /// </summary>
    public static class CCDB
    {
        ///////////////////////////
        /// Volatiles
        ///////////////////////////
        private static string m_path = "";
        public static bool RawInitCompleted { get; private set; } = false;

        /// <summary>
        /// This value will return the Database path (App can't access with this)
        /// </summary>
        public static string PATH
        {
            get
            {
                try
                {
                    // Setup runs until it succeeds once. A failure resets the flag in the catch,
                    // so the next read of PATH tries again.
                    if (!RawInitCompleted)
                    {
                        FSLogger.ErrorC("RawInitCompleted is false");
                        SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_sqlite3());
                        FSLogger.ErrorC("End SetProvider");
                        // Freezing keeps the chosen provider from being replaced by later
                        // SetProvider calls.
                        SQLitePCL.raw.FreezeProvider(true);
                        FSLogger.ErrorC("End FreezeProvider");
                        RawInitCompleted = true;
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(new Exception("SetProvider or FreezeProvider Exception!!"));
                    FSLogger.Exception(ex);
                    RawInitCompleted = false;
                }

                // Null or empty means unset, so assigning either through the setter restores the
                // default on the next read.
                if (String.IsNullOrEmpty(m_path))
                {
                    m_path = DB.PATH_SHARED_TRUSTED + "/sqlite.db";
                    FSLogger.DebugC("m_path: %s1", s1: m_path);
                }

                return m_path;
            }

            set => m_path = value;
        }
    }
}
