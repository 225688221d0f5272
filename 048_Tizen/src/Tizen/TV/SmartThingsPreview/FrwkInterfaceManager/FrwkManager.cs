/*
 * Bridges the framework controller to the device manager and the SSO login state. A single lazily
 * created instance gets the controller, device manager and SSO manager singletons on first access.
 * InitFrwkManager then starts SSO, attaches a handler to each of the controller's eight events and
 * starts the controller. Each handler logs and forwards its payload to the device manager, and
 * login changes reach both sides through SsoChangeCB. The remaining public methods pass requests
 * straight to the controller.
 */
using SmartThingsPreview.Enum;
using System;
using Tizen.TV.GarvaVel;
using Tizen.TV.SmartThingsPreview.FrwkInterface;
using AppPreview = Tizen.Tv.App.CoBA.Components.SmartThingsPreview;
using PreviewLog = Tizen.Tv.App.CoBA.Components.SmartThingsPreview.PreviewLogger;
using System.Threading.Tasks;
using Tizen.TV.SmartThingsPreview.DeviceManager;
using Tizen.TV.System;

namespace Tizen.TV.SmartThingsPreview.FrwkInterfaceManager
{
    internal class FrwkManager
    {
        private FrameworkController frmkController;
        private DeviceManager.DeviceManager deviceManager;
        private static SsoManager ssoInstance;
        /// <summary>
        /// Set by the first InitFrwkManager and cleared by DeInitFrwkManager, so the controller is
        /// not started twice in a row.
        /// </summary>
        private bool isFrwkInitStatus = false;
        private static FrwkManager _fManagerinstance;
        /// <summary>
        /// Created on first access with no locking, so the constructor runs the controller's Init
        /// the first time any code reads Instance, including the SSO login callback.
        /// </summary>
        public static FrwkManager Instance
        {
            get
            {
                if (_fManagerinstance == null)
                {
                    _fManagerinstance = new FrwkManager();
                }
                return _fManagerinstance;
            }
        }
        private FrwkManager()
        {
            PreviewLog.Entry();
            // Init runs once per instance here, apart from InitController, which InitFrwkManager
            // calls later.
            frmkController = FrameworkController.GetInstance();
            frmkController.Init();
            deviceManager = DeviceManager.DeviceManager.GetDeviceManager;
            ssoInstance = SsoManager.GetSsoManager;
            PreviewLog.Exit();
        }
        public bool InitFrwkManager()
        {
            PreviewLog.Entry();
            // A repeat call returns false without touching SSO or the controller, so callers can
            // tell a first init from a duplicate.
            if (isFrwkInitStatus)
            {
                PreviewLog.Entry("isFrwkInitStatus is Already done");
                return false;
            }
            PreviewLog.Entry("Starting init ");
            isFrwkInitStatus = true;
            ssoInstance.InitSsoManager();
            // Handlers are attached before InitController so that events the controller raises
            // once started have a receiver.
            SubscriberControllerEvent();
            PreviewLog.Entry("Going to init Controller");
            frmkController.InitController();
            return true;
        }
        public void DeInitFrwkManager()
        {
            PreviewLog.Entry();
            // Does nothing if init never ran; the event handlers stay attached either way.
            if (isFrwkInitStatus)
            {
                PreviewLog.Info("Going to deinit Controller");
                frmkController.DeInitController();
                isFrwkInitStatus = false;
                PreviewLog.Info("Deinit Completed");
            }
            PreviewLog.Exit();
        }
        public void SsoChangeCB(bool bVal, string account)
        {
            PreviewLog.Entry();
            PreviewLog.Info($"Sso Login Changed {bVal}");
            // The device manager hears of the login change before the controller does.
            deviceManager.HandleSsoSinginStatus(bVal, account);
            frmkController.HandleSsoSiginChange(bVal);
            PreviewLog.Exit();
        }
        public void SubscriberControllerEvent()
        {
            PreviewLog.Entry();
            frmkController.ControllerEvent += ControllerEventstoApp;
            frmkController.DeviceFoundEvent += ControllerEventDeviceFoundtoApp;
            frmkController.DeviceUpdatedEvent += ControllerEventDeviceUpdatedtoApp;
            frmkController.DeviceRemoveEvent += ControllerEventDeviceRemovefromApp;
            frmkController.ModeFoundEvent += ControllerEventModeFoundtoApp;
            frmkController.ModeUpdatedEvent += ControllerEventModeUpdatedtoApp;
            frmkController.ModeRemoveEvent += ControllerEventModeRemovefromApp;
            frmkController.MainActionEvent += ControllerEventMainActionResult;
            PreviewLog.Exit();
        }
        private void ControllerEventstoApp(object sender, ControllerEventArgs e)
        {
            PreviewLog.Info($"New Event Receviced.{e.EventType}");
            // ST_SERVICE_READY writes 7 to the vconf key and then asks the controller for its
            // devices, while ST_SERVICE_NOT_READY writes 0 to the same key. The boot and update
            // list events go to different device manager methods, and any type not listed is only
            // logged as an error.
            switch (e.EventType)
            {
                case EventType.ST_SERVICE_READY:
                    System.Vconf.SetInt(AppPreview.Globals.DBNotiCountVconf, 7);
                    frmkController.GetDevicesfromFrwk();
                    break;
                case EventType.DEVICE_LIST_READY_ON_BOOT:
                    deviceManager.ProcessControllerEvent(e.EventType);
                    break;
                case EventType.DEVICE_LIST_UPDATE_EVENT:
                    deviceManager.ProcessUpdateEvent(e.EventType);
                    break;
                case EventType.ST_SERVICE_NOT_READY:
                    System.Vconf.SetInt(AppPreview.Globals.DBNotiCountVconf, 0);
                    break;
                default:
                    PreviewLog.Error($"Unhandled Case.{e.EventType}");
                    break;
            }
        }
        private void ControllerEventDeviceFoundtoApp(object sender, ControllerEventDeviceFound e)
        {
            PreviewLog.Info($"New Device Receviced.Send Device Found Event {e.IDevice}");
            deviceManager.DeviceAddedEvent(e.IDevice);
        }
        private void ControllerEventDeviceUpdatedtoApp(object sender, ControllerEventDeviceUpdated e)
        {
            PreviewLog.Info($"Device Updated Event Receviced.Send Device Updated Event {e.IDevice}");
            deviceManager.DeviceUpdatedEvent(e.IDevice);
        }
        private void ControllerEventDeviceRemovefromApp(object sender, ControllerEventDeviceRemoved e)
        {
            PreviewLog.Info("Device Deleted.Send Device Remove Event " + e.DeviceID);
            deviceManager.DeviceRemoveEvent(e.DeviceID);
        }
        private void ControllerEventModeFoundtoApp(object sender, ControllerEventModeFound e)
        {
            PreviewLog.Info($"New Mode Receviced.Send Mode Found Event {e.IMode}");
            deviceManager.ModeAddedEvent(e.IMode);
        }
        private void ControllerEventModeUpdatedtoApp(object sender, ControllerEventModeUpdated e)
        {
            PreviewLog.Info($"Mode Updated Event Receviced.Send Device Updated Event {e.IMode}");
            deviceManager.ModeUpdatedEvent(e.IMode);
        }
        private void ControllerEventModeRemovefromApp(object sender, ControllerEventModeRemoved e)
        {
            PreviewLog.Info("Mode Deleted.Send Device Remove Event " + e.ModeID);
            deviceManager.ModeRemoveEvent(e.ModeID);
        }
        private void ControllerEventMainActionResult(object sender, ControllerEventMainAction e)
        {
            PreviewLog.Info($"Main Action Result Id . {e.mainAction.Id} , Result {e.mainAction.Result}");
            // The login ID comes from SsoManager, which caches it during InitSsoManager and holds
            // null if that lookup failed.
            deviceManager.MainActionResult(ssoInstance.getLoginId(), e.mainAction.Id, e.mainAction.LocationId, e.mainAction.Result, e.mainAction.Type);
        }
        public void GetModeIcons()
        {
            frmkController.GetModeIcons();
        }
        public void GetDeviceIcons(AppPreview.IconInfo icon)
        {
            frmkController.GetDeviceIcons(icon);
        }
        public bool GetDeviceRoom(string devid, out IRoom room)
        {
            // Returns the controller's result; room is whatever the controller writes to its out
            // parameter.
            return frmkController.GetRoombyDevid(devid, out room);
        }
        public async Task<bool> DeviceMainActionRequestAsync(string deviceId)
        {
            // Awaits the controller's task and returns its bool; an exception from that task
            // propagates to the caller.
            return await frmkController.DeviceMainActionRequestAsync(deviceId);
        }
        public async Task<bool> AutomationMainActionRequestAsync(string modeId)
        {
            return await frmkController.AutomationMainActionRequestAsync(modeId);
        }
    }
}
