 /*
  * Holds one collection group parsed from JSON. ParseData copies the group_id, group_tag and
  * group_title values into a string dictionary, and it turns each element of the item array into a
  * CBModel that is appended to Models. The Group_* properties and GetValue read from that
  * dictionary, and GetValue falls back to scanning the stored JSON for any other key.
  * ReorderingItems does not use that state: it moves items whose program_id appears in a saved
  * text file to the end of the item array. Clear resets everything, including the key whitelist
  * that ParseData relies on.
  */
 using System;
 using System.Collections.Generic;
 using System.Dynamic;
 using System.Linq;
 using System.Text.Json;
 using System.IO;
 using System.Collections.ObjectModel;

 using Tizen.TV.Service.CoBA.BPIWrapper;
 using Tizen.TV.Service.CoBA.Common;
 using ContentsBrowser.Common;

 namespace ContentsBrowser
 {
    public class CBColleciton : CollectionBase
    {
        /// <summary>
        /// Cache for the group fields. Each starts empty and is filled lazily by the Group_*
        /// getters.
        /// </summary>
        private CollectionData collectionData;
        private List<CBModel> collection;
        /// <summary>
        /// Set by the first ParseData call that finds it null, so later calls do not replace it.
        /// Clear resets it to null.
        /// </summary>
        private SafeJsonElement jsonData;
        /// <summary>
        /// Whitelist of keys that ParseData copies into dictionary, filled by InitParam.
        /// </summary>
        private List<string> param;
        /// <summary>
        /// Holds the first non-empty value seen for each whitelisted key.
        /// </summary>
        private Dictionary<string, string> dictionary;

        /// <summary>
        /// Calls the CollectionBase constructor with no key lists. This class keeps its own
        /// collection, dictionary and jsonData, separate from the base class's private fields.
        /// </summary>
        public CBColleciton()
        {
            collectionData = new CollectionData();
            collection = new List<CBModel>();
            dictionary = new Dictionary<string, string>();
            param = new List<string>();

            InitParam();
        }

        public override void Clear()
        {
            this.collectionData = new CollectionData();
            this.jsonData = null;
            this.collection.Clear();
            this.dictionary.Clear();
            this.param.Clear();
            // InitParam must run again after param.Clear. Without it, later ParseData calls would
            // copy no group keys and the Group_* getters would stay empty.
            InitParam();
        }

        public List<CBModel> Models
        {
            get { return this.collection; }
        }

        public string Group_id
        {
            get
            {
                // Reads the dictionary only while the cached value is still empty, then stores the
                // result. Once set, the value stays until Clear.
                if (this.collectionData.group_id == "" && dictionary.ContainsKey("group_id"))
                {
                    this.collectionData.group_id = this.dictionary["group_id"];
                }
                return this.collectionData.group_id;
            }
        }
        public string Group_title
        {
            get
            {
                if (this.collectionData.group_title == "" && dictionary.ContainsKey("group_title"))
                {
                    this.collectionData.group_title = this.dictionary["group_title"];
                }
                return this.collectionData.group_title;
            }
        }
        public string Group_tag
        {
            get
            {
                if (this.collectionData.group_tag == "" && dictionary.ContainsKey("group_tag"))
                {
                    this.collectionData.group_tag = this.dictionary["group_tag"];
                }
                return this.collectionData.group_tag;
            }
        }


        /// <summary>
        /// Treats data as an array of objects and returns the string form of key str from the first
        /// object that has it. For example, with [{"a":1},{"b":2,"a":3}] and "a", the value from
        /// the first object is returned, not 3. Returns "" when data is null, when no object has
        /// the key, or when the value is null.
        /// </summary>
        private string FindData(string str, SafeJsonElement data)
        {
            if (data != null)
            {
                ICollection<string> keys = null;

                foreach (JsonElement item in data.EnumerateArray())
                {
                    keys = null;
                    // When Parse yields null for an element, keys stays null and that element is
                    // skipped.
                    var info = SafeJsonElement.Parse(item);

                    if (info != null)
                    {
                        keys = info.Keys;
                    }

                    if (keys != null && keys.Count > 0)
                    {
                        foreach (string k in keys)
                        {
                            if (k == str)
                            {
                                if (info[k] == null)
                                {
                                    return "";
                                }
                                else
                                {
                                    return info[k].ToString();
                                }
                            }
                        }
                    }
                }
                return "";
            }
            else
            {
                return "";
            }
        }

        public override string GetValue(string str)
        {
            // Whitelisted group keys with a non-empty value come from the dictionary. Any other
            // key is searched for in the stored JSON.
            if (!this.dictionary.ContainsKey(str))
            {
                return FindData(str, this.jsonData);
            }
            return this.dictionary[str];
        }

        /// <summary>
        /// Used to parese the collection data and items
        /// </summary>
        /// <param name="data"></param> Collection json data
        /// <param name="Items"></param>
        /// <returns></returns>
        public override bool ParseData(SafeJsonElement data, SafeJsonElement Items)
        {
            ICollection<string> keys = null;

            if (jsonData == null)
            {
                jsonData = data;
            }

            if (data != null)
            {
                keys = data.Keys;
                if (keys != null && keys.Count > 0)
                {
                    foreach (string s in keys)
                    {
                        // Only whitelisted keys are kept, and the first non-empty value wins.
                        // Later duplicates, and values that are null or "", never reach the
                        // dictionary.
                        if (param.Contains(s) && !this.dictionary.ContainsKey(s) && (data[s] != null) && !string.IsNullOrEmpty(data[s].ToString()))
                        {
                          this.dictionary.Add(s, data[s].ToString());
                        }
                    }
                }
            }

            // Items are appended, not replaced, so repeated calls without Clear accumulate models.
            // Returns true for a non-null Items even when it has no elements, and false when Items
            // is null.
            if (Items != null)
            {
                if (Items.Count > 0)
                {
                    for (int i = 0; i < Items.Count; i++)
                    {
                        // Each element gets its own CBModel. Errors inside CBModel.ParseData are
                        // logged there, and the partly filled model is still added.
                        CBModel model = new CBModel();

                        model.ParseData(Items[i]);
                        collection.Add(model);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns Items reordered so that items whose program_id is in the saved file move to the
        /// end, with both groups keeping their original order. For example, ids A,B,C,D with B and
        /// D saved give A,C,B,D. Returns null when Items is null or no ids are saved.
        /// </summary>
        public SafeJsonElement ReorderingItems(SafeJsonElement Items)
        {
            FSLogger.Info($"[CBHome] ReorderingData");
            if (Items == null)
            {
                FSLogger.Info($"[CBHome] ReorderingData items null");
                return null;
            }
            else
            {
                FSLogger.Info($"[CBHome] Items count = {Items.Count}");
            }

            HashSet<string> programIDs = GetProgramIDs();
            if (programIDs.Count <= 0)
            {
                return null;
            }

            SafeJsonElement dataArray = null;

            try
            {
                // Reparses the text of Items. On failure dataArray stays null, and the result is
                // an empty list under root.
                dataArray = JsonMapper.ToObject(Items.ToString());
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CBHome] DeserializeObject exception = {e.Message}");
            }

            Dictionary<string, object> jsonResult = new Dictionary<string, object>();
            List<IDictionary<string, object>> reorderingList = new List<IDictionary<string, object>>();
            List<IDictionary<string, object>> afterReorderingList = new List<IDictionary<string, object>>();

            if (dataArray != null)
            {
                FSLogger.Info($"[CBHome] programID COUNT = {programIDs.Count}，dataArray Count = {dataArray.Count}");
                try
                {
                    for (int i = 0; i < dataArray.Count; i++)
                    {
                        // An item without program_id reads as null, which matches no saved id, so
                        // it keeps its place among the other unsaved items.
                        if (programIDs.Contains(dataArray[i]["program_id"].ToString()))
                        {
                            reorderingList.Add(dataArray[i].ToDictionary());
                        }
                        else
                        {
                            afterReorderingList.Add(dataArray[i].ToDictionary());
                        }
                    }
                    // Appending the saved items after the first loop puts them behind every
                    // unsaved item.
                    for (int j = 0; j < reorderingList.Count; j++)
                    {
                        afterReorderingList.Add(reorderingList[j]);
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged, and the result holds whatever afterReorderingList
                    // contains at that point.
                    FSLogger.Error($"[CBHome] exception is: {e.Message}");
                }
            }
            // Wrapping the list under "root" and indexing it back out turns the list of
            // dictionaries into a SafeJsonElement array.
            jsonResult.Add("root", afterReorderingList);

            return (ContentsBrowser.Common.DictionaryExtension.ToSafeJsonElement(jsonResult)["root"]);
        }

        /// <summary>
        /// Reads the saved file as one program id per line, and duplicate lines collapse in the
        /// set. A missing file gives an empty set, and a read error keeps the ids read before it.
        /// </summary>
        private HashSet<string> GetProgramIDs()
        {
            FSLogger.Info($"[CBHome] MakeHashSetofProgramID");
            string line = null;
            HashSet<string> s_programIDs = new HashSet<string>();
            try
            {
                string savedFileName = @"/home/owner/share/CBDSavedFile.txt";
                if (File.Exists(savedFileName))
                {
                    using (StreamReader reader = File.OpenText(savedFileName))
                    {
                        while ((line = reader.ReadLine()) != null)
                        {
                            FSLogger.Info($"[CBHome] reader.ToString() == {line}");
                            s_programIDs.Add(line);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"[CBHome] Saved program ID exception = {e.Message}");
            }
            return s_programIDs;
        }

        /// <summary>
        /// Sets the keys ParseData may copy into the dictionary. Called from the constructor and
        /// again from Clear.
        /// </summary>
        private void InitParam()
        {
            this.param.Add("group_id");
            this.param.Add("group_tag");
            this.param.Add("group_title");
        }
    }

    /// <summary>
    /// Plain holder for the group fields. Starting them at "" is what lets the Group_* getters
    /// detect an unfilled value.
    /// </summary>
    public class CollectionData
    {
        public string group_id;
        public string group_tag;
        public string group_title;

        public CollectionData()
        {
            this.group_id = "";
            this.group_tag = "";
            this.group_title = "";
        }
    }
 }
