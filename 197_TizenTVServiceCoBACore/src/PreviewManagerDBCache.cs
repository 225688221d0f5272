/*
 * Exposes the preview store's public API: flat JSON key/value data per id plus a parent/child tree
 * kept as comma-separated child lists. Every mutator goes through GetData and InsertDB from the
 * other part of the class, so changes sit in memory and the command queue until Save wakes the
 * background writer. The constructor starts that writer thread, a one-minute timer whose first
 * tick marks the cache idle and forces a flush, and a low-memory listener. Removals walk the child
 * lists depth-first and queue a Delete for each id; top-level ids are the rows with an empty
 * parent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
    internal partial class PreviewManagerDBCache : FSLogger.IExceptionLog, ITimer, IConfigIntListener
    {
        /// <summary>
        /// Returned by Item for blank or unknown ids, so Data yields null instead of throwing.
        /// </summary>
        protected Entry dummy = new Entry();

global::System.Threading.Thread saveTask = null;
        private bool escape = false;
        /// <summary>
        /// Created with count 0 and limit 10; Save releases it once per batch and SaveLater waits
        /// on it.
        /// </summary>
        private global::System.Threading.Semaphore sem = null;

        private CSTimer saveTimer = null;
        private static readonly uint SAVE_TIMER = 60000;// 1 minute
        /// <summary>
        /// Stays false until the first timer tick; until then non-forced Save calls only queue
        /// their action.
        /// </summary>
        private bool idle = false;

        private ControlCoBADB db = Singleton<ControlCoBADB>.GetInstance();

        public static readonly string TableName = "preview";
        public static readonly string ParentID = "parentid";

        // use in-Memory for reference
        private Dictionary<string, Entry> entries = null;
        private object entryLock = new object();

        //use to restore data base
        private List<Dictionary<string, string>> commands = null;
        private List<string> removeList = null;
        private object commandLock = new object();

        private static readonly int MaxTile = 5000;
        private bool lowMemory = false;
        /// <summary>
        /// Last version handed out by GetVersion; 0 only before the first write.
        /// </summary>
        private int entryVersion = 0;
        private bool needToSave = false;
        private List<Action> actions = new List<Action>();
    public PreviewManagerDBCache()
        {
            using (new CheckTime("PreviewManagerCache" + ":Constructor"))
            {
                try
                {
                    entries = new Dictionary<string, Entry>();
                    commands = new List<Dictionary<string, string>>();
                    removeList = new List<string>();
                    // Starting at 0 makes the worker block until the first Save signal.
                    sem = new global::System.Threading.Semaphore(0, 10);

                    FSEventManager.Send(o =>
                    {
                        FSLogger.DebugC("");

                        saveTask = new global::System.Threading.Thread(new global::System.Threading.ParameterizedThreadStart((o1) => SaveLater()));
                        saveTask.Start();

                        FSLogger.DebugC("");

                        if (null == saveTimer)
                        {
                            saveTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(SAVE_TIMER);
                            saveTimer.SetHandler(this);
                            saveTimer.Start();
                        }
                        else
                        {
                            saveTimer.Stop(true);
                            saveTimer.Start();
                        }
                        FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.LowMemoryLevel, this);
                    });

                    // Runs on the constructing thread, while the thread and timer setup is passed
                    // to FSEventManager.Send.
                    CreateTable();
                } catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
            }
        }

        ~PreviewManagerDBCache()
        {
            FSLogger.UnregisterException(this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.LowMemoryLevel, this);
        }

        public bool OnTimer()
        {
            // Once idle is set, later non-forced Save calls also wake the writer.
            idle = true;
            Save(true);
            return false;
        }

        /**
 * API
 */
        public void AddEntry(string parent, string id, string json)
        {
            FSLogger.DebugC("parent:%s1, id:%s2, json:%s3", parent, id, json);
            // Childs starts null; the entry is cached and queued but reaches the table only at the
            // next flush.
            Entry item = new Entry(id, parent, null, json);
            InsertDB(item);
        }

        protected Entry Item(string id)
        {
            // Blank and missing ids both fall back to the shared empty dummy entry.
            if (string.IsNullOrWhiteSpace(id))
            {
                FSLogger.DebugC("id is null");
                return dummy;
            }

            Entry item = GetData(id);
            if (null == item)
            {
                FSLogger.DebugC("Can't find the key entry class " );
                return dummy;
            }

            return item;
        }

        public void Set(string id, string values, bool save)
        {
            // GetData may return the cached instance itself, so the Data change below is visible
            // in memory before InsertDB.
            Entry item = GetData(id);
            if (null == item)
            {
                item = new Entry(id, null, null, values);
                FSLogger.DebugC("Set New:%s1", id);
            }
            else
            {
                item.Data = values;
            }
            InsertDB(item);
            if (save)
            {
                Save();
            }
        }

        public void Set(string id, string key, string value, bool save)
        {
            FSLogger.DebugC("API Set  ID:%s1, KEY:%s2, VALUE:%s3", id, key, value);
            Entry item = GetData(id);
            if (null == item)
            {
                item = new Entry(id, null, null, null);
                FSLogger.DebugC("Set New:%s1", id);
            }
            FSLogger.DebugC("old entry.json : %s1%s2", null == item.Data ? " NULL": " NOT NULL = ", item.Data);
            // JObject.Parse throws when Data holds valid JSON that is not an object, and on
            // malformed text.
            JObject root = string.IsNullOrEmpty(item.Data) ? new JObject() : JObject.Parse(item.Data);
            if (null != root)
            {
                // Data is re-serialized only when the value is new or differs; e.g. {"a":"1"} with
                // key b and value 2 becomes {"a":"1","b":"2"}, compact. InsertDB still runs either
                // way.
                if (null == root[key] || root[key].ToString() != value)
                {
                    root[key] = value;
                    item.Data = root.ToString(Newtonsoft.Json.Formatting.None);
                }
            }
            FSLogger.DebugC("new entry.json : %s1%s2", null == item.Data ? " NULL" : " NOT NULL = ", item.Data);
            InsertDB(item);
            if (save)
            {
                Save();
            }
        }

        public bool SetChilds(string id, List<string> childs, bool save)
        {
            using (new CheckTime("SetChilds " + id))
            {
                string strChilds = "";
                // Each child gets id as its Parent and is queued, while the list is joined:
                // children x, y give "x,y".
                foreach (var child in childs)
                {
                    // change the parent of child
                    Entry item = GetData(child);
                    if (null == item)
                    {
                        item = new Entry(child, id, null, null);
                    }
                    else
                    {
                        item.Parent = id;
                    }
                    if (string.IsNullOrEmpty(strChilds))
                    {
                        strChilds = child;
                    }
                    else
                    {
                        strChilds = strChilds + "," + child;
                    }
                    InsertDB(item);

                }
                if (id.Contains("ONNOW"))
                {
                    FSLogger.ErrorC("%s1, %s2", id, strChilds);
                }
                else
                {
                    FSLogger.DebugC("%s1, %s2", id, strChilds);
                }
                // change the childs
                Entry item1 = GetData(id);
                if (null == item1)
                {
                    item1 = new Entry(id, null, strChilds, null);
                }
                else
                {
                    item1.Childs = strChilds;
                }
                InsertDB(item1);
                if (save)
                {
                    Save();
                }
            }
            return true;
        }

        public bool Get(string id, string key, ref string value)
        {
            FSLogger.DebugC("GET id:%s1, key:%s2", id, key);
            Entry item = GetData(id);
            if (null == item)
            {
                return false;
            }
            JObject root = string.IsNullOrEmpty(item.Data) ? new JObject() : JObject.Parse(item.Data);
            foreach (var name in new string[] { key })
            {
                string temp = root.Value<string>(name);
                FSLogger.DebugC("PARSING: %s1  by id:%s2, key:%s3, data:%s4", name, id, key, temp);
                // A missing key, a JSON null or an empty string all return false and leave value
                // unchanged.
                if (null != temp && temp != "")
                {
                    value = temp;
                    return true;
                }
            }
            return false;
        }

        public string Data(string id)
        {
            Entry item = Item(id);
            return item.Data;
        }

        public List<string> Childs(string id)
        {
            using (new CheckTime(nameof(Childs)))
            {
                return GetChild(id);
            }
        }

        public bool Check(string id)
        {
            // Ids queued for deletion report false even before the Delete is flushed.
            return (null != GetData(id));
        }

        private void RemoveItem(string id, bool save = true)
        {
            FSLogger.DebugC("API RemoveItem id:%s1", id);
            // Children are removed before their parent, recursing through each level of the child
            // lists.
            List<string> children = Childs(id);
            if (null != children)
            {
                foreach (string child in children)
                {
                    RemoveItem(child, save);
                }
            }
            DeleteItem(id, save);
        }

        public void Remove(string id, bool save, Action action = null)
        {
            FSLogger.DebugC("API Remove ID: %s1, save: %s2", id, save ? "T" : "F");
            // Delete commands are always queued here; save only decides whether a forced flush is
            // requested and whether action is registered.
            RemoveItem(id, true);
            if (save)
            {
                Save(save, action);
            }
        }

        /// <summary>
        /// Returns true when the entry has no parent, so top-level ids and unknown ids both count.
        /// </summary>
        public bool Parent(string key)
        {
            string parent = GetData(key)?.Parent;
            return string.IsNullOrWhiteSpace(parent);
        }

        public List<string> Keys()
        {
            List<string> keys = new List<string>();
            // Ids come from the table rows, but each parent test goes through GetData and sees
            // cached changes first.
            List<Entry> list = GetAllData();
            if (null == list)
            {
                FSLogger.ErrorC("previewdb empty");
                return null;
            }
            foreach (var item in list)
            {
                if (Parent(item.Id))
                {
                    keys.Add(item.Id);
                }
            }
            return keys;
        }

        public string DebugInfo(ref StreamWriter writer)
        {
            List<Entry> allDB = null;
            string data = "# PreviewManagerCache BEGIN \n";
            allDB = GetAllData();
            if(null != allDB)
            {
                foreach (var db in allDB)
                {
                    data += " " + db.Id + " : " + db.Parent + " : " + db.Data + " \n";
                }
            }

            // file
            string[] fileIds = Directory.GetFiles(DB.PATH_DATA + "previewdb", "*");
            foreach (var fileId in fileIds)
            {
                FileInfo fileInfo = new FileInfo(fileId);
                data = data + string.Format("{0}:{1}\n", fileId, fileInfo.Length);
            }

            data += "-----------------\n";
            data += "# PreviewManagerCache END\n";

            return data;
        }
    }
}
