/*
 * Thin wrappers over the Tizen application Preference store that log each access and turn
 * exceptions into fallback results. GetPreference gives default(T) when the key is missing or
 * reading fails, while SetPreference and RemovePreferenceKey report success as a bool.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;

using CSAccount.Common_Util;

namespace CSAccount.DataManagement
{
    /// <summary>
    /// Key names for the preference store; only the customization-support key is declared here.
    /// </summary>
    public static class PreferenceKeyDefine
    {
        public static readonly string CustomizationSupportPreference = "Preference.Customization.Support";
    }

    public class CSAccountPreferenceUtil
    {
        /// <summary>
        /// Contains is checked first, so a missing key returns default(T), for example 0 for int or
        /// null for string, without calling Get. Any exception while reading also yields
        /// default(T).
        /// </summary>
        public static T GetPreference<T>(string key)
        {
            T value = default(T);

            try
            {
                if (Preference.Contains(key))
                {
                    value = Preference.Get<T>(key);
                    SSOLogger.Err(String.Format("GetPreference ({0}) : {1} ", key, value));
                    return value;
                }
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.ToString());
            }
            return value;
        }

        public static bool SetPreference<T>(string key, T value)
        {
            try
            {
                SSOLogger.Err(String.Format("SetPreference ({0}) : {1} ", key, value));

                Preference.Set(key, value);
                return true;
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Removing a key that doesn't exist still returns true; false comes back only when the
        /// store throws.
        /// </summary>
        public static bool RemovePreferenceKey(string key)
        {
            try
            {
                SSOLogger.Err("RemovePreferenceKey (" + key + ")");
                if (Preference.Contains(key))
                {
                    Preference.Remove(key);
                }
                return true;
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.ToString());
            }
            return false;
        }
    }
}
