/*
 * Keeps a few UI settings as one JSON object string: reads parse CommonConfig.GetUIDataStorage,
 * and writes serialize the whole object back to the vconf key VCONF_UI_DATA_STORAGE. Reading a key
 * that is missing or empty makes AddUIDataStorage write that key's default, then re-reads once.
 * Saving only updates keys the object already holds. Each method reparses the full string, and any
 * parse or write exception is logged and turned into failure.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace MSView.Common
{
    internal static class UIDataStorage
    {
        public static readonly string KEY_SOUND_DISTRIBUTION_MAIN_LEVEL = "sound_distribution_main_level";
        public static readonly string KEY_PIP_POSITION = "pip_position";
        public static readonly string KEY_RECENTLY_USED_GRAPHIC_APP_ID = "recently_used_graphic_app_id";
        private static readonly string VCONF_UI_DATA_STORAGE = "db/multiscreen/ui_data_storage";

        /// <summary>
        /// Only keys listed here can be added. For a key whose default is empty, a read of a
        /// missing key adds "", and the retry reads "" and reports Fail, so it fails until a value
        /// is saved.
        /// </summary>
        private static readonly Dictionary<string, string> KeyToDefaultValueMap = new Dictionary<string, string> {
            { KEY_SOUND_DISTRIBUTION_MAIN_LEVEL, "" },
            { KEY_PIP_POSITION, "" },
            { KEY_RECENTLY_USED_GRAPHIC_APP_ID, "com.quavilor.tv.weather-mv" },
        };

        public enum ParseStatus
        {
            Success,
            Fail
        };

        /// <summary>
        /// The retry flag limits recursion to one extra level, because the inner call passes false.
        /// </summary>
        public static ParseStatus GetUIDataFromStorage(string key, out string data, bool retry = true)
        {
            FSLogger.Error("GetUIDataFromStorage " + key);
            string uiDataStorage = CommonConfig.GetUIDataStorage;

            if (string.IsNullOrEmpty(uiDataStorage))
            {
                data = string.Empty;
                FSLogger.Error("GetUIDataFromStorage Fail because value is null or empty");
                return ParseStatus.Fail;
            }

            try
            {
                JObject jObject = JObject.Parse(uiDataStorage);
                string parsedData;

                // A present key with an empty value also falls through; AddUIDataStorage then
                // returns early because the key exists, so the retry reads the same empty value.
                if (jObject.TryGetValue(key, out JToken value))
                {
                    // For a JSON string this yields its raw text; for an object or array it yields
                    // JSON text.
                    parsedData = value?.ToString();
                    if (!string.IsNullOrEmpty(parsedData))
                    {
                        data = parsedData;
                        FSLogger.Error("GetUIDataFromStorage Success " + data);
                        return ParseStatus.Success;
                    }
                }

                AddUIDataStorage(key);

                if (retry)
                {
                    // Whether the retry sees the default just added depends on
                    // CommonConfig.GetUIDataStorage returning the value written to vconf.
                    if (GetUIDataFromStorage(key, out parsedData, false) == ParseStatus.Success)
                    {
                        data = parsedData;
                        FSLogger.Error("GetUIDataFromStorage Retry Success " + data);
                        return ParseStatus.Success;
                    }
                    FSLogger.Error("GetUIDataFromStorage Retry Fail");
                }

                data = string.Empty;
                FSLogger.Error("GetUIDataFromStorage Fail because parsed data is null or empty");
                return ParseStatus.Fail;
            }
            catch (Exception e)
            {
                // Invalid JSON ends here, and the method returns Fail with an empty string.
                FSLogger.Error("GetUIDataFromStorage Fail " + e.Message);
            }

            data = string.Empty;
            return ParseStatus.Fail;
        }

        /// <summary>
        /// A key not yet in the stored object is not created here; it must first be added, for
        /// example by a GetUIDataFromStorage call for that key.
        /// </summary>
        public static void SaveUIDataToStorage(string key, string data)
        {
            string uiDataStorage = CommonConfig.GetUIDataStorage;
            FSLogger.Error("SaveUIDataToStorage " + key + " : " + data);

            if (string.IsNullOrEmpty(uiDataStorage))
            {
                data = string.Empty;
                FSLogger.Error("SaveUIDataToStorage Fail because value is null or empty");
                return;
            }

            try
            {
                JObject jObject = JObject.Parse(uiDataStorage);

                if (!jObject.ContainsKey(key))
                {
                    FSLogger.Error("SaveUIDataToStorage Fail because there is no " + key);
                    return;
                }
                // Writes the value as a JSON string, whatever its content, replacing the old
                // token.
                jObject[key] = data;
                Vconf.SetString(VCONF_UI_DATA_STORAGE, JsonConvert.SerializeObject(jObject));
                FSLogger.Error("SaveUIDataToStorage Success");
            }
            catch (Exception e)
            {
                FSLogger.Error("SaveUIDataToStorage Fail to set " + VCONF_UI_DATA_STORAGE + ". error : " + e.Message);
            }
            return;
        }

        /// <summary>
        /// Writes a default only when the key is defined in KeyToDefaultValueMap, storage is
        /// non-empty and the key is absent; an existing value is never overwritten.
        /// </summary>
        private static void AddUIDataStorage(string key)
        {
            if(!KeyToDefaultValueMap.ContainsKey(key))
            {
                FSLogger.Error(key + " is undefined key.");
                return;
            }

            string uiDataStorage = CommonConfig.GetUIDataStorage;

            if (string.IsNullOrEmpty(uiDataStorage))
            {
                FSLogger.Error("AddUIDataStorage Fail because value is null or empty");
                return;
            }
            
            try
            {
                JObject jObject = JObject.Parse(uiDataStorage);

                if (jObject.ContainsKey(key))
                {
                    FSLogger.Error("AddUIDataStorage Fail because there is already " + key);
                    return;
                }

                // The map is never changed after initialization, so after the check above this
                // lookup finds the key.
                if (!KeyToDefaultValueMap.TryGetValue(key, out string value))
                {
                    FSLogger.Error("AddUIDataStorage Fail because there is no defined data of " + key);
                    return;
                }

                jObject[key] = value;
                Vconf.SetString(VCONF_UI_DATA_STORAGE, JsonConvert.SerializeObject(jObject));
                FSLogger.Error("SaveUIDataToStorage Success");
            }
            catch (Exception e)
            {
                FSLogger.Error("SaveUIDataToStorage Fail to set " + VCONF_UI_DATA_STORAGE + ". error : " + e.Message);
            }

            return;
        }
    }
}
