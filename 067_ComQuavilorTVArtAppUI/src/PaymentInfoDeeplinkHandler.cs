/*
 * Shows payment info through the data layer and throws if that call reports failure; the deep-link
 * and entrance arguments are not used.
 */
using System;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class PaymentInfoDeeplinkHandler : LaunchDeeplinkHandlerBase
    {
        public override void Invoke(MainControl mainControl, DeepLinkInfo deepLinkInfo, EntranceInfo info)
        {
            ArtLog.E("PaymentInfoDeeplinkHandler");

            if (!DataAPI.ShowPaymentInfo())
            {
                throw new Exception("Failed to show payment info");
            }
        }
    }
}
