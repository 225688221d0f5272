using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;
using CustomIPC = Tizen.TV.Service.CoBA.Common.CustomIPC;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// A listener of the home's stub: told each request a BP app (a category's process) sends
    /// over the custom IPC (process = the sender's app id, funcName = the request's name).
    /// </summary>
    public interface IReceived
    {
        void Received(string process, string funcName, Bundle data);
    }

    /// <summary>
    /// The home's listening stub on the "DGP_STUB" port, which the BP apps' IPCProxy (147)
    /// connects to: each request (DBChanged, RequestLoadPage, UpdateAll, ShowMessageBox,
    /// ShowToastPopup, Pause, RequestMove, OnSelectedDone, CommonEvent) goes to the registered
    /// listeners on the main loop; IsServiceReady is answered at once from the core's ServiceManager.
    /// </summary>
    public class IPC_Stub : Singleton<IPC_Stub>
    {
        private const string Port = "DGP_STUB";

        internal static readonly string[] Requests =
        {
            "DBChanged", "RequestLoadPage", "UpdateAll", "ShowMessageBox", "ShowToastPopup",
            "Pause", "RequestMove", "OnSelectedDone", "CommonEvent",
        };

        private static CustomIPC.Stub.Stub stub;
        private readonly List<IReceived> listeners = new List<IReceived>();

        private IPC_Stub()
        {
        }

        /// <summary>Listens (once; a stopped stub listens again).</summary>
        public void Initialize()
        {
            if (stub != null && stub.IsListening())
            {
                return;
            }
            try
            {
                if (stub == null)
                {
                    stub = new CustomIPC.Stub.Stub(Port);
                }
                stub.Listen(typeof(Service));
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", s1: e.Message);
            }
        }

        public void RegisterListener(IReceived listener)
        {
            lock (listeners)
            {
                if (listener != null && !listeners.Contains(listener))
                {
                    listeners.Add(listener);
                }
            }
        }

        public void UnregisterListener(IReceived listener)
        {
            lock (listeners)
            {
                listeners.Remove(listener);
            }
        }

        internal void Dispatch(string process, string funcName, Bundle data)
        {
            FSLogger.InfoC("[%s1] %s2", s1: process, s2: funcName);
            IReceived[] current;
            lock (listeners)
            {
                current = listeners.ToArray();
            }
            foreach (IReceived listener in current)
            {
                try
                {
                    listener.Received(process, funcName, data);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>One connection's service: its requests are handed to the stub's listeners.</summary>
        private class Service : CustomIPC.Stub.ServiceBase
        {
            public Service()
            {
                RegisterFunction();
            }

            public override void OnConnected()
            {
                FSLogger.DebugC("connected: %s1", s1: Sender);
            }

            public override void OnTerminate()
            {
                Dispose();
            }

            public override void RegisterListener(CustomIPC.Stub.IPCListener listener)
            {
            }

            public override void UnregisterListener(CustomIPC.Stub.IPCListener listener)
            {
            }

            protected override void RegisterFunction()
            {
                foreach (string request in Requests)
                {
                    string name = request;
                    functionList.Add(name, bundle =>
                    {
                        // The sender's bundle is copied: it is freed when this call returns.
                        Bundle copy = bundle == null ? null : new Bundle(bundle.SafeBundleHandle);
                        string sender = Sender;
                        FSEventManager.Send<FSEventManager.Object>(o => IPC_Stub.GetInstance().Dispatch(sender, name, copy));
                        return null;
                    });
                }
                functionList.Add("IsServiceReady", bundle =>
                {
                    bundle.TryGetItem("SERVICE_COMMAND", out string command);
                    bool ready = Singleton<Tizen.TV.Service.CoBA.Core.ServiceManager>.GetInstance().IsServiceReady(command);
                    Bundle reply = new Bundle();
                    reply.AddItem(CommonKey.KEY_RETURN_VALUE, (ready ? 1 : 0).ToString(CultureInfo.InvariantCulture));
                    return reply;
                });
            }
        }
    }
}
