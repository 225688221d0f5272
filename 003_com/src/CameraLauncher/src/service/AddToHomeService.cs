/*
 * Places a downloadable app on the home screen and gathers the data this needs.
 * IsAvailableAddToHome reads three launcher lists, stored as JSON strings in vconf, and reports
 * whether an app ID is absent from all of them. GetAppInfo copies a record from the
 * downloadable-app database into a JsonData, and GetDownloadAppThumbnail picks an icon path from
 * such data. AddToHome then sends a launch request to the application whose ID is stored in vconf,
 * passing the app ID, title and icon.
 */
namespace CameraLauncher.src.service
{
    using LitJson;
    using System;
    using System.IO;
    using Tizen.Applications;
    using Tizen.NUI;
    using Tizen.TV.DownloadableApplications;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.System;


    class AddToHomeService : Singleton<AddToHomeService>
    {
        /// <summary>
        /// Static, so a single database handle is shared by every instance.
        /// </summary>
        private static AppDB wasAppDB = new AppDB();

        public AddToHomeService()
        {
            Tizen.Log.Info("CameraLauncher", "AddToHomeService. created");
        }

        /// <summary>
        /// Asks the home-screen handler application to add a web-app tile for appId with the given
        /// title, using iconURL for both the focused and unfocused icon. Nothing is returned, and a
        /// launch failure is only logged.
        /// </summary>
        public void AddToHome(string appId, string appTitle, string iconURL)
        {
            Tizen.Log.Info("CameraLauncher", "AddToHome, appId: " + appId + ",appTitle:" + appTitle + ",iconURL:" + iconURL);

            // All three inputs are required; if any is null or empty the call does nothing beyond
            // logging.
            if ( (string.IsNullOrEmpty(appId) || string.IsNullOrEmpty(appTitle)) || string.IsNullOrEmpty(iconURL))
            {
                Tizen.Log.Info("CameraLauncher", "lack appid or appTitle or iconUrl, return");
                return;
            }

            Tizen.Log.Info("CameraLauncher", "Add to home");

            // The target application ID is read from vconf on every call, so a change to that key
            // takes effect on the next call.
            string AppID = VconfGetString("db/first_screen/add_to_home_type");
            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = AppID;
                Tizen.Log.Info("CameraLauncher", "ApplicationId : " + AppID);
                
                if (appControl.ExtraData != null)
                {
                    // The root extra is derived from the target ID; an ID of X gives /usr/apps/X/.
                    appControl.ExtraData.Add("--root", "/usr/apps/" + AppID + "/");
                    appControl.ExtraData.Add("type", "web_app");
                    appControl.ExtraData.Add("appId", appId);
                    appControl.ExtraData.Add("title", appTitle);
                    appControl.ExtraData.Add("iconPathFocus", iconURL);
                    appControl.ExtraData.Add("iconPathUnfocus", iconURL);
                }

                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                Tizen.Log.Info("CameraLauncher", "SendLaunchRequest exception e: " + e.ToString());
            }

            Tizen.Log.Info("CameraLauncher", "Add to home end");
        }

        /// <summary>
        /// Returns false when appId already appears in the media, game or workspace launcher list,
        /// checked in that order, and true otherwise. The first match stops the search. An
        /// exception here is logged and execution falls through to return true.
        /// </summary>
        public bool IsAvailableAddToHome(string appId, string pkgid)
        {
            Tizen.Log.Info("CameraLauncher", "appId = " + appId);

            try
            {
                bool isFind = false;
                // Each list can be long, so PrintfWholeStr logs it in pieces.
                string launcherValue = VconfGetString("db/eden/launcher/list");
                PrintfWholeStr("Media Launcher value :", launcherValue);
                isFind = FindAppInHome(appId, launcherValue);
                if(isFind)
                {
                    Tizen.Log.Info("CameraLauncher", "Find this app in Media Launcher list,  just return!");
                    return false;
                }

                // The game and workspace keys come from the Constants class, and their values are
                // searched the same way.
                launcherValue = VconfGetString(com.quavilor.tv.CameraLauncher.Constants.VCONF_DB_GAME_HOME_LAUNCHER_LIST);
                Tizen.Log.Info("CameraLauncher", "Game Launcher value :", launcherValue);
                isFind = FindAppInHome(appId, launcherValue);
                if (isFind)
                {
                    Tizen.Log.Info("CameraLauncher", "Find this app in Media Launcher list,  just return!");
                    return false;
                }

                launcherValue = VconfGetString(com.quavilor.tv.CameraLauncher.Constants.VCONF_DB_WORKSPACE_LAUNCHER_LIST);
                Tizen.Log.Info("CameraLauncher", "WorkSpaceList Launcher value :", launcherValue);
                isFind = FindAppInHome(appId, launcherValue);
                if (isFind)
                {
                    Tizen.Log.Info("CameraLauncher", "Find this app in Work Space List,  just return!");
                    return false;
                }

            }
            catch (Exception e)
            {
                Tizen.Log.Info("CameraLauncher", "Exception Happen! ex = " + e);
            }

            Tizen.Log.Info("CameraLauncher", "Didn't Find this app in home,  Available AddToHome");
            return true;
        }

        /// <summary>
        /// Parses homeData as JSON shaped like {"app_layer":{"list":[{"id":...}, ...]}} and looks
        /// for a row whose id, as a string, equals appId with an ordinal, case-sensitive
        /// comparison. Any exception while parsing or walking the data is logged and yields false.
        /// </summary>
        private bool FindAppInHome(string appId,string homeData)
        {
            try
            {
                JsonData root = LitJson.JsonMapper.ToObject(homeData);
                if (root != null && root["app_layer"] != null)
                {
                    JsonData appLayer = root["app_layer"];
                    if (appLayer != null && appLayer["list"] != null)
                    {
                        int count = 0;
                        count = appLayer["list"].Count;
                        Tizen.Log.Info("CameraLauncher", "list count = " + count);
                        for (int i = 0; i < count; ++i)
                        {
                            JsonData oneRow = appLayer["list"][i];
                            // Rows without an id are skipped rather than ending the search.
                            if (oneRow != null && oneRow["id"] != null)
                            {
                                Tizen.Log.Info("CameraLauncher", "id:" + oneRow["id"]);
                                string appInhomeId = oneRow["id"].ToString();
                                if (appInhomeId.Equals(appId))
                                {
                                    Tizen.Log.Info("CameraLauncher", "Find this app in home,  app id is : " + appId);
                                    return true;
                                }
                            }
                        }
                    }
                }
                Tizen.Log.Info("CameraLauncher", "Didn't find this app.");
            }
            catch (Exception e)
            {
                Tizen.Log.Info("CameraLauncher", "FindAppInHome Exception Happen! e = " + e.Message);
            }

            return false;
        }

        /// <summary>
        /// Thin wrapper over Vconf.GetString that also logs the key and value; every vconf read in
        /// this class goes through it.
        /// </summary>
        public string VconfGetString(string key)
        {
            string ret = Vconf.GetString(key);
            Tizen.Log.Info("CameraLauncher", "key = " + key + " value = " + ret);
            return ret;
        }

        /// <summary>
        /// Logs str under a name header in chunks of at most 800 characters, then an end marker;
        /// null or empty input logs nothing. For a 2000-character string the chunks start at 0, 800
        /// and 1600. At i = 1600 the length shrinks to 400, because 1600 + 800 reaches the end,
        /// which keeps Substring inside the string.
        /// </summary>
        public static void PrintfWholeStr(string name,string str)
        {
            if (string.IsNullOrEmpty(str)) return;

            int length = 800;
            Tizen.Log.Info("CameraLauncher", name+":");
            for (int i = 0; i < str.Length; i = i + length)
            {
                if ((i + length) >= str.Length)
                {
                    length = str.Length-i;
                }
                Tizen.Log.Info("CameraLauncher", str.Substring(i, length));
            }
            Tizen.Log.Info("CameraLauncher", "end~");
        }

        /// <summary>
        /// Looks up appID in the downloadable-app database and copies its fields into a JsonData
        /// under snake_case keys. If no app is found, the returned object has no fields set; if
        /// anything throws, null is returned, so callers must handle both cases.
        /// </summary>
        public JsonData GetAppInfo(string appID)
        {
            Tizen.Log.Info("CameraLauncher", "appID: " + appID);

            try
            {
                JsonData ret = new JsonData();

                DownloadableApp app = wasAppDB.GetDownloadableApp(appID);
                if(app != null)
                {
                    // app_id holds the store ID, while app_tizen_id holds the platform app ID.
                    // GetDownloadAppThumbnail uses app_id to build its fallback icon path.
                    ret["app_id"] = app.StoreId;
                    ret["app_title"] = app.Title;
                    ret["app_installed_path"] = app.InstalledPath;
                    ret["app_icon_path"] = app.IconPath;
                    ret["app_panel_icon_path"] = app.AppsPanelIconPath;
                    ret["app_version"] = app.Version;
                    ret["install_date"] = app.InstallDate;
                    ret["app_tizen_id"] = app.AppId;
                    ret["app_package_name"] = app.PackageName;
                    ret["app_widget_category"] = app.WidgetCategory;
                    ret["app_runtitle"] = app.Runtitle;
                    ret["type"] = app.Type;
                    ret["app_firstscreen_icon_path"] = app.FirstscreenIconPath;
                    ret["app_size"] = (int)app.Size;
                    ret["use_count"] = app.UseCount;
                    ret["app_index"] = app.AppIndex;
                    DownloadableApp.AppsFeature appFeature = app.Featured;
                    // Enums are stored in different ways: Featured as its integer value, AppType
                    // and IsPremiumGame as their names.
                    ret["app_featured"] = (int)appFeature;
                    DownloadableApp.AppsType apptype = app.AppType;
                    ret["app_type"] = apptype.ToString();
                    ret["installState"] = app.InstallState;
                    ret["is_hidden"] = app.IsHidden;
                    ret["is_support_voice"] = app.IsSupportVoice;
                    ret["is_support_gesture"] = app.IsSupportGesture;
                    ret["is_network"] = app.IsNetwork;
                    ret["is_removable"] = app.IsRemovable;
                    ret["is_display"] = app.IsDisplay;
                    ret["is_lock"] = app.IsLocked;
                    DownloadableApp.AppsPremiumGame premiumGame = app.IsPremiumGame;
                    ret["is_premium_game"] = premiumGame.ToString();
                    ret["is_need_login"] = app.IsNeedLogin;
                    ret["is_need_update"] = app.IsNeedUpdate;
                    ret["installed_source_type"] = app.InstalledSourceType;
                    ret["is_updated"] = app.IsUpdated;
                    ret["is_ticker"] = app.IsTicker;
                    ret["is_multi_screen2"] = app.IsMultiScreen2;
                    ret["is_multi_tasking"] = app.IsMultiTasking;
                    ret["is_usb_app"] = app.IsUSBApp;
                    ret["is_age_auth"] = app.IsAgeAuth;
                    ret["app_age_limit"] = app.AgeLimit;
                    ret["gamepad"] = app.Gamepad;
                    ret["is_need_uninstall"] = app.IsNeedUninstall;
                    Tizen.Log.Info("CameraLauncher", "ret: " + app.ToString());
                }

                return ret;
            }
            catch (Exception e)
            {
                Tizen.Log.Info("CameraLauncher", "GetAppInfo Exception: " + e);

                return null;
            }
        }

        /// <summary>
        /// Chooses an icon path for the app described by jData: app_icon_path if it is non-empty,
        /// otherwise panel_icon. If the chosen file does not exist on disk, a fixed per-app path is
        /// used instead. Returns an empty string when jData is null or has no non-empty app_id.
        /// </summary>
        public string GetDownloadAppThumbnail(JsonData jData)
        {
            if (jData == null)
            {
                return "";
            }

            string appID = "";
            // The IDictionary cast lets Contains check for the key before it is indexed.
            if (((System.Collections.IDictionary)jData).Contains("app_id") && jData["app_id"] != null && jData["app_id"].ToString().Length > 0)
            {
                appID = jData["app_id"].ToString();
            }

            Tizen.Log.Info("CameraLauncher", "GetDownloadAppThumbnail appid = " + appID);

            string strThumbnail = "";
            if (appID != "")
            {
                if (jData["app_icon_path"] != null && jData["app_icon_path"].ToString().Length > 0)
                { 
                    strThumbnail = jData["app_icon_path"].ToString();
                    Tizen.Log.Info("CameraLauncher", "GetDownloadAppThumbnail app_icon_path = " + strThumbnail);
                }
                else if (((System.Collections.IDictionary)jData).Contains("panel_icon") && jData["panel_icon"] != null && jData["panel_icon"].ToString().Length > 0)
                {
                    strThumbnail = jData["panel_icon"].ToString();
                    Tizen.Log.Info("CameraLauncher", "GetDownloadAppThumbnail panel_icon = " + strThumbnail);
                }
                Tizen.Log.Info("CameraLauncher", "GetDownloadAppThumbnail iconpath = " + strThumbnail);
                // When neither icon key has a value, strThumbnail is still empty, so File.Exists
                // returns false and the fallback path is used.
                bool bFileExist = File.Exists(strThumbnail);
                Tizen.Log.Info("CameraLauncher", "GetDownloadAppThumbnail bFileExist = " + bFileExist);
                if (bFileExist == false)
                {
                    // For app_id 123 this gives
                    // /opt/share/webappservice/apps_icon/all/123/icon.png, whose existence is not
                    // checked.
                    strThumbnail = "/opt/share/webappservice/apps_icon/all/" + appID + "/icon.png";
                    Tizen.Log.Info("CameraLauncher", "GetDownloadAppThumbnail iconpath = " + strThumbnail);
                    return strThumbnail;
                }
                return strThumbnail;
            }
            else
            {
                return "";
            }
        }
    }
}
