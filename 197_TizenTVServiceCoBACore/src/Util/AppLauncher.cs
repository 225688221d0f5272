/*
 * Builds Tizen AppControl launch requests for applications, operations, downloadable web apps and
 * deep-link previews, and sends them after checking disclaimer, network and DRM prompts. The
 * public entry points collect extra data and then pass the request through AddExtraData, which
 * adds a launch-requestor tag and an Entry value. LaunchByAppControl then boosts the target on the
 * Eden profile and sends the request. Downloadable-app and preview launches try
 * AppLaunch.SendLaunchRequest first and fall back to a direct AppControl launch or to the store
 * detail page. A shared static reply callback stores the reply's extra data as JSON in Vdb, and
 * one Boost instance, created on first use, is reused for later boost requests.
 */
namespace Tizen.TV.Service.CoBA.Core.Util
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using Tizen;
    using Tizen.Applications;
    using Tizen.Applications.Exceptions;
    using Tizen.TV.Application;
    using Tizen.TV.DownloadableApplications;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.System.Boost;

    /// <summary>
    /// This class contains set of API's for launching the applications
    /// by binding it.
    /// </summary>
    public sealed class AppLauncher
    {
        #region internalCode
        /// <summary>
        /// One delegate instance shared by the overloads that want reply data. Because a static
        /// field holds it, the delegate stays reachable after the launching method returns.
        /// </summary>
        private static AppControlReplyCallback replyCallback = new AppControlReplyCallback(DelegateAppControlReplyCallback);

        /// <summary>
        /// Stays null until the first BoostRequestByAppId call creates it; later calls reuse that
        /// instance.
        /// </summary>
        private static Boost boost = null;
        #endregion

        #region externalAPI

        /// <summary>
        /// Launch by application id with disclaimer.
        /// </summary>
        public static void LaunchApp(string appName, Dictionary<string, string> payLoad = null, bool preloading = false)
        {
            // No entry is given, so AddExtraData takes the Entry value from the component that
            // last had focus.
            LaunchAppHandler(appName, payLoad, preloading, replyCallback, null);
        }

        /// <summary>
        /// Launch by application id with disclaimer.
        /// </summary>
        public static void LaunchApp(string appName, Dictionary<string, string> payLoad, bool preloading, AppControlReplyCallback appControlReplyCallback)
        {
            LaunchAppHandler(appName, payLoad, preloading, replyCallback, null);
        }

        /// <summary>
        /// Launch by application id with disclaimer.
        /// </summary>
        public static bool LaunchAppWithResult(string appName, Dictionary<string, string> payLoad, bool preloading, AppControlReplyCallback appControlReplyCallback = null)
        {
            // The result comes from LaunchAppHandler. It is false only when LaunchByAppControl
            // reports a rejected or timed-out launch. A blocking prompt, a successful send or a
            // logged exception all give true.
            return LaunchAppHandler(appName, payLoad, preloading, replyCallback, null);
        }

        /// <summary>
        /// When entry is non-empty, it replaces the Entry value that would otherwise come from the
        /// last focused component.
        /// </summary>
        internal static void LaunchApp(string appName, string entry, Dictionary<string, string> payLoad = null, bool preloading = false)
        {
            LaunchAppHandler(appName, payLoad, preloading, replyCallback, entry);
        }

        #region LaunchAppHandler
        /// <summary>
        /// Checks three prompts in order: disclaimer, network disabled, and the DRM warning for the
        /// store application only. If Message.Show returns true, a prompt was shown in place of the
        /// launch and the method returns true without sending anything. Otherwise it builds the
        /// AppControl, adds the payload and the entry data, and returns the send result.
        /// </summary>
        private static bool LaunchAppHandler(string appName, Dictionary<string, string> payLoad, bool preloading, AppControlReplyCallback appControlReplyCallback, string entry = null)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("LaunchApp: %s1", appName);
            // The checks short-circuit, so when the disclaimer shows, the network and DRM prompts
            // are not evaluated at all.
            if (Message.Show(Message.Type.DisclaimerWarning, appName))
            {
                FSLogger.DebugC("DisclaimerWarning return");
                return true;
            }

            if (Message.Show(Message.Type.NetworkDisable, appName))
            {
                FSLogger.DebugC("NetworkDisable return");
                return true;
            }

            // Because of the && short-circuit, Message.Show is never called for the DRM warning
            // unless appName is exactly the store application id.
            if (appName == "com.quavilor.tv.store" && Message.Show(Message.Type.DrmWarning))
            {
                FSLogger.DebugC("DrmWarning return");
                return true;
            }

            {
                var appControl = new AppControl();
                try
                {
                    // The same parameter can hold either an operation string or an application id.
                    // A valid operation is sent as an implicit-launch operation, and anything else
                    // is used as an explicit application id.
                    if (AppOperation.IsValidOperation(appName))
                    {
                        appControl.Operation = appName;
                    }
                    else
                    {
                        appControl.ApplicationId = appName;
                    }

                    if (null != payLoad)
                    {
                        foreach (KeyValuePair<string, string> entry1 in payLoad)
                        {
                            FSLogger.DebugC("Extra Data key: %s1 data: %s2", entry1.Key, entry1.Value);
                            appControl.ExtraData.Add(entry1.Key, entry1.Value);
                        }
                    }

                    // Runs after the caller's payload has been copied, so the requestor and Entry
                    // keys are added on top of it.
                    AddExtraData(ref appControl, entry);

                    var ret = LaunchByAppControl(appControl, appControlReplyCallback);

                    FSLogger.DebugC("%s1 launched!", appName);
                    return ret;
                }
                catch (Exception e)
                {
                    // A failure while building or sending is only logged. Control then falls
                    // through to return true, so callers cannot tell this case apart from a
                    // successful launch.
                    FSLogger.Exception(e, null);
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Launch by operation.
        /// </summary>
        public static void LaunchAppOperation(string operation, Dictionary<string, string> payLoad = null, bool preloading = false)
        {
            // Passes the shared callback so that the reply from the launched operation is written
            // into Vdb.
            LaunchAppOperation(operation, payLoad, preloading, replyCallback);
        }

        /// <summary>
        /// Launch by operation.
        /// </summary>
        public static void LaunchAppOperation(string operation, Dictionary<string, string> payLoad, bool preloading, AppControlReplyCallback appControlReplyCallback)
        {
            // Unlike LaunchAppHandler, no disclaimer, network or DRM prompt is checked before the
            // operation is launched.
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("LaunchApp: %s1", operation);
            var appControl = new AppControl();
            try
            {
                appControl.Operation = operation;

                if (null != payLoad)
                {
                    foreach (KeyValuePair<string, string> entry in payLoad)
                    {
                        FSLogger.DebugC("Extra Data key: %s1 data: %s2", entry.Key, entry.Value);
                        appControl.ExtraData.Add(entry.Key, entry.Value);
                    }
                }

                // No entry is passed, so the Entry value comes from the last focused component, if
                // there is one.
                AddExtraData(ref appControl);

                // The bool result is discarded, so a rejected or timed-out launch is visible only
                // in the log.
                LaunchByAppControl(appControl, appControlReplyCallback);

                FSLogger.DebugC("%s1 launched!", operation);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, null);
            }
        }

        /// <summary>
        /// The LaunchWebBroswer is deprecated.
        /// </summary>
        [Obsolete("LaunchWebBrowser is deprecated")]
        public static void LaunchWebBrowser(string url)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            // Only the network prompt gates the browser. A true result means the prompt was shown
            // and nothing is launched.
            if (Message.Show(Message.Type.NetworkDisable, "org.tizen.browser"))
            {
                return;
            }

            FSLogger.DebugC("url: %s1", url);

            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = "org.tizen.browser";
                appControl.Uri = url;
                appControl.ExtraData.Add("BookmarkLaunch", "true");
                appControl.ExtraData.Add("SignalUseType", "No");
                appControl.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

                AddExtraData(ref appControl);
                // No reply callback is passed, so browser launches never update the reply data in
                // Vdb.
                LaunchByAppControl(appControl);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, null);
            }
        }

        #region DownloadableApps
        /// <summary>
        /// Download and launch the application based on stored id.
        /// </summary>
        public static void LaunchDownloadApps(string storedId)
        {
            var extraData = new Dictionary<string, string>();
            // The default Entry "launcher" travels inside extraData, because the downloadable-app
            // path never calls AddExtraData.
            extraData.Add("Entry", "launcher");
            LaunchDownloadApps(storedId, extraData);
        }

        /// <summary>
        /// Download and launch the application based on stored id.
        /// </summary>
        public static void LaunchDownloadApps(string storedId, Dictionary<string, string> extraData)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            int useMode;
            // A UserMode of 0 goes through the setup disclaimer and the DRM warning. Any other
            // value checks only the CIS block.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.UserMode, out useMode);
            FSLogger.DebugC("useMode :%d1", useMode);

            if (useMode == 0)
            {
                // True means the setup disclaimer was shown, so the launch stops here. The DRM
                // warning is checked only when the disclaimer did not block.
                if (Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.SmartHubSetup))
                {
                    return;
                }

                if (Message.Show(Message.Type.DrmWarning))
                {
                    return;
                }
            }
            else
            {
                if (Singleton<Disclaimer>.GetInstance().ShowCISBlock())
                {
                    return;
                }
            }

            try
            {
                // The CheckDeadlock scope covers the id lookup and the launch request. The using
                // block disposes it even when an exception leaves the block.
                using (new CheckDeadlock("LaunchDownloadApps"))
                {
                    FSLogger.DebugC("storedId [%s1]", storedId);
                    var appId = string.Empty;
                    // Maps the stored id to an installed application id. If the lookup leaves
                    // appId unchanged, the request goes out with an empty ApplicationId.
                    Singleton<WebAppCommon>.GetInstance().GetAppId(storedId, ref appId);
                    FSLogger.DebugC("storedId: %s1 /appId: %s2", storedId, appId);

                    var applaunch = new AppLaunch();
                    var launchAppCtrl = new AppControl();
                    launchAppCtrl.ExtraData.Add("CallerId", DB.PACKAGE_NAME);
                    launchAppCtrl.ExtraData.Add("__K_EX_FORCE_BOOST", "enable");
                    // extraData must not be null. A null dictionary throws inside the try here and
                    // is only logged by the generic handler below.
                    foreach (var item in extraData)
                    {
                        launchAppCtrl.ExtraData.Add(item.Key, item.Value);
                    }
                    launchAppCtrl.ApplicationId = appId;

                    // Boosting till application is launched.
                    if (FSSystemProperty.IsEdenProfile)
                    {
                        // On the Eden profile the boost targets the native id when the stored id
                        // has one, and otherwise the application id itself.
                        var boostId = appId;
                        var nativeId = string.Empty;
                        Singleton<WebAppCommon>.GetInstance().GetNativeId(storedId, ref nativeId);
                        if (!string.IsNullOrEmpty(nativeId))
                        {
                            boostId = nativeId;
                        }
                        BoostRequestByAppId(boostId);
                    }

                    // AppLaunch handles downloadable apps. If it throws DownLoadableAppException,
                    // the user is sent to the store detail page for storedId instead.
                    applaunch.SendLaunchRequest(launchAppCtrl);
                }
            }
            catch (DownLoadableAppException dae)
            {
                FSLogger.Error(dae, null);
                LaunchIntallApp(storedId);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, null);
            }
        }

        /// <summary>
        /// Launch the preview application by storedid from the apps download widget management.
        /// </summary>
        public static void LaunchCommand(string storedId, string actionUrl, string command)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("storedId: %s1", storedId);
            FSLogger.DebugC("actionUrl: %s1", actionUrl);

            // Escapes double quotes so the URL can sit inside a JSON string. For example, a"b
            // gives {"values":"a\"b"}. actionUrl must be non-null, because this call is outside
            // any try block.
            string escapedActionUrl = actionUrl.Replace("\"", "\\\"");
            string jsonString = "{\"values\":\"" + escapedActionUrl + "\"}";

            // Goes straight to the direct AppControl path with the command attached. This skips
            // LaunchPreview's DRM prompt and the AppLaunch attempt.
            LaunchPreviewViaAppControl(storedId, jsonString, command);
        }

        /// <summary>
        /// Launch the preview application by storedid from the apps download widget management with actionurl.
        /// </summary>
        public static void LaunchCommonPreview(string storedId, string actionUrl)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("storedId: %s1", storedId);
            FSLogger.DebugC("actionUrl: %s1", actionUrl);

            string escapedActionUrl = "";
            // A null or empty URL is logged and produces {"values":""} instead of stopping the
            // launch.
            if (string.IsNullOrEmpty(actionUrl))
            {
                FSLogger.ErrorC("actionUrl is empty for %s1", storedId);
            }
            else
            {
                escapedActionUrl = actionUrl.Replace("\"", "\\\"");
            }
            string jsonString = "{\"values\":\"" + escapedActionUrl + "\"}";

            LaunchPreview(storedId, jsonString);
        }

        /// <summary>
        /// Launch the preview application by order the given preview's storedid from the apps download widget management
        /// with actionurl.
        /// </summary>
        public static void LaunchYoutubePreview(string storedId, string actionUrl)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("storedId: %s1", storedId);
            FSLogger.DebugC("actionUrl: %s1", actionUrl);

            string prx;
            // Reads the configured prefix that starts the link built below.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.YoutubePrefix, out prx);

            string sfx = actionUrl;
            var appInfo = ApplicationManager.GetInstalledApplication("9Ur5IzDKqV");
            // Reads a constant link segment from a fixed installed application's metadata. If
            // appInfo is null, cst is null and adds nothing when concatenated.
            string cst = appInfo?.Metadata["http://quavilor.com/tv/metadata/launch_social_v.link"];

            // Splits on "v=" and drops empty pieces. For example, "watch?v=abc" gives ["watch?",
            // "abc"], so "abc" is used. "v=abc" gives only ["abc"], so the whole actionUrl is used
            // instead.
            var splittedStr = sfx.Split(new string[] { "v=" }, StringSplitOptions.RemoveEmptyEntries);
            string ytLink;
            if (splittedStr.Length >= 2)
            {
                // A null prefix or constant adds nothing to the string, so the link can shrink to
                // just the extracted id.
                ytLink = prx + cst + splittedStr[1];
            }
            else
            {
                ytLink = prx + cst + actionUrl;
            }

            FSLogger.DebugC("prefix: %s1", prx);
            FSLogger.DebugC("suffix: %s1", sfx);
            FSLogger.DebugC("constant: %s1", cst);
            LaunchPreview(storedId, ytLink);
            // appInfo is disposed only after the metadata has been read and the preview request
            // has been made.
            appInfo?.Dispose();
        }

        /// <summary>
        /// Launch the preview application by order the given preview's storedid from the apps download widget management
        /// with actionurl.
        /// </summary>
        public static void LaunchAmazonePreview(string storedId, string actionUrl)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("storedId: %s1", storedId);
            FSLogger.DebugC("actionUrl: %s1", actionUrl);

            // The URL goes through unchanged as the preview payload.
            LaunchPreview(storedId, actionUrl);
        }

        /// <summary>
        /// Launch the preview application by order the given preview's storedid from the apps download widget management
        /// with actionurl.
        /// </summary>
        public static void LaunchNetflixPreview(string storedId, string actionUrl, string callerId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("storedId: %s1", storedId);
            FSLogger.DebugC("actionUrl: %s1", actionUrl);

            // For example, "x=1" becomes "action_play_url&x=1". A non-empty callerId replaces this
            // package's name as CallerId.
            string netUrl = "action_play_url&" + actionUrl;
            LaunchPreview(storedId, netUrl, callerId);
        }

        /// <summary>
        /// Launch the preview application by order the given preview's storedid from the apps download widget management
        /// with Content.
        /// </summary>
        public static void LaunchContentPreview(string storedId, string contentId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("contentId: %s1", contentId);

            // contentId is inserted without quotes, so the default payload for 42 is {
            // "values":42}.
            string url = "{ \"values\":" + contentId + "}";
            var appId = string.Empty;
            Singleton<WebAppCommon>.GetInstance().GetAppId(storedId, ref appId);
            FSLogger.DebugC("storedId: %s1 /appId: %s2", storedId, appId);
            var appInfo = ApplicationManager.GetInstalledApplication(appId);
            string cst = appInfo?.Metadata["http://quavilor.com/tv/metadata/launch_social_v.link"];
            FSLogger.DebugC("medatData: %s1", cst);
            cst = cst?.Replace("%% CONTENT_ID %%", contentId);
            FSLogger.DebugC("compareStr: %s1", cst);

            // Uses the filled template only when it exists and actually contains contentId.
            // Otherwise the JSON payload built above is kept.
            if (cst != null && cst.Contains(contentId))
            {
                url = cst;
            }

            LaunchPreview(storedId, url);
            appInfo?.Dispose();
        }
        #endregion
        #endregion

        #region internalFunction

        /// <summary>
        /// Sends a deep-link preview through AppLaunch, after the DRM prompt. Every preview entry
        /// point except the command path arrives here. If AppLaunch cannot handle the downloadable
        /// app, it retries through the direct AppControl path.
        /// </summary>
        private static void LaunchPreview(string storedId, string payLoad, string callerId = null)
        {
            if (Message.Show(Message.Type.DrmWarning))
            {
                return;
            }

            FSLogger.ErrorC(" %s1, %s2", storedId, payLoad);
            try
            {
                var caller = DB.PACKAGE_NAME;
                if (!string.IsNullOrEmpty(callerId))
                {
                    caller = callerId;
                }
                var appId = string.Empty;
                Singleton<WebAppCommon>.GetInstance().GetAppId(storedId, ref appId);
                FSLogger.DebugC("storedId: %s1 /appId: %s2 /callerId:%s3", storedId, appId, caller);

                var applaunch = new AppLaunch();
                var launchAppCtrl = new AppControl();
                launchAppCtrl.ApplicationId = appId;
                launchAppCtrl.ExtraData.Add("CallerId", caller);
                launchAppCtrl.ExtraData.Add("PayLoad", payLoad);
                launchAppCtrl.ExtraData.Add("Operation", "DeepLink");
                launchAppCtrl.ExtraData.Add("__K_EX_FORCE_BOOST", "enable");
                // Forces Entry to "preview", so the focus-based entry lookup is skipped.
                AddExtraData(ref launchAppCtrl, "preview");
                FSLogger.CheckTimeC("LaunchPreview %s1", storedId);
                applaunch.SendLaunchRequest(launchAppCtrl);
            }
            catch (DownLoadableAppException dae)
            {
                FSLogger.Error(dae, null);
                // The retry keeps the payload but not callerId, so CallerId goes back to this
                // package's name.
                LaunchPreviewViaAppControl(storedId, payLoad);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, null);
            }
        }

        /// <summary>
        /// Launches the preview directly through AppControl, with flags for no loading screen and
        /// no raised window. If sending fails, it falls back to the store detail page.
        /// </summary>
        private static void LaunchPreviewViaAppControl(string storedId, string payLoad, string command = null)
        {
            FSLogger.InfoC("LaunchPreviewViaAppControl %s1, %s2, %s3", storedId, payLoad, command);
            string appId = null;

            try
            {
                Singleton<WebAppCommon>.GetInstance().GetAppId(storedId, ref appId);
                FSLogger.DebugC("storedId: %s1 /appId: %s2", storedId, appId);
            }
            catch (Exception)
            {
                // If the id lookup throws, the stored id itself is used as the application id. For
                // example, a failed lookup for "abc" launches ApplicationId "abc".
                appId = storedId;
            }
            FSLogger.InfoC("appId : %s1", appId);
            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = appId;
                appControl.ExtraData.Add("CallerId", DB.PACKAGE_NAME);
                appControl.ExtraData.Add("PayLoad", payLoad);
                appControl.ExtraData.Add("Operation", "DeepLink");
                // Passes the remote control type reported by the BPI factory, as text.
                appControl.ExtraData.Add("KeyDeviceType", BPIFactory.GetInstance().RemoteType().ToString());
                appControl.ExtraData.Add("__K_EX_FORCE_BOOST", "enable");
                appControl.ExtraData.Add("__NO_LOADING_LAUNCH", "enable");
                appControl.ExtraData.Add("__NO_RAISE_WINDOW", "enable");
                if (!string.IsNullOrEmpty(command))
                {
                    appControl.ExtraData.Add("Command", command);
                }
                AddExtraData(ref appControl, "preview");
                // LaunchByAppControl already handles rejected, permission-denied, not-found and
                // timeout failures itself. Only other exceptions, or failures while building the
                // request, reach the catch below.
                LaunchByAppControl(appControl);
            }
            catch (Exception e)
            {
                FSLogger.Error(e, null);
                // When the direct launch fails, the store's detail page for this stored id is
                // opened instead.
                LaunchIntallApp(storedId);
            }
        }

        /// <summary>
        /// Opens the store application on its detail sub-menu for the given widget id. The Key_List
        /// value names the two keys that follow it.
        /// </summary>
        private static void LaunchIntallApp(string storedId)
        {
            FSLogger.DebugC("storedId: %s1", storedId);
            try
            {
                var launchAppCtrl = new AppControl();
                launchAppCtrl.ApplicationId = "com.quavilor.tv.store";
                launchAppCtrl.ExtraData.Add("Key_List", "Sub_Menu widget_id");
                launchAppCtrl.ExtraData.Add("Sub_Menu", "detail");
                launchAppCtrl.ExtraData.Add("widget_id", storedId);
                launchAppCtrl.ExtraData.Add("__K_EX_FORCE_BOOST", "enable");
                launchAppCtrl.ExtraData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                LaunchByAppControl(launchAppCtrl);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, null);
            }
        }

        /// <summary>
        /// Writes the caller application id to Vdb before the try, so it is stored even if reading
        /// the reply extras fails. Each reply overwrites the previous id and JSON.
        /// </summary>
        private static void DelegateAppControlReplyCallback(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result)
        {
            FSLogger.DebugC("Reqest:[%s1] reply result: [%s2]", launchRequest.ApplicationId, FSLogger.GetEnumName(result));
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.CallerAppId, launchRequest.ApplicationId);

            try
            {
                // Store the reply data
                Dictionary<string, string> replyData = new Dictionary<string, string>();
                foreach (string key in replyRequest.ExtraData.GetKeys())
                {
                    string val;
                    // The TryGet result is ignored. A key that has no value stays null and is
                    // serialized as JSON null.
                    replyRequest.ExtraData.TryGet(key, out val);
                    replyData.Add(key, val);
                }

                // Set in Vdb
                string jsonStr = Newtonsoft.Json.JsonConvert.SerializeObject(replyData);
                Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.AppControlReplyData, jsonStr);
                FSLogger.DebugC("ExtraData: [%s1]", jsonStr);
            }
            catch (Exception e)
            {
                FSLogger.Error(e, null);
            }
        }

        /// <summary>
        /// On the Eden profile, requests to anything other than this package or the multiscreen app
        /// are tagged as user-initiated. Operation launches with no ApplicationId also get the tag.
        /// </summary>
        private static void AddExtraData(ref AppControl appControl, string entry = null)
        {
            try
            {
                FSLogger.DebugC("AddExtraData");

                if (FSSystemProperty.IsEdenProfile)
                {
                    if ((appControl.ApplicationId != DB.PACKAGE_NAME) && (appControl.ApplicationId != "com.quavilor.tv.multiscreen"))
                    {
                        appControl.ExtraData.Add("__K_EX_LAUNCH_REQUESTOR", "user");
                    }
                }

                // An explicit entry always takes priority. Otherwise the ID of the last focused
                // component's grandparent is used, so a focused item inside a row inside a panel
                // reports the panel's ID.
                if (!string.IsNullOrEmpty(entry))
                {
                    FSLogger.DebugC("Entry:%s1", entry);
                    appControl.ExtraData.Add("Entry", entry);
                }
                else
                {
                    Component lastFocused = Singleton<ComponentObserver>.GetInstance().LastFocusedComponent();
                    if ((null != lastFocused) && (null != lastFocused.Parent) && (null != lastFocused.Parent.Parent))
                    {
                        string entryFromComponent = lastFocused.Parent.Parent.ID;
                        if (!string.IsNullOrEmpty(entryFromComponent))
                        {
                            FSLogger.DebugC("Entry:%s1", entryFromComponent);
                            appControl.ExtraData.Add("Entry", entryFromComponent);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures here are only logged. The caller still sends the request, just without
                // the keys that were not added.
                FSLogger.Error(e, null);
            }
        }

        /// <summary>
        /// Returns false only for a rejected or timed-out launch. Permission-denied and not-found
        /// failures are logged and still return true. Other exceptions propagate to the caller.
        /// </summary>
        private static bool LaunchByAppControl(AppControl appControl, AppControlReplyCallback appControlReplyCallback = null)
        {
            try
            {
                FSLogger.CheckTimeC("SendLaunchRequest: %s1", appControl.ApplicationId);
                // Boosting till application is launched.
                if (FSSystemProperty.IsEdenProfile)
                {
                    // The boost is requested before sending, so that it covers the application
                    // start.
                    BoostRequestByAppId(appControl.ApplicationId);
                }

                // A null callback means no reply is handled, so Vdb keeps its previous reply data.
                AppControl.SendLaunchRequest(appControl, appControlReplyCallback);
            }
            catch (LaunchRejectedException lre)
            {
                FSLogger.InfoC("Launch rejected will be launched by AppControl!: %s1", lre.Message);
                return false;
            }
            catch (PermissionDeniedException pde)
            {
                FSLogger.InfoC("AppControl permission denied: %s1", pde.Message);
            }
            catch (AppNotFoundException anfe)
            {
                FSLogger.InfoC("AppControl AppNotFoundException: %s1", anfe.Message);
            }
            catch (TimeoutException te)
            {
                FSLogger.InfoC("AppControl TimeoutException: %s1", te.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks the boost service to speed up the given application, identifying the caller by the
        /// current process id. Any failure is logged and the launch continues without a boost.
        /// </summary>
        private static void BoostRequestByAppId(string appId)
        {
            try
            {
                FSLogger.InfoC("BoostRequestByAppId: %s1", appId);
                if (boost == null)
                {
                    boost = new Boost();
                }

                // The Process object is disposed as soon as its id has been read.
                using (Process process = Process.GetCurrentProcess())
                {
                    int pid = process.Id;
                    BoostCsfsInfo csfsInfo = new BoostCsfsInfo()
                    {
                        parent = new BoostInfo()
                        {
                            frameworkType = BoostTypeFramework.App
                        },
                        csfsEvent = BoostCsfsEvent.ChGo,
                        boostingTimeMs = 0
                    };
                    boost.BoostRequestByAppId(appId, pid, out csfsInfo);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, null);
            }

        }

        #endregion
    }
}
