/*
 * Launches other Tizen applications through AppControl requests and logs failures instead of
 * throwing them. The photo player and browser launches attach the first-screen type under
 * "__K_RELOCATE_BELOW" and are dropped when that value is empty; the value is read from
 * FSConfigAdapter on first use and cached. LaunchApp copies optional extras and sends the request
 * from a parallel task with a bounded retry loop. The promotion and nudge launches build their own
 * extras, and the promotion path falls back to LaunchApp with an error app taken from the
 * promotion extra info.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class ExApplicationControl
    {
        private const string PROMOTINO_APP_ID = "yL49PNFmjW.PromotionApp";

        /// <summary>
        /// Cached first-screen type. It is filled only once a config read returns a non-empty
        /// string.
        /// </summary>
        private static string firstScreenType;

        public static string FirstScreenType
        {
            get
            {
                try
                {
                    // An empty or null config value leaves the cache empty, so the next access
                    // reads the config again instead of keeping a bad value.
                    if (string.IsNullOrEmpty(firstScreenType))
                    {
                        String strVal;
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FIRST_SCREEN_TYPE, out strVal);
                        ArtLog.D("FirstScreenType : " + strVal);
                        firstScreenType = strVal;
                    }
                    return firstScreenType;
                }
                catch (Exception e)
                {
                    // Any exception during the read makes the getter return null, which both
                    // launch methods below treat like an empty value and abort.
                    ArtLog.Exception(e);
                    return null;
                }
            }
        }

        /// <summary>
        /// Sends one launch request to the photo player with path as the URI. Nothing is retried,
        /// and every exception, including the one thrown for a missing first-screen type, is only
        /// logged.
        /// </summary>
        public static void LaunchPhotoPlayer(string path)
        {
            ArtLog.E("launch " + path);
            AppControl appControl = new AppControl
            {
                Uri = path,
                ApplicationId = "org.tizen.photo-player-tv",
                Operation = "http://tizen.org/appcontrol/operation/default",
            };

            try
            {
                if (string.IsNullOrEmpty(FirstScreenType))
                {
                    // Thrown on purpose so the catch below logs it and no request is sent without
                    // the relocate extra.
                    throw new Exception("FirstScreenType should not be null");
                }
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", FirstScreenType);
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                ArtLog.Exception(e);
            }
        }

        /// <summary>
        /// Same flow as LaunchPhotoPlayer, but for the browser with url as the URI and the default
        /// operation.
        /// </summary>
        public static void LaunchBrowser(string url)
        {
            ArtLog.E("launch browser url : " + url);
            var appControl = new AppControl
            {
                ApplicationId = "org.tizen.browser",
                Operation = AppControlOperations.Default,
                Uri = url
            };
            try
            {
                if (string.IsNullOrEmpty(FirstScreenType))
                {
                    throw new Exception("FirstScreenType should not be null");
                }
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", FirstScreenType);
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                ArtLog.Exception(e);
            }
        }

        public enum NudgeType
        {
            TnC,
            SSO
        }

        /// <summary>
        /// The request is built on the calling thread; a null appID fails at Trim before any task
        /// starts. Extras are added in list order. Sending happens later on an FSParallelThread
        /// task, so this method returns before the launch is tried.
        /// </summary>
        public static void LaunchApp(string appID, List<KeyValuePair<string, string>> param = null, bool isNeedLowerWindow = false, int tryCount = 1)
        {
            ArtLog.C("################# Launch App : " + appID);
            var launchRequest = new AppControl
            {
                ApplicationId = appID.Trim(),
                Operation = AppControlOperations.Default
            };
            if (param != null)
            {
                foreach (var item in param)
                {
                    launchRequest.ExtraData.Add(item.Key, item.Value);
                }
            }

            FSParallelThread.Task(o =>
            {
                int i = 0;
                bool isLaunched = false;
                ArtLog.E("try count : " + tryCount);
                // Attempts stop at the first success or after tryCount tries. With tryCount 3, i
                // takes the values 0, 1 and 2 in the check, giving at most three immediate
                // attempts. With tryCount 0 or less, nothing is sent.
                while (i++ < tryCount && !isLaunched)
                {
                    try
                    {
                        AppControl.SendLaunchRequest(launchRequest);
                        isLaunched = true;
                    }
                    catch (Exception e)
                    {
                        ArtLog.E(e.ToString());
                        // With isNeedLowerWindow, the first failure posts a callback that lowers
                        // the main window and hides the black window, then stops the loop. In that
                        // case tryCount has no effect beyond the first attempt.
                        if (isNeedLowerWindow)
                        {
                            FSEventManager.Send((FSEventManager.FunctionCallback<FSEventManager.Object>)(ob =>
                            {
                                WindowControl.Instance.LowerMainWindow();
                                BlackWindowControl.Instance.HideBlackWind();
                            }));
                            break;
                        }
                    }
                }
                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// Returns whatever DataAPI reports for the SSO login launch.
        /// </summary>
        public static bool LaunchSSOLogin()
        {
            return DataAPI.LaunchSSOLogin();
        }

        /// <summary>
        /// The extra info is read outside the try, so an exception there propagates to the caller.
        /// With a null Param nothing is launched and no fallback runs.
        /// </summary>
        public static void LaunchPromotionApp(string appID)
        {
            ArtLog.C("################# eden promotion tile : AppDeeplinkType. Appid(" + appID + ")");

            PromotionAppExtraInfo extraInfo;
            DataAPI.GetPromotionAppExtraInfo(out extraInfo);

            try
            {
                if (extraInfo.Param != null)
                {
                    var launchRequest = new AppControl
                    {
                        ApplicationId = appID.Trim(),
                        Operation = AppControlOperations.Default
                    };
                    foreach (var item in extraInfo.Param)
                    {
                        launchRequest.ExtraData.Add(item.Key, item.Value);
                    }
                    AppControl.SendLaunchRequest(launchRequest);
                }
            }
            catch (Exception)
            {
                ArtLog.E("Launch App Fail! extraInfo.ErrorType(" + extraInfo.ErrorType + ")");
                // The fallback runs only when the error type is exactly "Launch". It makes a
                // single attempt at the error app with the error extras and does not lower the
                // window.
                if (extraInfo.ErrorType == "Launch")
                {
                    LaunchApp(extraInfo.ErrorAppid, extraInfo.ErrorParam, false, 1);
                }
            }
        }

        /// <summary>
        /// The user_param extra is "TnC" for NudgeType.TnC and "SSO" for any other value. The popup
        /// is launched through LaunchApp with its defaults: one attempt and no window lowering.
        /// </summary>
        public static void LaunchNudgePopup(NudgeType nudgeType)
        {
            ArtLog.E(string.Format("Launch [{0}] nudge popup", nudgeType));
            var param = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string> ("type", "nudge"),
                new KeyValuePair<string, string> ("user_param", nudgeType==NudgeType.TnC?"TnC":"SSO"),
                new KeyValuePair<string, string> ("app_name", Define.ApplicationID.ArtApp)
            };
            LaunchApp("org.tizen.alert-syspopup", param);
        }
    }
}
