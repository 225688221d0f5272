/*
 * Launches apps through Tizen AppControl with optional extra data and a bounded number of
 * attempts, and uses this to start the home art app when it is not running. LaunchApp builds one
 * AppControl and resends it until a send returns without throwing or the attempts run out.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class DeepLinkUtil : Singleton<DeepLinkUtil>
    {
        /// <summary>
        /// appName is used as an operation when AppOperation accepts it, otherwise as an
        /// application id. Returns true on the first send that does not throw. Each exception is
        /// logged and the next attempt follows at once, with no delay. A retryTimes of 0 or less
        /// sends nothing and returns false.
        /// </summary>
        public bool LaunchApp(string appName, Dictionary<string, string> payLoad, AppControlReplyCallback appControlReplyCallback, int retryTimes = 1)
        {
            AppControl appControl = new AppControl();
            if (AppOperation.IsValidOperation(appName))
            {
                appControl.Operation = appName;
            }
            else
            {
                appControl.ApplicationId = appName;
            }

            if (payLoad != null)
            {
                foreach (KeyValuePair<string, string> pair in payLoad)
                {
                    // The null-conditional skips every pair when ExtraData is null.
                    appControl.ExtraData?.Add(pair.Key, pair.Value);
                }
            }
            int n;
            // Example: retryTimes 2 gives at most two sends, with n going 2 then 1.
            for (n = retryTimes; n > 0; n--)
            {
                try
                {
                    AppControl.SendLaunchRequest(appControl, appControlReplyCallback);
                    ArtLog.E(appName + " launched!");
                    return true;
                }
                catch (Tizen.Applications.Exceptions.LaunchRejectedException e)
                {
                    ArtLog.E("Launch rejected by AppControl! " + e.Message);
                    continue;
                }
                catch (Tizen.Applications.Exceptions.PermissionDeniedException e)
                {
                    ArtLog.E("AppControl permission denied: " + e.Message);
                    continue;
                }
                catch (Tizen.Applications.Exceptions.AppNotFoundException e)
                {
                    ArtLog.E("AppNotFound:: " + e.Message);
                    continue;
                }
                catch (System.TimeoutException e)
                {
                    ArtLog.E("TimeoutException:: " + e.Message);
                    continue;
                }
                catch (System.Exception e)
                {
                    ArtLog.Exception(e);
                    continue;
                }
            }
            return false;
        }

        public void WakeUpHomeArt()
        {
            if(ApplicationManager.IsRunning("com.quavilor.tv.home.art"))
            {
                ArtLog.E("com.quavilor.tv.home.art was alive, do not need to wakeup it!");
                return;
            }

            // Two attempts are allowed; the result is ignored, so "Done" is logged whether or not
            // the launch succeeded.
            LaunchApp(
                "com.quavilor.tv.home.art",
                null,
                null,
                2);

            ArtLog.E("[arthome] WakeUpHomeArt Done");
        }
    }
}
