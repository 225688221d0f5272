/*
 * Keeps a list of saved multi-screen entries as indented JSON in a file under the directory given
 * to Initialize, plus two single-entry JSON files for a "recent" entry and a "last composition"
 * entry. Initialize builds the three paths, loads the list, checks it against factory and service
 * reset counters read from vconf, builds a name-keyed dictionary that mirrors the list, and starts
 * watchers that raise events when the save or recent file changes. Add, remove and update calls
 * change only memory until SaveToFile writes the list. fileLock guards reads and writes of the
 * main save file; mapLock guards the dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.TV.ScreenOnScreen.MMOSaveData
{
    public class SaveDataManager : Singleton<SaveDataManager>
    {
        /// <summary>
        /// These names are appended directly to the directory passed to Initialize, so that path
        /// must already end with a separator. The first two are also the watcher filters.
        /// </summary>
        const string SAVEFILE     = "mmosavefile";
        const string RECENTFILE = "recentfile";
        const string LASTCOMPOSITIONFILE = "lastcompositionfile";
        /// <summary>
        /// Used only when the executing assembly reports no version.
        /// </summary>
        const string DEFAULT_SAVE_VERSION = "0.0.1.0";
        const string SCREEN_MIRRORING_APPID = "org.tizen.ScreenMirroring-app-tv";
        const string SCREEN_AIRPLAY_BLACK_APPID = "com.quavilor.tv.airplay-app";
        const string SCREEN_AIRPLAY_APPID = "NRi6kdBYJ0.AirPlayWebApp";

        /// <summary>
        /// RecoverSavefile checks each entry's app ids against this list to choose the
        /// _HasMobileApp variant of a style.
        /// </summary>
        private static readonly List<string> MobileAppList =
            new List<string>{SCREEN_MIRRORING_APPID, SCREEN_AIRPLAY_BLACK_APPID, SCREEN_AIRPLAY_APPID};

        /// <summary>
        /// Filled from the assembly version in Initialize. It is stamped into every newly made list
        /// and into old lists during recovery.
        /// </summary>
        string saveVersion = string.Empty;
        /// <summary>
        /// Starts with both counters at 0 so members can be used before loading. Load and reset
        /// replace it, and Terminate sets it to null.
        /// </summary>
        private MMOSaveList savelist = new MMOSaveList(0, 0);
        private bool initDone = false;
        /// <summary>
        /// Maps an entry name to the same object held in savelist.list. RemoveData depends on that
        /// to find the list element to remove. Names must be unique, because MakeMap uses
        /// Dictionary.Add.
        /// </summary>
        private Dictionary<string, MMOSaveData> map = new Dictionary<string, MMOSaveData>();

        private string SAVE_FILE_PATH = string.Empty;
        private string RECENT_FILE_PATH = string.Empty;
        private string LAST_COMPOSITION_FILE_PATH = string.Empty;

        /// <summary>
        /// The reset counters read here are compared with the counters stored in the save file. Any
        /// difference makes InternalLoad discard the saved data.
        /// </summary>
        public static readonly string VCONF_KEY_FACTORY_RESET_COUNT = "db/factory/factory_reset_count";
        public static readonly string VCONF_KEY_SERVICE_RESET_COUNT = "db/factory/service_reset_count";

        /// <summary>
        /// Only the main save file is read and written under fileLock. The recent and
        /// last-composition files are accessed without it.
        /// </summary>
        protected readonly object fileLock = new object();
        protected readonly object mapLock = new object();

        public delegate void DelegateOnFileChanged(FileSystemEventArgs e);
        public event DelegateOnFileChanged OnFileChanged;
        public event DelegateOnFileChanged OnRecentFileChanged;

        /// <summary>
        /// Created in Initialize and detached in Terminate. Their handlers forward to the public
        /// events below.
        /// </summary>
        FileSystemWatcher watcher;
        FileSystemWatcher recentFileWatcher ;

        /// <summary>
        /// FileSystemWatcher raises this on a thread-pool thread, so subscribers to OnFileChanged
        /// run off the caller's thread.
        /// </summary>
        private void OnChanged(object sender, FileSystemEventArgs e)
        {
            FSLogger.Error($"OnChanged {SAVE_FILE_PATH} event:{e.ChangeType}");
            OnFileChanged(e);
        }

        /// <summary>
        /// Same forwarding as OnChanged, for the recent file watcher.
        /// </summary>
        private void OnRecentChanged(object sender, FileSystemEventArgs e)
        {
            FSLogger.Error($"OnChanged {RECENT_FILE_PATH} event:{e.ChangeType}");
            OnRecentFileChanged(e);
        }

        // --------------------------------------------------------
        // private functions.
        // --------------------------------------------------------
        private void InternalLoad(bool makefile)
        {
            // The counters are read once so that the comparison and any reset use the same values.
            // Example: the file stores factory 1 but the device reports 2, so the recent and
            // last-composition files are deleted. With makefile true a fresh empty list is written
            // to disk. With makefile false the save file is deleted and an empty list is kept only
            // in memory.
            int factoryValue, serviceValue;
            CheckResetCount(out factoryValue, out serviceValue);
            FSLogger.Error("LoadData START");
            FSLogger.Error(SAVE_FILE_PATH??"");

            try
            {
                string savedata = "";
                lock (fileLock)
                {
                    savedata = File.ReadAllText(SAVE_FILE_PATH);
                }

                FSLogger.Error(savedata??"");
                // A null result, for example from a file containing only null, goes into the reset
                // branch below.
                savelist = JsonConvert.DeserializeObject<MMOSaveList>(savedata);

                FSLogger.Error($"factoryCnt:{factoryValue}, serviceCnt:{serviceValue}, savefactoryCnt:{savelist?.factory_version}, saveserviceCnt:{savelist?.service_version}");
                FSLogger.Error("SaveData Version : " + savelist?.version);
                if (savelist == null ||
                    factoryValue != savelist.factory_version ||
                    serviceValue != savelist.service_version)
                {
                    // File.Delete does not throw when the file is absent, so a missing recent or
                    // last-composition file is not an error here.
                    File.Delete(RECENT_FILE_PATH);
                    File.Delete(LAST_COMPOSITION_FILE_PATH);
                    // reset file
                    if (makefile) ResetSaveFile(factoryValue, serviceValue);
                    else
                    {
                        FSLogger.Error("Delete userdata");
                        File.Delete(SAVE_FILE_PATH);
                        // This path returns early, so the version recovery below is skipped and
                        // nothing is written.
                        savelist = MakeSaveList(factoryValue, serviceValue);
                        return;
                    }
                }
                // An empty version marks a file written before versioning. Recovery reassigns the
                // styles, then the list is rewritten with the current version. Lists made by
                // MakeSaveList already carry saveVersion, so they skip this step.
                if (savelist!= null && string.IsNullOrEmpty(savelist.version))
                {
                    FSLogger.Error("SaveData is old version recovery start");
                    savelist.version = saveVersion;
                    RecoverSavefile();
                    SaveToFile();
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Maybe mmosavelist file can be broken. error = " + e.Message);
                if (makefile) ResetSaveFile(factoryValue, serviceValue);
                else if (savelist == null) savelist = MakeSaveList(factoryValue, serviceValue);
            }
            FSLogger.Error("LoadData END");
        }

        /// <summary>
        /// Entries with style NONE are left as they are. Each other entry gets a style chosen from
        /// its app count and from whether any of its apps is in MobileAppList. Example: three apps,
        /// one of them listed, gives ThreeScreen_HasMobileApp. Five apps always gives
        /// FiveScreen_None_None_None. Any other count keeps the old style.
        /// </summary>
        private void RecoverSavefile()
        {
            foreach(MMOSaveData savedata in savelist.list)
            {
                if(savedata.style == MMOStyle.NONE)
                {
                    FSLogger.Error("SaveData["+savedata.name+"] is mledSaveTile");
                }
                else
                {
                    FSLogger.Error($"SaveData[{savedata.name}] old MMOStyle is [{(int)savedata.style}]{savedata.style}");
                    bool HasMobile = false;
                    // A single listed app anywhere in the entry is enough to mark it as having a
                    // mobile app.
                    savedata.applist.ForEach(app => { if (MobileAppList.Contains(app.appid)) HasMobile = true; });
                    if (savedata.applist.Count == 2)
                    {
                        if (HasMobile)      savedata.style = MMOStyle.TwoScreen_HasMobileApp;
                        else                savedata.style = MMOStyle.TwoScreen;
                    }
                    else if (savedata.applist.Count == 3)
                    {
                        if (HasMobile)      savedata.style = MMOStyle.ThreeScreen_HasMobileApp;
                        else                savedata.style = MMOStyle.ThreeScreen;
                    }
                    else if (savedata.applist.Count == 4)
                    {
                        if (HasMobile)      savedata.style = MMOStyle.FourScreen_1D3_HasMobileApp;
                        else                savedata.style = MMOStyle.FourScreen_1D3;
                    }
                    else if (savedata.applist.Count == 5)
                    {
                        savedata.style = MMOStyle.FiveScreen_None_None_None;
                    }
                    FSLogger.Error($"SaveData[{savedata.name}] new MMOStyle is [{(int)savedata.style}]{savedata.style}");
                }
            }
        }

        /// <summary>
        /// This variant reads the reset counters itself. Initialize uses it when duplicate names
        /// are found after loading. If the delete throws, the old list stays in memory and is not
        /// rewritten.
        /// </summary>
        private void ResetSaveFile()
        {
            FSLogger.Error("Reset userdata");
            try
            {
                int factoryValue, serviceValue;
                CheckResetCount(out factoryValue, out serviceValue);
                File.Delete(SAVE_FILE_PATH);
                savelist = MakeSaveList(factoryValue, serviceValue);
                SaveToFile();
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to reset SaveFile. Error:[" + e.Message + "]");
            }
        }

        /// <summary>
        /// Called from InternalLoad with the counters it has already read, so the new list stores
        /// exactly the values it compared against.
        /// </summary>
        private void ResetSaveFile(int factoryValue, int serviceValue)
        {
            FSLogger.Error("Reset userdata");
            try
            {
                File.Delete(SAVE_FILE_PATH);

                savelist = MakeSaveList(factoryValue, serviceValue);
                SaveToFile();
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to reset SaveFile. Error:[" + e.Message + "]");
            }
        }

        /// <summary>
        /// Both outputs are 0 if vconf throws. A failed read then compares 0 with the stored
        /// counters, which resets any file that stored nonzero counts.
        /// </summary>
        private void CheckResetCount(out int factoryValue, out int serviceValue)
        {
            factoryValue = 0;
            serviceValue = 0;
            try
            {
                Vconf.GetInt(VCONF_KEY_FACTORY_RESET_COUNT, out factoryValue);
                Vconf.GetInt(VCONF_KEY_SERVICE_RESET_COUNT, out serviceValue);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to get vconf " + e.Message);

                factoryValue = 0;
                serviceValue = 0;
            }
            FSLogger.Error($"factoryCount:{factoryValue} serviceCount:{serviceValue}");
        }

        /// <summary>
        /// Produces a list with no entries that carries the given counters and the current version.
        /// </summary>
        private MMOSaveList MakeSaveList(int factoryValue, int serviceValue)
        {
            var saveList = new MMOSaveList(factoryValue, serviceValue);
            saveList.version = saveVersion;
            return (saveList);
        }

        /// <summary>
        /// Returns false at the first repeated name. Example: entries A, B, A return false at the
        /// third entry. MakeMap needs this check because Dictionary.Add throws on a duplicate key.
        /// </summary>
        private bool IsDataValid()
        {
            List<string> nameList = new List<string>();
            foreach (MMOSaveData e in savelist.list)
            {
                if (nameList.Contains(e.name))
                {
                    FSLogger.Error("SaveData [" + e.name + "] is not in map table");
                    return false;
                }
                nameList.Add(e.name);
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the dictionary from the current list. RemoveData calls it when the dictionary
        /// has drifted out of step with the list.
        /// </summary>
        private void MakeMap()
        {
            FSLogger.Error("MakeMap");
            lock (mapLock)
            {
                map.Clear();
                foreach (MMOSaveData e in savelist.list) map.Add(e.name, e);
            }
        }

        /// <summary>
        /// Logs every key and value pair for diagnostics. It does not change any state.
        /// </summary>
        private void DumpMap()
        {
            FSLogger.Error("DumpMap");
            lock (mapLock)
            {
                foreach (KeyValuePair<string, MMOSaveData> e in map) FSLogger.Error("Key:" + e.Key + " Value:" + e.Value?.ToString());
            }
        }

        /// <summary>
        /// Watches the directory for a file whose name equals SAVEFILE, and only for last-write
        /// changes. An invalid or missing directory makes Path throw, which is logged, and the
        /// watcher then raises no events.
        /// </summary>
        private void AddFileWatcher(string filepath)
        {
            try
            {
                watcher = new FileSystemWatcher();

                watcher.Path = filepath;
                watcher.Filter = SAVEFILE;
                watcher.NotifyFilter = NotifyFilters.LastWrite;
                watcher.Created += new FileSystemEventHandler(OnChanged);
                watcher.Deleted += new FileSystemEventHandler(OnChanged);
                watcher.Changed += new FileSystemEventHandler(OnChanged);

                watcher.EnableRaisingEvents = true;
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to add FileWatcher. Error:[" + e.Message + "]");
            }
        }

        /// <summary>
        /// Turns off events before detaching the handlers, so no callback arrives while the watcher
        /// is being released.
        /// </summary>
        private void RemoveFileWatcher()
        {
            try
            {
                watcher.EnableRaisingEvents = false;
                watcher.Changed -= new FileSystemEventHandler(OnChanged);
                watcher.Deleted -= new FileSystemEventHandler(OnChanged);
                watcher.Created -= new FileSystemEventHandler(OnChanged);
                watcher = null;
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to remove FileWatcher. Error:[" + e.Message + "]");
            }
        }

        /// <summary>
        /// Same setup as AddFileWatcher, but for RECENTFILE, and it raises OnRecentFileChanged.
        /// </summary>
        private void AddRecentFileWatcher(string filepath)
        {
            try
            {
                recentFileWatcher = new FileSystemWatcher();
                recentFileWatcher.Path = filepath;
                recentFileWatcher.Filter = RECENTFILE;
                recentFileWatcher.NotifyFilter = NotifyFilters.LastWrite;
                recentFileWatcher.Created += new FileSystemEventHandler(OnRecentChanged);
                recentFileWatcher.Deleted += new FileSystemEventHandler(OnRecentChanged);
                recentFileWatcher.Changed += new FileSystemEventHandler(OnRecentChanged);

                recentFileWatcher.EnableRaisingEvents = true;
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to AddRecentFileWatcher. Error:[" + e.Message + "]");
            }
        }

        /// <summary>
        /// Mirrors RemoveFileWatcher for the recent file watcher.
        /// </summary>
        private void RemoveRecentFileWatcher()
        {
            try
            {
                recentFileWatcher.EnableRaisingEvents = false;
                recentFileWatcher.Changed -= new FileSystemEventHandler(OnRecentChanged);
                recentFileWatcher.Deleted -= new FileSystemEventHandler(OnRecentChanged);
                recentFileWatcher.Created -= new FileSystemEventHandler(OnRecentChanged);
                recentFileWatcher = null;
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to RemoveRecentFileWatcher. Error:[" + e.Message + "]");
            }
        }

        /// <summary>
        /// Version.ToString gives the dotted form with as many parts as are set, for example
        /// 1.2.3.4.
        /// </summary>
        private string GetSaveVersion()
        {
            var version = Assembly.GetExecutingAssembly()?.GetName()?.Version;
            if (version != null)
            {
                return version.ToString();
            }
            else
            {
                return DEFAULT_SAVE_VERSION;
            }
        }
        // --------------------------------------------------------
        // public functions.
        // --------------------------------------------------------
        public void SaveRecentData(MMOSaveData recentData)
        {
            // Overwrites the recent file with the whole entry as indented JSON. Failures are only
            // logged, so the caller cannot tell that the write failed.
            FSLogger.Error("SaveRecentData START");
            try
            {
                var saveString = JsonConvert.SerializeObject(recentData, Formatting.Indented);
                FSLogger.Error(saveString ?? "");
                File.WriteAllText(RECENT_FILE_PATH, saveString);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message ?? "");
            }
            FSLogger.Error("SaveRecentData END");
        }
        public bool GetRecent(out MMOSaveData recentData)
        {
            // Returns true whenever the file exists, even if deserialization yields null. Read and
            // parse exceptions are not caught here and reach the caller.
            FSLogger.Error("GetRecent filepath:" + RECENT_FILE_PATH);
            recentData = null;
            if (File.Exists(RECENT_FILE_PATH))
            {
                var readString = File.ReadAllText(RECENT_FILE_PATH);
                recentData = JsonConvert.DeserializeObject<MMOSaveData>(readString);
                return true;
            }
            else
            {
                FSLogger.Error("RecentFile is not exist. filepath:" + RECENT_FILE_PATH);
                return false;
            }
        }

        public void SaveLastCompositionData(MMOSaveData lastCompositionData)
        {
            // Same pattern as SaveRecentData, writing to the last-composition file.
            FSLogger.Error("SaveLastCompositionData START");
            try
            {
                var saveString = JsonConvert.SerializeObject(lastCompositionData, Formatting.Indented);
                FSLogger.Error(saveString ?? "");
                File.WriteAllText(LAST_COMPOSITION_FILE_PATH, saveString);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message ?? "");
            }
            FSLogger.Error("SaveLastCompositionData END");
        }

        public bool GetLastCompositionData(out MMOSaveData lastCompositionData)
        {
            // Same contract as GetRecent: the file's existence decides the return value, and
            // exceptions propagate.
            FSLogger.Error("GetLastCompositionData filepath:" + LAST_COMPOSITION_FILE_PATH);
            lastCompositionData = null;
            if (File.Exists(LAST_COMPOSITION_FILE_PATH))
            {
                var readString = File.ReadAllText(LAST_COMPOSITION_FILE_PATH);
                lastCompositionData = JsonConvert.DeserializeObject<MMOSaveData>(readString);
                return true;
            }
            else
            {
                FSLogger.Error("LastCompositionFile is not exist. filepath:" + LAST_COMPOSITION_FILE_PATH);
                return false;
            }
        }

        public bool Initialize(string filepath, bool makefile)
        {
            // The order matters. The version is read first because loading and recovery stamp it
            // into lists. The paths are built before loading reads them. Validation runs before
            // MakeMap, so duplicate names never reach Dictionary.Add. This method returns true in
            // every case.
            FSLogger.Error($"Initialize filepath:{filepath}, makefile:{makefile}");

            saveVersion = GetSaveVersion();
            SAVE_FILE_PATH = filepath + SAVEFILE;
            RECENT_FILE_PATH = filepath + RECENTFILE;
            LAST_COMPOSITION_FILE_PATH = filepath + LASTCOMPOSITIONFILE;

            InternalLoad(makefile);
            // Duplicate names found here discard the whole saved list and write an empty one.
            if (!IsDataValid())
            {
                ResetSaveFile();
            }
            MakeMap();
            DumpMap();

            // Both watchers get the same directory. A path that is not a directory only logs an
            // error.
            AddFileWatcher(filepath);
            AddRecentFileWatcher(filepath);

            initDone = true;
            return true;
        }

        /// <summary>
        /// After this, members that use savelist without checking initDone would dereference null
        /// until Initialize runs again.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Error("Terminate");
            RemoveFileWatcher();
            RemoveRecentFileWatcher();
            savelist = null;
            initDone = false;
        }

        public bool IsAutoSaveEnabled()
        {
            // Returns the stored autosave flag.
            return savelist.autosave_enabled ? savelist.autosave_enabled : false;
        }

        public void SetAutoSaveValue(bool enable)
        {
            // Changes memory only. SaveToFile must run for the flag to persist.
            savelist.autosave_enabled = enable;
        }

        /// <summary>
        /// Rejects a null entry, an entry whose name is already present, and any call made before
        /// Initialize. On success the entry is appended to both the list and the dictionary, and
        /// nothing is written to disk.
        /// </summary>
        public bool AddData(MMOSaveData data)
        {
            FSLogger.Error("AddData "+data?.name);
            if (!initDone)
            {
                FSLogger.Error("not initialized");
                return false;
            }

            if (data == null)
            {
                FSLogger.Error("Invalid data");
                return false;
            }

            lock (mapLock)
            {
                if (map.ContainsKey(data.name))
                {
                    FSLogger.Error("already saved : " + data.name);
                    return false;
                }
            }
            savelist.list.Add(data);
            lock (mapLock)
            {
                map.Add(data.name, data);
            }
            return true;
        }

        /// <summary>
        /// Looks up the stored object by name and removes that object from the list. The caller's
        /// instance only supplies the name. If the list and the dictionary disagree, the dictionary
        /// is rebuilt from the list.
        /// </summary>
        public void RemoveData(MMOSaveData data)
        {
            FSLogger.Error("RemoveData "+data?.name);
            if (!initDone)
            {
                FSLogger.Error("not initialized");
                return;
            }

            if (data == null)
            {
                FSLogger.Error("Invalid data");
                return;
            }

            lock (mapLock)
            {
                if (!map.ContainsKey(data.name))
                {
                    FSLogger.Error("not contained : " + data.name);
                    return;
                }
                if (!savelist.list.Remove(map[data.name]))
                {
                    FSLogger.Error("Remove in saveList fail : item was not found");
                    return;
                }
            }

            bool mapRemoveRet = false;
            lock (mapLock)
            {
                mapRemoveRet = map.Remove(data.name);
            }

            if (!mapRemoveRet)
            {
                FSLogger.Error("Remove in mapping table fail : key is not found");
                MakeMap();
            }
        }

        /// <summary>
        /// The name cannot change, so the dictionary key stays valid. Both the list slot and the
        /// dictionary value are replaced with the new object. An out-of-range index returns false.
        /// </summary>
        public bool UpdateData(int index, MMOSaveData newdata)
        {
            if (index >= savelist.list.Count || index < 0)
                return false;

            if (savelist.list[index].name != newdata.name)
            {
                FSLogger.Error("You can not change the Name");
                return false;
            }

            savelist.list[index] = newdata;
            lock (mapLock)
            {
                map[newdata.name] = newdata;
            }
            return true;
        }

        /// <summary>
        /// Replaces the first app whose appid matches. savedata is the object already held in the
        /// list, so the replacement changes the stored entry directly. The two assignments below
        /// store that same object back. Returns false if no app matches.
        /// </summary>
        public bool UpdateItemByAppID(int index, MMOSaveItem newItem)
        {
            if (index >= savelist.list.Count || index < 0)
                return false;

            MMOSaveData savedata = savelist.list[index];

            for(int i = 0; i < savedata.applist.Count; i++)
            {
                if(savedata.applist[i].appid == newItem.appid)
                {
                    savedata.applist[i] = newItem;
                    savelist.list[index] = savedata;
                    lock (mapLock)
                    {
                        map[savedata.name] = savedata;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the live list rather than a copy. Changes made through it bypass the dictionary.
        /// </summary>
        public List<MMOSaveData> GetSaveList()
        {
            if (!initDone)
            {
                FSLogger.Error("not initialized");
                return null;
            }

            return savelist.list;
        }

        public MMOSaveData GetSaveDataByIndex(int index)
        {
            // Index 100 returns the recent file's entry when that file exists. Index 200 does the
            // same for the last-composition file. If the file is absent, the index falls through
            // to the ordinary range check.
            if (index == 100)
            {
                if (GetRecent(out MMOSaveData recent))
                {
                    return recent;
                }
            }
            if (index == 200)
            {
                if (GetLastCompositionData(out MMOSaveData lastComposition))
                {
                    return lastComposition;
                }
            }
            if (index < savelist.list.Count && index >= 0) return savelist.list[index];
            return null;
        }
        /// <summary>
        /// Scans linearly and returns the first match, or -1 when no entry has that name.
        /// </summary>
        public int GetIndexByName(string name)
        {
            int index = -1;
            for (int i = 0; i < savelist.list.Count; i++)
            {
                if (savelist.list[i].name == name)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Serializes the whole list object, then overwrites the save file under fileLock. The
        /// write also fires the save file watcher, so OnFileChanged is raised for this object's own
        /// saves as well.
        /// </summary>
        public void SaveToFile()
        {
            FSLogger.Error("SaveData START");

            try{
                var saveString = JsonConvert.SerializeObject(savelist, Formatting.Indented);
                FSLogger.Error(saveString??"");

                lock (fileLock)
                {
                    File.WriteAllText(SAVE_FILE_PATH, saveString);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message ?? "");
            }
            FSLogger.Error("SaveData END");
        }

        /// <summary>
        /// Unlike InternalLoad, this performs no reset counter check and no version recovery. Empty
        /// file text keeps the current list. A successful parse replaces the list and rebuilds the
        /// dictionary.
        /// </summary>
        public void LoadFromFile()
        {
            FSLogger.Error("LoadData START");
            FSLogger.Error(SAVE_FILE_PATH??"");

            try
            {
                string savedata = "";
                lock (fileLock)
                {
                    savedata = File.ReadAllText(SAVE_FILE_PATH);
                }

                FSLogger.Error(savedata??"");

                if (string.IsNullOrEmpty(savedata))
                {
                    FSLogger.Error("[Robustness]Maybe mmosavelist file is something wrong.");
                    return;
                }

                savelist = JsonConvert.DeserializeObject<MMOSaveList>(savedata);

                if (savelist == null)
                {
                    FSLogger.Error("[SVACE]Maybe mmosavelist file is something wrong.");
                    return;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Maybe mmosavelist file can be broken. error = " + e.Message);
                return;
            }

            MakeMap();
            DumpMap();
            FSLogger.Error("LoadData END");
        }
    }
}
