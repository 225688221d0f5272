/*
 * Line-based file helpers for the component caches. Each array entry is one text line, and reading
 * turns every line back into one entry. Read and write failures are logged and reported as false.
 * Permission errors on read, and any error on write, also delete the file, so a damaged or
 * inaccessible cache does not keep failing. CopyFile makes a copy of a file, overwriting the
 * target, and creates the target's folder when needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Hotel.Common
{
    public class Util
    {
        /// <summary>
        /// Reads every line of the file into compList and returns true; an empty file gives an
        /// empty array. On any failure compList stays null and the result is false.
        /// </summary>
        public static bool ReadCacheFile(string filePath, out string[] compList)
        {
            bool ret = false;
            compList = null;
            List<string> list = new List<string>();
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader sr = new StreamReader(fs))
                    {
                        while (!sr.EndOfStream)
                        {
                            string strLine = sr.ReadLine();
                            // ReadLine drops the line ending, so an entry never keeps its newline.
                            list.Add(strLine);
                        }
                    }
                }
                compList = list.ToArray();
                ret = true;
            }
            catch (global::System.Security.SecurityException e)
            {
                FSLogger.Exception(e);
                // A file that can't be accessed is deleted so a later WriteCacheFile can create it
                // again; the delete's own failure is only logged.
                TryToDelete(filePath);
            }
            catch (UnauthorizedAccessException e)
            {
                FSLogger.Exception(e);
                TryToDelete(filePath);
            }
            catch (FileNotFoundException e)
            {
                // A missing file is an expected first-run case, so it is only logged at debug
                // level and there is nothing to delete.
                FSLogger.Debug("MESSAGE:" + e.Message);
                //do not delete file here
            }
            catch (Exception e)
            {
                // Other failures, such as a missing folder or an I/O error, are logged and the
                // file is left in place.
                FSLogger.Exception(e);
            }

            return ret;
        }
        /// <summary>
        /// Writes each entry followed by a line ending. FileMode.Create truncates an existing file
        /// or makes a new one, so the old content is replaced completely.
        /// </summary>
        public static bool WriteCacheFile(string strFilePath, string[] compList)
        {
            try
            {
                using (FileStream fs = new FileStream(strFilePath, FileMode.Create))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        foreach (string comp in compList)
                        {
                            sw.WriteLine(comp);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                FSLogger.Exception(e);
                // Any failure deletes the file, including a null compList, which throws only after
                // the file was created. No half-written cache is left behind.
                TryToDelete(strFilePath);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes a file without letting an exception escape. Errors are logged only.
        /// </summary>
        private static void TryToDelete(string filepath)
        {
            try
            {
                FSLogger.Debug("Try to Delete : [" + filepath + "]");
                FileInfo fi = new FileInfo(filepath);
                fi.Delete();
            }catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Copies a file to the target and overwrites an existing target. It returns false when the
        /// source is missing or the copy throws, and it never moves or deletes the source.
        /// </summary>
        public static bool CopyFile(string from, string to)
        {
            FSLogger.Info("copy from : " + from);
            //Check File exist
            if (!File.Exists(from))
            {
                FSLogger.Error("File Not Exist");
                return false;
            }
            try
            {
                FileInfo fromFile = new FileInfo(from);
                FileInfo toFile = new FileInfo(to);
                // Creates the target's folder first so the copy doesn't fail for a missing folder;
                // Create does nothing if the folder already exists.
                toFile.Directory?.Create();

                //It's Copy NOT Move
                fromFile.CopyTo(to, true);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }
    }
}
