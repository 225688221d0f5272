/*
 * Sends a CONTENT_QUICKINFO KPI record with the content ID, button and the whole seconds between
 * the SetStartTime and SetEndTime calls. SendKPILog computes the duration, sends the record
 * through SendTVKPILog and then clears all state, including both times.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV012 : IKPIEvent
    {
        private readonly string CATEGORY = "EV012";
        private readonly string EVENT = "CONTENT_QUICKINFO";

        private string content_id = null;
        private string button = null;
        private string du = null;
        private DateTime starttime = new DateTime();
        private DateTime endtime = new DateTime();
        private TimeSpan duration = new TimeSpan();

        public string ContentId { set { content_id = value; } }
        public string Button { set { button = value; } }

        public void SetStartTime()
        {
            starttime = DateTime.Now;
        }

        public void SetEndTime()
        {
            endtime = DateTime.Now;
        }

        public void SendKPILog(KPIServiceType type)
        {
            // The content ID is the only required value; a null button is written as an empty
            // value.
            if (content_id == null)
            {
                ArtLog.Exception(new System.Exception("wrong parameter,  content_id = " + content_id));
                return;
            }

            // If neither time was set, both are default and the span is 0; an end before the start
            // gives a negative span.
            duration = endtime - starttime;
            // F0 rounds to whole seconds, so a 7.6 s span is written as "8".
            du = duration.TotalSeconds.ToString("F0");

            string appver = KPILogUtil.GetAppVersionString();

            string data = "{content_id=" + content_id + ";button=" + button + ";duration=" + du + ";appver=" + appver + "}";

            KPILogUtil.Instance.SendTVKPILog(type, EVENT, CATEGORY, data);

            ClearData();
        }

        private void ClearData()
        {
            content_id = null;
            button = null;
            du = null;

            starttime = default(DateTime);
            endtime = default(DateTime);
            duration = default(TimeSpan);
        }
    }
}
