using System.Collections.Generic;
using System.Globalization;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.CustomIPC;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>
    /// The home's IPC proxies to the BP apps, one a stub app id. stubAppID is the BP app of the
    /// page shown now (set by ProxyInit); IPC_Proxy stores events only for that app while the link
    /// is down.
    /// </summary>
    public class IPCManager : Singleton<IPCManager>
    {
        internal string stubAppID = null;
        private readonly Dictionary<string, IPC_Proxy> proxies = new Dictionary<string, IPC_Proxy>();

        private IPCManager()
        {
        }

        /// <summary>The BP app of the shown page: its proxy is made now, and it becomes the current stub app.</summary>
        public void ProxyInit(string appId)
        {
            FSLogger.DebugC("ProxyInit %s1", s1: appId);
            if (string.IsNullOrEmpty(appId))
            {
                return;
            }
            stubAppID = appId;
            GetProxy(appId);
        }

        private IPC_Proxy GetProxy(string appId)
        {
            lock (proxies)
            {
                if (!proxies.TryGetValue(appId, out IPC_Proxy proxy))
                {
                    proxy = new IPC_Proxy(appId);
                    proxies.Add(appId, proxy);
                }
                return proxy;
            }
        }

        /// <summary>Tells the BP app that owns the entity (uid) of the component that it was selected.</summary>
        public void SendOnSelected(string uid, string bpAppID, string componentID)
        {
            if (string.IsNullOrEmpty(bpAppID))
            {
                FSLogger.ErrorC("bpAppID is null or empty.");
                return;
            }
            using (Bundle bundle = new Bundle())
            {
                bundle.AddItem(CommonKey.KEY_FIRST_PARAM, uid ?? "");
                bundle.AddItem(CommonKey.KEY_SECOND_PARAM, componentID ?? "");
                bundle.AddItem("RemoteType", ((int)KeyChecker.GetInstance().LastInputRemoteType).ToString(CultureInfo.InvariantCulture));
                GetProxy(bpAppID).Send(IPCEvent.OnSelected.ToString(), bundle);
            }
        }

        /// <summary>
        /// The view database of the current stub app (ProxyInit's): the checked path the home's
        /// presentation reads (/home/owner/apps_rw/&lt;app&gt;/shared/trusted/sqlite.db); null before ProxyInit.
        /// </summary>
        public string DBPath()
        {
            return string.IsNullOrEmpty(stubAppID) ? null : "/home/owner/apps_rw/" + stubAppID + "/shared/trusted/sqlite.db";
        }

        /// <summary>
        /// The button chosen in a message box the BP app asked for (ShowMessageBox) goes back to
        /// it: the box's id and the button's index (its InvokeMsgBoxButtonCB runs the button's handler).
        /// </summary>
        public void InvokeMsgBoxButtonCB(int msgBoxID, int buttonIndex, string bpAppID)
        {
            if (string.IsNullOrEmpty(bpAppID))
            {
                FSLogger.ErrorC("bpAppID is null or empty.");
                return;
            }
            using (Bundle bundle = new Bundle())
            {
                bundle.AddItem(CommonKey.KEY_FIRST_PARAM, msgBoxID.ToString(CultureInfo.InvariantCulture));
                bundle.AddItem(CommonKey.KEY_SECOND_PARAM, buttonIndex.ToString(CultureInfo.InvariantCulture));
                GetProxy(bpAppID).Send("InvokeMsgBoxButtonCB", bundle);
            }
        }

        /// <summary>
        /// A BPI event, by its name, to the BP app: its IPC service (147's IPCService) passes it on to
        /// the app's listeners. While the link is down it is stored for the current stub app and the
        /// sidebar (IPC_Proxy.NotifyBPIEvent), dropped for another app.
        /// </summary>
        public void NotifyBPIEvent(string eventName, string bpAppID)
        {
            if (string.IsNullOrEmpty(bpAppID))
            {
                FSLogger.ErrorC("bpAppID is null or empty.");
                return;
            }
            using (Bundle bundle = new Bundle())
            {
                bundle.AddItem(CommonKey.KEY_FIRST_PARAM, eventName);
                GetProxy(bpAppID).NotifyBPIEvent(IPCEvent.OnBPIEvent, bundle);
            }
        }

        /// <summary>A free-form event (its pairs as the bundle's items) to the BP app.</summary>
        public void SendCommonEvent(Dictionary<string, string> data, string bpAppID)
        {
            if (string.IsNullOrEmpty(bpAppID) || data == null)
            {
                return;
            }
            using (Bundle bundle = new Bundle())
            {
                foreach (var pair in data)
                {
                    bundle.AddItem(pair.Key, pair.Value ?? "");
                }
                GetProxy(bpAppID).Send(IPCEvent.CommonEvent.ToString(), bundle);
            }
        }
    }
}
