/*
 * Holds the fixed list of Chinese dialect choices and finds the current one from the ASR dialect
 * config value. Initialize must run before the other members, because it creates the list. Each
 * entry carries display text, the value compared with the config, and a third string. The first
 * entry, "main" with "xiaojing", is also the pair GetCNDialect writes back as ASR and TTS when no
 * usable dialect is stored.
 */
using System.Collections.Generic;
using Tizen.Uix.VoiceControl;
using Tizen.TV.VoiceAppConfig;

namespace com.quavilor.tv.VoiceInstant.Common
{
    static class VoiceLanguageCN
    {
        /// <summary>
        /// Created anew by Initialize and null until then, so Deinitialize and the getters need
        /// Initialize to have run.
        /// </summary>
        static public List<BixbyLanguageInfoCN> BixbyLanguageListCN;

        public static void Initialize()
        {
            BixbyLanguageListCN = new List<BixbyLanguageInfoCN>();
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("普通话", "main", "xiaojing"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("长沙方言", "hunan", "xiaoqiang"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("东北方言", "dongbei", "xiaoqian"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("甘肃方言", "gansu", "fangyan9"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("广东方言", "guangdong", "xiaomei"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("贵州方言", "guizhou", "fangyan8"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("河北方言", "hebei", "fangyan7"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("合肥方言", "hefei", "xiaofei"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("河南方言", "henan", "xiaokun"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("南京方言", "nanjing", "fangyan17"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("宁夏方言", "ningxia", "fangyan10"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("山东方言", "shandong", "xiaodong"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("陕西方言", "shanxi", "xiaoying"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("四川方言", "sichuan", "xiaorong"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("天津方言", "tianjin", "fangyan14"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("武汉方言", "wuhan", "fangyan15"));
            BixbyLanguageListCN.Add(new BixbyLanguageInfoCN("云南方言", "yunnan", "fangyan11"));
        }

        public static void Deinitialize()
        {
            BixbyLanguageListCN.Clear();
        }

        /// <summary>
        /// Compares the ASR dialect from GetCNDialect with each entry's value. Returns the entry
        /// text, or an empty string when nothing matches.
        /// </summary>
        static public string GetCurrentVoiceLanguageText()
        {
            string currentLanguage = GetCNDialect();
            VoiceInstantLogger.E("currentLanguage: " + currentLanguage);
            foreach (var language in BixbyLanguageListCN)
            {
                VoiceInstantLogger.E("bixbyLanguage.languageValue: " + language.languageValue);
                if (currentLanguage == language.languageValue)
                {
                    VoiceInstantLogger.E("Current Language Text: " + language.languageText);
                    return language.languageText;
                }
            }
            return "";
        }

        /// <summary>
        /// Falls back to 0 when nothing matches, which is the index of the "main" entry.
        /// </summary>
        static public int GetCurrentVoiceLanguageIndex()
        {
            string currentLanguage = GetCNDialect();
            VoiceInstantLogger.E("currentLanguage: " + currentLanguage);
            for (int i = 0; i < BixbyLanguageListCN.Count; i++)
            {
                if (currentLanguage == BixbyLanguageListCN[i].languageValue)
                {
                    VoiceInstantLogger.E("Current Language index: " + i.ToString());
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Writes both config values; nothing here checks that the pair appears in the list.
        /// </summary>
        static public void SetCNDialect(string dialect_asr, string dialect_tts)
        {
            VConfKeyControl.SetCNDialectASR(dialect_asr);
            VConfKeyControl.SetCNDialectTTS(dialect_tts);
        }

        /// <summary>
        /// Reading can also write. An empty value or "F01" is replaced by "main", and ASR and TTS
        /// are stored as "main" and "xiaojing" before "main" is returned, so both getters above may
        /// change the config.
        /// </summary>
        static public string GetCNDialect()
        {
            string strDialect = VConfKeyControl.GetCNDialectASR();
            if (strDialect == "" || strDialect == "F01")
            {
                VoiceInstantLogger.E("Initialize CN dialect to main");
                strDialect = "main";
                VConfKeyControl.SetCNDialectASR(strDialect);
                VConfKeyControl.SetCNDialectTTS("xiaojing");
            }
            return strDialect;
        }
    }
}
