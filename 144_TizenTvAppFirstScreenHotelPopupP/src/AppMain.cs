/*
 * Hosts a transparent-window FLUX application that shows one hotel guide screen, chosen by the
 * "popuptype" extra of each incoming app control. Two static fields record which full-screen guide
 * and which popup are active. OnAppControlReceived sets them. OnKeyEvent, OnPopupWindowClosed and
 * OnTerminate read them to decide whether to ignore keys, exit the app, or deinitialize each
 * owner. Exception loggers are attached in the constructor and OnCreate and detached in Dispose,
 * which Main calls once Run returns.
 */
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common;
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Views;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.Applications;
using System;
using System.Globalization;
using Tizen.TV.System;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage
{
    class AppMain : FluxApplication
    {
        /// <summary>
        /// Popup currently shown through PopupHandler. It is static so the static
        /// OnPopupWindowClosed can read it and reset it to None after deinitializing the handler.
        /// </summary>
        private static PopupType hotelPopup;
        /// <summary>
        /// Full-screen guide currently initialized. It is used to skip repeated requests for the
        /// same guide, to block Back and Exit during firmware update, and to decide whether closing
        /// a popup exits the app.
        /// </summary>
        private static FullScreenAppType fullScreenApp;

        public AppMain() : base(NUIApplication.WindowMode.Transparent)
        {
            // Registered in the constructor, before Run, so failures during startup are logged as
            // well.
            AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;
        }

        protected override void OnPreCreate()
        {
            base.OnPreCreate();

            ComponentEntry.Initialize();

            Window.Instance.BackgroundColor = Color.Transparent;
            // Lets the window take focus so OnKeyEvent can receive key presses.
            Window.Instance.SetAcceptFocus(true);
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            
            // FirstChanceException fires for every thrown exception, including caught ones such as
            // the SoftAP errors in CastGuide, so each is logged at Fatal level.
            AppDomain.CurrentDomain.FirstChanceException += OnCurrentDomainFirstChanceException;

            Window.Instance.KeyEvent += OnKeyEvent;

            int hvalue;
            // GetInt returns 0 on success; on failure the flag keeps its previous value. Any
            // nonzero setting enables high contrast.
            if (Vconf.GetInt("db/menu/system/accessibility/highcontrast", out hvalue) == 0)
            {
                HotelExtensions.IsHightContrastEnabled = hvalue != 0;
            }
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);

            Logger.Debug("OnAppControlReceived");

            string strPopupType;
            // If the extra is missing or blank, control goes to the else branch, which behaves
            // like the "MobileConnectionGuide" case.
            if (e.ReceivedAppControl.ExtraData.TryGet("popuptype", out strPopupType)
                && !string.IsNullOrWhiteSpace(strPopupType))
            {
                Logger.Debug("ReceivedAppControl.ExtraData popuptype: " + strPopupType);

                switch (strPopupType)
                {
                    case "MobileConnectionGuide":
                        // A repeated request for the guide already shown returns before
                        // Initialize. For example, two app controls that both carry
                        // "MobileConnectionGuide" initialize the singleton only once.
                        if (fullScreenApp.Equals(FullScreenAppType.MobileConnectionGuide))
                        {
                            return;
                        }

                        fullScreenApp = FullScreenAppType.MobileConnectionGuide;
                        MobileConnectionGuide.Instance.Initialize();

                        break;
                    case "SoundMirroringGuide":
                        // Popup cases have no duplicate guard and leave fullScreenApp unchanged,
                        // so a popup can open over a guide that is already running.
                        hotelPopup = PopupType.SoundMirroringGuide;
                        PopupHandler.Instance.ShowPopupWindow(hotelPopup, BackgroundOpacity.Transparent);
                        
                        break;
                    case "CastGuide":
                        hotelPopup = PopupType.CastGuide;
                        PopupHandler.Instance.ShowPopupWindow(hotelPopup, BackgroundOpacity.Transparent);

                        break;
                    case "FirmwareUpdate":
                        if (fullScreenApp.Equals(FullScreenAppType.FirmwareUpdate))
                        {
                            return;
                        }

                        fullScreenApp = FullScreenAppType.FirmwareUpdate;
                        FirmwareUpdate.Instance.Initialize();

                        break;
                    default:
                        // An unknown value is only logged; both state fields keep their previous
                        // values.
                        Logger.Debug("Invalid PopupType");

                        break;
                }
            }
            else
            {
                if (fullScreenApp.Equals(FullScreenAppType.MobileConnectionGuide))
                {
                    return;
                }

                fullScreenApp = FullScreenAppType.MobileConnectionGuide;
                MobileConnectionGuide.Instance.Initialize();
            }
        }

        protected override void OnTerminate()
        {
            Logger.Debug("OnTerminate()");

            ComponentEntry.CleanUp();

            // Each owner is deinitialized only if its field marks it active, and the field is then
            // reset so a later pass skips it.
            if (!hotelPopup.Equals(PopupType.None))
            {
                PopupHandler.Instance.Deinitialize();
                hotelPopup = PopupType.None;
            }

            if (fullScreenApp.Equals(FullScreenAppType.MobileConnectionGuide))
            {
                MobileConnectionGuide.Instance.Deinitialize();
                fullScreenApp = FullScreenAppType.None;
            }

            // Only one of these two checks can match, because fullScreenApp holds a single value.
            if (fullScreenApp.Equals(FullScreenAppType.FirmwareUpdate))
            {
                FirmwareUpdate.Instance.Deinitialize();
                fullScreenApp = FullScreenAppType.None;
            }

            Window.Instance.KeyEvent -= OnKeyEvent;

            Logger.Debug("Invoke base.OnTerminate()");
            base.OnTerminate();
        }

        private void OnKeyEvent(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State.Equals(Key.StateType.Down))
            {
                Logger.Info("e.Key.KeyPressedName: " + e.Key.KeyPressedName);

                if(fullScreenApp.Equals(FullScreenAppType.FirmwareUpdate))
                {
                    //ignore back key for firmware update
                    return;
                }

                // Back or Exit ends the whole application, not just the current screen. Other keys
                // are only logged.
                if (e.Key.KeyPressedName.Equals("XF86Back") || e.Key.KeyPressedName.Equals("XF86Exit"))
                {
                    Tizen.Applications.Application.Current.Exit();
                }
            }
        }

        private void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Fatal("UnhandledException Encountered : " + (e.ExceptionObject as Exception)?.StackTrace);
        }

        private void OnCurrentDomainFirstChanceException(object sender, global::System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e)
        {
            Logger.Fatal("FirstChanceException Encountered : " + e.Exception.Message);
        }

        /// <summary>
        /// Called when a popup window closes. If no mobile connection guide is underneath, nothing
        /// else is showing and the app exits. Otherwise only the popup is torn down and the guide
        /// stays.
        /// </summary>
        public static void OnPopupWindowClosed()
        {
            Logger.Debug("AppMain.OnPopupWindowClosed()");

            if (!fullScreenApp.Equals(FullScreenAppType.MobileConnectionGuide))
            {
                Tizen.Applications.Application.Current.Exit();
            }
            else
            {
                if (!hotelPopup.Equals(PopupType.None))
                {
                    PopupHandler.Instance.Deinitialize();
                    hotelPopup = PopupType.None;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            Logger.Debug($"disposing: {disposing}");
            AppDomain.CurrentDomain.FirstChanceException -= OnCurrentDomainFirstChanceException;
            AppDomain.CurrentDomain.UnhandledException -= OnCurrentDomainUnhandledException;

            base.Dispose(disposing);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
            Logger.Debug($"changedLocale : {e.Locale}, / Current Culture {CultureInfo.CurrentCulture}");
            // Points the generated resource strings at the new culture, so text looked up
            // afterwards uses the new locale.
            HotelPopupApp.Text.Resources.Culture = CultureInfo.CurrentCulture;
        }

        static void Main(string[] args)
        {
            Logger.Debug("Program Start!!!");

            // Create an instance of AppMain class.
            var app = new AppMain();
            app.Run(args);
            // Run blocks until the main loop ends. Dispose then runs Dispose(bool), which detaches
            // both exception handlers.
            app.Dispose();
        }
    }
}
