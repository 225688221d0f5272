/*
 * Wraps the Tizen Vconf key-value store in typed getters and setters that log failures and report
 * them as a bool instead of throwing. Device-state queries are built on top of these wrappers.
 * Each query reads one key named in VconfKeyDefine and reduces it to a flag or a string, falling
 * back to false or string.Empty when the read fails. GetHWDUID checks a test DUID preference
 * before it reads the store.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class VconfKeyUtil
    {
        /// <summary>
        /// A non-zero Vconf return code or an exception returns false. On a successful read the
        /// method returns the value read, so a true result means the read worked and the key holds
        /// true.
        /// </summary>
        public static bool GetVconfBool(string vconfKey, out bool value)
        {
            value = false;

            try
            {
                if (Vconf.GetBool(vconfKey, out value) != 0)
                {
                    ArtLog.E("Fail to get vconf key " + vconfKey);
                    return false;
                }

            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
                return false;
            }
            
            return value;
        }

        /// <summary>
        /// value is set to 0 first, so callers that ignore the bool still see 0 after a failed
        /// read.
        /// </summary>
        public static bool GetVconfInt(string vconfKey, out int value)
        {
            value = 0;

            try
            {
                if (Vconf.GetInt(vconfKey, out value) != 0)
                {
                    ArtLog.E("Fail to get vconf key " + vconfKey);
                    return false;
                }
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// A non-zero return code is reported as false without a log entry, unlike the getters.
        /// </summary>
        public static bool SetVconfInt(string vconfKey, int value)
        {
            try
            {
                if (Vconf.SetInt(vconfKey, value) != 0)
                {
                    return false;
                }
                ArtLog.I(string.Format("Set vconf {0} to {1}", vconfKey, value));
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
                return false;
            }

            return true;
        }

        public static bool SetVconfString(string vconfKey, string value)
        {
            try
            {
                // Null is rejected before the store is called and the method returns false.
                if (value == null)
                {
                    ArtLog.E("value is null");
                    return false;
                }
                if (Vconf.SetString(vconfKey, value) != 0)
                {
                    return false;
                }
                ArtLog.I("Set vconf " + vconfKey + " to " + value);
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
                return false;
            }

            return true;
        }

        public static bool SetVconfBool(string vconfKey, bool value)
        {
            try
            {
                if (Vconf.SetBool(vconfKey, value) != 0)
                {
                    return false;
                }
                ArtLog.I(string.Format("Set vconf {0} to {1}", vconfKey, value));
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only an exception counts as failure here; no return code is checked, and value is
        /// string.Empty if the read throws.
        /// </summary>
        public static bool GetVconfString(string vconfKey, out string value)
        {
            value = string.Empty;

            try
            {
                value = Vconf.GetString(vconfKey);
                ArtLog.I("Get vconf " + vconfKey + " to " + value + " ");
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
                return false;
            }

            return true;
        }

        public static bool IsTTSOn()
        {
            if (GetVconfBool(VconfKeyDefine.Tts, out bool enable))
            {
                if (enable)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The value stays 0 when the read fails, so a failed read counts as not agreed; any
        /// non-zero value counts as agreed.
        /// </summary>
        public static bool IsDisclaimerAgreed()
        {
            int enable;
            if (GetVconfInt(VconfKeyDefine.DefaultDisclaimerAgree, out enable))
            {
                ArtLog.I(string.Format("Get vconf {0} : {1}", VconfKeyDefine.DefaultDisclaimerAgree, enable));
            }

            if (enable != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The key holds a JSON object. Invalid or empty JSON makes JObject.Parse throw, which ends
        /// in false. A missing "frame" property gives null, which also gives false.
        /// </summary>
        public static bool IsFrameDisclaimerAgreed()
        {
            bool ret = false;
            string currentTerms = string.Empty;
            try
            {
                if (GetVconfString(VconfKeyDefine.DisclaimerAgrees, out string currentVconfTerms))
                {
                    ArtLog.E("currentVconfTerms:" + currentVconfTerms);
                    currentTerms = JObject.Parse(currentVconfTerms)?["frame"]?.ToString();
                    return currentTerms == "true";
                }
                else
                {
                    ArtLog.E(string.Format("ret: {0} - currentTerms: {1} ", ret, currentTerms));
                }
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Same JSON lookup as IsFrameDisclaimerAgreed, but for the "frame_privacy" property; the
        /// result is logged on the success path too.
        /// </summary>
        public static bool IsFramePrivacyDisclaimerAgreed()
        {
            bool ret = false;
            string currentTerms = string.Empty;
            try
            {
                if (GetVconfString(VconfKeyDefine.DisclaimerAgrees, out string currentVconfTerms))
                {
                    ArtLog.E("currentVconfTerms:" + currentVconfTerms);
                    currentTerms = JObject.Parse(currentVconfTerms)?["frame_privacy"]?.ToString();
                    if (!string.IsNullOrEmpty(currentTerms) && currentTerms == "true")
                    {
                        ret = true;
                    }
                }

                ArtLog.E(string.Format("ret: {0} - currentTerms: {1} ", ret, currentTerms));
            }
            catch (Exception ex)
            {
                ArtLog.E(ex.ToString());
            }
            return ret;
        }

        public static bool IsSoundMirroringOn()
        {
            if (GetVconfString(VconfKeyDefine.SoundMirroringStatus, out string soundMirroringStatus))
            {
                ArtLog.I("soundMirroringStatus : " + soundMirroringStatus);
            }

            // Any value other than exactly "None" counts as on. That includes the string.Empty
            // left by a read that throws.
            return soundMirroringStatus != "None";
        }

        /// <summary>
        /// Only a stored value of exactly 1 is shop mode; any other value or a failed read gives
        /// false.
        /// </summary>
        public static bool GetShopMode()
        {
            var result = GetVconfInt(VconfKeyDefine.ShopMode, out int shopModeStatus);
            if (result)
            {
                ArtLog.I(string.Format("GetShopMode {0} : {1}", VconfKeyDefine.ShopMode, shopModeStatus));
                if (1 != shopModeStatus)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        public static string GetCountryCode()
        {
            if (GetVconfString(VconfKeyDefine.ContryCode, out string code))
            {
                return code;
            }
            return string.Empty;
        }

        public static string GetModelID()
        {
            if (GetVconfString(VconfKeyDefine.ModelID, out string modelId))
            {
                ArtLog.I("modelID(" + modelId + ")");
                return modelId;
            }
            return string.Empty;
        }


        /// <summary>
        /// A non-empty test DUID preference takes priority. An empty one falls through to the Vconf
        /// key, and string.Empty comes back only if that read throws too.
        /// </summary>
        public static string GetHWDUID()
        {
            //When in dev mode and duid is set directly from development machine, SMP will get vconf the changed one.
            //But ART must pass the Test Mode's DUID to the other, so ART need to check test duid at first before checking
            //the valid duid.
            if (PreferenceUtil.GetPreference(PreferenceKeyDefine.TestDUID, out string duid) &&
                !string.IsNullOrEmpty(duid))
            {
                ArtLog.I("test HWDUID(" + duid + ")");
                return duid;
            }

            if (GetVconfString(VconfKeyDefine.HWDUID, out duid))
            {
                ArtLog.I("HWDUID(" + duid + ")");
                return duid;
            }
            return string.Empty;
        }

        public static string GetLanguageCode()
        {
            if (GetVconfString(VconfKeyDefine.MenuLanguage, out string code))
            {
                // Keeps the part before the first '.', so "xx.yy" gives "xx" and a value with no
                // dot is returned whole.
                string[] tokens = code.ToString().Split('.');
                string codeKey = tokens[0];
                ArtLog.I("GetLangCodeQuery: " + codeKey + "(" + tokens[0] + "=" + (tokens.Length > 1 ? tokens[1] : string.Empty) + ")");
                return codeKey;
            }
            return string.Empty;
        }

        public static void SetTlogContentCycle(TlogContentCycleInfo info)
        {
            // The bool from SetVconfString is dropped, so callers are not told whether the write
            // failed. A null info throws before the write is attempted.
            SetVconfString(VconfKeyDefine.TlogContentCycle, info.ToString());
        }

        public static bool IsDisneyCollaborationModel()
        {
            string modelID = GetModelID();
            ArtLog.E("Model ID : " + modelID);
            // An exact, case-sensitive match against one fixed model ID; an empty ID from a failed
            // read never matches.
            if (modelID == "22_PONTUSM_FTV_DIS")
            {
                ArtLog.I("Disney collaboration model");
                return true;
            }

            return false;
        }
    }
}
