/*
 * Decides what happens when full-screen content is requested without the right to view it, and
 * shows the matching popup. ShowPopup first checks that a single sign-on session exists, then
 * checks the membership and purchase status of the requested content. When a popup is needed, it
 * builds a button list and hands a Popup to ViewControl. The private handlers are wired to those
 * buttons. Each handler closes the popup view and returns focus to the top view. The buy handler
 * also starts checkout, and the join and renew handlers also open the membership page.
 */
using System.Collections.Generic;


namespace Com.Quavilor.TV.ArtApp.UI
{
    ///<summary>
    /// Popup control class for Purchase Popup & Quavilor Smart Hub Access Popup .
    ///</summary>
    class PreviewPopupControl
    {
        /// <summary>
        /// ShowPopup refuses to build anything while this is true; this class only reads it, so
        /// whoever launches or closes the preview is expected to set and clear it.
        /// </summary>
        public bool PreviewPopupLaunched { get; set; }

        ///<summary>
        /// Constructor.
        ///</summary>
        public PreviewPopupControl()
        {
        }

        ///<summary>
        /// method for show Popup information.
        ///</summary>
        ///<param name="fullscreenInfo">Contents information.</param>
        public bool ShowPopup(DataManagement.RequestFullScreen fullscreenInfo)
        {
            ArtLog.TraceFunction();

            // Returning false here signals the caller that no view was created by this call.
            if (PreviewPopupLaunched)
            {
                ArtLog.Info("already launched.");
                return false;
            }

            string foregroundText = null;
            string backgroundText = null;
            List<Popup.PopupButton> buttonList = null;
            int focusWhenShow = 0;
            bool showPopup = false;

            // Without a sign-in session, the user is sent to sign in first. Membership and
            // purchase checks are skipped entirely.
            if (!DataManagement.DataAPI.IsSSOLogin())
            {
                ArtLog.Error("Need sso login popup");
                // If the platform offers the SSO capability, its nudge popup is launched;
                // otherwise the app's own sign-in popup view is created.
                if (DataManagement.LifestyleCapability.Instance.IsCapabilityAvaliable(DataManagement.CapabilityType.SSO))
                {
                    ExApplicationControl.LaunchNudgePopup(ExApplicationControl.NudgeType.SSO);
                }
                else
                {
                    ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, new AccountSignInPopup()));
                }
                // True is returned because a sign-in prompt was launched, even though no purchase
                // or membership popup was shown.
                return true;
            }
            bool isSubscribed;
            DataManagement.DataAPI.GetSubscribeStatus(out isSubscribed);
            // GetPurchasedInfo yields false for a null request or null content, so no buy button
            // can be offered in those cases.
            bool isNeedPurchase = GetPurchasedInfo(fullscreenInfo);
            ArtLog.Error("subscribed : " + isSubscribed + ", isNeedPurchase : " + isNeedPurchase + ", preinstalled : " + fullscreenInfo.Content?.PreInstalled);

            // If content is preinstalled, Do not show message popups.
            // Greyparrot now has a masterToken for it's own content and it's always in subscribed status.
            if (!isSubscribed && fullscreenInfo.Content != null && !fullscreenInfo.Content.PreInstalled)
            {
                bool subscribeFreeTrialAvailable;
                DataManagement.DataAPI.GetSubscribeFreeTrialAvailable(out subscribeFreeTrialAvailable);
                ArtLog.Info("Need join popup, subscribeFreeTrialAvailable : " + subscribeFreeTrialAvailable);
                // Only this branch sets showPopup. Subscribed users and preinstalled or missing
                // content therefore fall through to the false return.
                showPopup = true;
                buttonList = new List<Popup.PopupButton>();
                if (isNeedPurchase && DataManagement.Config.IsSupportToBuyContent())
                {
                    // The price string comes from the content, with the symbol placed before or
                    // after the amount according to DataAPI, and is inserted into the localized
                    // buy label.
                    string buyButtonText = string.Format(ArtAppTextResources.Resources.TV_SID_FRAME_MIX_CAJUL_ACQUIRE_AW, fullscreenInfo.Content.GetPriceWithCurrencySymbol(DataManagement.DataAPI.IsCurrencySymbolPositionBack()));
                    // The content ID is passed as the button's userdata, so
                    // OnPopupBuyButtonPressed can look the content up again later.
                    buttonList.Add(new Popup.PopupButton(buyButtonText, new Popup.PopupButton.PopupButtonSelectHandler(OnPopupBuyButtonPressed), fullscreenInfo.Content.ContentID));
                    // With the buy button at index 0, focus index 1 lands on the join or renew
                    // button added next. Without a buy button, focus stays at index 0, which is
                    // that same join or renew button.
                    focusWhenShow = 1;
                }
                // A free trial switches the texts to the trial-membership wording and offers Join.
                // Otherwise the renewal wording and a Renew button are used.
                if (subscribeFreeTrialAvailable)
                {
                    foregroundText = ArtAppTextResources.Resources.TV_SID_FRAME_GET_TRIAL_MEMBERSHIP_KR_20;
                    backgroundText = ArtAppTextResources.Resources.TV_SID_FRAME_CAJUL_ACCESS_MUSEUM_WITH_AS_MEMBERSHIP;
                    buttonList.Add(GetJoinButton());
                }
                else
                {
                    foregroundText = ArtAppTextResources.Resources.COM_TV_SID_FRAMETV_RENEW_MEMBERSHIP;
                    backgroundText = ArtAppTextResources.Resources.TV_SID_FRAMETV_ENJOY_MORE_ART_RENEW_ART_STORE_MEMBERSHIP;
                    buttonList.Add(GetRenewButton());
                }
                // Cancel is always the last button, so the list holds two or three buttons.
                buttonList.Add(GetCancelButton());
            }

            if (showPopup)
            {
                // PopupType.CustomBasic with the collected texts, buttons and initial focus index.
                Popup popup = new Popup(foregroundText, backgroundText, buttonList, focusWhenShow, PopupType.CustomBasic);
                ViewControl.Instance.CreateView(new PopupViewInfo(ViewTypes.Popup, null, null, popup));
                return true;
            }
            // Reached when the user is subscribed, or the content is null or preinstalled.
            return false;
        }

        /// <summary>
        /// Get popup cancel button.
        /// </summary>
        private Popup.PopupButton GetCancelButton()
        {
            return new Popup.PopupButton(ArtAppTextResources.Resources.COM_SID_CANCEL, new Popup.PopupButton.PopupButtonSelectHandler(OnPopupCancelButtonPressed));
        }

        /// <summary>
        /// Get popup join button.
        /// </summary>
        private Popup.PopupButton GetJoinButton()
        {
            return new Popup.PopupButton(ArtAppTextResources.Resources.TV_SID_FRAME_JOIN_NOW_SYMBOL, new Popup.PopupButton.PopupButtonSelectHandler(OnPopupMembershipButtonPressed));
        }

        /// <summary>
        /// Get popup renew button.
        /// </summary>
        private Popup.PopupButton GetRenewButton()
        {
            // Join and Renew share OnPopupMembershipButtonPressed, so both lead to the same
            // membership page.
            return new Popup.PopupButton(ArtAppTextResources.Resources.TV_SID_FRAME_RENEW_NOW, new Popup.PopupButton.PopupButtonSelectHandler(OnPopupMembershipButtonPressed));
        }

        /// <summary>
        /// Button event for buying content.
        /// </summary>
        /// <param name="userdata">Content's ID that will buy</param>
        private void OnPopupBuyButtonPressed(string userdata)
        {

            ArtLog.Error("OnPopupBuyButtonPressed, userdata = " + userdata);
            // The popup is closed and focus restored before any validation, so the popup
            // disappears even when the purchase cannot start.
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetFocusToTopView();

            if (string.IsNullOrEmpty(userdata))
            {
                ArtLog.Error("userdata is null");
                return;
            }

            DataManagement.Content content;

            // The content is fetched again by ID rather than captured when the button was built. A
            // failed lookup or a null result ends here with only a log entry.
            if (!DataManagement.DataAPI.GetContentItem(out content, userdata) || content == null)
            {
                ArtLog.Error("Fail to get " + userdata + " content information.");
                return;
            }

            //Launch gpc to buy content. GPC will handle events internally and display its result.
            if (!DataManagement.DataAPI.BuyContent(content))
            {
                // A failed checkout launch is only logged; the user sees no message from this
                // class.
                ArtLog.Error("Fail to Launch Checkout of " + content.ContentID + " content");
                return;
            }
        }

        /// <summary>
        /// Button event for membership page(SHA).
        /// </summary>
        private void OnPopupMembershipButtonPressed(string userdata)
        {
            ArtLog.Error("OnPopupMembershipButtonPressed");

            DataManagement.Category membershipCategory;
            // If no membership category is available, no page opens and the handler simply closes
            // the popup like Cancel.
            if (DataManagement.DataAPI.GetMembershipCategory(out membershipCategory))
            {
                ArtLog.Info("Move to membership page");
                ViewControl.Instance.CreateView(new MembershipViewInfo(ViewTypes.Membership, membershipCategory));
            }
            // The membership view is created before the popup is destroyed, so the focus call
            // below runs with the new view already in place.
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetFocusToTopView();
        }

        /// <summary>
        /// Button event for popup cancel.
        /// </summary>
        private void OnPopupCancelButtonPressed(string userdata)
        {
            ArtLog.Error("OnPopupCancelButtonPressed");
            // Cancel only closes every Popup-type view and restores focus to the top view.
            ViewControl.Instance.DestroyViewByViewType(ViewTypes.Popup);
            FocusControl.Instance.SetFocusToTopView();
        }

        /// <summary>
        /// Get content which is purchased or not.
        /// </summary>
        /// <param name="info">request fullscreen instance.</param>
        private bool GetPurchasedInfo(DataManagement.RequestFullScreen info)
        {
            // Both null checks return false, which ShowPopup treats as "no purchase needed".
            if (info == null)
            {
                ArtLog.Error("info is null");
                return false;
            }

            if (info.Content == null)
            {
                ArtLog.Error("Content is null");
                return false;
            }

            bool isNeedPurchase = info.Content.IsNeedPurchase();
            ArtLog.Info("IsNeedPurchase : " + isNeedPurchase + ",  ContentID: " + info.Content.ContentID + " !");
            return isNeedPurchase;
        }

        /// <summary>
        /// Shared instance used by callers. The constructor is public and has no logic, so
        /// separately created instances behave the same.
        /// </summary>
        public static PreviewPopupControl Instance { get; } = new PreviewPopupControl();
    }
}
