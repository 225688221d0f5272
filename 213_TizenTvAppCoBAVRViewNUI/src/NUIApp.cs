/*
 * Runs the remote's transparent window and relays each Tizen life-cycle callback to the registered
 * BPIMains, in registration order, and then to AppEntry or EventMgr. Hidden is changed only by
 * Show and Hide, and ImplNUI reads it for IsOnScreen. An app-control request is turned into a
 * key/value map and given to the BPIMains. Its values are then copied into EntryParameters, with
 * the previous values kept in the pre* fields. AppEntry starts a pad only when KeyPadCheck accepts
 * the command.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// The virtual remote's application: it hands each life-cycle step to the registered BPIMains
    /// (the program first, then CoBA's main) and to the remote's own entry (AppEntry): a launch
    /// request's extra data become the launch's fields, a "hide" command closes the pad, any
    /// other request picks and shows a pad. The remote starts hidden (it is preloaded); a resume
    /// shows the window only when the show-status handler allows it.
    /// </summary>
    internal class NUIApp : FluxApplication
    {
        /// <summary>
        /// Every life-cycle step goes to these in the order they were registered; none is ever
        /// removed.
        /// </summary>
        private readonly List<BPIMain> apps = new List<BPIMain>();
        /// <summary>
        /// Null until set; while it is null, OnResume always shows the window.
        /// </summary>
        private CheckShowStatusHandler showStatusHandler;

        /// <summary>
        /// Starts true, matching OnCreate, which hides the window before anything is shown.
        /// </summary>
        public bool Hidden { get; private set; } = true;

        public NUIApp() : base(NUIApplication.WindowMode.Transparent)
        {
        }

        public void RegisterApp(BPIMain app)
        {
            apps.Add(app);
        }

        public void SetCheckShowStatusHandler(CheckShowStatusHandler handler)
        {
            showStatusHandler = handler;
        }

        protected override void OnCreate()
        {
            CommLogger.Error("[PERFORMANCE_TEST] NUIApp.OnCreate");
            base.OnCreate();
            // The window is hidden before the BPIMains and AppEntry start, so nothing is visible
            // until a request or a resume shows it.
            Window.Instance.Hide();
            apps.ForEach(s => s.OnCreate());
            // C# cannot pass this by ref, so a local copy is handed to OnInit.
            NUIApp app = this;
            AppEntry.Instance.OnInit(ref app);
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            CommLogger.Error("NUIApp.OnAppControlReceived");
            base.OnAppControlReceived(e);

            // A missing ReceivedAppControl gives a null caller id and an empty map.
            var args = new AppControlEventArgs();
            args.receivedApp = e.ReceivedAppControl;
            args.CallerAppId = e.ReceivedAppControl?.CallerApplicationId;
            args.control = new Dictionary<string, string>();
            var extra = e.ReceivedAppControl?.ExtraData;
            if (extra?.GetKeys() != null)
            {
                foreach (string key in extra.GetKeys())
                {
                    extra.TryGet(key, out string value);
                    args.control[key] = value;
                }
            }
            // The BPIMains get the request before EntryParameters change, so during this call
            // those fields still hold the previous launch.
            apps.ForEach(s => s.OnAppControlReceived(args));

            // The previous launch's fields are saved before InitPara runs. TryGetValue writes null
            // when a key is missing, so a key absent from the request leaves its field null.
            EntryParameters.preAppId = EntryParameters.appID;
            EntryParameters.preCmd = EntryParameters.cmd;
            EntryParameters.preContext = EntryParameters.context;
            EntryParameters.preType = EntryParameters.type;
            AppEntry.Instance.InitPara();
            args.control.TryGetValue("type", out EntryParameters.type);
            args.control.TryGetValue("cmd", out EntryParameters.cmd);
            args.control.TryGetValue("context", out EntryParameters.context);
            args.control.TryGetValue("force_exit", out EntryParameters.force_exit);
            args.control.TryGetValue("launch_mode", out EntryParameters.launch_mode);
            args.control.TryGetValue("pretype", out EntryParameters.pretype);
            args.control.TryGetValue("tts", out EntryParameters.tts);
            EntryParameters.appID = args.CallerAppId;
            // When KeyPadCheck rejects the command, the parameters are stored and no pad is
            // started.
            if (KeyPadCheck.CheckCmd(EntryParameters.cmd))
            {
                AppEntry.Instance.OnStart();
            }
        }

        protected override void OnResume()
        {
            CommLogger.Error("NUIApp.OnResume");
            base.OnResume();
            apps.ForEach(s => s.OnResume());
            EventMgr.Instance.OnAppResumeHandlerEvent();

            // Only an explicit false of the handler keeps the remote hidden.
            if (showStatusHandler?.Invoke() == false)
            {
                CommLogger.Error("ShowStatus false, keep hidden");
                return;
            }
            // Show also raises the window and sends OnShow to the BPIMains.
            Show();
        }

        protected override void OnPause()
        {
            CommLogger.Error("NUIApp.OnPause");
            // The window is hidden only while shown, so the BPIMains get at most one OnHide before
            // their OnPause.
            if (!Hidden)
            {
                Hide();
            }
            apps.ForEach(s => s.OnPause());
            EventMgr.Instance.OnAppPauseHandlerEvent();
            base.OnPause();
        }

        protected override void OnTerminate()
        {
            CommLogger.Error("NUIApp.OnTerminate");
            apps.ForEach(s => s.OnTerminate());
            // AppEntry ends only after every BPIMain has had OnTerminate, and OnEnd runs before
            // OnDestory.
            AppEntry.Instance.OnEnd();
            AppEntry.Instance.OnDestory();
            base.OnTerminate();
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            apps.ForEach(s => s.OnLowMemory());
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);
            // A null Locale reaches the BPIMains as null.
            apps.ForEach(s => s.OnLocaleChanged(e.Locale?.ToString()));
        }

        public void Show()
        {
            // Hidden is updated before the BPIMains' OnShow runs, so they already see the new
            // state.
            Hidden = false;
            Window.Instance.Show();
            Window.Instance.Raise();
            apps.ForEach(s => s.OnShow());
        }

        public void Hide()
        {
            Hidden = true;
            // Hiding also lowers the window, the reverse of the raise in Show.
            Window.Instance.Hide();
            Window.Instance.Lower();
            apps.ForEach(s => s.OnHide());
        }
    }
}
