/*
 * Loads and stores settings objects as Json.NET strings under a configuration key. In both
 * directions, the far-field key goes through VoiceAppConfigAPI and every other key through
 * VConfKeyControl string storage. Initialize tries LoadConfig first, and if nothing usable is
 * stored it writes the caller's current value under the key.
 */
using System;
using Newtonsoft.Json;
using Tizen.TV.VoiceAppConfig;

namespace com.quavilor.tv.VoiceInstant.Common
{
    public class BaseSettings
    {
        public void Initialize<T>(string key, ref T settings)
        {
            // On a miss, settings keeps the values the caller passed in, and those values are what
            // gets saved. The JSON built here is only logged.
            if (!LoadConfig<T>(key, ref settings))
            {
                string json = Serialize(settings);
                VoiceInstantLogger.I("json:" + json);
                SaveConfig(key, settings);
            }
        }

        public bool LoadConfig<T>(string key, ref T settings)
        {
            try
            {
                // A null or empty key skips all the work and still returns true, leaving settings
                // unchanged.
                if (!String.IsNullOrEmpty(key))
                {
                    string jsonSettings = String.Empty;

                    if (key.Equals(VConfKeyControl.ASSISTANT_FARFIELD))
                    {
                        jsonSettings = VoiceAppConfigAPI.GetInstance().GetVaFarfieldStatus();
                    }
                    else
                    {
                        jsonSettings = VConfKeyControl.GetString(key);
                    }

                    if (String.IsNullOrEmpty(jsonSettings))
                    {
                        return false;
                    }
                    else
                    {
                        // Malformed JSON throws, ends in the catch and returns false. Stored JSON
                        // of null sets a reference-type settings to null.
                        Deserialize(ref settings, jsonSettings);
                    }
                }
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
                return false;
            }

            return true;
        }

        public void SaveConfig(string key, object value)
        {
            try
            {
                if (!String.IsNullOrEmpty(key))
                {
                    if (key.Equals(VConfKeyControl.ASSISTANT_FARFIELD))
                    {
                        VoiceAppConfigAPI.GetInstance().SetVaFarfieldStatus(Serialize(value));
                    }
                    else
                    {
                        VConfKeyControl.SetString(key, Serialize(value));
                    }
                }
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
            }
        }

        private string Serialize(object settings)
        {
            string json = JsonConvert.SerializeObject(settings);
            return json;
        }

        private void Deserialize<T>(ref T settings, string json)
        {
            settings = JsonConvert.DeserializeObject<T>(json);
        }
    }
}
