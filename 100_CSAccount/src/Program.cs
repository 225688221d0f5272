/*
 * Runs the account application's lifecycle on the TV UI framework. Pre-create starts background
 * loading of account data, touch support, launcher mappings and CMSAPIWrapper. Create sets up a
 * transparent window and subscribes to rotation, focus, the exit key, a vconf relaunch key, login
 * state, application launches and a local message port. App controls are routed only once per
 * process, and later ones are ignored unless they carry the debug flag. Message-port messages
 * carry a launch type that leads to a reply, an exit, a forwarded mobile OOBE action, or raising
 * the window and routing. Most reactions are broadcast through EventMediator, and OnTerminate
 * removes the subscriptions before always cleaning components and calling base.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.NUI;
using static Tizen.NUI.Window;
using Tizen.TV.FLUX;
using Tizen.TV.System;
using Tizen.TV.Service.Sso;

using CSAccount.CSApp_Control;
using CSAccount.Common_Util;
using static CSAccount.Common_Util.AccountInfo;
using CSAccount.Common_Util.Widget;

using static CSAccount.Common_Util.SSOEvent;
using static CSAccount.Common_Util.SSOUtil;
using static CSAccount.Common_Util.Common_Data;
using static CSAccount.Common_Util.NavigateInfo;
using static CSAccount.Common_Util.Modules;
using static Tizen.TV.Service.Sso.Sso;

namespace CSAccount
{
    class Program : FluxApplication
    {
        /// <summary>
        /// Filled by a background task started in OnPreCreate, then handed to
        /// HandleDataInAppControl on the first routed app control.
        /// </summary>
        List<Account> accounts;
        /// <summary>
        /// Static, reset in OnCreate and set after the first app control is routed, so later app
        /// controls take the early-return path.
        /// </summary>
        private static Boolean FlagAlreadyRoutedOnService = false;
        /// <summary>
        /// Caller of the most recent routed app control, used by AttachWizardWindowAndRaise to
        /// attach this window to it.
        /// </summary>
        private String calledAppId = String.Empty;
        /// <summary>
        /// Starts as Landscape, so a first resize that reports landscape raises no rotation event.
        /// </summary>
        private WindowOrientation currentOrientation = WindowOrientation.Landscape;

        /// <summary>
        /// Static so OnTerminate can detach, dispose and null it.
        /// </summary>
        private static MessagePort messagePortIn;

        /// <summary>
        /// Requests a transparent window mode, matching the transparency set again in OnCreate.
        /// </summary>
        public Program() : base(NUIApplication.WindowMode.Transparent) {}

        protected override void OnPreCreate() 
        {
            SSOLogger.Start();
            try
            {
                // The catch only sees exceptions thrown while scheduling the task, not ones inside
                // the lambda; in that case the launcher mapping runs on the calling thread
                // instead.
                _ = Task.Run(() => {
                    Common_Util.Widget.TouchSupport.Init();
                    CSApp_Control.CSAppControlManager.MappingLauncherInCollection(); 
                });
            }
            catch (Exception e)
            {
                SSOLogger.Err($"New Thread failed {e}");
                CSApp_Control.CSAppControlManager.MappingLauncherInCollection();
            }
            _ = Task.Run(() => 
            {
                accounts = GetAllAccountInfos();
            });
            _ = Task.Run(() => 
            {
                CMSAPIWrapper.Init();
            });

            SSOLogger.Err("Start IME prelaunch");
            // IME prelaunch is triggered before base pre-create, while the other work runs in the
            // background.
            Common_Util.SSOUtil.TriggerImePrelaunched();
            base.OnPreCreate();
            // Paired with ComponentEntry.CleanUp in the finally block of OnTerminate.
            Tizen.TV.FLUX.Component.ComponentEntry.Initialize();
            Common_Util.NetworkSetting.Instance.Init();
        }

        protected override void OnCreate()
        {
            SSOLogger.Start();
            base.OnCreate();
            FlagAlreadyRoutedOnService = false;

            // CSAccountMagicKey is initialized before the window, event and message-port
            // subscriptions below.
            CSAccountMagicKey.Instance.Init();

            Window.Instance.SetTransparency(true);
            Window.Instance.BackgroundColor = Color.Transparent;

            Window.Instance.Resized += WindowRotated;
            // Grabbing XF86Exit at top position lets this window receive the exit key ahead of
            // other windows.
            TVWindow.GrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.TopPosition);
            Window.Instance.FocusChanged += Instance_FocusChanged;

            // Watched until OnTerminate; OnSSORelaunchCallback exits the app when the key equals
            // SSO_APP_RELAUNCH.
            _ = Vconf.NotifyKeyChanged("memory/sso/relaunch_status", OnSSORelaunchCallback, IntPtr.Zero);

            try
            {
                // The false argument opens a non-trusted local port. If creation or Listen throws,
                // the failure is only logged and no messages are received for the rest of the run.
                messagePortIn = new MessagePort(Common_Data.MESSAGEPORTIN, false);
                messagePortIn.MessageReceived += MessageReceived_Callback;
                messagePortIn.Listen();
            }
            catch (Exception e)
            {
                SSOLogger.Err($"message port listen failed {e.Message}");
            }

            SSOUtil.InitMenuLanguage();

            _ = Sso.SubscribeLoginState(LoginStateCallback, IntPtr.Zero);

            SSOLogger.Info("Need time, start while for TtsWrapper Init");
            // The log line warns that this init takes time; it runs on the create path, not in a
            // background task.
            TtsWrapper.GetInstance().Init();

            Common_Util.Widget.TouchSupport.AddWidgetMouseSupport();
            // Only launches whose application id equals CMSWEBAPP are forwarded as an event.
            ApplicationManager.ApplicationLaunched += CMSWebAppLaunched;

            SSOLogger.End();
        }

        private void CMSWebAppLaunched(object sender, ApplicationLaunchedEventArgs args)
        {
            // A missing context gives a null id, logged as empty and never matching CMSWEBAPP.
            string appid = args?.ApplicationRunningContext?.ApplicationId;
            SSOLogger.Start(appid ?? "");
            if (appid == CMSWEBAPP)
            {
                EventMediator.Trigger(EVENT_APPMANAGER_NEWAPP_LAUNCH, appid);
            }
        }

        /// <summary>
        /// One-shot handler: it removes itself after raising, so each registration in
        /// MessageReceived_Callback raises the window at most once.
        /// </summary>
        private void RaiseWindowAfterPowerOn(object obj)
        {
            SSOLogger.Start("Raise Window and show after power on");
            AttachWizardWindowAndRaise();
            EventMediator.Remove(EVENT_POWER_ON, RaiseWindowAfterPowerOn);
        }

        private void AttachWizardWindowAndRaise()
        {
            // Raise and Show run on every TV; attaching to the caller is added only when Is24TV is
            // true.
            Window.Instance.Raise();
            Window.Instance.Show();

            if (Is24TV())
            {
                string applicationName = Tizen.Applications.Application.Current?.ApplicationInfo?.ApplicationId;
                SSOLogger.Info($"{this.calledAppId} : {applicationName}");

                // Both ids must be present; for example, a message-port launch before any app
                // control leaves calledAppId empty and skips the attach.
                if (!string.IsNullOrEmpty(applicationName) && !string.IsNullOrEmpty(this.calledAppId))
                {
                    // AttachWindow is reached through reflection with the caller id and this
                    // application's id; the result is discarded.
                    _= ReflectMethodInvoke("Tizen.Applications.Common", "Tizen.Applications.ApplicationManager", "AttachWindow", 
                        null, new object[] {calledAppId, applicationName});
                }
            }
        }

        /// <summary>
        /// Stays registered until a mobile easy-setup payload arrives during PNP setup. It then
        /// clears the page stack to the root template, hides the window and removes itself.
        /// </summary>
        private void HideWindowWhenEasySetup(object obj)
        {
            SSOLogger.Info($"{obj}");
            if (obj is string data && IsEasysetupMobile(data) && IsPNPSetup())
            {
                PageManager.Instance.ClearStack(PageStackCleanWithRootTemplate);
                Window.Instance.Hide();
                EventMediator.Remove(EVENT_MOBILE_OOBE_EASYSETUP, HideWindowWhenEasySetup);
            }
        }

        private void MessageReceived_Callback(object sender, MessageReceivedEventArgs e)
        {
            SSOLogger.Start("Message Received");

            if (e != null)
            {
                SSOLogger.Start($"App ID: {e?.Remote?.AppId}");
                SSOLogger.Start($"PortName: {e?.Remote?.PortName}");
                SSOLogger.Start($"Trusted: {e?.Remote?.Trusted}");

                // The sender id is recorded even when the message has no payload.
                SSOUtil.MessagePortSendAppId = e.Remote?.AppId;
                if (e.Message != null)
                {
                    // A missing launch type falls back to the default module launcher's name, and
                    // ModulesLaunchReMap then normalizes it.
                    string launchType = SSOUtil.GetBundleData(e.Message, Launch_Type, DefaultModuleLauncherEnum().ToString());
                    launchType = ModulesLaunchReMap(launchType);

                    // With neither key present, the OOBE progress is set to step 3 of 4.
                    string totalStepCount = SSOUtil.GetBundleData(e.Message, TOTAL_STEP_COUNT, "4");
                    string currentStepNum = SSOUtil.GetBundleData(e.Message, CURRENT_STEP_NUM, "3");
                    SSOUtil.SetStepsInOOBE(totalStepCount, currentStepNum);
                    SSOLogger.Info($"launcType: {launchType}, total: {totalStepCount}, current: {currentStepNum}");

                    // A success notice only produces a reply to native code when the app was
                    // launched by SSO UG, and it never raises the window or routes.
                    if (launchType == LAUNCHSUCCESS)
                    {
                        if (SSOUtil.IsLaunchBySSOUG)
                        {
                            Dictionary<string, string> Msg = new Dictionary<string, string>
                            {
                                { Common_Data.REPLYMSG, Common_Data.LAUNCHSUCCESS }
                            };
                            SSOUtil.SendMessageToNative(Msg);
                        }
                        return;
                    }
                    //[Mobile OOBE] Messge from OOBE to CSAccount
                    else if (launchType == CSACCOUNTOOBE_RUN_CSACCOUNT_EXIT)
                    {
                        // Only a process whose id is CSACCOUNTAPPNAME exits here. Any other
                        // process falls through to the generic raise-and-route branch below,
                        // because the launch type is not empty.
                        if (Tizen.Applications.Application.Current?.ApplicationInfo?.ApplicationId == CSACCOUNTAPPNAME)
                        {
                            SSOLogger.Info("CSAccountOOBE start, then terminate CSACCOUNT");
                            SSOUtil.AppExit(true);
                            return;
                        }
                    }
                    else if(launchType == MOBILEOOBE_ACTION_GET_UIDATA ||
                            launchType == MOBILEOOBE_ACTION_IS_SUPPORT ||
                            launchType == MOBILEOOBE_ACTION_REQUEST_AGREE ||
                            launchType == MOBILEOOBE_ACTION_SET_SKIP)
                    {
                        // The launcher is requested before the event is triggered and its return
                        // value is discarded; these mobile OOBE actions never raise the window.
                        _ = GetLauncher(ModuleLauncher.TVRegistration);
                        EventMediator.Trigger(EVENT_KEY_TVREGISTRATION_MOBILE_OOBE, launchType);
                        return;
                    }

                    if (!string.IsNullOrEmpty(launchType))
                    {
                        SSOLogger.Info("Raise current Window");

                        // The power-on and easy-setup handlers are registered here and each
                        // removes itself once it acts.
                        EventMediator.On(EVENT_POWER_ON, RaiseWindowAfterPowerOn);
                        EventMediator.On(EVENT_MOBILE_OOBE_EASYSETUP, HideWindowWhenEasySetup);
                        CsappControlManagerSub.UpdateCpuBoosting();
                        AttachWizardWindowAndRaise();
                        // Routing follows the raise, so the routed page opens in a window that is
                        // already shown.
                        CSAppControlManager.RouteWithLaunchType(launchType);

                        // Sends the exit launch type to CSACCOUNTAPPNAME's port; the receiver
                        // handles it in the branch above and exits if it is that application.
                        SendMessageByMessagePort(Common_Data.CSACCOUNTAPPNAME, MESSAGEPORTIN,
                            new Dictionary<string, string>() 
                                {{ Launch_Type, CSACCOUNTOOBE_RUN_CSACCOUNT_EXIT }});
                    }
                }
            }
        }

        private void WindowRotated(object sender, ResizedEventArgs e)
        {
            WindowOrientation orientation = Window.Instance.GetCurrentOrientation();
            // An orientation of -1 is treated as no rotation and produces no event.
            if (orientation == (WindowOrientation)(-1))
            {
                SSOLogger.Info("Window is not rotated");
                return;
            }

            SSOLogger.Info($"WindowRotated {this.currentOrientation} -> {orientation}");
            // The event fires only on an actual change, and the field is updated first so handlers
            // see the new value.
            if (orientation != this.currentOrientation)
            {
                this.currentOrientation = orientation;
                EventMediator.Trigger(EVENT_WIN_ROTATE_CHANGE, this.currentOrientation);
            }
        }

        private void Instance_FocusChanged(object sender, FocusChangedEventArgs e)
        {
            SSOLogger.Start();
            SSOLogger.Err($"[FocusGained] {e.FocusGained.ToString()}");
            // The boolean focus flag is mapped to FocusStatus.FocusIn or FocusOut for subscribers.
            EventMediator.Trigger(EVENT_WINDOW_INSTANCE_FOCUS_CHANGE, e.FocusGained ? FocusStatus.FocusIn : FocusStatus.FocusOut);
            SSOLogger.End();
        }
        public static void LoginStateCallback(IntPtr userData, int result, Sso.LoginState state, string account, string userIcon)
        {
            SSOLogger.Start($"result : {result} state : {state} Account : {account}");
            // The state and account are packed into one tuple because EventMediator passes a
            // single payload object.
            EventMediator.Trigger(EVENT_ACCOUNT_LOGIN_STATUS_CHANGE, new Tuple<Sso.LoginState, string>(state, account));
        }
        public static void OnSSORelaunchCallback(IntPtr node, IntPtr userData)
        {
            SSOLogger.Start();
            // The native key node is copied into a managed struct so its name and integer value
            // can be read.
            Tizen.TV.System.VconfKeyNode tempNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            var name = Vconf.KeynodeGetName(ref tempNode);
            var value = Vconf.KeynodeGetInt(ref tempNode);
            
            SSOLogger.Info("Key Name: " + name);
            SSOLogger.Info("Key Value: " + value);
            
            // Any other value of the key is only logged.
            if (value == Common_Data.SSO_APP_RELAUNCH)
            {
                SSOUtil.AppExit(false);
                SSOLogger.Info("Calll!!!!!!!!!! Current Exit()");            
           }
            SSOLogger.End();
        }

        /// <summary>
        /// Any locale change ends the app, and base handling is not called.
        /// </summary>
        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            SSOLogger.Start(e?.Locale ?? "");
            //Exit application on locale change
            SSOUtil.AppExit(true);
        }

        protected override void OnResume()
        {
            base.OnResume();

            SSOLogger.Start();
            // Menu items stay disabled while resumed; OnPause and OnTerminate enable them again.
            DeviceInfo.DisableMenuItems();
            // Restores focus acceptance if it was switched off, before the page manager resumes
            // its view.
            if (!Window.Instance.IsFocusAcceptable())
            {
                Window.Instance.SetAcceptFocus(true);
            }
            PageManager.Instance.OnResumeView();
            SSOLogger.End();
        }

        protected override void OnPause()
        {
            SSOLogger.Start();

            // During welcome mode (status 1) with an SSO UG launch, pause returns early: menu
            // items stay disabled and base pause is skipped.
            if (DeviceInfo.WelcomeModeStatus == 1 && IsLaunchBySSOUG)
            {
                SSOLogger.Info("paused by welcome-mode. do not exit app");
                return;
            }

            DeviceInfo.EnableMenuItems();
            base.OnPause();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            SSOLogger.Start();
            if (e != null)
            {
                // The run mode is read first so IsLaunchBySSOUG is current for the checks that
                // follow.
                SSOUtil.GetLaunchRunMode(e);
                SSOLogger.Info($"Program IsLaunchBySSOUG is {IsLaunchBySSOUG}");

                if (e.ReceivedAppControl == null)
                {
                    SSOLogger.Err("Received AppControl is NULL");
                    return;
                }

                calledAppId = e.ReceivedAppControl?.CallerApplicationId;
                // LocalServer is written by TryGet whenever ExtraData exists; without ExtraData it
                // keeps its previous value.
                e.ReceivedAppControl?.ExtraData?.TryGet(Common_Data.LOCAL_TEST_SERVER, out SSOOpenAPI.LocalServer);
            
                // Once routed, only an app control with DEBUG_TYPE "1" is acted on, through
                // StartByAppControl; all others are dropped.
                if (FlagAlreadyRoutedOnService)
                {
                    SSOLogger.Err("Already routed, return");
                    if (e.ReceivedAppControl?.ExtraData != null && e.ReceivedAppControl.ExtraData.TryGet(DEBUG_TYPE, out string debugType) && debugType == "1")
                    {
                        // Handle Debug appcommand
                        CSApp_Control.CSAppControlManager.StartByAppControl(e);
                    }
                    return;
                }

                // The flag is set only after routing returns, so an exception during routing
                // leaves it false.
                CSApp_Control.CSAppControlManager.HandleDataInAppControl(e, accounts);
                FlagAlreadyRoutedOnService = true;
            }
            SSOLogger.End();
        }

        protected override void OnTerminate()
        {
            SSOLogger.Start();
            try
            {
                // Each cleanup step depends on the one before it not throwing; the first exception
                // skips the remaining steps.
                DeviceInfo.EnableMenuItems();
                Window.Instance.Resized -= WindowRotated;
                Window.Instance.FocusChanged -= Instance_FocusChanged;
                ApplicationManager.ApplicationLaunched -= CMSWebAppLaunched;
                DeviceInfo.Instance?.Dispose();
                CSApp_Control.CSAppControlManager.Dispose();
                _ = Vconf.IgnoreKeyChanged("memory/sso/relaunch_status", OnSSORelaunchCallback);
                _ = Sso.UnsubscribeLoginState();
                NetworkSetting.Instance.Dispose();
                SSOLoading.HideLoadingView();
                SSOKPILog.Instance.OnTerminate();
                // The handler is detached before disposing, and the static is nulled so the check
                // holds on a repeated call.
                if (messagePortIn != null)
                {
                    messagePortIn.MessageReceived -= MessageReceived_Callback;
                    messagePortIn.Dispose();
                    messagePortIn = null;
                }
                Common_Util.SSOUtil.Dispose();
                Common_Util.SSOUtil.SetSSOViewStatus(0);
            }
            catch(Exception e)
            {
                SSOLogger.Err($"{e.Message} : {e.StackTrace}");
            }
            finally
            {
                // Component cleanup and base termination run even when a cleanup step above threw.
                SSOLogger.Info($"finally clean entry and call base terminate");
                Tizen.TV.FLUX.Component.ComponentEntry.CleanUp();
                base.OnTerminate();
            }
            SSOLogger.End();
        }

        private static void Main(string[] args)
        {
            SSOLogger.Start();
            Program app = new Program();
            // Run blocks until the application loop ends, and only then is the app disposed.
            app.Run(args);
            SSOLogger.End("Main Func Dispose");
            app.Dispose();
        }
    }
}
