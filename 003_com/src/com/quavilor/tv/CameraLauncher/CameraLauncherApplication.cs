/*
 * Runs the TV camera launcher application. It hooks the framework lifecycle, Bixby actions, window
 * focus and key events, and on each launch request decides whether to show a popup or build the
 * UI. OnCreate loads settings and culture, captures the UI synchronization context, and registers
 * presets and handlers. OnAppControlReceived then either initializes once, shows a network popup,
 * or reacts to a popup button by launching a settings app and exiting. The saved focus view
 * carries state from window focus-out to focus-in, and ExitApp clears it.
 */
using LitJson;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;
using System.Threading;
using Tizen.TV.System;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using Tizen.Bixby;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Log = Tizen.Log;
using Tizen.TV.Application.Utility;
using static Tizen.TV.UIFW.UIConfig.UIConfig;
using Tizen.NUI.BaseComponents;
using System.Collections.Generic;
using Tizen.Network.Connection;
using Tizen.TV.Device.Terms;


namespace com.quavilor.tv.CameraLauncher
{
    internal class CameraLauncherApplication : FluxApplication
    {
        /// <summary>
        /// Set by Initialize. Once true, OnAppControlReceived returns right after logging, so the
        /// UI is built at most once per process.
        /// </summary>
        private bool isInitialize = false;
        private Bixby sBixby = Bixby.Instance;
        /// <summary>
        /// UI context captured in OnCreate. m_ProcessClose posts the exit through it rather than
        /// calling ExitApp directly.
        /// </summary>
        private static SynchronizationContext uiSynchronizationContext;
        /// <summary>
        /// Sent back verbatim for every state request; nothing in this class reassigns it.
        /// </summary>
        private String appState = "No Search result";
        private const string BIXBY_ACTION_ID_OPEN = "tvLauncher.Open";
        private const string BIXBY_ACTION_ID_CLOSE = "tvLauncher.Close";
        PageManager pageManager = null;
        /// <summary>
        /// Remembered on window focus-out and restored on focus-in; ExitApp resets it to null.
        /// </summary>
        private View windowFocusChangedLastFocusView = null;

        public CameraLauncherApplication() : base(NUIApplication.WindowMode.Opaque)
        {
        }

        protected override void OnCreate()
        {
            Tizen.Log.Info("CameraLauncher", "2023_0309_1600 OnCreate Start");
            // Settings load and the culture is set before any page or popup exists, so resources
            // resolve in the menu language.
            Singleton<CameraServiceListSetting>.GetInstance().LoadCameraSerivceSetting();
            SetCultureInfo();

            uiSynchronizationContext = SynchronizationContext.Current;

            //initialize event manager with UI context
            CLEventManager.Initialize();

            Singleton<IsFirstTimeComeIn>.GetInstance().Init();
            Singleton<PromotionDatas>.GetInstance().Init();

            // Both action IDs share one handler, which dispatches on the actionId parameter rather
            // than on the dictionary key.
            sBixby.ActionExecutionRequestedEventHandler[BIXBY_ACTION_ID_OPEN] = SBixbySearchRestaurants;
            sBixby.ActionExecutionRequestedEventHandler[BIXBY_ACTION_ID_CLOSE] = SBixbySearchRestaurants;
            sBixby.ApplicationStateRequestedEventHandler = SBixbyStateRequest;
            // If a preset registration fails, the error is logged and startup continues.
            try
            {
                PresetManager.RegisterPreset("MImageTileBottom06Preset", typeof(MImageTileBottom06Preset));
                PresetManager.RegisterPreset("C_Card01", typeof(CardPresetBase));
            }
            catch (Exception ex)
            {
                Tizen.Log.Error("CameraLauncher", ex.Message);
            }

            ComponentEntry.Initialize();
            base.OnCreate();


            // add for focus for scene
            Tizen.NUI.Window.Instance.FocusChanged += OnWinFocusChanged;
            Tizen.NUI.Window.Instance.AddAuxiliaryHint("wm.policy.win.partial.content.size", "full");

            UIConfig.SupportPointingMode = Tizen.TV.UIFW.UIConfig.UIConfig.PointingMode.Auto;
            Log.Error("CameraLauncher", string.Format("UIConfig.SupportPointingMode: {0}", UIConfig.SupportPointingMode));
            Tizen.Log.Info("CameraLauncher", "OnCreate End");
        }

        /// <summary>
        /// Focus-out stores and clears the current focus; focus-in restores it, so the user returns
        /// to the same item after another window held focus.
        /// </summary>
        private void OnWinFocusChanged(object sender, Tizen.NUI.Window.FocusChangedEventArgs e)
        {
            Log.Info("CameraLauncher", "OnWinFocusChanged, e.FocusGained = " + e.FocusGained.ToString());
            if (e.FocusGained)
            {
                Log.Info("CameraLauncher", "Window focus in");
                WindownFocusIn();

            }
            else
            {
                Log.Info("CameraLauncher", "Window focus out");
                WindownFocusOut();
            }
        }

        /// <summary>
        /// If nothing was saved, or ExitApp cleared it, focus is left unchanged.
        /// </summary>
        private void WindownFocusIn()
        {
            Log.Info("CameraLauncher", "lastFoucus is : " + windowFocusChangedLastFocusView?.Name);
            if (windowFocusChangedLastFocusView != null)
            {
                FocusManager.Instance.SetCurrentFocusView(windowFocusChangedLastFocusView);
            }
        }

        private void WindownFocusOut()
        {
            windowFocusChangedLastFocusView = FocusManager.Instance.GetCurrentFocusView();
            Log.Info("CameraLauncher", "currentFoucus is : " + windowFocusChangedLastFocusView?.Name);
            FocusManager.Instance.ClearFocus();
        }

        /// <summary>
        /// Height greater than width gives Vertical; otherwise the result is Horizontal, including
        /// for a square window. For example, 1080 wide by 1920 high is Vertical, and 1920 by 1080
        /// is Horizontal.
        /// </summary>
        private Utils.TvOrientation DifferOrientation()
        {
            return Window.Instance.WindowSize.Height > Window.Instance.WindowSize.Width ? Utils.TvOrientation.Vertical : Utils.TvOrientation.Horizontal;
        }

        /// <summary>
        /// Called from OnAppControlReceived only while isInitialize is false and the network is
        /// connected. It builds the page manager, hooks resize and key events, and records the
        /// orientation.
        /// </summary>
        private void Initialize()
        {
            Tizen.Log.Info("CameraLauncher", "Initialize Start");

            // Recomputes Utils.orientation on every resize, so rotation updates the initial value
            // set below.
            Window.Instance.Resized += (object o, Window.ResizedEventArgs e) =>
            {
                Log.Info("CameraLauncher", string.Format("Window.Instance.Resized...{0}", Window.Instance.GetCurrentOrientation()));
                Utils.orientation = DifferOrientation();
            };

            Tizen.Log.Info("CameraLauncher", "Initialize");
            pageManager = new PageManager();
            Window.Instance.KeyEvent += KeyEventHandler;

            Utils.orientation = DifferOrientation();
            Singleton<CameraDatas>.GetInstance();

            isInitialize = true;
            InitFSLog();
            Singleton<ScreenRotateUtil>.GetInstance();
            Tizen.Log.Info("CameraLauncher", "Initialize End");
        }

        /// <summary>
        /// Sets up events, the logger and debug support in that order, with the logger tagged by
        /// this package's ID.
        /// </summary>
        static void InitFSLog()
        {
            FSEventManager.Initialize();
            FSLogger.Initialize(Tizen.Applications.Application.Current.ApplicationInfo.PackageId, "CameraLauncher", null, "");
            FSDebug.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            Tizen.Log.Info("CameraLauncher", "OnResume");
            // Resume is forwarded to other components as an EventMediator event, after the base
            // handling has run.
            EventMediator.Trigger<object>("ON_RESUME_APPLICAION", null);
        }

        protected override void OnPause()
        {
            base.OnPause();
            Tizen.Log.Info("CameraLauncher", "OnPause");
            EventMediator.Trigger<object>("ON_PALSE_APPLICAION", null);
        }

        /// <summary>
        /// Marshals the native vconf node, then reads its key name and string value as ANSI
        /// strings. For any fullscreen app ID other than this app's own, it sends the exit KPI and
        /// exits directly, without lowering the window or clearing the saved focus as ExitApp does.
        /// </summary>
        private void CurrentFullscreenAppChanged(IntPtr node, IntPtr userData)
        {
            Tizen.Log.Info("CameraLauncher", "CurrentFullscreenAppChanged");
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            String keyNodeName = Marshal.PtrToStringAnsi(keyNode.keyname);
            String keyNodeVal = Marshal.PtrToStringAnsi(keyNode.strValue);
            Tizen.Log.Info("CameraLauncher", "keyNode name: " + keyNodeName + ", value=" + keyNodeVal);
            if (!"com.quavilor.tv.camera-launcher".Equals(keyNodeVal))
            {
                Tizen.Log.Info("CameraLauncher", "current app is not me, exit");
                KPISender.sendForExit();
                Exit();
            }
        }

        private void KeyEventHandler(object sender, Window.KeyEventArgs e)
        {
            // Only key-down is acted on. The key-up of the same press returns here, so one Back
            // press triggers one exit.
            if (e.Key.State == Key.StateType.Up) return;
            else if (e.Key.KeyPressedName == "XF86Back")
            {
                Tizen.Log.Info("CameraLauncher", "Exit App start");
                ExitApp();
            }
        }

        /// <summary>
        /// Clearing the saved focus first stops a later focus-in from restoring a view of the
        /// closing UI. The window is lowered and the exit KPI is sent before Exit.
        /// </summary>
        private void ExitApp()
        {
            windowFocusChangedLastFocusView = null;
            Tizen.NUI.Window.Instance.Lower();
            KPISender.sendForExit();
            base.Exit();
            Tizen.Log.Info("CameraLauncher", "Exit App end.");
        }

        /// <summary>
        /// Puts appState on the event args and completes the request with the same string under the
        /// request's handler key.
        /// </summary>
        private void SBixbyStateRequest(object sender, StateRequestEventArgs e)
        {
            int handlerKey = e.AppStateHandlerKey;
            Tizen.Log.Info("CameraLauncher", "app state : " + appState);
            e.ApplicationState = appState;
            string responseJsonString = appState;
            sBixby.CompleteApplicationStateRequestHandler(handlerKey, responseJsonString);
        }

        /// <summary>
        /// A null Parameters gives a null actionId, which falls to the default case. There the text
        /// stays empty, and the empty string is still sent, so every request is completed.
        /// </summary>
        private void SBixbySearchRestaurants(object sender, ActionRequestEventArgs e)
        {
            int handlerKey = e.ActionHandlerKey;
            string actionId = e.Parameters?.GetItem<string>("actionId");
            Tizen.Log.Error("CameraLauncher", "OnEvent : actionId:" + actionId);
            string text = "";
            switch (actionId)
            {
                case BIXBY_ACTION_ID_OPEN:
                    text = m_ProcessOpen(e);
                    break;
                case BIXBY_ACTION_ID_CLOSE:
                    text = m_ProcessClose(e);
                    break;
                default:
                    Tizen.Log.Error("CameraLauncher", "Invalid");
                    break;
            }

            Tizen.Log.Error("CameraLauncher", text ?? "");
            sBixby.CompleteExecutionRequestHandler(e.ActionHandlerKey, text);
        }

        /// <summary>
        /// Returns {"result_code": "SUCCESS"} when Utils.LaunchSelf reports success; otherwise it
        /// returns the FAILURE object.
        /// </summary>
        private string m_ProcessOpen(ActionRequestEventArgs e)
        {
            Tizen.Log.Error("CameraLauncher", "ProcessOpen");

            if (Utils.LaunchSelf())
            {
                JObject jObject = new JObject();
                jObject.Add("result_code", "SUCCESS");
                return jObject.ToString();
            }
            else
                return m_MakeFailureJson();
        }

        private string m_MakeFailureJson()
        {
            JObject jObject = new JObject();
            jObject.Add("result_code", "FAILURE");
            return jObject.ToString();
        }

        private string m_ProcessClose(ActionRequestEventArgs e)
        {
            Tizen.Log.Error("CameraLauncher", "ProcessClose");

            // The exit is only posted, so SUCCESS is returned and sent before ExitApp runs on the
            // UI thread. If no context was captured, SUCCESS is still returned but nothing exits.
            if (uiSynchronizationContext != null)
            {
                // Send a message back to the UI thread
                uiSynchronizationContext.Post(state =>
                {
                    Tizen.Log.Info("CameraLauncher", "Exit App start");
                    ExitApp();
                }, null);
            }

            JObject jObject = new JObject();
            jObject.Add("result_code", "SUCCESS");
            return jObject.ToString();
        }

        protected override void OnTerminate()
        {
            Tizen.Log.Info("CameraLauncher", "OnTerminate Start");

            // Steps run in order inside one try. If any step throws, the rest, including
            // base.OnTerminate, are skipped and only the message is logged.
            try
            {
                Vconf.IgnoreKeyChanged("memory/appfw/current_fullscreen_appid", CurrentFullscreenAppChanged);
                // Listeners receive the terminate event before the Bixby instance and the
                // components are released.
                EventMediator.TriggerSync<object>("ON_TERMINATE_APPLICAION", null);
                sBixby.Dispose();
                ComponentEntry.CleanUp();
                base.OnTerminate();
                Tizen.Log.Info("CameraLauncher", "OnTerminate End");
            }
            catch (Exception ex)
            {
                Tizen.Log.Info("CameraLauncher", "OnTerminate exception ex = " + ex.Message);
            }

            Tizen.Log.Info("CameraLauncher", "ON_TERMINATE_END");
        }

        protected override void OnAppControlReceived(Tizen.Applications.AppControlReceivedEventArgs e)
        {
            Tizen.Log.Info("CameraLauncher", "OnAppControlReceived Start");
            base.OnAppControlReceived(e);
            // A null app control or null extra data yields an empty list, and null keys are
            // skipped. Every launch logs its extras, even after initialization.
            foreach (var key in e.ReceivedAppControl?.ExtraData?.GetKeys() ?? new List<string>())
            {
                if (key == null)
                {
                    continue;
                }
                e.ReceivedAppControl.ExtraData.TryGet(key, out string value);
                Tizen.Log.Error("CameraLauncher", "OnAppControl InputData =========> " + key + ", " + value);
            }

            if (isInitialize)
            {
                return;
            }

            // A request coming from the alert popup is consumed here: CheckPopupButtonEvent
            // launches any follow-up app and then exits.
            if (CheckPopupButtonEvent(e))
            {
                return;
            }

            // With no network, only the popup is shown and Initialize is skipped. isInitialize
            // stays false, so the next launch request tries again.
            if (IsNetworkNotConnected())
            {
                ShowPopup(new global::CameraLauncher.src.Presenter.Popup.NetworkConnectionPopup());
            }
            else
            {
                Initialize();

                string startType = "";
                string caller = e.ReceivedAppControl?.CallerApplicationId ?? "";
                try
                {
                    // The "__caller" extra is used only when the app control gives no caller ID. A
                    // missing key makes Get or ToString throw, and the catch keeps the values
                    // already set, often empty strings.
                    if (string.IsNullOrEmpty(caller))
                    {
                        caller = e.ReceivedAppControl?.ExtraData?.Get("__caller").ToString();
                    }
                    startType = e.ReceivedAppControl?.ExtraData?.Get("__start_type").ToString();
                }
                catch (Exception)
                {
                    Tizen.Log.Error("CameraLauncher", "no __caller in extra data or no __start_type ");
                }

                // startType is null when ExtraData is null, because the null-conditional chain
                // skips ToString, and then no KPI is sent. The last argument is 1 when the first
                // camera supports the network, otherwise 2.
                if (caller != null && startType != null)
                {
                    KPISender.sendForLaunchedBy(caller, startType,
                        Singleton<CameraDatas>.GetInstance().isFirstCameraSupportNetwork ? 1 : 2);
                }

                Tizen.NUI.Window.Instance.Raise();
                Tizen.Log.Info("CameraLauncher", "OnAppControlReceived End");
            }
        }

        /// <summary>
        /// Only the Disconnected state counts as not connected; any other state lets initialization
        /// go ahead.
        /// </summary>
        private bool IsNetworkNotConnected()
        {
            ConnectionItem connection = ConnectionManager.CurrentConnection;
            Tizen.Log.Info("CameraLauncher", string.Format("Network Connection State: {0}, Type: {1}", connection.State, connection.Type));
            return connection.State.Equals(ConnectionState.Disconnected);
        }

        private bool IsTermsAndConditionsNotAgreed()
        {
            // Starts at 0, so a null Terms instance reads as not agreed; any nonzero status counts
            // as agreed.
            int tncAgreementStatus = 0;
            Terms.GetInstance()?.GetDisclaimerItemAgreement("tnc", ref tncAgreementStatus);

            return tncAgreementStatus == 0;
        }

        private void ShowPopup(global::CameraLauncher.src.Presenter.Popup.IPopup popup)
        {
            Tizen.Log.Info("CameraLauncher", "Show");
            popup.Show();
        }

        /// <summary>
        /// Returns true only for the alert system popup. Button "0" with user_param "TnC" opens
        /// terms setup, and with "Network" it opens network settings. If either extra is missing,
        /// the comparison throws, the error is logged, and the app still exits.
        /// </summary>
        private bool CheckPopupButtonEvent(Tizen.Applications.AppControlReceivedEventArgs arg)
        {
            string caller = arg.ReceivedAppControl?.CallerApplicationId;
            Tizen.Log.Info("CameraLauncher", "caller app ID: " + caller);
            if (caller != null && caller.Equals("org.tizen.alert-syspopup"))
            {
                try
                {
                    string button = (arg.ReceivedAppControl.ExtraData?.Get("button"))?.ToString();
                    string userParam = (arg.ReceivedAppControl.ExtraData?.Get("user_param"))?.ToString();
                    if (userParam.Equals("TnC") && button.Equals("0"))
                    {
                        LaunchTnCSetupPage();
                    }
                    else if (userParam.Equals("Network") && button.Equals("0"))
                    {
                        LaunchNetworkSettingPage();
                    }
                }
                catch(Exception e)
                {
                    Tizen.Log.Error("CameraLauncher", "error - " + e.Message);
                }
                Tizen.Log.Info("CameraLauncher", "Exit App start");
                ExitApp();
                return true;
            }
            return false;
        }

        private void LaunchNetworkSettingPage()
        {
            try
            {
                Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl
                {
                    ApplicationId = "org.tizen.smarthub-connection-test",
                };
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                Tizen.Log.Error("CameraLauncher", "SendLaunchRequest. Exception: " + e.Message);
            }
        }

        private void LaunchTnCSetupPage()
        {
            try
            {
                Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl
                {
                    ApplicationId = "org.tizen.wizard",
                };
                // The type extra is added only when ExtraData exists; the wizard is launched
                // either way.
                if (appControl.ExtraData != null)
                {
                    appControl.ExtraData.Add("type", "NETWORK_TERMS_SETUP");
                }
                Tizen.Applications.AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                Tizen.Log.Error("CameraLauncher", "SendLaunchRequest. Exception: " + e.Message);
            }
        }

        static void Main(string[] args)
        {
            var app = new CameraLauncherApplication();
            try
            {
                app.Run(args);
            }
            finally
            {
                app.Dispose();
            }
        }

        /// <summary>
        /// Reads the menu language from vconf, converts the Tizen locale to a .NET culture name and
        /// applies it to the text resources. A null language keeps the default culture. Any
        /// exception, such as an unknown culture name, is logged and ignored.
        /// </summary>
        private void SetCultureInfo()
        {
            Tizen.Log.Info("CameraLauncher", "SetCultureInfo - start");
            try
            {
                string language = Vconf.GetString("db/menu_widget/language");
                if (language != null) {
                    Tizen.Log.Info("CameraLauncher", "VCONF_MENU_LANGUAGE: " + language);
                    CameraLauncherTextResource.res.Resources.Culture = new System.Globalization.CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale(language));
                }
            }
            catch (Exception e)
            {
                Tizen.Log.Error("CameraLauncher", "SetCultureInfo Exception: " + e.ToString());
            }
            Tizen.Log.Info("CameraLauncher", "SetCultureInfo - end");
        }
    }
}
