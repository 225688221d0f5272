/*
 * Keeps a persistent map from instance IDs to a removed-by-user flag, stored as JSON in a dot-file
 * under DB.PATH_DATA. The singleton loads the file once in its constructor. If the file is missing
 * or unreadable, or deserializes to null, it starts with an empty map. CheckRemovedByUser reads
 * the map, and UpdateCache writes to disk after every change.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public class RemovedByUserCache : Singleton<RemovedByUserCache>
    {
        private const string                      LIST_OF_REMOVED_BY_USER       = ".listofremovedbyuser";

        /// <summary>
        /// Assigned on every path through LoadRemovedListFile, including the catch, so it is
        /// non-null once construction finishes.
        /// </summary>
        private Dictionary<string, bool> removedList;

        RemovedByUserCache() {
            LoadRemovedListFile();
        }
        /// <summary>
        /// Unknown IDs count as not removed, so a false result does not tell an explicit false
        /// entry apart from a missing one.
        /// </summary>
        public bool CheckRemovedByUser(string instanceID) {
            if(removedList == null) {
                FSLogger.Info("removedList is null");
                return false;
            }
            else if(!removedList.ContainsKey(instanceID)) {
                FSLogger.Info("{0} is not contained ", instanceID);
                return false;
            }

            FSLogger.Info("{0} --> {1}", instanceID,removedList[instanceID] ? "T" : "F");
            return removedList[instanceID];
        }

        /// <summary>
        /// Inserts or overwrites the flag, then rewrites the file with the whole map. It returns
        /// true even when saving fails, because save errors are only logged.
        /// </summary>
        public bool UpdateCache(string instanceID, bool changedValue) {
            FSLogger.Debug("instanceID {0}, changedValue {1}",instanceID, changedValue ? "T" : "F");
            if(removedList.ContainsKey(instanceID)){
                removedList[instanceID] = changedValue;
            }
            else {
                removedList.Add(instanceID, changedValue);
            }
            SaveRemovedListFile();
            return true;
        }

        private void LoadRemovedListFile() {
            try {
                Dictionary<string, bool> jsonObj = null;
                using (FSStreamReader fr = new FSStreamReader(DB.PATH_DATA + LIST_OF_REMOVED_BY_USER))
                {
                    string rd = fr.ReadToEnd();
                    jsonObj = JsonConvert.DeserializeObject<Dictionary<string, bool>>(rd);
                }

                if(jsonObj != null) {
                    FSLogger.Debug("Load from file");
                    removedList = jsonObj;
                }
                else {
                    FSLogger.Error("Initialize removedList");
                    removedList = new Dictionary<string,bool>();
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't read {0} file: {1}", LIST_OF_REMOVED_BY_USER, e.Message);
                removedList = new Dictionary<string,bool>();
            }
        }

        /// <summary>
        /// The entire map is serialized as a single JSON line; write errors are logged, and the
        /// in-memory map keeps the new value.
        /// </summary>
        private void SaveRemovedListFile() {
            try
            {
                using (FSStreamWriter fs = new FSStreamWriter(DB.PATH_DATA + LIST_OF_REMOVED_BY_USER))
                {
                    fs.WriteLine(JsonConvert.SerializeObject(removedList));
                }
            } catch(Exception e) {
                FSLogger.Error("Can't write {0} file: {1}", LIST_OF_REMOVED_BY_USER, e.Message);
            }
        }
    }
}
