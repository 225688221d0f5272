/*
 * Persists PPConfigData as indented JSON in pp_config.json in the app cache directory, following
 * the same pattern as AppConfigFileIO. Load parses the file and rebuilds the object by hand. Any
 * exception is logged, and a fresh default is saved and returned. Save writes the whole object
 * under a static lock. The JSON shape is PPConfigs, then uid, then an object with CalmTechAgree
 * and PPAgreementInfos, then country code, then an array of agreement records.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RendaVan.Config.Data;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;

namespace RendaVan.Config.Internal
{
    class PPConfigFileIO : IConfigIO<PPConfigData>
    {
        /// <summary>
        /// Built in the static initializer, so Application.Current must exist when this class is
        /// first used.
        /// </summary>
        private static readonly string configPath = Application.Current.DirectoryInfo.Cache + "/pp_config.json";
        private static readonly object locker = new object();

        public PPConfigData Load()
        {
            Logger.Start();

            try
            {
                Logger.Debug("configPath : " + configPath);
                lock (locker)
                {
                    JObject jsonFile = JObject.Parse(File.ReadAllText(configPath));

                    Logger.Debug(string.Format("json properties : {0}", jsonFile.Count));

                    return DeserializeJson(jsonFile);
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed on loading " + configPath);
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);

                // The file is overwritten with defaults, so every stored agreement record in it is
                // lost.
                var newConfig = new PPConfigData();
                this.Save(newConfig);
                return newConfig;
            }

        }

        public void Save(PPConfigData config)
        {
            Logger.Start();

            try
            {
                Logger.Debug("configPath : " + configPath);
                lock (locker)
                {
                    File.WriteAllText(configPath,
                        JsonConvert.SerializeObject(config, Formatting.Indented)
                        );
                }
            }
            catch (Exception e)
            {
                Logger.Error("Failed on saving " + configPath);
                Logger.Error(e.Message);
                Logger.Error(e.StackTrace);
            }
        }

        private PPConfigData DeserializeJson(JObject json)
        {
            var result = new PPConfigData();
            // PNSkipped is read only when RegionDataSaveDate is present, so a file without the
            // date keeps the default false. Even when it is read, the setter keeps the value only
            // when IsChinaSet() is true.
            if(json.ContainsKey("RegionDataSaveDate"))
            {
                result.RegionDataSaveDate = json.Value<string>("RegionDataSaveDate");
                result.PNSkipped = json.Value<bool>("PNSkipped");
            }


            // PPConfigs is optional. If it is absent or not an object, the result has no users.
            var ppConfigs = json["PPConfigs"] as JObject;
            if (ppConfigs != null)
            {
                foreach (var item in ppConfigs)
                {
                    var uId = item.Key;
                    var ppConfig = new CurrentPPConfig();
                    // The CurrentPPConfig is registered before it is filled. A uid whose value is
                    // not an object still ends up with an empty entry and CalmTechAgree false.
                    if (result.PPConfigs.TryAdd(uId, ppConfig))
                    {
                        var configsByServer = item.Value as JObject;

                        if (configsByServer != null)
                        {
                            ppConfig.CalmTechAgree = configsByServer["CalmTechAgree"].Value<bool>();

                            var ppAgrees = configsByServer["PPAgreementInfos"] as JObject;

                            if (ppAgrees != null)
                            {
                                foreach (var checkPointItem in ppAgrees)
                                {
                                    List<PPAgreementInfo> agreeInfos = new List<PPAgreementInfo>();
                                    // The country list is registered before it is filled, so a
                                    // country whose value is not an array still gets an empty
                                    // list.
                                    ppConfig.PPAgreementInfos.TryAdd(checkPointItem.Key, agreeInfos);
                                    var jsonArray = checkPointItem.Value as JArray;

                                    if (jsonArray != null)
                                    {
                                        foreach (var eachConfigToken in jsonArray)
                                        {
                                            // Array items that are not JSON objects are skipped
                                            // without logging.
                                            var jsonObj = eachConfigToken as JObject;
                                            if (jsonObj != null)
                                            {
                                                // CheckTime is kept as the stored text, not parsed.
                                                // PPType is read as the token's text and turned back
                                                // into the enum by GetPPType.
                                                var info = new PPAgreementInfo()
                                                {
                                                    Agree = jsonObj["Agree"].Value<bool>(),
                                                    PPVersion = jsonObj["PPVersion"].ToString(),
                                                    CheckTime = jsonObj["CheckTime"].ToString(),
                                                    PPType = jsonObj["PPType"].ToString().GetPPType(),
                                                };
                                                agreeInfos.Add(info);
                                            }
                                        }
                                    }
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
