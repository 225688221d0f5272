/*
 * Keeps preview entries (id, parent, comma-separated child ids, JSON data) in a write-behind cache
 * over the "preview" database table. Reads look in the in-memory dictionary first, then the table,
 * and entries loaded from the table are cached. Writes update memory right away and queue Insert
 * or Delete commands, together with follow-up actions, under commandLock. A background loop
 * started by the constructor drains that queue in one batch each time Save signals the semaphore.
 * Each write stamps a non-zero version, and the action run after the flush resets it to 0, so only
 * entries already on disk can be evicted by ClearMemory.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal partial class PreviewManagerDBCache
    {
        internal class Entry : DataBase
        {
            /// <summary>
            /// Raw stored text; the JSON helpers in the other part of the class read and write it
            /// as a JSON object.
            /// </summary>
            public string Data = null;
            /// <summary>
            /// Child ids joined with commas, e.g. "a,b"; GetChild splits them back.
            /// </summary>
            public string Childs = null;
            /// <summary>
            /// Non-zero while a write of this entry is queued but not yet flushed; 0 marks the
            /// entry as matching the table and open to eviction.
            /// </summary>
            public int Version = 0;

            public Entry(string id, string parent, string childs, string data)
            {
                Id = id;
                Parent = parent;
                Childs = childs;
                Data = data;
            }
            public Entry()
            {

            }

            ~Entry()
            {

            }

            /// <summary>
            /// Clears the pending mark only when the flushed write is still the latest one; if the
            /// entry was rewritten in the meantime it holds a newer version and stays pinned.
            /// </summary>
            public void CheckVersion(int version)
            {
                if (version == Version)
                {
                    Version = 0;
                }
            }
        }

        internal class FieldName : FieldNameBase
        {
            public FieldName()
            {

            }

            internal static readonly string Childs = nameof(Entry.Childs);
            internal static readonly string Data = nameof(Entry.Data);
        }

        public void CreateTable()
        {
            // The table is created only when the check fails, so existing rows survive a restart.
            if (!db.CheckTable(TableName))
            {
                db.DropTable(TableName);

                Dictionary<string, string> schema = new Dictionary<string, string>();
                schema.Add(FieldName.Id, "TEXT UNIQUE");
                schema.Add(FieldName.Parent, "TEXT");
                schema.Add(FieldName.Childs, "TEXT");
                schema.Add(FieldName.Data, "TEXT");

                db.CreateDBTable(TableName, schema, FieldName.Id);
                // The index on Parent is stored under the ParentID name.
                db.CreateIndex(TableName, ParentID, FieldName.Parent);
            }
        }

        private int GetVersion()
        {
            // The post-increment is overwritten by the assignment, so the result is (old %
            // MaxTile) + 1 and cycles 1..5000, never 0: old 0 gives 1, old 4999 gives 5000, old
            // 5000 gives 1 again.
            entryVersion = (entryVersion++ % MaxTile) + 1;
            return entryVersion;
        }

        private void InsertDB(Entry entry)
        {
            lock (entryLock)
            {
                // The version is stamped under entryLock before the entry is published, so
                // ClearMemory cannot evict it until its own flush completes.
                entry.Version = GetVersion();
                if (entries.ContainsKey(entry.Id))
                {
                    // An existing key is replaced, unlike AddEntryToMemory, which never
                    // overwrites.
                    entries[entry.Id] = entry;
                }
                else
                {
                    // Forced so that pending writes stay in memory even in low-memory mode; reads
                    // must see them before they reach the table.
                    AddEntryToMemory(entry, true );
                }
            }

            // Build DB command
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add(FieldNameBase.Id, entry.Id);
            dic.Add(FieldNameBase.Parent, entry.Parent);
            dic.Add(FieldName.Childs, entry.Childs);
            dic.Add(FieldName.Data, entry.Data);
            dic.Add(ControlCoBADB.MultiParam.COMMAND, "Insert");

            // Captured now because entry.Version may be restamped by a later InsertDB before the
            // flush runs.
            int version = entry.Version;

            // Remove entry from memory
            Action removeMemory = () =>
            {
                lock (entryLock)
                {
                    if (entries.ContainsKey(entry.Id))
                    {
                        entries[entry.Id].CheckVersion(version);
                    }
                }

            };

            lock (commandLock)
            {
                commands.Add(dic);
                // Dropping the id from removeList stops GetFromMemory from reporting a re-inserted
                // id as deleted.
                removeList.RemoveAll(item => item == entry.Id);
                // Queued after the command, so the SaveLater batch that writes this insert is the
                // one that unpins the entry.
                actions.Add(removeMemory);
            }
        }

        public void ClearDB()
        {
            lock (commandLock)
            {
                // Pending commands are discarded before the table is dropped, so no queued write
                // re-creates rows afterwards.
                commands.Clear();
                removeList.Clear();
            }
            db.DropTable(TableName);
            ClearMemory();
            lock (entryLock)
            {
                // ClearMemory only evicts version-0 entries, so the whole dictionary is then
                // emptied to drop pending ones too.
                entries.Clear();
            }
            CreateTable();
        }

        private void DeleteItem(string id, bool save)
        {
            FSLogger.DebugC("RemoveItem id:%s1", id);
            // Remove in-memory item
            lock (entryLock)
            {
                if (entries.ContainsKey(id))
                {
                    entries[id] = null;
                    entries.Remove(id);
                }
            }

            // With save false only the memory copy goes; the table row stays and a later GetData
            // loads it again.
            if (!save)
            {
                return;
            }

            // Build DB command
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add(FieldName.Id, id);
            dic.Add(ControlCoBADB.MultiParam.COMMAND, "Delete");

            lock (commandLock)
            {
                commands.Add(dic);
                // Until the Delete is flushed the row is still in the table; removeList makes
                // GetFromMemory answer "found, null" so reads return null instead of the stale
                // row.
                removeList.Add(id);
            }
        }

        public Entry GetData(string id)
        {
            Entry entry;
            // A true result with a null entry means the id is queued for deletion, and null is
            // returned without a table lookup.
            bool isMemory = GetFromMemory(id, out entry);
            if (isMemory)
            {
                return entry;
            }
            // Get from DB if it was not in memory
            List<Dictionary<string, string>> raw_data = db.GetData(TableName, id);
            if (null == raw_data || raw_data.Count == 0)
            {
                return null;
            }

            // Only the first row is used; Id is declared UNIQUE, so a lookup finds at most one
            // row.
            entry = new Entry(raw_data[0][FieldName.Id],
                               raw_data[0][FieldName.Parent],
                               raw_data[0][FieldName.Childs],
                               raw_data[0][FieldName.Data]);
            if (null != entry.Data && !entry.Data.StartsWith("{"))
                FSLogger.InfoC("%s1 => %s2", id, entry.Data);

            // Cached with Version 0, so it can be evicted again later; in low-memory mode it is
            // not cached at all.
            AddEntryToMemory(entry);
            FSLogger.DebugC("Return from DB %s1", id);
            return entry;
        }

        public List<Entry> GetAllData()
        {
            // Reads the table only; changes still in the memory queue are not included.
            List<Dictionary<string, string>> raw_data = db.GetAllData(TableName);
            List<Entry> list = new List<Entry>();

            if (null == raw_data || raw_data.Count == 0)
            {
                // An empty table gives null, not an empty list; Keys and DebugInfo test for that
                // null.
                return null;
            }
            foreach (var item in raw_data)
            {
                var entry = new Entry(item[Common.FieldNameBase.Id], item[FieldName.Parent], item[FieldName.Childs], item[FieldName.Data]);
                list.Add(entry);
            }
            return list;
        }

        public List<string> GetChild(string id)
        {
            string childs = "";
            List<string> strings = new List<string>();
            Entry item;
            bool fromMemory = GetFromMemory(id, out item);
            if (fromMemory)
            {
                // item is null here when the id is queued for deletion, which yields an empty
                // list.
                childs = item?.Childs;
            }
            else
            {
                List<Dictionary<string, string>> raw_data = db.GetData(TableName, id);
                if (null == raw_data || raw_data.Count == 0)
                {
                    return strings;
                }
                item = new Entry(raw_data[0][FieldName.Id], raw_data[0][FieldName.Parent], raw_data[0][FieldName.Childs], raw_data[0][FieldName.Data]);
                AddEntryToMemory(item);

                childs = raw_data[0][FieldName.Childs];
            }

            FSLogger.DebugC("%s1, %s2", id, childs);
            if (string.IsNullOrEmpty(childs))
            {
                return strings;
            }
            // No trimming or empty-token filtering: "a,,b" gives "a", "", "b".
            string[] tokens = childs.Split(',');

            foreach (var token in tokens)
            {
                strings.Add(token);
            }
            return strings;
        }

        public void Save(bool force = false, Action action = null)
        {
            lock(commandLock)
            {
                if(action != null)
                {
                    // The action is queued even when no flush is triggered, and runs after
                    // whichever batch runs next.
                    actions.Add(action);
                }
                // Before OnTimer sets idle, only forced calls wake the worker; other writes wait
                // for the timer or a forced save.
                if(!idle && !force)
                {
                    return;
                }
                // needToSave merges repeated calls into one semaphore release until the worker
                // takes the batch.
                if(!needToSave)
                {
                    needToSave = true;

                    sem.Release();
                }
            }
        }

        void SaveLater()
        {
            FSThread.SetName("PMSave");
            while (!escape)
            {
                sem.WaitOne();

                List<Dictionary<string, string>> tempCommands = null;
                List<Action> tempActions = null;
                lock (commandLock)
                {
                    // Both lists are copied and cleared under the lock, so writers can keep
                    // queuing while the batch runs outside it.
                    tempCommands = new List<Dictionary<string, string>>(commands);
                    commands.Clear();

                    tempActions = new List<Action>(actions);
                    actions.Clear();

                    // Reset inside the lock so that the next Save after this snapshot signals
                    // again.
                    needToSave = false;
                }

                db.ExecuteMulti(TableName, tempCommands);
                FSLogger.DebugC("%d1", tempActions.Count);
                foreach (var action in tempActions)
                {
                    // Actions run after ExecuteMulti, so version resets from InsertDB and caller
                    // callbacks from Save see the batch written.
                    action();
                }

                // The 100 ms pause throttles back-to-back flushes.
                global::System.Threading.Thread.Sleep(100);
            }
        }


        public void ClearMemory()
        {
            FSLogger.DebugC("");
            lock (entryLock)
            {
                // Keys are copied because entries are removed while looping.
                List<string> keys = new List<string>(entries.Keys);
                foreach (string key in keys)
                {
                    // Only entries whose writes are flushed (or that came from the table) are
                    // dropped; pending ones stay so reads still see them.
                    if(entries[key].Version == 0)
                    {
                        entries[key] = null;
                        entries.Remove(key);
                    }
                }
            }
        }

        public void RemoveFromMemroy(string id)
        {
            FSLogger.DebugC(id);
            // Uses RemoveItem with save false: the id and all its descendants leave memory, and no
            // Delete command is queued.
            RemoveItem(id, false);
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            string data = "Config Changed : key[%s1] value[%d1]";
            string name = FSLogger.GetEnumName(key);
            FSLogger.InfoC(data, changedValue, name);

            switch (key)
            {
                case FSConfigAdapter.IntKey.LowMemoryLevel:
                    // Values 2 and 4 turn on low-memory mode, which evicts flushed entries now and
                    // stops caching rows read from the table.
                    if (changedValue == 2 || changedValue == 4)
                    {
                        lowMemory = true;
                        ClearMemory();
                    }
                    else
                    {
                        lowMemory = false;
                    }
                    break;
            }
        }

        // MUST duplicated with the entries list during call this method.
        private void AddEntryToMemory(Entry entry, bool force = false)
        {
            if (lowMemory && !force)
            {
                return;
            }

            FSLogger.DebugC("AddEntryToMemory: %s1", entry.Id);

            lock (entryLock)
            {
                if(!entries.ContainsKey(entry.Id))
                {
                    entries.Add(entry.Id, entry);
                }
            }
        }

        /// <summary>
        /// Takes entryLock and commandLock one after the other, never nested.
        /// </summary>
        private bool GetFromMemory(string id, out Entry entry)
        {
            entry = null;
            lock (entryLock)
            {
                if (entries.ContainsKey(id))
                {
                    FSLogger.DebugC("Return from Memory %s1", id);
                    entry = entries[id];
                    return true;
                }
            }

            lock (commandLock)
            {
                if (removeList.Contains(id))
                {
                    FSLogger.DebugC("%s1 is removed from memory", id);
                    return true;
                }
            }

            return false;
        }
    }
}
