/*
 * Builds and sends the ambient-setting KPI record. It reads the current full-screen content ID,
 * the current wallpaper and shadow image IDs, and the picture settings (brightness, color tone,
 * saturation, and red/green/blue gain). These go into one key=value bundle that is sent to the TV
 * KPI server with this class's event and category codes. If the full-screen info cannot be
 * obtained or has no content, it logs an exception and sends nothing.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class AmbientKPIEV102 : IKPIEvent
    {
        readonly string CATEGORY = "EV102";
        readonly string EVENT = "AMBIENT_SETTING";

        /// <summary>
        /// Send kpi log
        /// </summary>
        /// <param name="type">kpi server</param>
        public void SendKPILog(KPIServiceType type = KPIServiceType.Ambient)
        {
            SaveFullScreen info;
            bool isStandby;
            // Both a failed lookup and a lookup that succeeds but yields no content stop the send.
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
            var bg_id = WallpaperControl.Instance.GetCurrentImage().ID;
            var shadow_id = ArtShadow.Instance.GetCurrentImage().ID;
            int brightness = KPILogUtil.GetBrightness();
            int colortone = KPILogUtil.GetColortone();
            var saturation = KPILogUtil.GetSaturation();
            var aRed_gain = KPILogUtil.GetColorR();
            var green_gain = KPILogUtil.GetColorG();
            var blue_gain = KPILogUtil.GetColorB();
            // The doubled braces print literal braces, giving for example
            // "{cur_content_id=A;bg_id=B;...;blue_gain=G}" with fields separated by semicolons.
            var bundleString = $"{{cur_content_id={cur_content_id};bg_id={bg_id};shadow_id={shadow_id};brightness={brightness};saturation={saturation};colortone={colortone};red_gain={aRed_gain};green_gain={green_gain};blue_gain={blue_gain}}}";
            KPILogUtil.Instance.SendTVKPILog(type, EVENT, CATEGORY, bundleString);
            // ClearData has an empty body, so nothing is reset between sends.
            ClearData();
        }

        private void ClearData()
        {
        }
    }
}
