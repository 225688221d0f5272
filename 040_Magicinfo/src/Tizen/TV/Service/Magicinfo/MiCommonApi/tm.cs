namespace Tizen.TV.Service.Magicinfo.MiCommonApi
{
	/// <summary>
	/// compat to standard C structure tm
	/// </summary>
	public struct tm
	{
		/// <summary>
		/// The field order and int width follow C struct tm, so this type can be marshalled into
		/// native code.
		/// </summary>
		public int tm_sec;   // seconds [0,61]
		public int tm_min;   // minutes [0,59]
		public int tm_hour;  // hour [0,23]
		public int tm_mday;  // day of month [1,31]
		/// <summary>
		/// Zero-based, so January is 0.
		/// </summary>
		public int tm_mon;   // month of year [0,11]
		/// <summary>
		/// For example, the year 2000 is stored as 100.
		/// </summary>
		public int tm_year;  // years since 1900
		public int tm_wday;  // day of week [0,6] (Sunday = 0)
		public int tm_yday;  // day of year [0,365]
		public int tm_isdst; // daylight savings flag
	}
}
