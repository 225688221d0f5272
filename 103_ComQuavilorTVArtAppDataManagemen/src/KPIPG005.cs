/*
 * Sends a SHOW_NOTI_POP_UP KPI record with the popup type, a count and the app version through
 * SendArtOnlyKPILog.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIPG005 : IKPIEvent
    {
        private readonly string CATEGORY = "PG005";
        private readonly string EVENT = "SHOW_NOTI_POP_UP";

        private string noti_type = null;
        private int count = 0;

        public string Type { set { noti_type = value; } }
        public int Count { get { return count; } set { count = value; } }

        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            // Type is required; without it an exception is logged and nothing is sent.
            if (noti_type == null)
            {
                ArtLog.Exception(new Exception(string.Format("parameter is null. Type = {0}, COUNT = {1}", noti_type, count)));
                return;
            }

            string appver = KPILogUtil.GetAppVersionString();
            // Doubled braces print literal braces, giving for example
            // "{Type=x;COUNT=3;appver=...}".
            string data = string.Format("{{Type={0};COUNT={1};appver={2}}}", noti_type, count, appver);

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, data);

            ClearData();
        }

        /// <summary>
        /// Only the type is reset. count keeps its value, so Count returns and sends the last
        /// number until it is set again.
        /// </summary>
        private void ClearData()
        {
            noti_type = null;
        }
    }
}
