/*
 * Represents one membership offer. At construction it snapshots SSO login, subscription and
 * free-trial state from DataAPI, picks a card type from that state and the SubscriptionInfo,
 * creates the matching card view and binds the info to it. When the card is selected,
 * CardSelectedHandler first checks network, disclaimer agreement and SSO login. OnSelected then
 * opens membership management, shows a popup about an existing device subscription, or subscribes
 * directly. Popup button callbacks close the popup, restore focus and send KPI events. OnSelected
 * and GetCardType use the flags captured once in the constructor, not fresh values.
 */
using System;
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Com.Quavilor.TV.ArtApp.UI;
using Newtonsoft.Json;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX.Component;
using ArtAppTextResources;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class MembershipItem
    {
        /// <summary>
        /// Holds the type passed by the caller or, when None was passed, the one chosen by
        /// GetCardType; CreateItemView overwrites it during construction.
        /// </summary>
        public MembershipCardType CardType { get; private set; }
        public SubscriptionInfo SubscriptionInfo { get; private set; }
        public bool SubscribeStatus { get; private set; }
        public bool FreeTrialAvailable { get; private set; }
        public bool SSOLoginStatus { get; private set; }

        /// <summary>
        /// Null when the computed state hides the card or the type has no card class. Every member
        /// that uses it checks for null.
        /// </summary>
        public MembershipCardBase Card { get; private set; }


        /// <summary>
        /// Order matters here. The status flags must be set before CreateItemView, because
        /// GetCardType reads SubscribeStatus and FreeTrialAvailable, and binding runs only once the
        /// card exists. Example: not subscribed, free trial available and OriginalDisplayPrice set
        /// gives a NonMemberDiscountCard.
        /// </summary>
        public MembershipItem(SubscriptionInfo subscriptionInfo, MembershipCardType cardType = MembershipCardType.None)
        {
            SubscriptionInfo = subscriptionInfo;
            SSOLoginStatus = DataAPI.IsSSOLogin();
            DataAPI.GetSubscribeStatus(out bool subscribeStatus);
            SubscribeStatus = subscribeStatus;
            DataAPI.GetSubscribeFreeTrialAvailable(out bool freeTrialAvailable);
            FreeTrialAvailable = freeTrialAvailable;
            CardType = cardType;
            Card = CreateItemView();

            ArtLog.E($"SSO state({SSOLoginStatus}), subscribeStatus({subscribeStatus}), freeTrialAvailable({freeTrialAvailable}) , CardType:{CardType}");
            ArtLog.E($"SubscriptionInfo. Subscribed({SubscriptionInfo?.IsSubscribed}), CancelStatus({SubscriptionInfo?.CancelStatus}), {SubscriptionInfo?.Title}, {SubscriptionInfo?.DisplayPrice}, OriginalDisplayPrice:{SubscriptionInfo?.OriginalDisplayPrice},");

            OnItemBindAction();
            Card?.UpdateLayout();
        }

        /// <summary>
        /// Detaches CardSelectedHandler before disposing, so the disposed card no longer calls back
        /// into this item.
        /// </summary>
        public void Destroy()
        {
            ArtLog.E("Destory membership item");
            var card = Card;
            if(card != null)
            {
                card.SelectedHandler -= CardSelectedHandler;
                UIUtil.DisposeAndErase<MembershipCardBase>(ref card);
            }
        }

        /// <summary>
        /// Returns an empty string when no card was created, so callers can use the result without
        /// a null check.
        /// </summary>
        public string GetVoiceGuideText()
        {
            if(Card != null)
            {
                return Card.GetVoiceGuideText();
            }
            return string.Empty;
        }

        /// <summary>
        /// Reached only after the checks in CardSelectedHandler pass. Subscribers go to Manage
        /// Membership only if the info is in subscribed status and CancelStatus is not "Yes";
        /// otherwise nothing opens. Non-subscribers get a three-button popup when DataAPI reports a
        /// true device subscription status, and otherwise subscribe at once. The KPI event with the
        /// subscription ID is sent in all these cases.
        /// </summary>
        protected virtual void OnSelected()
        {
            ArtLog.E($"Membership item[{CardType}] selected");

            if (SubscriptionInfo == null)
            {
                ArtLog.Exception(new Exception("subscriptionInfo is null."));
                return;
            }

            ArtLog.I($"SSOLoginStatus({SSOLoginStatus}), SubscribeStatus({SubscribeStatus}) / info.IsSubscribed({SubscriptionInfo.IsSubscribed}), CancelStatus({SubscriptionInfo.CancelStatus})");

            if (SubscribeStatus)     // change to already subscribed card
            {
                if (SubscriptionInfo.IsSubscribedStatus() && SubscriptionInfo.CancelStatus != "Yes")
                {
                    ViewControl.Instance.CreateView(new ManageMembershipViewInfo(ViewTypes.ManageMembership, null, null, this));
                }
            }
            else
            {
                if (DataAPI.GetDeviceSubscriptionStatus(out bool status) && status)
                {
                    ArtLog.I($"GetDeviceSubscriptionStatus {status} ");

                    // Serialized so the info can travel as the Join Now button's string userdata
                    // and be rebuilt in OnPopupJoinNowButtonPressed.
                    string json = JsonConvert.SerializeObject(SubscriptionInfo);
                    Popup popup = new Popup(Resources.TV_SID_FRAME_SUBSCRIBED,
                                            Resources.TV_SID_FRAME_CAAUG_ALREADY_SUBSCRIBED_ANOTHER_ACCOUNT_PROCEED_NEW_SUBSCRIPTION,
                                            new List<Popup.PopupButton>() {new Popup.PopupButton(Resources.TV_SID_FRAME_JOIN_NOW, OnPopupJoinNowButtonPressed, json),
                                                                           new Popup.PopupButton(Resources.TV_SID_NOTIFI_CHANGE_ACCOUNT, OnPopupChangeAccountButtonPressed),
                                                                           new Popup.PopupButton(Resources.COM_TV_SID_CANCEL, OnPopupCloseButtonPressed)},
                                            0, PopupType.CustomList);

                    ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, popup));
                }
                else
                {
                    DataAPI.SetSubscribe(SubscriptionInfo);
                }
            }

            KPILog.Instance.EV017_MEMBERSHIP.SelectedButton = SubscriptionInfo.ID;
            KPILog.Instance.EV017_MEMBERSHIP.SendKPILog(KPIServiceType.Send_Now);
        }

        /// <summary>
        /// Subclasses can override this; the base version rejects only null, and a false result
        /// stops OnItemBindAction before binding.
        /// </summary>
        protected virtual bool IsValidSubscriptionInfo()
        {
            if (SubscriptionInfo == null)
            {
                ArtLog.Exception(new Exception("SubscriptionInfo is null"));
                return false;
            }
            return true;
        }

        /* popup */
        protected void OnPopupCloseButtonPressed(string userdata)
        {
            ArtLog.I("OnPopupCloseButtonPressed");
            // The KPI is sent before the popup is destroyed, because SendCouponKPI reads the
            // coupon from the current view. For a popup without a coupon item, nothing is sent.
            KPILog.Instance.EV019_COUPON_POPUP.Button = "cancel";
            SendCouponKPI();

            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetFocusToTopView();
        }

        /// <summary>
        /// Captures the special item while the popup is still the current view, before destroying
        /// it. Only a CouponListVItemData starts redemption: a loading view appears, and a redeem
        /// command is requested with its coupon info.
        /// </summary>
        protected void OnPopupApplyButtonPressed(string userdata)
        {
            ArtLog.I("OnPopupApplyButtonPressed");
            KPILog.Instance.EV019_COUPON_POPUP.Button = "apply";
            SendCouponKPI();

            GetSpecialItem(out var item);
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetFocusToTopView();

            if (item is CouponListVItemData couponListVItemData)
            {
                ViewControl.Instance.CreateView(new LoadingViewInfo(ViewTypes.Loading, null, null, new LoadingInfo()
                {
                    LoadingType = LoadingTypes.ApplyingCoupon
                }));
                CommandTask.QuickRequestCommand(DataAPI.ServerCommand, new ServerPostCouponRedeemCommand(couponListVItemData.CouponInfo));
            }
        }

        /// <summary>
        /// userdata is the JSON built in OnSelected. An empty string or a null result skips
        /// SetSubscribe, but the popup is still closed and focus restored.
        /// </summary>
        private void OnPopupJoinNowButtonPressed(string userdata)
        {
            ArtLog.I("OnPopupJoinNowButtonPressed: " + userdata);

            if (!string.IsNullOrEmpty(userdata))
            {
                var info = JsonConvert.DeserializeObject<SubscriptionInfo>(userdata);

                if (info != null)
                {
                    DataAPI.SetSubscribe(info);
                }
            }

            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetFocusToTopView();
        }

        /// <summary>
        /// Starts SSO login so another account can be chosen, then closes the popup.
        /// </summary>
        private void OnPopupChangeAccountButtonPressed(string userdata)
        {
            ArtLog.I("OnPopupChangeAccountButtonPressed");
            ExApplicationControl.LaunchSSOLogin();
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetFocusToTopView();
        }

        /// <summary>
        /// Sends EV019 only when the current view is a PopupView whose special item is a
        /// CouponListVItemData. The caller must set the Button field first.
        /// </summary>
        private void SendCouponKPI()
        {
            GetSpecialItem(out var item);
            if (item == null)
            {
                ArtLog.E("item is null");
                return;
            }

            if (item is CouponListVItemData couponListVItemData)
            {
                KPILog.Instance.EV019_COUPON_POPUP.CouponTitle = couponListVItemData.CouponInfo.Title;
                KPILog.Instance.EV019_COUPON_POPUP.SendKPILog(KPIServiceType.Send_Now);
            }
            else
            {
                ArtLog.E("fail to get item.");
            }
        }

        /// <summary>
        /// Leaves item null unless the current view is a PopupView.
        /// </summary>
        private void GetSpecialItem(out object item)
        {
            item = null;
            if (ViewControl.Instance.GetCurrentView() is PopupView popupView)
            {
                item = popupView.GetSpecialItem();
            }
        }

        /// <summary>
        /// Runs once, from the constructor. It binds the info and registers a 1.1 scale on X and Y
        /// for the Focused state, and only then attaches the selection handler.
        /// </summary>
        private void OnItemBindAction()
        {
            if (Card == null)
            {
                ArtLog.E($"Card is invalid. (null or not MembershipCardBase type)");
                return;
            }
            if (!IsValidSubscriptionInfo())
                return;
            Card.BindData(SubscriptionInfo);
            Card.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.1f, 1.1f, 1));
            Card.SelectedHandler += CardSelectedHandler;
        }

        /// <summary>
        /// Gates selection in a fixed order, and each failure ends the handler. No network shows a
        /// network error popup. An unagreed frame disclaimer launches org.tizen.homesetting with
        /// task menuterm and term frame. No SSO login launches login. OnSelected runs only when all
        /// three are satisfied.
        /// </summary>
        private void CardSelectedHandler(object sender, EventArgs e)
        {
            ArtLog.E($"selected Card name: {Card?.Name}, CardType :{CardType}");

            if (!DataAPI.IsNetworkConnected())
            {
                ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new NetworkErrorPopup()));
                return;
            }

            if (!VconfKeyUtil.IsFrameDisclaimerAgreed())
            {
                ExApplicationControl.LaunchApp("org.tizen.homesetting", new List<KeyValuePair<string, string>>() { new KeyValuePair<string, string>("task", "menuterm"), new KeyValuePair<string, string>("term", "frame") });
                return;
            }

            if (!DataAPI.IsSSOLogin())
            {
                ExApplicationControl.LaunchSSOLogin();
                return;
            }

            OnSelected();
        }


        /// <summary>
        /// A caller-chosen type other than None is used as is and is always visible. Otherwise the
        /// rules are: subscribed with info in subscribed status gives Member; subscribed without
        /// that status hides the card. Not subscribed with a free trial gives NonMemberDiscount
        /// when OriginalDisplayPrice is set, else NonMember. Not subscribed without a free trial
        /// gives RenewMember. A null info defaults to a visible NonMember. Example: SubscribeStatus
        /// false and FreeTrialAvailable false yield RenewMember, whatever the prices.
        /// </summary>
        private void GetCardType(out MembershipCardType cardType, out bool isVisible, SubscriptionInfo info)
        {
            /* card type is specified */
            if (CardType != MembershipCardType.None)
            {
                cardType = CardType;
                isVisible = true;
            }
            /* determine card type automatically */
            else
            {
                cardType = MembershipCardType.NonMember;
                isVisible = true;
                if (info == null)
                {
                    ArtLog.E("info is null");
                    return;
                }

                if (SubscribeStatus)
                {
                    if (info.IsSubscribedStatus())
                    {
                        cardType = MembershipCardType.Member;
                    }
                    else
                    {
                        isVisible = false;
                    }
                }
                else
                {
                    if (FreeTrialAvailable)   // non_member_sale, non_member_sale_today_only, non_member_sale_ending, non_member
                    {
                        if (string.IsNullOrEmpty(info.OriginalDisplayPrice))
                        {
                            cardType = MembershipCardType.NonMember;
                        }
                        else
                        {
                            cardType = MembershipCardType.NonMemberDiscount;
                        }
                    }
                    else
                    {
                        cardType = MembershipCardType.RenewMember;
                    }
                }
                ArtLog.E($"cardType:{cardType}");
            }
        }

        /// <summary>
        /// Writes the resolved type back to CardType, so later logging and OnSelected see it rather
        /// than None. Returns null when the card is hidden or the type is not handled, which leaves
        /// Card null and makes OnItemBindAction skip binding.
        /// </summary>
        private MembershipCardBase CreateItemView()
        {
            GetCardType(out var type, out var isVisible, SubscriptionInfo);
            CardType = type;
            if (!isVisible)
            {
                ArtLog.E("isVisible is false!");
                return null;
            }

            // Coupon is reached only when the caller passes it, because GetCardType never picks it
            // on its own.
            if (CardType == MembershipCardType.Coupon)
            {
                return new CouponCard();
            }
            else if (CardType == MembershipCardType.RenewMember)
            {
                return new RenewMemberCard();
            }
            else if (CardType == MembershipCardType.NonMemberDiscount)
            {
                return new NonMemberDiscountCard();
            }
            else if (CardType == MembershipCardType.NonMember)
            {
                return new NonMemberCard();
            }
            else if (CardType == MembershipCardType.Member)
            {
                return new MemberCard();
            }
            else
            {
                ArtLog.E($"not support type! {CardType}");
                return null;
            }
        }
    }
}
