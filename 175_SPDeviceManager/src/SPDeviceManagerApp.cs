using System;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using SPDeviceManager.Configs;
using SPDeviceManager.Controls;
using SPDeviceManager.Managers;
using SPDeviceManager.Service.MSF;
using static SPDeviceManager.Configs.Enums;

namespace SPDeviceManager
{
    /// <summary>
    /// The panel service app: a transparent window over the TV that the phone drives on the MSF
    /// channel /sec/tv/appdata/sdm. Starting creates the power, picture, view, key and channel
    /// singletons and sets them going; extra data of an app control are debug commands.
    /// </summary>
    class SPDeviceManagerApp : NUIApplication
    {
        private static SPDeviceManagerApp app;

        protected override void OnCreate()
        {
            base.OnCreate();
            FSLogger.Error("OnCreate");

            Singleton<ResourceCtrl>.GetInstance().SetSharedResPath(app?.ApplicationInfo.SharedResourcePath);
            Singleton<PowerManager>.GetInstance().Initialize();
            Singleton<PictureControl>.GetInstance();
            Singleton<ViewControl>.GetInstance().Initialize();
            Singleton<KeyControl>.GetInstance().Initialize();
            Singleton<MSFManager>.GetInstance().Initialize();
            Singleton<PowerManager>.GetInstance().ChangeState(POWER_STATE.RESUME);
        }

        /// <summary>Each extra data pair is a debug command (key) with its value, run once the channel is up.</summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            Singleton<PowerManager>.GetInstance().ChangeState(POWER_STATE.RESUME);

            if (Singleton<MSFManager>.GetInstance().Connect() == false)
            {
                FSLogger.Error("isConnected is false. skip OnAppControlReceived");
                return;
            }

            var extraData = e.ReceivedAppControl?.ExtraData;
            foreach (var key in extraData?.GetKeys() ?? Enumerable.Empty<string>())
            {
                extraData.TryGet(key, out string value);
                Singleton<DebugCmdControl>.GetInstance().ParseDebugCmd(key, value);
            }
        }

        protected override void OnPause()
        {
            Singleton<PowerManager>.GetInstance().ChangeState(POWER_STATE.PAUSE);
            base.OnPause();
        }

        protected override void OnResume()
        {
            Singleton<PowerManager>.GetInstance().ChangeState(POWER_STATE.RESUME);
            base.OnResume();
        }

        protected override void OnTerminate()
        {
            FSLogger.Error("OnTerminate");
            Singleton<PowerManager>.GetInstance().ChangeState(POWER_STATE.TERMINATE);
            Singleton<MSFManager>.GetInstance().Disconnect();
            Singleton<KeyControl>.GetInstance().Terminate();
            Singleton<ViewControl>.GetInstance().DisposeAll();
            FSParallelThread.Finish();
            base.OnTerminate();
        }

        static void Main(string[] args)
        {
            FSEventManager.Initialize();
            FSLogger.Initialize(Constants.PACKAGE_NAME, Constants.LOG_TAG, Constants.FILELOG_NAME, "");
            FSParallelThread.Initialize(4);

            app = new SPDeviceManagerApp();
            app.Run(args);
            app.Dispose();
            app = null;
        }
    }
}
