/*
 * Detects resets and clears the app's cached data accordingly. IsReset compares two reset counters
 * from config with the pair saved in the .resetflag file, then rewrites that file with the current
 * values, so each counter change is reported once. DoReset wipes the data and shared trusted
 * folders, plus shared data when a feature flag is set, and clears some config keys. For a Smart
 * Hub reset it also sets the SH flag file and a vconf key and exits the app. File names registered
 * through the no-delete service command are spared only during a Smart Hub reset.
 */
namespace Com.Quavilor.TV.Home.Media {
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Globalization;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.System;
    using Config = Tizen.TV.System.Config;

    internal class ResetManager : Singleton<ResetManager>, IHandleService
    {
        /// <summary>
        /// Stays in the data folder through every wipe, because DeleteAllFiles skips it by name.
        /// </summary>
        private static readonly string RESET_FLAG = ".resetflag";
        private static readonly string SH_RESET_FLAG = ".SHResetflag";
        private static readonly string FN_SMARTHUB
            = "/home/owner/share/voltapps/firstscreen_data/FromSmarthubToFS.txt";
        private static readonly string FN_SMARTHUB2
            = "/home/owner/share/voltapps/firstscreen_data/makeYourSmartDataAssist.txt";

        private static readonly string SERVICE_CMD_NO_DELETE = "no_delete_on_smarthub_reset";
        private static readonly string SERVICE_CMD_DOXYGEN = "Key:[index], Value:[name of cache file]";
        internal static readonly string SmartHubReset = "memory/eden/smarthub_reset_media";

        private object serviceCommand = null;
        /// <summary>
        /// Holds bare file names, compared against FileInfo.Name during deletion; it is filled only
        /// by OnCommand and never cleared.
        /// </summary>
        private List<string> noResetFiles = new List<string>();

        private ResetManager()
        {
            // Registers this instance as the handler for the no-delete command and keeps the
            // returned handle so the finalizer can unregister it.
            serviceCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand(SERVICE_CMD_NO_DELETE, SERVICE_CMD_DOXYGEN, this);
        }

        ~ResetManager()
        {
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(serviceCommand);
        }

        internal bool IsReset()
        {
            bool ret = false;

            int currentFirstReset = 0;
            int currentSecondReset = 0;

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CacheFirstReset, out currentFirstReset);
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CacheSecondReset, out currentSecondReset);

            // With no flag file, ret stays false: the first run only records the counters and
            // reports no reset.
            if (File.Exists(DB.PATH_DATA + RESET_FLAG))
            {
                using (StreamReader sr = new StreamReader(DB.PATH_DATA + RESET_FLAG))
                {
                    try
                    {
                        // A missing second line makes ReadLine return null and Parse throw; the
                        // catch logs it, ret stays false and the file is rewritten below.
                        int cacheFirstReset = int.Parse(sr.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        int cacheSecondReset = int.Parse(sr.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);

                        FSLogger.ErrorC("cacheFR: %d1, count: %d2", cacheFirstReset, currentFirstReset);
                        FSLogger.ErrorC("cacheSR: %d1, count: %d2", cacheSecondReset, currentSecondReset);

                        if (cacheFirstReset == currentFirstReset && cacheSecondReset == currentSecondReset)
                        {
                            // Returning here skips SaveResetFlag because the stored values already
                            // match. Stored 3 and 5 against current 3 and 5 gives false, while
                            // current 4 and 5 gives true.
                            return false;
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception: %s1", e.Message);
                    }
                }
            }

            // Saving after the comparison lets the next call see these counters, so it does not
            // report the same reset again.
            SaveResetFlag(currentFirstReset, currentSecondReset);

            return ret;
        }

        internal bool IsSmartHubReset()
        {
            if (File.Exists(DB.PATH_DATA + SH_RESET_FLAG))
            {
                return true;
            }

            return false;
        }

        internal void DoReset(bool shReset = false)
        {
            FSLogger.InfoC("Delete cache files in %s1 because of starting OOBE.", DB.PATH_DATA);

            // Each DeleteAllFiles call also removes the two Smart Hub files, so later calls find
            // them already gone.
            DeleteAllFiles(DB.PATH_DATA, shReset);
            DeleteAllFiles(DB.PATH_SHARED_TRUSTED, shReset);

            bool isEdenForB2BTV = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support");
            if (isEdenForB2BTV)
            {
                string sharedData = "/home/owner/apps_rw/" + DB.PACKAGE_NAME + "/shared/data/";
                DeleteAllFiles(sharedData, shReset);
            }

            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.AppId, "");
            FSConfigAdapter.GetInstance().SetConfigStr("db/eden/category/list", "none");

            if (shReset)
            {
                // The flag file is created only after the deletions above, so this wipe cannot
                // remove it; a later ordinary DoReset can, because its name is not exempt.
                CreateSHResetFlag();
                Vconf.SetInt(SmartHubReset, 1);
                FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.LastBootSceneName, "reset");
                Tizen.Applications.Application.Current?.Exit();
            }
        }

        private void CreateSHResetFlag()
        {
            try
            {
                if (File.Exists(DB.PATH_DATA + SH_RESET_FLAG)) return;

                Stream file = File.Open(DB.PATH_DATA + SH_RESET_FLAG, FileMode.Create);

                using (BinaryWriter writer = new BinaryWriter(file))
                {
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        internal void DeleteSHResetFlag()
        {
            try
            {
                File.Delete(DB.PATH_DATA + SH_RESET_FLAG);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        private void SaveResetFlag(int fr, int sr)
        {
            FSLogger.DebugC("%s1%s2", DB.PATH_DATA, RESET_FLAG);

            // FileMode.Create truncates earlier contents, leaving exactly two lines: the first
            // counter, then the second.
            FileInfo file = new FileInfo(DB.PATH_DATA + RESET_FLAG);

            using (FileStream fs = file.Open(FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.WriteLine(fr.ToString());
                    sw.WriteLine(sr.ToString());
                }
            }
        }

        private void DeleteAllFiles(string path, bool shReset)
        {
            // During an OS upgrade nothing is deleted, including the Smart Hub files further down.
            if (Singleton<OSUpgradeUtil>.GetInstance().IsOSUpgrade())
            {
                return;
            }

            try
            {
                FSLogger.InfoC("DeleteAllFiles %s1 %s2", path, shReset ? "TRUE" : "FALSE");

                DirectoryInfo di = new DirectoryInfo(path);

                List<string> dbFiles = new List<string>() {"components.cache.1", "components.cache.2"};

                foreach (FileInfo fi in di.GetFiles())
                {
                    // The reset flag and the two components.cache files are kept in every folder
                    // and in both modes.
                    if (RESET_FLAG.Equals(fi.Name) || dbFiles.Contains(fi.Name))
                    {
                        continue;
                    }

                    // A file is deleted unless this is a Smart Hub reset and its name was
                    // registered; on a normal reset, registered names are deleted too.
                    if (!shReset || !noResetFiles.Contains(fi.Name))
                    {
                        fi.Delete();
                    }
                }

                foreach (DirectoryInfo dirInfo in di.GetDirectories())
                {
                    FSLogger.InfoC("Delete %s1", dirInfo.FullName);
                    // Subdirectories are removed recursively in both modes, because noResetFiles
                    // protects only top-level files.
                    dirInfo.Delete(true);
                }
                if (File.Exists(FN_SMARTHUB))
                {
                    File.Delete(FN_SMARTHUB);
                }
                if (File.Exists(FN_SMARTHUB2))
                {
                    File.Delete(FN_SMARTHUB2);
                }
            }
            catch (Exception e)
            {
                // The first failure stops the rest of this folder's deletion and is logged at info
                // level, not thrown.
                FSLogger.InfoC("Can't delete file or directory. %s1", e.Message);
            }
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.DebugC("%s1 : %d1", command, values.Count);

            if (command == SERVICE_CMD_NO_DELETE)
            {
                foreach (KeyValuePair<string, string> kvp in values)
                {
                    string value = kvp.Value;
                    // Only values are used and keys are ignored; a name already present is
                    // skipped, so the list holds no duplicates.
                    if (noResetFiles.Contains(value))
                    {
                        FSLogger.DebugC("[Skip] %s1 is already added in noResetFiles", value);
                    }
                    else
                    {
                        noResetFiles.Add(value);
                        FSLogger.DebugC("[Add] %s1 is added in noResetFiles", value);
                    }
                }
            }
        }
    }
}
