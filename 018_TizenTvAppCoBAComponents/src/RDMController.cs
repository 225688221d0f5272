/*
 * Wraps the static Rdm service: RdmInit initializes it and registers a status callback, RdmGetList
 * reads the device list, and the remove and rename methods send an access request JSON that
 * carries the device's current devstatus. isInitRDM and rdmCB are static, so every instance shares
 * them; RdmGetList refuses to query unless the last Initialize succeeded, and RdmDeinit clears the
 * flag. IsStateNeedUpdate returns true only for four connection status codes found in callback
 * JSON.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Rdm;

namespace Tizen.Tv.App.CoBA.Components
{
    public class RDMController
    {
        /// <summary>
        /// Matches what Rdm passes back on each event: the registration's user data and the device
        /// JSON.
        /// </summary>
        public delegate void RdmUtilStatusCb(nint userData, string jsonDevice);
        private static RdmUtilStatusCb rdmCB;
        private static bool isInitRDM;

        /// <summary>
        /// Registration goes ahead even when Initialize fails; isInitRDM then stays false so
        /// RdmGetList rejects calls. pRrdmHandler gets whatever handle CallBackRegister wrote, also
        /// on failure.
        /// </summary>
        public void RdmInit(RdmUtilStatusCb cb, nint pData, out int pRrdmHandler)
        {
            isInitRDM = true;
            Rdm.ErrorCode error = Rdm.Initialize();
            if (error != Rdm.ErrorCode.None)
            {
                FSLogger.Error($"rdm initialize error : {error}");
                isInitRDM = false;
            }

            rdmCB = cb;

            // The lambda reads the static rdmCB when it fires, so a later RdmInit with another
            // callback also redirects events from earlier registrations.
            error = Rdm.CallBackRegister((userdata, jsonDevice) =>
            {
                rdmCB(userdata, jsonDevice);
            }, pData,
            out int rdmHandler);

            if (error != Rdm.ErrorCode.None)
            {
                FSLogger.Error("rdm CallbackRegister fail");
            }

            pRrdmHandler = rdmHandler;
        }

        public void RdmDeinit()
        {
            Rdm.ErrorCode error = Rdm.Finalize();
            if (error != Rdm.ErrorCode.None)
            {
                FSLogger.Error($"rdm finalize error!! : {error}");
            }
            isInitRDM = false;
        }

        /// <summary>
        /// On false, pBuffer holds the literal "null" when RDM was not initialized, or else what
        /// Rdm.GetList wrote; a zero size counts as failure even with no error code.
        /// </summary>
        public bool RdmGetList(out string pBuffer, out int size)
        {
            if (!isInitRDM)
            {
                pBuffer = "null";
                size = 0;
                FSLogger.Error("rdm GetList  : do not init RDM!!");
                return false;
            }

            Rdm.ErrorCode error = Rdm.GetList(out pBuffer, out size);

            if (error != Rdm.ErrorCode.None || size == 0)
            {
                FSLogger.Error($"rdm GetList error : {error}, sizeBuffer : {size}");
                return false;
            }

            return true;
        }

        private void RdmSetDeviceExtendedParamString(string pDeviceData)
        {
            Rdm.ErrorCode error = Rdm.RequestAccess(pDeviceData);
            if (error != Rdm.ErrorCode.None)
            {
                FSLogger.Error($"rdm ReqeustAccess error : {error}");
            }
        }

        /// <summary>
        /// Sends a blank dex_id for the MAC with isNoUX set, plus the device's current devstatus,
        /// or -1 if it cannot be read.
        /// </summary>
        public void RdmRemoveDexID(string p2pMac)
        {
            int devStatus = RdmGetDevStatus(p2pMac);

            // Example: MAC "aa" with status 3 gives {"dex_id":"", "p2p_mac":"aa", "isNoUX":1,
            // "devstatus":3}.
            string deviceJsonString = "{\"dex_id\":\"\", \"p2p_mac\":\"" + p2pMac + "\", \"isNoUX\":1, \"devstatus\":" + devStatus + "}";
            FSLogger.Error("rdm deviceJsonString  : " + deviceJsonString);
            RdmSetDeviceExtendedParamString(deviceJsonString);
        }

        public void RdmUpdateDeviceName(string p2pMac, string deviceName)
        {
            int devStatus = RdmGetDevStatus(p2pMac);

            string deviceJsonString = "{\"devname\":\"" + deviceName + "\",\"p2p_mac\":\"" + p2pMac + "\", \"isNoUX\":1, \"devstatus\":" + devStatus + "}";
            RdmSetDeviceExtendedParamString(deviceJsonString);
        }

        /// <summary>
        /// Returns -1 on any lookup error or empty result; otherwise reads devstatus from the
        /// returned JSON, which throws if that field is missing.
        /// </summary>
        private int RdmGetDevStatus(string p2pMac)
        {
            Rdm.ErrorCode error = Rdm.GetDevice(p2pMac, Rdm.TechIndicator.Both, out string pBuffer, out int size);
            if (error != Rdm.ErrorCode.None || size == 0)
            {
                return -1;
            }

            JObject jsonDeviceData = JObject.Parse(pBuffer);

            return jsonDeviceData["devstatus"].ToObject<int>();
        }

        /// <summary>
        /// Returns false when devstatus is absent; malformed JSON makes JObject.Parse throw out of
        /// the method.
        /// </summary>
        public static bool IsStateNeedUpdate(string jsonDevice)
        {
            FSLogger.Debug("SystemUtilCallback");

            JObject jsonDeviceData = JObject.Parse(jsonDevice);
            if (!jsonDeviceData.TryGetValue("devstatus", out var devStatusValue))
            {
                FSLogger.Error($"DB: devstatus is null");
                return false;
            }
            // The number is cast to int and then to the enum, so any value outside the four cases
            // below falls through to false.
            Rdm.StatusCode devStatus = (Rdm.StatusCode)(int)devStatusValue;

            switch (devStatus)
            {
                case Rdm.StatusCode.GroupOwnerConnect:
                case Rdm.StatusCode.P2PConnect:
                case Rdm.StatusCode.PconConnect:
                case Rdm.StatusCode.P2PLinkDisconnected:
                    return true;
            }

            return false;
        }
    }
}
