/*
 * Sends a coupon-popup record from a coupon title and the pressed button. Both must be non-null. A
 * rejected call logs both values and keeps them, while a sent call clears them.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIEV019 : IKPIEvent
    {
        private readonly string CATEGORY = "EV019";
        private readonly string EVENT = "COUPON_POPUP";

        private string coupon_title = null;
        public string CouponTitle
        {
            set { this.coupon_title = value; }
        }

        private string button = null;
        public string Button
        {
            set { this.button = value; }
        }




        public void SendKPILog(KPIServiceType type = KPIServiceType.Art)
        {
            if (coupon_title == null || button == null)
            {
                ArtLog.Exception(new Exception("parameter is null. (coupon_title = " + coupon_title + ", button = " + button + ")"));
                return;
            }
            string appver = KPILogUtil.GetAppVersionString();

            // The Button value is written under the key selected_button, not button.
            string value = "{coupon_title=" + coupon_title + ";selected_button=" + button + ";appver=" + appver + "}";

            KPILogUtil.Instance.SendArtOnlyKPILog(type, EVENT, CATEGORY, value);
            ClearData();
        }

        private void ClearData()
        {
            // With both reset to null, a second send without new values is rejected by the null
            // check.
            coupon_title = null;
            button = null;
        }


    }
}
