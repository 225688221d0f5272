/*
 * File and content-database helpers for hotel data: reading and writing line-based cache files,
 * copying files, creating directories and storing preview metadata. Each helper catches its
 * exceptions and logs them through FSLogger. Failure is reported as a false result, or not at all
 * for directory creation. A failed write, or a read refused for security or access reasons, also
 * makes the helper try to delete the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentService;
using static Tizen.Tv.App.FirstScreen.Hotel.Common.Constants;

namespace Tizen.Tv.App.FirstScreen.Hotel.Common
{
    public class Util
    {
        /// <summary>
        /// Returns true with one array entry per line; an empty file gives an empty array. On any
        /// failure compList stays null and the result is false.
        /// </summary>
        public static bool ReadCacheFile(string filePath, out string[] compList)
        {
            bool res = false;
            compList = null;
            List<string> list = new List<string>();
            try
            {
                FileInfo info = new FileInfo(filePath);
                // FileMode.Open throws FileNotFoundException when the file is absent; that case is
                // caught below.
                using (FileStream input = info.Open(FileMode.Open))
                {
                    using (var streamReader = new StreamReader(input))
                    {
                        while (!streamReader.EndOfStream)
                        {
                            string stringValue = streamReader.ReadLine();
                            list.Add(stringValue);
                        }
                    }
                }

                compList = list.ToArray();
                res = true;
            }
            catch (global::System.Security.SecurityException e)
            {
                FSLogger.Exception(e);
                // A security or access error deletes the file as well as logging it.
                TryToDelete(filePath);
            }
            catch (UnauthorizedAccessException e)
            {
                FSLogger.Exception(e);
                TryToDelete(filePath);
            }
            catch (FileNotFoundException ex)
            {
                // A missing file is logged only at debug level, and nothing is deleted.
                FSLogger.Debug("MESSAGE:" + ex.Message);

            }
            catch (Exception e)
            {
                // Any other error is logged, and the file is left in place.
                FSLogger.Exception(e);
            }

            return res;
        }

        /// <summary>
        /// FileMode.Create truncates an existing file or creates a new one, and each entry becomes
        /// one line. A null compList throws inside the try after the file is opened, so the file is
        /// deleted and false is returned.
        /// </summary>
        public static bool WriteCacheFile(string filePath, string[] compList)
        {
            try
            {
                FileInfo info = new FileInfo(filePath);

                using (FileStream input = info.Open(FileMode.Create))
                {
                    using (StreamWriter stream = new StreamWriter(input))
                    {
                        foreach (var child in compList)
                        {
                            string stringValue = child;
                            stream.WriteLine(stringValue);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                TryToDelete(filePath);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores s as preview metadata for the hotel home package and returns the database call's
        /// result, logging it either way.
        /// </summary>
        public static bool UpdatePreviewDB(string s)
        {
            if (ContentDBAPI.SetPreviewMetadata(s, HOTEL_HOME_APP_PACKAGENAME) == true)
            {
                FSLogger.Info("Set Preview DB result : true");
            }
            else
            {
                FSLogger.Error("Set Preview DB result : false");
                return false;
            }
            return true;
        }

        public static bool CopyFile(string from, string to)
        {
            FSLogger.Info("copy from : " + from);
            if (!File.Exists(from))
            {
                FSLogger.Error("File Not Exist");
                return false;
            }
            else
            {
                try
                {
                    FileInfo info = new FileInfo(from);
                    FileInfo tofile = new FileInfo(to);
                    // Creates the destination's directory chain; this does nothing if the
                    // directory already exists.
                    tofile.Directory.Create();
                    // The true argument overwrites any existing destination file.
                    info.CopyTo(to, true);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Deleting an absent file does nothing. Any other error is logged and swallowed, so the
        /// caller's own result stands.
        /// </summary>
        static private void TryToDelete(string filepath)
        {
            try
            {
                FSLogger.Debug("Try to Delete : [" + filepath + "]");
                FileInfo info = new FileInfo(filepath);
                info.Delete();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Errors are logged and swallowed, so callers get no signal that creation failed.
        /// </summary>
        public static void CreateDirectory(string path)
        {
            FSLogger.Info("CreateDirectory");
            try
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                if (!dir.Exists)
                {
                    dir.Create();
                    FSLogger.Info("Create path : " + path);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}
