/*
 * Opens a coupon popup when this membership card is selected. OnSelected reads coupons through
 * DataAPI, keeps those in the assigned state and, when SubscribeStatus is true, narrows them to
 * coupons tied to this card's subscription ID. The popup message and buttons depend on that status
 * and on whether any coupon remains. ConvertList wraps the remaining coupons as unchecked, enabled
 * CouponListVItemData rows for the popup's custom list. A KPI event is logged after the popup view
 * is created.
 */
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class CouponItem :MembershipItem
    {
        public CouponItem(DataManagement.SubscriptionInfo subscriptionInfo)
            : base(subscriptionInfo, MembershipCardType.Coupon) { }

        protected override void OnSelected()
        {
            ArtLog.E($"Coupon item[{CardType}] selected");

            Popup popup = null;
            DataAPI.GetCoupon(out List<Coupon> couponList);
            // Assigned-state filtering applies in both branches, so without a subscription every
            // assigned coupon is listed, whatever subscription it belongs to.
            couponList = couponList.FindAll(x => x.IsAssignedState());
            if (SubscribeStatus == true)
            {
                couponList = couponList.FindAll(x => x.SubscriptionID == SubscriptionInfo.ID);
                // Apply is offered only when at least one coupon matches; otherwise the same
                // message comes with a single Close button.
                if (couponList.Count > 0)
                {
                    popup = new Popup(
                            ArtAppTextResources.Resources.TV_SID_FRAME_SPECIAL_OFFER_UPPER,
                            ArtAppTextResources.Resources.TV_SID_FRAME_SELELCT_REDEEM_COUPON,
                            new List<Popup.PopupButton> { new Popup.PopupButton(ArtAppTextResources.Resources.COM_IDS_TXT_HOLIDAY_APPLY,
                                                                                new Popup.PopupButton.PopupButtonSelectHandler(OnPopupApplyButtonPressed)),
                                                          new Popup.PopupButton(ArtAppTextResources.Resources.COM_SID_CANCEL,
                                                          new Popup.PopupButton.PopupButtonSelectHandler(OnPopupCloseButtonPressed)) },
                            0, PopupType.CustomList);
                }
                else
                {
                    popup = new Popup(
                            ArtAppTextResources.Resources.TV_SID_FRAME_SPECIAL_OFFER_UPPER,
                            ArtAppTextResources.Resources.TV_SID_FRAME_SELELCT_REDEEM_COUPON,
                            new List<Popup.PopupButton> { new Popup.PopupButton(ArtAppTextResources.Resources.COM_SID_CLOSE,
                                                                                new Popup.PopupButton.PopupButtonSelectHandler(OnPopupCloseButtonPressed)) },
                            0, PopupType.CustomList);
                }
            }
            else
            {
                // Without a subscription the popup shows a different message and only a Close
                // button, though the custom list below still shows the assigned coupons.
                popup = new Popup(
                            ArtAppTextResources.Resources.TV_SID_FRAME_SPECIAL_OFFER_UPPER,
                            ArtAppTextResources.Resources.TV_SID_FRAME_CAJUL_REGISTER_MEMBER_BENEFIT_COUPON_BELOW,
                            new List<Popup.PopupButton> { new Popup.PopupButton(ArtAppTextResources.Resources.COM_SID_CLOSE,
                                                                                new Popup.PopupButton.PopupButtonSelectHandler(OnPopupCloseButtonPressed)) },
                            0, PopupType.CustomList);
            }

            // The list is attached after construction so every branch shares this step; an empty
            // couponList gives an empty list area.
            popup.CustomAreaData = (new Popup.CustomArea
            {
                ItemList = ConvertList(couponList)
            });
            ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, popup), false);

            //KPI
            DataManagement.KPILog.Instance.EV017_MEMBERSHIP.SelectedButton = "specialoffer";
            DataManagement.KPILog.Instance.EV017_MEMBERSHIP.SendKPILog(KPIServiceType.Callus);
        }

        protected override bool IsValidSubscriptionInfo()
        {
            ArtLog.I($"CouponItem doesn't need to check validation of SubscriptionInfo");
            // Returns true unconditionally, whatever SubscriptionInfo holds.
            return true;
        }

        private List<object> ConvertList(List<Coupon> couponList)
        {
            List<CouponListVItemData> results = new List<CouponListVItemData>();
            foreach (var coupon in couponList)
            {
                // Rows start unchecked and enabled; CouponListV.SetChecked is the method in this
                // code that changes these flags.
                CouponListVItemData data = new CouponListVItemData(coupon, false, false);
                results.Add(data);
            }

            // Returned as List<object> for the popup's ItemList.
            return new List<object>(results);
        }
    }
}
