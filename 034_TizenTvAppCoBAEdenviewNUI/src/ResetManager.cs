/*
 * Reads the initialization request flag once, when the singleton is built, and keeps it in isReset
 * for IsReset. The flag stays set only if a factory or service reset count is nonzero; otherwise
 * it is cleared at once and the FTE key is set back to 0. FinishReset clears the flag later, and
 * OnChange wipes the data directory whenever AIRCON_VALID changes to 0.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.IO;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class ResetManager : Singleton<ResetManager>, IConfigIntListener
    {
        int isReset = 0;
        ResetManager()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.REQUEST_INITIALIZE_CSFS, out isReset);
            if (isReset == 1)
            {
                int isFactoryReset;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FACTORY_RESET_COUNT, out isFactoryReset);
                int isSvcReset;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SERVICE_RESET_COUNT, out isSvcReset);
                FSLogger.InfoC("isReset = %s1, FactoryResetCount = %d1, ServiceResetCount = %d2", isFactoryReset, isSvcReset, (isReset == 1) ? "true" : "false");
                // With the request set but both counts at 0, the request is dropped in config and
                // in memory, so IsReset returns false.
                if (isFactoryReset == 0 && isSvcReset == 0)
                {
                    FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.REQUEST_INITIALIZE_CSFS, 0);
                    Tizen.TV.System.Vconf.SetInt(GUIDef.FTE_KEY, 0);
                    isReset = 0;
                }
            }
            FSLogger.InfoC("isReset = %s1", (isReset == 1) ? "true" : "false");
            // From here on, OnChange receives every change of AIRCON_VALID.
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.AIRCON_VALID, this);
        }
        /// <summary>
        /// Returns whether System UI is initialized.
        /// </summary>
        internal bool IsReset()
        {
            FSLogger.InfoC("isReset = %s1", (isReset == 1) ? "true" : "false");
            return isReset == 1;
        }

        /// <summary>
        /// Deletes all the files in the data directory.
        /// </summary>
        internal void DeleteAllFiles()
        {
            try
            {
                FSLogger.InfoC("DeleteAllFiles ");
                DirectoryInfo dMain = new DirectoryInfo(DB.PATH_DATA);
                // Top-level files are deleted first, then each subdirectory recursively;
                // DB.PATH_DATA itself is kept.
                foreach(var fileInfo in dMain.GetFiles())
                {
                    fileInfo.Delete();
                }
                foreach(var directory in dMain.GetDirectories())
                {
                    FSLogger.InfoC("Delete %s1", directory.FullName);
                    directory.Delete(true);
                }
            }
            catch (Exception e)
            {
                // Any failure ends the whole deletion at that point, so the entries not yet
                // reached stay on disk.
                FSLogger.InfoC("Can't delete file or directory. %s1", e.Message);
            }
        }

        /// <summary>
        /// Clears the initialization request.
        /// </summary>
        internal void FinishReset()
        {
            // Writes the config value and the cached field together so that IsReset agrees with
            // the stored request.
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.REQUEST_INITIALIZE_CSFS, 0);
            isReset = 0;
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            if(key == FSConfigAdapter.IntKey.AIRCON_VALID && changedValue == 0)
            {
                DeleteAllFiles();
                // Setting the key back to 1 arms it for the next drop to 0; the check above
                // ignores any nonzero value.
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.AIRCON_VALID, 1);
            }
        }
    }
}
