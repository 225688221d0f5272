/*
 * Wraps a native MDEF service so that a fixed push notification is sent once a protocol named
 * "stthing" reports connected. InitPushNotify initializes the library and creates the service,
 * registering callbacks that are held in static fields. When ProtocolStatusCallback sees "stthing"
 * connect, it records the connection and sends the notification if SetPushReady already asked for
 * one. SendPushNotify builds a property list from a localized text and a small JSON payload and
 * hands it to the service. GetInstance shares one instance and replaces it after Dispose, which
 * tears the service down through DeInitPushNotify.
 */
namespace RendaVan.STMapModel.Communication
{
    using System;
    using System.IO;
    using Newtonsoft.Json;
    using static Interop;
    using logger = ZenlaLix.Common.Logger;
    using SmartThingsAppResources.TextResources;

    public class MdefNotify : IDisposable
    {
        #region field

        /// <summary> MdefNotify singleton instance </summary>
        private static Lazy<MdefNotify> instance = new Lazy<MdefNotify>(() => new MdefNotify());

        /// <summary> Isdisposed flag </summary>
        private bool isDisposed = false;

        /// <summary> mdef service </summary>
        private IntPtr mdefService = IntPtr.Zero;

        /// <summary> LibMDEF.ProtocolStatusCb instance callback. </summary>
        private static LibMDEF.ProtocolStatusCb ProtocolStatusCB;

        /// <summary> LibMDEF.ServiceCancelCb instance callback. </summary>
        private static LibMDEF.ServiceCancelCb ServiceCancelCB;

        /// <summary>
        /// Shown code sets this only to INVALID or CONNECTED; it becomes CONNECTED only through
        /// ProtocolStatusCallback and returns to INVALID only after a successful finalize.
        /// </summary>
        private CommonDefine.MDEF_PROTOCOL_STATUS pushNotifyStatus = CommonDefine.MDEF_PROTOCOL_STATUS.MDEF_PROTOCOL_STATUS_INVALID;
        /// <summary>
        /// Pending-send flag: set by SetPushReady and cleared by every SendPushNotify call, so the
        /// callback knows whether a send is still owed.
        /// </summary>
        private bool pushState = false;

        #endregion

        #region interface

        /// <summary>
        /// It returns MdefNotify instance.
        /// It creates a new instance if it is disposed.
        /// </summary>
        /// <returns>MdefNotify instance</returns>
        internal static MdefNotify GetInstance()
        {
            // Reading Value creates the first instance if needed; a disposed one is dropped so the
            // next Value builds a fresh, uninitialized instance.
            if (instance.Value.isDisposed)
            {
                logger.Info("MapController is disposed. Create new MapController..");
                instance = new Lazy<MdefNotify>(() => new MdefNotify());
            }
            return instance.Value;
        }

        #endregion

        #region method

        internal MdefNotify()
        {
            logger.Start();
            pushNotifyStatus = CommonDefine.MDEF_PROTOCOL_STATUS.MDEF_PROTOCOL_STATUS_INVALID;
            pushState = false;
            logger.End();
        }

        internal CommonDefine.MDEF_ERROR InitPushNotify()
        {
            logger.Start();

            // push Notify service has been started
            if (pushNotifyStatus == CommonDefine.MDEF_PROTOCOL_STATUS.MDEF_PROTOCOL_STATUS_CONNECTED)
            {
                logger.Info("Notify service has been started, return");
                return CommonDefine.MDEF_ERROR.MDEF_ERROR_NONE;
            }

            CommonDefine.MDEF_ERROR result = LibMDEF.MdefInitialize();

            logger.Info("mdef init result :" + result.ToString());

            if (result != CommonDefine.MDEF_ERROR.MDEF_ERROR_NONE)
            {
                logger.Error("mdef init fail, return");
                return result;
            }

            string MdefServiceGroup = "stpushnoti";
            string ServiceDescription = "ST pushnotification";
            LibMDEF.mdef_string MdefServiceGroupStr = MdefStringSet(MdefServiceGroup);
            LibMDEF.mdef_string ServiceDescriptionStr = MdefStringSet(ServiceDescription);

            // The delegates are stored before being passed, so native code holds pointers to
            // delegates that cannot be collected.
            ProtocolStatusCB = ProtocolStatusCallback;
            ServiceCancelCB = ServiceCancelCallback;

            logger.Info("MdefServiceCreate start");
            // Two callbacks are passed as null and no user data is given; the method reports
            // success once creation is called, whatever handle comes back.
            mdefService = LibMDEF.MdefServiceCreate(
                                    MdefServiceGroupStr,
                                    ServiceDescriptionStr,
                                    ProtocolStatusCB,
                                    null,
                                    null,
                                    ServiceCancelCB,
                                    IntPtr.Zero);

            logger.End();

            return CommonDefine.MDEF_ERROR.MDEF_ERROR_NONE;
        }

        private CommonDefine.MDEF_ERROR DeInitPushNotify()
        {
            logger.Start();

            // When connected, only the service is destroyed; the method returns here, leaving the
            // library initialized and pushNotifyStatus at CONNECTED.
            if (pushNotifyStatus == CommonDefine.MDEF_PROTOCOL_STATUS.MDEF_PROTOCOL_STATUS_CONNECTED)
            {
                LibMDEF.MdefServiceDestroy(mdefService);

                return CommonDefine.MDEF_ERROR.MDEF_ERROR_NONE;
            }

            // Reached only when not connected; the status is reset to INVALID only if finalize
            // succeeds.
            CommonDefine.MDEF_ERROR result = LibMDEF.MdefFinalize();

            logger.Info("mdef finalize, ret: " + result.ToString());

            if (result != CommonDefine.MDEF_ERROR.MDEF_ERROR_NONE)
            {
                logger.Error("finalize mdef fail!!");
                return result;
            }

            pushNotifyStatus = CommonDefine.MDEF_PROTOCOL_STATUS.MDEF_PROTOCOL_STATUS_INVALID;
            logger.End();

            return result;
        }

        internal void SetPushReady()
        {
            logger.Start();
            // The flag is set before the check, so if the connection is not up yet,
            // ProtocolStatusCallback sends the notification later.
            pushState = true;
            if (pushNotifyStatus == CommonDefine.MDEF_PROTOCOL_STATUS.MDEF_PROTOCOL_STATUS_CONNECTED)
            {
                this.SendPushNotify();
            }
            logger.End();
        }

        /// <summary>
        /// It Send running push notify
        /// </summary>
        internal CommonDefine.MDEF_ERROR SendPushNotify()
        {
            logger.Start();
            // The flag is cleared before the connection check, so a call while disconnected drops
            // the pending request until SetPushReady is called again.
            pushState = false;
            if (pushNotifyStatus != CommonDefine.MDEF_PROTOCOL_STATUS.MDEF_PROTOCOL_STATUS_CONNECTED)
            {
                logger.Error("Mdef notify is not init, please init first!");
                return CommonDefine.MDEF_ERROR.MDEF_ERROR_IS_NOT_INIT;
            }

            // Both properties below are pushed into this one list, which is then sent as a single
            // notification.
            IntPtr messageProperty = LibMDEF.MdefPropertyListCreate();

            string keyStr = "x.org.iotivity.ns.contenttext";
            {
                string valueStr = Resources.COM_MAPP_SID_FLOORMAP_CBAUG_BUILD_MAP_AND_VIEW_LOCATION_AT_GLANCE_KR_FLOOR;
                LibMDEF.mdef_string mdefKeyStr = MdefStringSet(keyStr);
                CommonDefine.MDEF_ERROR result = CommonDefine.MDEF_ERROR.MDEF_ERROR_NONE;

                // A null or empty localized text skips only the text property; the JSON property
                // below is still added and sent.
                if (valueStr != null && valueStr.Length > 0)
                {
                    LibMDEF.mdef_string mdefValueStr = MdefStringSet(valueStr);
                    // A plain string property, while the payload below uses the JSON-string
                    // variant.
                    IntPtr msgItemPropertyString = LibMDEF.MdefPropertyCreateString(mdefKeyStr, mdefValueStr);
                    result = LibMDEF.MdefPropertyListPushProperty(messageProperty, msgItemPropertyString, CommonDefine.MDEF_ERROR.MDEF_ERROR_NONE);
                    if (result != CommonDefine.MDEF_ERROR.MDEF_ERROR_NONE)
                    {
                        logger.Error(string.Format("Fail to push context property : {0}", result));
                        return result;
                    }
                }
                else
                {
                    logger.Error($"Not found SID text for {nameof(Resources.COM_MAPP_SID_FLOORMAP_CBAUG_BUILD_MAP_AND_VIEW_LOCATION_AT_GLANCE_KR_FLOOR)}");
                }
            }

            keyStr = "x.com.quavilor.data";
            {
                LibMDEF.mdef_string mdefKeyStr = MdefStringSet(keyStr);

                // Produces the compact object {"target":"floormap","et":"device.changed"}.
                StringWriter deviceChangedWriter = new StringWriter();
                JsonTextWriter targetWriter = new JsonTextWriter(deviceChangedWriter);
                targetWriter.WriteStartObject();
                targetWriter.WritePropertyName("target");
                targetWriter.WriteValue("floormap");
                targetWriter.WritePropertyName("et");
                targetWriter.WriteValue("device.changed");
                targetWriter.WriteEndObject();
                targetWriter.Flush();

                string valueStr = deviceChangedWriter.GetStringBuilder().ToString();
                LibMDEF.mdef_string mdefValueStr = MdefStringSet(valueStr);

                IntPtr msgItemPropertyString = LibMDEF.MdefPropertyCreateJsonString(mdefKeyStr, mdefValueStr);

                // A failure here returns before MdefServiceNotify, so nothing is sent.
                CommonDefine.MDEF_ERROR result = LibMDEF.MdefPropertyListPushProperty(messageProperty, msgItemPropertyString, CommonDefine.MDEF_ERROR.MDEF_ERROR_NONE);
                if (result != CommonDefine.MDEF_ERROR.MDEF_ERROR_NONE)
                {
                    logger.Error(string.Format("Fail to push device changed property : {0}", result));
                    return result;
                }
            }

            // Send errors are logged and returned to the caller rather than retried.
            CommonDefine.MDEF_ERROR result1 = LibMDEF.MdefServiceNotify(mdefService, messageProperty);

            if (result1 != CommonDefine.MDEF_ERROR.MDEF_ERROR_NONE)
            {
                logger.Error(string.Format("Fail to send notify : {0}", result1));
            }

            logger.End();
            return result1;
        }

        private void ProtocolStatusCallback(IntPtr service, LibMDEF.mdef_string protocol_name, CommonDefine.MDEF_PROTOCOL_STATUS status, IntPtr user_data)
        {
            logger.Start();
            logger.Info("protocol name: " + protocol_name.str + ", protocol status: " + status.ToString());

            // Other statuses are only logged, so this callback never moves pushNotifyStatus away
            // from CONNECTED.
            if (status == CommonDefine.MDEF_PROTOCOL_STATUS.MDEF_PROTOCOL_STATUS_CONNECTED)
            {
                /* only the "stthing" protocol is handled */
                if (string.CompareOrdinal(protocol_name.str, "stthing") != 0)
                {
                    logger.Error("UNRELATED PROTOCOL");
                    return;
                }

                /* To publish the service */
                pushNotifyStatus = status;

                // Sends the notification requested by SetPushReady before the connection came up;
                // SendPushNotify then clears the flag.
                if(pushState)
                {
                    this.SendPushNotify();
                }
            }
            logger.End();
        }

        private void ServiceCancelCallback(IntPtr service, IntPtr transaction, IntPtr user_data)
        {
            // Only logs entry and exit; a cancelled transaction changes no state here.
            logger.Start();
            logger.End();
        }

        private LibMDEF.mdef_string MdefStringSet(string str)
        {
            LibMDEF.mdef_string res;
            res.str = str;
            // Size is the .NET character count, e.g. 10 for "stpushnoti"; a null string would
            // throw here, which is why SendPushNotify checks the localized text first.
            res.size = (uint)str.Length;
            return res;
        }

        public void Dispose()
        {
            logger.Start();

            this.Dispose(true);
            // Dispose(true) has already released the native service, so no finalizer needs to run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// It dispose MdefNotify instance.
        /// </summary>
        /// <param name="isDisposing">disposing flag</param>
        protected virtual void Dispose(bool isDisposing)
        {
            // Guards against a second teardown when Dispose is called more than once.
            if (this.isDisposed)
            {
                return;
            }

            // The result is ignored; the instance counts as disposed even if finalize fails, and
            // GetInstance will then replace it.
            this.DeInitPushNotify();

            this.isDisposed = true;
        }
        #endregion
    }
}
