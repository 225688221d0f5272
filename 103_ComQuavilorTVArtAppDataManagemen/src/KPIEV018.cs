/*
 * Sends a manage-membership record carrying only the selected button and the app version. The
 * button is required; it is cleared after each send but kept when the call is rejected.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV018 : IKPIEvent
    {
        private readonly string CATEGORY = "EV018";
        private readonly string EVENT = "MANAGE_MEMBERSHIP";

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
            string appver = KPILogUtil.GetAppVersionString();
            // For SelectedButton "ok" this builds "{selected_button=ok;appver=" followed by the
            // version and "}".
            string value = "{selected_button=" + selected_button + ";appver=" + appver + "}";
            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();
        }

        private void ClearData()
        {
            selected_button = null;
        }


    }
}
