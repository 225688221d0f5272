/*
 * Sends the art-store-app-out KPI record with the time spent since SetStartTime. The call order is
 * SetStartTime, then optionally PreviousPage, then SendKPILog. The send computes the duration in
 * whole seconds and adds membership status, rotation and app version. Both a successful send and
 * an invalid duration clear the start time, so the next measurement needs a new SetStartTime.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV004 : IKPIEvent
    {
        private readonly string CATEGORY = "EV004";
        private readonly string EVENT = "ARTSTOREAPP_OUT";

        private string pp;
        private DateTime starttime;
        public string PreviousPage { set => pp = value; }

        public void SetStartTime()
        {
            // A second call before sending is ignored and keeps the first start time, so the
            // duration covers the whole span.
            if(starttime != default)
            {
                ArtLog.E($"Already started {starttime}");
                return;
            }
            starttime = DateTime.Now;
        }

        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            // Without a prior SetStartTime, nothing is sent and nothing is cleared.
            if(starttime == default)
            {
                ArtLog.E("Not started");
                return;
            }

            var mem_status = KPILogUtil.GetMembershipKPIString();
            var rotate_degree = KPILogUtil.GetRotateKPIString();

            var duration = DateTime.Now - starttime;
            // "F0" rounds to whole seconds, so 12.6 seconds is sent as "13".
            var duration_string = duration.TotalSeconds.ToString("F0");
            // A zero or negative duration is logged and the state is cleared, so no record is sent
            // for this span.
            if(duration.CompareTo(TimeSpan.Zero) <= 0)
            {
                ArtLog.E("Duration value is invalid " + duration_string);
                ClearData();
                return;
            }
            var appver = KPILogUtil.GetAppVersionString();
            string bundleString = "{duration=" + duration_string + ";pp=" + pp + ";mem_status=" + mem_status + ";rot=" + rotate_degree + ";appver=" + appver + "}";
            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, bundleString);
            ClearData();
        }

        private void ClearData()
        {
            pp = null;
            starttime = default;
        }
    }
}
