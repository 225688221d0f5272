/*
 * Card control offering renewal of a plan, built from RenewMemberCardPreset. The constructor
 * fetches the title, price, original-price and prompt boxes by name. BindData fills the title and
 * price, shows or hides the original-price box depending on whether an original price exists, and
 * sets a fixed renewal prompt. Gaining focus speaks a summary through TTSControl,
 * GetVoiceGuideText returns a comma-separated summary, and Return raises SelectedHandler via
 * MembershipCardBase.
 */
using System;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Card 하나에 대한 컨트롤
    /// </summary>
    internal class RenewMemberCard : MembershipCardBase
    {
        private TextBox title;
        private TextBox price;
        private TextBox originalPrice;
        private TextBox text;

        public RenewMemberCard() : base(typeof(RenewMemberCardPreset).Name)
        {
            title = GetElement("ArtMembershipTitle") as TextBox;
            price = GetElement("ArtMembershipDisplayPrice") as TextBox;
            originalPrice = GetElement("ArtMembershipOriginalPrice") as TextBox;
            text = GetElement("ArtMembershipText") as TextBox;

            ThemeColor["PlaneColorInternal"].ColorChip = "CC_Lifestyle_Membership";

            FocusGained += OnFocusGained;
        }

        public override void BindData(SubscriptionInfo subscriptionInfo)
        {
            TitleText = subscriptionInfo.PlanTitle;
            PriceText = subscriptionInfo.DisplayPrice;
            // For example, a null or empty OriginalDisplayPrice gives an empty string, which
            // SetOriginalPrice turns into hiding the box. Otherwise the localized label, a space
            // and the price are shown.
            var originalPriceStr = string.IsNullOrEmpty(subscriptionInfo.OriginalDisplayPrice) ? string.Empty :
                ArtAppTextResources.Resources.TV_SID_FRAME_CAAUG_ORIGINAL_PRICE + " " + subscriptionInfo.OriginalDisplayPrice;

            SetOriginalPrice(originalPriceStr);
            // The prompt is a fixed resource string and does not depend on subscriptionInfo.
            Text = ArtAppTextResources.Resources.TV_SID_FRAME_SELECT_TO_RENEW_YOUR_MEMBERSHIP;
        }

        public override string GetVoiceGuideText()
        {
            // "?? string.Empty" puts an empty piece in place of the original price when that box
            // is missing or has no text.
            return ArtAppTextResources.Resources.TV_SID_FRAME_SUBSCRIPTION_PLAN + " , " + TitleText + " " + PriceText + " , " + (originalPrice?.Text ?? string.Empty) + " " + Text;
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            var voice = ArtAppTextResources.Resources.TV_SID_FRAME_SUBSCRIPTION_PLAN + "," + title.Text + price.Text + "," + originalPrice.Text + text.Text + "," + ArtAppTextResources.Resources.COM_TV_SID_BUTTON;
            TTSControl.Instance.Play(voice);
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            FocusGained -= OnFocusGained;
            title = null;
            price = null;
            originalPrice = null;
            text = null;
            base.Dispose(type);
        }

        public string TitleText
        {
            get { return title?.Text; }
            set { title.Text = value; }
        }

        public string PriceText
        {
            get { return price?.Text; }
            set { price.Text = value; }
        }

        public string Text
        {
            get { return text?.Text; }
            set { text.Text = value; }
        }

        public void SetOriginalPrice(string price)
        {
            // Without an original-price element there is nothing to show or hide, so the call does
            // nothing.
            if (originalPrice == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(price))
            {
                originalPrice.Hide();
            }
            else
            {
                originalPrice.Show();
                originalPrice.Text = price;
            }
        }
    }
}
