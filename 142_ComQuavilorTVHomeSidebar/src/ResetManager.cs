/*
 * Decides at startup whether the sidebar's stored data must be wiped, and performs the wipe.
 * IsReset compares the factory and service reset counters from configuration with the pair saved
 * in a flag file under DB.PATH_DATA, then rewrites that file with the current counts, so a given
 * counter change is reported once. DoReset clears two vconf keys and empties the data and shared
 * trusted directories. It spares the flag file, two component caches and any file names that other
 * services registered through the no-delete command; names registered after a DoReset run are not
 * protected in that run.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

using Tizen.TV.System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;


namespace Com.Quavilor.TV.Home.Sidebar
{
    class ResetManager : Singleton<ResetManager>, IHandleService
    {
        private static readonly string RESET_FLAG = ".resetflag";
        /// <summary>
        /// Command name under which other services submit file names to protect; each value in the
        /// command's dictionary is a file name, and the keys are ignored.
        /// </summary>
        private static readonly string SERVICE_CMD_NO_DELETE = "no_delete_on_smarthub_reset";
        private static readonly string SERVICE_CMD_DOXYGEN =
            "Key:[index], Value:[name of cache file]";

        /// <summary>
        /// Bare file names that DeleteAllFiles skips in both directories; entries are only ever
        /// added, never removed.
        /// </summary>
        private List<string> noResetFiles = new List<string>();
        private object serviceCommand = null;

        //// Singleton /////////////////////////////////////////////
        private ResetManager()
        {
            // Makes this instance the handler for the no-delete command; the finalizer uses the
            // returned handle to unregister it.
            serviceCommand = ServiceManager.GetInstance().RegisterCommand(
                SERVICE_CMD_NO_DELETE, SERVICE_CMD_DOXYGEN, this);
        }

        ~ResetManager()
        {
            ServiceManager.GetInstance().UnregisterCommand(serviceCommand);
        }
        ////////////////////////////////////////////////////////////

        internal bool IsReset()
        {
            // Returns true only when a readable flag file exists and at least one counter differs.
            // A missing file, as on first run, or an unparsable one returns false but is still
            // rewritten.
            bool isSomeoneRequestedReset = false;

            // Get factory and service reset counts
            int factoryReset = 0;
            int serviceReset = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FACTORY_RESET_COUNT, out factoryReset);
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SERVICE_RESET_COUNT, out serviceReset);

            // Check to apply reset
            if (File.Exists(DB.PATH_DATA + RESET_FLAG))
            {
                using (StreamReader fileSr = new StreamReader(DB.PATH_DATA + RESET_FLAG))
                {
                    try
                    {
                        // A file with fewer than two lines gives int.Parse a null, which throws;
                        // the catch leaves the result false.
                        int cacheFactoryReset = int.Parse(fileSr.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        int cacheServiceReset = int.Parse(fileSr.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);

                        FSLogger.Error($"cacheFR: {cacheFactoryReset}, count: {factoryReset}");
                        FSLogger.Error($"cacheSR: {cacheServiceReset}, count: {serviceReset}");

                        // Matching counts return early without rewriting the file, since it
                        // already holds these values.
                        if (cacheFactoryReset == factoryReset && cacheServiceReset == serviceReset)
                        {
                            return false;
                        }
                        else
                        {
                            isSomeoneRequestedReset = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        FSLogger.Error($"Exception: {ex.Message}");
                    }
                }
            }

            // Example: the file holds 2 and 0 and config now reports 3 and 0, so the result is
            // true and the file becomes 3 and 0; the next call returns false.
            SaveResetFlag(factoryReset, serviceReset);

            return isSomeoneRequestedReset;
        }

        // Save file to decide whether or not to reset
        private void SaveResetFlag(int factoryReset, int serviceReset)
        {
            FSLogger.Debug(DB.PATH_DATA + RESET_FLAG);

            FileInfo fileInfo = new FileInfo(DB.PATH_DATA + RESET_FLAG);
            using (FileStream fileStream = fileInfo.Open(FileMode.Create))
            using (StreamWriter sw = new StreamWriter(fileStream))
            {
                sw.WriteLine(factoryReset.ToString());
                sw.WriteLine(serviceReset.ToString());
            }
        }

        /// <summary>
        /// Clears state unconditionally; nothing in this method consults IsReset.
        /// </summary>
        internal void DoReset(bool shReset = false)
        {
            Vconf.SetString("db/quicksetting/list", "none");
            Vconf.SetString("memory/boot/dyboost/eden_onfocus", "");

            DeleteAllFiles(DB.PATH_DATA);
            DeleteAllFiles(DB.PATH_SHARED_TRUSTED);
        }

        private void DeleteAllFiles(string path)
        {
            try
            {
                FSLogger.Info("DeleteAllFiles");

                DirectoryInfo directory = new DirectoryInfo(path);
                // These two cache names, the flag file and the registered names are matched by
                // bare file name, so a protected name is kept in either directory.
                List<string> ignoreList = new List<string>() { "components.cache.1", "components.cache.2" };

                // Delete files
                foreach (var fileInfo in directory.GetFiles())
                {
                    if (RESET_FLAG.Equals(fileInfo.Name) || ignoreList.Contains(fileInfo.Name))
                    {
                        continue;
                    }

                    if (noResetFiles.Contains(fileInfo.Name))
                    {
                        continue;
                    }

                    FSLogger.Info($"Delete {fileInfo.Name}");
                    fileInfo.Delete();
                }

                // Delete direcetories
                foreach (var subDir in directory.GetDirectories())
                {
                    // Subdirectories are removed recursively with no exemptions, so protection
                    // applies only to top-level files.
                    FSLogger.Info($"Delete {subDir.FullName}");
                    subDir.Delete(true);
                }
            }
            catch (Exception ex)
            {
                // One failure stops the remaining deletions in this directory, but DoReset still
                // goes on to the next directory.
                FSLogger.Error($"Can't delete file or directory. {ex.Message}");
            }
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Debug($"{command} : {values.Count}");

            if (command == SERVICE_CMD_NO_DELETE)
            {
                foreach (KeyValuePair<string, string> row in values)
                {
                    string filename = row.Value;

                    // Duplicates are skipped, so repeated registrations keep one entry per name.
                    if (noResetFiles.Contains(filename))
                    {
                        FSLogger.Debug($"[Skip] {filename} is already added in noResetFiles");
                        continue;
                    }

                    noResetFiles.Add(filename);
                    FSLogger.Debug($"[Add] {filename} is added in noResetFiles");
                }
            }
        }
    }
}
