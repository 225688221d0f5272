/*
 * Sends an ENTITY_CLICK KPI record through SendArtOnlyKPILog. Callers set page, group, action,
 * entity and content-type values, and SendKPILog adds app version, previous group tag and
 * membership. It formats everything into one braced string and then clears the fields, so each
 * click starts empty.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV906 : IKPIEvent
    {
        private readonly string CATEGORY = "EV906";
        private readonly string EVENT = "ENTITY_CLICK";

        private string cp = null;
        private string pp = null;
        private string group_tag = null;
        private string group_title = null;
        private string group_pos = null;
        private string action_info = null;
        private string entity_title = null;
        private string content_type = null;


        public string CurrentPage { set { cp = value; } }
        public string PreviousPage { set { pp = value; } }
        public string GroupTag { set { group_tag = value; } }
        public string GroupTitle { set { group_title = value; } }
        public string GroupPos { set { group_pos = value; } }
        public string ActionInfo { set { action_info = value; } }
        public string EntityTitle { set { entity_title = value; } }
        /// <summary>
        /// An auto-property that ClearData does not reset, so the last value carries into the next
        /// click.
        /// </summary>
        public KPILogUtil.ContentType ContentType { get; set; }

        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            // A current page set by the caller wins; otherwise the page is read from KPILogUtil at
            // send time.
            if (cp == null)
            {
                cp = KPILogUtil.GetCurrentPage();
            }

            string appver = KPILogUtil.GetAppVersionString();
            string previous_group_tag = KPILogUtil.GetPreviousGroupTag();
            string mem_status = KPILogUtil.GetMembershipKPIString();
            // A type missing from DicContentType leaves content_type null, which is written as an
            // empty value.
            KPILogUtil.DicContentType.TryGetValue(ContentType, out content_type);

            string data = "{appver=" + appver + ";pp=" + pp + ";cp=" + cp + ";group_tag=" + group_tag + ";group_title=" + group_title + ";group_pos=" + group_pos
                        + ";previous_group_tag=" + previous_group_tag + ";mem_status=" + mem_status + ";entity_title=" + entity_title + ";action_info=" + action_info + ";content_type=" + content_type + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, data);

            ClearData();
        }

        private void ClearData()
        {
            cp = null;
            pp = null;
            group_tag = null;
            group_title = null;
            group_pos = null;
            action_info = null;
            entity_title = null;
            content_type = null;
        }
    }
}
