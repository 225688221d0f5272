/*
 * Card control for a discounted plan offered to a non-member, built from
 * NonMemberDiscountCardPreset. BindData fills the title, display price, original-price badge,
 * benefits and disclaimer. The original-price line is always composed as the localized label, a
 * space and OriginalDisplayPrice, even when that value is empty. Gaining focus speaks a summary
 * through TTSControl, GetVoiceGuideText returns a comma-joined summary, and Return raises
 * SelectedHandler via MembershipCardBase.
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
    internal class NonMemberDiscountCard : MembershipCardBase
    {
        private TextBox title;
        private TextBox price;
        private TextBox originalPrice;
        private TextBox text1;
        private TextBox text2;

        public NonMemberDiscountCard() : base(typeof(NonMemberDiscountCardPreset).Name)
        {
            // Lookups use "as", so a name missing from the preset leaves its field null. Getters
            // then yield null and setters throw.
            title = GetElement("ArtMembershipTitle") as TextBox;
            price = GetElement("ArtMembershipDisplayPrice") as TextBox;
            originalPrice = GetElement("ArtMembershipOriginalPrice") as TextBox;
            text1 = GetElement("ArtMembershipText1") as TextBox;
            text2 = GetElement("ArtMembershipText2") as TextBox;

            ThemeColor["PlaneColorInternal"].ColorChip = "CC_Lifestyle_Membership";

            FocusGained += OnFocusGained;
        }

        public override void BindData(SubscriptionInfo subscriptionInfo)
        {
            TitleText = subscriptionInfo.PlanTitle;
            PriceText = subscriptionInfo.DisplayPrice;
            // For example, an OriginalDisplayPrice of "9.99" yields the label, a space and "9.99".
            // An empty value still leaves the label and the trailing space.
            OriginalPriceText = ArtAppTextResources.Resources.TV_SID_FRAME_CAAUG_ORIGINAL_PRICE + " " + subscriptionInfo.OriginalDisplayPrice;
            Text1 = subscriptionInfo.Benefits;
            Text2 = subscriptionInfo.Disclaimer;
        }

        public override string GetVoiceGuideText()
        {
            return ArtAppTextResources.Resources.TV_SID_FRAME_SUBSCRIPTION_PLAN + " , " + TitleText + PriceText + " , " + OriginalPriceText + " , " + Text1 + " , " + Text2;
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            // The spoken text reads the boxes directly and ends with the button label.
            var voice = ArtAppTextResources.Resources.TV_SID_FRAME_SUBSCRIPTION_PLAN + "," + title.Text + price.Text + "," + originalPrice.Text + text1.Text + text2.Text + "," + ArtAppTextResources.Resources.COM_TV_SID_BUTTON;
            TTSControl.Instance.Play(voice);
        }

        protected override void Dispose(DisposeTypes type)
        {
            // An already disposed card returns at once, so unsubscription and base disposal happen
            // only once.
            if (Disposed)
            {
                return;
            }
            FocusGained -= OnFocusGained;
            title = null;
            price = null;
            originalPrice = null;
            text1 = null;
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

        public string OriginalPriceText
        {
            get { return originalPrice?.Text; }
            set { originalPrice.Text = value; }
        }

        public string Text1
        {
            get { return text1?.Text; }
            set { text1.Text = value; }
        }

        public string Text2
        {
            get { return text2?.Text; }
            set { text2.Text = value; }
        }
    }
}
