/*
 * A disk cache that maps keys to file paths and evicts the least recently visited file when the
 * cache grows past a limit. _filesMap holds each key's path and _freqMap holds the tick count of
 * that key's last Add or Get; the two maps are serialized to files.map and frequency.map in the
 * cache directory and read back by a background restore started in the constructor. Until that
 * restore assigns the maps, Contains, Add and Get report nothing cached. Add evicts first, records
 * the new file, persists the maps and recomputes MaxSize; Get refreshes the visit time and
 * persists periodically. Other public methods report free space on the device and in the storage
 * app's directory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Tizen.TV.System;

namespace Tizen.TV.Service.MyContents
{
    public class MCDiskCache<TKey>
    {
        private string fileMapPath;
        private string frequencyMapPath;
        private string cacheDirPath;

        private IDictionary<TKey, string> _filesMap;
        /// <summary>
        /// Visit time per key, in DateTime.Now ticks; the smallest value is the first to be
        /// evicted.
        /// </summary>
        private IDictionary<TKey, long> _freqMap;

        /// <summary>
        /// Recomputed by updateMaxSize; HandleIfFull evicts while totalFileSize is at or above it.
        /// </summary>
        private ulong MaxSize = 0;
        private ulong MaxSizeLimit = 20* 1024;
        private readonly long MegaByte = 1024 * 1024;
        /// <summary>
        /// Running sum of GetFileLenth over cached files, raised in Add and restoreData and lowered
        /// on removal.
        /// </summary>
        private ulong totalFileSize = 0;
        private ulong percent = 0;
        private ulong AvailableMemory = 0;
        private DriveInfo drive;
        /// <summary>
        /// Worked cycle: Gets 1 to 11 see 0 to 10 and skip storing, so the 12th Get stores and
        /// resets, and every 11th Get after that stores again.
        /// </summary>
        private ulong storecount = 0; // for update storeCache afer get(storecount > 10)

        /// <summary>
        /// Rebuilt from zero on every GetArtAppUsedSpace call.
        /// </summary>
        private ulong totalArtFileSize = 0;

        /// <summary>
        /// Static fields of a generic class are shared by all instances of the same closed type, so
        /// these locks serialize work across every MCDiskCache&lt;TKey&gt; with that TKey.
        /// </summary>
        private static object thinLock = new object();
        private static object memLock = new object();
        private string RWPath = "/opt/usr";

        // default preserved size is 200 MB.
        private const long systemPreservedSize = 209715200;

        /// <summary>
        /// Called with key.ToString() from Remove, so it fires on eviction but not on Clear or
        /// ClearPtpCache.
        /// </summary>
        public CacheRemoveCallback FileRemoveEvent;

        public MCDiskCache(string cachePath, ulong percent)
        {
            cacheDirPath = cachePath;
            fileMapPath = cacheDirPath + "/files.map";
            frequencyMapPath = cacheDirPath + "/frequency.map";
            totalFileSize = 0;

            // Kept for updateMaxSize and GetMyContentsAvailableSpace, which read its free space
            // again on every call.
            drive = new DriveInfo("/opt");
            ulong storage = 0;
            storage = (ulong)drive.AvailableFreeSpace;
            // AvailableFreeSpace is in bytes; dividing by 1024 gives kilobytes, matching the unit
            // used in the logs.
            AvailableMemory = storage / 1024;
            MCLogger.E($"DiskCache AvailableMemory: [{AvailableMemory}] KB");
            // The restore runs on the thread pool and its exceptions are only logged; the maps
            // stay null until it assigns them.
            Task.Run(() =>  {  try{ restoreData(); } catch (Exception e){ MCLogger.E("exception:  " + e.Message); } });
            this.percent = percent;
            // MaxSize is first computed here and recomputed after every Add.
            updateMaxSize();
        }

        /*
         * get the available system momery, return Long 
        */
        public long GetAvailableSystemMemory()
        {
            // Stays 0 if reading the drive throws, and 0 then fails the IsSystemAvailable check.
            long size = 0;
            try
            {
                DriveInfo drive = new DriveInfo(RWPath);
                size = drive.AvailableFreeSpace;
            }
            catch (Exception e)
            {
                MCLogger.E(e.Message);
            }
            MCLogger.I($"path : {RWPath}, available free space : {size} B");
            return size;
        }

        /*
         * Make sure leave the system no less than 200 MB.
        */
        public bool IsSystemAvailable()
        {
            bool ret = false;
            try
            {
                long ava = GetAvailableSystemMemory();
                MCLogger.I($"availableSystemMemory = {ava} B; systemPreservedSize : {systemPreservedSize} B");
                // True only when free bytes exceed 209715200 (200 × 1024 × 1024); equal counts as
                // unavailable.
                ret = (ava > systemPreservedSize ? true : false);
                MCLogger.E($"system more than 200M. ret = {ret}]");
            }
            catch (Exception e)
            {
                MCLogger.E("[check availabel memory error : " + e.Message + "]");
            }
            return ret;
        }

        /*
         * Make sure username saved in tv storage available;
         * file path include username;
         * filesize is less than username storage size.
        */
        public bool IsAvailableMemory(ulong size)
        {
            try
            {
                //check if availabel memory
                ulong availableMemory = GetArtAvailableMemory();
                // Bytes become kilobytes by integer division, so 1500 bytes gives 1 KB and
                // anything under 1024 gives 0.
                ulong fileSize = size / 1024;
                MCLogger.I($"availableMemory : {availableMemory} KB, fileSize : {fileSize} KB");
                // Strictly greater, so a file exactly the size of the remaining space is refused.
                if (availableMemory > fileSize)
                {
                    MCLogger.E("memory and storage is availabel for copy to tv");
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                MCLogger.E("[check availabel memory error : " + e.Message + "]");
            }
            // Reached only when an exception escapes the try block, so in that case the method
            // returns true.
            return true;
        }

        /*
         * Active storage app available to store mycontents file:
         *      DirSize[/opt/usr/home/owner/apps_rw/org.tizen.artstory/http/account/username] < DirMax
        */
        public ulong GetArtAvailableMemory()
        {
            ulong availableMem = 0;
            try
            {
                ulong artAppMemory = MCUtility.GetInstance().GetArtAppAvailabelStorage();
                ulong usedMemory = GetArtAppUsedSpace();
                MCLogger.I($"storageMemory : {artAppMemory} KB, usedMemory : {usedMemory} KB");
                // Clamps to 0 rather than letting the unsigned subtraction wrap; e.g. capacity
                // 512000 and used 600000 give 0.
                if (usedMemory > artAppMemory)
                {
                    return 0;
                }
                availableMem = artAppMemory - usedMemory;
            }
            catch(Exception e)
            {
                MCLogger.E(e.Message);
            }
            MCLogger.I($"availableMem : {availableMem} KB");
            return availableMem;
        }

        /*
         *  Active Storage application (template app) save contents DIR:
         *      org.tizen.artstory
         */
        public ulong GetStorageMemory ()
        {
            ulong totalArtAppStorage = 500; //500M default storage 
            int flashValue = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/flash_size");
            MCLogger.E($"...... flashValue = [{flashValue}]");

            int flashSize = 0;
            // Values 0, 1 and 2 map to 4, 8 and 16; any other value falls back to 4.
            switch (flashValue)
            {
                case 0:
                    flashSize = 4;
                    break;
                case 1:
                    flashSize = 8;
                    break;
                case 2:
                    flashSize = 16;
                    break;
                default:
                    flashSize = 4;
                    break;
            }

            // Only sizes equal to these constants select a larger budget; all others keep 500.
            if(MCOSDDefines.ART_8_FLASH_SIZE == flashSize)
            {
                totalArtAppStorage = MCOSDDefines.ART_MAX_8_STORY_MEM;
            }
            else if(MCOSDDefines.ART_16_FLASH_SIZE == flashSize)
            {
                totalArtAppStorage = MCOSDDefines.ART_MAX_16_STORY_MEM;
            }
            else
            {
                totalArtAppStorage = 500;
            }
            // Scales by 1024, so the 500 fallback becomes 512000.
            totalArtAppStorage = totalArtAppStorage * 1024;
            return totalArtAppStorage;
        }

        public ulong GetArtAppUsedSpace ()
        {
            // Logs the total left from the previous call, before it is reset.
            MCLogger.E($" totalArtFileSize: [{totalArtFileSize}] KB");
            totalArtFileSize = 0;
            if (Directory.Exists(MCCommonDefine.ART_APP_PATH))
            {
                MCLogger.E("art app Path: [" + MCCommonDefine.ART_APP_PATH + "] exist");
                // Top-level files and the subdirectory walk are in separate try blocks, so a
                // failure listing files here does not stop the walk below.
                try
                {
                    string[] files = Directory.GetFiles(MCCommonDefine.ART_APP_PATH);
                    foreach (string filepath in files)
                    {
                        ulong len = MCFileHelper.GetFileLenth(filepath);
                        totalArtFileSize += len;
                    }

                }
                catch (Exception e)
                {
                    MCLogger.E("DeletePath delete files  exception e: [" + e.Message + "]");
                }

                try
                {
                    MCLogger.E(" to get folder path" );
                    string[] _dirs = Directory.GetDirectories(MCCommonDefine.ART_APP_PATH);
                    List<string> folders = new List<string>();
                    foreach (string fileName in _dirs)
                    {
                        folders.Add(fileName);
                    }
                    MCLogger.E($"folders.Count =  [{folders.Count}]");
                    // folders works as a FIFO queue: the head is taken from index 0 and children
                    // go to the end, giving a breadth-first walk of every subdirectory. An
                    // exception stops the walk and the partial total is returned.
                    while (folders.Count > 0)
                    {
                        string DeleteDir = folders[0];
                        string[] tmpfiles = Directory.GetFiles(DeleteDir, "*");

                        foreach (string filepath in tmpfiles)
                        {
                            ulong len = MCFileHelper.GetFileLenth(filepath);
                            totalArtFileSize += len;
                        }
                        folders.RemoveAt(0);
                        string[] dirsPath = Directory.GetDirectories(DeleteDir);

                        MCLogger.E($"..........   _dirs.Length   =  [{dirsPath.Length}]");
                        if (dirsPath.Length > 0)
                        {
                            foreach (string dirs in dirsPath)
                            {
                                folders.Add(dirs);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    MCLogger.E("DeletePath delete directory exception e: [" + e.Message + "]");
                }
            }
            return totalArtFileSize;
        }

        public bool Clear()
        {
            MCLogger.E("");
            try
            {
                if (_filesMap != null)
                {
                    // ToArray snapshots the keys, because removing from a dictionary while
                    // enumerating its Keys throws InvalidOperationException.
                    foreach (var key in _filesMap.Keys.ToArray())
                    {
                        MCLogger.E($"remove key[{key}]");
                        _filesMap.Remove(key);
                        _freqMap.Remove(key);
                    }
                }

                // Only the entries and the two map files go; cached files stay on disk and
                // FileRemoveEvent is not raised.
                totalFileSize = 0;
                MCFileHelper.DeleteFile(fileMapPath);
                MCFileHelper.DeleteFile(frequencyMapPath);
            }
            catch(Exception e)
            {
                MCLogger.E("Clear cache file error : " + e.Message);
            }
            // Returns true once no entry remains; it also returns true when the maps were never
            // restored, since ContainsAny is then false.
            return !(ContainsAny());
        }

        public bool ClearPtpCache()
        {
            int index = 0;
            string tempPath = "";
            string ptpFilePath = "" ;
            ulong fileLen = 0;
            try
            {
                // Throws NullReferenceException before restore assigns _filesMap; the catch below
                // logs it.
                foreach (var key in _filesMap.Keys.ToArray())
                {
                    bool hastValue = _filesMap.TryGetValue(key, out tempPath);
                    MCLogger.E($"...... tempPath = [{tempPath}]");
 
                    index = tempPath.LastIndexOf('/');
                    MCLogger.E($"...... index = [{index}]");
                    // Keeps the directory part including the trailing slash; e.g.
                    // ".../Photo/a.jpg" gives ".../Photo/". A path with no '/' gives index -1 and
                    // an empty string, which the check below skips.
                    ptpFilePath = tempPath.Substring(0, index + 1);
                    MCLogger.E($"...... ptpFilePath = [{ptpFilePath}]");
                    if (!String.IsNullOrEmpty(ptpFilePath) && 
                        ptpFilePath.Equals("/opt/usr/home/owner/share/mycontents_temp/app/nonecache/Photo/"))
                    {
                        MCLogger.E($"...... remove key = [{key}]");
                        MCLogger.E($" current totalFileSize = [{totalFileSize}]");

                        fileLen = MCFileHelper.GetFileLenth(tempPath);
                        MCLogger.E($" fileLen = [{fileLen}]");

                        // Entries in that folder are dropped from both maps and from the size
                        // total, but the file is not deleted and the maps are not persisted here.
                        _filesMap.Remove(key);
                        _freqMap.Remove(key);
                        totalFileSize = totalFileSize - fileLen;
                        MCLogger.E($"...... after remove, totalFileSize = [{totalFileSize}]");
                    }
                }
            }
            catch (Exception e)
            {
                MCLogger.E("Clear cache file error : [" + e.Message + "]");
            }
            return !(ContainsAny());
        }

        public bool IsExist(TKey key)
        {
            return Contains(key);
        }

        /*
         *   Dynamic get max available Memory:
         *      DiskSize[/opt/usr] - availableMem[/opt/usr] + totalFileSize[my contents]             
        */
        public ulong GetMyContentsAvailableSpace()
        {
            ulong memory = 0;
            memory = (ulong)drive.AvailableFreeSpace;
            ulong availableMem = memory / 1024;

            // Free space on /opt in KB plus what the cache already holds, i.e. the room the cache
            // would have if it emptied itself.
            return totalFileSize + availableMem;
        }

        public bool Add(TKey key, string filePath)
        {
            lock (memLock)
            {
                ulong len = 0;
                // Eviction runs before the null and duplicate checks, so it can remove entries
                // even when the key is already cached, and it does not account for the incoming
                // file's length.
                HandleIfFull();
                if (_filesMap == null || _freqMap == null)
                {
                    return false;
                }

                if (Contains(key))
                {
                    // A duplicate key keeps its old path and visit time; the new path is ignored.
                    return true;
                }

                len = MCFileHelper.GetFileLenth(filePath);
                _filesMap.Add(key, filePath);
                DateTime Dt = DateTime.Now;
                _freqMap.Add(key, Dt.Ticks);

                totalFileSize += len;

                MCLogger.E($"Add totalFileSize: [{totalFileSize}] KB");
                // If persisting fails, the entries and the size are rolled back, so Contains below
                // reports false.
                if (!storeCache())
                {
                    _filesMap.Remove(key);
                    _freqMap.Remove(key);
                    totalFileSize -= len;
                }

                updateMaxSize();
            }
            return Contains(key);
        }

        public string Get(TKey key)
        {
            string tmpFilePath;
            lock (memLock)
            {
                MCLogger.E("Get  key: [" + key.ToString() + "]");
                if (!Contains(key))
                {
                    MCLogger.E("Get  key:" + key.ToString() + " is not exist");
                    // A missing key yields an empty string, not null.
                    return "";
                }
                tmpFilePath = _filesMap[key];
                DateTime Dt = DateTime.Now;
                MCLogger.E($"Get visit time is : [{Dt.Ticks}]");
                // Refreshing the visit time makes this key the last candidate for eviction.
                _freqMap[key] = Dt.Ticks;

                if (storecount > 10)
                {
                    storecount = 0;
                    storeCache();
                }
                storecount++;
            }
            return tmpFilePath;
        }

        private bool Contains(TKey key)
        {
            if (_filesMap == null || _freqMap == null)
            {
                return false;
            }

            // A key counts only when present in both maps; a key left in just one is treated as
            // absent.
            return _filesMap.ContainsKey(key) && _freqMap.ContainsKey(key);
        }

        // number of current managed files
        public int Count
        {
            // Reads _filesMap directly, so it needs the background restore to have assigned the
            // map.
            get { return _filesMap.Count; }
        }

        // Update when Add file
        private void updateMaxSize()
        {
            ulong memory = 0;
            memory = (ulong)drive.AvailableFreeSpace;
            ulong availableMem = memory / 1024;

            MCLogger.E($"updateMaxSize AvailableMemory: [{availableMem}] KB");
            ulong memoryLimit = availableMem + totalFileSize;
            // Multiplies before dividing to keep precision; e.g. 1,000,000 KB free plus 200,000
            // cached at 10 percent gives 120,000.
            MaxSize = memoryLimit * percent / 100;
            MCLogger.E($" updateMaxSize MaxSize: [{MaxSize}] KB");
        }

        private bool Remove(TKey key)
        {
            MCLogger.E("Remove : [" + key.ToString() + "]");
            if (_filesMap == null || _freqMap == null)
            {
                MCLogger.E("Remove key  _filesMap == null || _freqMap == null");
                return false;
            }
            if (!_filesMap.ContainsKey(key))
            {
                MCLogger.E($"Remove key [{key}] is not exist ");
                // Clears a visit time whose path entry is missing, so HandleIfFull can move past
                // it instead of picking it again.
                if (_freqMap.ContainsKey(key))
                {
                    _freqMap.Remove(key);
                }
                return false;
            }

            string filePath = _filesMap[key];
            _filesMap.Remove(key);
            _freqMap.Remove(key);

            // The length is read before DeleteFile so the total drops by the size of the file
            // actually being removed.
            totalFileSize -= MCFileHelper.GetFileLenth(filePath);
            FileRemoveEvent?.Invoke(key.ToString());

            MCLogger.E("Remove File : [" + filePath + "]");
            MCFileHelper.DeleteFile(filePath);
            // Evaluated after removal, so a successful removal also returns false.
            return Contains(key);
        }

        // Find the oldest visit item key
        private KeyValuePair<TKey, long> GetOldVisitItem()
        {
            // Lowest ticks means least recently added or read. On an empty map FirstOrDefault
            // gives a default pair, so callers check Count first.
            return _freqMap.OrderBy(x => x.Value).FirstOrDefault();
        }

        private KeyValuePair<TKey, long> GetNewVisitItem()
        {
            // Highest ticks, the most recently visited entry.
            return _freqMap.OrderByDescending(x => x.Value).FirstOrDefault();
        }

        /// <summary>
        /// Store current maps to disk
        /// </summary>
        private bool storeCache()
        {
            try
            {
                MCLogger.E("WriteBinaryFile cacheMapFilePath/frequencyMapFilePath start");
                // Both maps are written under one lock, so two stores cannot interleave their
                // writes.
                lock (thinLock)
                {
                    MCSerializationHelper.WriteBinaryFile(fileMapPath, _filesMap,false);
                    MCSerializationHelper.WriteBinaryFile(frequencyMapPath, _freqMap, false);
                }
                MCLogger.E("WriteBinaryFile cacheMapFilePath/frequencyMapFilePath end");
            }
            catch (Exception e)
            {
                MCLogger.E("storeCache exception: [" + e.Message + "]");
                return false;
            }
            return true;
        }

        private void restoreData()
        {
            bool metaChanged = false;
            MCLogger.E("RestoreData start task");
            if (MCFileHelper.FileExists(fileMapPath) && MCFileHelper.FileExists(frequencyMapPath))
            {
                // A zero-length map file is treated as unusable: both map files are deleted and
                // the cache starts empty, while cached files already on disk are left in place.
                if (MCFileHelper.GetFileLenth(fileMapPath) == 0 || MCFileHelper.GetFileLenth(frequencyMapPath) == 0)
                {
                    MCLogger.E("ReadBinaryFile cacheMapFilePath/frequencyMapFilePath is 0kb"); 
                    MCFileHelper.DeleteFile(fileMapPath);
                    MCFileHelper.DeleteFile(frequencyMapPath);
                    _filesMap = new Dictionary<TKey, string>();
                    _freqMap = new Dictionary<TKey, long>();
                }
                else
                {
                    lock (memLock)
                    {
                        try
                        {
                            MCLogger.E("ReadBinaryFile cacheMapFilePath/frequencyMapFilePath start");
                            _filesMap = MCSerializationHelper.ReadBinaryFile<Dictionary<TKey, string>>(fileMapPath);
                            _freqMap = MCSerializationHelper.ReadBinaryFile<Dictionary<TKey, long>>(frequencyMapPath);
                            MCLogger.E("ReadBinaryFile cacheMapFilePath/frequencyMapFilePath end");
                        }
                        catch (Exception e)
                        {
                            MCLogger.E("ReadBinaryFile cacheMapFilePath/frequencyMapFilePath exception: [" + e.Message + "]");
                            MCLogger.E("ReadBinaryFile cacheMapFilePath/frequencyMapFilePath exception delete files");
                            // On a read failure the whole cache directory is deleted, so cached
                            // files go with the map files.
                            MCFileHelper.DeletePath(cacheDirPath);
                            _filesMap = new Dictionary<TKey, string>();
                            _freqMap = new Dictionary<TKey, long>();
                        }

                        TKey[] keys = _filesMap.Keys.ToArray();
                        foreach (TKey key in keys)
                        {
                            string path = _filesMap[key];

                            // Entries whose file has vanished are dropped; the lengths of the rest
                            // rebuild totalFileSize.
                            if (!MCFileHelper.FileExists(path))
                            {
                                MCLogger.E("File not exist: [" + path + "]");
                                metaChanged = true;
                                _filesMap.Remove(key);
                                _freqMap.Remove(key);
                            }
                            else
                            {
                                totalFileSize += MCFileHelper.GetFileLenth(path);
                            }
                        }
                        MCLogger.E($"RestoreData totalFileSize: [{totalFileSize}]");
                        // Persists only when an entry was dropped, so an intact cache is not
                        // rewritten on startup.
                        if (metaChanged)
                            storeCache();
                    }
                }
            }
            else
            {
                MCLogger.E("RestoreData  files.map is not exist");
                // If either map file is missing, the whole cache directory is deleted and the
                // cache starts empty.
                MCFileHelper.DeletePath(cacheDirPath);
                _filesMap = new Dictionary<TKey, string>();
                _freqMap = new Dictionary<TKey, long>();
            }
        }

        private bool ContainsAny()
        {
            if (_filesMap == null || _freqMap == null)
            {
                MCLogger.E("ContainsAny _filesMap == null || _freqMap == null");
                return false;
            }

            // True only when both maps have at least one entry.
            return _filesMap.Any() && _freqMap.Any();
        }

        private void HandleIfFull()
        {
            MCLogger.E("HandleIfFull");
            bool f = false;
            // Example: MaxSize 100, total 120, A (oldest, 30) and B (50): evicting A leaves 90 and
            // stops. If MaxSize is 0, 0 >= 0 holds and every entry is evicted.
            while (totalFileSize >= MaxSize)
            {
                if (_freqMap != null && _freqMap.Count > 0)
                {
                    var item = GetOldVisitItem();
                    Remove(item.Key);
                    f = true;
                }
                else
                {
                    break;
                }
            }

            if (f)
            {
                MCLogger.E("HandleIfFull file removed");
                // Persists once after the loop rather than after each eviction.
                storeCache();
            }
            else
            {
                MCLogger.E("HandleIfFull not full");
            }
        }

        public void RemoveOldItems(ulong maxsizelimit)
        {
            MCLogger.E("RemoveOld");
            // Same eviction as HandleIfFull but against the caller's limit; it neither takes
            // memLock nor persists the maps. E.g. limit 80 with 120 cached removes oldest entries
            // until under 80.
            while (totalFileSize >= maxsizelimit)
            {
                MCLogger.E("totalFileSize is: " + totalFileSize.ToString() );
                MCLogger.E("maxsizelimit is: " + maxsizelimit.ToString());
                if (_freqMap != null && _freqMap.Count > 0)
                {
                    var item = GetOldVisitItem();
                    Remove(item.Key);
                }
                else
                {
                    break;
                }
            }
        }

    }
}
