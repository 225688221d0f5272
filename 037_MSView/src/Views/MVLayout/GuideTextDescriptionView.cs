/*
 * Shows one line of guide text in a zone description panel and picks its wording from the zone's
 * content type and screen position. UpdateZoneType chooses the text and skips the assignment when
 * the text already matches. UpdateLayoutSize sizes, hides or shows the box, and for mobile-screen
 * zones it sets the mobile wording directly. Showing the mobile-unlock hint sets a flag and starts
 * a 15-second timer, and while the flag is set, mobile-screen updates through UpdateZoneType leave
 * the text alone. The timer's expiry clears the flag and releases the timer.
 */
using System;
using MSView.Common;
using MSView.Controls.Screen;
using MSView.Models.MVLayout;
using MSView.Models.Screen;
using MultiScreen.Views;
using Tizen.TV.FLUX.Component;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.NUI;
using Constant = Tizen.TV.FLUX.Component.Constant;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;

namespace MSView.Views.MVLayout
{
    using TextResource = MSView.TextResource.TextResource;

    class GuideTextDescriptionView : Layout
    {
        /// <summary>
        /// Created once in the constructor and never replaced; only its text, size and visibility
        /// change afterwards.
        /// </summary>
        private TextBox guideText;
        /// <summary>
        /// Exists only while an unlock hint is on screen. It is created lazily by the MobileUnlock
        /// case and set back to null when it expires.
        /// </summary>
        private Timer unLockGuideTimer;
        /// <summary>
        /// True from showing the unlock hint until the timer expires. While true, MobileScreen
        /// updates in UpdateGuideText keep the current text.
        /// </summary>
        private bool isUnLockGuideShow = false;

        public GuideTextDescriptionView() : base(LayoutTypes.HORIZONTAL)
        {
            FSLogger.Error("Create");
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.LayoutParam.Padding.Left = ViewDefine.DESCRIPTION_BASELAYOUT_PADDING;
            this.LayoutParam.Padding.Right = ViewDefine.DESCRIPTION_BASELAYOUT_PADDING;
            this.LayoutParam.Align = Aligns.MIDDLE_CENTER;

            CreateGuideTextBox();
            this.UpdateLayout();
        }

        private void CreateGuideTextBox()
        {
            // Only the height is set here, and the width stays unset until UpdateLayoutSize
            // computes it. Both resize policies are fixed, so the box keeps exactly the sizes
            // assigned to it.
            guideText = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "Guide TextBox",
                UnitSize = { Height = ViewDefine.DESCRIPTION_TEXTBOX_ALONE_H },
                PointSize = Constant.T20,
                ThemeTextColorPreset = "CP_Info190",
                OverflowOption = 2,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FIXED,
                    HeightResizePolicy = ResizePolicyTypes.FIXED
                }
            };

            this.Add(guideText);
        }

        private void UpdateGuideText(MVScreenPosition pos, DescriptionGuideType zoneType)
        {
            FSLogger.Error($"UpdateGuideText Pos:[{pos}] ContentType:[{zoneType.ToString()}]");
            // Each case compares before assigning, so repeating the same type does not reassign an
            // identical string.
            switch (zoneType)
            {
                case DescriptionGuideType.AppSource:
                    if (guideText.Text != TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_SELECT_CONTENT_THIS_SCRN)
                        guideText.Text = TextResource.Resources.TV_SID_MULTIVIEW_CAJAN_SELECT_CONTENT_THIS_SCRN;
                    break;
                case DescriptionGuideType.Camera:
                    if (guideText.Text != string.Format(TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_CONNECT_UR, TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_CAM))
                        guideText.Text = string.Format(TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAJAN_CONNECT_UR, TextResource.Resources.TV_SID_MULTIVIEW_CAAUG_CAM);
                    break;
                case DescriptionGuideType.MobileScreen:
                    // Keeps the unlock hint visible for the rest of its timer instead of
                    // overwriting it with the normal mobile message.
                    if (isUnLockGuideShow)
                    {
                        FSLogger.Error($"Don't need to update text");
                    }
                    else
                    {
                        // Enterprise models, and non-enterprise models with the b2b option, both
                        // get the same generic mirroring message. Only the remaining models choose
                        // between PC, vertical and default wording.
                        if (CommonConfig.IsEnterpriseModel() == false)
                        {
                            if (CommonConfig.IsProductb2bOptionSupport)
                            {
                                if (guideText.Text != TextResource.Resources.COM_LFD_SID_MVIEW_CBAPR_START_SCREEN_MIRRORING_MOBILE)
                                    guideText.Text = TextResource.Resources.COM_LFD_SID_MVIEW_CBAPR_START_SCREEN_MIRRORING_MOBILE;
                            }
                            else
                            {
                                // A PC source gets desktop wording, and its variant depends on
                                // whether the airplay app is supported.
                                if (ScreenManager.GetInstance().GetMobileScreenContentType(pos) == Screen.MobileDetailType.PC)
                                {
                                    var airplayAppStatus = CommonConfig.IsSupportAirplayApp ? TextResource.Resources.TV_SID_MVIEW_CCJUN_MIRROR_SCREEN_LAPTOP_DESKTIP_CONNECTING
                                                                                            : TextResource.Resources.TV_SID_MVIEW_CCSEP_MIRRO_SCREEN_DIRECTLY_PC;
                                    if (guideText.Text != airplayAppStatus)
                                        guideText.Text = airplayAppStatus;
                                }
                                else
                                {
                                    // Vertical zones get the shorter mobile message; other zones
                                    // get a formatted message naming screen mirroring.
                                    if (IsVertical(pos))
                                    {
                                        if (guideText.Text != TextResource.Resources.TV_SID_MVIEW_CCJUN_MIRROR_SCREEN_MOBILE_CONNECT_MOBILE)
                                            guideText.Text = TextResource.Resources.TV_SID_MVIEW_CCJUN_MIRROR_SCREEN_MOBILE_CONNECT_MOBILE;
                                    }
                                    else
                                    {
                                        if (guideText.Text != string.Format(TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAAUG_SELECT_THIS_SCRN_OR_START_UR_MOBILE, TextResource.Resources.TV_SID_HOTEL_CAJAN_SCREEN_MIRRORING))
                                            guideText.Text = string.Format(TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAAUG_SELECT_THIS_SCRN_OR_START_UR_MOBILE, TextResource.Resources.TV_SID_HOTEL_CAJAN_SCREEN_MIRRORING);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (guideText.Text != TextResource.Resources.COM_LFD_SID_MVIEW_CBAPR_START_SCREEN_MIRRORING_MOBILE)
                                guideText.Text = TextResource.Resources.COM_LFD_SID_MVIEW_CBAPR_START_SCREEN_MIRRORING_MOBILE;
                        }
                    }
                    break;
                case DescriptionGuideType.MobileUnlock:
                    if (guideText.Text != string.Format(TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAAUG_TO_START_A_UNLOCK_MOBILE_OR_DIRECT, TextResource.Resources.TV_SID_HOTEL_CAJAN_SCREEN_MIRRORING))
                        guideText.Text = string.Format(TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAAUG_TO_START_A_UNLOCK_MOBILE_OR_DIRECT, TextResource.Resources.TV_SID_HOTEL_CAJAN_SCREEN_MIRRORING);

                    // The timer is created only when none exists, so showing the hint again while
                    // it runs reuses the same timer and does not subscribe the handler twice.
                    if (unLockGuideTimer == null)
                    {
                        // The interval is in milliseconds, so the hint is kept for 15 seconds.
                        unLockGuideTimer = new Timer(15000);
                        unLockGuideTimer.Tick += UnLcokGuideTimerExpired;
                    }

                    isUnLockGuideShow = true;
                    unLockGuideTimer.Start();
                    break;
                case DescriptionGuideType.AppNotInstalled:
                    if (guideText.Text != string.Format(TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAAUG_A_NEED_INSTALL_SELECT_SCRN, TextResource.Resources.TV_APP))
                        guideText.Text = string.Format(TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAAUG_A_NEED_INSTALL_SELECT_SCRN, TextResource.Resources.TV_APP);
                    break;
                case DescriptionGuideType.LockedApp:
                    if (guideText.Text != TextResource.Resources.TV_SID_MVIEW_CCJAN_APP_LOCKED_SELELCT_CREEN_UNLOCK)
                        guideText.Text = TextResource.Resources.TV_SID_MVIEW_CCJAN_APP_LOCKED_SELELCT_CREEN_UNLOCK;
                    break;
                default:
                    FSLogger.Error($"Don't need to update text");
                    break;
            }
            // Runs for every type, including unmatched ones, so the box is laid out again even
            // when its text did not change.
            guideText.UpdateLayout();
        }

        /// <summary>
        /// Clears the flag so later MobileScreen updates can change the text again. It then
        /// unsubscribes, disposes and drops the timer, so the next unlock hint builds a fresh one.
        /// Returning false tells the timer not to tick again.
        /// </summary>
        private bool UnLcokGuideTimerExpired(Object source, Timer.TickEventArgs e)
        {
            isUnLockGuideShow = false;
            unLockGuideTimer.Tick -= UnLcokGuideTimerExpired;
            unLockGuideTimer.Dispose();
            unLockGuideTimer = null;
            return false;
        }

        public void UpdateZoneType(MVScreenPosition pos, DescriptionGuideType zoneType)
        {
            UpdateGuideText(pos, zoneType);
        }

        public string GetGuideText()
        {
            return guideText.Text;
        }

        /// <summary>
        /// Takes both the zone's original size and a converted size. Which one is used depends on
        /// whether this layout is already sized and on the content type.
        /// </summary>
        internal void UpdateLayoutSize(MVScreenPosition pos, DescriptionGuideType contentType,
                                       bool isSmallScreen, MVScreenInfoSizeJson originalSize,
                                       MVScreenInfoSizeJson convertSize)
        {
            FSLogger.Error($"UpdateLayoutSize pos:[{pos}] type:[{contentType}] isSmallScreen:[{isSmallScreen}]");

            // Add-screen zones leave the text box untouched, with no change to size, text or
            // visibility.
            if (DescriptionGuideType.AddScreen == contentType)
            {
                return;
            }
            else if (isSmallScreen && contentType == DescriptionGuideType.MobileScreen && IsVertical(pos))
            {
                // On a small screen a vertical mobile zone hides the text instead of resizing it.
                // A later call that reaches the final branch shows it again.
                FSLogger.Error($"Hide guide view pos:[{pos}]");
                guideText.Hide();
            }
            else
            {
                // A zero width and height mean this layout is not sized yet, so the passed-in size
                // minus left and right padding is used. For example, a mobile zone 600 wide with
                // padding of 20 gives a box 600 - 40 = 560 wide.
                if (UnitSizeWidth == 0 && UnitSizeHeight == 0)
                {
                    FSLogger.Error($"Parent size does not set yet.");
                    if (contentType == DescriptionGuideType.MobileScreen)
                    {
                        guideText.UnitSizeWidth = (int)convertSize.Width - (ViewDefine.DESCRIPTION_BASELAYOUT_PADDING * 2);
                        guideText.UnitSizeHeight = (int)convertSize.Height;
                    }
                    else
                    {
                        guideText.UnitSizeWidth = (int)originalSize.Width - (ViewDefine.DESCRIPTION_BASELAYOUT_PADDING * 2);
                        guideText.UnitSizeHeight = (int)originalSize.Height;
                    }
                }
                else
                {
                    // Once this layout is sized, the width follows it minus both paddings.
                    // Vertical zones use the fixed single-text height, and other zones take the
                    // original zone height.
                    guideText.UnitSizeWidth = UnitSizeWidth - (ViewDefine.DESCRIPTION_BASELAYOUT_PADDING * 2);
                    if (IsVertical(pos))
                    {
                        guideText.UnitSizeHeight = ViewDefine.DESCRIPTION_TEXTBOX_ALONE_H;
                    }
                    else
                    {
                        guideText.UnitSizeHeight = (int)originalSize.Height;
                    }
                }

                // These assignments bypass the unlock flag, so a resize can replace a visible
                // unlock hint. The model and airplay choices follow UpdateGuideText.
                if (contentType == DescriptionGuideType.MobileScreen)
                {
                    if (CommonConfig.IsEnterpriseModel() || CommonConfig.IsProductb2bOptionSupport)
                    {
                        guideText.Text = TextResource.Resources.COM_LFD_SID_MVIEW_CBAPR_START_SCREEN_MIRRORING_MOBILE;
                    }
                    else if (IsVertical(pos))
                    {
                        // Orientation is checked before the source type here, so a vertical zone
                        // gets the short mobile message even for a PC source. UpdateGuideText
                        // checks for a PC first.
                        FSLogger.Error($"Update Guide text to short");
                        guideText.Text = TextResource.Resources.TV_SID_MVIEW_CCJUN_MIRROR_SCREEN_MOBILE_CONNECT_MOBILE;
                    }
                    else
                    {
                        if (ScreenManager.GetInstance().GetMobileScreenContentType(pos) == Screen.MobileDetailType.PC)
                        {
                            guideText.Text = CommonConfig.IsSupportAirplayApp ? TextResource.Resources.TV_SID_MVIEW_CCJUN_MIRROR_SCREEN_LAPTOP_DESKTIP_CONNECTING
                                                                              : TextResource.Resources.TV_SID_MVIEW_CCSEP_MIRRO_SCREEN_DIRECTLY_PC;
                        }
                        else
                        {
                            guideText.Text = string.Format(TextResource.Resources.TV_SID_MULTIVIEW_MIX_CAAUG_SELECT_THIS_SCRN_OR_START_UR_MOBILE, TextResource.Resources.TV_SID_HOTEL_CAJAN_SCREEN_MIRRORING);
                        }
                    }
                }
                FSLogger.Error($"Show guide view pos:[{pos}]");
                // Called on every path that does not hide, which undoes an earlier Hide from the
                // small vertical case.
                guideText.Show();
                guideText.UpdateLayout();
            }
        }

        /// <summary>
        /// Asks the screen size manager whether the zone at this position is vertical, and logs the
        /// answer before returning it.
        /// </summary>
        private bool IsVertical(MVScreenPosition pos)
        {
            var isVertical = ScreenSizeManager.GetInstance().IsVerticalZone(pos);
            FSLogger.Error($"IsVertical Pos:[{pos}] isVertical:[{isVertical}]");
            return ScreenSizeManager.GetInstance().IsVerticalZone(pos);
        }
    }
}
