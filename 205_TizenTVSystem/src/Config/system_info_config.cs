/*
 * Reads system information values through native system-info calls in three families: platform
 * keys and custom keys named by strings, and typed keys from SystemInfoKeye. Each getter hands its
 * key to the matching native function, which fills an out value. A native return of -1 becomes an
 * exception, and any other return code yields whatever the out value holds. String-keyed getters
 * reject a null key with ArgumentNullException before calling native code. One GetCustomBoolean
 * overload turns read failures into a caller-supplied default.
 */
using System;

namespace Tizen.TV.System.Config
{
    /// <summary>
    /// provides to get system information
    /// </summary>
    public class system_info
    {
        /// <summary>
        /// A null key throws before any native call. Only -1 from the native call counts as
        /// failure; any other code returns the value as filled.
        /// </summary>
        public static bool GetPlatformBoolean(string key)
        {
            bool value = false;

            if (key == null)
                throw new ArgumentNullException();

            int ret = Interop.SystemInfo.system_info_get_platform_bool(key, out value);

            if (ret == -1)
                throw new ArgumentException();

            return value;
        }

        public static int GetPlatformInt(string key)
        {
            int value = 0;

            if (key == null)
                throw new ArgumentNullException();

            int ret = Interop.SystemInfo.system_info_get_platform_int(key, out value);
            if (ret == -1)
                throw new ArgumentException();

            return value;
        }

        /// <summary>
        /// The string comes back through the native out parameter; it starts as null and stays null
        /// only if the native side leaves it unset.
        /// </summary>
        public static string GetPlatformString(string key)
        {
            string value = null;

            if (key == null)
                throw new ArgumentNullException();

            int ret = Interop.SystemInfo.system_info_get_platform_string(key, out value);
            if (ret == -1)
                throw new ArgumentException();

            return value;
        }

        public static bool GetCustomBoolean(string key)
        {
            bool value = false;

            if (key == null)
                throw new ArgumentNullException();

            int ret = Interop.SystemInfo.system_info_get_custom_bool(key, out value);

            if (ret == -1)
                throw new ArgumentException();

            return value;
        }

        /// <summary>The custom key's value, or defaultValue where the key cannot be read.</summary>
        public static bool GetCustomBoolean(string key, bool defaultValue)
        {
            // ArgumentNullException derives from ArgumentException, so a null key returns
            // defaultValue here just as a native -1 does.
            try
            {
                return GetCustomBoolean(key);
            }
            catch (ArgumentException)
            {
                return defaultValue;
            }
        }

        public static int GetCustomInt(string key)
        {
            int value = 0;

            if (key == null)
                throw new ArgumentNullException();

            int ret = Interop.SystemInfo.system_info_get_custom_int(key, out value);
            if (ret == -1)
                throw new ArgumentException();

            return value;
        }

        public static string GetCustomString(string key)
        {
            string value = null;

            if (key == null)
                throw new ArgumentNullException();

            int ret = Interop.SystemInfo.system_info_get_custom_string(key, out value);
            if (ret == -1)
                throw new ArgumentException();

            return value;
        }

        /// <summary>
        /// Enum-keyed getters have no null check because the key is a value type; failure is still
        /// signalled only by -1.
        /// </summary>
        public static int GetInt(SystemInfoKeye key)
        {
            int value = 0;
            int ret = Interop.SystemInfo.system_info_get_value_int(key, out value);
            if (ret == -1)
                throw new ArgumentException();
            return value;
        }

        public static bool GetBoolean(SystemInfoKeye key)
        {
            bool value = false;
            int ret = Interop.SystemInfo.system_info_get_value_bool(key, out value);
            if (ret == -1)
                throw new ArgumentException();
            return value;
        }

        public static string GetString(SystemInfoKeye key)
        {
            string value = null;

            int ret = Interop.SystemInfo.system_info_get_value_string(key, out value);
            if (ret == -1)
                throw new ArgumentException();

            return value;
        }

        /// <summary>
        /// The local value and the struct built around its address only give the out argument an
        /// initial value. The native call overwrites value_array, so the result carries the count
        /// and pointer it supplies. A native -1 is reported as ArgumentNullException.
        /// </summary>
        public unsafe static system_info_value_array GetIntArray(SystemInfoKeye key)
        {
            int value = 0;

            system_info_value_array value_array = new system_info_value_array(0, &value);
            int ret = Interop.SystemInfo.system_info_get_value_int_array(key, out value_array);
            if (ret == -1)
                throw new ArgumentNullException();
            return value_array;
        }

    }
    /// <summary>
    /// Count-and-pointer pair as filled by the native int-array query. values is a raw pointer, so
    /// reading the elements needs unsafe code.
    /// </summary>
    public struct system_info_value_array
    {
        public int value_num;
        public unsafe int *values;

        public unsafe system_info_value_array(int v, int *p)
        {
            value_num = 0;
            values = p;
        }
    }

}
