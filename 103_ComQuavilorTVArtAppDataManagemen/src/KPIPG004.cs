/*
 * Sends a DETAIL_PAGE KPI record through SendArtOnlyKPILog with page category, previous page and
 * ID plus membership and app version. All three caller-set fields are cleared after a send.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIPG004 : IKPIEvent
    {
        private readonly string CATEGORY = "PG004";
        private readonly string EVENT = "DETAIL_PAGE";

        private string pg_cat = null;
        private string pp = null;
        private string id = null;

        public string PgCat { set { pg_cat = value; } }
        public string PreviousPage { set { pp = value; } }
        public string Id { set { id = value; } }

        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            // pg_cat and id are required and pp may be null. On failure nothing is cleared, so
            // values already set stay for the next call.
            if (pg_cat == null || id == null)
            {
                ArtLog.Exception(new Exception("parameter is null."));
                return;
            }

            string mem_status = KPILogUtil.GetMembershipKPIString();
            string appver = KPILogUtil.GetAppVersionString(); 

            string data = "{pg_cat=" + pg_cat + ";pp=" + pp + ";id=" + id + ";mem_status=" + mem_status + ";appver=" + appver + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, data);

            ClearData();
        }

        private void ClearData()
        {
            pg_cat = null;
            pp = null;
            id = null;
        }
    }
}
