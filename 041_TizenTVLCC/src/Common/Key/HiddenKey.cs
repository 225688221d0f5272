/*
 * Detects hidden remote-key sequences and flips a named on/off flag each time a sequence is
 * entered the required number of times in a row. Callers register sequences with AddHiddenKeys,
 * feed each pressed key to CheckHiddenKey, and read results through GetActive or the registered
 * change callbacks. Sequences marked for saving share one name-to-flag dictionary. That dictionary
 * is loaded from a JSON file in the app data directory at construction, and it is rewritten on
 * every saved toggle and on Destroy.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Tizen.Applications;

namespace Tizen.TV.LCC.Common.Key
{
    /// <summary>
    /// Per-sequence matching state: the position within the key array, the number of completed
    /// passes, the passes needed to toggle, and the current flag.
    /// </summary>
    internal class HiddenKeyData
    {
        public int hiddenCurrKeyStep = 0;
        public int hiddenCurrIterStep = 0;
        public int hiddenKeyIterCount = 0;
        public string[] hiddenKeys;
        public string hiddenKeyName;
        public bool needSave;
        public bool active;
    }

    internal class HiddenKey
    {
        /// <summary>
        /// The caller attributes let the compiler fill in file, member and line. The default
        /// implementation casts the message to string, so it expects string input.
        /// </summary>
        public delegate void DelegateLog(object errText, string tag = "GLGraphicsApp", [CallerFilePath] string file = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0);
        public static DelegateLog LOGE = (object str, string tag, string file, string func, int line) =>
        {
            InternalLog.Error(tag, (string)str, file, func, line);
        };
        public delegate void HiddenKeyChanged(string hiddenKeyName, bool isActive);
        /// <summary>
        /// Multicast callback raised with the name and the new flag whenever a sequence is added or
        /// toggled.
        /// </summary>
        private HiddenKeyChanged onChanged = null;

        private List<HiddenKeyData> datas = new List<HiddenKeyData>();
        /// <summary>
        /// Holds saved flags by sequence name. All sequences with needSave share it, and it is
        /// mirrored to the JSON file.
        /// </summary>
        private Dictionary<string, bool> activeData = new Dictionary<string, bool>();

        string dataPath = Tizen.Applications.Application.Current.DirectoryInfo.Data + "hiddenkey.json";
        public HiddenKey()
        {
            LOGE("DataPath :" + dataPath);
            LoadActiveFromFile();
        }

        public void Destroy()
        {
            SaveActiveToFile();
        }
        /// <summary>
        /// Registration is ignored, with a log entry, when the name is already taken or the key
        /// array is empty. The array is stored by reference.
        /// </summary>
        public void AddHiddenKeys(string hiddenKeyName, string[] hiddenKeys, int iterCount, bool needSave)
        {
            LOGE("AddHiddenKeys Name : " + hiddenKeyName + ", KeyCount : " + hiddenKeys.Length + ", iterCount : " + iterCount + ", needSave : " + needSave);
            foreach (var data in datas)
            {
                if (data.hiddenKeyName == hiddenKeyName)
                {
                    LOGE("Error Same Name Exist: " + hiddenKeyName);
                    return;
                }
            }

            if (hiddenKeys.Length < 1)
            {
                LOGE("Error HiidenKeys is empty");
                return;
            }
            var tmpData = new HiddenKeyData();

            // Negative counts become 1. Zero is kept and then behaves like 1, because the pass
            // counter is already at least 0 after the first complete pass.
            if (iterCount < 0) iterCount = 1;
            tmpData.hiddenKeyIterCount = iterCount;
            tmpData.hiddenCurrKeyStep = 0;
            tmpData.hiddenCurrIterStep = 0;
            tmpData.hiddenKeys = hiddenKeys;
            tmpData.hiddenKeyName = hiddenKeyName;
            tmpData.needSave = needSave;
            tmpData.active = false;

            if (tmpData.needSave)
            {
                // Saved sequences start from the flag stored under their name, or false if none
                // was stored.
                tmpData.active = GetActiveFromFile(hiddenKeyName);
            }
            LOGE("AddHiddenKeys Name : " + hiddenKeyName + " InitActive : " + tmpData.active);
            datas.Add(tmpData);

            // Listeners already attached learn about the new sequence at once, with its initial
            // flag.
            onChanged?.Invoke(tmpData.hiddenKeyName, tmpData.active);
        }

        public bool GetActive(string key)
        {
            foreach (var data in datas)
            {
                if (data.hiddenKeyName == key)
                {
                    return data.active;
                }
            }
            return false;
        }
        /// <summary>
        /// The new handler is combined into onChanged and then told the current flag of every
        /// sequence already registered, so late subscribers see the same state as earlier ones.
        /// </summary>
        public void AddHiddenKeyChangedEvent(HiddenKeyChanged e)
        {
            onChanged += e;

            if (e != null)
            {
                foreach (var data in datas)
                    e(data.hiddenKeyName, data.active);
            }
        }

        /// <summary>
        /// Every registered sequence advances independently on the same key.
        /// </summary>
        public void CheckHiddenKey(string key)
        {
            LOGE("CheckHiddenKey ");
            foreach (var tmpData in datas)
            {
                if (tmpData.hiddenCurrKeyStep >= tmpData.hiddenKeys.Length)
                    return;

                if (tmpData.hiddenKeys[tmpData.hiddenCurrKeyStep] == key)
                {
                    LOGE("hiddenCurrKeyStep++ ");
                    tmpData.hiddenCurrKeyStep++;
                }
                else
                {
                    LOGE("tmpData.hiddenCurrKeyStep = 0 ");
                    // A mismatch restarts both the key position and the pass count, and the
                    // mismatching key is not tried again as a first key. For keys {A, B}, the
                    // input A, A, B ends at position 0.
                    tmpData.hiddenCurrKeyStep = 0;
                    tmpData.hiddenCurrIterStep = 0;
                }

                if (tmpData.hiddenCurrKeyStep >= tmpData.hiddenKeys.Length)
                {
                    tmpData.hiddenCurrKeyStep = 0;
                    // Example: keys {A, B} with iterCount 2 toggle only after A, B, A, B. The
                    // first B completes pass 1, and the second completes pass 2 and flips the
                    // flag.
                    tmpData.hiddenCurrIterStep++;

                    if (tmpData.hiddenCurrIterStep >= tmpData.hiddenKeyIterCount)
                    {
                        LOGE("HiddenKeyClear Name : " + tmpData.hiddenKeyName + " Active : " + tmpData.active + " -> " + !tmpData.active);
                        tmpData.hiddenCurrIterStep = 0;
                        tmpData.active = !tmpData.active;

                        // Listeners are told before the flag is saved, so an exception in a
                        // listener stops the save.
                        onChanged?.Invoke(tmpData.hiddenKeyName, tmpData.active);
                        if (tmpData.needSave)
                        {
                            LOGE("SetActiveToFile");
                            SetActiveToFile(tmpData.hiddenKeyName, tmpData.active);
                        }
                    }
                }
            }
        }
        private void LoadActiveFromFile()
        {
            // With no file, the dictionary stays empty and every saved sequence starts inactive.
            if (!File.Exists(dataPath)) return;

            var text = File.ReadAllText(dataPath);
            var obj = Newtonsoft.Json.Linq.JObject.Parse(text);

            activeData = new Dictionary<string, bool>();
            LOGE("LoadActiveFromFile " + obj.ToString());
            foreach (var item in obj)
            {
                // Only the value "1" counts as active; any other value loads as false.
                activeData.Add(item.Key, item.Value.ToString() == "1");
                LOGE("LoadActiveFromFile key : " + item.Key + ", value : " + item.Value?.ToString());
            }
        }

        private void SaveActiveToFile()
        {
            var obj = new Newtonsoft.Json.Linq.JObject();
            foreach (var key in activeData.Keys)
            {
                LOGE("SaveActiveToFile key : " + key + ", value : " + (activeData[key] ? "1" : "0"));
                // Flags are written as the strings "1" and "0", which is the form
                // LoadActiveFromFile parses.
                obj[key] = activeData[key] ? "1" : "0";
            }

            var text = obj.ToString();
            File.WriteAllText(dataPath, text);
            LOGE("SaveActiveToFile " + text);
        }
        private bool GetActiveFromFile(string hiddenKeyName)
        {
            if (activeData.ContainsKey(hiddenKeyName))
                return activeData[hiddenKeyName];
            else
                return false;
        }
        /// <summary>
        /// Every saved toggle rewrites the entire file, not just this entry.
        /// </summary>
        private void SetActiveToFile(string hiddenKeyName, bool active)
        {
            if (activeData.ContainsKey(hiddenKeyName))
                activeData[hiddenKeyName] = active;
            else
                activeData.Add(hiddenKeyName, active);
            SaveActiveToFile();
        }

    }
}
