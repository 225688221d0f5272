/*
 * Reads and writes AppConfigData as indented JSON in config.json in the app cache directory. Load
 * parses the file and rebuilds the object field by field. On any exception, such as a missing
 * file, bad JSON or a missing key, it logs the error, writes a fresh default config over the file
 * and returns it. Save serializes the whole object with Newtonsoft's default property names, which
 * are the keys DeserializeJson expects. A static lock keeps reads and writes from overlapping.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZenlaLix.Common;
using System;
using System.Collections.Concurrent;
using System.IO;
using RendaVan.Config.Data;
using ZenlaLix.Enum;
using Tizen.Applications;

namespace RendaVan.Config.Internal
{
    class AppConfigFileIO : IConfigIO<AppConfigData>
    {
        /// <summary>
        /// Built in the static initializer, so Application.Current must already be available when
        /// this class is first used.
        /// </summary>
        private static readonly string configPath = Application.Current.DirectoryInfo.Cache + "/config.json";
        private static readonly object locker = new object();

        public AppConfigData Load()
        {
            Logger.Start();

            try
            {
                Logger.Debug("configPath : " + configPath);
                lock (locker)
                {
                    var json = JObject.Parse(File.ReadAllText(configPath));
                    return DeserializeJson(json);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed on loading " + configPath);
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);

                // The default is saved at once, so an unreadable file is overwritten and its old
                // contents are lost. If that save fails, the failure is only logged, and the
                // default is still returned.
                var newConfig = new AppConfigData();
                this.Save(newConfig);
                return newConfig;
            }
        }

        public void Save(AppConfigData config)
        {
            Logger.Start();

            try
            {
                Logger.Debug("configPath : " + configPath);
                lock (locker)
                {
                    File.WriteAllText(configPath, JsonConvert.SerializeObject(
                        config, Formatting.Indented));
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed on saving " + configPath);
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);
            }
        }

        /// <summary>
        /// Required keys are CurrentServer with IoTCloudServer, UIMetaServer and PluginServer,
        /// MultiviewData with CameraId and CameraName, CurrentLoginUserUId, and
        /// LastSelectedComponent. A missing one makes the indexer give null and the following
        /// access throw, which Load turns into a reset. Empty server values are later replaced from
        /// system state by the CurrentServer constructor.
        /// </summary>
        private AppConfigData DeserializeJson(JObject json)
        {
            JToken currentServerJson = json["CurrentServer"];
            string iotCloudServer = currentServerJson["IoTCloudServer"].ToString();
            string uiMetaserver = currentServerJson["UIMetaServer"].ToString();
            string pluginServer = currentServerJson["PluginServer"].ToString();

            JToken multiviewData = json["MultiviewData"];
            string cameraDeviceId = multiviewData["CameraId"].ToString();
            string cameraDeviceName = multiviewData["CameraName"].ToString();

            // 기본 설정
            var result = new AppConfigData()
            {
                CurrentLoginUserUId = json["CurrentLoginUserUId"].ToString(),
                LastSelectedComponent = json["LastSelectedComponent"].ToString(),
                CurrentServer = new CurrentServer(iotCloudServer, uiMetaserver, pluginServer),
                MultiviewData = new MultiviewData(cameraDeviceId, cameraDeviceName)
            };


            // UserConfigs is optional. If it is absent or not an object, the result keeps its
            // empty map.
            var userConfigsJson = json["UserConfigs"] as JObject;
            if (userConfigsJson != null)
            {
                foreach (var item in userConfigsJson)
                {
                    var uId = item.Key;

                    // Each uid gets a fresh inner map. It is filled only after TryAdd succeeds, so
                    // a failed add leaves no half-filled entry.
                    ConcurrentDictionary<string, CurrentConfig> configMap = new ConcurrentDictionary<string, CurrentConfig>();
                    if (result.UserConfigs.TryAdd(uId, configMap))
                    {
                        var configsByServer = item.Value as JObject;
                        if (configsByServer != null)
                        {
                            // Each inner key is an IoT cloud server value, the key
                            // GetOrCreateUserConfig looks up with CurrentServer.IoTCloudServer.
                            foreach (var eachConfigToken in configsByServer)
                            {
                                // All four fields are read without checks. A missing one throws,
                                // and the whole load falls back to defaults.
                                var currentConfig = new CurrentConfig()
                                {
                                    PresetMovieSceneId = eachConfigToken.Value["PresetMovieSceneId"].ToString(),
                                    PresetGameSceneId = eachConfigToken.Value["PresetGameSceneId"].ToString(),
                                    LastSelectedLocationId = eachConfigToken.Value["LastSelectedLocationId"].ToString(),
                                    FavoriteSync = (bool)eachConfigToken.Value["FavoriteSync"],
                                };
                                // A duplicate server key under one uid keeps the first entry and
                                // logs the whole user object.
                                if (!configMap.TryAdd(eachConfigToken.Key, currentConfig))
                                {
                                    Logger.Error(string.Format("Can not add data. token : {0}", item.Value));
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
