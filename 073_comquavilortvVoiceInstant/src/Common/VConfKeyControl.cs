/*
 * Wraps the Tizen vconf key-value store in static helpers keyed by the path constants declared
 * here. Every typed get and set catches exceptions and logs them, so failures show up as default
 * results (0, null, false or an empty app ID) rather than exceptions. Higher-level helpers build
 * on these. The assistant checks compare the stored default assistant app ID against fixed IDs,
 * and IsMultiTriggerForBixby reads a JSON object stored under KEY_PASSTHRU_STATE.
 */
using com.quavilor.tv.VoiceInstant.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using Tizen.TV.Logger;
using static Tizen.TV.System.Vconf;
using Tizen.TV.VoiceAppConfig;

namespace com.quavilor.tv.VoiceInstant.Common
{
    public static class VConfKeyControl
    {
        public static readonly string ASSISTANT_FARFIELD = "db/menu/voice/assistant_farfield";
        public static readonly string DEFAULT_ASSISTANT_APPID = "db/multi-assistant/default_assistant_appid";
        public static readonly string PASSTHRU_CONNECTED = "memory/passthru/connected";
        public static readonly string AOV_MODE_SETTER = "db/multi-assistant/aov_mode_setter";
        /// <summary>
        /// Holds the same key path as KEY_VABIXBY_FIRST_USE; IsVABixbyFirstUse reads through this
        /// one.
        /// </summary>
        public static readonly string VABIXBY_FIRST_USE = "db/voice-app/activate_first_time";

        public static readonly string KEY_CN_DIALECT_ASR = "db/mybixby/bixby_voice_kr";
        public static readonly string KEY_CN_DIALECT_TTS = "db/mybixby/bixby_voice_eng";
        public static readonly string KEY_VABIXBY_FIRST_USE = "db/voice-app/activate_first_time";
        public static readonly string KEY_REMOTE_MESSAGE = "db/multiscreen/remote-message";
        public static readonly string KEY_COUNTRY_CODE = "db/comss/countrycode";
        public static readonly string KEY_MVA_LIST = "db/menu/voice/mva_list";
        public static readonly string KEY_BIXBY_SETTING_CONFIG = "db/mybixby/bixby_setting_config";
        public static readonly string KEY_MVA_LANGUAGE = "db/multi-assistant/mva_language";
        public static readonly string KEY_PASSTHRU_STATE = "db/menu/voice/passthru/state";

        /// <summary>
        /// A nonzero return from NotifyKeyChanged is logged but not reported, so the caller cannot
        /// tell whether the callback was registered.
        /// </summary>
        public static void AddKeyChangedCallback(string key, VconfCallBack callback)
        {
            try
            {
                int value = 0;

                if ((value = Tizen.TV.System.Vconf.NotifyKeyChanged(key, callback, System.IntPtr.Zero)) != 0)
                {
                    VoiceInstantLogger.E("Failed to register vconf callback(key:" + key + ",value:" + value);
                }
            }
            catch(Exception e)
            {
                VoiceInstantLogger.E("error:" + e.ToString());
            }
        }

        /// <summary>
        /// Takes the key and callback that were used to register; a failure is only logged.
        /// </summary>
        public static void RemoveKeyChangedCallback(string key, VconfCallBack callback)
        {
            VoiceInstantLogger.I("RemoveKeyChangedCallback key:" + key);
            try
            {
                Tizen.TV.System.Vconf.IgnoreKeyChanged(key, callback);
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.ToString() + ",key:" + key);
            }
        }

        /// <summary>
        /// Returns 0 when the read throws, which cannot be told apart from a stored 0.
        /// </summary>
        public static int GetInt(string key)
        {
            int value = 0;

            try
            {
                Tizen.TV.System.Vconf.GetInt(key, out value);

            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.ToString());
            }

            return value;
        }

        public static void SetInt(string key, int value)
        {
            try
            {
                Tizen.TV.System.Vconf.SetInt(key, value);

            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.ToString());
            }
        }

        /// <summary>
        /// Returns null when the read throws; IsRemoteMessageMSFVoice checks for that before
        /// comparing.
        /// </summary>
        public static string GetString(string key)
        {
            string value = null;

            try
            {
                value = Tizen.TV.System.Vconf.GetString(key);

            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.ToString());
            }

            return value;
        }

        public static void SetString(string key, string value)
        {
            try
            {
                Tizen.TV.System.Vconf.SetString(key, value);

            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.ToString());
            }
        }

        /// <summary>
        /// Returns false on failure, the same result as a stored false.
        /// </summary>
        public static bool GetBool(string key)
        {
            bool value = false;

            try
            {
                Tizen.TV.System.Vconf.GetBool(key, out value);
                VoiceInstantLogger.E("key:" + key + "[" + value + "]");
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.ToString());
            }

            return value;
        }

        /// <summary>
        /// Unlike the other setters, this reports success and returns false only when SetBool
        /// threw.
        /// </summary>
        public static bool SetBool(string key, bool value)
        {
            try
            {
                Tizen.TV.System.Vconf.SetBool(key, value);
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.ToString());
                return false;
            }

            return true;
        }

        public static bool IsVABixbyFirstUse()
        {
            return GetBool(VABIXBY_FIRST_USE);
        }

        /// <summary>
        /// Reads the key twice. The null test keeps Equals from throwing, and the comparison is
        /// ordinal and case-sensitive.
        /// </summary>
        public static bool IsRemoteMessageMSFVoice()
        {
            return ((GetString(KEY_REMOTE_MESSAGE) != null) &&
                    GetString(KEY_REMOTE_MESSAGE).Equals("MSFVoice"));
        }

        /// <summary>
        /// The dialect setters write through SetString, so a failed write is only logged.
        /// </summary>
        public static void SetCNDialectASR(string dialect)
        {
            VoiceInstantLogger.E("dialect is: " + dialect);
            SetString(KEY_CN_DIALECT_ASR, dialect);
        }

        public static void SetCNDialectTTS(string dialect)
        {
            VoiceInstantLogger.E("dialect is: " + dialect);
            SetString(KEY_CN_DIALECT_TTS, dialect);
        }

        public static string GetCNDialectASR()
        {
            return GetString(KEY_CN_DIALECT_ASR);
        }

        public static string GetCountryCode()
        {
            return GetString(KEY_COUNTRY_CODE);
        }

        /// <summary>
        /// True only for an empty stored ID. GetDefaultAssistantAppID returns its empty starting
        /// value when the read throws, so a failed read also counts here.
        /// </summary>
        public static bool IsVANone()
        {
            return "" == GetDefaultAssistantAppID();
        }

        /// <summary>
        /// This and the two checks below compare the stored default app ID against fixed IDs using
        /// exact string equality.
        /// </summary>
        public static bool IsVABixby()
        {
            return "org.tizen.voice-app" == GetDefaultAssistantAppID();
        }

        public static bool IsVAAlexa()
        {
            return "com.quavilor.tv.alexa-client" == GetDefaultAssistantAppID();
        }

        public static bool IsVAGoogle()
        {
            return "com.quavilor.tv.google-assistant" == GetDefaultAssistantAppID();
        }

        /// <summary>
        /// Writes the key that every assistant check reads. Nothing is cached, so the new ID
        /// affects the next check.
        /// </summary>
        public static void SetAssistantAppID(string appid)
        {
            SetString(DEFAULT_ASSISTANT_APPID, appid);
        }

        /// <summary>
        /// Starts from an empty string rather than null, so a read that throws yields "".
        /// </summary>
        public static string GetDefaultAssistantAppID()
        {
            string value = "";

            try
            {
                value = Tizen.TV.System.Vconf.GetString(DEFAULT_ASSISTANT_APPID);
                VoiceInstantLogger.E("value:" + value);
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.ToString());
            }

            return value;
        }

        /// <summary>
        /// Returns false when the config API throws, the same result as when the flag is off.
        /// </summary>
        public static bool IsSVA()
        {
            try
            {
                return VoiceAppConfigAPI.GetInstance().GetIsSVoice();
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("MESSAGE:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// A failed write is only logged; the caller gets no result.
        /// </summary>
        public static void SetSVAOnOff(bool bOnOff)
        {
            try
            {
                VoiceAppConfigAPI.GetInstance().SetIsSVoice(bOnOff);
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("MESSAGE:" + e.Message);
            }
        }

        /// <summary>
        /// Check is Multi trigger for Bixby
        /// </summary>
        /// <returns>Multi Trigger for Bixby is true or false</returns>
        public static bool IsMultiTriggerForBixby()
        {
            // A missing key or invalid JSON makes Parse throw, and a multi_trigger value that is
            // not a boolean makes bool.Parse throw; both are caught and give false. Example:
            // {"multi_trigger": true} gives true, while {} gives false.
            try
            {
                JObject jsonTermsContents = JObject.Parse(GetString(KEY_PASSTHRU_STATE));
                if (jsonTermsContents != null)
                {
                    if (jsonTermsContents.Property("multi_trigger") != null)
                    {
                        bool value = bool.Parse(jsonTermsContents.GetValue("multi_trigger").ToString());
                        VoiceInstantLogger.E("isMultiTrigger :" + value.ToString());
                        return value;
                    }
                }
            }
            catch (Exception e)
            {
                VoiceInstantLogger.E("error:" + e.Message);
            }

            return false;
        }
    }
}
