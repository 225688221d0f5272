/*
 * Reads custom system-info keys as bool, int or string through three overloads that share one
 * pattern. The value comes back through the out parameter, and the return value says whether the
 * lookup succeeded. On any exception the error is logged and the caller's default is written out
 * instead, so the out value is always set.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    static class SystemInfoUtil
    {
		public static bool GetFMSKeyValue(string key, out bool bValue, bool defaultbValue)
		{
			try
			{
				bValue = system_info.GetCustomBoolean(key);
			}
			catch (global::System.Exception e)
			{
				FSLogger.Error("GetFMSKeyBoollean Failed to get key " + key + " : error " + e.ToString());
				bValue = defaultbValue;
				// A false return still leaves the default in bValue; for example, a failing key
				// with default true yields true, returned false.
				return false;
			}
			return true;
		}

		public static bool GetFMSKeyValue(string key, out int iValue, int defulatiValue)
		{
			try
			{
				iValue = system_info.GetCustomInt(key);
			}
			catch (global::System.Exception e)
			{
				FSLogger.Error("GetFMSKeyInt Failed to get key " + key + " : error " + e.ToString());
				iValue = defulatiValue;
				return false;
			}
			return true;
		}

		public static bool GetFMSKeyValue(string key, out string sValue, string defaultsValue)
		{
			try
			{
				sValue = system_info.GetCustomString(key);
			}
			catch (global::System.Exception e)
			{
				FSLogger.Error("GetFMSKeyString Failed to get key " + key + " : error " + e.ToString());
				sValue = defaultsValue;
				return false;
			}
			return true;
		}
	}
}
