/*
 * Keeps a persisted key-value settings store that takes changes from the TV side and from pushed
 * mobile config. Init, which acts only once, registers for MobileControl config changes and then
 * replays the saved JSON file, raising tvSettingChanged for each stored key; subscribers attached
 * after Init miss that replay. Every change, whether from OnChangeTVSetting or from each property
 * of each object in a pushed array, raises the event, replaces the key in configJObject and
 * rewrites the whole file. The finalizer unregisters the mobile handler only if Init ran.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.Applications;
using Tizen.TV.LCC.Common;
using Tizen.TV.LCC.Common.Mobile;

namespace Tizen.TV.LCC.LCCPlayer.Common
{
    using Log = Tizen.TV.LCC.Common.Log;

    public class TVSetting
    {
        public delegate void TVSettingChanged(string item, string value);
        public event TVSettingChanged tvSettingChanged = null;
            
        private readonly string optionPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted + "configvalue.json";

        /// <summary>
        /// Starts empty, so if no file exists yet, the first save writes only the changed key.
        /// </summary>
        private JObject configJObject = new JObject();
        private const string TAG = "LCC";
        private bool isInit = false;

        public TVSetting() { }
        ~TVSetting()
        {
            if (isInit)
            {
                MobileControl.Instance.RemoveConfigChangedEvent(OnChangeMobileConfig);
            }
        }

        public void Init()
        {
            if (!isInit)
            {
                MobileControl.Instance.SetConfigChangedEvent(OnChangeMobileConfig);
                LoadConfig();
                isInit = true;
            }
        }

        public void OnChangeTVSetting(string type, string value)
        {
            Log.E("OnChangeTVSetting type[" + type + "] value[" + value + "]", TAG);
            SetConfigSetting(type, value);            
        }

        private void OnChangeMobileConfig(JArray configArr)
        {
            Log.E("OnChangeMobileConfig : " + configArr.ToString(), TAG);
            var j_config = configArr.Children<JObject>();
            foreach (JObject config in j_config)
            {
                Log.E("OnChangeMobileConfig : config[" + config.ToString() + "]", TAG);
                foreach (KeyValuePair<String, JToken> configValuePair in config)
                {
                    // String values arrive as their plain text, while other JSON values arrive as
                    // their JToken text.
                    SetConfigSetting(configValuePair.Key, configValuePair.Value.ToString());
                }
            }
        }

        private void SetConfigSetting(string type, string value)
        {
            try
            {
                Log.E("SetConfigSetting type[" + type + "] value[" + value + "]", TAG);
                // The event fires before storing; if a handler throws, the catch is reached and
                // the value is neither stored nor written.
                tvSettingChanged?.Invoke(type, value);
                if (configJObject.ContainsKey(type))
                {
                    configJObject.Remove(type);
                }
                // The key is removed first because JObject.Add throws on a duplicate key; for
                // example, an existing "a" set to "2" ends up as a single "a":"2".
                configJObject.Add(type, value);
                File.WriteAllText(optionPath, configJObject.ToString());
                Log.E("SaveToFile Type : " + optionPath.ToString(), TAG);
			}
            catch (Exception e)
            {
                Log.E("SaveToFile Error : " + optionPath, TAG);
                Log.E(e.ToString(), TAG);
            }
        }

        private void LoadConfig()
        {
            // With no file, no events are raised and the store stays empty.
            if (!File.Exists(optionPath))
            {
                return;
            }

            try
            {
                var jsonString = File.ReadAllText(optionPath);
                // If parsing throws, the earlier object stays in place and no events are raised.
                configJObject = JObject.Parse(jsonString);

                foreach (KeyValuePair<String, JToken> pair in configJObject)
                {
                    tvSettingChanged?.Invoke(pair.Key, pair.Value.ToString());
                }

            }
            catch (Exception e)
            {
                Log.E("LoadFromFile Error : " + optionPath, TAG);
                Log.E(e.Message.ToString(), TAG);
            }
        }
    }
}
