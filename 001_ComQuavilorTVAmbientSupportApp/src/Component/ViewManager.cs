/*
 * Routes each launch request to a view and decides when the process exits. A lazily built
 * singleton subscribes to window key events in its constructor and to the screen's ambient-wakeup
 * event in Initialize. A wakeup arms a five-second timer that exits the application. Start reads
 * "launchstyle" from the request's extra data, then creates and shows a welcome, marker or
 * black-screen view, or exits on a black-screen "off" request. The key helpers pair an input-mode
 * hint with exclusive grabs of Exit, Back and Home, and undo both.
 */
using System;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.System.Screen;
using Com.Quavilor.TV.AmbientSupportApp.UIBase.Component;
using Tizen.NUI.Binding;

namespace Com.Quavilor.TV.AmbientSupportApp.Component
{
    enum E_APP_STATUS
    {
        APP_DEFAULT,
        APP_DIM,
        APP_HIDE,
        APP_SHOW
    }

    public enum EStartStatus
    {
        E_START_FAIL = -1,
        E_START_WINDOW_RAISE,   /**< Raise APP Window */
        E_START_WINDOW_LOWER    /** < Lower App Window */
    }

    /// <summary>
    /// WelcomeView sends a value of this type to the ambient app; only the finished value puts data
    /// into the outgoing bundle.
    /// </summary>
    public enum EMessageToAmbientApp
    {
        E_MESSAGE_INVAILD = -1,
        E_MESSAGE_WELCOME_ANIM_FINISHED = 0,    /* Welcome Animation Finished   */
    }
    class ViewManager
    {
        public Timer BlackScreenTimer;
        static ViewManager viewManagerInstance = null;
        /// <summary>
        /// The first read constructs the manager, which also subscribes it to window key events;
        /// later reads return the same object.
        /// </summary>
        public static ViewManager Instance
        {
            get
            {
                if (viewManagerInstance == null)
                    viewManagerInstance = new ViewManager();
                return viewManagerInstance;
            }
        }

        public ViewManager()
        {
            Window.Instance.KeyEvent += HandleAppKey;
        }

        public void Initialize()
        {
            SerialLog.E(" Initialize View Manager");
            ScreenAPI.AmbientappWakeupChanged += OnAmbientappWakeup;
        }

        static void OnAmbientappWakeup(object sender, AmbientappWakeupEventArgs e)
        {
            SerialLog.E("Ambient App WakeUP Value : " + e.value.ToString());
            // Each wakeup event builds a new 5000 ms timer and stores it in BlackScreenTimer,
            // replacing the earlier reference.
            Instance.BlackScreenTimer = new Timer(5 * 1000);
            Instance.BlackScreenTimer.Tick += OnUpdateAppIdler;
            Instance.BlackScreenTimer?.Start();
        }

        static bool OnUpdateAppIdler(object source, Timer.TickEventArgs e)
        {
            SerialLog.E(" EXIT IDLER");
            Application.Current.Exit();
            // Returning false stops the timer after this first tick; the exit request is already
            // under way by then.
            return false;
        }

        public void Start(AppControlReceivedEventArgs appControlArg)
        {
            var bundle = appControlArg.ReceivedAppControl;
            if (bundle == null)
                return;

            // Starts empty, so a request without extra data matches no branch and Start does
            // nothing further.
            string notiParam = "";
            if (bundle.ExtraData != null)
            {
                bundle.ExtraData.TryGet("launchstyle", out notiParam);
            }

            SerialLog.E("notiParam : " + notiParam);
            if (notiParam == "welcomestart")
            {
                IView welcomeView = new WelcomeView();
                welcomeView.Create();
                welcomeView.Show();
            }
            else if (notiParam == "welcomefinish")
            {
                return;
            }
            else if (notiParam == "blmarker")
            {
                string mode = "";
                // ExtraData needs no null check here, because reaching this branch requires the
                // TryGet above to have read "blmarker" from it.
                bundle.ExtraData.TryGet("mode", out mode);

                SerialLog.E("OnAppControlReceived : " + mode);

                IView bLMarkerView = new BLMarkerView();
                bLMarkerView.Create();
                bLMarkerView.Show(mode);
            }
            else if (notiParam == "blackscreen")
            {
                string mode = "";
                bundle.ExtraData.TryGet("mode", out mode);
                SerialLog.E("OnAppControlReceived : " + mode);

                // A missing mode leaves it null and matches neither branch; only "on" and "off" act.
                if (mode == "on")
                {
                    IView blackView = new BlackScreenView();
                    blackView.Create();
                    blackView.Show(mode);
                }
                else if (mode == "off")
                {
                    // "off" ends the whole process rather than hiding a view.
                    Application.Current.Exit();
                }
            }
        }

        /// <summary>
        /// Both helpers look up the same "am.input.mode" hint id. InitializeKeyHandling sets it to
        /// "normal" and grabs the keys; this one removes the hint and releases them, so the two
        /// work as a pair.
        /// </summary>
        void FinishKeyHandling()
        {
            uint MASTERKEY_ID = Window.Instance.GetAuxiliaryHintId("am.input.mode");
            Window.Instance.RemoveAuxiliaryHint(MASTERKEY_ID);
            UnRegisterDefaultKey();
        }

        void InitializeKeyHandling()
        {
            uint MASTERKEY_ID = Window.Instance.GetAuxiliaryHintId("am.input.mode");
            Window.Instance.SetAuxiliaryHintValue(MASTERKEY_ID, "normal");
            RegisterDefaultKey();
        }

        void UnRegisterDefaultKey()
        {
            // Uses the same key names and exclusive mode as RegisterDefaultKey, so each grab has a
            // matching release.
            Tizen.TV.NUI.TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86Exit", TVKeyGrabModes.GRAB_EXCLUSIVE);
            Tizen.TV.NUI.TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86Back", TVKeyGrabModes.GRAB_EXCLUSIVE);
            Tizen.TV.NUI.TVWindow.UnGrabKey(Tizen.NUI.Window.Instance, "XF86Home", TVKeyGrabModes.GRAB_EXCLUSIVE);
        }

        void RegisterDefaultKey()
        {
            Tizen.TV.NUI.TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86Exit", TVKeyGrabModes.GRAB_EXCLUSIVE);
            Tizen.TV.NUI.TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86Back", TVKeyGrabModes.GRAB_EXCLUSIVE);
            Tizen.TV.NUI.TVWindow.GrabKey(Tizen.NUI.Window.Instance, "XF86Home", TVKeyGrabModes.GRAB_EXCLUSIVE);
        }

        void HandleAppKey(object source, Window.KeyEventArgs e)
        {

            // Only presses are logged; no key is consumed or acted on here.
            if (e.Key.State == Key.StateType.Down)
            {
                SerialLog.E("################## Key Name : " + e.Key.KeyPressedName);
            }
        }
    }
}
