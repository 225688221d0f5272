/*
 * Sends a photo-filter record with the caller-set filter name and the app version. A null filter
 * stops the send and is logged; a successful send clears the filter, so each record needs it set
 * again.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV026 : IKPIEvent
    {
        private readonly string CATEGORY = "EV026";
        private readonly string EVENT = "PHOTO_FILTER";

        private string filter = null;
        public string Filter
        {
            set { this.filter = value; }
        }





        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            if (filter == null)
            {
                ArtLog.Exception(new Exception("wrong parameter, filter=" + filter));
                return;
            }

            string appver = KPILogUtil.GetAppVersionString();
            // An empty string passes the null check and is sent as "filter=".
            string value = "{filter=" + filter + ";appver=" + appver + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();

        }

        private void ClearData()
        {
            filter = null;
        }
    }
}
