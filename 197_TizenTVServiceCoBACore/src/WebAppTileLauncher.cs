/*
 * Launches the app behind a tile from its launch data. The constructor runs a privilege check and
 * stores the data and an optional component. Launch reads force_launch from the play URL JSON;
 * unless forced, it may show the disclaimer instead of launching. Otherwise it dispatches on
 * action_type to one launch method, each building its arguments and calling AppLauncher. A null or
 * unrecognised type returns false.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    public class WebAppTileLauncher
    {
        /// <summary>
        /// Supplies the ids and the play URL to every launch path; LaunchCommand and most launch
        /// methods dereference it directly, so it has to be non-null for them.
        /// </summary>
        private WebAppTileLaunchData launchData = null;
        /// <summary>
        /// Read only to inspect its ancestors when choosing the caller id for the NETFLIX_LAUNCH
        /// branch.
        /// </summary>
        private Component component = null;


        public WebAppTileLauncher(WebAppTileLaunchData data, Component comp = null)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            launchData = data;
            component = comp;
        }

        ~WebAppTileLauncher()
        {
            launchData = null;
        }

        public bool LaunchCommand(string command)
        {
            FSLogger.DebugC("Extra App Id: %s1", launchData?.extra_app_id);
            // Forwards the caller's command with the tile's extra app id and play URL, and reports
            // true whatever AppLauncher does.
            AppLauncher.LaunchCommand(launchData.extra_app_id, launchData.action_play_url, command);

            return true;
        }

        public bool Launch()
        {
            FSLogger.DebugC("Launch Type: %s1", launchData?.action_type);

            // //Launch Disclaimer if the user didn't agree the disclaimer
            if (GetForceLaunch() == false &&
                Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.SmartHubSetup))
            {
                // A true result from Disclaimer.Launch means the disclaimer was shown instead, and
                // the tile counts as handled; force_launch skips this check.
                FSLogger.DebugC("Launch Disclaimer");
                return true;
            }

            // WAS_LAUNCH and APP_LAUNCH share one path; a null action_type matches no case and
            // falls through to false.
            switch (launchData?.action_type) {
            case "NETFLIX_LAUNCH":
                string callerId = @"com.quavilor.tv.csfs";
                // Every hop is null-conditional, so a component with fewer than three ancestors
                // keeps the default caller id.
                if (component?.Parent?.Parent?.Parent?.ID == @"s/welrolor.layer")
                {
                    callerId = "com.quavilor.tv.UniversalBrowse";
                }

                return LaunchNetflix(callerId);
            case "AMAZON_LAUNCH":
                return LaunchAmazon();
            case "WAS_LAUNCH":
            case "APP_LAUNCH":
                return LaunchApps();
            case "EXTRA_APP_LAUNCH":
                return LaunchExtraApps();
            case "EXTRA_APP_CONTENTID":
                return LaunchContent();
            case "APP_CONTROL":
		        return LaunchAppViaAppControl();
            }

            return false;
        }

        bool GetForceLaunch()
        {
            // Any parse error, such as a play URL that is plain text rather than JSON, is logged
            // and treated as not forced.
            try {
            FSLogger.DebugC("action_play_url : %s1", launchData?.action_play_url);
            var action_play_url = launchData?.action_play_url;
            if (String.IsNullOrEmpty(action_play_url))
            {
                return false;
            }

            JObject jo = JObject.Parse(action_play_url);

            // Compares the token's text, so both "force_launch":"1" and "force_launch":1 count as
            // forced.
            if (jo["force_launch"]?.ToString() == "1")
            {
                return true;
            }
            }
            catch(Exception e) {
            FSLogger.Error(e);
            }

            return false;
        }

        bool LaunchNetflix(string callerId)
        {
	        // Apart from the play URL, the caller id chosen in Launch is the only variable
	        // argument; the app id and all other flags are fixed.
	        var param = new Dictionary<string, string>();
	        param.Add("--root", "app");
	        param.Add("--app-js", "netflix");
	        param.Add("callerid", callerId);
	        param.Add("action_play_url", launchData.action_play_url);
	        param.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
	        param.Add("__LEGACY_LAUNCH__", "true" );
	        param.Add("__K_EX_FORCE_BOOST", "enable" );
	        param.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

	        AppLauncher.LaunchApp("org.tizen.netflix-app", "preview", param);
	        return true;
        }

        bool LaunchAmazon()
        {
            // When LockStatus is true for the stored id, the dedicated preview launcher handles it
            // and none of the web-app parameters below are built.
            if (Singleton<WebAppCommon>.GetInstance().LockStatus(launchData.stored_id)) {
                AppLauncher.LaunchAmazonePreview(launchData.stored_id, launchData.action_play_url);
                return true;
            }

            var param = new Dictionary<string, string>();
            param.Add("--root", "app");
            param.Add("--app-js", "amazon");
            param.Add("callerid", DB.PACKAGE_NAME);
            param.Add("action_play_url", launchData.action_play_url);
            param.Add("__K_EX_FORCE_BOOST", "enable" );
            param.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
            param.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
	        string appId = "";
		    // GetApplicationId is tried first, with GetAppId as the fallback when it leaves the id
		    // empty; an exception from the fallback ends the launch with false.
		    Singleton<WebAppCommon>.GetInstance().GetApplicationId(launchData.stored_id, ref appId);
		    if(String.IsNullOrEmpty(appId))
		    {
				try {
		            Singleton<WebAppCommon>.GetInstance().GetAppId(launchData.stored_id, ref appId);
				}
				catch {
					return false;
				}
		    }
	        AppLauncher.LaunchApp(appId, "preview", param);
            return true;
        }

        bool LaunchApps()
        {
            FSLogger.DebugC("storedId:%s1", launchData?.stored_id);
            // One specific stored id goes to its own preview launcher, and every other stored id
            // uses the common preview.
            if (launchData.stored_id == "111299001912") {
                AppLauncher.LaunchYoutubePreview(launchData.stored_id, launchData.action_play_url);
            } else {
                AppLauncher.LaunchCommonPreview(launchData.stored_id, launchData.action_play_url);
            }
            return true;
        }

        bool LaunchExtraApps()
        {
            FSLogger.DebugC("Extra App Id: %s1", launchData?.extra_app_id);
            // Extra apps are identified by extra_app_id rather than stored_id.
            AppLauncher.LaunchCommonPreview(launchData.extra_app_id, launchData.action_play_url);

            return true;
        }

        bool LaunchContent()
        {
            AppLauncher.LaunchContentPreview(launchData.extra_app_id, launchData.action_play_url);
            return true;
        }

        bool LaunchAppViaAppControl()
        {
				try {
                	// The database sync state is read only for logging; the launch goes ahead
                	// whatever state it reports.
                	Tizen.TV.DownloadableApplications.AppDB appdb = new Tizen.TV.DownloadableApplications.AppDB();
	                FSLogger.DebugC("storedId [%s1]", launchData?.stored_id);
	                Tizen.TV.DownloadableApplications.WASDBSyncState dbSyncState;
	                appdb.GetDBSyncStatus(out dbSyncState);
	                FSLogger.DebugC("AppDB.WASDBSyncState [%s1]", FSLogger.GetEnumName(dbSyncState));

	                string application_id = "";
	                // With null launchData the id stays empty, and the check below returns false.
	                if(launchData != null)
	                    Singleton<WebAppCommon>.GetInstance().GetAppId(launchData.stored_id, ref application_id);

	                if (String.IsNullOrEmpty(application_id))
	                {
	                    FSLogger.ErrorC("[%s1 is NULL", launchData?.stored_id);
	                    return false;
	                }

	                // Unlike the other web-app paths, this one sends __NO_LOADING_LAUNCH instead
	                // of the splash, boost and relocate flags.
	                Dictionary<string, string> param = new Dictionary<string, string>() {
		                {"callerid", DB.PACKAGE_NAME},
		                {"action_play_url", launchData.action_play_url},
		                {"__NO_LOADING_LAUNCH", "enable"}
	                };
	                AppLauncher.LaunchApp(application_id, "preview", param);
				}
				catch(Exception e) {
	                // An exception from the app database, the id lookup or the launch itself
	                // returns false.
	                FSLogger.ErrorC("DownloadableApplications got exception: %s1", e.Message);
					return false;
				}

            return true;
        }
    }
}
