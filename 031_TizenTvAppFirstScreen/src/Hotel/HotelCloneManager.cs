/*
 * Copies the hotel home-screen data between the device data directories and a clone directory, for
 * backup and for restore. Backup and Restore first normalise the path to end in "CSFS/". They then
 * run two independent copy steps, one for the CSFS and quick-setting data and one for the home app
 * view data. They report success only if both steps succeed. Restore also records a launch event
 * in FSConfigAdapter that shows where the restore came from. The shared recursive helper,
 * CopyDirectories, builds target paths by string concatenation, so every target path passed to it
 * must end with "/".
 */
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.FirstScreen.Hotel.Common;

namespace Tizen.Tv.App.FirstScreen.Hotel
{
    /// <summary>
    /// @brief CSFS Clone Manager Class
    /// @details  methods for Clone
    /// </summary>
    public class HotelCloneManager
    {
        public static bool bCloneMode = false;

        /// <summary>
        /// @brief Backup method to backup data files
        /// @details  copy main data files from data directory to clone directory
        /// @return bool - true if success otherwise false
        /// </summary>
        public static bool Backup(string strPath)
        {
            bool bResult1;
            bool bResult2;
            try
            {
                // "CSFS/" is appended when missing, so "/opt/clone/" becomes "/opt/clone/CSFS/"
                // before it is compared with Constants.CLONE_DIRECTORY.
                if (!strPath.EndsWith("CSFS/"))
                {
                    strPath += "CSFS/";
                }
                if (strPath != Constants.CLONE_DIRECTORY)
                {
                    // A mismatch is only logged, and the backup continues with the normalised
                    // strPath.
                    FSLogger.Exception(
                        new Exception("Backup path miss-match " + Constants.CLONE_DIRECTORY));
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);

                return false;
            }

            // Both results are computed before they are checked, so the home view backup still
            // runs when the CSFS backup fails.
            bResult1 = BackupCSFSData(strPath);
            bResult2 = BackupHomeViewData(strPath);

            if (bResult1 && bResult2)
            {
                FSLogger.Info("Backup Done");
                return true;
            }

            return false;
        }

        /// <summary>
        /// @brief Restore method to restore data files
        /// @details copy main data files from clone directory to data directory
        /// @return bool - true if success otherwise false
        /// </summary>
        public static bool Restore(string strPath, string strRemoteAppId)
        {
            bool bResult1;
            bool bResult2;
            try
            {
                // The same normalisation as in Backup, so the restore reads from the directory
                // that Backup wrote.
                if (!strPath.EndsWith("CSFS/"))
                {
                    strPath += "CSFS/";
                }
                if (strPath != Constants.CLONE_DIRECTORY)
                {
                    FSLogger.Exception(
                        new Exception("Restore path miss-match " + Constants.CLONE_DIRECTORY));
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);

                return false;
            }

            // Both restores run unconditionally, and the method fails if either one fails. In that
            // case the launch event is left unchanged.
            bResult1 = RestoreCSFSData(strPath);
            bResult2 = RestoreHomeViewData(strPath);

            if (!(bResult1 && bResult2))
            {
                FSLogger.Info("Restore false " + bResult2);
                return false;
            }
	    // A restore started from "org.tizen.wizard" stores "B2BTVRestore_PNP" and ignores any
	    // earlier launch event.
	    if(strRemoteAppId.Equals("org.tizen.wizard"))
	    {
	        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.LAUNCH_EVENT, "B2BTVRestore_PNP");
	    }
	    else
	    {
		string strLocalLaunchEvent;
            	FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LAUNCH_EVENT, out strLocalLaunchEvent);
            	// An earlier event starting with USBTOTV or LONGENTER keeps its text behind the
            	// prefix, so "USBTOTV" becomes "B2BTVRestore_USBTOTV". Any other value, including
            	// empty or whitespace, is replaced by plain "B2BTVRestore".
            	if (!string.IsNullOrWhiteSpace(strLocalLaunchEvent) && (strLocalLaunchEvent.StartsWith("USBTOTV") || strLocalLaunchEvent.StartsWith("LONGENTER")))
            	{
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.LAUNCH_EVENT, "B2BTVRestore" + "_" + strLocalLaunchEvent);
            	}
            	else
            	{
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.LAUNCH_EVENT, "B2BTVRestore");
            	}
	    }
            FSLogger.Error("Restore Done");

            return true;
        }

        /// <summary>
        /// @brief  Recursive copy function for directory
        /// </summary>
        private static bool CopyDirectories(string strSourcePath, string strTargetPath)
        {
            try
            {
                DirectoryInfo sourceDir = new DirectoryInfo(strSourcePath);

                if (sourceDir.Exists)
                {
                    foreach (FileInfo fileInfo in sourceDir.GetFiles())
                    {
                        // The target file name is strTargetPath plus the bare file name, which is
                        // why the caller's target must end with "/".
                        if (Util.CopyFile(fileInfo.FullName, strTargetPath + fileInfo.Name))
                        {
                            FSLogger.Debug("Copy completed : " + fileInfo.FullName);
                        }
                        else
                        {
                            FSLogger.Info("Copy failed : " + fileInfo.FullName);
                            return false;
                        }
                    }

                    foreach (DirectoryInfo dirInfo in sourceDir.GetDirectories())
                    {
                        var subSourcePath = dirInfo.FullName + "/";
                        var subTargetPath = strTargetPath + dirInfo.Name + "/";

                        if (CopyDirectories(subSourcePath, subTargetPath))
                        {
                            FSLogger.Debug("Copy completed : " + subSourcePath + " to " + subTargetPath);
                        }
                        else
                        {
                            FSLogger.Info("Copy failed : " + subSourcePath + " to " + subTargetPath);
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);

                return false;
            }

            return true;
        }

        /// <summary>
        /// @brief HotelCloneManager - Backup
        /// @details Backup Home App View's data
        /// </summary>
        private static bool BackupHomeViewData(string strPath)
        {
            try
            {
                var backupDirectory = new DirectoryInfo(Constants.HOME_APP_DATA_DIRECTORY);

                if (backupDirectory.Exists)
                {
                    if (CopyDirectories(Constants.HOME_APP_DATA_DIRECTORY, strPath + "hotel/"))
                    {
                        FSLogger.Debug("Home App data backup is done");
                    }
                    else
                    {
                        FSLogger.Info("Home App data backup is fail");
                        return false;
                    }
                }
                else
                {
                    FSLogger.Info("There is no backup directory");
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);

                return false;
            }

            return true;
        }

        /// <summary>
        /// @brief HotelCloneManager - Restore
        /// @details Restore Home App View's data
        /// </summary>
        private static bool RestoreHomeViewData(string strPath)
        {
            try
            {
                var hotelHomeAppData = new DirectoryInfo(Constants.HOME_APP_DATA_DIRECTORY);

                if (!hotelHomeAppData.Exists)
                {
                    hotelHomeAppData.Create();
                    FSLogger.Debug("Home App restoring directory is created");
                }
                else
                {
                    // Deleting recursively and recreating ensures that files absent from the clone
                    // do not survive the restore.
                    hotelHomeAppData.Delete(true);
                    FSLogger.Debug("Home App restoring directory is delete before restore");
                    hotelHomeAppData.Create();
                    FSLogger.Debug("Home App restoring directory is recreated");
                }

                var restoringDirectory = new DirectoryInfo(strPath + "hotel/");

                // A clone without a "hotel/" directory leaves the home app directory empty but
                // still lets the method continue.
                if (restoringDirectory.Exists)
                {
                    if (CopyDirectories(strPath + "hotel/", Constants.HOME_APP_DATA_DIRECTORY))
                    {
                        FSLogger.Debug("Home App data restore is done");
                    }
                    else
                    {
                        FSLogger.Info("Home App data restore is failed");
                        return false;
                    }
                }
                else
                {
                    FSLogger.Info("There is no restoring directory");
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);

                return false;
            }

            // apply preview data
            if (false == HotelHomeAppManager.UpdatePreviewData(strPath + "hotel/"))
            {
                try
                {
                    FileInfo clonningFlag = new FileInfo(Constants.HOME_APP_DATA_DIRECTORY + Constants.HOME_APP_CLONING_FLAG_FILE);

                    // The stream is disposed immediately, so the file exists but has no content.
                    using (var stream = clonningFlag.Create())
                    {
                        FSLogger.Info("HotelHome cloning flag is created");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies both the CSFS data directory and the hotel quick-settings shared data into the
        /// same clone directory, with no subfolder for either. A source that does not exist is
        /// skipped with a log line and is not counted as a failure. A copy that fails returns false
        /// before the next source is tried.
        /// </summary>
        private static bool BackupCSFSData(string strPath)
        {
            try
            {
                var backupDirectory = new DirectoryInfo(DB.PATH_DATA);

                if (backupDirectory.Exists)
                {
                    if (CopyDirectories(DB.PATH_DATA, strPath))
                    {
                        FSLogger.Debug("CSFS App data backup is done");
                    }
                    else
                    {
                        FSLogger.Info("CSFS App data backup is fail");
                        return false;
                    }
                }
                else
                {
                    FSLogger.Info("There is no backup directory");
                }

                var settingPath = new DirectoryInfo(Constants.HOTEL_SETTING_SHARED_DATA_PATH);

                if (settingPath.Exists)
                {
                    if (CopyDirectories(Constants.HOTEL_SETTING_SHARED_DATA_PATH, strPath))
                    {
                        FSLogger.Debug("Hotel quick settings App data backup is done");
                    }
                    else
                    {
                        FSLogger.Info("Hotel quick settings data backup is fail");
                        return false;
                    }
                }
                else
                {
                    FSLogger.Info("There is no backup directory");
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike the backup, this restores only the quick-setting layer cache file from the clone
        /// directory and does not copy the rest of the CSFS data back. A missing clone directory or
        /// a failed copy returns false before the launcher cache is touched. No exception handler
        /// exists here, so an exception reaches the caller.
        /// </summary>
        private static bool RestoreCSFSData(string strPath)
        {
            DirectoryInfo restoringDirectory = new DirectoryInfo(strPath);

            if (!restoringDirectory.Exists)
            {
                FSLogger.Error("There is no restoring directory");
                return false;
            }
            else
            {
                bool bResult = Util.CopyFile(strPath + Constants.HOTEL_SETTING_LAYER_CACHE, Constants.HOTEL_CURRENT_QUICK_SETTING_DATA_PATH);

                if (!bResult)
                {
                    FSLogger.Error("HotelSettingCache copy Fail");
                    return false;
                }
                else
                {
                    // To force Launcher App List build forcedly
                    using (FSStreamWriter fsStreamWriter = new FSStreamWriter(Tizen.TV.Service.CoBA.Common.DB.PATH_DATA + Constants.APP_LAYER_CACHE))
                    {
                        FSLogger.Info("Launcher AppList Clear");
                    }
                }

                return bResult;
            }
        }
    }
}
