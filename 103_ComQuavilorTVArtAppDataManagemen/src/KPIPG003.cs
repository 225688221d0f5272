/*
 * Sends an ARTIST_PAGE KPI record with the previous page, membership status and app version
 * through SendArtOnlyKPILog, then clears the previous page; an unset page is written as an empty
 * value.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIPG003 : IKPIEvent
    {
        private readonly string CATEGORY = "PG003";
        private readonly string EVENT = "ARTIST_PAGE";

        private string pp = null;

        public string PreviousPage { set { pp = value; } }

        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            string mem_status = KPILogUtil.GetMembershipKPIString();
            string appver = KPILogUtil.GetAppVersionString();
            
            string data = "{pp=" + pp + ";mem_status=" + mem_status + ";appver=" + appver + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, data);

            ClearData();
        }

        private void ClearData()
        {
            pp = null;
        }
    }
}
