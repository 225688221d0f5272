/*
 * Sends a night-mode setting record with the access device text and an on/off state derived from
 * the caller-set integer. Only the device lookup can reject the send; any night value passes.
 * After a send the device reverts to Remote and the integer to 0.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV024 : IKPIEvent
    {
        private readonly string CATEGORY = "EV024";
        private readonly string EVENT = "SETTING_NIGHTMODE";


        private string access = null;
        /// <summary>
        /// Derived in SendKPILog from night_value_int; no setter writes it.
        /// </summary>
        private string night = null;

        private KPILogUtil.AccessDeviceTypes access_device;
        public KPILogUtil.AccessDeviceTypes AccessDevice
        {
            set { this.access_device = value; }
        }

        private int night_value_int = 0;
        public int NightValue
        {
            set { this.night_value_int = value; }
        }






        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            if (!KPILogUtil.DicAccessDevice.TryGetValue(access_device, out access))
            {
                ArtLog.Exception(new Exception($"invalid access_device ({access_device})"));
                return;
            }

            // Only exactly 1 means on: 0, 2 or -1 all give "off", so a record sent without setting
            // NightValue reports off.
            if (night_value_int == 1)
            {
                night = "on";
            }
            else
            {
                night = "off";
            }


            string appver = KPILogUtil.GetAppVersionString();


            string value = "{access=" + access + ";night=" + night + ";appver=" + appver + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();
        }

        private void ClearData()
        {
            access = null;
            night = null;
            access_device = KPILogUtil.AccessDeviceTypes.Remote;
            night_value_int = 0;
        }

    }
}
