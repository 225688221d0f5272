/*
 * Opens terms and privacy-policy popups, either from an app control launch or from another module
 * in the same process. Launch stores the received app control, reads its event code and opens the
 * matching popup through LaunchPartialTermsPage. When that page exits, TermsAgreeResultFunc either
 * replies to the caller or sets a vconf key, then exits the app. LauncherInner serves in-process
 * callers and forwards the page's exit type to their callback. The stored appControlReceivedEvent
 * is the state these paths share, and Dispose clears it.
 */
using System;
using CSAccount.Common_Util;
using Tizen.Applications;
using Tizen.TV.System;
using com.quavilor.tv.CSAccount.Terms.entity;
using com.quavilor.tv.CSAccount.Terms.Refactoring.Common;
namespace CSAccount.Terms
{
    [LauncherInfo(new [] {ModuleLauncher.Terms})]
    internal class TermsLauncher : ModuleLauncherBase
    {
        // Stays null until Launch runs and again after Dispose; GetEventCode and
        // TermsAgreeResultFunc read the event code and reply target from it.
        private AppControlReceivedEventArgs appControlReceivedEvent;
        public TermsLauncher()
        {
            SSOLogger.Start();
            SSOLogger.End();
        }

        public override ModuleLaunchStatus LauncherInner(ModuleLauncherInput input)
        {
            SSOLogger.Start();
            // Marks the in-process path; Launch sets it back to false.
            Common_Component.isLauncherInner = true;
            string eventCode;
            if(input != null) {
                if(input.Page == ModulePages.TERMS_COMMON) {
                    // With no country code the common popup is not opened, and the caller gets
                    // SKIP instead of COMPLETE.
                    if(string.IsNullOrEmpty(DeviceInfo.CountryCode)) {
                        return ModuleLaunchStatus.SKIP;
                    }
                    PageManager.Instance.Launch(ModulePages.TERMS_POPUP, null, ModulePages.SELF);
                    // The 'as' cast keeps ExtInfo only if it is a NUI View; any other type stores
                    // null.
                    Common_Component.backFocusView = input.ExtInfo as Tizen.NUI.BaseComponents.View;
                }
                else {
                    Common_Component.backFocusView = input.ExtInfo as Tizen.NUI.BaseComponents.View;
                    // Held in a local so the exit callback reports the code this request started
                    // with.
                    eventCode = input.Data;
                    // On exit the caller gets the ExitType name with the event code; the page's
                    // second string is dropped.
                    LaunchPartialTermsPage(input.Data, input.Page, delegate(ExitType o, string v) {
                        input.CB?.Invoke(o.ToString(), eventCode, appControlReceivedEvent);
                    });
                }
            }
            // Both a null input and a launched page return COMPLETE; only a missing country code
            // returns SKIP.
            return ModuleLaunchStatus.COMPLETE;
        }

        public override void Dispose(OnLauncherCB cb)
        {
            SSOLogger.Start();
            // Cleared before the base dispose, so later calls find no stored request.
            appControlReceivedEvent = null;            
            base.Dispose(cb);
            SSOLogger.End();
        }

        // Returns false with an empty code when no extra data was received; otherwise returns the
        // TryGet result, with strEventCode holding the value found.
        private bool GetEventCode(out string strEventCode)
        {
            SSOLogger.Start();

            strEventCode = string.Empty;

            if(appControlReceivedEvent?.ReceivedAppControl?.ExtraData == null) {
                SSOLogger.Err("appControlReceiveEvent is null");
                return false;
            }

            var retResult = appControlReceivedEvent.ReceivedAppControl.ExtraData.TryGet(Common_Data.KEY_TERMS_EVENTCODE, out strEventCode);
            SSOLogger.End();
            return retResult;
        }

        public override void Launch(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start();
            Common_Component.isLauncherInner = false;
            appControlReceivedEvent = e;

            string eventCode = String.Empty;

            // Every step is null-conditional, so a missing event or missing extra data leaves
            // eventCode empty and takes the error branch.
            appControlReceivedEvent?.ReceivedAppControl?.ExtraData?.TryGet(Common_Data.KEY_TERMS_EVENTCODE, out eventCode);
            if (!string.IsNullOrEmpty(eventCode))
            {
                SSOLogger.Info("Event Code is " + eventCode);
                // ExitType.Done becomes checkResult true and every other exit type becomes false;
                // the page's string becomes pressedKey.
                LaunchPartialTermsPage(eventCode, ModulePages.SELF ,delegate(ExitType o,string v) { TermsAgreeResultFunc(o==ExitType.Done, v); });

            }
            else
            {
                SSOLogger.Err("Event Code is Emptry");
            }
            SSOLogger.End();
        }

        public static void LaunchPartialTermsPage(string eventCode, ModulePages page, PageManager.PageExitCB cb)
        {
            SSOLogger.Start();

            // Only the codes below open a page; any other value, including null or empty, opens
            // nothing and cb is never called.
            if (string.Equals(eventCode, "default"))
            {

                SSOLogger.Start();
                // The default code opens the privacy policy view without setting Param2.
                PageManager.Instance.Launch(ModulePages.TERMS_PRIVACY_POLICY_POPUP, new PageParams(){Param1 = Common_Data.DetailViewType.PrivacyPolicy, Param3 =page , ParamCB = cb});
            }
            else if (string.Equals(eventCode, "201") || string.Equals(eventCode, "202") )
            {
                SSOLogger.Start();
                // 201 and 202 share the privacy policy view with Param2 set to true.
                PageManager.Instance.Launch(ModulePages.TERMS_PRIVACY_POLICY_POPUP, new PageParams(){Param1 = Common_Data.DetailViewType.PrivacyPolicy,Param2 = true, Param3 =page,ParamCB = cb});
            }
            else if (string.Equals(eventCode, "203"))
            {
                SSOLogger.Start();
                // 203 uses the same popup but with the audience measurement view.
                PageManager.Instance.Launch(ModulePages.TERMS_PRIVACY_POLICY_POPUP, new PageParams(){Param1 = Common_Data.DetailViewType.AudienceMeasurement,Param2 = true, Param3 =page,ParamCB = cb});
            }   
        }

        // Reads the event code again from the stored request instead of taking it as a parameter.
        public void TermsAgreeResultFunc(bool checkResult, string pressedKey)
	    {
            SSOLogger.Start();
            SSOLogger.End(" / checkResult : " + checkResult + " / pressedKey : " + pressedKey);

            string eventCode = string.Empty;
            appControlReceivedEvent?.ReceivedAppControl?.ExtraData.TryGet(Common_Data.KEY_TERMS_EVENTCODE, out eventCode);
            // The default code sends no reply; it only sets the view status vconf key to 0.
            if(string.Equals("default", eventCode))
            {
                SSOLogger.Info("Change VConf View State");
                Vconf.SetInt("memory/sso/view_status", 0);
            }
            else
            {
                // result
                AppControl appControl = new AppControl();
                // The reply result follows checkResult, and the same flag is also sent as the
                // string True or False, together with the pressed key.
                AppControlReplyResult appResultCode = AppControlReplyResult.Failed;

                if(checkResult == true)
                    appResultCode = AppControlReplyResult.Succeeded;

                appControl.ExtraData.Add(Common_Data.KEY_CHECKRESULT, Convert.ToString(checkResult)); // string
                appControl.ExtraData.Add(Common_Data.KEY_PRESSEDKEY, pressedKey); // string

                appControlReceivedEvent?.ReceivedAppControl?.ReplyToLaunchRequest(appControl, appResultCode);
            }
            SSOLogger.End();
            // The app exits on both branches once the page result is handled.
            SSOUtil.AppExit(false);
	    }
    }
}
