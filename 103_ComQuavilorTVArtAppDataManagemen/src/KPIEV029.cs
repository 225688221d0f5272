/*
 * Sends a notice-popup click record with the notice type and a click count. The type is required.
 * After a send only the type is cleared, so Count keeps its value until a caller sets it, and it
 * can be read back through its getter.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV029 : IKPIEvent
    {
        private readonly string CATEGORY = "EV029";
        private readonly string EVENT = "SELECT_NOTICE_POP_UP_CLICK";

        private string noti_type = null;
        public string Type
        {
            set { this.noti_type = value; }
        }

        private int count = 0;
        public int Count
        {
            set { this.count = value; }
            get { return count; }
        }






        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            if (noti_type == null)
            {
                // The count is included only for context; it is never checked, so 0 or a negative
                // value is sent as is.
                ArtLog.Exception(new Exception($"parameter is null. type = {noti_type}, count = {count}"));
                return;
            }


            string appver = KPILogUtil.GetAppVersionString();

            // The count key is written in capitals as COUNT, unlike the other lowercase keys.
            string value = $"{{type={noti_type};COUNT={count};appver={appver}}}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();
        }

        private void ClearData()
        {
            noti_type = null;
        }


    }
}
