/*
 * Launches other applications through Tizen AppControl from a shared singleton. LaunchApp does the
 * work: it sends a request to an operation or an application id, attaches a string payload and
 * retries on failure, then reports whether a launch request went through. InfoAdd wraps a JSON
 * object into a deeplink payload for LaunchApp, and LaunchFTEApp sends its own request to one
 * fixed application.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Newtonsoft.Json.Linq;
using Tizen.Applications.Exceptions;
using Tizen.TV.System;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.LifestyleHome.Util
{
    public class DeepLinkUtil : Singleton<DeepLinkUtil>
    {
        private const string LIFESTYLEFTEAPPID = "com.quavilor.tv.ambientfte";

        public bool LaunchApp(string appName, Dictionary<string, string> payLoad,
                              AppControlReplyCallback appControlReplyCallback = null, DeepLinkTypes deeplinkType = DeepLinkTypes.NORMAL_DEEPLINK)
        {
            AppControl appControl = new AppControl();
            // A name that AppControl accepts as an operation is sent as the operation, and any
            // other string is treated as an application id.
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
                    appControl.ExtraData?.Add(pair.Key, pair.Value);
                }
            }

            // NORMAL_DEEPLINK gets one attempt and every other type gets three, tried back to back
            // with no delay; the first request that doesn't throw returns true.
            int retry = deeplinkType == DeepLinkTypes.NORMAL_DEEPLINK ? 1 : 3;
            for (; retry > 0; retry--)
            {
                try
                {
                    AppControl.SendLaunchRequest(appControl, appControlReplyCallback);
                    FSLogger.ErrorC("%s1 launched!", appName);
                    return true;
                }
                catch (LaunchRejectedException ex)
                {
                    FSLogger.ErrorC("Launch rejected will be launched by AppControl!: %s1", ex.Message);
                }
                catch (PermissionDeniedException ex)
                {
                    FSLogger.ErrorC("AppControl permission denied: %s1", ex.Message);
                }
                catch (AppNotFoundException ex)
                {
                    FSLogger.ErrorC("AppNotFound: %s1", ex.Message);
                }
                catch (TimeoutException ex)
                {
                    FSLogger.ErrorC("TimeoutException: %s1", ex.Message);
                }
                catch (Exception ex)
                {
                    // Every failure is logged and the loop moves on, so no exception reaches the
                    // caller; false means that all attempts threw.
                    FSLogger.Exception(ex);
                }
            }

            return false;
        }

        /// <summary>
        /// JObject.Add throws if Info already has an "extra" or "group_tag" property. The result of
        /// LaunchApp is discarded, so callers cannot see whether the launch worked.
        /// </summary>
        public void InfoAdd(JObject Info, string extra, string groupTag, string LIFESTYLEARTAPPID)
        {
            if (!string.IsNullOrEmpty(extra))
            {
                Info.Add("extra", extra);
            }

            if (!string.IsNullOrEmpty(groupTag))
            {
                Info.Add("group_tag", groupTag);
            }

            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("deeplink", Info.ToString());
            payload.Add("mode", "deeplink");
            payload.Add("__K_EX_FORCE_BOOST", "enable");
            this.LaunchApp(LIFESTYLEARTAPPID, payload, null, DeepLinkTypes.NORMAL_DEEPLINK);
        }

        public void LaunchFTEApp(string launchType)
        {
            FSLogger.ErrorC("LaunchFTEApp LaunchType : %s1", launchType);
            AppControl appControl = new AppControl
            {
                ApplicationId = LIFESTYLEFTEAPPID,
                Operation = "http://tizen.org/appcontrol/operation/default"
            };
            try
            {
                // An empty first-screen value throws before anything is sent. The catch below only
                // logs it, so no launch happens and the caller isn't told.
                if (string.IsNullOrEmpty(TVCommonUtil.FirstScreenType))
                {
                    throw new Exception("FirstScreenType should not be null");
                }
                appControl.ExtraData.Add("LaunchType", launchType);
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", TVCommonUtil.FirstScreenType);
                AppControl.SendLaunchRequest(appControl);
            }
            catch(Exception ex)
            {
                FSLogger.ErrorC(ex.Message);
            }
        }
    }
}
