/*
 * Performs clone backup and restore of the app's data against one fixed clone directory. Backup
 * and Restore both make the requested path end in "CSFS/" and refuse any path that then differs
 * from Constants.CLONE_DIRECTORY. Backup copies whole directory trees with the recursive
 * CopyDirectories. Restore copies back only a few named cache files, chosen by DB.PACKAGE_NAME,
 * and then writes a restore marker to the ODDR config key. The static bCloneMode flag is state
 * shared with the message-port handler, which sets it.
 */
using System;
using System.IO;

using Tizen.Tv.App.CoBA.Components.Hotel.Common;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.HomeSideBar.CloneService
{
    public class HotelCloneManager
    {
        /// <summary>
        /// CloneMessagePortHandler sets this to true when an allowed app sends a request; this
        /// class does not read it.
        /// </summary>
        public static bool bCloneMode;
        public static bool Backup(string strPath)
        {
            try
            {
                // For example, "/a/b/" becomes "/a/b/CSFS/", while "/a/b" becomes "/a/bCSFS/", so
                // callers must pass a trailing slash. A null path throws here, and the catch turns
                // that into false.
                if (strPath.EndsWith("CSFS/") == false)
                {
                    strPath = strPath + "CSFS/";
                }

                // This is an exact string comparison, so a path that differs only in case or in
                // its separators is rejected.
                if (!strPath.Equals(Constants.CLONE_DIRECTORY))
                {
                    FSLogger.Exception(new Exception("Backup path miss-match " + Constants.CLONE_DIRECTORY), nameof(Backup));
                    return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, nameof(Backup));
                return false;
            }

            // This runs outside the try block; BackupCSFSData handles its own exceptions and
            // returns false instead of throwing.
            bool result = BackupCSFSData(strPath);

            if (result == true)
            {
                FSLogger.Info("Backup Done");
                return true;
            }
            return false;
        }

        public static bool Restore(string strPath, string strRemoteAppId)
        {
            try
            {
                // This uses the same normalisation as Backup, so backup and restore accept exactly
                // the same single directory.
                if (strPath.EndsWith("CSFS/") == false)
                {
                    strPath = strPath + "CSFS/";
                }

                if (!strPath.Equals(Constants.CLONE_DIRECTORY))
                {
                    FSLogger.Exception(new Exception("Restore path miss-match " + Constants.CLONE_DIRECTORY), nameof(Restore));
                    return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, nameof(Restore));
                return false;
            }

            bool result = RestoreCSFSData(strPath);

            if (result == false)
            {
                FSLogger.Info("Restore false");
                return false;
            }
            else
            {
                // The ODDR value records how the restore was started. A restore from the wizard
                // always stores "B2BTVRestore_PNP" and overwrites any earlier value.
                if (strRemoteAppId.Equals("org.tizen.wizard"))
                {
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.ODDR, "B2BTVRestore_PNP");
                }
                else
                {
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ODDR, out string odrregion);
                    // For example, a stored value of "USBTOTV" becomes "B2BTVRestore_USBTOTV". A
                    // null, blank or other value is replaced by plain "B2BTVRestore".
                    if (!string.IsNullOrWhiteSpace(odrregion) && (odrregion.StartsWith("USBTOTV") || odrregion.StartsWith("LONGENTER")))
                    {
                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.ODDR, "B2BTVRestore" + "_" + odrregion);
                    }
                    else
                    {
                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.ODDR, "B2BTVRestore");
                    }
                }
                
                FSLogger.Error("Restore Done");
                return true;
            }
        }

        /// <summary>
        /// Copies every file of strSourcePath into strTargetPath, then recurses into each
        /// subdirectory. Paths are joined by plain concatenation, so both arguments must end with
        /// "/". A source that does not exist counts as success, with nothing copied. The first
        /// failed file or subdirectory aborts with false and leaves whatever was already copied in
        /// place.
        /// </summary>
        private static bool CopyDirectories(string strSourcePath, string strTargetPath)
        {
            try
            {
                DirectoryInfo source = new DirectoryInfo(strSourcePath);
                if (source.Exists == true)
                {
                    // Copy files to target path
                    foreach (global::System.IO.FileInfo file in source.GetFiles())
                    {
                        if (Util.CopyFile(file.FullName, strTargetPath + file.Name))
                        {
                            FSLogger.Debug("Copy completed: %s1", file.FullName);
                        }
                        else
                        {
                            FSLogger.Info("Copy failed: %s1", file.FullName);
                            return false;
                        }
                    }

                    //recursive directory copy
                    foreach (global::System.IO.DirectoryInfo subDirectory in source.GetDirectories())
                    {
                        String strSubSourcePath = subDirectory.FullName + "/";
                        // Each subdirectory name is appended to the target root, so the source
                        // tree's shape is mirrored under strTargetPath.
                        String strSubTargetPath = strTargetPath + subDirectory.Name + "/";
                        if (CopyDirectories(strSubSourcePath, strSubTargetPath))
                        {
                            FSLogger.Debug("Copy completed: %s1 to %s2", strSubSourcePath, strSubTargetPath);
                        }
                        else
                        {
                            FSLogger.Debug("Copy failed: %s1 to %s2", strSubSourcePath, strSubTargetPath);
                            return false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, nameof(CopyDirectories));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies the package data directory into strPath and, for the sidebar package, also its
        /// shared data directory, so both trees land under the same root. A missing source
        /// directory is only logged and does not fail the backup; a failed copy does.
        /// </summary>
        private static bool BackupCSFSData(string strPath)
        {
            try
            {
                DirectoryInfo source = new DirectoryInfo(DB.PATH_DATA);

                // csfs data backup
                if (source.Exists == true)
                {
                    // csfs
                    if (CopyDirectories(DB.PATH_DATA, strPath))
                        FSLogger.Debug("CSFS App data backup is done");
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

                // quick settings backup
                if ("com.quavilor.tv.home.sidebar".Equals(DB.PACKAGE_NAME))
                {
                    DirectoryInfo quicksettings = new DirectoryInfo("/home/owner/apps_rw/com.quavilor.tv.home.sidebar/shared/data/");
                    if (quicksettings.Exists == true)
                    {
                        if (CopyDirectories("/home/owner/apps_rw/com.quavilor.tv.home.sidebar/shared/data/", strPath))
                            FSLogger.Debug("Hotel quick settings App data backup is done");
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
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, nameof(BackupCSFSData));
                return false;
            }
            return true;
        }

        private static bool RestoreCSFSData(string strPath)
        {
            
            // The backed-up tree is not copied back as a whole; only the specific cache files
            // below are taken from it.
            DirectoryInfo restorePath = new DirectoryInfo(strPath);
            if (restorePath.Exists == false)
            {
                FSLogger.Error("There is no restoring directory");
                return false;
            }

            if ("com.quavilor.tv.home.sidebar".Equals(DB.PACKAGE_NAME) && File.Exists(strPath + ".hotelSettingLayerCache"))
            {
                // For the sidebar package, a cache missing from the backup is skipped, and a failed
                // copy of this cache fails the whole restore.
                bool result = Util.CopyFile(strPath + ".hotelSettingLayerCache", "/home/owner/apps_rw/com.quavilor.tv.home.sidebar/shared/data/.hotelSettingLayerCache");
                if (result == false)
                {
                    FSLogger.Error("HotelSettingCache copy Fail");
                    return false;
                }
            }

            // For the media package, both numbered copies of the app layer cache are removed and
            // then replaced by the two removed-apps lists from the backup.
            if ("com.quavilor.tv.home.media".Equals(DB.PACKAGE_NAME))
            {
                FSLogger.Info("Launcher AppList Clear");
                try
                {
                    if (File.Exists(DB.PATH_DATA + Constants.APP_LAYER_CACHE + ".1"))
                    {
                        File.Delete(DB.PATH_DATA + Constants.APP_LAYER_CACHE + ".1");
                    }
                    if (File.Exists(DB.PATH_DATA + Constants.APP_LAYER_CACHE + ".2"))
                    {
                        File.Delete(DB.PATH_DATA + Constants.APP_LAYER_CACHE + ".2");
                    }
                }
                catch (Exception e)
                {
                    // A failed delete is only logged, and the restore carries on to the copies
                    // below.
                    FSLogger.Exception(e, nameof(RestoreCSFSData));
                }

                // A failed copy of either list is only logged. The method still returns true, so
                // the requester is told "success".
                bool result = Util.CopyFile(strPath + ".listofremovedbyuser.1", DB.PATH_DATA + ".listofremovedbyuser.1");
                if (result == false)
                {
                    FSLogger.Error("LIST_OF_REMOVED_APPS_CACHE 1 copy Fail");
                }

                result = Util.CopyFile(strPath + ".listofremovedbyuser.2", DB.PATH_DATA + ".listofremovedbyuser.2");
                if (result == false)
                {
                    FSLogger.Error("LIST_OF_REMOVED_APPS_CACHE 2 copy Fail");
                }
            }

            return true;
        }
    }
}
