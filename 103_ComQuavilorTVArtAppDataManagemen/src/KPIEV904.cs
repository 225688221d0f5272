/*
 * Sends a BUTTON_CLICK KPI record. It combines the caller-set previous page, entity and button
 * title, position and action with the current page, previous group tag, membership and app version
 * read at send time. The record goes through SendArtOnlyKPILog, defaulting to the Art service
 * type, and the caller-set fields are cleared afterwards.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV904 : IKPIEvent
    {
        private readonly string CATEGORY = "EV904";
        private readonly string EVENT = "BUTTON_CLICK";

        private string pp = null;
        private string entity_id = null;
        private string btn_title = null;
        private string btn_pos = null;
        private string btn_action = null;


        public string PreviousPage { set { pp = value; } }
        public string EntityId { set { entity_id = value; } }
        public string ButtonTitle { set { btn_title = value; } }
        public string ButtonPos { set { btn_pos = value; } }
        public string ButtonAction { set { btn_action = value; } }

        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            string cp = KPILogUtil.GetCurrentPage();
            string previous_group_tag = KPILogUtil.GetPreviousGroupTag();
            string mem_status = KPILogUtil.GetMembershipKPIString();
            string appver = KPILogUtil.GetAppVersionString();

            // No value is required; an unset field concatenates as an empty value, as in
            // "pp=;cp=...".
            string data = "{appver=" + appver + ";pp=" + pp + ";cp=" + cp + ";previous_group_tag=" + previous_group_tag + ";mem_status=" + mem_status + ";entity_id=" + entity_id + ";btn_title=" + btn_title + ";btn_pos=" + btn_pos + ";btn_action=" + btn_action + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, data);

            ClearData();
        }

        private void ClearData()
        {
            pp = null;
            entity_id = null;
            btn_title = null;
            btn_pos = null;
            btn_action = null;
        }
    }
}
