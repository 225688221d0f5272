/*
 * Loads a JSON file that lists virtual screens by name and index into one shared name-to-index
 * table, and answers lookups in both directions. MakeVSMap must run before the other members,
 * because the table is created there.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.ScreenOnScreen.VirtualScreen
{
    class VSDataJson
    {
        /// <summary>
        /// Matches the file's top-level vsdatalist array; each entry gives a name and an index.
        /// </summary>
        public List<VSData> vsdatalist = null;
    }

    class VSData
    {
        public string name = null;

        public int index = 0;
    }

    public class VirtualScreenMap : Singleton<VirtualScreenMap>
    {
        private Dictionary<string, int> vsmap = null;
        public string MapPath { get; private set; } = null;
        private VirtualScreenMap()
        {
            
        }

        public delegate void func(string name, int index);

        public void MakeVSMap(string path)
        {
            this.MapPath = path;
            // Each call starts a new table, so reloading drops earlier entries.
            this.vsmap = new Dictionary<string, int>();

            string vsmapData = string.Empty;
            FSLogger.Info("Path : " + this.MapPath);
            try
            {
                vsmapData = File.ReadAllText(this.MapPath);
            }
            catch (global::System.Exception err)
            {
                // A read failure is logged and leaves the text empty. A null deserialize result is
                // then treated as an empty list.
                FSLogger.Exception(new global::System.Exception("Fail to load file err:" + err.Message));
            }

            VSDataJson obj = JsonConvert.DeserializeObject<VSDataJson>(vsmapData);
            foreach (VSData data in obj?.vsdatalist ?? new List<VSData>())
            {
                FSLogger.Info($"{data.name}|{data.index}");
                // Add throws on a duplicate name. Duplicate indexes are accepted, and
                // VirtualScreenName then returns the first match found.
                this.vsmap.Add(data.name, data.index);
            }
        }

        public void Foreach(func f)
        {
            foreach (KeyValuePair<string, int> kv in vsmap)
            {
                f(kv.Key, kv.Value);
            }
        }

        /// <summary>
        /// Scans every entry for the index; returns null when none matches.
        /// </summary>
        public string VirtualScreenName(int index)
        {
            foreach (KeyValuePair<string, int> kv in vsmap)
            {
                if (kv.Value == index)
                    return kv.Key;
            }
            return null;
        }
        public int VirtualScreenIndex(string name)
        {
            // Throws KeyNotFoundException for an unknown name; IsExistbyName can be used to check
            // first.
            return vsmap[name];
        }

        public bool IsExistbyIndex(int index)
        {
            return vsmap.ContainsValue(index);
        }
        public bool IsExistbyName(string name)
        {
            return vsmap.ContainsKey(name);
        }
    }
}
