/*
 * Wraps a native client library behind a static facade. Each public member calls an Interop
 * function with the process-wide handle held by SmartThingsClientHandle.Instance, and any non-zero
 * return code becomes an exception through SmartThingsClientError. ConnectAsync must run first: it
 * stores the native handle, creates the InstanceManager cache that the device, group and scene
 * getters read, and then waits on a TaskCompletionSource. The connection callback built in the
 * static constructor completes that TaskCompletionSource. Results that arrive later come back
 * through native callbacks kept in static fields, and are forwarded to .NET events or to per-call
 * tasks. The cache is dropped when a status other than Connected arrives, and it is emptied on
 * sign-out or after a refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using Tizen;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>
    /// Represents the SmartThings connector.
    /// </summary>
    static public class SmartThingsClient
    {
        private const string API_VERSION = "2.3.3";

        /// <summary>
        /// Set to true only after a successful native Connect, while ConnectAsync waits on _tcs.
        /// The connection callback completes _tcs only while this flag is true, and it clears the
        /// flag first. A later status change or a second error therefore leaves an already finished
        /// task alone.
        /// </summary>
        private static bool _needTask = false;
        private static bool _isSignedIn = false;
        /// <summary>
        /// Created on every successful Connect and dropped by the connection callback on any status
        /// other than Connected. While it is null, the Get* methods, RefreshDeviceInformation and
        /// RegisterEvent throw, because they dereference it without a check.
        /// </summary>
        private static InstanceManager _instance = null;
        /// <summary>
        /// Shared by ConnectAsync and the connection callback. ConnectAsync replaces it once it has
        /// completed, so each connect attempt waits on a fresh task. The callback only uses the
        /// Try* completion methods, so a second completion is ignored instead of throwing.
        /// </summary>
        private static TaskCompletionSource<ConnectionStatus> _tcs;

        /// <summary>
        /// These delegates are handed to native code. Keeping them in static fields keeps them
        /// reachable by the garbage collector for as long as native code may call them. All of them
        /// except the connection callback are reassigned on each subscription or method call, so
        /// only the newest delegate of each kind is referenced.
        /// </summary>
        private static Interop.SmartThingsClient.ConnectionStateCallBack _connectionStatusCallback;
        private static Interop.SmartThingsClient.SignInStateChangedCallBack _signInStateChangedCallback;
        private static Interop.SmartThingsClient.UIMetadataUpdatedCallBack _uiMetadataUpdatedCallback;
        private static Interop.SmartThingsClient.NotificationReceivedCallback _notificationReceivedCallback;
        private static Interop.SmartThingsClient.ActivateSHPMigrationCallback _activateSHPMigrationCallback;
        private static Interop.SmartThingsClient.SHPDevicePeerTokenCallback _shpDevicePeerTokenCallback;
        private static Interop.SmartThingsClient.ThirdPartyNotificationCallback _thirdPartyNotificationCallback;
        private static Interop.SmartThingsClient.FileCallback _receivedFileCallback;
        private static Interop.SmartThingsClient.AccessoryListCallback _accessoryListCallback;
        private static Interop.SmartThingsClient.DeviceResultCallback _moveDevicesCallback;

        /// <summary>
        /// The static constructor runs before any member of the class is used. _tcs and the
        /// connection callback therefore already exist when ConnectAsync first passes them to
        /// native code.
        /// </summary>
        static SmartThingsClient()
        {
            Log.Debug(SC_CSAPI.TAG, "SmartThingsClient Constructor [" + "2.3.3" + "]");
            _tcs = new TaskCompletionSource<ConnectionStatus>();
            _connectionStatusCallback = new Interop.SmartThingsClient.ConnectionStateCallBack(
                (result, connectionStatus, userData) =>
                {
                    ConnectionStatusEventArgs eventArgs = new ConnectionStatusEventArgs()
                    {
                        Status = (ConnectionStatus)connectionStatus
                    };

                    Log.Info(SC_CSAPI.TAG, "######### Receive Connection Callback _needTask : " + _needTask.ToString() + " : " + connectionStatus.ToString() + " ##########");
                    // A non-zero result fails a pending ConnectAsync with the mapped exception and
                    // clears _needTask, so the TrySetResult further down is skipped for this
                    // callback. ConnectionChanged subscribers are still notified with the reported
                    // status.
                    if (result != 0)
                    {
                        Log.Error(SC_CSAPI.TAG, "Callback result error : " + result.ToString());
                        if (_needTask == true)
                        {
                            Log.Info(SC_CSAPI.TAG, "Set [" + result.ToString() + "] exception for async task");
                            _needTask = false;
                            _tcs?.TrySetException(SmartThingsClientError.GetException(result));
                        }
                    }

                    Log.Info(SC_CSAPI.TAG, "Invoke ConnectionChanged");
                    // Raised on every connection callback, failed or not, with a null sender. It
                    // runs before the cache is released and before the pending ConnectAsync task
                    // is completed.
                    ConnectionChanged?.Invoke(null, eventArgs);

                    try
                    {
                        // This is the only place where the cache is released. A Connected status
                        // leaves any existing InstanceManager in place, including the one
                        // ConnectAsync has just created.
                        if (connectionStatus == (int)ConnectionStatus.Connected)
                        {
                            Log.Info(SC_CSAPI.TAG, "Connection Status == Connected");
                        }
                        else
                        {
                            Log.Info(SC_CSAPI.TAG, "Connection Status != Connected");
                            if (_instance != null)
                            {
                                Log.Info(SC_CSAPI.TAG, "Clear _handle and _instance");
                                _instance.Clear();
                                _instance = null;
                            }
                        }

                        // The awaiting ConnectAsync resumes with whatever status arrived first,
                        // and that status may be something other than Connected. Callers must
                        // inspect the returned value instead of treating completion as success.
                        if (_needTask == true)
                        {
                            Log.Error(SC_CSAPI.TAG, "ConnectAsync works correctly");
                            _needTask = false;
                            _tcs?.TrySetResult((ConnectionStatus)connectionStatus);
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception thrown by Clear lands here. If a ConnectAsync is still
                        // waiting, it fails with OperationFailed instead of receiving the status.
                        Log.Error(SC_CSAPI.TAG, e.Message);
                        if (_needTask == true)
                        {
                            Log.Info(SC_CSAPI.TAG, "Set [OperationFailed] exception for async task");
                            _needTask = false;
                            _tcs?.TrySetException(SmartThingsClientError.GetException(SmartThingsClientError.OperationFailed));
                        }
                    }
                    return;
                }
            );
        }

        /// <summary>
        /// Occurs when the connection status is changed
        /// </summary>
        public static event EventHandler<ConnectionStatusEventArgs> ConnectionChanged;

        /// <summary>
        /// Occurs when the sign-in status is changed
        /// </summary>
        private static event EventHandler<SignInStatusEventArgs> _signInStatusChanged;
        /// <summary>
        /// Each add installs a fresh native sign-in callback before attaching the handler, so a
        /// failed native registration throws and leaves the handler unsubscribed. The callback
        /// records the new state in _isSignedIn. On sign-out it empties the device, group and scene
        /// caches before any subscriber runs, so handlers already see empty caches.
        /// </summary>
        public static event EventHandler<SignInStatusEventArgs> SignInStatusChanged
        {
            add
            {
                // A sign-out that arrives after a disconnect, when _instance is null, has no
                // cached devices, groups or scenes to remove.
                _signInStateChangedCallback = (isSignedIn, userData) =>
                    {
                        SignInStatusEventArgs eventArgs = new SignInStatusEventArgs()
                        {
                            IsSignedIn = isSignedIn
                        };
                        _isSignedIn = isSignedIn;

                        if (isSignedIn == false && _instance != null)
                        {
                            _instance.RemoveAllDevices();
                            _instance.RemoveAllGroups();
                            _instance.RemoveAllScenes();
                        }
                        _signInStatusChanged?.Invoke(null, eventArgs);
                    };

                int ret = Interop.SmartThingsClient.SetSignInStateChangeCB(SmartThingsClientHandle.Instance.Handle, 
                    _signInStateChangedCallback, IntPtr.Zero);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Failed to set sign-in state changed callback");
                    throw SmartThingsClientError.GetException(ret);
                }

                _signInStatusChanged += value;
            }
            // The native callback is unset on every removal, even when other handlers remain
            // subscribed. Those handlers stop receiving sign-in changes until another add
            // registers the callback again.
            remove
            {
                _signInStatusChanged -= value;
                _signInStateChangedCallback = null;
                int ret = Interop.SmartThingsClient.UnsetSignInStateChangeCB(SmartThingsClientHandle.Instance.Handle);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Failed to unset sign-in state changed callback");
                    throw SmartThingsClientError.GetException(ret);
                }
            }
        }

        /// <summary>
        /// Occurs when the ui metadata is updated
        /// </summary>
        private static event EventHandler<UIMetadataEventArgs> _uiMetadataUpdated;
        /// <summary>
        /// Follows the same pattern as sign-in. The native callback wraps the VID and metadata
        /// string in UIMetadataEventArgs and raises the private event. Each add registers the
        /// native callback again, and each remove unsets it for all remaining handlers.
        /// </summary>
        public static event EventHandler<UIMetadataEventArgs> UIMetadataChanged
        {
            add
            {
                _uiMetadataUpdatedCallback = (vid, uiMetadata, userData) =>
                    {
                        var eventArgs = new UIMetadataEventArgs()
                        {
                            Vid = vid,
                            UIMetadata = uiMetadata
                        };
                        _uiMetadataUpdated?.Invoke(null, eventArgs);
                    };

                int ret = Interop.SmartThingsClient.SetUIMetadataUpdatedCB(
                     SmartThingsClientHandle.Instance.Handle, _uiMetadataUpdatedCallback, IntPtr.Zero);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Failed to set UI Metadata updated callback");
                    throw SmartThingsClientError.GetException(ret);
                }

                _uiMetadataUpdated += value;
            }
            remove
            {
                _uiMetadataUpdated -= value;
                _uiMetadataUpdatedCallback = null;

                int ret = Interop.SmartThingsClient.UnsetUIMetadataUpdatedCB(SmartThingsClientHandle.Instance.Handle);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Failed to unset UI Metadata updated callback");
                    throw SmartThingsClientError.GetException(ret);
                }
            }
        }

        /// <summary>
        /// Occurs when the notification event from cloud is received 
        /// </summary>
        private static event EventHandler<NotificationEventArgs> _notificationReceived;
        /// <summary>
        /// Same registration pattern. Each cloud notification forwards the device ID, resource URI
        /// and resource representation unchanged. A removal unsets the native callback no matter
        /// how many handlers remain.
        /// </summary>
        public static event EventHandler<NotificationEventArgs> NotificationReceived
        {
            add
            {
                _notificationReceivedCallback = (deviceId, resUri, rcsRep, userData) =>
                    {
                        NotificationEventArgs eventArgs = new NotificationEventArgs()
                        {
                            DeviceId = deviceId,
                            ResourceUri = resUri,
                            ResourceRep = rcsRep
                        };
                        _notificationReceived?.Invoke(null, eventArgs);
                    };

                int ret = Interop.SmartThingsClient.SetNotificationCB(SmartThingsClientHandle.Instance.Handle,
                     _notificationReceivedCallback, IntPtr.Zero);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Failed to set Notification Received callback");
                    throw SmartThingsClientError.GetException(ret);
                }

                _notificationReceived += value;
            }
            remove
            {
                _notificationReceived -= value;
                _notificationReceivedCallback = null;

                int ret = Interop.SmartThingsClient.UnsetNotificationCB(SmartThingsClientHandle.Instance.Handle);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Failed to unset Notification Received callback");
                    throw SmartThingsClientError.GetException(ret);
                }
            }
        }

        /// <summary>
        /// Occurs when the SHP Separation event is received to switch hub mode
        /// </summary>
        private static event EventHandler<ActivateSHPMigrationEventArgs> _activateSHPMigration;
        /// <summary>
        /// Subscribing also calls the native ActivateSHPMigration, so each add sends a new
        /// activation request whose result comes back through the callback. If that call fails, the
        /// handler is not attached. Removal makes no native call; it only detaches the handler and
        /// drops the delegate reference.
        /// </summary>
        public static event EventHandler<ActivateSHPMigrationEventArgs> SHPMigrationChanged
        {
            add
            {
                _activateSHPMigrationCallback = (result, userData) =>
                    {
                        var eventArgs = new ActivateSHPMigrationEventArgs()
                        {
                            Result = result
                        };
                        _activateSHPMigration?.Invoke(null, eventArgs);
                    };

                int ret = Interop.SmartThingsClient.ActivateSHPMigration(SmartThingsClientHandle.Instance.Handle,
                    _activateSHPMigrationCallback, IntPtr.Zero);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Failed to activate SHP Migration");
                    throw SmartThingsClientError.GetException(ret);
                }

                _activateSHPMigration += value;
            }
            remove
            {
                _activateSHPMigration -= value;
                _activateSHPMigrationCallback = null;
            }
        }

        /// <summary>
        /// Occurs when the SHP Device Peer Token is received from the cloud by calling the GetSHPDevicePeerToken
        /// </summary>
        private static event EventHandler<SHPDevicePeerTokenEventArgs> _shpDevicePeerToken;
        /// <summary>
        /// Raised only by the callback that GetSHPDevicePeerToken installs. Subscribing makes no
        /// native call, so a handler must be attached before that method is called to see its
        /// result.
        /// </summary>
        public static event EventHandler<SHPDevicePeerTokenEventArgs> SHPDevicePeerTokenReceived
        {
            add
            {
                _shpDevicePeerToken += value;
            }
            remove
            {
                _shpDevicePeerToken -= value;
                _shpDevicePeerToken = null;
            }
        }

        /// <summary>
        /// Occurs when the third-party notification result is received from the cloud
        /// </summary>
        private static event EventHandler<ThirdPartyNotificationEventArgs> _thirdPartyNotification;
        /// <summary>
        /// Raised only by the callback that SetThirdPartyNotification installs. Adding and removing
        /// handlers makes no native call.
        /// </summary>
        public static event EventHandler<ThirdPartyNotificationEventArgs> ThirdPartyNotificationChanged
        {
            add
            {
                _thirdPartyNotification += value;
            }
            remove
            {
                _thirdPartyNotification -= value;
                _thirdPartyNotificationCallback = null;
            }
        }

        /// <summary>
        /// Occurs when the files are received from the cloud by calling the GetFiles
        /// </summary>
        private static event EventHandler<FileEventArgs> _receivedFile;
        /// <summary>
        /// Raised by the callback that GetFiles installs. GetFiles may also raise it directly on
        /// the calling thread when the native side reports that no relevant data exists.
        /// </summary>
        public static event EventHandler<FileEventArgs> FileReceived
        {
            add
            {
                _receivedFile += value;
            }
            remove
            {
                _receivedFile -= value;
                _receivedFileCallback = null;
            }
        }

        /// <summary>
        /// Assigned by RegisterEvent and subscribed to the InstanceManager update events. Together
        /// they translate group, device and scene updates into one SmartThingsClientEventArgs
        /// stream.
        /// </summary>
        internal static event EventHandler<GroupInfoEventArgs> _groupEvent;
        internal static event EventHandler<DeviceInfoEventArgs> _deviceInfoEvent;
        internal static event EventHandler<SceneInfoEventArgs> _sceneInfoEvent;
        private static event EventHandler<SmartThingsClientEventArgs> _smartThingsClientEvent;

        /// <summary>
        /// Occurs when the smart things client is updated
        /// </summary>
        public static event EventHandler<SmartThingsClientEventArgs> SmartThingsClientEvent
        {
            // Every add calls RegisterEvent, which subscribes to the current _instance. While no
            // InstanceManager exists, before ConnectAsync or after a disconnect, the add throws
            // and the handler is not attached.
            add
            {
                RegisterEvent();
                _smartThingsClientEvent += value;
            }
            remove
            {
                _smartThingsClientEvent -= value;
            }
        }

        /// <summary>
        /// Whether sign-in has been completed.
        /// </summary>
        public static bool IsSignedIn
        {
            get
            {
                // The native call writes straight into _isSignedIn through the out parameter.
                // Reading this property therefore also refreshes the flag that the sign-in
                // callback maintains.
                int isSignedIn = Interop.SmartThingsClient.IsSignedIn(SmartThingsClientHandle.Instance.Handle, out _isSignedIn);
                if (isSignedIn != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Failed to get sign-in status");
                    throw SmartThingsClientError.GetException(isSignedIn);
                }

                return _isSignedIn;
            }
        }

        /// <summary>
        /// Gets the OAuth access token.
        /// </summary>
        public static string AccessToken
        {
            get
            {
                // Each read queries the native client with the current handle; nothing is cached
                // in managed code. The DeviceId and ConnectedUserId properties below work the same
                // way.
                string res = string.Empty;

                int ret = Interop.SmartThingsClient.GetAccessToken(SmartThingsClientHandle.Instance.Handle, out res);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Failed to get access token");
                    throw SmartThingsClientError.GetException(ret);
                }

                return res;
            }
        }

        /// <summary>
        /// Gets the device ID.
        /// </summary>
        public static string DeviceId
        {
            get
            {
                string res = string.Empty;
                int ret = Interop.SmartThingsClient.GetDeviceId(SmartThingsClientHandle.Instance.Handle, out res);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Failed to get device id");
                    throw SmartThingsClientError.GetException(ret);
                }

                return res;
            }
        }

        /// <summary>
        /// Gets the user ID for SmartThings Cloud.
        /// </summary>
        public static string ConnectedUserId
        {
            get
            {
                string res = string.Empty;

                int ret = Interop.SmartThingsClient.GetConnectedUserId(SmartThingsClientHandle.Instance.Handle, out res);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Failed to get connected user id");
                    throw SmartThingsClientError.GetException(ret);
                }

                return res;
            }
        }

        /// <summary>
        /// Gets the client state.
        /// </summary>
        public static ClientState ClientState
        {
            get
            {
                int state = 0;
                // The native integer is cast directly to ClientState. The getter does no range
                // checking of its own.
                int ret = Interop.SmartThingsClient.GetClientState(SmartThingsClientHandle.Instance.Handle, out state);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Failed to get client state");
                    throw SmartThingsClientError.GetException(ret);
                }

                return (ClientState)state;
            }
        }

        /// <summary>
        /// Establishes a connection between the SmartThings Client and the SmartThings Cloud.
        /// </summary>
        public async static Task<ConnectionStatus> ConnectAsync()
        {
            // Steps run in a fixed order: a completed _tcs is renewed, native Connect is called,
            // the handle is stored, the cache is created, _needTask is set, and the task is
            // awaited. Any failure on the way is rethrown as OperationFailed, whether it is a
            // native error code or an exception set by the callback. Callers never see the
            // specific native error.
            Log.Info(SC_CSAPI.TAG, "SmartThings Client Connect called [" + "2.3.3" + "]");

            try
            {
                IntPtr handle = IntPtr.Zero;

                // A completed task cannot be completed again, so a reconnect after an earlier
                // success or failure swaps in a new TaskCompletionSource. The comparand is the
                // _tcs value read at the call, so the exchange is skipped only if another thread
                // replaced _tcs in between.
                if (_tcs.Task.IsCompleted == true)
                {
                    Interlocked.CompareExchange(ref _tcs, new TaskCompletionSource<ConnectionStatus>(), _tcs);
                    Log.Error(SC_CSAPI.TAG, "_tcs is completed, so create new one");
                }

                // The shared connection callback is handed to native code here. The resulting
                // status arrives later through that callback, which completes _tcs.
                int res = Interop.SmartThingsClient.Connect(out handle, _connectionStatusCallback, IntPtr.Zero);
                if (res != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Failed to Connect");
                    _needTask = false;
                    throw SmartThingsClientError.GetException(res);
                }
                // A zero handle leaves whatever handle was stored before in place.
                if (handle != IntPtr.Zero)
                {
                    SmartThingsClientHandle.Instance.Handle = handle;
                }
                // Replaces any earlier InstanceManager on each successful native Connect. Handlers
                // that RegisterEvent attached to the previous instance are not carried over.
                _instance = new InstanceManager();
                // Set only after Connect succeeded. From here on, the connection callback treats
                // the next reported status as the answer to this call.
                _needTask = true;

                Log.Info(SC_CSAPI.TAG, "ConfigureAwait start");
                // The await rethrows an exception set by the callback, and the catch below turns
                // it into OperationFailed. Result is read only after the task has completed, so it
                // does not block.
                await _tcs.Task.ConfigureAwait(false);
                Log.Info(SC_CSAPI.TAG, "ConnectAsync Exit");
                return _tcs.Task.Result;
            }
            catch (Exception e)
            {
                Log.Error(SC_CSAPI.TAG, e.Message);
                _needTask = false;
                throw SmartThingsClientError.GetException(SmartThingsClientError.OperationFailed);
            }
        }

        /// <summary>
        /// Disconnects the client session from the connected SmartThings Cloud.
        /// </summary>
        public static void Disconnect()
        {
            Log.Info(SC_CSAPI.TAG, "Disconnect called ");

            // Checks the shared handle before any native call. An invalid handle is reported as
            // OperationFailed.
            if (SmartThingsClientHandle.Instance.IsInvalid)
            {
                Log.Error(SC_CSAPI.TAG, "handle is already invalid");
                throw SmartThingsClientError.GetException(SmartThingsClientError.OperationFailed);
            }

            int ret = Interop.SmartThingsClient.Disconnect(SmartThingsClientHandle.Instance.Handle);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to Disconnect");
                // Native error codes collapse into two: InvalidParameter and
                // InvalidCloudAccessToken both surface as InvalidParameter, and every other code
                // surfaces as OperationFailed.
                if (ret == SmartThingsClientError.InvalidParameter ||
                    ret == SmartThingsClientError.InvalidCloudAccessToken)
                {
                    throw SmartThingsClientError.GetException(SmartThingsClientError.InvalidParameter);
                }
                else /* including OPERATION_FAILED case */
                {
                    throw SmartThingsClientError.GetException(SmartThingsClientError.OperationFailed);
                }
            }

            // The handle is cleared only after a successful native disconnect; on any error it
            // stays unchanged. This method never touches _instance. The cache is released only
            // when the connection callback reports a status other than Connected.
            SmartThingsClientHandle.Instance.Handle = IntPtr.Zero;
        }

        /// <summary>
        /// Gets the devices published by the current user's account.
        /// </summary>
        public static IEnumerable<Device> GetDevices()
        {
            // All cache getters share this shape. They read from _instance and rewrap any
            // exception through SmartThingsClientError.GetException. That includes the exception
            // raised while _instance is null, so every failure reaches the caller in the same
            // wrapped form.
            try
            {
                return _instance.GetDevices();
            }
            catch (Exception e)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to GetDevices");
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// Gets the Device object from the SmartThings Cloud for the given device ID.
        /// </summary>
        public static Device GetDevice(string deviceId)
        {
            try
            {
                // The lookup by ID is left to InstanceManager, which decides what happens for an
                // unknown or null ID. Any exception it throws is wrapped here.
                return _instance.GetDevice(deviceId);
            }
            catch (Exception e)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to GetDevice");
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// Gets the groups created by the current user's account.
        /// </summary>
        public static IEnumerable<Group> GetGroups()
        {
            try
            {
                return _instance.GetGroups();
            }
            catch (Exception e)
            {
                // Unlike the other getters, this one includes the inner exception message in the
                // log line.
                Log.Error(SC_CSAPI.TAG, "Failed to GetGroups [" + e.Message + "]");
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// Gets the group object from the SmartThings Cloud for the given group ID.
        /// </summary>
        public static Group GetGroup(string groupId)
        {
            try
            {
                return _instance.GetGroup(groupId);
            }
            catch (Exception e)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to GetGroup");
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// Gets subgroups of all groups among the groups created by the current user's account.
        /// </summary>
        public static IEnumerable<Subgroup> GetAllSubgroups()
        {
            try
            {
                // Returns subgroups across every group. GetSubgroups below limits the result to
                // the given group ID.
                return _instance.GetAllSubgroups();
            }
            catch (Exception e)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to GetAllSubgroups");
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// Gets subgroups of desired group among the groups created by the current user's account.
        /// </summary>
        public static IEnumerable<Subgroup> GetSubgroups(string groupId)
        {
            try
            {
                return _instance.GetSubgroups(groupId);
            }
            catch (Exception e)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to GetSubgroups");
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// Gets the subgroup object from the SmartThings Cloud for the given subgroup ID.
        /// </summary>
        public static Subgroup GetSubgroup(string subgroupId)
        {
            try
            {
                return _instance.GetSubgroup(subgroupId);
            }
            catch (Exception e)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to GetSubgroup");
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// Gets the scenes created by the current user's account.
        /// </summary>
        public static IEnumerable<Scene> GetScenes()
        {
            try
            {
                // Like the device and group getters, this reads from the session cache. After a
                // sign-out or a RefreshDeviceInformation, that cache has just been emptied.
                return _instance.GetScenes();
            }
            catch (Exception e)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to GetScenes");
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// Gets the scene object from the SmartThings Cloud for the given scene ID.
        /// </summary>
        public static Scene GetScene(string sceneId)
        {
            try
            {
                return _instance.GetScene(sceneId);
            }
            catch (Exception e)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to GetScene");
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// Gets the UI Metadata from the SmartThings Cloud for the given Virtual ID (VID).
        /// </summary>
        public static string GetUIMetadata(string vid)
        {
            string res = string.Empty;
            // Goes straight to the native client instead of the cache, so it does not depend on
            // _instance. It only needs the stored handle.
            int ret = Interop.SmartThingsClient.GetUIMetadata(SmartThingsClientHandle.Instance.Handle, vid, out res);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to get ui metadata");
                throw SmartThingsClientError.GetException(ret);
            }

            return res;
        }

        /// <summary>
        /// Requests the SmartThings Cloud to update all the device information.
        /// </summary>
        public static void RefreshDeviceInformation()
        {
            int ret = Interop.SmartThingsClient.RefreshDeviceInformation(SmartThingsClientHandle.Instance.Handle);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to Refresh Device Information");
                throw SmartThingsClientError.GetException(ret);
            }

            // Runs only after the native refresh request succeeded, so a failed request keeps the
            // cached devices, groups and scenes. A successful request discards all three.
            _instance.RemoveAllDevices();
            _instance.RemoveAllGroups();
            _instance.RemoveAllScenes();
        }

        /// <summary>
        /// Registers a notification event.
        /// </summary>
        public static void SetThirdPartyNotification(string pushProvider, string pushRegId, string appId, string locale)
        {
            // Each call replaces the stored callback. The result of the registration arrives later
            // through ThirdPartyNotificationChanged, not as a return value. Only the immediate
            // native return code is checked here.
            _thirdPartyNotificationCallback = (result, userData) =>
                {
                    var eventArgs = new ThirdPartyNotificationEventArgs()
                    {
                        Result = result
                    };
                    _thirdPartyNotification?.Invoke(null, eventArgs);
                };

            int ret = Interop.SmartThingsClient.SetThirdPartyNotification(SmartThingsClientHandle.Instance.Handle,
                pushProvider, pushRegId, appId, locale, _thirdPartyNotificationCallback, IntPtr.Zero);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to set Third Party Notification");
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        /// Gets the SHP Device Peer Token
        /// </summary>
        public static void GetSHPDevicePeerToken(string deviceId)
        {
            // Each call replaces the stored callback. The token arrives later through
            // SHPDevicePeerTokenReceived. Only the device ID, token and setup flag are placed in
            // the event args.
            _shpDevicePeerTokenCallback = (result, deviceID, shpDeviceToken, isSetup, userData) =>
                {
                    SHPDevicePeerTokenEventArgs eventArgs = new SHPDevicePeerTokenEventArgs()
                    {
                        DeviceId = deviceID,
                        SHPDeviceToken = shpDeviceToken,
                        IsSetup = isSetup
                    };
                    _shpDevicePeerToken?.Invoke(null, eventArgs);
                };

            int ret = Interop.SmartThingsClient.GetSHPDevicePeerToken(SmartThingsClientHandle.Instance.Handle,
                deviceId, _shpDevicePeerTokenCallback, IntPtr.Zero);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to get SHP device peer token");
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        /// Gets the Files with a query ID, for the given device ID and resource URI.
        /// </summary>
        public static void GetFiles(string deviceId, string resourceUri, string queryId)
        {
            // The native file list is copied into managed TransferFileData objects, the event is
            // raised, and FileDestroy then releases the list. Handlers therefore only see managed
            // copies. A non-zero result, or a failed FileGetDetails, throws inside the callback
            // before the event is raised and before FileDestroy is reached.
            _receivedFileCallback = (result, fileHandle, filesCnt, ocfErrorCode, userData) =>
                {
                    Log.Error(SC_CSAPI.TAG, "GetFiles received callback");
                    if (result != SmartThingsClientError.None)
                    {
                        Log.Error(SC_CSAPI.TAG, "Failed to get files");
                        throw SmartThingsClientError.GetException(result);
                    }

                    int ret = 0;
                    // With filesCnt 0 the loop body never runs, and FileReceived is still raised
                    // with an empty list. With filesCnt 3, indexes 0, 1 and 2 produce three
                    // entries in order.
                    List<TransferFileData> getFiles = new List<TransferFileData>();
                    // Each FileGetDetails call reads the entry at index i of the file handle: its
                    // URI, chunk status and chunk count.
                    for (int i = 0; i < filesCnt; i++)
                    {
                        string getFileURI = string.Empty;
                        byte getFileChunkStatus = 0;
                        int numOfChunks = 0;
                        ret = Interop.SmartThingsClient.FileGetDetails(fileHandle, i, out getFileURI,
                              out getFileChunkStatus, out numOfChunks);
                        if (ret != SmartThingsClientError.None)
                        {
                            Log.Error(SC_CSAPI.TAG, "Failed to get files");
                            throw SmartThingsClientError.GetException(ret);
                        }
                        TransferFileData data = new TransferFileData(getFileURI, getFileChunkStatus, numOfChunks);
                        getFiles.Add(data);
                    }
                    var eventArgs = new FileEventArgs(getFiles);
                    _receivedFile?.Invoke(null, eventArgs);

                    Interop.SmartThingsClient.FileDestroy(fileHandle);
                };

            int ret2 = Interop.SmartThingsClient.GetFiles(SmartThingsClientHandle.Instance.Handle,
                deviceId, resourceUri, queryId, _receivedFileCallback, IntPtr.Zero);
            if (ret2 != SmartThingsClientError.None)
            {
                // RelevantDataNotFound is not treated as an error. Handlers receive a one-entry
                // list with an empty URI, chunk status 0 and 0 chunks, raised on the calling
                // thread before GetFiles returns. Every other failure code throws.
                if (ret2 == SmartThingsClientError.RelevantDataNotFound)
                {
                    // no event found
                    List<TransferFileData> getFiles = new List<TransferFileData>();
                    TransferFileData data = new TransferFileData("", 0, 0);
                    getFiles.Add(data);
                    var eventArgs = new FileEventArgs(getFiles);
                    _receivedFile?.Invoke(null, eventArgs);
                }
                else
                {
                    Log.Error(SC_CSAPI.TAG, "Failed to get files");
                    throw SmartThingsClientError.GetException(ret2);
                }
            }
        }

        /// <summary>
        /// Gets the list of available accessory devices using the SmartThings Cloud.
        /// </summary>
        public async static Task<string> GetAccessoryListAsync()
        {
            Log.Info(SC_CSAPI.TAG, "GetAccessoryListAsync called ");

            // The TaskCompletionSource is local, so each call waits on its own task.
            var tcs = new TaskCompletionSource<String>();

            _accessoryListCallback = (result, accessoryList, userData) =>
            {
                // A failed native result completes the task with null instead of an exception.
                // Callers must check the returned string for null.
                if (result != SmartThingsClientError.None)
                {
                    tcs?.SetResult(null);
                }
                else
                {
                    tcs?.SetResult(accessoryList);
                }
            };

            int ret = Interop.SmartThingsClient.GetAccessoryList(
                SmartThingsClientHandle.Instance.Handle, _accessoryListCallback, IntPtr.Zero);
            // When the native request itself fails, the error is thrown at once and the local task
            // is never awaited.
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to get accessory list");
                throw SmartThingsClientError.GetException(ret);
            }

            await tcs.Task.ConfigureAwait(false);
            return tcs.Task.Result;
        }

        /// <summary>
        /// Adds an app launch condition
        /// </summary>
        public static void AddAppLaunchCondition(AppLaunchCondition condition)
        {
            Log.Debug(SC_CSAPI.TAG, "AddAppLaunchCondition..");

            // SetCondition is called first, and its error code is checked before condition.Handle
            // is passed to native code. RemoveAppLaunchCondition and IsAppLaunchConditionAdded
            // follow the same order and use the same two checks.
            int ret = condition.SetCondition();
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to add app launch condition");
                throw SmartThingsClientError.GetException(ret);
            }

            ret = Interop.SmartThingsClient.AddAppLaunchCondition(SmartThingsClientHandle.Instance.Handle, 
                condition.Handle);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to add app launch condition");
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        /// Removes an app launch condition.
        /// </summary>
        public static void RemoveAppLaunchCondition(AppLaunchCondition condition)
        {
            Log.Debug(SC_CSAPI.TAG, "RemoveAppLaunchCondition");

            int ret = condition.SetCondition();
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to remove app launch condition");
                throw SmartThingsClientError.GetException(ret);
            }

            ret = Interop.SmartThingsClient.RemoveAppLaunchCondition(SmartThingsClientHandle.Instance.Handle, 
                condition.Handle);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to remove app launch condition");
                throw SmartThingsClientError.GetException(ret);
            }
        }

        /// <summary>
        /// Checks whether the app launch condition has been added.
        /// </summary>
        public static bool IsAppLaunchConditionAdded(AppLaunchCondition condition)
        {
            Log.Debug(SC_CSAPI.TAG, "IsAppLaunchConditionAdded");

            bool result = false;

            int ret = condition.SetCondition();
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to check app launch condition added");
                throw SmartThingsClientError.GetException(ret);
            }

            // result starts as false and is overwritten by the native out value. It is returned
            // only when both the SetCondition call and the native query succeed.
            ret = Interop.SmartThingsClient.IsAppLaunchConditionAdded(SmartThingsClientHandle.Instance.Handle, 
                condition.Handle, out result);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to check app launch condition added");
                throw SmartThingsClientError.GetException(ret);
            }

            return result;
        }

        /// <summary>
        /// Gets all app launch conditions added by the app. 
        /// </summary>
        public static IEnumerable<AppLaunchCondition> GetAllAppLaunchCondition()
        {
            Log.Debug(SC_CSAPI.TAG, "Get All Launch Condition");

            List<AppLaunchCondition> conditions = new List<AppLaunchCondition>();

            IntPtr handleList = IntPtr.Zero;
            int length = 0;

            // The native side returns a pointer to an array of condition handles together with its
            // length.
            int ret = Interop.SmartThingsClient.GetAllAppLaunchCondition(SmartThingsClientHandle.Instance.Handle, out handleList, out length);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to get all app launch conditions");
                throw SmartThingsClientError.GetException(ret);
            }

            // The managed array is sized from the native length. For example, a length of 2 makes
            // Marshal.Copy copy two IntPtr values from handleList. A length of 0 yields an empty
            // array, and the method returns an empty list.
            IntPtr[] condiHandle = new IntPtr[length];
            try
            {
                Marshal.Copy(handleList, condiHandle, 0, length);
            }
            catch (Exception e)
            {
                Log.Error(SC_CSAPI.TAG, e.Message);
                throw SmartThingsClientError.GetException(e);
            }

            for (int i = 0; i < length; i++)
            {
                AppLaunchCondition condition = new AppLaunchCondition();
                string appId = string.Empty;
                // The second argument chooses which string to read: 0 fills AppId, 1 DeviceId, 2
                // ResourceUri, 3 PropertyName, 4 PropertyType, 5 PropertyValue and 6 Bundle. A
                // failure for indexes 0 to 5 throws and discards the conditions collected so far.
                // A failure for index 6 is only logged.
                ret = Interop.SmartThingsClient.AppLaunchConditionGetString(condiHandle[i], 0, out appId);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Fail to get app id");
                    throw SmartThingsClientError.GetException(ret);
                }
                condition.AppId = appId;

                string deviceId = string.Empty;
                ret = Interop.SmartThingsClient.AppLaunchConditionGetString(condiHandle[i], 1, out deviceId);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Fail to get device id");
                    throw SmartThingsClientError.GetException(ret);
                }
                condition.DeviceId = deviceId;

                string resourceUri = string.Empty;
                ret = Interop.SmartThingsClient.AppLaunchConditionGetString(condiHandle[i], 2, out resourceUri);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Fail to get resource uri");
                    throw SmartThingsClientError.GetException(ret);
                }
                condition.ResourceUri = resourceUri;

                string propertyName = string.Empty;
                ret = Interop.SmartThingsClient.AppLaunchConditionGetString(condiHandle[i], 3, out propertyName);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Fail to get property name");
                    throw SmartThingsClientError.GetException(ret);
                }
                condition.PropertyName = propertyName;

                string propertyTypeName = string.Empty;
                ret = Interop.SmartThingsClient.AppLaunchConditionGetString(condiHandle[i], 4, out propertyTypeName);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Fail to get property type");
                    throw SmartThingsClientError.GetException(ret);
                }
                condition.PropertyType = propertyTypeName;

                string propertyValue = string.Empty;
                ret = Interop.SmartThingsClient.AppLaunchConditionGetString(condiHandle[i], 5, out propertyValue);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Fail to get property value");
                    throw SmartThingsClientError.GetException(ret);
                }
                condition.PropertyValue = propertyValue;

                string bundleValue = string.Empty;
                ret = Interop.SmartThingsClient.AppLaunchConditionGetString(condiHandle[i], 6, out bundleValue);
                if (ret != SmartThingsClientError.None)
                {
                    Log.Error(SC_CSAPI.TAG, "Fail to get property value");
                    condition.Bundle = string.Empty;
                }
                condition.Bundle = bundleValue;

                conditions.Add(condition);
            }
            return conditions;
        }

        internal static void RegisterEvent()
        {
            // Assignment, not +=, so each call replaces the three stored handlers. A Subgroup
            // update maps to EventType.Subgroup. A Group update, or any other group type, keeps
            // the default EventType.Group.
            _groupEvent = (sender, e) =>
            {
                EventType type = EventType.Group;
                if (e.GroupType == GroupType.Group)
                {
                    type = EventType.Group;
                }
                else if (e.GroupType == GroupType.Subgroup)
                {
                    type = EventType.Subgroup;
                }

                SmartThingsClientEventArgs eventEventArgs = new SmartThingsClientEventArgs()
                {
                    EventType = type,
                    NotificationType = e.NotificationType,
                    Id = e.GroupId
                };
                _smartThingsClientEvent?.Invoke(null, eventEventArgs);
            };

            // Device updates always map to EventType.Device, with the device ID as Id. Scene
            // updates below map the same way to EventType.Scene with the scene ID.
            _deviceInfoEvent = (sender, e) =>
            {
                SmartThingsClientEventArgs eventEventArgs = new SmartThingsClientEventArgs()
                {
                    EventType = EventType.Device,
                    NotificationType = e.NotificationType,
                    Id = e.DeviceId
                };
                _smartThingsClientEvent?.Invoke(null, eventEventArgs);
            };

            _sceneInfoEvent = (sender, e) =>
            {
                SmartThingsClientEventArgs eventEventArgs = new SmartThingsClientEventArgs()
                {
                    EventType = EventType.Scene,
                    NotificationType = e.NotificationType,
                    Id = e.SceneId
                };
                _smartThingsClientEvent?.Invoke(null, eventEventArgs);
            };

            try
            {
                // The handlers attach to the InstanceManager of the current session. A new
                // instance created by ConnectAsync starts without them until RegisterEvent runs
                // again. While _instance is null the access throws, and the exception is rewrapped
                // below.
                _instance.GroupListUpdated += _groupEvent;
                _instance.DeviceDetailUpdated += _deviceInfoEvent;
                _instance.SceneListUpdated += _sceneInfoEvent;
            }
            catch (Exception e)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to add update events");
                throw SmartThingsClientError.GetException(e);
            }
        }

        internal static void UnRegisterEvent()
        {
            try
            {
                // Detaches only the handlers currently stored in the three fields, and only from
                // the current _instance.
                _instance.GroupListUpdated -= _groupEvent;
                _instance.DeviceDetailUpdated -= _deviceInfoEvent;
                _instance.SceneListUpdated -= _sceneInfoEvent;
            }
            catch (Exception e)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to remove update events");
                throw SmartThingsClientError.GetException(e);
            }
        }

        /// <summary>
        /// Moves the device to a certain group and subgroup.
        /// </summary>
        public async static Task MoveDevicesAsync(IEnumerable<string> devicesIds, string groupId, string subgroupId)
        {
            var tcs = new TaskCompletionSource<int>();
            Log.Info(SC_CSAPI.TAG, "Move Devices");
            
            // Note: Current callback is not provided properly by the native client,
            //       so a cancellation timeout is used as a workaround.
            var cts = new CancellationTokenSource(10000);
            cts.Token.Register(() => tcs.TrySetCanceled());

            _moveDevicesCallback = (result, userData) =>
            {
                Log.Info(SC_CSAPI.TAG, "Enter MoveDevicesCallback");
                try
                {
                    if (result == SmartThingsClientError.None)
                    {
                        Log.Info(SC_CSAPI.TAG, "Success to move devices [" + result.ToString() + "]");
                    }
                    else
                    {
                        Log.Info(SC_CSAPI.TAG, "Fail to move devices [" + result.ToString() + "]");
                    }
                    // The native result code becomes the task result, but it is not inspected
                    // after the await. A non-zero code therefore completes MoveDevicesAsync
                    // normally, and only the log line above records the failure.
                    tcs.SetResult(result);
                }
                catch (Exception e)
                {
                    Log.Error(SC_CSAPI.TAG, "Exception caught : [" + e.Message + "]");
                    tcs.SetException(SmartThingsClientError.GetException(e));
                }
            };
            
            // devicesIds is enumerated twice, once for the array and once for the count. For
            // example, three IDs produce a three-element array and a count of 3. A lazily
            // generated sequence must yield the same items both times.
            int ret = Interop.SmartThingsClient.MoveDevices(SmartThingsClientHandle.Instance.Handle,
                    devicesIds.ToArray(), devicesIds.Count(), groupId, subgroupId, _moveDevicesCallback, IntPtr.Zero);
            if (ret != SmartThingsClientError.None)
            {
                Log.Error(SC_CSAPI.TAG, "Failed to call the MoveDevices method [" + ret.ToString() + "]");
                cts.Dispose();
                throw SmartThingsClientError.GetException(ret);
            }
            await tcs.Task.ConfigureAwait(false);
            // Disposing the source after the await releases its timer. The native-failure path
            // above disposes it before throwing.
            cts.Dispose();
        }
    }
}
