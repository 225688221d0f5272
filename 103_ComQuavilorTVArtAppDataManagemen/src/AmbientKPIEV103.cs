/*
 * Sends the ambient-detail KPI record, which holds only the content currently shown full screen.
 * As with the other full-screen-based events, a failed lookup or missing content logs an exception
 * and skips the send.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class AmbientKPIEV103 : IKPIEvent
    {
        private readonly string CATEGORY = "EV103";
        private readonly string EVENT = "AMBIENT_DETAIL";
        public void SendKPILog(KPIServiceType type = KPIServiceType.Ambient)
        {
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
            // The interpolated part turns "{{" into a single "{", and the plain "}" literal closes
            // it, so content X gives "{cur_content_id=X}".
            var bundleString = $"{{cur_content_id=" + cur_content_id + "}";
            KPILogUtil.Instance.SendTVKPILog(type, EVENT, CATEGORY, bundleString);
            ClearData();
        }

        private void ClearData()
        {
        }
    }
}
