using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Tizen;
using System.Linq;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// Represents the device.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Every field is set to a non-null value in the constructor, so the getters and the
        /// read-only collection views never see null.
        /// </summary>
        CloudDeviceState _cloudDeviceState;
        int _resourceCount;
        string _id;
        string _name;
        string _nick;
        string _prefix;
        string _color;
        string _locale;
        string _groupId;
        string _firmwareVersion;
        string _manufactureName;
        string _vendorId;
        string _uiMetadataVersion;
        List<String> _deviceTypes;
        List<Resource> _resources;
        List<String> _observableResourceUris;
        List<String> _subscribedFlag;
        /// <summary>
        /// Static, so one native-facing delegate serves every Device and stays reachable for as
        /// long as the type is loaded; the native side may call it after the Subscribe call
        /// returns.
        /// </summary>
        static Interop.SmartThingsClient.SubscribeCallback _subscribeCallback = (deviceId, resUri, rcsRep, rcsDataType, ocfErrorCode, CallbackName, userData) =>
        {
            Log.Info("SC_CSAPI", "_subscribeCallback Di : " + deviceId + ", uri : " + resUri);
            InternalSubscribeEventArgs e = new InternalSubscribeEventArgs
            {
                DeviceId = deviceId,
                ResUri = resUri,
                RcsRep = rcsRep,
                RcsDataType = rcsDataType,
                OcfErrorCode = ocfErrorCode,
                CallbackName = CallbackName
            };
            // Invoked with a null sender, so handlers must take the device from DeviceId and not
            // from the sender.
            _instanceSubscribe?.Invoke(null, e);
        };
        /// <summary>
        /// These two are reassigned by every Device constructor, so all devices share whichever
        /// delegates the most recently built instance created.
        /// </summary>
        static Interop.SmartThingsClient.RemoteRepresentationCallback _remoteRepresentationCallback = null;
        static Interop.SmartThingsClient.RemoteAttributesCallback _remoteAttributesCallback = null;
        /// <summary>
        /// Replaced on each ChangeDeviceNickAsync call, so only the latest pending rename keeps its
        /// delegate referenced from here.
        /// </summary>
        static Interop.SmartThingsClient.DeviceResultCallback _deviceNickChangedCallback = null;

        /// <summary>
        /// Handler lists are static: adding a handler through one Device instance makes it receive
        /// events raised for every device.
        /// </summary>
        static EventHandler<InternalSubscribeEventArgs>  _instanceSubscribe = null;
        static EventHandler<SubscribeEventArgs>  _subscribe = null;
        static EventHandler<RemoteRepresentationEventArgs>  _remoteRepresentation = null;
        static EventHandler<RemoteAttributesEventArgs> _remoteAttributes = null;


        /// <summary>
        /// Internal hook that receives raw native subscribe data before it is turned into a public
        /// SubscribeChanged event.
        /// </summary>
        internal event EventHandler<InternalSubscribeEventArgs> InstanceSubscribeChanged
        {
            add
            {
                _instanceSubscribe += value;
            }
            remove
            {
                _instanceSubscribe -= value;
            }
        }


        /// <summary>
        /// Occurs when a specific resource is changed.
        /// </summary>
        public event EventHandler<SubscribeEventArgs> SubscribeChanged
        {
            add
            {
                _subscribe += value;
            }
            remove
            {
                _subscribe -= value;
            }
        }

        /// <summary>
        /// Occurs when remote device representation is changed.
        /// </summary>
        public event EventHandler<RemoteRepresentationEventArgs> RemoteRepresentationChanged
        {
            add
            {
                _remoteRepresentation += value;
            }
            remove
            {
                _remoteRepresentation -= value;
            }
        }

        /// <summary>
        /// Occurs when remote device attributes is changed.
        /// </summary>
        public event EventHandler<RemoteAttributesEventArgs> RemoteAttributesChanged
        {
            add
            {
                _remoteAttributes += value;
            }
            remove
            {
                _remoteAttributes -= value;
            }
        }
        #region public propertiess
        /// <summary>
        /// Gets the device state.
        ///
        /// <returns>The device state.</returns>
        /// </summary>
        public CloudDeviceState CloudDeviceState
        {
            get
            {
                return _cloudDeviceState;
            }
            internal set
            {
                _cloudDeviceState = value;
            }
        }

        /// <summary>
        /// Gets the Resource count.
        ///
        /// <returns>The resource count.</returns>
        /// </summary>
        public int ResourceCount
        {
            get
            {
                return _resourceCount;
            }
            internal set
            {
                _resourceCount = value;
            }
        }

        /// <summary>
        /// Gets the device Id.
        ///
        /// <returns>The device id.</returns>
        /// </summary>
        public string Id
        {
            get
            {
                return _id;
            }
            internal set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Gets the device name.
        ///
        /// <returns>The device name.</returns>
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets the device nickname.
        ///
        /// <returns>The device nick.</returns>
        /// </summary>
        public string Nick
        {
            get
            {
                return _nick;
            }
            internal set
            {
                _nick = value;
            }
        }

        /// <summary>
        /// Gets the device prefix.
        ///
        /// <returns>The device prefix.</returns>
        /// </summary>
        public string Prefix
        {
            get
            {
                return _prefix;
            }
            internal set
            {
                _prefix = value;
            }
        }
        /// <summary>
        /// Gets the device color.
        ///
        /// <returns>The device color.</returns>
        /// </summary>
        public string Color
        {
            get
            {
                return _color;
            }
            internal set
            {
                _color = value;
            }
        }

        /// <summary>
        /// Gets the device locale.
        ///
        /// <returns>The device locale.</returns>
        /// </summary>
        public string Locale
        {
            get
            {
                return _locale;
            }
            internal set
            {
                _locale = value;
            }
        }

        /// <summary>
        /// Gets the group Id of device.
        ///
        /// <returns>The device groupId.</returns>
        /// </summary>
        public string GroupId
        {
            get
            {
                return _groupId;
            }
            internal set
            {
                _groupId = value;
            }
        }

        /// <summary>
        /// Gets the device firmware version.
        ///
        /// <returns>The device firmware version.</returns>
        /// </summary>
        public string FirmwareVersion
        {
            get
            {
                return _firmwareVersion;
            }
            internal set
            {
                _firmwareVersion = value;
            }
        }

        /// <summary>
        /// Gets the device manufacture name.
        ///
        /// <returns>The manufacture name.</returns>
        /// </summary>
        public string ManufactureName
        {
            get
            {
                return _manufactureName;
            }
            internal set
            {
                _manufactureName = value;
            }
        }

        /// <summary>
        /// Gets the device vendor id.
        ///
        /// <returns>The device vendor id.</returns>
        /// </summary>
        public string VendorId
        {
            get
            {
                return _vendorId;
            }
            internal set
            {
                _vendorId = value;
            }
        }

        /// <summary>
        /// Holds an empty string until set internally, never null.
        /// </summary>
        public string UIMetadataVersion
        {
            get
            {
                return _uiMetadataVersion;
            }
            internal set
            {
                _uiMetadataVersion = value;
            }
        }

        /// <summary>
        /// Specifies the type of the device.
        /// It can be one or more.
        ///
        /// <returns>The device types.</returns>
        /// </summary>
        public ReadOnlyCollection<String> DeviceTypes
        {
            get
            {
                // A fresh read-only view over the live list, so later internal additions show
                // through it.
                return _deviceTypes.AsReadOnly();
            }
        }

        /// <summary>
        /// Reads only Resources Collection. It represents the resource collection of device.
        /// </summary>
        public ReadOnlyCollection<Resource> Resources
        {
            get
            {
                return _resources.AsReadOnly();
            }
        }

        /// <summary>
        /// Reads only Observable ResourceUris Collection.
        /// </summary>
        public ReadOnlyCollection<String> ObservableResourceUris
        {
            get
            {
                return _observableResourceUris.AsReadOnly();
            }
        }
        #endregion
        /// <summary>
        /// Starts subscription to the device of specific resources.
        /// Request to observe the resource's state information of observable resource URIs, which is selected by onEventCallback.
        /// Callback resource type should be designated when this API is called.
        /// </summary>
        /// <param name="uris">Designated device's resource URIs. To designate multiple item of resource work, use JSON array format.</param>
        /// <param name="pluginCallbackName">For specify callback Pass the plugin callback name to invoke the method.</param>
        public void Subscribe(string uris, string pluginCallbackName)
        {
            if (uris == null)
            {
                Log.Error("SC_CSAPI", "Resource uris are null");
                throw SmartThingsClientError.GetException((int)Error.InvalidArgument);
            }

            if(!isValidJSON(uris))
            {
                Log.Error("SC_CSAPI", "uris is not json format ");
                throw SmartThingsClientError.GetException((int)Error.InvalidArgument);
            }

            // Deduplication is by exact string match, so the same URIs written with different
            // spacing or order count as a new subscription.
            if(_subscribedFlag.Contains(uris))
            {
                Log.Info("SC_CSAPI", "Already Subscribed");
                return;
            }
            // Recorded before the native call; if Subscribe fails, the entry is removed again so
            // a retry with the same string subscribes.
            _subscribedFlag.Add(uris);

            // The field is initialised where it is declared and never cleared in this class, so
            // this branch only acts if something else sets it to null.
            if (_subscribeCallback == null)
            {
                Log.Error("SC_CSAPI", "Subscribe user callback is null");
                _subscribeCallback = (deviceId, resUri, rcsRep, rcsDataType, ocfErrorCode, CallbackName, userData) =>
                {
                    Log.Info("SC_CSAPI", "_subscribeCallback Di : " + deviceId + ", uri : " + resUri);
                    InternalSubscribeEventArgs e = new InternalSubscribeEventArgs
                    {
                        DeviceId = deviceId,
                        ResUri = resUri,
                        RcsRep = rcsRep,
                        RcsDataType = rcsDataType,
                        OcfErrorCode = ocfErrorCode,
                        CallbackName = CallbackName
                    };
                    _instanceSubscribe?.Invoke(null, e);
                };
            }

            int ret = (int)Error.None;
            // IntPtr.Zero is passed as user data because the callback routes through static state,
            // not a per-call context.
            ret = Interop.SmartThingsClient.Subscribe(SmartThingsClientHandle.Instance.Handle, _id, uris, pluginCallbackName, _subscribeCallback, IntPtr.Zero);
            if (ret != (int)Error.None)
            {
                Log.Error("SC_CSAPI", "Fail to Subscribe");
                _subscribedFlag.Remove(uris);
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        /// Stops subscription to the device of specific resources.
        /// </summary>
        /// <param name="uris">resource uris.</param>
         public void Unsubscribe(string uris)
         {
            if (uris == null)
            {
                Log.Error("SC_CSAPI", "Resource uris are null");
                throw SmartThingsClientError.GetException((int)Error.InvalidArgument);
            }

            // Removed before the native call, so a failed Unsubscribe still lets the same string
            // be subscribed again.
            _subscribedFlag.Remove(uris);
            int ret = (int)Error.None;
            ret = Interop.SmartThingsClient.Unsubscribe(SmartThingsClientHandle.Instance.Handle, _id, uris);
            if (ret != (int)Error.None)
            {
                Log.Error("SC_CSAPI", "Fail to Unsubscribe");
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        /// Discovers resources with specific resource type from the given device.
        /// </summary>
        /// <param name="resourceType">The resource type.</param>
        /// <param name="ResourceUris">The discovered resource URIs.</param>
        /// <param name="ResourceUrisSize">The count of resource URIs.</param>
        public void GetResourceUris(string resourceType, out ReadOnlyCollection<String> ResourceUris, out int ResourceUrisSize)
        {
            if (resourceType == null)
            {
                Log.Error("SC_CSAPI", "Resource type is null");
                throw SmartThingsClientError.GetException((int)Error.InvalidArgument);
            }

            IntPtr ptr = IntPtr.Zero;
            List<String> allResourceUris = new List<string>();
            int ResourceUrisSizeVal = 0;
            int ret = (int)Error.None;
            // The native side returns an array of ResourceUrisSizeVal char pointers through ptr; a
            // size of zero leaves the result empty.
            ret = Interop.SmartThingsClient.GetResourceUris(SmartThingsClientHandle.Instance.Handle, _id, resourceType, out ptr, out ResourceUrisSizeVal);
            if (ret != (int)Error.None)
            {
                Log.Error("SC_CSAPI", "Fail to Unsubscribe");
                throw SmartThingsClientError.GetException(ret);
            }

            if(ResourceUrisSizeVal > 0)
            {
                try {
                    IntPtr[] HandleStr = new IntPtr[ResourceUrisSizeVal];
                    // Copies the pointer table first, then reads each entry as an ANSI string; for
                    // example a size of 3 reads three pointers and adds three strings.
                    Marshal.Copy(ptr, HandleStr, 0, ResourceUrisSizeVal);
                    for (int i = 0; i < ResourceUrisSizeVal; i++)
                    {
                        allResourceUris.Add(Marshal.PtrToStringAnsi(HandleStr[i]));
                    }
                }
                catch(Exception ex) {
                    Log.Error("SC_CSAPI", "Fail to make resUris " + ex.Message);
                    throw SmartThingsClientError.GetException(ex);
                }
            }
            // Size is reported separately but always equals the count of the returned collection
            // on success.
            ResourceUris = allResourceUris.AsReadOnly();
            ResourceUrisSize = ResourceUrisSizeVal;
        }

        /// <summary>
        /// Get device info from device.
        /// </summary>
        /// <param name="resourceUri">The remote device resource URI</param>
        /// <param name="resourceQueryParam">The resource query param Specific option to designate extra function. To designate multiple item of resource work, use JSON array format.</param>
        /// <param name="pluginCallbackName">For specify callback Pass the plugin callback name to invoke the method. JavaScript only</param>
        public void GetRemoteRepresentation(string resourceUri, string resourceQueryParam, string pluginCallbackName)
        {
            Log.Info("SC_CSAPI", "Get Remote Representation called");

            if (string.IsNullOrEmpty(resourceUri))
            {
                Log.Info("SC_CSAPI", "Resource Uri is null ");
                throw SmartThingsClientError.GetException((int)Error.InvalidArgument);
            }

            // A null or empty query param is passed through without checking; only the URI is
            // required.
            int ret = Interop.SmartThingsClient.GetRemoteRepresentation(SmartThingsClientHandle.Instance.Handle, _id, resourceUri, resourceQueryParam, pluginCallbackName, _remoteRepresentationCallback, IntPtr.Zero);
            if (ret != (int)Error.None)
            {
                Log.Error("SC_CSAPI", "Fail to get remote representation");
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        /// Set device info from device.
        /// </summary>
        /// <param name="resourceRepresentation">The remote device representation</param>
        /// <param name="resourceUri">The remote device resource URI</param>
        /// <param name="resourceQueryParam">The resource query param Specific option to designate extra function. To designate multiple item of resource work, use JSON array format.</param>
        /// <param name="pluginCallbackName">For specify callback Pass the plugin callback name to invoke the method. JavaScript only</param>
        public void SetRemoteRepresentation(string resourceRepresentation, string resourceUri, string resourceQueryParam, string pluginCallbackName)
        {
            Log.Info("SC_CSAPI", "Set Remote Representation called");

            if (string.IsNullOrEmpty(resourceUri) || string.IsNullOrEmpty(resourceRepresentation))
            {
                Log.Info("SC_CSAPI", "Resource Uri / Value is null ");
                throw SmartThingsClientError.GetException((int)Error.InvalidArgument);
            }

            // Only the representation is checked as JSON; resourceQueryParam is passed on
            // unchecked.
            if(!isValidJSON(resourceRepresentation))
            {
                Log.Info("SC_CSAPI", "uris is not json format ");
                throw SmartThingsClientError.GetException((int)Error.InvalidArgument);
            }

            int ret = Interop.SmartThingsClient.SetRemoteRepresentation(SmartThingsClientHandle.Instance.Handle, _id, resourceUri, resourceRepresentation, resourceQueryParam, pluginCallbackName, _remoteRepresentationCallback, IntPtr.Zero);
            if (ret != (int)Error.None)
            {
                Log.Error("SC_CSAPI", "Fail to set remote representation");
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        /// Get device Attributes from device.
        /// </summary>
        /// <param name="resourceUri">The remote device resource URI</param>
        /// <param name="resourceQueryParam">The resource query param Specific option to designate extra function. To designate multiple item of resource work, use JSON array format.</param>
        /// <param name="pluginCallbackName">For specify callback Pass the plugin callback name to invoke the method. JavaScript only</param>
        public void GetRemoteAttributes(string resourceUri, string resourceQueryParam, string pluginCallbackName)
        {
            Log.Info("SC_CSAPI", "Get Remote Attributes called");

            if (string.IsNullOrEmpty(resourceUri))
            {
                Log.Info("SC_CSAPI", "Resource Uri is null ");
                throw SmartThingsClientError.GetException((int)Error.InvalidArgument);
            }

            int ret = Interop.SmartThingsClient.GetRemoteAttributes(SmartThingsClientHandle.Instance.Handle, _id, resourceUri, resourceQueryParam, pluginCallbackName, _remoteAttributesCallback, IntPtr.Zero);
            if (ret != (int)Error.None)
            {
                Log.Error("SC_CSAPI", "Fail to get remote attributes");
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        /// Set device Attributes to device.
        /// </summary>
        /// <param name="attributes">The remote device attributes</param>
        /// <param name="resourceUri">The remote device resource URI</param>
        /// <param name="resourceQueryParam">The resource query param Specific option to designate extra function. To designate multiple item of resource work, use JSON array format.</param>
        /// <param name="pluginCallbackName">For specify callback Pass the plugin callback name to invoke the method. JavaScript only</param>
        public void SetRemoteAttributes(string attributes, string resourceUri, string resourceQueryParam, string pluginCallbackName)
        {
            Log.Info("SC_CSAPI", "Set Remote Attributes called");

            if (string.IsNullOrEmpty(resourceUri) || string.IsNullOrEmpty(attributes))
            {
                Log.Info("SC_CSAPI", "Resource Uri / Value is null ");
                throw SmartThingsClientError.GetException((int)Error.InvalidArgument);
            }

            // Same rule as SetRemoteRepresentation: the attributes must parse as JSON, while the
            // query param is not checked.
            if(!isValidJSON(attributes))
            {
                Log.Info("SC_CSAPI", "uris is not json format ");
                throw SmartThingsClientError.GetException((int)Error.InvalidArgument);
            }

            int ret = Interop.SmartThingsClient.SetRemoteAttributes(SmartThingsClientHandle.Instance.Handle, _id, resourceUri, attributes, resourceQueryParam, pluginCallbackName, _remoteAttributesCallback, IntPtr.Zero);
            if (ret != (int)Error.None)
            {
                Log.Error("SC_CSAPI", "Fail to set remote attributes");
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        ///  Changes device nickname.
        /// </summary>
        /// <param name="nick">Device nickname.</param>
        ///
        public async Task ChangeDeviceNickAsync(string nick)
        {
            var tcs = new TaskCompletionSource<int>();
            Log.Info("SC_CSAPI", "Change Device Nickname");
            // The wait is bounded at 10000 ms; when the token fires, the task is cancelled and the
            // await throws TaskCanceledException.
            CancellationTokenSource cts = new CancellationTokenSource(10000);
            CancellationToken token = cts.Token;
            token.Register(() => tcs.TrySetCanceled());

            // The delegate is kept in a static field so the garbage collector cannot collect it
            // while native code may still call it.
            GCHandle callbackHandle = default(GCHandle);
            _deviceNickChangedCallback = (result, userData) =>
            {
               if (callbackHandle.IsAllocated)
                    callbackHandle.Free();
               try
                {
                    // SetResult throws if the timeout already cancelled the task; the catch then
                    // tries to set an exception, which has no effect on a completed task.
                    tcs.SetResult(result);
                }
                catch (Exception ex)
                {
                    Log.Info("SC_CSAPI", "ChangeDeviceNickCallback tcs.SetResult : [" + ex.Message + "]");
                    tcs.TrySetException(SmartThingsClientError.GetException(ex));
                }
            };

            callbackHandle = GCHandle.Alloc(_deviceNickChangedCallback);

            // A null nick is passed straight to the native call; no check is done here.
            int ret = Interop.SmartThingsClient.ChangeDeviceNick(SmartThingsClientHandle.Instance.Handle, _id, nick, _deviceNickChangedCallback, IntPtr.Zero);
            if (ret != (int)Error.None)
            {
                Log.Error("SC_CSAPI", "Failed to change device nick");
                // On an immediate native failure, the timer source is disposed before throwing, so
                // the pending task is never awaited.
                if (callbackHandle.IsAllocated)
                    callbackHandle.Free();
                cts.Dispose();
                throw SmartThingsClientError.GetException(ret);
            }
            // The native result code is checked after completion; an error result is thrown.
            int nickResult = await tcs.Task.ConfigureAwait(false);
            cts.Dispose();
            if (nickResult != (int)Error.None)
            {
                Log.Error("SC_CSAPI", "Device nick change result : " + nickResult);
                throw SmartThingsClientError.GetException(nickResult);
            }
        }

        #region internal methods
        /// <summary>
        /// Internal Method
        /// </summary>
        internal void AddDeviceTypes(string[] deviceType, int listCnt)
        {
            // listCnt must not exceed deviceType.Length, otherwise indexing throws; entries are
            // appended without checking for duplicates.
            for (int i = 0; i < listCnt; i++)
            {
                _deviceTypes.Add(deviceType[i]);
            }
        }

        /// <summary>
        /// Internal Method
        /// </summary>
        internal void AddResource(Resource resource, string resUri, bool needInvoke)
        {
            // Replaces any resource that has the same URI, so at most one resource is kept per URI
            // as long as callers pass the resource's own URI.
            _resources.RemoveAll(x=>x.Uri == resUri);
            _resources.Add(resource);
            if(needInvoke)
            {
                SubscribeEventArgs e = new SubscribeEventArgs();
                e.DeviceId = this._id;
                e.ResourceUri = resUri;
                Log.Info("SC_CSAPI", "Invoke app subscribe event");
                // Raised only when needInvoke is set, which separates updates caused by a
                // subscription from the initial load.
                _subscribe?.Invoke(null, e);
           }
         }

        /// <summary>
        /// Internal Method
        /// </summary>
        internal void AddObservableResourceUris(string[] observableResourceUri, int listCnt)
        {
            // Same contract as AddDeviceTypes: listCnt is bounded by the array length, and entries
            // are appended without deduplication.
            for (int i = 0; i < listCnt; i++)
            {
                _observableResourceUris.Add(observableResourceUri[i]);
            }
        }

        /// <summary>
        /// Internal Method
        /// </summary>
        internal bool isValidJSON(string strInput)
        {
            // A null input throws here and is caught below, so null is reported as invalid JSON
            // rather than thrown to the caller.
            strInput = strInput.Trim();
            Log.Info("SC_CSAPI", "json str : " + strInput);
            try
            {
                // Any JSON token counts, so a bare number or a quoted string passes as well as an
                // object or array.
                JToken.Parse(strInput);
                return true;
            }
            catch (JsonReaderException jex)
            {
                Log.Info("SC_CSAPI", "Exception in parsing json");
                //Exception in parsing json
                Console.WriteLine(jex.Message);
                return false;
            }
            catch (Exception ex) //some other exception
            {
                Log.Info("SC_CSAPI", "some other exception");
                //some other exception
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
        #endregion

        internal Device()
        {
            Log.Debug("SC_CSAPI", "Device Constructor ");
            _cloudDeviceState = CloudDeviceState.Disconnected;
            _resourceCount = 0;
            _id = string.Empty;
            _name = string.Empty;
            _nick = string.Empty;
            _prefix = string.Empty;
            _color = string.Empty;
            _locale = string.Empty;
            _groupId = string.Empty;
            _firmwareVersion = string.Empty;
            _manufactureName = string.Empty;
            _vendorId = string.Empty;
            _uiMetadataVersion = string.Empty;
            _deviceTypes = new List<string>();
            _resources = new List<Resource>();
            _observableResourceUris = new List<string>();
            _subscribedFlag = new List<string>();
            // Assigned to static fields, so creating any Device replaces the delegates that every
            // device passes to native calls.
            _remoteRepresentationCallback = (result, rcsRep, resUri, rcsDataType, ocfErrorCode, pluginCBName, userData) =>
            {
                Log.Info("SC_CSAPI", "######### Receive Remote Representation Callback ##########");
                RemoteRepresentationEventArgs e = new RemoteRepresentationEventArgs
                {
                    ResourceRepresentation = rcsRep,
                    ResourceUri = resUri,
                    ResourceDataType = rcsDataType,
                    OCFErrorCode = ocfErrorCode,
                    PluginCallbackName = pluginCBName
                };
                _remoteRepresentation?.Invoke(null, e);
            };
            _remoteAttributesCallback = (result, attr, resUri, rcsDataType, ocfErrorCode, pluginCBName, userData) =>
            {
                Log.Info("SC_CSAPI", "######### Receive Remote Attributes Callback ##########");
                RemoteAttributesEventArgs e = new RemoteAttributesEventArgs
                {
                    Attributes = attr,
                    ResourceUri = resUri,
                    ResourceDataType = rcsDataType,
                    OCFErrorCode = ocfErrorCode,
                    PluginCallbackName = pluginCBName
                };
                _remoteAttributes?.Invoke(null, e);
            };
        }

        /// <summary>
        /// Runs on the finalizer thread; it only empties managed lists and releases no native
        /// subscription.
        /// </summary>
        ~Device()
        {
            Log.Debug("SC_CSAPI", "Device Destructor ");
            _deviceTypes.Clear();
            _observableResourceUris.Clear();
            _resources.Clear();
            _subscribedFlag.Clear();
        }
    }
}
