/*
 * Runs a transparent TV overlay application that shows a shortcut panel and exits as soon as it
 * leaves the foreground. OnCreate sizes the window, builds BaseView and grabs the navigation keys.
 * A worker thread then posts BaseView.LateInit back through a TizenSynchronizationContext.
 * OnResume calls LateInit itself if that post has not run yet, and InitDone stops the two paths
 * from both calling it. Pause, a Terminated view event and the ambient check all end in Exit, and
 * OnTerminate disposes TvService and releases the keys.
 */
using System;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.NUI;
using Tizen.TV.System.Manager;
using Tizen.System;
using NUI = Tizen.NUI;

namespace Shortcut
{
    class Program : TVUIApplication
    {
        private Views.BaseView BaseView;
        private Thread InitThread;
        /// <summary>
        /// Set once BaseView.LateInit has run, either by the posted callback or by the OnResume
        /// fallback; both check it first, so neither calls LateInit after the other already has.
        /// </summary>
        private bool InitDone = false;

        public Program() : base("", NUI.NUIApplication.WindowMode.Transparent)
        {
        }

        /// <summary>
        /// Exits and returns true only when AppService.CheckAmbient reports the ambient app; the
        /// ambient-mode check only writes a log entry. OnResume and OnAppControlReceived return
        /// early on true.
        /// </summary>
        private bool CheckAmbient()
        {
            bool ret = false;

            if (Service.AppService.CheckAmbient())
            {
                Service.Logger.Info("Exit: AmbientApp is running");
                ret = true;
            }

            if (Deviced.GetAmbientMode() != AmbientMode.Off)
            {
                Service.Logger.Info("Exit: AmbientMode is activated");
            }

            if (ret) Exit();

            return ret;
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            Service.Logger.Info("OnCreate");

            // If Initialize throws, the error is logged and the worker thread is never started, so
            // InitThread stays null and OnResume skips the LateInit fallback.
            try
            {
                Initialize();

                InitThread = new Thread(OnLateInit);
                InitThread.Start();
            }
            catch (Exception e)
            {
                Service.Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Runs on InitThread and only posts the LateInit call, so BaseView is touched inside the
        /// posted callback rather than on this worker thread.
        /// </summary>
        private void OnLateInit()
        {
            try
            {
                SynchronizationContext context = new TizenSynchronizationContext();
                context.Post((param) =>
                {
                    if (InitDone) return;
                    BaseView.LateInit();
                    InitDone = true;
                }, null);
            }
            catch (Exception e)
            {
                Service.Logger.Error(e.Message);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            Service.Logger.Info("OnResume");

            if (CheckAmbient()) return;

            // Covers a worker that has finished while the posted LateInit has not run yet:
            // LateInit is called here and InitDone is set, so the posted callback returns at once
            // when it runs later.
            if (InitThread != null)
            {
                if (!InitThread.IsAlive && !InitDone)
                {
                    Service.Logger.Debug("thread is not alive but LateInit was not called!!");
                    BaseView.LateInit();
                    InitDone = true;
                }
            }

            Service.AppManager.Run();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);

            Service.Logger.Info("OnAppControlReceived");

            if (CheckAmbient()) return;
        }

        /// <summary>
        /// Leaving the foreground ends the app instead of suspending it: Hide pauses the view and
        /// the manager, then exits.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();

            Service.Logger.Info("Exit: Pause");

            Hide();
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();

            Service.Logger.Info("OnTerminate");
            Service.TvService.Instance.Dispose();
            UnregisterKey();
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            base.OnLocaleChanged(e);

            Data.ConfigData.SetLocale();
        }

        private void Initialize()
        {
            Data.ConfigData.Init();

            // The window covers a 1920x1080 screen with a transparent background. BaseView is
            // placed at y=156 with a height of 768, leaving 156 pixels above and below it (156 +
            // 768 + 156 = 1080), so it sits vertically centred.
            NUI.Size2D windowSize = new NUI.Size2D(1920, 1080);
            NUI.Position2D windowPosition = new NUI.Position2D(0, 0);
            NUI.Window.Instance.BackgroundColor = new NUI.Color(0, 0, 0, 0);
            NUI.Window.Instance.WindowSize = windowSize;
            NUI.Window.Instance.WindowPosition = windowPosition;

            // A transparent view replaces the focus indicator, so moving focus draws no default
            // highlight.
            NUI.BaseComponents.View focusIndicatorView = new NUI.BaseComponents.View();
            focusIndicatorView.BackgroundColor = new NUI.Color(0, 0, 0, 0);
            NUI.FocusManager.Instance.FocusIndicator = focusIndicatorView;

            Service.TtsService.Instance.Create();

            BaseView = new Views.BaseView()
            {
                Size2D = new NUI.Size2D(1920, 768),
                Position2D = new NUI.Position2D(0, 156),
                BackgroundImage = Data.Resource.GetImageResource(Data.Resource.Name.shortcut_bg),
                Focusable = true
            };
            NUI.Window.Instance.GetDefaultLayer().Add(BaseView);

            // BaseView is on the default layer before Init runs. ViewEvent is hooked here so that
            // a Terminated event from the view reaches Hide.
            BaseView.Init();
            BaseView.ViewEvent += OnViewEvent;

            RegisterKey();

            /* Service Init */
            Service.AppManager.Init(this, 60000);
        }

        /// <summary>
        /// Grabs seven remote keys exclusively and at the topmost position for this window.
        /// UnregisterKey releases the same seven keys with the same modes on terminate, so the two
        /// lists must be kept in step.
        /// </summary>
        private void RegisterKey()
        {
            TVWindow.GrabKey(NUI.Window.Instance, "Up", TVKeyGrabModes.Exclusive | TVKeyGrabModes.TopmostPosition);
            TVWindow.GrabKey(NUI.Window.Instance, "Down", TVKeyGrabModes.Exclusive | TVKeyGrabModes.TopmostPosition);
            TVWindow.GrabKey(NUI.Window.Instance, "Left", TVKeyGrabModes.Exclusive | TVKeyGrabModes.TopmostPosition);
            TVWindow.GrabKey(NUI.Window.Instance, "Right", TVKeyGrabModes.Exclusive | TVKeyGrabModes.TopmostPosition);
            TVWindow.GrabKey(NUI.Window.Instance, "Return", TVKeyGrabModes.Exclusive | TVKeyGrabModes.TopmostPosition);
            TVWindow.GrabKey(NUI.Window.Instance, "XF86Back", TVKeyGrabModes.Exclusive | TVKeyGrabModes.TopmostPosition);
            TVWindow.GrabKey(NUI.Window.Instance, "XF86PlayBack", TVKeyGrabModes.Exclusive | TVKeyGrabModes.TopmostPosition);
        }

        private void UnregisterKey()
        {
            TVWindow.UnGrabKey(NUI.Window.Instance, "Up", TVKeyGrabModes.Exclusive | TVKeyGrabModes.TopmostPosition);
            TVWindow.UnGrabKey(NUI.Window.Instance, "Down", TVKeyGrabModes.Exclusive | TVKeyGrabModes.TopmostPosition);
            TVWindow.UnGrabKey(NUI.Window.Instance, "Left", TVKeyGrabModes.Exclusive | TVKeyGrabModes.TopmostPosition);
            TVWindow.UnGrabKey(NUI.Window.Instance, "Right", TVKeyGrabModes.Exclusive | TVKeyGrabModes.TopmostPosition);
            TVWindow.UnGrabKey(NUI.Window.Instance, "Return", TVKeyGrabModes.Exclusive | TVKeyGrabModes.TopmostPosition);
            TVWindow.UnGrabKey(NUI.Window.Instance, "XF86Back", TVKeyGrabModes.Exclusive | TVKeyGrabModes.TopmostPosition);
            TVWindow.UnGrabKey(NUI.Window.Instance, "XF86PlayBack", TVKeyGrabModes.Exclusive | TVKeyGrabModes.TopmostPosition);
        }

        /// <summary>
        /// Only Terminated is handled; every other view event type is ignored.
        /// </summary>
        void OnViewEvent(object obj, Views.BaseView.ViewEventArgs e)
        {
            switch (e.EventType)
            {
                case Views.BaseView.ViewEventType.Terminated:
                    {
                        Service.Logger.Info("Exit: Event");
                        Hide();
                        break;
                    }
            }
        }

        /// <summary>
        /// Shared exit path for OnPause and the Terminated view event. BaseView.OnPause runs first,
        /// then AppManager.Pause, then Exit.
        /// </summary>
        public void Hide()
        {
            BaseView.OnPause();
            Service.AppManager.Pause();
            Exit();
        }

        /// <summary>
        /// The app is disposed in finally even if Run throws. The null check covers a constructor
        /// that throws before app is assigned.
        /// </summary>
        static void Main(string[] args)
        {
            Program app = null;
            try
            {
                app = new Program();
                app.Run(args);
            }
            finally
            {
                if (app != null)
                    app.Dispose();
            }
        }
    }
}
