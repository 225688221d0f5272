/*
 * Sends log text to the native dlog logger under one fixed tag, with one public method per
 * severity from Debug to Fatal. Each method escapes the message and passes it as the format string
 * with a null argument array.
 */
using System.Runtime.InteropServices;

public static class Interop
{
	internal static class Libraries
	{
		public const string dloglib = "/usr/lib/libdlog.so.0.0.0";
	}

	public static class Logger
	{
		[DllImport(Interop.Libraries.dloglib, EntryPoint = "dlog_print")]
		private static extern int dlog_print(int prio, string tag, string fmt, string[] args);

		/*
		 * Level
		 */
		enum LogLevel
		{
			/// <summary>
			/// Verbose is 2, so the rest follow as Debug 3 through Fatal 7, the priorities cast to
			/// int for dlog_print.
			/// </summary>
			Verbose = 2,
			Debug,
			Info,
			Warning,
			Error,
			Fatal
		}

		private const string tag = "ibroadcastapp-util";

		private static string Escape(string message)
		{
			// Null passes through unchanged; "50%" becomes "50%%".
			return message == null ? null : message.Replace("%", "%%");
		}

		public static void Debug(string debuglog)
		{
			// The message is passed as the format string with no arguments, so any '%' in it is
			// doubled to be printed literally.
			dlog_print((int)LogLevel.Debug, tag, Escape(debuglog), null);
		}

		public static void Info(string debuglog)
		{
			dlog_print((int)LogLevel.Info, tag, Escape(debuglog), null);
		}

		public static void Warning(string debuglog)
		{
			dlog_print((int)LogLevel.Warning, tag, Escape(debuglog), null);
		}

		public static void Error(string debuglog)
		{
			dlog_print((int)LogLevel.Error, tag, Escape(debuglog), null);
		}

		public static void Fatal(string debuglog)
		{
			dlog_print((int)LogLevel.Fatal, tag, Escape(debuglog), null);
		}
	}
}
