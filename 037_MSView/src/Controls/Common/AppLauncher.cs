using System;
using System.Collections.Generic;
using MSView.Controls.VirtualScreen;
using MSView.Models.Layout;
using Tizen.Applications;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

namespace MSView.Controls.Common
{
    /// <summary>
    /// Sends MSView's launch requests: apps and web apps put on a screen, the TV viewer apps with
    /// the source and picture ratio of their screen (through the ScreenOnScreen launcher, 052), and
    /// multi view itself again (auto rotation).
    /// </summary>
    internal class AppLauncher : Singleton<AppLauncher>
    {
        public enum LaunchType
        {
            Normal = 0,
            DefaultApp = 1,
        }

        private const string MULTIVIEW_APPID = "com.quavilor.tv.multiscreen";
        private const string RATIO_KEY = "ratio";
        private const string RATIO_16_9 = "16_9";
        private const string RATIO_32_9 = "32_9";
        private const string MULTIVIEW_MODE_KEY = "multiview_mode";
        private const string CALLER_ID_KEY = "called_app";
        private const string LAUNCH_BY_KEY = "LaunchBy";
        private const string LAUNCH_DATA_KEY = "LaunchData";
        private const string PROGRAM_TITLE_KEY = "program_title";

        /// <summary>The title of the TV programme being watched, handed to multi view when it is launched again.</summary>
        private string currentTVProgramTitle = string.Empty;

        private AppLauncher()
        {
        }

        /// <summary>
        /// Never throws on a failed launch: it is logged. With needretry set, the same request is
        /// sent once more.
        /// </summary>
        public void LaunchApp(string appid, LaunchType type = LaunchType.Normal, Dictionary<string, string> extradata = null, bool needretry = false)
        {
            FSLogger.CheckTime("Send Launch Requeset.... " + appid);

            AppControl appControl = new AppControl();
            appControl.Operation = AppControlOperations.Default;
            appControl.ApplicationId = appid;

            // DefaultApp launches ignore extradata, so only Normal launches carry extra data.
            if (type == LaunchType.Normal && extradata != null)
            {
                foreach (KeyValuePair<string, string> data in extradata)
                {
                    FSLogger.Info("AddExtradata " + data.Key + " | " + data.Value);
                    appControl.ExtraData?.Add(data.Key, data.Value);
                }
            }

            Send(appControl, appid, needretry);
        }

        /// <summary>The launch goes out on a worker task, so the caller (the state machine) is not held up.</summary>
        public void LaunchAppAsync(string appid, Dictionary<string, string> extradata = null)
        {
            FSParallelThread.Task(o =>
            {
                LaunchApp(appid, LaunchType.Normal, extradata);
                return null;
            }, null);
        }

        /// <summary>A web app on a screen; with needretry the request is sent once more when it fails.</summary>
        public void LaunchWebApp(string appid, bool needretry)
        {
            LaunchApp(appid, LaunchType.Normal, null, needretry);
        }

        /// <summary>A web app with the contents a preview asked for (its launch data as given).</summary>
        public void LaunchWebAppWithContents(string launchData)
        {
            if (string.IsNullOrEmpty(launchData))
            {
                FSLogger.Error("launch data is empty");
                return;
            }

            try
            {
                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MVLaunchAppInfo>(launchData);
                if (string.IsNullOrEmpty(data?.app_id))
                {
                    FSLogger.Error("no app in the launch data : " + launchData);
                    return;
                }
                LaunchApp(data.app_id, LaunchType.Normal, data.launchParams);
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to read the launch data : " + e.Message);
            }
        }

        /// <summary>An app with the launch data a preview left for its screen (LaunchBy and LaunchData).</summary>
        public void LaunchAppWithLaunchDataInfo(string appid, VirtualScreenContext.LaunchDataInfo info, bool needretry)
        {
            var extradata = new Dictionary<string, string>();
            if (info != null && info.LaunchData != null)
            {
                extradata.Add(LAUNCH_BY_KEY, info.LaunchBy.ToString());
                extradata.Add(LAUNCH_DATA_KEY, info.LaunchData);
            }
            LaunchApp(appid, LaunchType.Normal, extradata, needretry);
        }

        /// <summary>A TV viewer app on a screen with the source it is to show.</summary>
        public void LaunchTVViewerAppWithSource(MVScreenPosition screenPosition, string sourceType)
        {
            MVLauncher.LaunchTVViewerAppWithSource(screenPosition, sourceType);
        }

        /// <summary>A TV viewer app on a screen with the source information (ratio from the screen when empty).</summary>
        public void LaunchTVViewerAppWithSourceInfo(MVScreenPosition screenPosition, MVLaunchSourceInfo sourceInfo, string ratio)
        {
            MVLauncher.LaunchTVViewerAppWithSourceInfo(screenPosition, sourceInfo, ratio);
        }

        /// <summary>
        /// The given TV viewer app on a screen with the source information. A relaunch or a move
        /// keeps the app on its screen: the ratio comes from the screen.
        /// </summary>
        public void LaunchTVViewerAppWithSourceInfo(MVScreenPosition screenPosition, MVLaunchSourceInfo sourceInfo, string appId, bool isRelaunch, bool isMove)
        {
            FSLogger.Error($"LaunchTVViewerAppWithSourceInfo [{screenPosition}] [{appId}] relaunch:[{isRelaunch}] move:[{isMove}]");
            MVLauncher.LaunchTVViewerAppWithSourceInfo(screenPosition, sourceInfo, string.Empty, appId);
        }

        /// <summary>The TV viewer again with the picture ratio of the layout: 32:9 in an ultrawide one, else 16:9.</summary>
        public void LaunchTVViewerAppWithRatioInfo(string appid, Source sourceType, bool isUltraWideMode)
        {
            var extradata = new Dictionary<string, string>
            {
                { MULTIVIEW_MODE_KEY, sourceType.ToString().ToLowerInvariant() },
                { CALLER_ID_KEY, MULTIVIEW_APPID },
                { RATIO_KEY, isUltraWideMode ? RATIO_32_9 : RATIO_16_9 },
            };
            LaunchApp(appid, LaunchType.Normal, extradata);
        }

        /// <summary>The TV viewer on a screen again with the ratio its screen has in the state.</summary>
        public void LaunchTVViewerAppWithRatioInfo(string appid, string sourceType, MVState state, MVScreenPosition screenPosition)
        {
            bool ultraWide = state != null && state.IsUltraWideMode() && screenPosition == MVScreenPosition.SCREEN_1;
            var extradata = new Dictionary<string, string>
            {
                { MULTIVIEW_MODE_KEY, (sourceType ?? string.Empty).ToLowerInvariant() },
                { CALLER_ID_KEY, MULTIVIEW_APPID },
                { RATIO_KEY, ultraWide ? RATIO_32_9 : RATIO_16_9 },
            };
            LaunchApp(appid, LaunchType.Normal, extradata);
        }

        /// <summary>A TV viewer sub app with the source it is to show.</summary>
        public void LaunchTVViewerSubAppWithSource(string appid, string sourceType)
        {
            var extradata = new Dictionary<string, string>
            {
                { MULTIVIEW_MODE_KEY, (sourceType ?? string.Empty).ToLowerInvariant() },
                { CALLER_ID_KEY, MULTIVIEW_APPID },
            };
            LaunchApp(appid, LaunchType.Normal, extradata);
        }

        /// <summary>Multi view itself with the given extra data, and the title of the programme being watched.</summary>
        public void LaunchMultiview(Dictionary<string, string> extradata)
        {
            var data = new Dictionary<string, string>(extradata ?? new Dictionary<string, string>());
            if (!string.IsNullOrEmpty(currentTVProgramTitle) && !data.ContainsKey(PROGRAM_TITLE_KEY))
            {
                data.Add(PROGRAM_TITLE_KEY, currentTVProgramTitle);
            }
            LaunchApp(MULTIVIEW_APPID, LaunchType.Normal, data, true);
        }

        public void SetCurrentTVProgromTitle(string title)
        {
            currentTVProgramTitle = title ?? string.Empty;
        }

        /// <summary>The toast saying the app cannot be shown in multi view.</summary>
        public void ShowNotSupportedAppMessage()
        {
            Singleton<ToastPopupControl>.GetInstance().ShowToastPopup(TextResource.TextResource.Resources.COM_TV_SID_MULTIVIEW_MIX_CAJAN_FEATURE_NOT_SUPPORTED);
        }

        private static void Send(AppControl appControl, string appid, bool needretry)
        {
            try
            {
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                if (needretry)
                {
                    try
                    {
                        AppControl.SendLaunchRequest(appControl);
                        FSLogger.CheckTime("Retry to Launch App one more : " + appid);
                    }
                    catch (Exception retryException)
                    {
                        FSLogger.Error("Fail to re-Launch App err = " + retryException.Message);
                    }
                }
                else
                {
                    FSLogger.Error("Fail to Launch App err = " + e.Message);
                }
            }

            FSLogger.CheckTime("Send Done");
        }
    }
}
