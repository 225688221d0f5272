/*
 * Keeps the voice recognition language for the TV's voice assistants. It caches the current
 * language code from VoiceControlClient, turns codes into display text through two fixed maps, and
 * builds BixbyLanguageList from assistant policy data. Initialize must run first, because it
 * starts the client and voice settings, subscribes to language changes and fills the maps.
 * GenerateVoiceLanguageList then fills the list that the text, index and far-field getters search.
 * CurrentLanguage and PrepareLanguage are shared static state: the change handler updates the
 * first, the default-language steps set the second, and IsSetDefaultVCLanguage compares them.
 */
using System;
using System.Collections.Generic;
using Tizen.Uix.VoiceControl;
using Newtonsoft.Json.Linq;
using Tizen.TV.VoiceAppConfig;

namespace com.quavilor.tv.VoiceInstant.Common
{
    static class VoiceLanguage
    {
        /// <summary>
        /// Cached copy of the client's language code, such as "en_US". It is set in Initialize and
        /// replaced only by the change handler, so every getter here reads this copy rather than
        /// asking VoiceControlClient.
        /// </summary>
        static private string CurrentLanguage = "";
        /// <summary>
        /// Language chosen by the default-language steps and passed to VoiceSetting.SetLanguage.
        /// IsSetDefaultVCLanguage later checks whether CurrentLanguage has caught up to it.
        /// </summary>
        static private string PrepareLanguage = "";
        /// <summary>
        /// Selectable languages in display order. GenerateVoiceLanguageList fills it and the
        /// getters search it, so their index results are positions in this list.
        /// </summary>
        static public List<BixbyLanguageInfo> BixbyLanguageList = new List<BixbyLanguageInfo>();
        static private List<AssistantDetailsForSettings> VAPolicyList = new List<AssistantDetailsForSettings>();
        static private Dictionary<string, string> BixbyLanguageMap = new Dictionary<string, string>();
        static private Dictionary<string, string> AlexaLanguageMap = new Dictionary<string, string>();

        /// <summary>
        /// Subscribers added through RegisterCallback; it is raised only when the language code
        /// really changes.
        /// </summary>
        static private EventHandler<CurrentLanguageChangedEventArgs> LanguageChangedEvent;

        public static void Initialize()
        {
            try
            {
                // The client is started before its CurrentLanguage is read and before the handler
                // is attached. If any step throws, the rest is skipped and only a log line
                // remains, so the maps can stay empty.
                VoiceControlClient.Initialize();
                VoiceSetting.Initialize();
                CurrentLanguage = VoiceControlClient.CurrentLanguage;
                VoiceControlClient.CurrentLanguageChanged += VoiceControlClient_CurrentLanguageChanged;
                // Clearing first lets Initialize run again, because Dictionary.Add throws on a key
                // that is already present.
                BixbyLanguageList.Clear();
                BixbyLanguageMap.Clear();
                AlexaLanguageMap.Clear();
                InitializeBixbyLanguageMap();
                InitializeAlexaLanguageMap();
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
            }
        }

        public static void Deinitialize()
        {
            try
            {
                BixbyLanguageList.Clear();
                BixbyLanguageMap.Clear();
                AlexaLanguageMap.Clear();
                // The handler is detached first, so it is no longer attached when the client is
                // shut down.
                VoiceControlClient.CurrentLanguageChanged -= VoiceControlClient_CurrentLanguageChanged;
                VoiceControlClient.Deinitialize();
                VoiceSetting.Deinitialize();
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
            }
        }

        public static void RegisterCallback(EventHandler<CurrentLanguageChangedEventArgs> callback)
        {
            LanguageChangedEvent += callback;
        }
        public static void UnRegisterCallback(EventHandler<CurrentLanguageChangedEventArgs> callback)
        {
            LanguageChangedEvent -= callback;
        }

        /// <summary>
        /// Forwards the event only when the new code differs from the cached one; for example,
        /// "en_US" to "en_US" is logged and dropped. CurrentLanguage is updated before subscribers
        /// run, so getters called from their handlers already see the new code.
        /// </summary>
        static private void VoiceControlClient_CurrentLanguageChanged(object sender, CurrentLanguageChangedEventArgs e)
        {
            VoiceInstantLogger.E("Voice language changed(" + CurrentLanguage + " -> " + e.CurrentLanguage + ")");
            if (!(String.Equals(CurrentLanguage, e.CurrentLanguage)))
            {
                VoiceInstantLogger.E("Current language :" + VoiceControlClient.CurrentLanguage);
                CurrentLanguage = e.CurrentLanguage;
                if (LanguageChangedEvent != null)
                {
                    LanguageChangedEvent(sender, e);
                }
            }
        }

        /// <summary>
        /// Searches BixbyLanguageList in order for the current code. Returns an empty string when
        /// there is no match, including before GenerateVoiceLanguageList has run.
        /// </summary>
        static public string GetCurrentVoiceLanguageText()
        {
            VoiceInstantLogger.E("CurrentLanguage: " + CurrentLanguage);
            foreach (var t in BixbyLanguageList)
            {
                if (CurrentLanguage == t.languageValue)
                {
                    VoiceInstantLogger.E("Current Language Text: " + t.languageText);
                    return t.languageText;
                }
            }
            return "";
        }

        /// <summary>
        /// Looks the code up directly in the fixed Bixby map, so it works without the policy list.
        /// When the code is missing, TryGetValue sets the out value to null, so null is returned
        /// rather than the empty string.
        /// </summary>
        static public string GetConcurrentBixbyLanguageText()
        {
            VoiceInstantLogger.E("CurrentLanguage: " + CurrentLanguage);
            string bixbyLanguageText = string.Empty;
            BixbyLanguageMap.TryGetValue(CurrentLanguage, out bixbyLanguageText);
            VoiceInstantLogger.E("bixbyLanguageText : " + bixbyLanguageText);
            return bixbyLanguageText;
        }

        /// <summary>
        /// Returns the position of the current code in BixbyLanguageList. With no match it returns
        /// 0, the same value as a match on the first entry.
        /// </summary>
        static public int GetCurrentVoiceLanguageIndex()
        {
            VoiceInstantLogger.E("currentLanguage: " + CurrentLanguage);
            for (int i = 0; i < BixbyLanguageList.Count; i++)
            {
                if (CurrentLanguage == BixbyLanguageList[i].languageValue)
                {
                    VoiceInstantLogger.E("Current Language index: " + i.ToString());
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the far-field flag stored with the matching list entry, or false when the
        /// current code is not in the list.
        /// </summary>
        static public bool IsCurrentVoiceLangeSupportFarfiled()
        {
            VoiceInstantLogger.E("CurrentLanguage: " + CurrentLanguage);
            foreach (var t in BixbyLanguageList)
            {
                if (CurrentLanguage == t.languageValue)
                {
                    VoiceInstantLogger.E("Current languageSupportFF: " + t.languageSupportFF.ToString());
                    return t.languageSupportFF;
                }
            }
            return false;
        }
        /// <summary>
        /// Maps "en_IN" to "en_GB" and returns every other code unchanged. The log line is written
        /// only for codes other than "en_IN".
        /// </summary>
        static public string GetVoiceLanguage()
        {
            if (CurrentLanguage == "en_IN")
            {
                return "en_GB";
            }
            VoiceInstantLogger.E("currentLanguage: " + CurrentLanguage);
            return CurrentLanguage;
        }

        /// <summary>
        /// Display text for each Bixby language code. Add throws on a repeated key, which is why
        /// Initialize clears the map before calling this.
        /// </summary>
        static void InitializeBixbyLanguageMap()
        {
            BixbyLanguageMap.Add("de_DE", "Deutsch (Deutschland)");
            BixbyLanguageMap.Add("en_IN", "English (India)");
            BixbyLanguageMap.Add("es_ES", "Español (España)");
            BixbyLanguageMap.Add("en_GB", "English (United Kingdom)");
            BixbyLanguageMap.Add("en_US", "English (United States)");
            BixbyLanguageMap.Add("fr_FR", "Français (France)");
            BixbyLanguageMap.Add("it_IT", "Italiano (Italia)");
            BixbyLanguageMap.Add("pt_BR", "Português (Brazil)");
            BixbyLanguageMap.Add("ko_KR", "한국어 (대한민국)");
            BixbyLanguageMap.Add("es_MX", "Español (Latinoamérica)");
            BixbyLanguageMap.Add("tr_TR", "Türkçe (Türkiye)");
            BixbyLanguageMap.Add("ru_RU", "Pусский (Russia)");
            BixbyLanguageMap.Add("zh_HK", "廣東話 (Hong Kong)");
            BixbyLanguageMap.Add("zh_TW", "繁體中文 (Taiwan)");
            BixbyLanguageMap.Add("vi_VN", "Vietnam (Tiếng Việt)");
            BixbyLanguageMap.Add("th_TH", "Thai (ภาษาไทย)");
            BixbyLanguageMap.Add("id_ID", "Indonesia (Bahasa Indonesia)");
            BixbyLanguageMap.Add("sv_SE", "Sweden (Svenska)");
            VoiceInstantLogger.E("BixbyLanguageMap Count : " + BixbyLanguageMap.Count.ToString());
        }

        /// <summary>
        /// Display text for Alexa codes. Keys use an underscore, so GetAlexaVoiceLanguage converts
        /// hyphens before looking them up.
        /// </summary>
        static void InitializeAlexaLanguageMap()
        {
            AlexaLanguageMap.Add("en_US", "English (United State)");
            AlexaLanguageMap.Add("en_AU", "English (Australia)");
            AlexaLanguageMap.Add("en_CA", "English (Canada)");
            AlexaLanguageMap.Add("en_GB", "English (United Kingdom)");
            AlexaLanguageMap.Add("en_IN", "English (India)");
            AlexaLanguageMap.Add("hi_IN", "हिन्दी (इंडिया)");
            AlexaLanguageMap.Add("es_ES", "Español (España)");
            AlexaLanguageMap.Add("es_MX", "Español (Mexico)");
            AlexaLanguageMap.Add("es_US", "Español (Estados Unidos)");
            AlexaLanguageMap.Add("de_DE", "Deutsch (Deutschland)");
            AlexaLanguageMap.Add("fr_CA", "Français (Canada)");
            AlexaLanguageMap.Add("fr_FR", "Français (France)");
            AlexaLanguageMap.Add("it_IT", "Italiano (Italia)");
            AlexaLanguageMap.Add("pt_BR", "Português (Brasil)");
            VoiceInstantLogger.E("AlexaLanguageMap Count : " + AlexaLanguageMap.Count.ToString());
        }

        /// <summary>
        /// Fetches the assistant policies, then builds the list. With SVA policy info, SVA entries
        /// are added before BIXBY2 ones, so SVA languages take the lower indices; otherwise only
        /// BIXBY2 entries are added.
        /// </summary>
        static public void GenerateVoiceLanguageList()
        {
            VAPolicyList.Clear();
            VAPolicyAdapter.GetVASettingsPolicyInfo(out VAPolicyList);

            VoiceInstantLogger.E("VAPolicyList size is:" + VAPolicyList.Count.ToString());

            if (VAPolicyAdapter.IsIncludingSVAPolicyInfo == true)
            {
                GenerateVoiceLanguageList("SVA", true);
                GenerateVoiceLanguageList("BIXBY2", true);
            }
            else
            {
                GenerateVoiceLanguageList("BIXBY2", false);
            }
        }

        /// <summary>
        /// Handles every policy whose VAId equals the given VAId. Entries are appended, and
        /// BixbyLanguageList is cleared only in Initialize and Deinitialize, so another call adds a
        /// further copy of each language.
        /// </summary>
        static public void GenerateVoiceLanguageList(string VAId, bool IncludingSVAOption)
        {
            try
            {
                for (int i = 0; i < VAPolicyList.Count; i++)
                {
                    if (VAPolicyList[i].VAId.Equals(VAId))
                    {
                        // The default language is written only while the default-language marker
                        // file is absent. It is also written only for the assistant that matches
                        // the device's SVA mode: SVA when IsSVA is true, BIXBY2 when it is false.
                        if (!CommonFunc.IsFileExist(OnBoaridngUGFile.DEFAULT_BIXBY_LANGUAGE_SET_FILE))
                        {
                            if ((VConfKeyControl.IsSVA() == true && VAId.Equals("SVA")) ||
                                (VConfKeyControl.IsSVA() == false && VAId.Equals("BIXBY2")))
                            {
                                VoiceInstantLogger.E("VAOSDMenuLanguage : " + VAPolicyList[i].VAOSDMenuLanguage +
                                                     "  VADefaultLanguage : " + VAPolicyList[i].VADefaultLanguage);
                                // The OSD menu language wins, and an empty or null one falls back
                                // to the policy default; for example, "" and "en_US" gives
                                // "en_US".
                                PrepareLanguage = String.IsNullOrEmpty(VAPolicyList[i].VAOSDMenuLanguage)
                                    ? VAPolicyList[i].VADefaultLanguage
                                    : VAPolicyList[i].VAOSDMenuLanguage;
                                VoiceSetting.SetLanguage(PrepareLanguage);
                            }
                        }
                        if (VAPolicyList[i].VALanguageList != null)
                        {
                            for (int k = 0; k < VAPolicyList[i].VALanguageList.Count; k++)
                            {
                                string strLanguageText = string.Empty;
                                string strLanguageValue = VAPolicyList[i].VALanguageList[k].VALanguage;
                                VoiceInstantLogger.E("strLanguageValue : " + strLanguageValue);
                                // A code missing from the Bixby map leaves the text null, but the
                                // entry is still added. The last flag marks entries that come from
                                // the SVA policy.
                                BixbyLanguageMap.TryGetValue(strLanguageValue, out strLanguageText);
                                VoiceInstantLogger.E("strLanguageText : " + strLanguageText);
                                BixbyLanguageList.Add(new BixbyLanguageInfo(strLanguageText, strLanguageValue,
                                    VAPolicyList[i].VALanguageList[k].VAFFSupport, VAPolicyList[i].VAId == "SVA"));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
            }
        }
        /// <summary>
        /// Does the same default-language step as GenerateVoiceLanguageList, but for BIXBY2 alone,
        /// without the SVA-mode check and without touching the list. It relies on VAPolicyList
        /// having been filled by GenerateVoiceLanguageList.
        /// </summary>
        static public void SetConcurrentVoiceDefaultBixbyLanguage()
        {
            VoiceInstantLogger.E("SetConcurrentVoiceDefaultLanguage");
            try
            {
                for (int i = 0; i < VAPolicyList.Count; i++)
                {
                    VoiceInstantLogger.E("VAPolicyList VAId : " + VAPolicyList[i].VAId);
                    if (VAPolicyList[i].VAId.Equals("BIXBY2"))
                    {
                        if (!CommonFunc.IsFileExist(OnBoaridngUGFile.DEFAULT_BIXBY_LANGUAGE_SET_FILE))
                        {
                            VoiceInstantLogger.E("VAOSDMenuLanguage : " + VAPolicyList[i].VAOSDMenuLanguage +
                                                 "  VADefaultLanguage : " + VAPolicyList[i].VADefaultLanguage);
                            PrepareLanguage = String.IsNullOrEmpty(VAPolicyList[i].VAOSDMenuLanguage)
                                ? VAPolicyList[i].VADefaultLanguage
                                : VAPolicyList[i].VAOSDMenuLanguage;
                            VoiceSetting.SetLanguage(PrepareLanguage);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
            }
        }
        /// <summary>
        /// Returns true when the marker file exists. Otherwise it returns true only when a
        /// non-empty CurrentLanguage equals PrepareLanguage, which happens once the change handler
        /// has seen the language set by the default steps.
        /// </summary>
        static public bool IsSetDefaultVCLanguage()
        {
            if (!CommonFunc.IsFileExist(OnBoaridngUGFile.DEFAULT_BIXBY_LANGUAGE_SET_FILE))
            {
                if(!string.IsNullOrEmpty(CurrentLanguage) && CurrentLanguage.Equals(PrepareLanguage))
                {
                    VoiceInstantLogger.E("set default voice language successful.");
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Reads a JSON array from the MVA language key and finds the first object whose app_id is
        /// the Alexa client. Its language becomes display text; for example, "en-US" becomes
        /// "en_US" and then "English (United State)". Parse errors are logged and give an empty
        /// string, while an unknown code gives null from TryGetValue.
        /// </summary>
        static public string GetAlexaVoiceLanguage()
        {
            try
            {
                JArray mvaLanguage = JArray.Parse(VConfKeyControl.GetString(VConfKeyControl.KEY_MVA_LANGUAGE));
                if (mvaLanguage == null || mvaLanguage.Count < 0)
                {
                    VoiceInstantLogger.E("mvaLanguageList is empty.");
                    return "";
                }
                // Objects without app_id, or with another app_id, are skipped. A matching object
                // without a language key is skipped too, and the loop goes on.
                foreach (JObject item in mvaLanguage)
                {
                    if (item?.Property("app_id") != null)
                    {
                        string VAAppId = item.GetValue("app_id").ToString();
                        VoiceInstantLogger.E("VAAppId :" + VAAppId);
                        if(VAAppId == "com.quavilor.tv.alexa-client")
                        {
                            VoiceInstantLogger.E("match.");
                            if (item.Property("language") != null)
                            {
                                string strLanguageValue = item.GetValue("language").ToString();
                                VoiceInstantLogger.E("language  :" + strLanguageValue);
                                if (strLanguageValue.Contains("-"))
                                {
                                    strLanguageValue = strLanguageValue.Replace("-", "_");
                                    VoiceInstantLogger.E("language :" + strLanguageValue);
                                }
                                string strLanguageText = string.Empty;
                                AlexaLanguageMap.TryGetValue(strLanguageValue, out strLanguageText);
                                VoiceInstantLogger.E("languageText : " + strLanguageText);
                                return strLanguageText;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
            }
            return "";
        }
    }
}
