/*
 * Holds ambient settings as one JSON object built from a string dictionary, and updates it from
 * three sources: single values from the TV, arrays of change objects from a mobile device, and a
 * saved configvalue.json file. Each update edits the shared customData in place. After
 * NeedToSaveFile(true), ConfigDataFromTV and ConfigDataFromMobile write the whole object back to
 * the file. ReadFile creates the file from memory if it is missing, then merges the file's values
 * over memory.
 */
using LifestyleTextResource.TextResources;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Tizen.TV.LCC.Common;

namespace Tizen.TV.LCC.AmbientHelper
{
    using Log = Tizen.TV.LCC.Common.Log;

    public class CustomSetting
    {
        /// <summary>
        /// Built by plain concatenation, so infoPath must end with a separator: "dir/" gives
        /// "dir/configvalue.json", but "dir" gives "dirconfigvalue.json".
        /// </summary>
        private readonly string filePath;
        private JObject customData;
        private readonly string lightStateKey = "onOff";
        private readonly string lightOnValue = "on";
        private readonly string lightOffValue = "off";
        private readonly string cityKey = "city";
        private readonly string timeKey = "time";
        private bool tvSetting = false;
        private bool mobileSetting = false;
        /// <summary>
        /// False until NeedToSaveFile(true), so updates stay in memory only; ReadFile still writes
        /// a missing file regardless of this flag.
        /// </summary>
        private bool keepSetting = false;
        private static readonly string customKey = "customization";

        public CustomSetting(string infoPath, Dictionary<string, string> data)
        {
            Log.E("Create CustomSetting !");
            filePath = infoPath + "configvalue.json";
            Log.E("Path : " + filePath);

            // Each dictionary entry becomes a string property; mobile updates can only change keys
            // that exist at this point.
            customData = JObject.FromObject(data);
            Log.E("customData created : " + customData.ToString());
        }

        public void ConfigDataFromTV(string type, string value, bool isLCC = false)
        {
            try
            {
                // Unknown keys are rejected unless isLCC is set; then the key is added and
                // overwritten below with the same value.
                if (!customData.ContainsKey(type))
                {
                    if (isLCC)
                    {
                        customData.Add(type, value);
                    }
                    else
                    {
                        Log.E("Type is wrong !");
                        return;
                    }
                }

                Log.E("Before : " + customData[type]);
                // Stored as a string token whatever type was there before, so a city array set
                // here becomes a plain string.
                customData[type] = value;
                Log.E("After : " + customData[type]);

                if (keepSetting)
                {
                    writeFile(customData.ToString());
                }
            }
            catch (Exception e)
            {
                Log.E("Exception : " + e.ToString());
            }
        }

        public string GetData()
        {
            return customData.ToString();
        }

        public string GetDataWithCustomization()
        {
            JObject customWrapper = new JObject
            {
                { customKey, customData },
            };

            return customWrapper.ToString();
        }

        /// <summary>
        /// JObject.Parse throws to the caller when data is not a JSON object; this overload does
        /// not catch it.
        /// </summary>
        public string GetDataWithCustomization(string data)
        {
            JObject paramData = JObject.Parse(data);

            JObject customWrapper = new JObject
            {
                { customKey, paramData },
            };

            return customWrapper.ToString();
        }

        public void ConfigDataFromMobile(JArray configArray)
        {
            bool isLightOnUpdated = false;
            JArray cities = new JArray();

            bool isAlarmTimeUpdated = false;
            string alarmTime = string.Empty;

            // Items that are not objects are skipped. Each object is handled by the first key
            // found in the order onOff, city, time, so further keys in it are ignored; a key
            // holding JSON null still counts as present.
            foreach (JObject config in configArray.Children<JObject>())
            {
                if (config[lightStateKey]?.ToString() != null)
                {
                    Log.E("onOff key is updated!");
                    // The sent value is ignored: the light toggles once after the loop, even if
                    // several onOff entries arrive.
                    isLightOnUpdated = true;
                }
                else if (config[cityKey]?.ToString() != null)
                {
                    Log.E("city key is updated!");
                    // All city entries are gathered so the list is replaced as one array:
                    // {"city":"A"} and {"city":"B"} give ["A","B"].
                    cities.Add(config[cityKey]);
                }
                else if (config[timeKey]?.ToString() != null)
                {
                    Log.E("Time key is updated!");
                    isAlarmTimeUpdated = true;
                    // If several time entries arrive, the last one wins.
                    alarmTime = config[timeKey].ToString();
                }
                else
                {
                    foreach (JProperty prop in config.Properties())
                    {
                        Log.E("prop Name: " + prop.Name);
                        Log.E("prop Value: " + prop.Value?.ToString());

                        // Keys not already present are dropped, unlike ReadFile, which adds them.
                        if (customData.ContainsKey(prop.Name))
                        {
                            Log.E("Before :  " + customData[prop.Name]?.ToString());
                            customData[prop.Name] = prop.Value;
                            Log.E("After :  " + customData[prop.Name]?.ToString());
                        }
                    }
                }
            }

            // The special keys are applied after the loop so each changes once, then the file is
            // written once.
            if (isLightOnUpdated)
            {
                changeLightOnOffData();
            }

            if (cities.Count != 0)
            {
                changeCityList(cities);
            }

            if (isAlarmTimeUpdated)
            {
                updateAlarmData(alarmTime);
            }

            if (keepSetting)
            {
                writeFile(customData.ToString());
            }
        }

        private void changeCityList(JArray cities)
        {
            if (customData.ContainsKey(cityKey))
            {
                Log.E("Before :  " + customData[cityKey]?.ToString());
                // Nothing changes when the city key was not in the starting data.
                customData[cityKey] = cities;
                Log.E("After :  " + customData[cityKey]?.ToString());
            }
        }

        private void changeLightOnOffData()
        {
            try
            {
                Log.E("light on Before :  " + customData[lightStateKey]?.ToString());
                // Any value other than "on" becomes "on". A missing onOff key makes the indexer
                // return null and throws here; the catch leaves the state unchanged.
                if (customData[lightStateKey].ToString() == lightOnValue)
                {
                    customData[lightStateKey] = lightOffValue;
                }
                else
                {
                    customData[lightStateKey] = lightOnValue;
                }

                Log.E("light on After :  " + customData[lightStateKey]?.ToString());
            }
            catch (Exception e)
            {
                Log.E("Throw Exception when change light state : " + e.ToString());
            }
        }

        public void SetControlDevice(bool tv, bool mobile)
        {
            tvSetting = tv;
            mobileSetting = mobile;
        }

        public void NeedToSaveFile(bool saveFile)
        {
            keepSetting = saveFile;
        }

        /// <summary>
        /// Returns the raw file text, or an empty string if creating, reading or parsing fails;
        /// customData then keeps its in-memory values.
        /// </summary>
        public string ReadFile()
        {
            string data = "";

            try
            {
                Log.E("path : " + filePath);
                if (!File.Exists(filePath))
                {
                    Log.E("write data : " + customData.ToString());
                    writeFile(customData.ToString());
                }

                data = File.ReadAllText(filePath);

                JObject fileData = JObject.Parse(data);
                // Every file property is copied, including keys not in the starting dictionary.
                foreach (JProperty prop in fileData.Properties())
                {
                    Log.E("Before :  " + customData[prop.Name]?.ToString());
                    customData[prop.Name] = prop.Value;
                    Log.E("After :  " + customData[prop.Name]?.ToString());
                }
            }
            catch (Exception e)
            {
                Log.E("Exception : " + e.ToString());
            }

            return data;
        }
        /// <summary>
        /// Overwrites the whole file; exceptions are logged and swallowed, so callers carry on with
        /// the in-memory data.
        /// </summary>
        private void writeFile(string data)
        {
            Log.E("Start Writing File : " + data);
            try
            {
                File.WriteAllText(filePath, data);
            }
            catch (UnauthorizedAccessException UAEx)
            {
                Log.E("UnauthorizedAccessException" + UAEx.Message.ToString());
                Log.E(" The caller does not have the required permission.");
            }
            catch (ArgumentException AEx)
            {
                Log.E("ArgumentException" + AEx.Message.ToString());
                Log.E(" path is a zero-length string. ");
            }
            catch (global::System.IO.IOException IOEx)
            {
                Log.E("IOException" + IOEx.Message.ToString());
                Log.E("An I/O error occurred while creating the file.");
            }
            catch (NotSupportedException NSEx)
            {
                Log.E("NotSupportedException" + NSEx.Message.ToString());
                Log.E(" path is in an invalid format.");
            }
            catch (Exception e)
            {
                Log.E("Exception : " + e.Message.ToString());
            }
        }

        private void updateAlarmData(string time)
        {
            // An empty time is stored as is, clearing the alarm.
            if (time == string.Empty)
            {
                Log.E("Empty time received, stop alarm");
                customData[timeKey] = time;
            }
            else
            {
                DateTime now = DateTime.Now;
                // Parsing only hours and minutes gives today's date; the hour may have one or two
                // digits ("8:30" or "08:30"). Any other format keeps the stored time, so the other
                // changes are still saved.
                if (!DateTime.TryParseExact(time, "H:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime alarmTime))
                {
                    Log.E("Wrong time received : " + time);
                    return;
                }

                // A time not later than now moves to tomorrow: at 14:00, "8:30" gives tomorrow
                // 08:30 and "15:00" gives today. Since now includes seconds, "8:30" received at
                // 08:30:10 also gives tomorrow.
                if (now.Ticks >= alarmTime.Ticks)
                {
                    alarmTime = alarmTime.AddDays(1);
                }

                // Quoted slashes keep a literal "/" whatever the current culture's date separator;
                // the day comes before the month.
                customData[timeKey] = alarmTime.ToString("dd'/'MM'/'yyyy HH:mm");
                Log.E("Alarm time: " + customData[timeKey]);
            }
        }
    }
}
