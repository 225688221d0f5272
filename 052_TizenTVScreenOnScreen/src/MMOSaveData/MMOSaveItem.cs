/*
 * Mutable record for one saved app or source entry: identifiers, display names, version strings
 * and a launch parameter map, all initialised to empty values so a freshly constructed item holds
 * no nulls.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.ScreenOnScreen.MMOSaveData
{
    public class MMOSaveItem
    {
        public String appid = string.Empty;
        public String appname = string.Empty;
        public String storeid = String.Empty;
        public String iconurl = String.Empty;
        public String sourcetype = String.Empty;
        public String serviceid = String.Empty;
        public String major = String.Empty;
        public String minor = String.Empty;
        public String sourcecategory = "";
        public String editname = "";
        public String detectname = "";
        public Dictionary<string, string> launchParam = new Dictionary<string, string>();

        public MMOSaveItem()
        {
        }

    }
}
