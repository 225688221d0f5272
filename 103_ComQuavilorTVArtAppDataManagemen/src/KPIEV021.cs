/*
 * Sends a brightness and colour setting record. Callers set which device the change came from and
 * which scale was selected. SendKPILog adds the current brightness and colour-tone levels read
 * from KPILogUtil. access_device becomes text through KPILogUtil.DicAccessDevice; an unmapped
 * device or a null scale stops the send. After a send the device returns to Remote and the strings
 * are cleared.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV021 : IKPIEvent
    {
        private readonly string CATEGORY = "EV021";
        private readonly string EVENT = "SETTING_BRIGHT_COLOR";

        /// <summary>
        /// Filled by the DicAccessDevice lookup and reset by ClearData; no setter writes it.
        /// </summary>
        private string access = null;

        private KPILogUtil.AccessDeviceTypes access_device;
        public KPILogUtil.AccessDeviceTypes AccessDevice
        {
            set { this.access_device = value; }
        }

        private string scale_selected = null;
        public string ScaleSelected
        {
            set { this.scale_selected = value; }
        }





        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            // The scale is checked before the device lookup, so a null scale is reported even when
            // the device is also unmapped.
            if (scale_selected == null)
            {
                ArtLog.Exception(new Exception("scale_selected is null."));
                return;
            }

            if (!KPILogUtil.DicAccessDevice.TryGetValue(access_device, out access))
            {
                ArtLog.Exception(new Exception($"wrong access id, {access_device}"));
                return;
            }


            // Read when the record is built, so the record shows the levels at send time.
            int scale_bright = KPILogUtil.GetBrightness();
            int scale_color = KPILogUtil.GetColortone();

            string appver = KPILogUtil.GetAppVersionString();

            string value = $"{{access={access};scale_selected={scale_selected};scale_bright={scale_bright};scale_color={scale_color};appver={appver}}}";


            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();




        }

        private void ClearData()
        {
            // Remote becomes the device for the next record unless a caller sets another.
            access_device = KPILogUtil.AccessDeviceTypes.Remote;
            access = null;
            scale_selected = null;
        }



    }
}
