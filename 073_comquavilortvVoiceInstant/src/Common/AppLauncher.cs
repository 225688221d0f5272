/*
 * Builds a Tizen AppControl launch request for an application ID and sends it, with any key/value
 * pairs from an ExtraDataItem list added to it. A request for org.tizen.sso is sent instead to the
 * package ID that the SSO service returns.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.Sso;

namespace com.quavilor.tv.VoiceInstant.Common
{
    class ExtraDataItem
    {
        public string key;
        public string value;
        public ExtraDataItem(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
    }

    class AppLauncher
    {
        public static void LaunchApp(string appId, List<ExtraDataItem> list = null)
        {
            try
            {
                AppControl launchReq = new AppControl();
                launchReq.Operation = "http://tizen.org/appcontrol/operation/default";


                // This is an exact, case-sensitive match, and a null appId throws here, which the
                // catch below logs.
                if (appId.Equals("org.tizen.sso"))
                {
                    launchReq.ApplicationId = Tizen.TV.Service.Sso.Sso.GetAccountUIApplicationPackageID();
                }
                else
                {
                    launchReq.ApplicationId = appId;
                }

                VoiceInstantLogger.E("launchReq.ApplicationId:" + launchReq.ApplicationId);

                if (list != null && list.Count > 0)
                {
                    foreach (ExtraDataItem item in list)
                    {
                        // If ExtraData is null, the pair is skipped without any error.
                        launchReq.ExtraData?.Add(item.key, item.value);
                        VoiceInstantLogger.E("add bundle(key:" + item.key + ",value:" + item.value + ")");
                    }
                    // This empties the caller's own list, so the list passed in has no items after
                    // the call.
                    list.Clear();
                }
                list = null;

                AppControl.SendLaunchRequest(launchReq);
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so the caller gets no sign that the request
                // was not sent.
                VoiceInstantLogger.E("Error : " + e.Message);
            }
        }
    }
}
