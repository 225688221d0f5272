/*
 * Hosts the page object that ties the app's framework and IR managers together and reacts to
 * app-control requests about IR devices. The constructor stores the synchronization context,
 * fetches both manager singletons and adds them to a dispose bag, so disposing the page also
 * disposes them. UIInit registers colour chips once and makes the window transparent. Run hands
 * the context to the framework manager, and Close stops it. An IR detection either exits the app
 * or shows a notification, and a control request turns a JSON payload into an IrDeviceParam that
 * is shown in an IRControlPopup.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using System.Reactive.Linq;

using STNUI = Tizen.NUI;

using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;

using SmartThingsPartialApp.Common;
using SmartThingsPartialApp.STComponent;
using SmartThingsPartialApp.STComponent.IRControl;
using SmartThingsPartialApp.STComponent.Popups;
using SmartThingsPartialApp.NotiManager;
using SmartThingsPartialApp.SmartThingsCore;
using SmartThingsPartialApp.SmartThingsCore.Enum;
using SmartThingsPartialApp.SmartThingsCore.IRDeviceManager;
using System.Collections.Immutable;


using IRUtils = SmartThingsPartialApp.STComponent.IRControl.IRUtils;
using TizenSTApi = Tizen.TV.GarvaVel;
using Newtonsoft.Json;

namespace SmartThingsPartialApp.STPage
{
    public class AppMainPage : IDisposable
    {
        private bool disposedValue = false; // 중복 호출을 검색하기 위하여

        private readonly TizenSynchronizationContext context;
        /// <summary>
        /// Holds the two manager singletons. Dispose(true) calls Close before disposing this bag,
        /// so the framework manager is still usable when it is closed.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        private bool isUIInit = false;

        private FrwkManager frwkManager;
        private IRManager irManager;

        public Boolean IsDisposed => disposedValue;

        public AppMainPage(TizenSynchronizationContext context)
        {
            this.context = context;
            Init();
        }

        private void Init()
        {
            Logger.Start();

            frwkManager = FrwkManager.GetInstance();
            disposeBag.Add(frwkManager);

            irManager = IRManager.GetInstance();
            disposeBag.Add(irManager);

        }

        public void UIInit()
        {
            Logger.Start();

            // Makes UIInit idempotent: a second call returns before the colour chips are
            // registered again.
            if (isUIInit)
            {
                Logger.Info("UI already Init. Break.");
                return;
            }

            Utility.ColorChipManager.RegisterColorChip();

            isUIInit = true;

            Window.Instance.BackgroundColor = Color.Transparent;
        }

        public void Run()
        {
            Logger.Start();

            // Needs the constructor to have run, since frwkManager is only assigned in Init.
            frwkManager.Run(context);
        }

        public void Close()
        {
            Logger.Start();

            frwkManager.Close();
        }

        public void Dispose()
        {
            Logger.Start();

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // disposedValue turns repeat calls into no-ops. Close and the bag are only run on the
            // disposing path, which Dispose() takes.
            if (!disposedValue)
            {
                if (disposing)
                {
                    Close();

                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }

        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();

            // On a key-down of XF86Back the app exits. The method returns false in every case, so
            // the event is never reported as handled.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    Logger.Info("Sample", "Back");
                    Application.Current.Exit();
                }

            }

            return false;
        }

        internal void HandleIRDeviceDetected(string sData, bool appStatus)
        {
            // InitIRManager is always called because it is the first operand. The app exits only
            // when it returns false and no IR notification is visible. If init fails while a
            // notification is already up, the app keeps running and nothing new is shown.
            if (!irManager.InitIRManager(sData, appStatus) && !NotiManager.NotiManager.IsIRNotiVisible)
            {
                Logger.Info("Exit app: ");
                Application.Current.Exit();
            }
            else
            {
                if (!NotiManager.NotiManager.IsIRNotiVisible)
                {
                    Logger.Info("Show detect Noti");
                    NotiManager.NotiManager.ShowIRDeviceDetectionNoti(appStatus);
                }
                else
                {
                    Logger.Info("Alredy shown");
                }
            }
        }

        internal void ShowIRControlPopup(int devState, ReceivedAppControl receivedAppControl)
        {
            string location = string.Empty;
            string roomName = string.Empty;
            String app_launched = string.Empty;
            String jsonData = string.Empty;

            receivedAppControl.ExtraData.TryGet("db_app_status", out app_launched);
            receivedAppControl.ExtraData.TryGet("data", out jsonData);

            // Location and room name are only read when devState is 3. For other states they reach
            // the popup as empty strings.
            if (devState == 3)
            {
                receivedAppControl.ExtraData.TryGet("location", out location);
                receivedAppControl.ExtraData.TryGet("roomName", out roomName);
            }


            Logger.Info("app_launched: " + app_launched + " jsonData: " + jsonData + " location: " + location + " roomName : " + roomName);


            var irDevice = ConvertIRDevice(jsonData);

            var irControlPopup = new IRControlPopup(
                devState,
                new List<TizenSTApi.IrDeviceParam> { irDevice },
                FocusManager.Instance.GetCurrentFocusView(),
                location,
                roomName);

            // appRunning is true only when db_app_status is exactly "AppLaunched".
            irControlPopup.appRunning = (app_launched == "AppLaunched");
            irControlPopup.Activate();
        }

        private TizenSTApi.IrDeviceParam ConvertIRDevice(String jsonData)
        {

            // Fields are read dynamically, so a missing member or a wrong type only fails at
            // runtime, when the value is assigned below.
            dynamic irObj = JsonConvert.DeserializeObject(jsonData);
            Logger.Info(string.Format("irObj: {0}", irObj));


            TizenSTApi.IrDeviceParam irDeviceParam = new TizenSTApi.IrDeviceParam();
            string d2dDeviceType = irObj.D2DDeviceType;
            irDeviceParam.Codeset = irObj.CodeSet;
            irDeviceParam.Name = irObj.Name;
            irDeviceParam.DeviceType = IRUtils.ConvertD2DToTypeString(d2dDeviceType);
            irDeviceParam.DetectionType = irObj.DetectionType;
            irDeviceParam.Visible = irObj.Visible;
            irDeviceParam.Index = irObj.Index;
            // The value goes through the IRControlState enum and then to int, so ControlState
            // holds the enum's numeric value.
            irDeviceParam.ControlState = (int)(IRControlState)irObj.IRControlState;

            Logger.Info(string.Format("irDeviceParam: {0}", irDeviceParam));
            return irDeviceParam;
        }
    }
}
