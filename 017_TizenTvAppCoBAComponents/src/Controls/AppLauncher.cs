/*
 * Sends launch requests for applications through a singleton AppControl sender. A request uses the
 * default operation and the given app id, carries extra data only for Normal launches, and can be
 * resent once on failure.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Controls
{
    internal class AppLauncher : Singleton<AppLauncher>
    {
        public enum LaunchType
        {
            Normal = 0,
            DefaultApp = 1,
        }

        private AppLauncher()
        {
            m_Init();
        }

        private void m_Init()
        {
        }

        /// <summary>
        /// Never throws. A failed send is logged, and with needretry the same request is sent once
        /// more right away, with no delay. "Send Done" is logged whatever the outcome.
        /// </summary>
        public void LaunchApp(string appid, LaunchType type = LaunchType.Normal, Dictionary<string, string> extradata = null, bool needretry = false)
        {
            FSLogger.CheckTime("Send Launch Requeset.... " + appid);

            AppControl appControl = new AppControl();
            appControl.Operation = AppControlOperations.Default;
            appControl.ApplicationId = appid;

            switch (type)
            {
                // Default-app launches carry no extra data, even when extradata is supplied.
                case LaunchType.DefaultApp:
                    break;
                case LaunchType.Normal:
                    if (extradata != null)
                    {
                        foreach (KeyValuePair<string, string> data in extradata)
                        {
                            FSLogger.Info("AddExtradata " + data.Key + " | " + data.Value);
                            // The null-conditional skips the add silently if ExtraData is null.
                            appControl.ExtraData?.Add(data.Key, data.Value);
                        }
                    }
                    break;
                default:
                    FSLogger.Error("invalid type error");
                    break;
            }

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
                    FSLogger.CheckTime("Fail to Launch App err = " + e.Message);
                    FSLogger.Error("Fail to Launch App err = " + e.Message);
                }
            }

            FSLogger.CheckTime("Send Done");
        }
    }
}
