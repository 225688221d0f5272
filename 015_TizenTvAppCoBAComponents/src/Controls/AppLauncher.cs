/*
 * Sends launch requests through AppControl with the default operation, as one shared instance.
 * LaunchApp resolves the given ID through FSWebApp so that AndroidAppv2 apps are launched under
 * their web app ID. It adds extra data only for Normal launches, then sends the request,
 * optionally retrying once before rethrowing the failure.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Components.Controls
{
    internal class AppLauncher : Singleton<AppLauncher>
    {
        public enum LaunchType
        {
            Normal,
            DefaultApp
        }

        private AppLauncher()
        {
            m_Init();
        }

        private void m_Init()
        {
        }

        public void LaunchApp(string appid, LaunchType type = LaunchType.Normal, Dictionary<string, string> extradata = null, bool needretry = false)
        {
            FSLogger.CheckTime($"Send Launch Requeset.... {appid}");

            var appcontrol = new AppControl();
            appcontrol.Operation = "http://tizen.org/appcontrol/operation/default";
            appcontrol.ApplicationId = appid;

            // The lookup accepts a store ID or an app ID; when it finds nothing, appid is sent
            // unchanged.
            var app = FSWebApp.GetAppInfoByStoreIdOrAppId(appid);
            if (app != null && app.AppType == DownloadableApp.AppsType.AndroidAppv2)
            {
                FSLogger.Error($"{appid} is Android app. Use WebAppID:{app.AppId}");
                appcontrol.ApplicationId = app.AppId;
            }

            switch (type)
            {
                // DefaultApp launches ignore extradata entirely.
                case LaunchType.DefaultApp:
                    break;
                case LaunchType.Normal:
                    if (extradata != null)
                    {
                        foreach (var item in extradata)
                        {
                            FSLogger.Info($"AddExtradata {item.Key} | {item.Value}");
                            // When ExtraData is null the items are skipped without any error.
                            appcontrol.ExtraData?.Add(item.Key, item.Value);
                        }
                    }
                    break;
                default:
                    FSLogger.Error($"invalid type error");

                    break;
            }

            try
            {
                AppControl.SendLaunchRequest(appcontrol);
            }
            catch (Exception e)
            {
                // With needretry the same request is sent once more and the first exception is
                // dropped, so only a second failure is logged and rethrown. Without needretry, the
                // first failure is logged and rethrown.
                if (needretry)
                {
                    try
                    {
                        AppControl.SendLaunchRequest(appcontrol);
                    }
                    catch (Exception re)
                    {
                        FSLogger.Error($"Fail to re-Launch App err = {re.Message}");
                        throw re;
                    }
                }
                else
                {
                    FSLogger.Error($"Fail to Launch App err = {e.Message}");
                    throw e;
                }
            }
            // Reached only when a send succeeded.
            FSLogger.CheckTime($"Send Done");
        }
    }
}
