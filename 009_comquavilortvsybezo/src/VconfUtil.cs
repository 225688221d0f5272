/*
 * Wraps the Vconf key-value store so string, int and bool keys can be read, written and watched
 * through one set of overloads. Setters and the bool and int getters turn a nonzero Vconf result
 * into a logged error and a false return. The string getter reports no status, and change
 * callbacks are forwarded to Vconf's key notification.
 */
using System;
using Tizen.TV.System;

namespace com.quavilor.tv.sybezo
{
    internal static class VconfUtil
    {
        /**
         * set value
         */
        public static bool SetVconfValue(string key, string value)
        {
            // Vconf signals success with 0; any other code is logged with its key and collapsed to
            // false, so callers never see the raw code.
            int result = Vconf.SetString(key, value);
            if (result != 0)
            {
                Logger.Error(string.Format("SetVconfValue[string] is error key = {0} : result =  {1}", key, result));
                return false;
            }
            return true;
        }

        public static bool SetVconfValue(string key, int value)
        {
            int result = Vconf.SetInt(key, value);
            if (result != 0)
            {
                Logger.Error(string.Format("SetVconfValue[int] is error key = {0} : result =  {1}", key, result));
                return false;
            }
            return true;
        }

        public static bool SetVconfValue(string key, bool value)
        {
            int result = Vconf.SetBool(key, value);
            if (result != 0)
            {
                Logger.Error(string.Format("SetVconfValue[bool] is error key = {0} : result =  {1}", key, result));
                return false;
            }
            return true;
        }

        /**
         * get value
         */
        public static bool GetVconfValue(string key, out bool value)
        {
            // On failure, value keeps whatever Vconf.GetBool wrote, unlike the int overload, which
            // resets it.
            int result = Vconf.GetBool(key, out value);
            if (result != 0)
            {
                Logger.Error(string.Format("GetVconfValue[bool] is error key = {0} : result =  {1}", key, result));
                return false;
            }
            return true;
        }

        public static bool GetVconfValue(string key, out int value)
        {
            int result = Vconf.GetInt(key, out value);
            if (result != 0)
            {
                Logger.Error(string.Format("GetVconfValue[int] is error key = {0} : result =  {1}", key, result));

                // Gives callers a defined 0 after a false return instead of whatever GetInt left
                // behind.
                value = 0;
                return false;
            }
            return true;
        }

        public static void GetVconfValue(string key, out string value)
        {
            // Nothing tells a failed read apart from a real value here; the caller gets exactly
            // what Vconf.GetString returns.
            value = Vconf.GetString(key);
        }

        /**
         * add callback
         */

        public static void AddVconfChangedCallback(string key, Action<IntPtr, IntPtr> func, IntPtr userData)
        {
            // The lambda passes node and user data straight to func, and userData is handed to
            // Vconf to come back on each change.
            Vconf.NotifyKeyChanged(key, (node, ud) => { func(node, ud); }, userData);
        }
    }
}
