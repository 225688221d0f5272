/*
 * Keeps a marker file under the shared trusted path in step with the vconf auto_start setting: the
 * setting at 0 (Off) creates the file, and any other value deletes it. The constructor builds the
 * file path. Initialize caches the current setting in homeStartEnabled and registers for change
 * notifications, and Terminate unregisters. Each notification re-reads the setting and creates or
 * deletes the file. Initialize does not touch the file itself. The public create and delete
 * methods can also be called directly; before Initialize the cached value is Off, so creation is
 * not blocked.
 */
using System;
using System.IO;
using Tizen.TV.System;
using Tizen.TV.Logger;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Controls.System
{
    class AppBootingHandler
    {
        public enum HomeStartOptions
        {
            Off, //multiview off
            On //multiview on
        };

        private const string MULTIVIEWBOOTFILE = "multiviewbootfile";
        /// <summary>
        /// Empty until the constructor fills it, so the file methods depend on construction having
        /// run.
        /// </summary>
        private string MULTIVIEW_BOOT_FILE_PATH = string.Empty;
        /// <summary>
        /// Cached copy of the setting, read by CreateMultiviewBootFile to decide whether creating
        /// is allowed.
        /// </summary>
        private HomeStartOptions homeStartEnabled = HomeStartOptions.Off;

        public AppBootingHandler()
        {
            FSLogger.Error("");
            SetBootFilePath();
        }

        public void Initialize()
        {
            FSLogger.Error("Initialize");
            homeStartEnabled = GetHomeStartEnabledValue();
            AddVconfCallback();
        }

        public void Terminate()
        {
            FSLogger.Error("Terminate");
            RemoveVconfCallback();
        }

        private void SetBootFilePath()
        {
            // No separator is inserted, so the result depends on the prefix already ending with
            // one.
            MULTIVIEW_BOOT_FILE_PATH = DB.PATH_SHARED_TRUSTED + MULTIVIEWBOOTFILE;
            FSLogger.Error("SetBootFilePath " + MULTIVIEW_BOOT_FILE_PATH);
        }

        private void AddVconfCallback()
        {
            try
            {
                // A nonzero return is only logged, and exceptions are caught, so a failed
                // registration does not stop Initialize.
                if (Vconf.NotifyKeyChanged("db/menu/smart_hub/ontvsetting/auto_start", OnHomeStartOptionChangedEvent, IntPtr.Zero) != 0)
                {
                    FSLogger.Error("vconf[db/menu/smart_hub/ontvsetting/auto_start] Notify error");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to add vconf callback. err : " + e.Message);
            }
        }

        private void RemoveVconfCallback()
        {
            try
            {
                // Passes the same method that was registered so the matching callback is removed.
                Vconf.IgnoreKeyChanged("db/menu/smart_hub/ontvsetting/auto_start", OnHomeStartOptionChangedEvent);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to remove vconf callback. err : " + e.Message);
            }
        }

        private HomeStartOptions GetHomeStartEnabledValue()
        {
            try
            {
                // The return value of GetInt is not checked; whatever lands in enableStatus is
                // used.
                Vconf.GetInt("db/menu/smart_hub/ontvsetting/auto_start", out int enableStatus);
                FSLogger.Error(string.Format("GetHomeStartEnabledValue : {0}", enableStatus));
                // Plain cast with no range check: 0 gives Off, 1 gives On, and other values give
                // an unnamed enum value.
                return (HomeStartOptions)enableStatus;
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get GetHomeStartEnabledValue Vconf : " + e.Message);
                // Falling back to Off means a failed read in the callback leads to the file being
                // created.
                return HomeStartOptions.Off;
            }
        }

        private void OnHomeStartOptionChangedEvent(IntPtr node, IntPtr userData)
        {
            FSLogger.Error("OnVolumeInfoChangedEvent");

            homeStartEnabled = GetHomeStartEnabledValue();
            // Only 0 creates the file; a read value of 2, for example, is not Off and deletes it.
            if (homeStartEnabled == HomeStartOptions.Off)
            {
                CreateMultiviewBootFile();
            }
            else
            {
                DeleteMultiviewBootFile();
            }

        }

        public void CreateMultiviewBootFile()
        {
            FSLogger.Error("CreateAppBootFile filepath:" + MULTIVIEW_BOOT_FILE_PATH);

            // Only the exact On value blocks creation.
            if (homeStartEnabled == HomeStartOptions.On)
            {
                FSLogger.Error("homeStart option is enabled.");
                return;
            }

            if (File.Exists(MULTIVIEW_BOOT_FILE_PATH))
            {
                FSLogger.Error("AppBootFile is already exist");
                return;
            }

            // The file is created empty; this handler only ever checks whether it exists.
            using (var fs = File.Create(MULTIVIEW_BOOT_FILE_PATH))
            {
                fs.Close();
            }
        }

        public void DeleteMultiviewBootFile()
        {
            FSLogger.Error("DeleteMultiviewBootFile");
            // A missing file is just logged, so repeated deletes do no harm.
            if (File.Exists(MULTIVIEW_BOOT_FILE_PATH) == false)
            {
                FSLogger.Error("MultiviewBootFile is not exist");
            }
            else
            {
                File.Delete(MULTIVIEW_BOOT_FILE_PATH);
            }
        }
    }
}
