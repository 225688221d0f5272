/*
 * Reads custom feature-configuration values of bool, int or string type through Tizen system info,
 * with one overload per type. Each overload catches any exception, logs the key and the error,
 * substitutes the given default and returns false. Otherwise it returns true along with the value
 * it read.
 */
using System;
using Tizen.TV.System;

namespace com.quavilor.tv.sybezo
{
    internal static class SystemInfoUtil
    {
		public static bool GetFMSKeyValue(string key, out bool bValue, bool defaultbValue = false)
		{
			try
			{
				bValue = Config.system_info.GetCustomBoolean(key);
			}
			catch (Exception e)
			{
				Logger.Error("GetFMSKeyBoollean Failed to get key " + key + " : error " + e);
				bValue = defaultbValue;
				return false;
			}
			return true;
		}

		public static bool GetFMSKeyValue(string key, out int iValue, int defulatiValue = 0)
		{
			try
			{
				iValue = Config.system_info.GetCustomInt(key);
			}
			catch (Exception e)
			{
				Logger.Error("GetFMSKeyInt Failed to get key " + key + " : error " + e);
				iValue = defulatiValue;
				return false;
			}
			return true;
		}

		public static bool GetFMSKeyValue(string key, out string sValue, string defaultsValue = "")
		{
			try
			{
				sValue = Config.system_info.GetCustomString(key);
			}
			catch (Exception e)
			{
				Logger.Error("GetFMSKeyString Failed to get key " + key + " : error " + e);
				sValue = defaultsValue;
				return false;
			}
			return true;
		}
	}
}
