/*
 * Wraps a native data channel behind one shared instance that registers the app under a fixed
 * name, passes each received payload string to a handler and sends strings out. Callers get the
 * instance from GetInstance and call InitADC with a handler before SendData. OnReceivedData is
 * invoked by the native side once registration succeeds. Dispose unregisters and marks the
 * instance disposed, after which GetInstance builds a fresh, uninitialised instance, so InitADC
 * must run again. The registered callbacks live in static fields shared by every instance.
 */
using System;
using Logger = Tizen.Log;

namespace RendaVan.STMapModel.Communication
{
    /// <summary>
    /// AppDataChannel is a singleton class for to send or receive data between app and map
    /// as a first init API necessarily should be called
    /// </summary>
    public class AppDataChannel : IDisposable
    {
        #region ClassField
        /// <summary>
        /// Signature of the handler given to InitADC; OnReceivedData passes it the payload string
        /// of each incoming message.
        /// </summary>
        public delegate void DataReceiveCb(string data);

        // check whether it disposed or not
        private bool isDisposed;

        /// <summary>
        /// Becomes true only after RegisterApp succeeds and false only after UnregisterApp
        /// succeeds. SendData refuses to send while it is false, and InitADC returns early while it
        /// is true.
        /// </summary>
        internal bool adcInitStatus;

        /// <summary>
        /// Holds the delegate passed to RegisterApp so it stays referenced while the registration
        /// lasts; DeinitADC clears it, together with connectionCB, only after a successful
        /// unregister.
        /// </summary>
        private static Interop.LibADC.DataReceived dataCB;

        private static Interop.LibADC.CloudConnectionChanged connectionCB;

        /// <summary>
        /// Set by InitADC only after registration succeeds; OnReceivedData calls it for each
        /// message.
        /// </summary>
        internal DataReceiveCb RefDataReceiveCb;


        /// <summary>
        /// get instance of AppDataChannel
        /// </summary>
        /// <returns></returns>
        public static AppDataChannel GetInstance()
        {
            // Reading Value here creates the first instance on the very first call; a disposed
            // instance is replaced by a new Lazy wrapper so later callers get a live object.
            if (instance.Value.isDisposed == true)
            {
                ZenlaLix.Common.Logger.Info($"AppDataChannel is disposed. Create new AppDataChannel..");
                instance = new Lazy<AppDataChannel>(() => { return new AppDataChannel(); });
            }

            return instance.Value;
        }

        #endregion

        #region Privatefield

        // instance of AppDataChannel
        private static Lazy<AppDataChannel> instance = new Lazy<AppDataChannel>(() => { return new AppDataChannel(); });
        // define app_name
        private string appName = "stmap"; // Map AppCore is should returns the name.
        #endregion

        #region Constructor
        /// <summary>
        /// Internal, so outside the assembly GetInstance is the only way to an instance; a new
        /// instance always starts uninitialised.
        /// </summary>
        internal AppDataChannel()
        {
            ZenlaLix.Common.Logger.Start();
            adcInitStatus = false;
            ZenlaLix.Common.Logger.End();
        }
        #endregion

        #region PrivateMethod
        /// <summary>
        /// A second call while initialised returns success and keeps the existing handler, ignoring
        /// cb. On a failed registration the error code is returned, adcInitStatus stays false and
        /// cb is not stored, so the call can be retried.
        /// </summary>
        internal CommonDefine.ADC_ERROR InitADC(DataReceiveCb cb)
        {
            ZenlaLix.Common.Logger.Start();

            if (adcInitStatus == true)
            {
                ZenlaLix.Common.Logger.Warn($"App Data Channel has already init!");
                // return success cause already done.
                return CommonDefine.ADC_ERROR.DATACHANNEL_RESULT_SUCCESS;
            }

            // Regist callback function
            dataCB = OnReceivedData;
            connectionCB = OnChangedConnection;
            // Regist app in AppId
            // First in this app, inputs app name
            CommonDefine.ADC_ERROR rtnVal = Interop.LibADC.RegisterApp(appName, dataCB, connectionCB, IntPtr.Zero);
            ZenlaLix.Common.Logger.Info($"RegisterApp result: {rtnVal.ToString()}");
            if (rtnVal != CommonDefine.ADC_ERROR.DATACHANNEL_RESULT_SUCCESS)
            {
                // fail to Init
                ZenlaLix.Common.Logger.Error($"Failed at RegisterApp!");
                return rtnVal;
            }

            RefDataReceiveCb = cb;
            adcInitStatus = true;

            ZenlaLix.Common.Logger.End();
            return rtnVal;
        }

        /// <summary>
        /// Unregisters only when initialised and returns success otherwise. If UnregisterApp fails,
        /// its code is returned and the instance stays initialised with its callbacks kept.
        /// </summary>
        private CommonDefine.ADC_ERROR DeinitADC()
        {
            ZenlaLix.Common.Logger.Start();
            CommonDefine.ADC_ERROR rtnVal = CommonDefine.ADC_ERROR.DATACHANNEL_RESULT_SUCCESS;
            // UnRegist app in AppId
            if (adcInitStatus == true)
            {
                rtnVal = Interop.LibADC.UnregisterApp(appName);
                ZenlaLix.Common.Logger.Info($"UnregisterApp result: {rtnVal.ToString()}");
                if (rtnVal != CommonDefine.ADC_ERROR.DATACHANNEL_RESULT_SUCCESS)
                {
                    ZenlaLix.Common.Logger.Error($"Failed at UnregisterApp!");
                    return rtnVal;
                }
                adcInitStatus = false;
                dataCB = null;
                connectionCB = null;
            }

            ZenlaLix.Common.Logger.End();
            return rtnVal;
        }
        #endregion

        #region PublicMethod
        /// <summary>
        /// To send data
        /// </summary>
        /// <param name="data">data</param>
        /// <returns>return result</returns>
        internal CommonDefine.ADC_ERROR SendData(string data)
        {
            ZenlaLix.Common.Logger.Start();
            // Before InitADC succeeds this returns an error code instead of throwing; after that a
            // failed send throws, so any returned value past this point is the success code.
            if (adcInitStatus == false)
            {
                ZenlaLix.Common.Logger.Error($"App data channel has not been init, please init map communication first!");
                return CommonDefine.ADC_ERROR.DATACHANNEL_RESULT_IS_NOT_INIT;
            }

            ZenlaLix.Common.Logger.Info($"Send data is : ");
            CommonDefine.FullPrint(data);

            var inData = new Interop.LibADC.datachannel_data_s();
            inData.data = data;

            CommonDefine.ADC_ERROR rtnVal = Interop.LibADC.Send(appName, inData); 
            ZenlaLix.Common.Logger.Info($"Send data result: {rtnVal.ToString()}");
            if (rtnVal != CommonDefine.ADC_ERROR.DATACHANNEL_RESULT_SUCCESS)
            {
                ZenlaLix.Common.Logger.Error($"Failed to send your data");
                throw new Exception("Failed to send your data");
            }

            ZenlaLix.Common.Logger.End();
            return rtnVal;
        }
        #endregion

        #region PrivateMethod
        /// <summary>
        /// Any exception from logging or from the handler, including a null handler, is logged and
        /// turned into a false return instead of reaching the native caller.
        /// </summary>
        private Boolean OnReceivedData(String app_name, Interop.LibADC.datachannel_data_s data, System.IntPtr user_data)
        {
            ZenlaLix.Common.Logger.Start();

            try
            {
                ZenlaLix.Common.Logger.Info("Receive data is : ");
                CommonDefine.FullPrint(data.data);
                RefDataReceiveCb(data.data);
            }
            catch (Exception e)
            {
                Logger.Error("IOT_CLIENT", "Exception: " + e.Message);
                return false;
            }

            ZenlaLix.Common.Logger.End();
            return true;
        }

        /// <summary>
        /// Only logs the new connection state; nothing in this class reacts to it.
        /// </summary>
        private void OnChangedConnection(Boolean connected, System.IntPtr user_data)
        {
            ZenlaLix.Common.Logger.Start();
            try
            {
                ZenlaLix.Common.Logger.Info($"connected is: {String.Format(connected.ToString())}");
            }
            catch (Exception e)
            {
                Logger.Error("IOT_CLIENT", "Exception: " + e.Message);
            }

            ZenlaLix.Common.Logger.End();
        }
        #endregion

        #region Implementation_IDisposable
        /// <summary>
        /// public Dispose
        /// </summary>
        public void Dispose()
        {
            ZenlaLix.Common.Logger.Start();
            // Dispose all used resource.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs DeinitADC at most once per instance. isDisposing is not consulted, and isDisposed
        /// is set even when unregistering fails, so GetInstance will then hand out a new instance.
        /// </summary>
        protected virtual void Dispose(Boolean isDisposing)
        {
            // Already disposed
            if (isDisposed == true)
            {
                return;
            }

            // Dispose unmanged resources
            DeinitADC();

            isDisposed = true;
        }
        #endregion
    }
}
