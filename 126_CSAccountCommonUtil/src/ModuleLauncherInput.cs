/*
 * Carries one module launch request: account id, data string, target page, app-control arguments,
 * an extra object and a callback. It also supplies a shared callback that answers the launching
 * app and then exits.
 */
using System;

using Tizen.Applications;
using Tizen.TV.Service.Sso;

namespace CSAccount.Common_Util
{
    public class ModuleLauncherInput
    {
        public string AccountId { get; set; } = string.Empty;

        public string Data { get; set; } = string.Empty;

        public AppControlReceivedEventArgs AppControlArgs { get; set; }

        public ModulePages Page { get; set; }

        public Object ExtInfo { get; set; }


        public override string ToString()
        {
            return string.Format("AccountId : {0}; Date : {1}; Page : {2}; ExtInfo : {3}", AccountId, Data, Page, ExtInfo);
        }

        public OnLauncherCB CB { get; set; }

        /// <summary>
        /// Always replies Succeeded and adds the result and response extras only when they are
        /// non-empty. The reply is skipped when no launch request is attached, but the app still
        /// exits.
        /// </summary>
        public static void CommonLaunchCB(string result, string extObj, AppControlReceivedEventArgs appControl)
        {
            SSOLogger.Start();
            AppControl exit = new AppControl();
            AppControlReplyResult reply = AppControlReplyResult.Succeeded;
            if (!string.IsNullOrEmpty(result))
            {
                exit.ExtraData.Add(Common_Data.RESULT, result);
            }

            if (!string.IsNullOrEmpty(extObj))
            {
                exit.ExtraData.Add(Common_Data.RESPONSE, extObj);
            }

            appControl?.ReceivedAppControl?.ReplyToLaunchRequest(exit, reply);
            SSOUtil.AppExit(true);
        }
    }
}
