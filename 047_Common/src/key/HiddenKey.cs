/*
 * Tracks named key sequences and flips a per-name active flag once a sequence has been entered a
 * set number of times in a row. Each registered name keeps its own progress through its key array,
 * which CheckHiddenKey advances or resets on every key press, notifying listeners through
 * onChanged on each toggle. Flags registered with needSave are restored from a JSON file in the
 * application data directory when the object is built, and written back on each toggle and on
 * Destroy as "1" or "0" strings.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using Newtonsoft.Json.Linq;
using Tizen;

namespace Common.key
{
    public class HiddenKey
    {
        public delegate void HiddenKeyChanged(string hiddenKeyName, bool isActive);
        /// <summary>
        /// Static and reassignable, so logging can be redirected; by default it forwards to
        /// Tizen.InternalLog.Error.
        /// </summary>
        public static DelegateLog LOGE = (object str, string tag, string file, string func, int line) => Tizen.InternalLog.Error(tag, (string)str, file, func, line);
        
        /// <summary>
        /// The caller-info attributes let a plain LOGE(text) call fill in the calling file, member
        /// and line automatically.
        /// </summary>
        public delegate void DelegateLog(object errText, string tag = "GLGraphicsApp", [CallerFilePath] string file="" , [CallerMemberName] string func="", [CallerLineNumber] int line=0);

        private HiddenKeyChanged onChanged = null;
        private List<HiddenKeyData> datas = new List<HiddenKeyData>();
        /// <summary>
        /// In-memory copy of the persisted flags, keyed by name; it can also hold names read from
        /// the file that are never registered in this session, and these are written back
        /// unchanged.
        /// </summary>
        private Dictionary<string, bool> activeData = new Dictionary<string, bool>();

        private string dataPath = Tizen.Applications.Application.Current.DirectoryInfo.Data + "hiddenkey.json";

        /// <summary>
        /// Loading here, before any AddHiddenKeys call, is what lets needSave entries start from
        /// their saved state.
        /// </summary>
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
        /// A name already registered, or an empty key array, is rejected with only a log line.
        /// </summary>
        public void AddHiddenKeys(string hiddenKeyName, string[] hiddenKeys, int iterCount, bool needSave)
        {
            LOGE("AddHiddenKeys Name : " + hiddenKeyName + ", KeyCount : " + hiddenKeys.Length + ", iterCount : " + iterCount + ", needSave : " + needSave);
            foreach (HiddenKeyData tmpData in datas)
            {
                if (tmpData.hiddenKeyName == hiddenKeyName)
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

            HiddenKeyData newData = new HiddenKeyData();
            // Only negatives become 1; a count of 0 is kept but behaves like 1, because the first
            // completed pass makes hiddenCurrIterStep 1, which is already >= 0.
            if (iterCount < 0) iterCount = 1;
            newData.hiddenKeyIterCount = iterCount;
            newData.hiddenCurrKeyStep = 0;
            newData.hiddenCurrIterStep = 0;
            newData.hiddenKeys = hiddenKeys;
            newData.hiddenKeyName = hiddenKeyName;
            newData.needSave = needSave;
            newData.active = false;

            if (newData.needSave)
            {
                newData.active = GetActiveFromFile(hiddenKeyName);
            }
            LOGE("AddHiddenKeys Name : " + hiddenKeyName + " InitActive : " + newData.active);
            
            datas.Add(newData);

            // Firing on registration tells existing listeners the starting state, including a
            // restored true.
            onChanged?.Invoke(newData.hiddenKeyName, newData.active);
        }

        public bool GetActive(string key)
        {
            foreach (HiddenKeyData tmpData in datas)
            {
                if (tmpData.hiddenKeyName == key)
                {
                    return tmpData.active;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the newly added handler is replayed with the state of every registered key; earlier
        /// handlers are not called again.
        /// </summary>
        public void AddHiddenKeyChangedEvent(HiddenKeyChanged e)
        {
            onChanged += e;

            if (e != null)
            {
                foreach (HiddenKeyData tmpData in datas)
                {
                    e(tmpData.hiddenKeyName, tmpData.active);
                }
            }
        }

        public void CheckHiddenKey(string key)
        {
            LOGE("CheckHiddenKey ");
            foreach (HiddenKeyData tmpData in datas)
            {
                if (tmpData.hiddenCurrKeyStep >= tmpData.hiddenKeys.Length)
                    return;

                // Example with keys {"1","2","3"} and iterCount 2: pressing 1,2,3 completes one
                // pass (step back to 0, iteration 1); pressing 1,2,3 again reaches iteration 2 and
                // toggles the flag.
                if (tmpData.hiddenKeys[tmpData.hiddenCurrKeyStep] == key)
                {
                    LOGE("hiddenCurrKeyStep++ ");
                    tmpData.hiddenCurrKeyStep++;
                }
                else
                {
                    LOGE("tmpData.hiddenCurrKeyStep = 0 ");
                    // A mismatch clears both counters, and the mismatching key is not counted as a
                    // new start even if it equals hiddenKeys[0].
                    tmpData.hiddenCurrKeyStep = 0;
                    tmpData.hiddenCurrIterStep = 0;
                }

                if (tmpData.hiddenCurrKeyStep >= tmpData.hiddenKeys.Length)
                {
                    tmpData.hiddenCurrKeyStep = 0;
                    tmpData.hiddenCurrIterStep++;
                    if (tmpData.hiddenCurrIterStep >= tmpData.hiddenKeyIterCount)
                    {
                        LOGE("HiddenKeyClear Name : " + tmpData.hiddenKeyName + " Active : " + tmpData.active + " -> " + !tmpData.active);
                        tmpData.hiddenCurrIterStep = 0;
                        tmpData.active = !tmpData.active;
                        // Listeners are notified before the new value is saved.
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

        /// <summary>
        /// A missing file leaves activeData empty, so every needSave key starts inactive.
        /// </summary>
        void LoadActiveFromFile()
        {
            if (File.Exists(dataPath) == false)
                return;

            string savedJson = File.ReadAllText(dataPath);

            JObject jsonObj = JObject.Parse(savedJson);
            activeData = new Dictionary<string, bool>();
            LOGE("LoadActiveFromFile " + jsonObj);
            foreach (var item in jsonObj)
            {
                // Only a value whose text is exactly "1" counts as active; anything else loads as
                // false.
                activeData.Add(item.Key, item.Value.ToString() == "1");
                LOGE("LoadActiveFromFile key : " + item.Key + ", value : " + item.Value);
            }
        }

        void SaveActiveToFile()
        {
            JObject jsonObj = new JObject();
            foreach (var item in activeData)
            {
                LOGE("SaveActiveToFile key : " + item.Key + ", value : " + (item.Value ? "1" : "0"));
                // Each flag is stored as the string "1" or "0", matching the check used when
                // loading.
                jsonObj[item.Key] = item.Value ? "1" : "0";
            }
            var savedJson = jsonObj.ToString();
            File.WriteAllText(dataPath, savedJson);
            LOGE("SaveActiveToFile " + savedJson);
        }

        bool GetActiveFromFile(string hiddenKeyName)
        {
            if (activeData.ContainsKey(hiddenKeyName))
                return activeData[hiddenKeyName];

            return false;
        }

        /// <summary>
        /// Every toggle rewrites the whole file immediately rather than waiting for Destroy.
        /// </summary>
        void SetActiveToFile(string hiddenKeyName, bool active)
        {
            if (activeData.ContainsKey(hiddenKeyName))
                activeData[hiddenKeyName] = active;
            else
                activeData.Add(hiddenKeyName, active);

            SaveActiveToFile();
        }
    }
}
