/*
 * A Tizen service application that passes lifecycle callbacks to each registered BPIMain, in
 * registration order. RegisterApp must run before the platform calls OnCreate, or that module
 * misses creation. App control requests are flattened into a string dictionary before modules see
 * them. Along the way, a "button" reply from the alert syspopup selects a message box button, and
 * a "__K_RPC_PORT" key starts the IPC stub and socket server. Termination first broadcasts
 * CoBAAppTerminateStart through BPIStateManager, then tears down the modules.
 */
using Tizen.Applications;
using System.Collections.Generic;
using System.Diagnostics;
using FSLog = Tizen.TV.Service.CoBA.Common.FSLogger;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using System;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    internal class ServiceApp : ServiceApplication
    {
        private delegate void idleCallbackFunctionDelegate();
        private global::System.Delegate idleEventDelegate;
        /// <summary>
        /// Every lifecycle override walks this list in the order RegisterApp added the modules.
        /// </summary>
        private List<BPIMain> apps;

        private ServiceApp serviceApp = null;
        private bool IsRegisterPowerCallBack = false;
        private MessageBox messageBox = null;

        public event BPIEventDelegate BpiEvent;

        private CheckShowStatusHandler ShowStatusHandler;

        public ServiceApp()
        {
            apps = new List<BPIMain>();
        }

        public void Init()
        {
            FSLog.Debug("");

        }

        public static Boolean FileExist(string str)
        {
            return global::System.IO.File.Exists(str);
        }

        public void RegisterApp(BPIMain app)
        {
            FSLog.Debug("");
            apps.Add(app);
        }

        protected override void OnCreate()
        {
            FSLog.Debug("[PERFORMANCE_TEST]: OnCreate");
            base.OnCreate();
            FSLog.Debug("[PERFORMANCE_TEST]: base.OnCreate");
            using (new CheckTime("CT:ServiceApp On Create"))
            {
                FSLog.Debug("[PERFORMANCE_TEST]:");
                Init();
                FSLog.Debug("[PERFORMANCE_TEST]: Init");
                // Modules are created inside the CheckTime scope and only after Init, so their
                // creation is timed together with it.
                apps.ForEach(s => s.OnCreate());
            }
            FSLog.Debug("[PERFORMANCE_TEST]: ServiceApp.OnCreate - END");
        }

        protected override void OnTerminate()
        {
            using (new CheckDeadlock("OnTerminate"))
            {
                FSLog.Debug("OnTerminate");
                // Listeners hear terminate-start before any module's OnTerminate runs, while
                // modules are still in place.
                Singleton<BPIStateManager>.GetInstance().SendBpiEvent(BPIEvent.CoBAAppTerminateStart);
                GC.SuppressFinalize(this);
                apps.ForEach(s => s.OnTerminate());
                // The base handler runs last, after every module has been told to terminate.
                base.OnTerminate();
            }
        }

        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            FSLog.Debug("OnLowMemory ");
            // Unlike the locale handler, modules are notified here before the base handler runs.
            apps.ForEach(s => s.OnLowMemory());
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            FSLog.Debug("OnLocaleChanged ");
            base.OnLocaleChanged(e);
            // The base handler runs first, and a null Locale reaches the modules as null rather
            // than throwing.
            apps.ForEach(s => s.OnLocaleChanged(e.Locale?.ToString()));
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            FSLog.Debug("Service .OnAppControlReceived");
            base.OnAppControlReceived(e);
            var receivedApp = e.ReceivedAppControl;
            AppControlEventArgs arg = new AppControlEventArgs();
            arg.receivedApp = receivedApp;
            arg.CallerAppId = receivedApp?.CallerApplicationId;
            var list = e.ReceivedAppControl?.ExtraData;
            arg.control = new global::System.Collections.Generic.Dictionary<string, string>();
            // A request without extra data skips the loop, and modules still receive an empty
            // dictionary.
            if (list?.GetKeys() != null)
            {
                foreach (string key in list?.GetKeys())
                {
                    string value = null;
                    // If the lookup fails, value stays null and is still added under its key.
                    list.TryGet(key, out value);
                    FSLog.Debug("=========> {0}, {1}", key, value);
                    arg.control.Add(key, value);

                    // A button reply is acted on only when the caller id matches the alert
                    // syspopup; other callers only get the key copied.
                    if (key == "button" && receivedApp?.CallerApplicationId == "org.tizen.alert-syspopup")
                    {
                        OnMessageBoxSelect(value);
                    }

                    if (key == "__K_RPC_PORT")
                    {
                        // The IPC stub is initialized before the socket server, and this happens
                        // on every request that carries the key.
                        Singleton<IPCStub>.GetInstance().Initialize();
                        Singleton<SocketServer>.GetInstance().Initialize();
                    }
                }
            }
            

            // Modules get the argument only after all keys are processed, so the button and RPC
            // side effects above have already happened.
            apps.ForEach(s => s.OnAppControlReceived(arg));
        }

        public void SetServiceAppHander(ref ServiceApp app)
        {
            this.serviceApp = app;
        }

        public void TriggerBpiEvent(BPIEvent e)
        {
            // With no subscribers the null-conditional makes this a no-op.
            this.BpiEvent?.Invoke(e);
        }

        public void SetMessageBoxInstance(MessageBox messageBox)
        {
            this.messageBox = messageBox;
        }

        /// <summary>
        /// A reply of "0" runs the first listed button's handler and "1" the second; any other
        /// value throws. Every exception in this method, including indexing past the button list,
        /// is logged and swallowed, so a bad reply never reaches OnAppControlReceived.
        /// </summary>
        private void OnMessageBoxSelect(string value)
        {
            try
            {
                FSLog.Debug("OnMessageBoxSelect: button index: {0}", value);
                // Until SetMessageBoxInstance supplies a box, button replies are ignored.
                if (messageBox == null)
                    return;
                switch (value)
                {
                    case "0":
                        {
                            MessageBox.Button.ButtonSelectHandler handler = this.messageBox.ListButtons()[0].Handler();
                            handler?.Invoke();
                        }
                        break;
                    case "1":
                        {
                            MessageBox.Button.ButtonSelectHandler handler = this.messageBox.ListButtons()[1].Handler();
                            handler?.Invoke();
                        }
                        break;
                    default:
                        throw new Exception("It is not supported ask to alert-syspopup");
                }
            } catch(Exception e)
            {
                FSLog.Exception(e);
            }
        }
    }
}
