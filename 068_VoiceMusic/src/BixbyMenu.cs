/*
 * Reads and writes two JSON-valued vconf keys: the default music content provider per country, and
 * the per-language voice response setting. The provider value is a compact JSON object mapping a
 * country to a provider name. When the stored text is not such an object or lacks the country, the
 * getter returns the raw text unchanged. The setter merges into the existing object, or starts a
 * one-entry object if parsing fails. Voice response is looked up under the current Bixby language
 * from VoiceClientApi. BixbyMusicCpEvent registers the native vconf change callback for the first
 * subscriber and removes it once the last one leaves.
 */
using System;
using Newtonsoft.Json;
using JLinq = Newtonsoft.Json.Linq;
using TTS = Tizen.TV.System.Information;
using TV_Vconf = Tizen.TV.System.Vconf;
using System.Text;

namespace VoiceMusic
{
    public class BixbyMenu
    {
        #region for sbixbykit support, BixbyMenu
        /// <summary>
        /// This one key is read and written by the provider getter and setter and is also the key
        /// watched by BixbyMusicCpEvent.
        /// </summary>
        private static string m_bixbyMusicCpKey = "db/mybixby/music_cp_kr";

        private static string GetDefaultCpVconf()
        {
			string vconfValue = TV_Vconf.GetString(m_bixbyMusicCpKey);
            Dbg.Info($"vconf defaultCp:{vconfValue}");
            // Null and empty are both turned into "", so callers never receive null; parsing ""
            // later throws inside the parse helpers and is caught there.
            if (string.IsNullOrEmpty(vconfValue))
            { //db/mybixby/music_cp_kr is not exist => 
                vconfValue = "";
			}

            return vconfValue;
        }

        private static void SetDefaultCpVconf(string defaultCpVconf)
        {
            Dbg.Info($"defaultCpVconf:{defaultCpVconf}");
            TV_Vconf.SetString(m_bixbyMusicCpKey, defaultCpVconf);
        }

        /// <summary>
        /// Returns true only when the text parses as a JSON object that has the country key.
        /// Non-JSON text, or JSON that is not an object, lands in the catch block and returns false
        /// with cpName "". Example: {"US":"A"} with "US" gives "A"; with "KR" it gives false.
        /// </summary>
        private static bool ParseDefaultCpValue(string vconfValue, string country, out string cpName)
        {
            cpName = "";
            try
            {
                JLinq.JObject sJlinq = JLinq.JObject.Parse(vconfValue);
                object objToken = sJlinq.GetValue(country);
                if (objToken != null)
                {
                    // For a JSON string value, ToString gives the text without JSON quotes.
                    cpName = objToken.ToString();
                    return true;
                }
            }
            catch (System.Exception)
            {
                //hmm.. old vconf data : only CountryCode("US")
            }
            return false;
        }

        static public string GetBixbyMenuDefaultCp(string country)
        {
            string vconfValue = GetDefaultCpVconf();
            string cpName;
            // On false the whole raw value is returned, so a JSON object without this country
            // comes back as its full JSON text, not as "".
            if (ParseDefaultCpValue(vconfValue, country, out cpName) == true)
            {
                Dbg.Info($"New json format, country:{country}  cpName:{cpName}");
                return cpName;
            }
            Dbg.Info($"Old format, vconfValue:{vconfValue}");
            return vconfValue;
        }

        /// <summary>
        /// Read-modify-write of the whole object, so entries for other countries are kept and only
        /// this country's entry changes.
        /// </summary>
        static public void SetBixbyMenuDefaultCp(string country, string defaultCp)
        {
            string vconfValue = GetDefaultCpVconf();
            JLinq.JObject sJo = null;
            try
            {
                sJo = JLinq.JObject.Parse(vconfValue);
                Dbg.Info($"Parsed as Json");
                JLinq.JToken token = sJo.GetValue(country);
                if (token != null)
                {
                    Dbg.Info($"exist country token, then replace it");
                    // Replace swaps the value in place under the same key, keeping the key's
                    // position in the object.
                    token.Replace(defaultCp); 
                }
                else
                {
                    Dbg.Info($"no country token, then add it");
                    sJo.Add(country, defaultCp);
                }
            }
            catch (Exception)
            {
                //vconfValue: "KR", "US"...
                //create new json, filled country information.
                sJo = new JLinq.JObject();
                // Any text that does not parse as a JSON object is discarded here and replaced by
                // a fresh object holding just this country.
                sJo.Add(country, defaultCp);
            }
            // Formatting.None writes compact single-line JSON, e.g. {"US":"A","KR":"B"}.
            SetDefaultCpVconf(sJo.ToString(Formatting.None));
        }
        #endregion

        /// <summary>
        /// "db/mybixby/bixby_voice_response" 
        /// { 
        ///   Bixby Language : Voice Reponse(Enable/Disable) 
        /// 
        /// ex.)
        /// { 
        ///   "AUSTRALIA" : "OFF", 
        ///   "Canada (English)": "", 
        ///   "US": "ON", 
        ///   "Canada (FranÃ§ais)": "ON"
        /// }
        /// </summary>
        private static string GetVoiceResponseVconf()
        {
            string vconfValue = TV_Vconf.GetString("db/mybixby/bixby_voice_response");
            Dbg.Info($"vconf voice_response:{vconfValue}");
            if (string.IsNullOrEmpty(vconfValue))
            {
                vconfValue = "";
            }

            return vconfValue;
        }

        /// <summary>
        /// Same lookup shape as ParseDefaultCpValue, keyed by Bixby language instead of country.
        /// </summary>
        private static bool ParseVoiceResponseValue(string vconfValue, string bixbyLanguage, out string bixbyLanguageResponse)
        {
            bixbyLanguageResponse = "";
            try
            {
                JLinq.JObject sJlinq = JLinq.JObject.Parse(vconfValue);
                object objToken = sJlinq.GetValue(bixbyLanguage);
                if (objToken != null)
                {
                    bixbyLanguageResponse = objToken.ToString(); //Json Data keep origianl format, eg> "db/mybixby/bixby_voice_response"'s data starts with ON/OFF
                    return true;
                }
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns false, with bVoiceResponse left false, when the setting is not a JSON object or
        /// has no entry for the current language. Callers must check the return value before
        /// trusting the out value.
        /// </summary>
        public static bool GetVoiceResponse(out bool bVoiceResponse)
        {
            bVoiceResponse = false;

            string vconfValue = GetVoiceResponseVconf();
            string bixbyLanguage = VoiceClientApi.GetBixbyLanguage();
            string bixbyLanguageResponse;
            if (ParseVoiceResponseValue(vconfValue, bixbyLanguage, out bixbyLanguageResponse) == true)
            {
                //vconf's value : "" mean default, it will be treated as enable in source code until design is changed.
                if (bixbyLanguageResponse.Length >= 0)   //"" or "ON/OFF"
                {
                    bVoiceResponse = true; //default
                }
                // The comparison is case-sensitive: "off" leaves the result true.
                if (bixbyLanguageResponse == "OFF")
                {
                    bVoiceResponse = false;
                }
                Dbg.Info($"bixbyLanguage:{bixbyLanguage}  bixbyLanguageResponse:{bixbyLanguageResponse}  bVoiceResponse:{bVoiceResponse.ToString()}");
                return true;
            }

            Dbg.Info($"Unknown format, vconfValue:{vconfValue}");
            return false;
        }
        
        /// <summary>
        /// Holding the delegate in a static field keeps it alive for as long as native code may
        /// call it.
        /// </summary>
        private static TV_Vconf.VconfCallBack m_bixbyMusicCpCallback;
		private static EventHandler<EventArgs> m_bixbyMusicCpEvent;

        /// <summary>
        /// The native arguments are ignored, and handlers get a null sender and empty args, so they
        /// must re-read the value through GetBixbyMenuDefaultCp. Handler exceptions are logged and
        /// not passed back to the native caller.
        /// </summary>
        private static void OnBixbyMusicCpChanged(IntPtr node, IntPtr userData)
        {
            try
            {
                if (m_bixbyMusicCpEvent != null)
                {
                    m_bixbyMusicCpEvent(null, new EventArgs());
                }
            }
            catch (System.Exception e)
            {
                Dbg.Warn($"exception:{e}");
            }
        }

        public static event EventHandler<EventArgs> BixbyMusicCpEvent
        {
            add
            {
                // Native registration happens once, keyed on the callback field being null, not on
                // the handler count.
                if (m_bixbyMusicCpCallback == null)
                {
                    m_bixbyMusicCpCallback += new TV_Vconf.VconfCallBack(OnBixbyMusicCpChanged);
                    TV_Vconf.NotifyKeyChanged(m_bixbyMusicCpKey, m_bixbyMusicCpCallback, IntPtr.Zero);
                }
                m_bixbyMusicCpEvent += value;
            }
            remove
            {
                m_bixbyMusicCpEvent -= value;
                // Unregisters only after the last handler is gone. The -= then resets the callback
                // field to null, so a later add registers again.
                if (m_bixbyMusicCpEvent == null && m_bixbyMusicCpCallback != null)
                {
                    TV_Vconf.IgnoreKeyChanged(m_bixbyMusicCpKey, m_bixbyMusicCpCallback);
                    m_bixbyMusicCpCallback -= new TV_Vconf.VconfCallBack(OnBixbyMusicCpChanged);
                }
            }
        }
    }
}
