/*
 * Chooses the player's resource directory and stores it as the single "ProjPath" value in a JSON
 * file at AppInformation.Instance.UsbResourcePath. InitializeResourcePath reads that value,
 * creating the file when it is absent, and writes it back. CopyUSBRes copies a USB drive's Res
 * folder into the shared-trusted "res" directory and records either the copy or, on failure, the
 * built-in directory. ResetLCCApp points back at the built-in resources and deletes the copy.
 * CopyUSBRes and the recursive copyDirectory share the copyFailed flag.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Tizen.TV.LCC.Common;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.LCC.LCCPlayer
{
	using Log = Tizen.TV.LCC.Common.Log;

	class USBInstaller
	{
		private readonly PlayerNotificationManager notificationManager;
		private readonly string pathKey = "ProjPath";
		/// <summary>
		/// Cleared just before each copy, and set by any exception caught at any depth of
		/// copyDirectory.
		/// </summary>
		private bool copyFailed;
		public USBInstaller(PlayerNotificationManager notificationManager)
		{
			this.notificationManager = notificationManager;
		}
		public void InitializeResourcePath() {
			// readResourcePath creates the JSON file when it is missing, and setPath can only
			// write after that, because it skips a file that does not exist.
			this.setPath(this.readResourcePath());
		}
		public void CopyUSBRes()
		{
			string sourcePath = "";
			string targetPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted + "res";

			// Empty when no drive matches; Directory.Exists then returns false and the else branch
			// runs.
			sourcePath = this.findUSBSourcePath();
			Log.E("CopyUSBRes :  sourcePath[" + sourcePath + "] ->targetPath [" + targetPath + "]");

			if (Directory.Exists(sourcePath))
			{
				Log.E("CopyUSBRes:: Directory  Delete sourcePath : " + sourcePath.ToString());
				try
				{
					// The previous copy is removed first so files from an older USB copy do not
					// linger. A failed delete is only logged, and the copy then overwrites in
					// place.
					Directory.Delete(targetPath, true);
				}
				catch (Exception ee)
				{
					Log.E(ee.ToString());
				}
				Log.E("CopyUSBRes:: copyDirectory");
				Log.E("Directory Copy[" + sourcePath + "] -> [" + targetPath + "]");
				copyFailed = false;
				copyDirectory(targetPath, sourcePath, true, false);
				Log.E("CopyUSBRes:: Finish copyDirectory");
				// The new path is stored only if the JSON file already exists; setPath never
				// creates it. A failed copy falls back to the built-in resources.
				setPath(copyFailed ? Tizen.Applications.Application.Current.DirectoryInfo.Resource : targetPath);

			}
			else
			{
				Log.E("CopyUSBRes::USB/res Directory is not exists! ");
				// The notification carries a callback that reruns CopyUSBRes, so the drive search
				// repeats when that callback fires.
				notificationManager?.ShowNotification("Copy USB",
					"There is no USB.  Please insert USB",
					true, new Action<string, string>((title, content) =>
					{
						this.CopyUSBRes();
					}), null);
			}
		}
		public void ResetLCCApp()
		{
			string targetPath = Tizen.Applications.Application.Current.DirectoryInfo.SharedTrusted + "res";
			// The path is switched back before the delete, so it points at the built-in resources
			// even if the delete throws.
			setPath(Tizen.Applications.Application.Current.DirectoryInfo.Resource);
			if (Directory.Exists(targetPath))
			{
				Log.E("ResetLCCApp:: RESET - Delete : " + targetPath.ToString());
				try
				{
					Directory.Delete(targetPath, true);
				}
				catch (Exception ee)
				{
					Log.E(ee.ToString());
				}
			}
			else
			{
				Log.E("ResetLCCApp:: RESET - USB/res Directory is not exists! ");
			}
		}
		private string readResourcePath()
		{
			string pathValue = "";

			try
			{
				Log.E("readResourcePath path : " + AppInformation.Instance.UsbResourcePath);
				if (File.Exists(AppInformation.Instance.UsbResourcePath))
				{
					Log.E("File exists!!!!!");
					string filetext = File.ReadAllText(AppInformation.Instance.UsbResourcePath);
					Log.E("filetext : " + filetext);
					JObject jo = JObject.Parse(filetext);
					pathValue = jo[this.pathKey].ToString();
					Log.E("------ 1 pathValue : " + pathValue);
					// An empty value or a directory that no longer exists falls back to the
					// built-in resources. The file is corrected only when the caller passes this
					// result to setPath.
					if (pathValue == "" | !Directory.Exists(pathValue) )
					{
						pathValue = Tizen.Applications.Application.Current.DirectoryInfo.Resource;
						Log.E("----- 2 set pathValue : " + pathValue);
					}


				}
				else
				{
					Log.E("File doesn't exist");
					pathValue = Tizen.Applications.Application.Current.DirectoryInfo.Resource;
					JObject jo = new JObject(
						new JProperty(this.pathKey, pathValue)
					   );
					File.WriteAllText(AppInformation.Instance.UsbResourcePath, jo.ToString());
					Log.E("----- 3 write pathValue : " + pathValue);
				}


				return pathValue;
			}
			catch (Exception ee)
			{
				// A missing ProjPath key or bad JSON ends here with pathValue still empty; a
				// failed write of a new file returns the built-in path.
				Log.E("Exception : " + ee.ToString());
				return pathValue;

			}

			
		}

		private void setPath(string newPath) {
			
			Log.E("setPath : newPath " + newPath);
			if (File.Exists(AppInformation.Instance.UsbResourcePath))
			{

				// The file is rewritten as an object holding only the ProjPath key, so any other
				// keys it held are dropped.
				JObject jo = new JObject(
							new JProperty(this.pathKey, newPath)
							);

				File.WriteAllText(AppInformation.Instance.UsbResourcePath, jo.ToString());
				Log.E("----- setPath writeToFile : " + newPath);
			}
		}

		/// <summary>
		/// Recursive copy that overwrites existing files. Any exception stops the rest of the copy
		/// and is logged and recorded in copyFailed, so the target can end up partly copied.
		/// </summary>
		private void copyDirectory(string targetDir, string sourceDir, bool recursive, bool enableLog)
		{
			try
			{
				DirectoryInfo sourceDirInfo = new DirectoryInfo(sourceDir);
				if (!sourceDirInfo.Exists)
				{
					Log.E("copyDirectory fail. " + sourceDir + " does not exist");
					return;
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
						// Each nested call catches its own exceptions, so a failure in one
						// subdirectory sets copyFailed while the loop goes on to the next sibling.
						copyDirectory(targetSubDir, di.FullName, recursive, enableLog);
					}
					Log.E("Recursive Dir Copy Done ");
				}
			}
			catch (Exception e)
			{
				copyFailed = true;
				Log.E(e.ToString());
			}
		}

		/// <summary>
		/// Probes /opt/media/USBDriveA1/LCCApp, then B1, then C1, and takes the first one that
		/// exists. With only B1 present it returns "/opt/media/USBDriveB1/LCCApp/Res". This method
		/// does not check that the Res folder exists; the caller's Directory.Exists does.
		/// </summary>
		private string findUSBSourcePath()
		{
			Log.E("findUSBSourcePath");

			bool bFind = false;
			string szUSBPath = "";

			for (int i = 0; i < 3; i++)
			{
				szUSBPath = "/opt/media/USBDrive";
				if (i == 0) szUSBPath += "A1";
				if (i == 1) szUSBPath += "B1";
				if (i == 2) szUSBPath += "C1";
				szUSBPath += "/LCCApp";

				if (Directory.Exists(szUSBPath))
				{
					bFind = true;
					break;
				}
			}

			if (bFind)
			{
				szUSBPath += "/Res";
				Log.E(string.Format("findUSBSourcePath Find :{0}, path : {1}", bFind, szUSBPath));
				return szUSBPath;
			}
			else
			{
				return "";
			}
		}

	}
}
