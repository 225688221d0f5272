/*
 * Sends a content-click record from nine caller-set values: the previous and current page, group
 * data, content and entity ids, action info and an artwork count. SendKPILog adds the previous
 * group tag, membership status and app version from KPILogUtil and sends without checking any
 * field. ClearData resets all nine, so the next click starts empty with art_num at 0.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV901 : IKPIEvent
    {
        private readonly string CATEGORY = "EV901";
        private readonly string EVENT = "CONTENT_CLICK";

        private string pp = null;
        public string PreviousPage
        {
            set { this.pp = value; }
        }

        private string cp = null;
        public string CurrentPage
        {
            set { this.cp = value; }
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

        private string action_info = null;
        public string ActionInfo
        {
            set { this.action_info = value; }
        }

        /// <summary>
        /// Written as its number; 0 is both the start value and the value after a reset, so an
        /// unset count looks the same as zero.
        /// </summary>
        private int art_num = 0;
        public int ArtNum
        {
            set { this.art_num = value; }
        }





        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {


            // Unlike cp, the previous group tag is not caller-set; it is read from KPILogUtil at
            // send time.
            string previous_group_tag = KPILogUtil.GetPreviousGroupTag();
            string mem_status = KPILogUtil.GetMembershipKPIString();
            string appver = KPILogUtil.GetAppVersionString();


            // The record is built in two parts: plain concatenation for the first keys, then an
            // interpolated string whose "}}}" emits art_num followed by a literal closing brace.
            // Null strings come out empty in both parts.
            string value = "{appver=" + appver + ";pp=" + pp + ";cp=" + cp + ";group_tag=" + group_tag + ";group_title=" + group_title + ";group_pos=" + group_pos + ";source_content_id=" + source_content_id + ";previous_group_tag=" + previous_group_tag + ";"
                + $"mem_status={mem_status};entity_id={entity_id};action_info={action_info};art_num={art_num}}}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);

            ClearData();
        }

        private void ClearData()
        {
            // Resetting cp and pp here means the next click record carries empty page values
            // unless both setters run again.
            cp = null;
            pp = null;
            group_tag = null;
            group_title = null;
            group_pos = null;
            source_content_id = null;
            entity_id = null;
            action_info = null;
            art_num = 0;
        }

    }
}
