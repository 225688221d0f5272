/*
 * Sends a group-impression record from the previous page and three group fields set by callers,
 * plus the current page, membership status and app version read from KPILogUtil. No field is
 * checked, so unset values appear empty.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV903 : IKPIEvent
    {
        private readonly string CATEGORY = "EV903";
        private readonly string EVENT = "GROUP_IMPRESSION";

        private string pp = null;
        public string PreviousPage
        {
            set { this.pp = value; }
        }

        private string group_tag = null;
        public string GroupTag
        {
            set { this.group_tag = value; }
        }

        private string group_title = null;
        public string GroupTitle
        {
            set { this.group_title = value; }
        }

        private string group_pos = null;
        public string GroupPos
        {
            set { this.group_pos = value; }
        }



        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            string appver = KPILogUtil.GetAppVersionString();
            // Read at send time, so the current page reflects where the app is when SendKPILog
            // runs.
            string current_page = KPILogUtil.GetCurrentPage();
            string mem_status = KPILogUtil.GetMembershipKPIString();
            // The record carries pp from the caller but cp from KPILogUtil, in the fixed order
            // appver, pp, cp, then the group keys and mem_status.
            string value = "{appver=" + appver + ";pp=" + pp + ";cp=" + current_page + ";group_tag=" + group_tag + ";group_title=" + group_title + ";group_pos=" + group_pos + ";mem_status=" + mem_status + "}";
            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);

            // Clearing all four fields means each impression needs its group values set again.
            ClearData();
        }

        private void ClearData()
        {
            pp = null;
            group_tag = null;
            group_title = null;
            group_pos = null;
        }

    }
}
