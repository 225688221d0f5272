/*
 * Sends a content-impression record. Callers set page, group and content identifiers, and
 * SendKPILog adds the current page, previous group tag, membership status and app version taken
 * from KPILogUtil at send time. No value is checked, so any unset field is written as an empty
 * value, since C# concatenation treats null as empty. Every caller-set field is cleared after a
 * send, so each impression needs its fields set again.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV900 : IKPIEvent
    {
        private readonly string CATEGORY = "EV900";
        private readonly string EVENT = "CONTENT_IMPRESSION";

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

        private string source_content_id = null;
        public string SourceContentId
        {
            set { this.source_content_id = value; }
        }

        private string entity_id = null;
        public string EntityId
        {
            set { this.entity_id = value; }
        }





        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            // cp here comes from KPILogUtil and not from a setter, unlike the click record, which
            // takes CurrentPage from its caller.
            string current_page = KPILogUtil.GetCurrentPage();
            string previous_group_tag = KPILogUtil.GetPreviousGroupTag();
            string mem_status = KPILogUtil.GetMembershipKPIString();
            string appver = KPILogUtil.GetAppVersionString();

            // appver comes first in this record, and the key order is fixed.
            string value = "{appver=" + appver + ";pp=" + pp + ";cp=" + current_page + ";group_tag=" + group_tag + ";group_title=" + group_title + ";group_pos=" + group_pos + ";source_content_id=" + source_content_id + ";previous_group_tag=" + previous_group_tag + ";mem_status=" + mem_status + ";entity_id=" + entity_id + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();
        }

        private void ClearData()
        {
            pp = null;
            group_tag = null;
            group_title = null;
            group_pos = null;
            source_content_id = null;
            entity_id = null;
        }
    }
}
