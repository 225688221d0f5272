/*
 * Wraps the platform vconf store with setters and getters for string, int and bool keys, plus
 * change notification. The setters and the bool and int getters treat any nonzero result code as
 * failure: they log the key and code and return false. The string getter returns nothing and
 * passes Vconf.GetString's value through unchecked. TTSController reads its accessibility setting
 * through the bool getter.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    static class VconfUtil
    {
        public static bool SetVconfValue(string key, string value)
        {
            int result = Vconf.SetString(key, value);
            // Zero is the only success code; for example, a result of -1 is logged and returns
            // false.
            if (result != 0)
            {
                FSLogger.Error(String.Format("SetVconfValue[string] is error key = {0} : result =  {1}", key, result));
                return false;
            }
            return true;
        }

        public static bool SetVconfValue(string key, int value)
        {
            int result = Vconf.SetInt(key, value);
            if (result != 0)
            {
                FSLogger.Error(String.Format("SetVconfValue[int] is error key = {0} : result =  {1}", key, result));
                return false;
            }
            return true;
        }

        public static bool SetVconfValue(string key, bool value)
        {
            int result = Vconf.SetBool(key, value);
            if (result != 0)
            {
                FSLogger.Error(String.Format("SetVconfValue[bool] is error key = {0} : result =  {1}", key, result));
                return false;
            }
            return true;
        }

        public static bool GetVconfValue(string key, out bool value)
        {
            int result = Vconf.GetBool(key, out value);
            if (result != 0)
            {
                FSLogger.Error(String.Format("GetVconfValue[bool] is error key = {0} : result =  {1}", key, result));
                return false;
            }
            return true;
        }

        public static bool GetVconfValue(string key, out int value)
        {
            int result = Vconf.GetInt(key, out value);
            if (result != 0)
            {
                FSLogger.Error(String.Format("GetVconfValue[int] is error key = {0} : result =  {1}", key, result));
                // Unlike the bool getter, a failed int read resets the out value to zero.
                value = 0;
                return false;
            }
            return true;
        }

        public static void GetVconfValue(string key, out string value)
        {
            value = Vconf.GetString(key);
        }

        public static void AddVconfChangedCallback(string key, Action<IntPtr, IntPtr> func, IntPtr userData)
        {
            // Wraps the Action in a Vconf.VconfCallBack so callers can pass a plain Action; the
            // node and user data are forwarded unchanged.
            Vconf.VconfCallBack callback = delegate(IntPtr node, IntPtr ud)
            {
                func(node, ud);
            };
            Vconf.NotifyKeyChanged(key, callback, userData);
        }
    }
}
