/*
 * Card offering a subscription coupon: BindData fills its title, subtitle and description text
 * boxes, and the same text is spoken by TTS when the card gains focus and is returned for the
 * voice guide. The description comes from DataAPI, which is asked in turn for sign-in status,
 * subscription status, the coupon texts and the coupon list. The list is narrowed to assigned
 * coupons, and to the bound subscription when the user is subscribed; the result picks one of
 * three coupon texts or a fixed fallback. The text boxes are looked up by the element names set in
 * CouponCardPreset, and the setters and the focus handler use those fields directly, so they must
 * run before Dispose clears them.
 */
using System;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class CouponCard : MembershipCardBase
    {
        private TextBox title;
        private TextBox subTitle;
        private TextBox description;

        public CouponCard() : base(typeof(CouponCardPreset).Name)
        {
            title = GetElement("ArtCouponTitle") as TextBox;
            subTitle = GetElement("ArtCouponSubTitle") as TextBox;
            description = GetElement("ArtCouponDescription") as TextBox;
            ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Lifestyle_Plane105";
            // Unsubscribed in Dispose, so the handler does not outlive the card.
            FocusGained += OnFocusGained;
        }

        public override void BindData(SubscriptionInfo subscriptionInfo)
        {
            TitleText = ArtAppTextResources.Resources.TV_SID_FRAME_SPECIAL_OFFER_UPPER;
            // The subtitle wording depends on whether the device reports MLED.
            SubTitleText = SystemInfoUtil.IsMLED() ? ArtAppTextResources.Resources.TV_SID_MLED_CCJAN_WORLD_LARGEST_ART_COLLECTION_MLE : ArtAppTextResources.Resources.TV_SID_FRAME_WORLD_LARGEST_ART_COLLECTION_TV_ABBR_IMG;
            DescriptionText = GetDesciption(subscriptionInfo);
        }

        public override string GetVoiceGuideText()
        {
            return ArtAppTextResources.Resources.TV_SID_FRAME_SUBSCRIPTION_PLAN + " , " + TitleText + " , " + SubTitleText + " , " + DescriptionText;
        }

        private string GetDesciption(SubscriptionInfo subscriptionInfo)
        {
            string description = string.Empty;

            // Signed-out users only get the prompt to sign in to a Quavilor account; no coupon
            // data is read.
            if (DataAPI.IsSSOLogin() == false)
            {
                description = string.Format(ArtAppTextResources.Resources.TV_SID_FRAME_MIX_CAAUG_YOUR_SPECIAL_COUPON_GO_TO, ArtAppTextResources.Resources.COM_TV_SID_QUAVILOR_ACCOUNT);
                return description;
            }

            // Get Subscription Status
            DataAPI.GetSubscribeStatus(out var isSubscribe);
            // Get Description
            DataAPI.GetCouponDescription(out var couponRunning, out var couponFreeTrial, out var couponDefault);
            // Get Assign or Complete Coupons
            DataAPI.GetCoupon(out var coupons);
            // Only coupons whose IsAssignedState returns true count from here on.
            coupons = coupons.FindAll((Coupon x) => x.IsAssignedState());

            // Select Coupons according to Subscribe Status
            if (isSubscribe)
            {
                // When the user is subscribed but subscriptionInfo is null, the error is logged
                // and the list is left unfiltered by subscription.
                if (subscriptionInfo != null)
                {
                    coupons = coupons.FindAll((x) => x.SubscriptionID == subscriptionInfo.ID);
                }
                else
                {
                    ArtLog.E("subscriptionInfo is null!");
                }
            }

            // Set Description string
            if (coupons.Count > 0)
            {
                if (isSubscribe)
                {
                    description = couponRunning;
                }
                else
                {
                    // The free-trial query runs only for unsubscribed users who hold an assigned
                    // coupon.
                    DataAPI.GetSubscribeFreeTrialAvailable(out var freeTrailAvailable);
                    if (freeTrailAvailable)
                    {
                        description = couponFreeTrial;
                    }
                    else
                    {
                        description = couponDefault;
                    }
                }
            }

            // An empty or null coupon text from DataAPI also falls back to this fixed resource
            // string.
            if (string.IsNullOrEmpty(description))
            {
                description = ArtAppTextResources.Resources.TV_SID_FRAME_CANOV_BRING_BEAUTY_DIVERSE_ART;
            }

            ArtLog.E("description: " + description);

            return description;
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            // Reads the text boxes directly, so it speaks whatever BindData last set.
            string normalCouponSpeechText = title.Text + "," + subTitle.Text + "," + description.Text;
            TTSControl.Instance.Play(normalCouponSpeechText, false);
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            // Detach the handler before clearing the fields it reads.
            FocusGained -= OnFocusGained;
            title = null;
            subTitle = null;
            description = null;
            base.Dispose(type);
        }

        public string TitleText
        {
            get
            {
                // Getters return null after Dispose clears the field.
                if (title == null)
                {
                    return null;
                }
                return title.Text;
            }
            set
            {
                title.Text = value;
            }
        }

        public string SubTitleText
        {
            get
            {
                if (subTitle == null)
                {
                    return null;
                }
                return subTitle.Text;
            }
            set
            {
                subTitle.Text = value;
            }
        }

        public string DescriptionText
        {
            get
            {
                if (description == null)
                {
                    return null;
                }
                return description.Text;
            }
            set
            {
                description.Text = value;
            }
        }
    }
}
