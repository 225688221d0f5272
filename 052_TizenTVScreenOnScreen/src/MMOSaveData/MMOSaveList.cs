using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tizen.TV.ScreenOnScreen.MMOSaveData
{
    public class MMOSaveList
    {
        public String version;
        // The version of CPP layout data
        public int factory_version;
        // The version of number of applications while parsing or receiving launch info data in runtime.
        public int service_version;
        // The mode about that mmo playlist uses lastest saved app or not.
        public bool autosave_enabled;
        /// <summary>
        /// Serialized as "savelist" in JSON, while the field is named list in code.
        /// </summary>
        [JsonProperty("savelist")]
        public List<MMOSaveData> list = new List<MMOSaveData>();

        /// <summary>
        /// Autosave is off for every list this constructor creates, and version is left null.
        /// </summary>
        public MMOSaveList(int factory_version, int service_version)
        {
            this.factory_version = factory_version;
            this.service_version = service_version;
            autosave_enabled = false;
        }
    }
}
