/*
 * Reads, looks up and deletes saved records through the shared SaveDataManager singleton, keyed by
 * each record's name. The constructor points the manager at its storage directory and then loads
 * the records once. Each lookup reloads from file through UpdateDataList, which replaces the
 * cached list field, so reads reflect the stored file. RemoveData and RemoveAllData ask the
 * manager to remove records and then write the file back. RemoveAllData works on the list cached
 * by the last reload and does not reload first.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.ScreenOnScreen.MMOSaveData;
using Tizen.TV.Service.CoBA.Common;

namespace CompMultiScreen.CompMultiScreen.Control
{
    public class MMODataControl : Singleton<MMODataControl>
    {
        private MMODataControl()
        {
            FSLogger.Error("Construct MMODataControl");
            // The storage directory has to be set before UpdateDataList runs, because that first
            // load reads from the directory given here.
            Singleton<SaveDataManager>.GetInstance().Initialize("/home/owner/apps_rw/com.quavilor.tv.multiscreen/shared/trusted/", false);
            UpdateDataList();
        }

        ~MMODataControl()
        {
            list = null;
        }

        /// <summary>
        /// Names come back in the order of the manager's list, and duplicates are kept. The list is
        /// reloaded first, so a record removed elsewhere no longer appears.
        /// </summary>
        public List<string> GetAllDataNames()
        {
            UpdateDataList();
            List<string> result = new List<string>();
            // Returns an empty list if the reload left list null.
            if (list == null)
            {
                return result;
            }
            FSLogger.Error($"GetAllDataNames Cnt:[{list.Count}]");
            foreach (MMOSaveData item in list)
            {
                result.Add(item.name);
            }
            return result;
        }

        /// <summary>
        /// Matching is exact and case-sensitive through string.Equals, and the first record with
        /// that name wins. The method returns null both when nothing matches and when no list could
        /// be loaded.
        /// </summary>
        public MMOSaveData GetDataByName(string name)
        {
            UpdateDataList();
            FSLogger.Error("GetDataByName : " + name);
            if (list == null)
            {
                FSLogger.Error("Can not find Data!!");
                return null;
            }
            foreach (MMOSaveData item in list)
            {
                if (item.name.Equals(name))
                {
                    return item;
                }
            }
            FSLogger.Error("Can not find Data!!");
            return null;
        }

        /// <summary>
        /// A name that matches no record counts as success, so removing something already absent
        /// returns true. The method returns false only when the manager throws while removing or
        /// saving. The lookup reloads first, so the object passed to RemoveData is one the manager
        /// currently holds.
        /// </summary>
        public bool RemoveData(string name)
        {
            FSLogger.Error("RemoveData name:[" + name + "]");

            MMOSaveData data = GetDataByName(name);
            if (data == null)
            {
                FSLogger.Error("data is null");
                return true;
            }

            try
            {
                Singleton<SaveDataManager>.GetInstance().RemoveData(data);
                Singleton<SaveDataManager>.GetInstance().SaveToFile();
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to remove data. Error:" + e.Message);
                return false;
            }
            return true;
        }

        public bool RemoveAllData()
        {
            // This uses the list cached by the last reload instead of reloading. A null cache
            // means nothing was loaded, and that is reported as success.
            if (list == null)
            {
                FSLogger.Error("list is null");
                return true;
            }
            try
            {
                FSLogger.Error($"RemoveAllData count:[{list.Count}]");
                // Enumerating a copy keeps removals through the manager from changing the
                // collection being iterated, which would throw if list is the manager's own list.
                List<MMOSaveData> tempList = new List<MMOSaveData>(list);
                foreach (MMOSaveData item in tempList)
                {
                    Singleton<SaveDataManager>.GetInstance().RemoveData(item);
                }
                Singleton<SaveDataManager>.GetInstance().SaveToFile();

                // Success is judged by reading the manager's list back after saving. It is true
                // only when that list is null or empty, and the result also refreshes the cache.
                list = Singleton<SaveDataManager>.GetInstance().GetSaveList();
                if (list == null || list.Count == 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to remove all datas. Error:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// The file is loaded into the manager before its list is read, and the returned list may
        /// be null.
        /// </summary>
        private List<MMOSaveData> GetSavedDataList()
        {
            FSLogger.Error("GetSavedDataList");
            Singleton<SaveDataManager>.GetInstance().LoadFromFile();
            return Singleton<SaveDataManager>.GetInstance().GetSaveList();
        }

        private void UpdateDataList()
        {
            FSLogger.Error($"UpdateDataList");
            list = GetSavedDataList();
            if (list != null)
            {
                foreach (MMOSaveData item in list)
                {
                    FSLogger.Error("MMOSaveData item : " + item.ToString());
                }
            }
        }

        /// <summary>
        /// This cache is replaced by each UpdateDataList and by RemoveAllData, and it is null
        /// whenever the manager supplied no list.
        /// </summary>
        private List<MMOSaveData> list;
    }
}
