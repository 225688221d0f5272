/*
 * Wraps application manager and app-control calls used to check, preload, launch and terminate
 * other applications. Every method catches and logs exceptions instead of throwing, and returns
 * false where a result is expected. Launch requests carry a fixed CallerId extra. Both
 * LaunchWebApp overloads end in the string-operation version, which the login-page helper also
 * calls with DeepLink.
 */
using System;
using Tizen;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;

namespace VoiceMusic
{
	class WebApps
	{
		public static bool IsAppInstalled(string appId)
		{
			bool isAppInstalled = false;
			try
			{
				// A lookup that throws is treated as not installed; reaching the body means the
				// app is installed.
				using (Tizen.Applications.ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(appId))
				{
					isAppInstalled = true; // Store app is installed
					Log.Info("VOICEMUSIC", "App Installed info.ApplicationId:" + appInfo.ApplicationId);
				}
			}
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "Application Not Installed Exception :" + e);
			}

			return isAppInstalled;
		}

		public static void LaunchAppsInstallPage(string widgetId)
		{
			try
			{
				// Sends a launch request to a fixed app id, with a detail sub-menu and the widget
				// id as extras.
				AppControl appControl = new AppControl();
				appControl.ApplicationId = "com.quavilor.tv.store";
				appControl.ExtraData.Add("Sub_Menu", "detail");
				appControl.ExtraData.Add("widget_id", widgetId);
				appControl.ExtraData.Add("CallerId", "com.quavilor.tv.voiceassistant-music");
				Log.Info("VOICEMUSIC", "cmd:[" + Dbg.ToString(appControl) + "]");
				AppControl.SendLaunchRequest(appControl);
			}
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "Application Not Installed Exception :" + e);
			}


		}

		public static bool IsRunning(string appId)
		{
			try
			{
				return ApplicationManager.IsRunning(appId);
			}
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}
			return false;
		}

		public static void PreloadWebApp(string appId)
		{
			try
			{
				Log.Info("VOICEMUSIC", "appId:" + appId);
				AppControl appControl = new AppControl();
				appControl.ApplicationId = appId;
				// The target is launched with a launch_mode extra of backgroundExecution instead
				// of a payload.
				appControl.ExtraData.Add("http://quavilor.com/appcontrol/data/launch_mode", "backgroundExecution");
				appControl.ExtraData.Add("CallerId", "com.quavilor.tv.voiceassistant-music");
				Log.Info("VOICEMUSIC", "cmd:[" + Dbg.ToString(appControl) + "]");
				AppControl.SendLaunchRequest(appControl);
			
            }
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}
		}

		public static void PreloadWebAppIfNotLoaded(string appId)
		{

			// IsRunning returns false on error, so a failed check leads to a preload attempt.
			if (IsRunning(appId))
			{
				Log.Info("VOICEMUSIC", "Is already running");
				return;
			}

			PreloadWebApp(appId);
		}

		//Note: Operation contains either BackgroundAndDeeplink or DeepLink. BackgroundAndDeeplink for preload case. DeepLink for launch case
		public static void LaunchWebApp(string appId, string payload, string operation)
		{

			try
			{

				AppControl appControl = new AppControl();
				appControl.ApplicationId = appId;
				appControl.ExtraData.Add("PayLoad", payload);
				appControl.ExtraData.Add("CallerId", "com.quavilor.tv.voiceassistant-music");
				appControl.ExtraData.Add("Operation", operation);
				Log.Info("VOICEMUSIC", "cmd:[" + Dbg.ToString(appControl) + "]");


				// Unlike the other launches, this one goes through an AppLaunch instance with a
				// zero pointer argument.
				new AppLaunch().SendLaunchRequest(appControl, IntPtr.Zero);
            }
			catch (Exception e)
            {
				Log.Error("VOICEMUSIC", "exception:" + e);
			}
		}

		public static void LaunchAppLoginPage(string appId, string payload)
		{
			Log.Info("VOICEMUSIC", "appId:" + appId + "  payload :" + payload);
			LaunchWebApp(appId, payload, "DeepLink");
		}

		public static void LaunchWebApp(string appId, AppLaunchMode launchMode, string payload)
		{
			string operation = "";

			// Any launch mode other than Background or DeepLink sends an empty operation string.
			if (launchMode == AppLaunchMode.Background)
			{
				operation = "BackgroundAndDeeplink";
			}
			else if (launchMode == AppLaunchMode.DeepLink)
			{
				operation = "DeepLink";
			}
			LaunchWebApp(appId, payload, operation);
		}

		public static void TerminateWebApp(string appId)
		{
			try
			{
				// Termination is skipped when the app is not running; TerminateAppWithPreload has
				// no such check.
				if (ApplicationManager.IsRunning(appId))
				{
					Log.Error("VOICEMUSIC", "appId:" + appId);
					new AppLaunch().TerminateApp(appId);
                }
			}
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}

		}

		public static void TerminateAppWithPreload(string appId)
		{
			try
			{
				Log.Error("VOICEMUSIC", "appId:" + appId);
				new AppLaunch().TerminateAppWithPreload(appId);
			}
			catch (Exception e)
			{
				Log.Error("VOICEMUSIC", "exception:" + e);
			}
		}
	}
}
