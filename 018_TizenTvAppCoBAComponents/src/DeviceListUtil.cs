/*
 * Keeps a JSON device list in one system config value and edits it in place. GetDeviceListVconf
 * reads the stored text, or builds a default object when the read fails or the text is empty.
 * ParsingJson picks the JSON key for a device type and parses that text. Each public writer then
 * changes only that key, either to a true/false flag or to an array of id and pcName entries, and
 * writes the whole object back. The connection-history setting is a separate value, read and
 * written as the text "true" or "false".
 */
namespace Tizen.Tv.App.CoBA.Components
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using Tizen.Tv.App.CoBA.Components.PConScreen;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;

    /// <summary>
    /// DeviceListUtil
    /// Util class of device list page
    /// </summary>
    internal class DeviceListUtil
    {
        private static readonly object autolock = new object();

        public static string GetDeviceListVconf()
        {
            string strVconf = null;

            // A failed read and a zero-length value are treated alike: both yield the default
            // object, so callers get JSON text rather than an empty string.
            if (!SystemConfigUtil.Instance.GetVconfDeviceList(out strVconf) || strVconf.Length == 0)
            {
                FSLogger.Debug("DeviceList is empty, create default list");
                // Every device key starts as false; the update methods later replace a key with a
                // new flag or with an array of entries.
                JObject jsonObj = new JObject
                {
                    {"version", "1.0.0"},
                    {"dex", false},
                    {"remotepc", false},
                    {"sourceList", false},
                    {"webapp", false},
                    {"easyconn", false},
                    {"count", 0 }
                };
                strVconf = jsonObj.ToString(Formatting.None);
            }

            return strVconf;
        }

        static JObject ParsingJson(DEVICE_TYPE deviceType, out string dType)
        {
            string strVconf = null;
            string arrayType = null;
            JObject jsonData = null;

            // Only easy connection and DeX map to keys; any other type leaves dType null.
            switch (deviceType)
            {
                case DEVICE_TYPE.DEVICE_TYPE_EASY_CONNECTION:
                    dType = "easyconn";
                    break;
                case DEVICE_TYPE.DEVICE_TYPE_DEX:
                    dType = "dex";
                    break;
                default:
                    dType = null;
                    break;
            }

            strVconf = GetDeviceListVconf();

            FSLogger.Error("[yyj] " + strVconf.ToString());

            if (strVconf.Length == 0)
            {
                return jsonData;
            }
            // The whole stored object is parsed, so each writer changes one key and writes every
            // other key back untouched.
            jsonData = JObject.Parse(strVconf);
            return jsonData;
        }

        public static void RemoveDeviceListVconf(DEVICE_TYPE deviceType, int pcId)
        {
            string strType = null;
            JObject jsonData = null;
            JArray jsonDataArray = null;

            jsonData = ParsingJson(deviceType, out strType);
            if (jsonData == null)
            {
                FSLogger.Error(string.Format("jsonData is {0}", jsonData));
                return;
            }
            // The key can hold a boolean flag or an array; a flag's text has no digits, so it
            // never passes the id test below and is written back as it was.
            if (jsonData.ContainsKey(strType))
            {
                // This is a text test on the whole value, so it only gates the loop: for pcId 1,
                // an array holding only id 12 passes, the loop finds no exact match, and the array
                // is written back unchanged.
                if (jsonData[strType].ToString().Contains(pcId.ToString()))
                {
                    JArray jarrArrayPC = JArray.Parse(jsonData[strType].ToString());
                    if (jarrArrayPC != null)
                    {
                        int idx = 0;
                        foreach (var item in jarrArrayPC)
                        {
                            // Ids are compared as strings, and only the first matching entry is
                            // removed.
                            if (item["id"].ToString() == pcId.ToString())
                            {
                                jarrArrayPC.RemoveAt(idx);
                                // Leaving the loop at once keeps idx tied to the entry just found
                                // and stops enumeration over an array that has just changed.
                                break;
                            }
                            idx++;
                        }
                        jsonData[strType] = jarrArrayPC;
                    }
                }
            }

            FSLogger.Error("[yyj] " + jsonData.ToString());

            // The object is written back even when nothing was removed or the key was missing.
            SystemConfigUtil.Instance.SetVconfDeviceList(jsonData.ToString());
        }

        public static void UpdateDeviceListVconf(DEVICE_TYPE deviceType, int id, string pcName)
        {
            JObject jsonData = null;
            string strType = null;

            jsonData = ParsingJson(deviceType, out strType);
            if (jsonData == null)
            {
                FSLogger.Error(string.Format("jsonData is {0}", jsonData));
                return;
            }
            JArray jsonDataArray = null;
            JArray outputArray = new JArray();
            // When the key is missing, no entry is added, but the object is still written back
            // below.
            if (jsonData.ContainsKey(strType))
            {
                // This text test spans the whole value, so a name found anywhere in it, even
                // inside a longer name, stops the add with nothing written.
                if (jsonData[strType].ToString().Contains(pcName))
                {
                    FSLogger.Error("[yyj] already exists " + pcName);
                    return;
                }

                // A key that still holds a flag starts a new array: from the default list,
                // easyconn false becomes [{"id":id,"pcName":pcName}] on the first add.
                JArray jarrArrayPC = jsonData[strType].Type == JTokenType.Array ? JArray.Parse(jsonData[strType].ToString()) : new JArray();
                if (jarrArrayPC != null)
                {
                    foreach (var item in jarrArrayPC)
                    {
                        // Entries are rebuilt with only id and pcName, so any other fields on
                        // stored entries are dropped.
                        outputArray.Add(new JObject()
                        {
                            { "id", item["id"]},
                            { "pcName", item["pcName"]}
                        });
                    }
                }
                outputArray.Add(new JObject()
                {
                    { "id", id},
                    { "pcName", pcName }
                });
                jsonData[strType] = outputArray;
            }
            FSLogger.Error("[yyj] " + jsonData.ToString());
            SystemConfigUtil.Instance.SetVconfDeviceList(jsonData.ToString());
        }

        public static void UpdateDeviceListVconf(DEVICE_TYPE deviceType, bool isContain = false)
        {
            string strType = null;
            JObject jsonData = null;

            jsonData = ParsingJson(deviceType, out strType);
            if (jsonData == null)
            {
                FSLogger.Error(string.Format("jsonData is {0}", jsonData));
                return;
            }

            if (jsonData.ContainsKey(strType))
            {
                // Writing a flag replaces whatever the key held, including an array of entries
                // added by the other overload.
                jsonData[strType] = isContain;
            }

            FSLogger.Error("[yyj] " + jsonData.ToString());
            SystemConfigUtil.Instance.SetVconfDeviceList(jsonData.ToString());
        }

        /// <summary>
        /// Reads the connection-history setting, kept apart from the device list, and true is
        /// returned only when it equals "true" exactly.
        /// </summary>
        public static bool CheckConnHistory()
        {
            string strVconf = null;

            if (!SystemConfigUtil.Instance.GetVconfConnHistory(out strVconf) || strVconf.Length == 0)
            {
                FSLogger.Debug("DeviceList is empty, create default list");
                return false;
            }

            if (strVconf == "true")
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Writes "true" or "false" to the connection-history setting, leaving the device list's
        /// JSON as it is; always returns true.
        /// </summary>
        public static bool SetConnHistory(bool val)
        {
            var strTmp = val ? "true" : "false";

            SystemConfigUtil.Instance.SetVconfConnHistory(strTmp);             
            return true;
        }        
    }
}
