/*
 * Wraps the Tizen Preference store for string values so that failures are logged and returned as
 * false instead of thrown.
 */
using Tizen.Applications;
using Tizen.TV.NUI;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class PreferenceUtil
    {
        /// <summary>
        /// Returns true only when the key exists and its value is read; a missing key or an
        /// exception gives an empty string and false.
        /// </summary>
        public static bool GetPreference(string key, out string value)
        {
            try
            {
                if (Preference.Contains(key))
                {
                    value = Preference.Get<string>(key);
                    ArtLog.E("GetPreference (" + key + ") : " + value
                        + " ");
                    return true;
                }
            }
            catch (System.Exception e)
            {
                ArtLog.E(e.ToString());
            }
            value = string.Empty;
            return false;
        }

        public static bool SetPreference(string key, string value)
        {
            try
            {
                ArtLog.E("SetPreference (" + key + ") : " + value
                    + " ");
                // Overwrites any value already stored under the key.
                Preference.Set(key, value);
                return true;
            }
            catch (System.Exception e)
            {
                ArtLog.E(e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Returns true even when the key was absent, so true means the key is no longer present,
        /// not that something was removed.
        /// </summary>
        public static bool RemovePreferenceKey(string key)
        {
            try
            {
                ArtLog.E("RemovePreferenceKey (" + key + ")");
                if (Preference.Contains(key))
                {
                    Preference.Remove(key);
                }
                return true;
            }
            catch (System.Exception e)
            {
                ArtLog.E(e.ToString());
            }
            return false;
        }
    }
}
