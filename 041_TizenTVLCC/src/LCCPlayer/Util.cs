/*
 * Static player helpers. Two of them check flags in the extra data of the launch app-control. One
 * turns the Tizen platform version into a two-digit TV model year. The last is a recursive
 * directory copy that reports success as a bool.
 */
using Tizen.TV.System.Config;
using Tizen.TV.LCC.Common;
using System.Globalization;
using System.IO;
using Tizen.Applications;
using DirectoryInfo = System.IO.DirectoryInfo;

namespace Tizen.TV.LCC.LCCPlayer
{
	using Log = Tizen.TV.LCC.Common.Log;

	internal static class Util
	{
		public static bool CheckPhotoReset(AppControlReceivedEventArgs e)
		{
			if (e == null )
			{
				return false; 
			}
			if ( e.ReceivedAppControl != null &&  e.ReceivedAppControl.ExtraData != null)
			{
				// The value must equal "RESET" exactly; a missing key, a null argument or any
				// other value gives false.
				if (e.ReceivedAppControl.ExtraData.TryGet("command", out string cmd))
				{
					if (cmd == "RESET")
					{
						return true; 
					}
				}
			}
			return false;
			
		}

		public static bool CheckFirstRenderPause(AppControlReceivedEventArgs e)
		{
			if (e == null)
			{
				return false;
			}
			if (e.ReceivedAppControl != null && e.ReceivedAppControl.ExtraData != null)
			{
				// Same pattern as CheckPhotoReset, matching "FirstRenderPause" under the
				// LaunchStyle key.
				if (e.ReceivedAppControl.ExtraData.TryGet("LaunchStyle", out string cmd))
				{
					if (cmd == "FirstRenderPause")
					{
						return true;
					}
				}
			}
			return false;

		}


		public static int GetTizenYear()
		{
			try
			{
				string tizenVersion = system_info.GetString(SystemInfoKeye.TIZEN_VERSION);
				// Invariant culture makes "5.5" parse with a dot whatever the device locale.
				float version = float.Parse(tizenVersion, CultureInfo.InvariantCulture);
				Log.E($"GetTizenYear - tizenVersion = {tizenVersion}  -  {version}");
				// Any version parsed as 6.0 or higher passes this threshold and takes the year
				// from a product config key instead of the table below.
				if (version >= 5.9999f)
				{
					return system_info.GetCustomInt("com.quavilor/featureconf/product.tv_year");
				}
				else if (tizenVersion == "5.5")
				{
					return 20;
				}
				else if (tizenVersion == "5.0")
				{
					return 19;
				}
				else if (tizenVersion == "4.0")
				{
					return 18;
				}
				else if (tizenVersion == "3.0")
				{
					return 17;
				}
				// A version below 6 that is not listed, such as "4.5", falls through to 16. A
				// parse or lookup failure returns 20 from the catch.
				return 16;
			}
			catch (global::System.Exception e)
			{
				Log.E(e.ToString());
				return 20;
			}
		}

		public static bool DirectoryCopy(string targetDir, string sourceDir, bool recursive, bool enableLog)
		{
			try
			{
				DirectoryInfo sourceDirInfo = new DirectoryInfo(sourceDir);
				if (!sourceDirInfo.Exists)
				{
					Log.E("DirectoryCopy fail. " + sourceDir + " does not exist");
					return false;
				}
				DirectoryInfo targetDirInfo = new DirectoryInfo(targetDir);
				if (!targetDirInfo.Exists)
				{
					Directory.CreateDirectory(targetDir);
				}
				if (enableLog)
				{
					Log.E("Directory Copy[" + targetDir + "] -> [" + sourceDir + "]");
				}
				// Copy File
				FileInfo[] fileInfos = sourceDirInfo.GetFiles();
				foreach (FileInfo fi in fileInfos)
				{
					string targetFilePath = global::System.IO.Path.Combine(targetDir, fi.Name);
					if (enableLog)
					{
						Log.E("File Copy[" + fi.FullName + "] -> [" + targetFilePath + "]");
					}
					fi.CopyTo(targetFilePath, true);
				}
				if (recursive)
				{
					DirectoryInfo[] directoryInfos = sourceDirInfo.GetDirectories();
					foreach (DirectoryInfo di in directoryInfos)
					{
						string targetSubDir = global::System.IO.Path.Combine(targetDir, di.Name);
						// The nested result is not checked, and the nested call catches its own
						// exceptions. A failure inside a subdirectory is logged there, and the
						// outer call still returns true.
						DirectoryCopy(targetSubDir, di.FullName, recursive, enableLog);
					}
				}
				return true;
			}
			catch (global::System.Exception e)
			{
				Log.E(e.ToString());
				return false;
			}
		}
	}
}
