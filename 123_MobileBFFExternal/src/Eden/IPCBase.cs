/*
 * Holds one RPC-port proxy link to another app and sends named string requests over it. A subclass
 * sets APP_ID in its constructor. Connect then builds a fresh proxy for APP_ID on the fixed port,
 * and the proxy's Connected, Disconnected and Rejected events move _connected between 0 (down), 2
 * (attempt pending) and 1 (up). GetEdenData and SetSelectedItem send only when _connected is 1,
 * going through SendSync, which wraps the id in a Bundle and reads the reply value. Connect and
 * Dispose serialize on a static lock shared by every subclass instance, and the public request
 * methods are also synchronized on the instance.
 */
using System;
using System.Runtime.CompilerServices;
using Tizen;
using Tizen.Applications;
using Tizen.Applications.RPCPort;
using tvie=Tizen.TV.Service.CoBA.Common.CustomIPC;
using Proxy=Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy;

namespace MobileBFF.External.Eden
{
    public abstract class IPCBase
    {
        /// <summary>
        /// Port name given with APP_ID to each new proxy; it is the same for every subclass.
        /// </summary>
        protected static readonly string PORT = "MOBILE_BFF_PORT";
        /// <summary>
        /// Target app id: it is null here and must be set by the subclass constructor before
        /// Connect, since it goes straight into the proxy constructor.
        /// </summary>
        protected string APP_ID;
        /// <summary>
        /// Static, so Connect and Dispose on any IPCBase-derived instance wait on each other, not
        /// only calls made on one instance.
        /// </summary>
        protected static readonly object _lock = new object();
        protected tvie.Proxy.Proxy _proxy;
        protected const string Tag = "MobileBFF.External";
        /// <summary>
        /// Callback kept from the latest Connect call: it gets 1 from OnConnected, 0 when Connect
        /// throws, and 1 when already connected, while disconnect and reject never call it.
        /// </summary>
        protected Action<int> _readyToUse;
        /// <summary>
        /// Connection state: 0 not connected, 2 while a Connect attempt waits on the proxy, 1 after
        /// OnConnected.
        /// </summary>
        public int _connected { get; set; }


        public override string ToString()
        {
            return "{{ APP_ID :: " + APP_ID + "  Connection State :: " + _connected.ToString() + "}}";
        }

        /// <summary>
        /// Synchronized locks this instance, and the static _lock inside also serializes this call
        /// against other instances and against Dispose.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public void Connect(Action<int> readyToUse)
        {
            Log.Info(Tag, $"{this} [-Connect-]");
            _readyToUse = readyToUse;
            // A live connection is reused rather than rebuilt, and the new callback still gets 1
            // at once.
            if (_connected == 1)
            {
                Log.Fatal(Tag, "MobileBFFIPC Already Connected");
                _readyToUse?.Invoke(_connected);
                return;
            }
            lock (_lock)
            {
                try
                {
                    Log.Fatal(Tag, "Lock acquired while connect");
                    _connected = 2;

                    // The old proxy is unhooked before disposal, so its late events cannot change
                    // _connected while the new proxy is in use.
                    if (_proxy != null)
                    {
                        Log.Fatal(Tag, "Trying to connect to RPC");
                        _proxy.Connected -= OnConnected;
                        _proxy.Disconnected -= OnDisconnected;
                        _proxy.Rejected -= OnRejected;
                        _proxy.Dispose();
                        _proxy = null;
                    }
                    Log.Fatal(Tag, "appID : " + APP_ID + " Port : " + PORT);
                    _proxy = new Proxy.Proxy(APP_ID, PORT);
                    _proxy.Connected += OnConnected;
                    _proxy.Disconnected += OnDisconnected;
                    _proxy.Rejected += OnRejected;
                    Log.Fatal(Tag, "proxy.connect");
                    // Connect returns before the link is up: the result arrives later through
                    // OnConnected or OnRejected, and _connected stays 2 until then.
                    _proxy.Connect();
                }
                catch (Exception e)
                {
                    Log.Debug(Tag, $"MobileBFFIPC - Exception {e}");
                    // The failed attempt ends not connected, and readyToUse hears that 0.
                    _connected = 0;
                    _readyToUse?.Invoke(_connected);
                }
                Log.Info(Tag, $"Connect : {_proxy?.GetHashCode()}");
            }
        }

        private void OnConnected(object sender, System.EventArgs e)
        {
            Log.Fatal(Tag, $"{this} OnConnected");
            _connected = 1;
            _readyToUse?.Invoke(_connected);
        }

        /// <summary>
        /// Resets only the state: the next GetEdenData returns null and the next SetSelectedItem
        /// throws without sending.
        /// </summary>
        private void OnDisconnected(object sender, System.EventArgs e)
        {
            Log.Info(Tag, $"{this} OnDisconnected");
            _connected = 0;
        }

        private void OnRejected(object sender, System.EventArgs e)
        {
            Log.Info(Tag, $"{this} OnRejected");
            _connected = 0;
        }

        /// <summary>
        /// Unhooks and releases the proxy under the shared lock and sets the state to 0, so Connect
        /// can later build a new proxy. This public method also fulfils IDisposable for the
        /// subclasses that declare it.
        /// </summary>
        public void Dispose()
        {
            Log.Info(Tag, $"{this} [Dispose]");
            lock (_lock)
            {
                if (_proxy != null)
                {
                    Log.Info(Tag, $"Dispose : {_proxy.GetHashCode()}");
                    _proxy.Connected -= OnConnected;
                    _proxy.Disconnected -= OnDisconnected;
                    _proxy.Rejected -= OnRejected;
                    _proxy.Dispose();
                    _proxy = null;
                }
                _connected = 0;
            }
        }

        /// <summary>
        /// Sends request with id under the first-param key and returns the reply's return-value
        /// item, or null when there is no proxy. An InvalidIOException is rethrown only when the
        /// state was 1, after the state drops to 0; otherwise it is swallowed and null is returned.
        /// Any other exception also sets the state to 0 and is rethrown.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        private string SendSync(string request, string id)
        {

            Log.Info(Tag, $"{this} SendSync : {request} / {id}");

            string data = null;

            Bundle param = new Bundle();
            param.AddItem(Tizen.TV.Service.CoBA.Common.CustomIPC.CommonKey.KEY_FIRST_PARAM, id);
            try
            {
                if (_proxy != null)
                {
                    var returnData = _proxy.SendSync(request, param);
                    returnData.TryGetItem(Tizen.TV.Service.CoBA.Common.CustomIPC.CommonKey.KEY_RETURN_VALUE, out data);
                    returnData.Dispose();
                }
            }
            catch (InvalidIOException e)
            {
                
                Log.Info(Tag,"Exception is raised :: Tizen.Applications.RPCPort.InvalidIOException");
                param.Dispose();
                if (_connected == 1)
                {
                    Log.Error(Tag,"IPC is connected so THROW Exception done");
                    _connected = 0; /* Disconnected, Connected becomes 0 */
                    throw e;
                }
                else
                {
                    Log.Error(Tag,"Here Exception is not thrown as IPC is not connected currently");
                }
            }
            catch (Exception e)
            {
                Log.Info(Tag, $"SendSync : {data}");
                param.Dispose();
                _connected = 0; /* Disconnected */
                throw e;
            }
            param.Dispose();
            return data;


        }

        /// <summary>
        /// Returns null without any RPC when not connected. An InvalidIOException reaches the
        /// caller with the state set to 0. Any other failure from SendSync has already set the
        /// state to 0, is logged here, and gives null.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public string GetEdenData(string layerId)
        {
            Log.Info(Tag, $"{this} layerId {layerId}");
            string responseStr = null;
            try
            {
                if (_connected == 1)
                {
                    Log.Debug(Tag, "Get Edendata " + layerId);
                    responseStr = SendSync("GetEdenData", layerId);
                }
                else
                {
                    Log.Info(Tag, "Sending NULL ");
                    return null;
                }
            }
            catch (InvalidIOException e)
            {
                _connected = 0;
                throw e;
            }
            catch (Exception e)
            {
                Log.Error(Tag, $"Exception {e}");
                Tizen.TV.Service.CoBA.Common.FSLogger.Exception(e);
                return null;
            }
            Log.Info(Tag, "GetEdenData : " + responseStr);
            return responseStr;
        }

        /// <summary>
        /// Unlike GetEdenData, a state other than 1 raises InvalidIOException, so callers get the
        /// same exception when offline as for a broken link. Other failures are logged and null is
        /// returned.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.Synchronized)]
        public string SetSelectedItem(string itemId)
        {
            Log.Info(Tag, $"{this} itemID {itemId}");
            string responseStr = null;
            try
            {
                if (_connected == 1)
                {
                    responseStr = SendSync("SetSelectedItem", itemId);
                }
                else  /* For Offline & Disconnected */
                {
                    Log.Error(Tag, $"_connected :: {_connected}   [null]");
                    throw new InvalidIOException();
                }
            }
            /* Just re throw not log the exception already logged in the caller */
            catch (InvalidIOException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                Log.Error(Tag, $"Exception {e}");
                Tizen.TV.Service.CoBA.Common.FSLogger.Exception(e);
            }
            Log.Info(Tag, "SetSelectedItem : " + responseStr);
            return responseStr;
        }
    }
}
