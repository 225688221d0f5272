// Written for the remote guide: the app class that starts it (its Main) and that the rest of the
// part counts on, which the part does not hold. It picks the guide configuration for the TV
// (Common.SC/ARK/AOT_CONFIG_FILE), builds the pages (PageManager.InitializePages), shows them on
// each launch, hands the window's keys and size to PageManager, and ends on EVENT_EXIT, going back
// to the app that opened the guide (called_app) for Common.EXIT_TO_SOURCE_ITEM.
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.remoteguide
{
    public class RemoteGuideApp : FluxApplication
    {
        private string callerAppId = null;
        private Timer exitTimer = null;

        public RemoteGuideApp() : base(WindowMode.Opaque)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            Logger.Info("OnCreate");
            ComponentEntry.Initialize();

            string configFile = Common.SC_CONFIG_FILE;
            if (Utils.IsArkTV())
            {
                configFile = Common.ARK_CONFIG_FILE;
            }
            else if (Utils.IsAOT())
            {
                configFile = Common.AOT_CONFIG_FILE;
            }
            Logger.Info("Guide config: " + configFile);
            Utils.InitializeConfigFile(configFile);
            PageManager.Instance.InitializePages(configFile);

            Window.Instance.KeyEvent += PageManager.Instance.OnKeyEvent;
            Window.Instance.Resized += OnWindowResized;
            EventMediator.On(Common.EVENT_EXIT, OnExitEvent);
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            string caller = null;
            e.ReceivedAppControl.ExtraData.TryGet("called_app", out caller);
            callerAppId = string.IsNullOrEmpty(caller) ? e.ReceivedAppControl.CallerApplicationId : caller;
            Logger.Info("OnAppControlReceived, caller: " + callerAppId);

            // A launch while the guide shows brings back its first page.
            if (PageManager.Instance.IsShow())
            {
                PageManager.Instance.RestorePagePos();
            }
            else
            {
                PageManager.Instance.CreateAndShow();
            }
        }

        private void OnWindowResized(object sender, Window.ResizedEventArgs e)
        {
            PageManager.Instance.WindowResized(e.WindowSize.Width, e.WindowSize.Height);
        }

        /// <summary>
        /// EVENT_EXIT: the exit mode (Common.EXIT_*) says where the user goes. For the source item
        /// the app that opened the guide is launched again without data, so it keeps the focus on
        /// the guide's item; the guide then ends after Common.EXIT_TIMER ms.
        /// </summary>
        private void OnExitEvent(object mode)
        {
            int exitMode = mode is int m ? m : Common.EXIT_ONLY;
            Logger.Info("Exit, mode " + exitMode + ", caller " + callerAppId);
            if (exitMode == Common.EXIT_TO_SOURCE_ITEM && !string.IsNullOrEmpty(callerAppId))
            {
                try
                {
                    AppControl.SendLaunchRequest(new AppControl { ApplicationId = callerAppId, Operation = AppControlOperations.Default });
                }
                catch (Exception ex)
                {
                    Logger.Error("Fail to launch " + callerAppId + ": " + ex.Message);
                }
            }
            if (exitTimer == null)
            {
                exitTimer = new Timer(Common.EXIT_TIMER);
                exitTimer.Tick += (s, e) =>
                {
                    Exit();
                    return false;
                };
                exitTimer.Start();
            }
        }

        protected override void OnTerminate()
        {
            Logger.Info("OnTerminate");
            EventMediator.Remove(Common.EVENT_EXIT, OnExitEvent);
            PageManager.Instance.Dispose();
            base.OnTerminate();
        }

        static void Main(string[] args)
        {
            new RemoteGuideApp().Run(args);
        }
    }
}
