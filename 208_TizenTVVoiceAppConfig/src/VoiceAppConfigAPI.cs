/*
 * Exposes settings stored under fixed vconf keys as typed accessors, all routed through one
 * VconfUtil. Each setting has a getter, a setter and a pair of methods that add or remove a change
 * listener, each a single util call with the setting's key. None of them pass on the util's
 * success flag, so read, write and registration failures show up only in VconfUtil's log. Listener
 * bookkeeping is held per instance, so callers normally use the shared instance from GetInstance.
 */
namespace Tizen.TV.VoiceAppConfig
{
    public class VoiceAppConfigAPI {

        /// vconf keys of Voice App.
        private const string VCONF_KEY_ACTIVATE_FIRST_TIME = "db/voice-app/activate_first_time";
        /// <summary>
        /// Each key is used with exactly one value type below. That type must match what vconf
        /// stores, because change callbacks pick their listener map from the reported type; a key
        /// registered through the wrong-typed method never reaches its listeners.
        /// </summary>
        private const string VCONF_KEY_ASSISTANT_FARFIELD  = "db/menu/voice/assistant_farfield";
        private const string VCONF_KEY_MVA_LIST            = "db/menu/voice/mva_list";
        private const string VCONF_KEY_IS_SVOICE           = "db/menu/voice/is_s_voice";
        private const string VCONF_KEY_BIXBY_SETTING_CONFIG = "db/mybixby/bixby_setting_config";
        private const string VCONF_KEY_BIXBY_VOICE_RESPONSE = "db/mybixby/bixby_voice_response";
        private const string VCONF_KEY_BIXBY_REQUEST_BEGIN  = "db/mybixby/bixby_request_begin";
        private const string VCONF_KEY_DEFAULT_VA_ID  = "db/multi-assistant/default_assistant_appid";
        private const string VCONF_KEY_SITUATIONAL_HINT_SUPPORTED  = "db/multi-assistant/situational_hint_supported";

        /// <summary>
        /// Shared instance created at class initialization and returned by GetInstance.
        /// </summary>
        private static readonly VoiceAppConfigAPI _Instance = new VoiceAppConfigAPI();

        /// <summary>
        /// Holds all listener bookkeeping for this instance, so a listener must be unregistered
        /// through the same instance it was registered on; each instance built through the public
        /// constructor gets its own.
        /// </summary>
        private VconfUtil util = null;

        public static VoiceAppConfigAPI GetInstance()
        {
            return _Instance;
        }

        public VoiceAppConfigAPI()
        {
            util = new VconfUtil();
        }

        #region vconf about activate_first_time

        /// <summary>
        /// The success flag from util.GetBool is dropped, so callers get the out value even when
        /// the read failed.
        /// </summary>
        public bool GetBixbyActivateFirstTime()
        {
            bool bValue = false;
            util.GetBool(VCONF_KEY_ACTIVATE_FIRST_TIME, out bValue);
            return bValue;
        }

        public void SetBixbyActivateFirstTime(bool bValue)
        {
            // The write result is discarded; a failed write is visible only in the log.
            util.SetBool(VCONF_KEY_ACTIVATE_FIRST_TIME, bValue);
        }

        public void RegisterBixbyActivateFirstTimeChanged(IBoolConfigChangedListener listener)
        {
            // The registration result is discarded; if native notification setup fails, the
            // listener is not stored and will never be called.
            util.AddBoolConfigChangeListener(VCONF_KEY_ACTIVATE_FIRST_TIME, listener);
        }

        public void UnRegisterBixbyActivateFirstTimeChanged(IBoolConfigChangedListener listener)
        {
            // Nothing is reported when the listener was not registered; the native notification
            // for the key is released when its last listener is removed.
            util.RemoveBoolConfigChangeListener(VCONF_KEY_ACTIVATE_FIRST_TIME, listener);
        }
        #endregion

        #region vconf about af status
        public string GetVaFarfieldStatus()
        {
            string strValue = "";
            // util.GetString always reports success, so the empty initial value is always replaced
            // by whatever Vconf.GetString returned.
            util.GetString(VCONF_KEY_ASSISTANT_FARFIELD, out strValue);
            return strValue;
        }

        public void SetVaFarfieldStatus(string strValue)
        {
            util.SetString(VCONF_KEY_ASSISTANT_FARFIELD, strValue);
        }

        public void RegisterVaFarfieldStatusChanged(IStringConfigChangedListener listener)
        {
            util.AddStringConfigChangeListener(VCONF_KEY_ASSISTANT_FARFIELD, listener);
        }

        public void UnRegisterVaFarfieldStatusChanged(IStringConfigChangedListener listener)
        {
            util.RemoveStringConfigChangeListener(VCONF_KEY_ASSISTANT_FARFIELD, listener);
        }
        #endregion

        #region vconf about va_list
        /// <summary>
        /// Same string pattern as the accessors above, applied to the list key.
        /// </summary>
        public string GetVaList()
        {
            string strValue = "";
            util.GetString(VCONF_KEY_MVA_LIST, out strValue);
            return strValue;
        }

        public void SetVaList(string strValue)
        {
            util.SetString(VCONF_KEY_MVA_LIST, strValue);
        }

        public void RegisterVaListChanged(IStringConfigChangedListener listener)
        {
            util.AddStringConfigChangeListener(VCONF_KEY_MVA_LIST, listener);
        }

        public void UnRegisterVaListChanged(IStringConfigChangedListener listener)
        {
            util.RemoveStringConfigChangeListener(VCONF_KEY_MVA_LIST, listener);
        }
        #endregion

        #region vconf about s voice
        /// <summary>
        /// Same bool pattern as the first group: the read's success flag is dropped and the out
        /// value is returned as is.
        /// </summary>
        public bool GetIsSVoice()
        {
            bool bValue = false;
            util.GetBool(VCONF_KEY_IS_SVOICE, out bValue);
            return bValue;
        }

        public void SetIsSVoice(bool bValue)
        {
            util.SetBool(VCONF_KEY_IS_SVOICE, bValue);
        }

        public void RegisterIsSVoiceChanged(IBoolConfigChangedListener listener)
        {
            util.AddBoolConfigChangeListener(VCONF_KEY_IS_SVOICE, listener);
        }

        public void UnRegisterIsSVoiceChanged(IBoolConfigChangedListener listener)
        {
            util.RemoveBoolConfigChangeListener(VCONF_KEY_IS_SVOICE, listener);
        }
        #endregion

        #region vconf about bixby setting
        /// <summary>
        /// String setting read with no failure signal; callers get whatever vconf returned.
        /// </summary>
        public string GetBixbySetting()
        {
            string strValue = "";
            util.GetString(VCONF_KEY_BIXBY_SETTING_CONFIG, out strValue);
            return strValue;
        }

        public void SetBixbySetting(string strValue)
        {
            util.SetString(VCONF_KEY_BIXBY_SETTING_CONFIG, strValue);
        }

        public void RegisterBixbySettingChanged(IStringConfigChangedListener listener)
        {
            util.AddStringConfigChangeListener(VCONF_KEY_BIXBY_SETTING_CONFIG, listener);
        }

        public void UnRegisterBixbySettingChanged(IStringConfigChangedListener listener)
        {
            util.RemoveStringConfigChangeListener(VCONF_KEY_BIXBY_SETTING_CONFIG, listener);
        }
        #endregion

        #region vconf about bixby voice response
        public string GetBixbyResponse()
        {
            string strValue = "";
            util.GetString(VCONF_KEY_BIXBY_VOICE_RESPONSE, out strValue);
            return strValue;
        }

        public void SetBixbyResponse(string strValue)
        {
            util.SetString(VCONF_KEY_BIXBY_VOICE_RESPONSE, strValue);
        }

        public void RegisterBixbyResponseChanged(IStringConfigChangedListener listener)
        {
            util.AddStringConfigChangeListener(VCONF_KEY_BIXBY_VOICE_RESPONSE, listener);
        }

        public void UnRegisterBixbyResponseChanged(IStringConfigChangedListener listener)
        {
            util.RemoveStringConfigChangeListener(VCONF_KEY_BIXBY_VOICE_RESPONSE, listener);
        }
        #endregion

        #region Bixby Request Begine
        /// <summary>
        /// Bool read whose failure is only logged, like the other bool getters.
        /// </summary>
        public bool IsBixbyRequestBegine()
        {
            bool bValue = false;
            util.GetBool(VCONF_KEY_BIXBY_REQUEST_BEGIN, out bValue);
            return bValue;
        }

        public void SetBixbyRequestBegine(bool bValue)
        {
            util.SetBool(VCONF_KEY_BIXBY_REQUEST_BEGIN, bValue);
        }

        public void RegisterBixbyRequestBegineChanged(IBoolConfigChangedListener listener)
        {
            util.AddBoolConfigChangeListener(VCONF_KEY_BIXBY_REQUEST_BEGIN, listener);
        }

        public void UnRegisterBixbyRequestBegineChanged(IBoolConfigChangedListener listener)
        {
            util.RemoveBoolConfigChangeListener(VCONF_KEY_BIXBY_REQUEST_BEGIN, listener);
        }
        #endregion
        #region Default VA Application ID
        /// <summary>
        /// Stored as a plain string; this class does no validation or parsing of the value.
        /// </summary>
        public string GetDefaultVAAppID()
        {
            string strValue = "";
            util.GetString(VCONF_KEY_DEFAULT_VA_ID, out strValue);
            return strValue;
        }

        public void SetDefaultVAAppID(string strValue)
        {
            util.SetString(VCONF_KEY_DEFAULT_VA_ID, strValue);
        }

        public void RegisterDefaultVAAppIDChanged(IStringConfigChangedListener listener)
        {
            util.AddStringConfigChangeListener(VCONF_KEY_DEFAULT_VA_ID, listener);
        }

        public void UnRegisterDefaultVAAppIDChanged(IStringConfigChangedListener listener)
        {
            util.RemoveStringConfigChangeListener(VCONF_KEY_DEFAULT_VA_ID, listener);
        }
        #endregion

        /// <summary>
        /// Returned as the raw string from vconf, not converted to bool, even though the key reads
        /// like a flag.
        /// </summary>
        public string GetSituationalHintSupportedStatus()
        {
            string strValue = "";
            util.GetString(VCONF_KEY_SITUATIONAL_HINT_SUPPORTED, out strValue);
            return strValue;
        }

        public void SetSituationalHintSupportedStatus(string strValue)
        {
            util.SetString(VCONF_KEY_SITUATIONAL_HINT_SUPPORTED, strValue);
        }

        /// <summary>
        /// Registered in the string map, so change callbacks for this key reach these listeners
        /// only when vconf reports a string type.
        /// </summary>
        public void RegisterSituationalHintSupportedChanged(IStringConfigChangedListener listener)
        {
            util.AddStringConfigChangeListener(VCONF_KEY_SITUATIONAL_HINT_SUPPORTED, listener);
        }

        /// <summary>
        /// Releases the native notification for this key once its last string listener is removed;
        /// the outcome is not returned.
        /// </summary>
        public void UnRegisterSituationalHintSupportedChanged(IStringConfigChangedListener listener)
        {
            util.RemoveStringConfigChangeListener(VCONF_KEY_SITUATIONAL_HINT_SUPPORTED, listener);
        }
    }
}
