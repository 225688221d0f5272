/*
 * Hosts the application's entry point and its lifecycle callbacks. Main sets up the event manager,
 * logger and parallel threads, then runs the app until its main loop ends. OnCreate calls
 * Initialize, which starts the singleton managers in a fixed order and stops early with an exit
 * request when the EWBS warning is set. OnAppControlReceived handles each launch request: it may
 * exit, grabs keys, makes sure the views exist, connects MSF and passes every extra-data pair to
 * the debug command parser. Pause, resume and terminate switch the menu items and power state, and
 * terminate tears the managers down.
 */
using System;
using System.Globalization;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Application.Utility;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using EzcalApp.Configs;
using static EzcalApp.Configs.Enums;
using EzcalApp.Controls;
using EzcalApp.Managers;
using EzcalApp.Service.MSF;
using EzcalApp.Service.Multimedia;
using EzcalApp.Service.Rotator;



namespace EzcalApp
{
    public class EzcalApp : FluxApplication
    {
        /// <summary>
        /// Assigned in Main before Run and cleared after Dispose. Initialize reads its
        /// ApplicationInfo through the null-conditional, so a null field would pass null as the
        /// shared resource path.
        /// </summary>
        private static EzcalApp ezcalApp;

        protected override void OnCreate()
        {
            FSLogger.Error();

            // Component setup runs before the app's own Initialize, and base.OnCreate is called
            // only after both have finished.
            ComponentEntry.Initialize();
            Initialize();

            base.OnCreate();
        }

        protected override void OnAppControlReceived(Tizen.Applications.AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            FSLogger.Error($"{nameof(OnAppControlReceived)}.");
            FSLogger.Error($"{nameof(PowerManager.PowerState)}: {Singleton<PowerManager>.GetInstance().PowerState}, {nameof(EWBSControl.IsEWBSWarning)}: {Singleton<EWBSControl>.GetInstance().IsEWBSWarning}");

            // Keeps number and date formatting independent of the device locale. The invariant
            // culture is set on the calling thread and as the default for new threads, and the
            // same assignments are also passed to FSEventManager.Send.
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            FSEventManager.Send(o =>
            {
                System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            }, new FSEventManager.Object(this));

            // The app exits only when the warning is set and the power state is NONE, PAUSE or
            // TERMINATE. In any other state, such as RESUME, the request is handled normally.
            if (Singleton<EWBSControl>.GetInstance().IsEWBSWarning == true)
            {
                var state = Singleton<PowerManager>.GetInstance().PowerState;
                if (state == POWER_STATE.NONE || state == POWER_STATE.PAUSE || state == POWER_STATE.TERMINATE)
                {
                    FSLogger.Error($"{nameof(EWBSControl.IsEWBSWarning)} is true. Exit app");
                    Singleton<PowerManager>.GetInstance().ExitApp();
                    return;
                }
            }

            AppControl.ExtraDataCollection extraDataCollection = e.ReceivedAppControl?.ExtraData;
            FSLogger.Error($"{nameof(extraDataCollection)}.Count(): {extraDataCollection.Count()}");

            // Keys are grabbed only when the launch request carries extra data.
            if (extraDataCollection.Count() > 0)
            {
                Singleton<KeyControl>.GetInstance().GrabKey();
            }

            // Initialize returns before ViewControl.Initialize when the warning was set at
            // startup, so views may still be missing here. This check builds them on a later
            // request.
            if (Singleton<ViewControl>.GetInstance().IsInitDone == false)
            {
                Singleton<ViewControl>.GetInstance().Initialize();
            }

            try
            {
                // Without an MSF connection the extra data is never parsed and the request ends
                // here.
                if (Singleton<MSFManager>.GetInstance().Connect() == false)
                {
                    FSLogger.Error($"isConnected is false. skip {nameof(OnAppControlReceived)}");
                    return;
                }

                if (extraDataCollection.Count() > 0)
                {
                    var keys = extraDataCollection.GetKeys();
                    if (keys == null)
                        return;

                    // Each key is paired with its string value and handed to ParseDebugCmd, one
                    // call per key.
                    foreach (var key in keys)
                    {
                        extraDataCollection.TryGet(key, out string msg);
                        Singleton<DebugCmdControl>.GetInstance().ParseDebugCmd(key, msg);
                    }
                }
            }
            catch (Exception err)
            {
                // Failures are wrapped and logged, not rethrown, so a bad request does not stop
                // the app.
                FSLogger.Exception(new Exception($"Fail to excute {nameof(OnAppControlReceived)}. err: {err}"));
            }
        }

        protected override void OnPause()
        {
            FSLogger.Error();
            // Pausing re-enables the menu items and resuming disables them again. The power state
            // is changed before the base call in both cases.
            Singleton<MenuItemControl>.GetInstance().EnableMenuItems();
            Singleton<PowerManager>.GetInstance().ChangeState(POWER_STATE.PAUSE);
            base.OnPause();
        }

        protected override void OnResume()
        {
            FSLogger.Error();
            Singleton<MenuItemControl>.GetInstance().DisableMenuItems();
            Singleton<PowerManager>.GetInstance().ChangeState(POWER_STATE.RESUME);
            base.OnResume();
        }

        protected override void OnTerminate()
        {
            FSLogger.Error();
            // Teardown order matters: menu items are restored, then EWBS, MSF, multimedia and
            // views are released. Power state moves to TERMINATE, the thread pool and debug output
            // are finished, and component cleanup runs last before the base call.
            Singleton<MenuItemControl>.GetInstance().EnableMenuItems();
            Singleton<EWBSControl>.GetInstance().Terminate();
            Singleton<MSFManager>.GetInstance().Disconnect();
            Singleton<MultimediaManager>.GetInstance().Dispose();
            Singleton<ViewControl>.GetInstance().DisposeAll();
            new PictureQulityControl();
            Singleton<PowerManager>.GetInstance().ChangeState(POWER_STATE.TERMINATE);
            FSParallelThread.Finish();
            FSDebug.Finish();
            ComponentEntry.CleanUp();
            base.OnTerminate();
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            base.OnLowMemory(e);
            FSLogger.Error();
            // Low memory is handled by exiting the app, with no attempt to free resources.
            Singleton<PowerManager>.GetInstance().ExitApp();
        }
        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
            FSLogger.CheckTime("OnLocaleChagnged " + e?.Locale);
            try
            {

                // Converts the Tizen locale to a .NET culture name for the text resources only,
                // and a null locale becomes an empty name. If the conversion or the view update
                // throws, the resources fall back to en-US.
                EzcalTextResources.EzcalTextResources.Resources.Culture
                                            = new CultureInfo(LanguageUtil.ConvertTizenLocaleToDotnetLocale(e?.Locale ?? ""));
                Singleton<ViewControl>.GetInstance().UpdateTextResource();

                FSLogger.CheckTime($"Locale Changed : {EzcalTextResources.EzcalTextResources.Resources.Culture}");
            }
            catch
            {
                EzcalTextResources.EzcalTextResources.Resources.Culture = new CultureInfo("en-US");
                FSLogger.Error($"Failed to change Culture. currnet locale:{EzcalTextResources.EzcalTextResources.Resources.Culture}");
            }

            // The text resources follow the new locale, but thread formatting is reset to
            // invariant again.
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            FSEventManager.Send(o =>
            {
                System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            }, new FSEventManager.Object(this));
        }
        private void Initialize()
        {
            FSLogger.Error();

            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

            FSEventManager.Send(o =>
            {
                System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            }, new FSEventManager.Object(this));

            // Menu items, the shared resource path and the text resource manager come first. KPI,
            // power and EWBS managers follow, and EWBS must be initialized before its warning flag
            // is read.
            Singleton<MenuItemControl>.GetInstance().InitializeMenuItems();
            Singleton<ResourceCtrl>.GetInstance().SetSharedResPath(ezcalApp?.ApplicationInfo.SharedResourcePath);
            NUIApplication.MultilingualResourceManager = EzcalTextResources.EzcalTextResources.Resources.ResourceManager;

            Singleton<KPIManger>.GetInstance().Initialize();
            Singleton<PowerManager>.GetInstance().Initialize();
            Singleton<EWBSControl>.GetInstance().Initialize();
            // An early return leaves BasicInfo, config, rotator, views, keys, debug mode and MSF
            // uninitialized. OnAppControlReceived later rebuilds only the views.
            if (Singleton<EWBSControl>.GetInstance().IsEWBSWarning == true)
            {
                Singleton<PowerManager>.GetInstance().ExitApp();
                return;
            }

            Singleton<BasicInfoManager>.GetInstance().Initialize();
            Singleton<EzcalConfig>.GetInstance().Initialize();
            Singleton<RotatorManager>.GetInstance().Initialize();
            Singleton<ViewControl>.GetInstance().Initialize();
            Singleton<KeyControl>.GetInstance().Initialize();
            Singleton<DebugModeControl>.GetInstance().Initialize();
            Singleton<MSFManager>.GetInstance().Initialize();

        }

        static void Main(string[] args)
        {
            // The event manager, logger and thread pool (given 8) are set up before the app
            // instance exists. Run blocks until the main loop ends, and the instance is then
            // disposed and the static field cleared.
            FSEventManager.Initialize();
            FSLogger.Initialize("com.quavilor.tv.ezcalapp", "ezcalapp", "/run/user/5001/ezcalapplog.txt", "");
            FSParallelThread.Initialize(8);

            ezcalApp = new EzcalApp();
            ezcalApp.Run(args);
            ezcalApp.Dispose();
            ezcalApp = null;
        }

        /// <summary>
        /// The window is created in opaque mode.
        /// </summary>
        public EzcalApp() : base(WindowMode.Opaque)
        {
        }
    }
}
