/*
 * Sends an ENTITY_IMPRESSION KPI record. It combines the caller-set previous page, group tag,
 * group title, group position and entity title with the app version, current page, previous group
 * tag and membership read at send time. The record goes through SendArtOnlyKPILog, with the Art
 * service type by default, and the caller-set fields are cleared after every call.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV905 : IKPIEvent
    {
        private readonly string CATEGORY = "EV905";
        private readonly string EVENT = "ENTITY_IMPRESSION";

        private string pp = null;
        private string group_tag = null;
        private string group_title = null;
        private string group_pos = null;
        private string entity_title = null;


        public string PreviousPage { set { pp = value; } }
        public string GroupTag { set { group_tag = value; } }
        public string GroupTitle { set { group_title = value; } }
        public string GroupPos { set { group_pos = value; } }
        public string EntityTitle { set { entity_title = value; } }

        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            string appver = KPILogUtil.GetAppVersionString();
            string cp = KPILogUtil.GetCurrentPage();
            string previous_group_tag = KPILogUtil.GetPreviousGroupTag();
            string mem_status = KPILogUtil.GetMembershipKPIString();

            // Nothing is validated, so null fields concatenate as empty values. group_tag is the
            // caller's value, while previous_group_tag comes from KPILogUtil.
            string data = "{appver=" + appver + ";pp=" + pp + ";cp=" + cp + ";group_tag=" + group_tag + ";group_title=" + group_title + ";group_pos=" + group_pos + ";previous_group_tag=" + previous_group_tag + ";mem_status=" + mem_status + ";entity_title=" + entity_title + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, data);

            ClearData();
        }

        private void ClearData()
        {
            pp = null;
            group_tag = null;
            group_title = null;
            group_pos = null;
            entity_title = null;
        }
    }
}
