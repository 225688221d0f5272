/*
 * Hosts the voice-instant application as a transparent-window FLUX app: Main constructs a Program,
 * runs its loop and disposes it afterwards. OnCreate picks the language module by
 * FMSInfoControl.IsChinaAIMode, initializes the shared controllers, then calls the base and clears
 * the window background. Each launch request reaches OnAppControlReceived, which stores the caller
 * ID in CommonFunc and then routes by extra data in a fixed order: an alert-syspopup button reply,
 * then show_popup, then show_onboarding. OnPause ends the app unless ProgramControl reports the
 * onboarding view as shown. OnTerminate releases the controllers and the same language module that
 * OnCreate chose.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using System.Diagnostics;
using com.quavilor.tv.VoiceInstant.Common;
using com.quavilor.tv.VoiceInstant.Control;
using Tizen.TV.Service.Sso;
using com.quavilor.tv.VoiceInstant.Onboarding;
using com.quavilor.tv.VoiceInstant.PopUp;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Application.Utility;
using Tizen.TV.Network.TVConnection;
using System.Runtime;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.TV.System;
using Tizen.Uix.VoiceControl;
using Tizen;

namespace com.quavilor.tv.VoiceInstant
{
    public class Program : FluxApplication
    {
        /// <summary>
        /// Transparent window mode pairs with the transparent background that OnCreate sets after
        /// base.OnCreate.
        /// </summary>
        public Program() : base(WindowMode.Transparent)
        {
        }

        /// <summary>
        /// A window focus change event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event arguments.</param>
        /// <since_tizen> 3 </since_tizen>
        private void OnFocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            VoiceInstantLogger.E("Focus Gained:" + e.FocusGained);
        }

        protected override void OnCreate()
        {
            VoiceInstantLogger.E("OnCreate()");

            // OnTerminate repeats this IsChinaAIMode check to pick which module to deinitialize,
            // so both checks must give the same answer for the module set up here to be the one
            // released.
            if (!FMSInfoControl.IsChinaAIMode())
            {
                VoiceLanguage.Initialize();
            }
            else
            {
                VoiceLanguageCN.Initialize();
            }
            // These initializations all run before base.OnCreate, so the controllers already exist
            // when the framework's own creation step runs.
            ProgramControl.Initialize(this);
            ComponentEntry.Initialize();
            MessagePortControl.Instance.Init();
            AccessibilityControl.Init();
            NetworkControl.AddNetworkStateEventHandler(null);
            FSLazyThread.Initialize();

            base.OnCreate();

            Window.Instance.BackgroundColor = Color.Transparent;

            VoiceInstantLogger.E("voice-instant App version : " + CommonFunc.GetAPPVersion("com.quavilor.tv.voice-instant-app"));

        }

        private static void OnInstanceFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            VoiceInstantLogger.E("Current: [{" + e.CurrentView?.ID + "}][{" + e.CurrentView?.Name + "}][{" + e.CurrentView?.GetType() + "}][{" + e.NextView?.ID + "}][{" + e.NextView?.Name + "}][{" + e.NextView?.GetType() + "}]");
            StackTrace trace = new StackTrace(true);
            for (int i = 0; i < trace.FrameCount; i++)
            {
                StackFrame frame = trace.GetFrame(i);
                VoiceInstantLogger.E(frame.GetMethod() + ":" + frame.GetFileName() + ":" + frame.GetFileLineNumber());
            }
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            VoiceInstantLogger.E("OnAppControlReceived!!");
            base.OnAppControlReceived(e);
            // If ReceivedAppControl is null, the null-conditional yields null, and that null is
            // still stored in CommonFunc.CallerApplicationId below, replacing the previous caller.
            string strCallerApplicationId = e.ReceivedAppControl?.CallerApplicationId;
            VoiceInstantLogger.E("Caller aplication id : " + strCallerApplicationId);
            if (!string.IsNullOrEmpty(strCallerApplicationId))
            {
                // Only these two callers update OnboardingCallerApplicationId, so a later launch
                // from any other caller keeps the earlier value there, while CallerApplicationId
                // is overwritten on every call.
                if (strCallerApplicationId.Equals("org.tizen.wizard") || strCallerApplicationId.Equals("org.tizen.voice-onboarding"))
                {
                    CommonFunc.OnboardingCallerApplicationId = strCallerApplicationId;
                }
            }
            CommonFunc.CallerApplicationId = strCallerApplicationId;

            // When the alert popup replies, a button value of "0" launches the wizard in
            // SMARTHUB_SETUP mode and asks ProgramControl to exit; any other value, or none, falls
            // through. No return follows ExitProgram, so the show_popup and show_onboarding checks
            // below still run in this call.
            if (!string.IsNullOrEmpty(strCallerApplicationId) && strCallerApplicationId.Equals("org.tizen.alert-syspopup"))
            {
                // Starts empty so that a short-circuited lookup, with no app control or no extra
                // data, leaves a value that never matches "0".
                String button = "";
                e.ReceivedAppControl?.ExtraData?.TryGet("button", out button);
                VoiceInstantLogger.E("button is " + button);
                if ("0" == button)
                {
                    VoiceInstantLogger.E("start the wizard app in SMARTHUB_SETUP mode.");
                    List<ExtraDataItem> extraDataLaunchItemList = new List<ExtraDataItem>();
                    extraDataLaunchItemList.Add(new ExtraDataItem("type", "SMARTHUB_SETUP"));
                    AppLauncher.LaunchApp("org.tizen.wizard", extraDataLaunchItemList);
                    ProgramControl.ExitProgram();
                }
            }

            // show_popup is checked before show_onboarding and returns after showing the popup, so
            // a request carrying both keys only shows the popup.
            String strShow_popup = String.Empty;
            e.ReceivedAppControl?.ExtraData?.TryGet("show_popup", out strShow_popup);
            if (!String.IsNullOrEmpty(strShow_popup))
            {
                VoiceInstantLogger.E("App Launch popupId is " + strShow_popup);

                // A launch from the voice app carries the account fields in its own extras; any
                // other caller has the SSO details requested from the voice app over the message
                // port before the popup opens.
                if ("org.tizen.voice-app" == strCallerApplicationId)
                {
                    string strUserName = "";
                    e.ReceivedAppControl?.ExtraData?.TryGet("UserName", out strUserName);
                    SSOControl.SetAccountName(strUserName);

                    string strUserID = "";
                    e.ReceivedAppControl?.ExtraData?.TryGet("UserID", out strUserID);
                    SSOControl.SetAccountID(strUserID);

                    string strUserLogin = "";
                    e.ReceivedAppControl?.ExtraData?.TryGet("UserLogin", out strUserLogin);
                    // Login state is true only for the exact string "true"; "True", "1" or a
                    // missing key all give false.
                    SSOControl.SetLoginState(("true" == strUserLogin));
                }
                else
                {
                    MessagePortControl.Instance.SendMsgToVoiceApp("GetSSOInformation", "");
                }
                PopUpController.Instance.ShowPopup(strShow_popup, true);

                return;
            }

            String strOnboarding = "";
            e.ReceivedAppControl?.ExtraData?.TryGet("show_onboarding", out strOnboarding);
            if (!string.IsNullOrEmpty(strOnboarding))
            {
                VoiceInstantLogger.E("App Launch onboardingType is " + strOnboarding);

                // For these two onboarding types the terms state decides the path. If not all
                // terms are agreed and IsVersionGreaterThan ranks the installed alert-syspopup
                // above 0.2.1, the nudge popup is launched naming this app and the app exits.
                // Otherwise, including when terms are agreed, CommonFunc's availability check runs
                // with an empty argument.
                if (strOnboarding.Equals("VoiceAssistantSetupBixbyOnboarding") || strOnboarding.Equals("VoiceAssistantSetupVANone"))
                {
                    if (!CommonFunc.IsAllSmartHubTermsAgreed())
                    {
                        VoiceInstantLogger.E("TnC not agreed");
                        string strAlertSysPopupVersion = CommonFunc.GetAPPVersion("org.tizen.alert-syspopup");
                        VoiceInstantLogger.E("strAlertSysPopupVersion is " + strAlertSysPopupVersion);
                        if (CommonFunc.IsVersionGreaterThan(strAlertSysPopupVersion, "0.2.1"))
                        {
                            VoiceInstantLogger.E("Launch AlertSysPopup");
                            List<ExtraDataItem> extraDataLaunchItemList = new List<ExtraDataItem>();
                            extraDataLaunchItemList.Add(new ExtraDataItem("type", "nudge"));
                            extraDataLaunchItemList.Add(new ExtraDataItem("app_name", "com.quavilor.tv.voice-instant-app"));
                            AppLauncher.LaunchApp("org.tizen.alert-syspopup", extraDataLaunchItemList);
                            ProgramControl.ExitProgram();
                            return;
                        }
                        else
                        {
                            CommonFunc.CheckBixbyOnboardingAvailable("");
                            return;
                        }
                    }
                    else
                    {
                        CommonFunc.CheckBixbyOnboardingAvailable("");
                        return;
                    }
                }
                else
                {
                    // Any other onboarding type string goes to PageController as the first page to
                    // open, moving in the forward direction.
                    PageController.Instance.Initialize(strOnboarding, EPAGE_MOVE_DIRECTION.PAGE_MOVE_NEXT);
                }

                return;
            }
        }

        protected override void OnPause()
        {
            VoiceInstantLogger.E("OnPause");
            base.OnPause();
            // Pausing normally ends the app through Exit; the app stays paused only while
            // ProgramControl reports the onboarding view as shown.
            if(!ProgramControl.IsShowUGOnboardingView()) //When showing UG Onboarding View, app on pause state should be keep(VOICE-10712)
            {
                Exit();
            }
        }

        protected override void OnResume()
        {
            VoiceInstantLogger.E("OnResume");
            base.OnResume();
        }

        protected override void OnTerminate()
        {
            VoiceInstantLogger.E("OnTerminate");
            // Teardown finishes the lazy thread first, then destroys pages and popups, releases
            // the message port and deinitializes the language module chosen by the same check as
            // in OnCreate; base.OnTerminate comes last.
            FSLazyThread.Finish();
            PageController.Instance.Destroy();
            PopUpController.Instance.DestroyAllPopup();
            MessagePortControl.Instance.Release();
            if (!FMSInfoControl.IsChinaAIMode())
            {
                VoiceLanguage.Deinitialize();
            }
            else
            {
                VoiceLanguageCN.Deinitialize();
            }
            base.OnTerminate();
            VoiceInstantLogger.E("End");
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
        }

        static void Main(string[] args)
        {
            // Run returns when the application's main loop ends, and only then is the instance
            // disposed.
            Program program = new Program();
            program.Run(args);
            program.Dispose();
        }

        public static Program myProgram = new Program();
    }
}
