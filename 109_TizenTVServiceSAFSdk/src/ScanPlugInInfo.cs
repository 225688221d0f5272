/*
 * Collects plugin declarations from installed apps' metadata into a JSON cache, with one entry per
 * plugin type. Init scans only once per process, guarded by a static flag; DLLInfoLoader then
 * reads CacheJsonData and turns the entries into plugin descriptions. Each cached value is a JSON
 * array string whose objects carry the declaring app ID and the plugin type along with the module
 * fields from the metadata.
 */
using System;
using Tizen.Applications;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.SAFSdk
{
    public class ScanPlugInInfo
    {
        private ApplicationInfoFilter filter = null;

        private readonly string[] safDllType = { "uiplugin", "utilityplugin" };

        private JObject cacheJsonData = new JObject();

        public JObject CacheJsonData => cacheJsonData;

        public static ScanPlugInInfo Instance => instance;

        private ScanPlugInInfo()
        {
            filter = new ApplicationInfoFilter();
            // Restricts the installed-app query to apps whose package app type property matches
            // this value.
            filter.Filter.Add("PACKAGE_INFO_PROP_APP_TYPE", "dotnet-inhouse");
        }

        public void Init()
        {
            SAFLogger.Log("isSaved = " + isSaved);
            if (!isSaved)
            {
                SaveMetaData();
            }
        }

        public void SaveMetaData()
        {
            SAFLogger.Log();

            // Blocks on the asynchronous query until the app list is available.
            var apps = ApplicationManager.GetInstalledApplicationsAsync(filter).Result;
            var jArray = new JArray();
            for (int i = 0; i < safDllType.Length; ++i)
            {
                // One array is reused for both types. Clearing it is safe because each pass stores
                // a string copy at the end.
                jArray.Clear();
                var safDLLTypeKey = "http://developer.quavilor.com/tizen/metadata/support-saf-external-" + safDllType[i];
                foreach (var app in apps)
                {
                    if (app.Metadata.ContainsKey(safDLLTypeKey))
                    {
                        SAFLogger.Log("metadata key = " + safDLLTypeKey);
                        string value;
                        app.Metadata.TryGetValue(safDLLTypeKey, out value);
                        SAFLogger.Log("appid = " + app.ApplicationId + " value = " + value);
                        // The metadata value must be a JSON array of objects; any other shape
                        // throws, and nothing in this method catches the exception.
                        var moduleInfos = JsonConvert.DeserializeObject<JArray>(value);
                        foreach (JObject moduleInfo in moduleInfos)
                        {
                            var externalDLLInfo = new JObject();
                            externalDLLInfo["appID"] = app.ApplicationId;
                            externalDLLInfo["dlltype"] = safDllType[i];
                            externalDLLInfo["moduleName"] = moduleInfo["moduleName"];
                            externalDLLInfo["libName"] = moduleInfo["libName"];
                            externalDLLInfo["className"] = moduleInfo["className"];
                            externalDLLInfo["libPath"] = moduleInfo["libPath"];
                            jArray.Add(externalDLLInfo);
                        }
                    }
                }

                SAFLogger.Log("Count = " + jArray.Count);
                SAFLogger.Log("Value = " + jArray.ToString());
                cacheJsonData[safDLLTypeKey] = jArray.ToString();
            }
            // Set only after both types succeed, so a scan that throws is retried on the next
            // Init.
            isSaved = true;
        }

        private static ScanPlugInInfo instance = new ScanPlugInInfo();
        private static bool isSaved = false;
    }
}
