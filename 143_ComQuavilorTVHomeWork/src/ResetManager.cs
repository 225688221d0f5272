// Written for home.work (143), which holds no ResetManager of its own: modelled on the game home's
// (140) ResetManager, with the work category and package in place of the game's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using System.Globalization;

namespace Com.Quavilor.TV.Home.Work
{
    /// <summary>
    /// Checks whether the TV's factory or service reset counter has changed since the last check,
    /// and empties the app's data and shared trusted folders. Other services can name files to keep
    /// through a registered command. Its private constructor is reached through Singleton's
    /// GetInstance.
    /// </summary>
    internal class ResetManager : Singleton<ResetManager>, IHandleService
    {
        private static readonly string RESET_FLAG = ".resetflag";

        static readonly string SERVICE_CMD_NO_DELETE = "no_delete_on_smarthub_reset";
        /// <summary>
        /// This is the help text registered with the command: each value names a file to keep, and
        /// its key is only an index.
        /// </summary>
        static readonly string SERVICE_CMD_DOXYGEN = "Key:[index], Value:[name of cache file]";
        object serviceCommand = null;
        // Files kept when the data is reset.
        // They are added in OnCommand using the no_delete_on_smarthub_reset command
        List<string> noResetFiles = new List<string>();

        private ResetManager()
        {
            // Registering here makes this instance the handler of the no-delete command. The
            // returned handle is kept so the finalizer can unregister it.
            serviceCommand = ServiceManager.GetInstance().RegisterCommand(SERVICE_CMD_NO_DELETE, SERVICE_CMD_DOXYGEN, this);
        }

        ~ResetManager()
        {
            ServiceManager.GetInstance().UnregisterCommand(serviceCommand);
        }

        internal bool IsReset()
        {
            bool ret = false;
            int factoryReset = 0;
            int serviceReset = 0;
            // These are the counters as they are now. They are compared with the pair saved in the
            // flag file.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FACTORY_RESET_COUNTER, out factoryReset);
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SERVICE_RESET_COUNTER, out serviceReset);

            // With no flag file, ret stays false, so a first run counts as no reset. The current
            // counters are then saved below.
            if (File.Exists(DB.PATH_DATA + RESET_FLAG) == true)
            {
                using (StreamReader sr = new StreamReader(DB.PATH_DATA + RESET_FLAG))
                {
                    try
                    {
                        // The file holds the factory counter on its first line and the service
                        // counter on its second, as SaveResetFlag writes them. A missing line
                        // gives null, and int.Parse throws, which is caught below.
                        int cacheFR = int.Parse(sr.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        int cacheSR = int.Parse(sr.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);

                        FSLogger.ErrorC("cacheFR: %d1, count: %d2", cacheFR, factoryReset);
                        FSLogger.ErrorC("cacheSR: %d1, count: %d2", cacheSR, serviceReset);

                        if (cacheFR == factoryReset && cacheSR == serviceReset)
                        {
                            // When both counters are unchanged the method returns early and leaves
                            // the file as it is.
                            return false;
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A flag file that cannot be parsed counts as no reset. It is rewritten
                        // with the current counters after the reader closes.
                        FSLogger.ErrorC("Exception: %s1", ex.Message);
                    }
                }
            }
            // This runs after the using block, so the reader has released the file before
            // FileMode.Create truncates it. Example: the file holds 2 and 0 and the counters are 3
            // and 0, so the call returns true and saves 3 and 0, and the next call returns false.
            SaveResetFlag(factoryReset, serviceReset);
            return ret;
        }

        private void SaveResetFlag(int factoryReset, int serviceReset)
        {
            FSLogger.DebugC("%s1%s2", DB.PATH_DATA, RESET_FLAG);
            FileInfo TheFile = new FileInfo(DB.PATH_DATA + RESET_FLAG);
            using (FileStream fs = TheFile.Open(FileMode.Create))
            using (StreamWriter writer = new StreamWriter(fs))
            {
                writer.WriteLine(factoryReset.ToString());
                writer.WriteLine(serviceReset.ToString());
            }
        }


        internal void DoReset(bool shReset = false)
        {
            DeleteAllFiles(DB.PATH_DATA);
            DeleteAllFiles(DB.PATH_SHARED_TRUSTED);
        }

        /// <summary>
        /// Delete all files and directories in the given path, except the kept files
        /// </summary>
        private void DeleteAllFiles(string path)
        {
            try
            {
                FSLogger.InfoC("DeleteAllFiles");
                DirectoryInfo di = new DirectoryInfo(path);
                // Kept files are matched by name only, so a kept name protects a file of that name
                // in both folders.
                var skipList = new List<string>() { "components.cache.1", "components.cache.2" };
                foreach (FileInfo file in di.GetFiles())
                {
                    if (RESET_FLAG.Equals(file.Name) || skipList.Contains(file.Name))
                    {
                        continue;
                    }
                    if (noResetFiles.Contains(file.Name))
                    {
                        continue;
                    }
                    FSLogger.InfoC("Delete %s1", file.Name);
                    file.Delete();
                }

                // Subfolders are removed with all their contents, and kept names do not apply
                // inside them.
                foreach (DirectoryInfo file in di.GetDirectories())
                {
                    FSLogger.InfoC("Delete %s1", file.FullName);
                    file.Delete(true);
                }
            }
            catch (Exception e)
            {
                // One failure stops the whole pass, leaving the remaining files and folders in
                // place.
                FSLogger.InfoC("Can't delete file or directory. %s1", e.Message);
            }
        }

        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.DebugC("%s1 : %d1", command, values.Count);
            if (command == SERVICE_CMD_NO_DELETE)
            {
                foreach (var value in values)
                {
                    // The value, not the key, is the file name. A name that is already listed is
                    // skipped.
                    var name = value.Value;
                    if (noResetFiles.Contains(name))
                    {
                        FSLogger.DebugC("[Skip] %s1 is already added in noResetFiles", name);
                        continue;
                    }
                    noResetFiles.Add(name);
                    FSLogger.DebugC("[Add] %s1 is added in noResetFiles", name);
                }
            }
        }
    }
}
