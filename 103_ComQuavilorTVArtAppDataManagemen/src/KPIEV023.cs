/*
 * Sends a motion-detection setting record. Callers set the access device and an integer
 * sensitivity. SendKPILog maps both to text, asks ArtScreenAPI whether motion sensing is on, and
 * builds the record. The device must be in KPILogUtil.DicAccessDevice and the sensitivity in
 * dicMotionValue, otherwise nothing is sent or cleared. A successful send resets every field,
 * including the device to Remote and the sensitivity to 0, so each record needs fresh values.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV023 : IKPIEvent
    {
        private readonly string CATEGORY = "EV023";
        private readonly string EVENT = "SETTING_MOTIONDETECT";
        /// <summary>
        /// Only 1, 2 and 3 are accepted; 0, which is also the reset value, or 4 fails the lookup.
        /// For example, MotionValue = 2 yields motion_value "medium".
        /// </summary>
        private Dictionary<int, string> dicMotionValue = new Dictionary<int, string>()
        {
            [1] = "low",
            [2] = "medium",
            [3] = "high"
        };

        private string access = null;
        private string motion = null;

        private KPILogUtil.AccessDeviceTypes access_device;
        public KPILogUtil.AccessDeviceTypes AccessDevice
        {
            set { this.access_device = value; }
        }

        private string motion_value = null;
        private int motion_value_int = 0;
        public int MotionValue
        {
            set { this.motion_value_int = value; }
        }







        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            if (!KPILogUtil.DicAccessDevice.TryGetValue(access_device, out access))
            {
                ArtLog.Exception(new Exception($"invalid access_device ({access_device})"));
                return;
            }

            if (!dicMotionValue.TryGetValue(motion_value_int, out motion_value))
            {
                ArtLog.Exception(new Exception($"invalid motion_value_int ({motion_value_int})"));
                return;
            }

            // Starts from "off" so that a failed query also reports off.
            motion = "off";
            ScreenManagerMotionSensorSettingValue motion_val = ScreenManagerMotionSensorSettingValue.MotionSensorSettingValueOff;
            // motion becomes "on" only when the query succeeds and returns any value other than
            // MotionSensorSettingValueOff.
            if (ArtScreenAPI.GetMotionSensorSettingValue(ref motion_val))
            {
                if (motion_val != ScreenManagerMotionSensorSettingValue.MotionSensorSettingValueOff)
                {
                    motion = "on";
                }
            }



            string appver = KPILogUtil.GetAppVersionString();


            string value = "{access=" + access + ";motion=" + motion + ";motion_value=" + motion_value + ";appver=" + appver + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();
        }

        private void ClearData()
        {
            access = null;
            motion = null;
            motion_value = null;
            access_device = KPILogUtil.AccessDeviceTypes.Remote;
            motion_value_int = 0;
        }
    }
}
