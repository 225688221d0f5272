/*
 * Sends the routine KPI record. Callers set the routine name, ID, setting time and selected
 * content as strings, and set ExitBy and NextStatus as enums. ExitBy can also be derived from a
 * full-screen requester through SetRoutineExitByRequester. At send time, the two enums are turned
 * into strings through KPILogUtil's DicExitBy and DicNextStatus tables, the bundle is sent, and
 * all inputs are reset.
 */
using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class AmbientKPIPG004 : IKPIEvent
    {
        readonly string CATEGORY = "PG004";
        readonly string EVENT = "ROUTINE";
        /// <summary>
        /// Only these four requesters have an ExitBy mapping; any other requester leaves ExitBy
        /// unchanged.
        /// </summary>
        readonly Dictionary<FullScreenRequester, KPILogUtil.ExitBy> requesterToExitBy = new Dictionary<FullScreenRequester, KPILogUtil.ExitBy>
        {
            { FullScreenRequester.mobile, KPILogUtil.ExitBy.Mobile },
            { FullScreenRequester.bixby, KPILogUtil.ExitBy.Voice },
            { FullScreenRequester.detail, KPILogUtil.ExitBy.Detail },
            { FullScreenRequester.quickinfo, KPILogUtil.ExitBy.QuickInfo},
        };
        private string routine_name;
        private string routine_id;
        private string setting_time;
        private string selected_content;
        /// <summary>
        /// exit_by and next_status are filled only by the dictionary lookups during a send.
        /// ClearData does not reset them, so they hold the strings from the last lookup.
        /// </summary>
        private string exit_by;
        private string next_status;

        public string RoutineName { set => routine_name = value; }
        public string RoutineId { set => routine_id = value; }
        public string SettingTime { set => setting_time = value; }
        public string SelectedContent { set => selected_content = value; }
        public KPILogUtil.ExitBy ExitBy { set; get; }
        public KPILogUtil.NextStatus NextStatus { set; get; }

        /// <summary>
        /// Send kpi log
        /// </summary>
        /// <param name="type">kpi server</param>
        public void SendKPILog(KPIServiceType type = KPIServiceType.Ambient)
        {
            if (routine_name == null || routine_id == null || setting_time == null || selected_content == null)
            {
                // Because exit_by and next_status are not refreshed until the lookups below, this
                // message shows the values from the previous send.
                ArtLog.Exception(new Exception("wrong parameter, routine_name=" + routine_name + ", routine_id=" + routine_id + 
                    ", setting_time=" + setting_time + ", selected_content=" + selected_content + ",exit_by=" + exit_by +
                    ", next_status=" + next_status));
                return;
            }
            // An ExitBy or NextStatus value missing from its table stops the send. When the ExitBy
            // lookup fails, the NextStatus lookup is short-circuited and does not run.
            if (!KPILogUtil.DicExitBy.TryGetValue(ExitBy, out exit_by) ||
                !KPILogUtil.DicNextStatus.TryGetValue(NextStatus, out next_status))
            {
                ArtLog.Exception(new Exception("wrong parameter, exit_by=" + exit_by + ", next_status=" + next_status));
                return;
            }
            var bundleString = "{routine_name=" + routine_name + ";routine_id=" + routine_id + ";setting_time=" + setting_time + ";selected_content=" + selected_content
                + ";exit_by=" + exit_by + ";next_status=" + next_status + "}";
            KPILogUtil.Instance.SendTVKPILog(type, EVENT, CATEGORY, bundleString);
            ClearData();
        }

        /// <summary>
        /// Lets a caller record how the routine was left from the requester that changed the full
        /// screen, e.g. bixby becomes ExitBy.Voice.
        /// </summary>
        public void SetRoutineExitByRequester(FullScreenRequester type)
        {
            KPILogUtil.ExitBy value;
            if(requesterToExitBy.TryGetValue(type, out value))
            {
                ExitBy = value;
            }
        }

        private void ClearData()
        {
            // After a send, all four strings are null and both enums are None, so the next routine
            // must be fully set again.
            routine_name = routine_id = setting_time = selected_content = null;
            ExitBy = KPILogUtil.ExitBy.None;
            NextStatus = KPILogUtil.NextStatus.None;
        }
    }
}
