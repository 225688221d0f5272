/*
 * File system helpers that log failures through MCLogger instead of throwing, so callers get a
 * false, zero or silent no-op result when an operation fails. DirExists has no try block and
 * relies on Directory.Exists returning false on error. DeletePath uses FileExists-style checks and
 * recursion to empty a tree before removing it.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Tizen.TV.Service.MyContents
{
    public static class MCFileHelper
    {
        public static bool FileExists(string path)
        {
            bool bResult = false;

            try
            {
                bResult = File.Exists(path);
            }
            catch (Exception e)
            {
                MCLogger.E(" FileExists exception: [" + e.Message + "]");
            }

            return bResult;
        }

        /// <summary>
        /// Returns the size in whole kilobytes by integer division: 2047 bytes gives 1 and 1023
        /// bytes gives 0. A missing file throws inside FileInfo.Length, is caught and gives 0.
        /// </summary>
        public static ulong GetFileLenth(string path)
        {
            long iResult = 0;
            FileInfo fileInfo;

            try
            {
                fileInfo = new FileInfo(path);
                iResult = fileInfo.Length;
            }
            catch (Exception e)
            {
                MCLogger.E(" GetFileLenth exception: [" + e.Message + "]");
            }
            fileInfo = null;
            return (ulong)(iResult / 1024);
        }

        public static bool DirExists(string path)
        {
			return Directory.Exists(path);
        }

        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent directories along the path.
        /// </summary>
        public static void CreateDirIfNotExists(string path)
        {
            try
            {
                if (!DirExists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception e)
            {
                MCLogger.E("CreateDirIfNotExists exception e: [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Checks existence first, so a missing path is a silent no-op rather than a logged error.
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (FileExists(path))
            {
                try
                {
                    File.Delete(path);
                }
                catch (Exception e)
                {
                    MCLogger.E("DeleteFile exception e: [" + e.Message + "]");
                }
            }
        }

        /// <summary>
        /// Deletes a directory tree bottom-up: files first, then each subdirectory through
        /// recursion, then the directory itself. Each phase has its own try block, so a failure is
        /// logged and the next phase still runs. Directory.Delete is non-recursive, so it fails,
        /// with a log entry, if anything was left behind.
        /// </summary>
        public static void DeletePath(string path)
        {
           MCLogger.E("DeletePath pathj: [" + path + "]");

            if (DirExists(path))
            {
                try
                {
                    foreach (string item in Directory.GetFiles(path))
                    {
                        File.Delete(item);
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E("DeletePath delete files  exception e: [" + e.Message + "]");
                }

                try
                {
                    foreach (string item in Directory.GetDirectories(path))
                    {
                        DeletePath(item);
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E("DeletePath delete directory exception e: [" + e.Message + "]");
                }

                try
                {
                    Directory.Delete(path);
                }
                catch (Exception e)
                {
                    MCLogger.E("DeletePath delete path exception e: [" + e.Message + "]");
                }
            }
        }
    }
}
