/*
 * Sends a free-trial reset outcome record from a result string and a result code, both set by the
 * caller. If either one is null the send stops; after a send both are cleared.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV027 : IKPIEvent
    {
        private readonly string CATEGORY = "EV027";
        private readonly string EVENT = "FREE_TRAIL_RESET";

        private string result = null;
        public string Result
        {
            set { this.result = value; }
        }

        private string result_code = null;
        public string ResultCode
        {
            set { this.result_code = value; }
        }





        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            // The bool | evaluates both null checks; the outcome is the same as with ||, since
            // either one true rejects.
            if (result == null | result_code == null)
            {
                ArtLog.Exception(new Exception("parameter is null. result = " + result + ", result_code = " + result_code));
                return;
            }
            string appver = KPILogUtil.GetAppVersionString();

            // For example, Result "fail" and ResultCode "10" give
            // "{result=fail;result_code=10;appver=" followed by the version and "}".
            string value = "{result=" + result + ";result_code=" + result_code + ";appver=" + appver + "}";
            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();
        }

        private void ClearData()
        {
            result = null;
            result_code = null;
        }

    }
}
