/*
 * Sends a sleep-after setting record with the access device text, the caller-set sleep value and
 * the sensor-support string from KPILogUtil. Only the device lookup can reject the send; a null
 * sleep goes out as an empty value. After a send the device reverts to Remote and sleep is
 * cleared.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV022 : IKPIEvent
    {
        private readonly string CATEGORY = "EV022";
        private readonly string EVENT = "SETTING_SLEEPAFTER";


        private string access = null;


        private KPILogUtil.AccessDeviceTypes access_device;
        public KPILogUtil.AccessDeviceTypes AccessDevice
        {
            set { this.access_device = value; }
        }

        private string sleep = null;
        public string Sleep
        {
            set { this.sleep = value; }
        }




        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            // An AccessDeviceTypes value absent from DicAccessDevice stops the send with nothing
            // cleared.
            if (!KPILogUtil.DicAccessDevice.TryGetValue(access_device, out access))
            {
                ArtLog.Exception(new Exception($"wrong access id, {access_device}"));
                return;
            }

            // The sensor string is fetched fresh for each record.
            string sensor = KPILogUtil.GetSensorSupportedKPIString();

            string appver = KPILogUtil.GetAppVersionString();

            string value = "{access=" + access + ";sleep=" + sleep + ";sensor=" + sensor + ";appver=" + appver + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();
        }

        private void ClearData()
        {
            access_device = KPILogUtil.AccessDeviceTypes.Remote;
            access = null;
            sleep = null;
        }

    }
}
