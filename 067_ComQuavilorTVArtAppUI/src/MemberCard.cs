/*
 * Card control for a plan the user has subscribed to or cancelled, built from MemberCardPreset.
 * The constructor fetches the preset's text boxes by name. BindData fills the title and price,
 * then picks the subscribed or unsubscribed state from SubscriptionInfo. Gaining focus speaks a
 * summary through TTSControl, and GetVoiceGuideText returns a separately formatted summary from
 * the same boxes. Pressing Return raises SelectedHandler through MembershipCardBase.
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
    internal class MemberCard : MembershipCardBase
    {
        /// <summary>
        /// Check mark placed before the subscribed label by SetSubscribedState.
        /// </summary>
        private static readonly string UNICODE_CHECK = "\u2713";

        private TextBox title;
        private TextBox price;
        private TextBox state;
        private TextBox date;

        public MemberCard() : base(typeof(MemberCardPreset).Name)
        {
            // Each lookup uses "as", so a missing or differently typed element leaves the field
            // null. The getters below return null in that case, while the setters and the focus
            // handler need the element to exist.
            title = GetElement("ArtMembershipTitle") as TextBox;
            price = GetElement("ArtMembershipDisplayPrice") as TextBox;
            state = GetElement("ArtMembershipState") as TextBox;
            date = GetElement("ArtMembershipDate") as TextBox;

            ThemeColor["PlaneColorInternal"].ColorChip = "CC_Lifestyle_Membership";

            FocusGained += OnFocusGained;
        }

        public override void BindData(SubscriptionInfo subscriptionInfo)
        {
            TitleText = subscriptionInfo.PlanTitle;
            PriceText = subscriptionInfo.DisplayPrice;
            // Cancelled plans show the grey unsubscribed badge with at most an end date. All other
            // plans show the blue subscribed badge with a start-to-renewal range.
            if (subscriptionInfo.IsCancelStatus())
            {
                SetUnsubscribedState(subscriptionInfo.RenewalDate);
            }
            else
            {
                SetSubscribedState(subscriptionInfo.UserUpdateDate, subscriptionInfo.RenewalDate);
            }
        }

        public override string GetVoiceGuideText()
        {
            return ArtAppTextResources.Resources.TV_SID_FRAME_SUBSCRIPTION_PLAN + " , " + TitleText + " , " + PriceText + " , " + GetStateText() + " , " + GetDateText();
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            var voice = ArtAppTextResources.Resources.TV_SID_FRAME_SUBSCRIPTION_PLAN + "," + title.Text + price.Text + "," + state.Text + date.Text + "," + ArtAppTextResources.Resources.COM_TV_SID_BUTTON;
            TTSControl.Instance.Play(voice);
        }

        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose returns here, so the handler is removed and base disposal runs only
            // once.
            if (Disposed)
            {
                return;
            }
            FocusGained -= OnFocusGained;
            title = null;
            price = null;
            state = null;
            date = null;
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

        internal void SetUnsubscribedState(string renewalDate)
        {
            state.Text = ArtAppTextResources.Resources.TV_SID_FRAME_UNSUBSCRIBED;
            state.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Lifestyle_Grey";

            // Cleared first so a date from an earlier binding does not stay on screen. With an
            // empty renewalDate the line remains blank.
            date.Text = string.Empty;

            if (!string.IsNullOrEmpty(renewalDate))
            {
                date.Text = string.Format(ArtAppTextResources.Resources.TV_SID_FRAME_MIX_AVAILABLE_UNTIL_DATE, UIUtil.GetYMDFormatDate(renewalDate));
            }
        }

        internal void SetSubscribedState(string startDate, string renewalDate)
        {
            state.Text = UNICODE_CHECK + " " + ArtAppTextResources.Resources.TV_SID_FRAME_SUBSCRIBED;
            state.ThemeColor["PlaneColorInternal"].ColorChip = "CC_Lifestyle_Blue";

            date.Text = string.Empty;

            // Both dates are required. For example, a start date with an empty renewal date leaves
            // the date line blank instead of showing half a range.
            if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(renewalDate))
            {
                date.Text = string.Format(ArtAppTextResources.Resources.TV_SID_FRAME_MIX_AVAILABLE_FOR_DATE, UIUtil.GetYMDFormatDate(startDate), UIUtil.GetYMDFormatDate(renewalDate));
            }
        }

        public string GetStateText()
        {
            return state.Text;
        }

        public string GetDateText()
        {
            return date.Text;
        }
    }
}
