/*
 * Keeps the source list in memory and mirrors it to a JSON file. The constructor loads the file
 * once. Each assignment to SourceInfoList replaces the in-memory dictionary and starts a thread
 * that rewrites the file. A lock keeps saves from overlapping, but the order of the writes follows
 * lock acquisition rather than assignment order. The file is deleted when loading hits an access
 * error or when a write fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using System.Threading;
using System.Security;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    internal class SourceCache
    {
        private static readonly string SOURCE_DB_PATH = DB.PATH_DATA + ".sourceCache";
        /// <summary>
        /// The getter hands out the live dictionary, so changing it in place alters the cache
        /// without saving; only the setter persists.
        /// </summary>
        public Dictionary<string, SourceInfo> SourceInfoList
        {
            get
            {
                FSLogger.DebugC("SourceInfoList");
                return sourceInfoList;
            }
            set
            {
                sourceInfoList = value;
                // Saves the assigned dictionary rather than the field on a new thread, so the
                // caller is not blocked; a later assignment does not change what this thread
                // writes, but in-place changes to the same dictionary do.
                new Thread(() => Save(value)).Start();
            }
        }
        private Dictionary<string, SourceInfo> sourceInfoList = new Dictionary<string, SourceInfo>();
        /// <summary>
        /// Serializes Save threads so that two writes never truncate and write the file at the same
        /// time.
        /// </summary>
        private object cacheSaveLock = new object();
        public SourceCache()
        {
            Load();
        }

        private void Load()
        {
            FSLogger.DebugC("Load Begin");
            // On any failure below, the list stays as this empty dictionary.
            sourceInfoList.Clear();
            try
            {
                string json = null;
                FileInfo fileInfo = new FileInfo(SOURCE_DB_PATH);
                // FileMode.Open throws FileNotFoundException when no cache file exists yet; that
                // case is only logged at debug level.
                using (FileStream fileStream = fileInfo.Open(FileMode.Open))
                {
                    using (StreamReader reader = new StreamReader(fileStream))
                    {
                        json = reader.ReadToEnd();
                    }
                }
                if (json?.Length > 0)
                {
                    FSLogger.DebugC("Cache Data : %s1", s1: json);
                    var sioList = JsonConvert.DeserializeObject<Dictionary<string, SourceInfo>>(json);
                    // Deserializing the JSON text null yields null, and the empty dictionary is
                    // kept in that case.
                    if (sioList != null) {
                        sourceInfoList = sioList;
                    }
                }
            }
            catch (SecurityException se)
            {
                FSLogger.Exception(se);
                // Removes the file that could not be accessed; the list stays empty.
                TryToDelete(SOURCE_DB_PATH);
            }
            catch (UnauthorizedAccessException ue)
            {
                FSLogger.Exception(ue);
                TryToDelete(SOURCE_DB_PATH);
            }
            catch (FileNotFoundException fe)
            {
                FSLogger.DebugC("MESSAGE:%s1", s1: fe.Message);
            }
            catch (Exception e)
            {
                // Any other error, such as malformed JSON, is only logged and the file is kept.
                FSLogger.Error(e);
            }
            FSLogger.DebugC("Load End");
        }
        
        private void Save(Dictionary<string, SourceInfo> cacheData)
        {
            FSThread.SetName("SourceCache");
            // The timestamp tags the log lines, so overlapping saves can be told apart.
            long transactionID = FSLogger.CurrentUTCLong();
            using (CheckTime ct = new CheckTime($"SourceCache Save - [{transactionID}]"))
            {
                lock (cacheSaveLock)
                {
                    FSLogger.DebugC("Enter SourceCache Save - [%d1]", d1: transactionID);
                    try
                    {
                        FileInfo fileInfo = new FileInfo(SOURCE_DB_PATH);
                        // FileMode.Create truncates any existing file, so if the write fails
                        // midway the catch below deletes it.
                        using (FileStream fileStream = fileInfo.Open(FileMode.Create))
                        {
                            using (StreamWriter writer = new StreamWriter(fileStream))
                            {
                                string sourceInfo = JsonConvert.SerializeObject(cacheData);
                                writer.Write(sourceInfo);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                        TryToDelete(SOURCE_DB_PATH);
                    }
                }
            }
        }

        /// <summary>
        /// Best-effort delete: errors are logged and swallowed, so the catch blocks that call this
        /// never throw again.
        /// </summary>
        private void TryToDelete(string filepath)
        {
            try
            {
                FSLogger.DebugC("Try to Delete : [%s1]", s1: filepath);
                var fileToDelete = new FileInfo(filepath);
                fileToDelete.Delete();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

    }
}
