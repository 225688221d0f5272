/*
 * Sends the power-off KPI record to the Art-only KPI path. Mode must be set first. The record also
 * carries the current full-screen content ID, a Y/N slideshow flag, brightness, color tone, motion
 * sensor name and app version. A missing mode, a failed full-screen lookup or missing content logs
 * an exception and skips the send.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV002 : IKPIEvent
    {
        private readonly string CATEGORY = "EV002";
        private readonly string EVENT = "POWER_OFF";
        private string mode;
        public string Mode { set => mode = value; }

        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            if (mode == null)
            {
                ArtLog.Exception(new Exception("mode is null."));
                return;
            }

            SaveFullScreen info;
            bool isStandby;
            if (!DataFullScreen.Instance.GetValidFullScreenInfo(out info, out isStandby))
            {
                ArtLog.Exception(new Exception("fail to get current fullscreen info."));
                return;
            }
            if (info == null || info.Content == null)
            {
                ArtLog.Exception(new Exception("info is null."));
                return;
            }
            var cur_content_id = info.Content.ContentID;
            // Starts as "N" and becomes "Y" only when the current full-screen info is a slideshow
            // type.
            var isSlideShow = "N";
            if(info.IsSlideShowType())
            {
                isSlideShow = "Y";
            }
            int brightness = KPILogUtil.GetBrightness();
            int colortone = KPILogUtil.GetColortone();
            var sensorName = KPILogUtil.GetSensorName();
            var appver = KPILogUtil.GetAppVersionString();
            // The color tone is sent under the key "color", and the sensor name under "motion_id".
            string bundleString = $"{{mode={mode};brightness={brightness};color={colortone};content_id={cur_content_id};motion_id={sensorName};slideshow={isSlideShow};appver={appver}}}";
            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, bundleString);
            ClearData();
        }

        private void ClearData()
        {
            // Mode is cleared after each successful send, so the next send is rejected until Mode
            // is set again.
            mode = null;
        }
    }
}
