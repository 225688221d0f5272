/*
 * Sends a quick-info record holding the selected button, the artwork id and the membership status
 * read at send time. Only selected_button is required; a null artwork_id is written as an empty
 * value.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV013 : IKPIEvent
    {
        private readonly string CATEGORY = "EV013";
        private readonly string EVENT = "QUICK_INFO";

        private string selected_button = null;
        public string SelectedButton
        {
            set { this.selected_button = value; }
        }

        private string artwork_id = null;
        public string ArtworkId
        {
            set { this.artwork_id = value; }
        }


        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            if (selected_button == null)
            {
                // The exception object is handed to ArtLog rather than thrown, so the caller sees
                // a quiet return.
                ArtLog.Exception(new Exception("selected_button is null."));
                return;
            }
            string mem_status = KPILogUtil.GetMembershipKPIString();
            string appver = KPILogUtil.GetAppVersionString();

            // Doubled braces in the interpolated string emit a literal '{' and '}' around the
            // pairs.
            string value = $"{{selected_button={selected_button};artwork_id={artwork_id};mem_status={mem_status};appver={appver}}}";
            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();
        }

        private void ClearData()
        {
            selected_button = null;
            artwork_id = null;
        }

    }
}
