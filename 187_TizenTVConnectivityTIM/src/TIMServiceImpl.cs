/*
 * Owns the native service handle and the three callback delegates. It turns each native return
 * code into an exception and each native callback into a managed event. The constructor creates
 * the delegates once and stores them in fields, so every registration passes the same instances
 * and they stay reachable while native code holds them. The operations pass m_serviceHandle, which
 * CreateService fills and DestroyService resets to IntPtr.Zero. A callback drops its data, with an
 * error log, when no handler is subscribed or the native value falls outside the managed enum.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace Tizen.TV.Connectivity.TIM
{
    class TIMServiceImpl
    {
        /// <summary>
        /// These backing events receive additions and removals through the internal accessors
        /// below, and the callbacks invoke them directly.
        /// </summary>
        private event EventHandler<StateChangedEventArgs> m_stateChangedEventHandler = null;
        private event EventHandler<DeviceFoundEventArgs> m_deviceFoundEventHandler = null;
        private event EventHandler<RequestIntiatingResultEventArgs> m_requestIntiatingEventHandler = null;

        /// <summary>
        /// Kept as fields because native code does not keep a delegate alive. Without these
        /// references the garbage collector could free a delegate that native code still calls.
        /// </summary>
        private Interop.LibTIM.StateChangedCallback m_stateChangedCallback = null;
        private Interop.LibTIM.DeviceFoundCallback m_deviceFoundCallback = null;
        private Interop.LibTIM.RequestIntiatingResultCallback m_requestIntiatingResultCallback = null;

        /// <summary>
        /// Zero until CreateService succeeds, and zero again after DestroyService succeeds.
        /// </summary>
        private IntPtr m_serviceHandle = IntPtr.Zero;

        private TIMExceptionThrower m_ExceptionThrower = null;
        private TIMStructConverter m_converter = null;

        internal TIMServiceImpl()
        {
            m_stateChangedCallback = new Interop.LibTIM.StateChangedCallback(OnStateChanged);
            m_deviceFoundCallback = new Interop.LibTIM.DeviceFoundCallback(OnDeviceFound);
            m_requestIntiatingResultCallback = new Interop.LibTIM.RequestIntiatingResultCallback(OnRequestingResult);
            m_converter = new TIMStructConverter();
            m_ExceptionThrower = new TIMExceptionThrower();
        }
        internal void CreateService(string serviceName)
        {
            // The out argument writes straight into the field. A nonzero code is thrown; for
            // example, InvalidState (3) becomes InvalidOperationException.
            Definition.Error err = (Definition.Error)Interop.LibTIM.CreateService(out m_serviceHandle, serviceName, m_stateChangedCallback, IntPtr.Zero);
            if (err != Definition.Error.None)
            {
                m_ExceptionThrower.Throw(err);
            }
        }

        internal void DestroyService()
        {
            // If the native destroy fails, the exception leaves the handle unchanged, so destroy
            // can be retried. The delegates and subscribers stay for a service created again.
            Definition.Error err = (Definition.Error)Interop.LibTIM.DestroyService(m_serviceHandle);
            if (err != Definition.Error.None)
            {
                m_ExceptionThrower.Throw(err);
            }

            m_serviceHandle = IntPtr.Zero;
        }
        internal void StartScan()
        {
            // Registers the found-device delegate for this scan, so results arrive later through
            // OnDeviceFound.
            Definition.Error err = (Definition.Error)Interop.LibTIM.StartScan(m_serviceHandle, m_deviceFoundCallback, IntPtr.Zero);
            if (err != Definition.Error.None)
            {
                m_ExceptionThrower.Throw(err);
            }
        }

        internal void StopScan()
        {
            Definition.Error err = (Definition.Error)Interop.LibTIM.StopScan(m_serviceHandle);
            if (err != Definition.Error.None)
            {
                m_ExceptionThrower.Throw(err);
            }
        }

        internal void RequestInitiating(string deviceAddress)
        {
            // This only starts the request; the outcome arrives later through OnRequestingResult
            // as a RequestInitiatingResult value.
            Definition.Error err = (Definition.Error)Interop.LibTIM.RequestInitiating(m_serviceHandle, deviceAddress, m_requestIntiatingResultCallback, IntPtr.Zero);
            if (err != Definition.Error.None)
            {
                m_ExceptionThrower.Throw(err);
            }
        }
        internal void RequestInitiating(string deviceAddress, string extraData)
        {
            // Works like the single-argument form but binds the native entry point that also takes
            // extraData.
            Definition.Error err = (Definition.Error)Interop.LibTIM.RequestInitiating(m_serviceHandle, deviceAddress, extraData, m_requestIntiatingResultCallback, IntPtr.Zero);
            if (err != Definition.Error.None)
            {
                m_ExceptionThrower.Throw(err);
            }
        }

        internal void StartAdevertise(AdvInterval interval)
        {
            // Aliases share numbers, so Default and Scan both send 0 and Low sends 4.
            Definition.Error err = (Definition.Error)Interop.LibTIM.StartAdvertise(m_serviceHandle, (int)interval);
            if (err != Definition.Error.None)
            {
                m_ExceptionThrower.Throw(err);
            }
        }

        internal void StopAdvertise()
        {
            Definition.Error err = (Definition.Error)Interop.LibTIM.StopAdvertise(m_serviceHandle);
            if (err != Definition.Error.None)
            {
                m_ExceptionThrower.Throw(err);
            }
        }

        /// <summary>
        /// These accessors let TIMService forward subscriptions. Adding the same handler twice
        /// makes it run twice on each event.
        /// </summary>
        internal event EventHandler<StateChangedEventArgs> StateChangedEventHandler
        {
            add
            {
                m_stateChangedEventHandler += value;
            }
            remove
            {
                m_stateChangedEventHandler -= value;
            }
        }
        internal event EventHandler<DeviceFoundEventArgs> DeviceFoundEventHandler
        {
            add
            {
                m_deviceFoundEventHandler += value;
            }
            remove
            {
                m_deviceFoundEventHandler -= value;
            }
        }
        internal event EventHandler<RequestIntiatingResultEventArgs> RequestIntiatingEventHandler
        {
            add
            {
                m_requestIntiatingEventHandler += value;
            }
            remove
            {
                m_requestIntiatingEventHandler -= value;
            }
        }

        void OnStateChanged(int state, IntPtr userData)
        {
            // Checked first, so a change that arrives with no subscriber is lost, not queued.
            if (m_stateChangedEventHandler == null)
            {
                Log.Error(Definition.LogTag, "State changed Event handler is not registered");
                return;
            }

            // The raw int is checked against the enum's values: 2 maps to Requesting, while 4 or
            // more is logged and dropped. Because aliases share values, the log line below may
            // print Idle or None for Ready.
            if (Enum.IsDefined(typeof(State), state) == false)
            {
                Log.Error(Definition.LogTag, "Not defined state");
                return;
            }

            State _state = (State)state;
            // The sender is null; handlers get the state only from the arguments.
            m_stateChangedEventHandler(null, new StateChangedEventArgs(_state));
            Log.Info(Definition.LogTag, "state changed to " + _state.ToString());
        }

        void OnDeviceFound(string deviceInfoStr, IntPtr userData)
        {
            if (m_deviceFoundEventHandler == null)
            {
                Log.Error(Definition.LogTag, "Device Found Event handler is not registered");
                return;
            }

            try
            {
                Log.Info(Definition.LogTag, "Data from native : " + deviceInfoStr);

                // A trailing comma before a closing brace is accepted and does not fail the parse.
                JsonDocumentOptions options = new JsonDocumentOptions
                {
                    AllowTrailingCommas = true
                };

                using (JsonDocument jsonDoc = JsonDocument.Parse(deviceInfoStr, options))
                {
                    JsonElement deviceInfo = jsonDoc.RootElement;

                    DeviceInfo rets = new DeviceInfo();

                    // GetProperty throws when a key is missing, and GetString or GetInt32 throws
                    // on the wrong JSON kind. For example, RSSI must be a number that fits in
                    // Int32, such as -60. The catch below logs the error and drops the device.
                    rets.Address = deviceInfo.GetProperty("Address").GetString();
                    rets.Name = deviceInfo.GetProperty("Name").GetString();
                    rets.UniqueID = deviceInfo.GetProperty("UniqueID").GetString();
                    rets.ExtraData = deviceInfo.GetProperty("ExtraData").GetString();
                    rets.RSSI = deviceInfo.GetProperty("RSSI").GetInt32();

                    Log.Info(Definition.LogTag, string.Format("Using System.Text.Json, address : {0}, name :{1}, uniqueId : {2}, extraData : {3}, rssi: {4}", rets.Address, rets.Name, rets.UniqueID, rets.ExtraData, rets.RSSI));

                    // Raised inside the try, so an exception thrown by a subscriber is also caught
                    // and logged here.
                    m_deviceFoundEventHandler(null, new DeviceFoundEventArgs(rets));
                }
            }
            catch (Exception e)
            {
                Log.Error(Definition.LogTag, e.ToString());
            }
        }

        void OnRequestingResult(int result, IntPtr userData)
        {
            if (m_requestIntiatingEventHandler == null)
            {
                Log.Error(Definition.LogTag, "Request Initiating result event handler is not registered");
                return;
            }

            // Values 0 to 10 are accepted; for example, 6 becomes ErrorAlreadyConnected. Anything
            // else is logged and dropped.
            if (Enum.IsDefined(typeof(RequestInitiatingResult), result) == false)
            {
                Log.Error(Definition.LogTag, "Not defined state");
                return;
            }

            RequestInitiatingResult _result = (RequestInitiatingResult)result;
            // The sender is null, as in the other callbacks.
            m_requestIntiatingEventHandler(null, new RequestIntiatingResultEventArgs(_result));
            Log.Info(Definition.LogTag, "Request result : " + _result.ToString());
        }
    }
}
