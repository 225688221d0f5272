using System;
using System.Collections.Generic;
using System.Linq;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    /// <summary>
    /// This class provides Set of function, which can use local cache data
    /// </summary>
    /// <privilege>
    /// http://tizen.org/privilege/file.read
    /// http://tizen.org/privilege/file.write
    /// </privilege>
    internal class CoBALifestyleLocalCache : Singleton<CoBALifestyleLocalCache>
    {
        #region Properties
        /// <summary>
        /// Free trial messagebox first condition - showcount
        /// </summary>
        internal readonly string LIFESTYLECACHE_FREE_TRIAL_DURING_TRIAL_1_SHOWCOUNT = DB.PATH_DATA + ".during_trial_1";

        /// <summary>
        /// AppLauncher's display order data   
        /// </summary> 
        internal readonly string LIFESTYLECACHE_APP_LAUNCHER_ORDER = DB.PATH_DATA + ".launchers_order";

        internal readonly string LIFESTYLECACHE_APP_BACKUP_CACHE = DB.PATH_DATA + ".backupCache";
        #endregion

        #region Constructor
        CoBALifestyleLocalCache() { }
        #endregion

        #region FreeTrial
        /// <summary>
        /// This function updates trial phase one cache if it is available
        /// </summary>
        /// <param name="currentUTC">This is current time ( UTC unix timestamp)</param>
        /// <param name="interval">This is interval value </param>
        /// <param name="frequency">This is frequency value </param>
        /// <returns>return true if cache is updated</returns>
        internal bool UpdateTrialPhaseOneCache(long currentUTC, int interval, int frequency)
        {
            try
            {
                int showcount = 0;
                long lastutc = 0;
                if (FSFile.Exists(LIFESTYLECACHE_FREE_TRIAL_DURING_TRIAL_1_SHOWCOUNT))
                {
                    using (FSStreamReader file_Reader = new FSStreamReader(LIFESTYLECACHE_FREE_TRIAL_DURING_TRIAL_1_SHOWCOUNT))
                    {
                        // The file holds one line of the form "count@utc", for example
                        // "2@1700000000"; any other number of '@' parts rejects the update without
                        // rewriting the file.
                        string[] word = file_Reader.ReadLine().Split('@');

                        if (word.Length != 2)
                        {
                            return false;
                        }

                        // A field that fails to parse becomes 0, so a bad count restarts counting
                        // and a bad time disables the interval check below.
                        int.TryParse(word[0], global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture, out int temp1);
                        long.TryParse(word[1], global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture, out long temp2);
                        showcount = temp1;
                        lastutc = temp2;
                        FSLogger.ErrorC("LIFESTYLECACHE_FREE_TRIAL_DURING_TRIAL_1_SHOWCOUNT C: %d1 UTC : %d2", showcount, lastutc);
                    }
                }

                // A stored time of 0 means never shown, so the first call is never blocked by the
                // interval; interval is compared in the same unit as currentUTC.
                if (lastutc != 0 && (currentUTC - lastutc) <= interval)
                {
                    FSLogger.ErrorC("Last message was shown in the interval time!");
                    return false;
                }

                // The count is raised before the limit check, so with frequency 3 the message is
                // allowed on counts 1, 2 and 3 and refused on the fourth call; a frequency of 0 or
                // less always refuses.
                showcount++;
                if (showcount > frequency)
                {
                    FSLogger.ErrorC("Already show this message with defined times!");
                    return false;
                }

                // The file is only rewritten when the message is allowed, so refused calls leave
                // both the count and the last time unchanged.
                using (FSStreamWriter file_Writer = new FSStreamWriter(LIFESTYLECACHE_FREE_TRIAL_DURING_TRIAL_1_SHOWCOUNT))
                {
                    file_Writer.WriteLine((showcount.ToString() + "@" + currentUTC.ToString()));
                }
                return true;
            }
            catch (Exception e)
            {
                // Any read, parse or write failure is logged and reported as not updated.
                FSLogger.ErrorC(e.Message);
            }
            return false;
        }
        #endregion

        #region AppLaunchers
        /// <summary>
        /// Gets the application launchers order.
        /// </summary>
        /// <returns>list of last orders of launchers</returns>
        internal List<string> GetAppLaunchersOrder()
        {
            try
            {
                if (FSFile.Exists(LIFESTYLECACHE_APP_LAUNCHER_ORDER))
                {
                    using (FSStreamReader file_Reader = new FSStreamReader(LIFESTYLECACHE_APP_LAUNCHER_ORDER))
                    {
                        // The stored list is joined with '_', so launcher names containing '_'
                        // come back split into several entries.
                        string text = file_Reader.ReadToEnd().TrimEnd('\r', '\n');
                        return text.Length == 0 ? new List<string>() : text.Split('_').ToList();
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
            // A missing or unreadable file yields an empty list, never null.
            return new List<string>();
        }

        /// <summary>
        /// This function updates the lastest order of launchers
        /// </summary>
        /// <param name="launchers">list of user launchers</param>
        /// <returns>return true if cache is updated successfully</returns>
        internal bool UpdateAppLaunchersOrder(List<string> launchers)
        {
            try
            {
                // The whole file is replaced on each call; an empty list writes an empty line.
                using (FSStreamWriter file_Writer = new FSStreamWriter(LIFESTYLECACHE_APP_LAUNCHER_ORDER))
                {
                    file_Writer.WriteLine(string.Join("_", launchers));
                }
                return true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
            return false;
        }
        #endregion

        #region Lifestyle cache

        /// <summary>
        /// This function will update new Lifestyle data json string to local file
        /// </summary>
        /// <param name="cacheText"></param>
        internal void UpdateLifestyleBackupCache(string cacheText)
        {
            try
            {
                // The previous backup is overwritten on every call, and failures are only logged.
                using (FSStreamWriter file_Writer = new FSStreamWriter(LIFESTYLECACHE_APP_BACKUP_CACHE))
                {
                    file_Writer.WriteLine(cacheText);
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }

        /// <summary>
        /// Reads the whole backup text; a missing or unreadable file yields an empty string, never
        /// null.
        /// </summary>
        internal string GetLifestyleBackupCache()
        {
            try
            {
                FSLogger.ErrorC("+");
                using (FSStreamReader file_Reader = new FSStreamReader(LIFESTYLECACHE_APP_BACKUP_CACHE))
                {
                    return file_Reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.ToString());
            }
            return string.Empty;
        }
        #endregion Lifestyle cache
    }
}
