/*
 * Sends a membership-screen record with the selected button, the membership status string read
 * from KPILogUtil at send time, and the app version. A null selected_button stops the send; after
 * a send the button is cleared, so every record needs it set again.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV017 : IKPIEvent
    {
        private readonly string CATEGORY = "EV017";
        private readonly string EVENT = "MEMBERSHIP";

        private string selected_button = null;
        public string SelectedButton
        {
            set { this.selected_button = value; }
        }


        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {

            if (selected_button == null)
            {
                ArtLog.Exception(new Exception("selected_button is null."));
                return;
            }
            // Read at each send, so it reflects the status at that moment and not when the button
            // was set.
            string mem_status = KPILogUtil.GetMembershipKPIString();
            string appver = KPILogUtil.GetAppVersionString();

            string value = "{selected_button=" + selected_button + ";mem_status=" + mem_status + ";appver=" + appver + "}";
            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();
        }

        private void ClearData()
        {
            selected_button = null;
        }


    }
}
