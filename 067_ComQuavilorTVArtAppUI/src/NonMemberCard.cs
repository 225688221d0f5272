/*
 * Card control for a plan the user has not subscribed to, built from NonMemberCardPreset. BindData
 * copies the plan title, display price, benefits and disclaimer straight into the four text boxes,
 * with no branching. Gaining focus speaks a summary through TTSControl, GetVoiceGuideText returns
 * the same fields joined by " , ", and Return raises SelectedHandler via MembershipCardBase.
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
    internal class NonMemberCard : MembershipCardBase
    {
        private TextBox title;
        private TextBox price;
        private TextBox text1;
        private TextBox text2;

        public NonMemberCard() : base(typeof(NonMemberCardPreset).Name)
        {
            // "as" leaves a field null if the preset lacks that name or type. The getters then
            // return null, while the setters and the focus handler would throw.
            title = GetElement("ArtMembershipTitle") as TextBox;
            price = GetElement("ArtMembershipDisplayPrice") as TextBox;
            text1 = GetElement("ArtMembershipText1") as TextBox;
            text2 = GetElement("ArtMembershipText2") as TextBox;

            ThemeColor["PlaneColorInternal"].ColorChip = "CC_Lifestyle_Membership";

            FocusGained += OnFocusGained;
        }

        public override void BindData(SubscriptionInfo subscriptionInfo)
        {
            TitleText = subscriptionInfo.PlanTitle;
            PriceText = subscriptionInfo.DisplayPrice;
            Text1 = subscriptionInfo.Benefits;
            Text2 = subscriptionInfo.Disclaimer;
        }

        public override string GetVoiceGuideText()
        {
            return ArtAppTextResources.Resources.TV_SID_FRAME_SUBSCRIPTION_PLAN + " , " + TitleText + " , " + PriceText + " , " + Text1 + " , " + Text2;
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            // Reads the boxes directly, joins some of them with no separator, and appends the
            // button label before playback.
            var voice = ArtAppTextResources.Resources.TV_SID_FRAME_SUBSCRIPTION_PLAN + "," + title.Text + price.Text + "," + text1.Text + text2.Text + "," + ArtAppTextResources.Resources.COM_TV_SID_BUTTON;
            TTSControl.Instance.Play(voice);
        }

        protected override void Dispose(DisposeTypes type)
        {
            // An already disposed card returns early, so handler removal and base disposal happen
            // only once.
            if (Disposed)
            {
                return;
            }
            FocusGained -= OnFocusGained;
            title = null;
            price = null;
            text1 = null;
            text2 = null;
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
