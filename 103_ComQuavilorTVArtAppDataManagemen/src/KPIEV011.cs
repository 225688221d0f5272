/*
 * Builds and sends one popup record from five caller-set strings plus the app version. SendKPILog
 * refuses to send while artwork_id, pp, previous_group_tag or previous_group_title is null.
 * previous_group_pos may be null and then appears as an empty value, since C# string concatenation
 * treats null as empty. After a send only pp is cleared, so the other four values stay for the
 * next call until a caller overwrites them.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV011 : IKPIEvent
    {
        private readonly string CATEGORY = "EV011";
        private readonly string EVENT = "AUTO_FREE_TRIAL_START_POP_UP";

        private string previous_group_pos = null;
        public string PreviousGroupPosition
        {
            set { this.previous_group_pos = value; }
        }

        private string artwork_id = null;
        public string ArtworkId
        {
            set { this.artwork_id = value; }
        }

        private string pp = null;
        public string PreviousPage
        {
            set { this.pp = value; }
        }

        private string previous_group_tag = null;
        public string PreviousGroupTag
        {
            set { this.previous_group_tag = value; }
        }

        private string previous_group_title = null;
        public string PreviousGroupTitle
        {
            set { this.previous_group_title = value; }
        }



        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            // previous_group_pos is not part of this check; a rejected call returns without
            // clearing anything.
            if (artwork_id == null || pp == null || previous_group_tag == null || previous_group_title == null)
            {
                ArtLog.E("parameter is null. previous_group_pos=" + previous_group_pos + ", artwork_id=" + artwork_id + ", pp=" + pp + ", previous_group_tag=" + previous_group_tag + ", previous_group_title=" + previous_group_title);
                return;
            }
            string appver = KPILogUtil.GetAppVersionString();
            // Keys go in a fixed order, separated by ';' and wrapped in braces.
            string value = "{previous_group_pos=" + previous_group_pos + ";artwork_id=" + artwork_id + ";pp=" + pp + ";previous_group_tag=" + previous_group_tag + ";previous_group_title=" + previous_group_title + ";appver=" + appver + "}";
            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();
        }

        private void ClearData()
        {
            pp = null;
        }


    }
}
