/*
 * Detects whether a factory or service reset has happened since the counters were last saved, and
 * clears cached files on request. IsReset compares two reset counters read from configuration with
 * the values stored in a .resetflag file in the data directory, then rewrites that file. DoReset
 * empties the data and shared trusted directories but keeps the flag file, two named component
 * cache files and any names added through the no_delete_on_smarthub_reset service command, which
 * OnCommand stores in noResetFiles. The constructor registers that command and the finalizer
 * unregisters it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Com.Quavilor.TV.Home.Art
{
    internal class ResetManager : Singleton<ResetManager>, IHandleService
    {
        private static readonly string RESET_FLAG = ".resetflag";
        private static readonly string SERVICE_CMD_NO_DELETE = "no_delete_on_smarthub_reset";
        /// <summary>
        /// Help text passed with the command registration, describing the key/value layout the
        /// command's values should have.
        /// </summary>
        private static readonly string SERVICE_CMD_DOXYGEN = "Key:[index], Value:[name of cache file]";

        /// <summary>
        /// Handle returned by RegisterCommand; it is kept only to hand back to UnregisterCommand in
        /// the finalizer.
        /// </summary>
        private object serviceCommand = null;

        /// <summary>
        /// Holds bare file names, not paths. They are matched against FileInfo.Name, so an entry
        /// protects a same-named top-level file in either cleared directory.
        /// </summary>
        private List<string> noResetFiles = new List<string>();

        private ResetManager()
        {
            serviceCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand(
                SERVICE_CMD_NO_DELETE, SERVICE_CMD_DOXYGEN, this);
        }

        ~ResetManager()
        {
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(serviceCommand);
        }

        /// <summary>
        /// Returns true only when the flag file exists, parses, and holds counters that differ from
        /// the current ones, e.g. stored 3 and 1 against config 4 and 1. A missing file or a parse
        /// failure gives false. Every case except a match rewrites the flag with the current
        /// counters, so the next call sees no reset.
        /// </summary>
        internal bool IsReset()
        {
            bool IsFactoryReset = false;
            int factoryReset = 0;
            int serviceReset = 0;

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey._FACTORY_RESET_COUNT, out factoryReset);
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey._SERVICE_RESET_COUNT, out serviceReset);

            if (File.Exists(DB.PATH_DATA + RESET_FLAG))
            {
                using (StreamReader resetReader = new StreamReader(DB.PATH_DATA + RESET_FLAG))
                {
                    try
                    {
                        // The first line is the factory count and the second the service count,
                        // the order SaveResetFlag writes them. A missing line gives null,
                        // int.Parse throws, and control lands in the catch.
                        int cacheFR = int.Parse(resetReader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                        int cacheSR = int.Parse(resetReader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);

                        FSLogger.ErrorC($"cacheFR: {cacheFR}, count: {factoryReset}");
                        FSLogger.ErrorC($"cacheSR: {cacheSR}, count: {serviceReset}");

                        //마지막 초기화 count와 일치하면 reset이 아님
                        if (cacheFR == factoryReset && cacheSR == serviceReset)
                        {
                            return IsFactoryReset;
                        }
                        IsFactoryReset = true;
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC($"Exception: {e.Message}");
                    }
                }
            }

            //초기화 정보를 저장 한다.
            SaveResetFlag(factoryReset, serviceReset);

            return IsFactoryReset;
        }

        private void SaveResetFlag(int factoryReset, int serviceReset)
        {
            FSLogger.DebugC($"{DB.PATH_DATA}{RESET_FLAG}");
            FileInfo resetFile = new FileInfo(DB.PATH_DATA + RESET_FLAG);

            // FileMode.Create truncates any old flag, so the file holds only the two current
            // counters.
            using (FileStream fs = resetFile.Open(FileMode.Create))
            using (StreamWriter writer = new StreamWriter(fs))
            {
                writer.WriteLine(factoryReset.ToString());
                writer.WriteLine(serviceReset.ToString());
            }
        }

        internal void DoReset(bool shReset = false)
        {
            // Each DeleteAllFiles call catches its own errors, so a failure while clearing the
            // data directory does not stop the shared trusted directory from being cleared.
            DeleteAllFiles(DB.PATH_DATA);
            DeleteAllFiles(DB.PATH_SHARED_TRUSTED);
        }

        private void DeleteAllFiles(string path)
        {
            try
            {
                FSLogger.InfoC("DeleteAllFiles");
                DirectoryInfo dirInfo = new DirectoryInfo(path);

                List<string> ImageHandlingCacheDic = new List<string>
                {
                    "components.cache.1",
                    "components.cache.2"
                };

                // The flag file is kept so that IsReset can still compare counters after a wipe.
                foreach (FileInfo file in dirInfo.GetFiles())
                {
                    //reset flag는 지우지 않는다.
                    if (RESET_FLAG.Equals(file.Name) || ImageHandlingCacheDic.Contains(file.Name))
                        continue;

                    if (noResetFiles.Contains(file.Name))
                        continue;

                    FSLogger.InfoC($"Delete {file.Name}");
                    file.Delete();
                }

                // Subdirectories are removed recursively without any name checks, so a protected
                // name inside a subfolder is deleted with it.
                foreach (DirectoryInfo subDir in dirInfo.GetDirectories())
                {
                    FSLogger.InfoC($"Delete {subDir.FullName}");
                    subDir.Delete(true);
                }
            }
            catch (Exception e)
            {
                // An exception ends the pass over this directory; files already deleted stay
                // deleted, and the rest are left in place.
                FSLogger.InfoC($"Can't delete file or directory. {e.Message}");
            }
        }

        /// <summary>
        /// Handles only the no-delete command. values must not be null, because its Count is logged
        /// first. Keys are ignored and each value is taken as a file name; a name sent twice is
        /// stored once.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback = null)
        {
            FSLogger.DebugC($"{command} : {values.Count}");
            if (command == SERVICE_CMD_NO_DELETE)
            {
                foreach (var v in values)
                {
                    string filename = v.Value;

                    if (noResetFiles.Contains(filename))
                    {
                        FSLogger.DebugC($"[Skip] {filename} is already added in noResetFiles");
                        continue;
                    }

                    noResetFiles.Add(filename);
                    FSLogger.DebugC($"[Add] {filename} is added in noResetFiles");
                }
            }
        }
    }

}
