/*
 * Wraps one SoundBannerView for a single multiview screen in a layout that sizes to its content
 * and starts aligned to the top centre. The constructor builds the inner banner, and every public
 * method forwards to it, so nothing here is usable before construction finishes.
 * UpdateSoundBannerPosition places the banner horizontally inside this layout, mirrored for
 * right-to-left UI, and picks alignment and padding from the requested position.
 * SoundBannerConstants supplies integer sizes, the reasons passed through Update, and icon paths
 * keyed by output route or by volume direction.
 */
using MSView.Controls.Sound;
using MSView.Models.Layout;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Multimedia;
using Tizen.TV.UIFW.UIConfig;
using ScreenOnScreen = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition;

namespace MSView.Views.MVLayout
{
    class MVScreenSoundBannerView
        : Layout
    {
        /// <summary>
        /// Created once in CreateUI and never replaced, so the forwarding methods depend on it
        /// being set by the constructor.
        /// </summary>
        private SoundBannerView soundBannerView;
        /// <summary>
        /// Kept in step with the banner's own screen, because UpdatePosition changes both together.
        /// </summary>
        private ScreenOnScreen screen;

        /// <summary>
        /// Holds the last value given to UpdateSoundBannerPosition and starts as InsideTopCenter,
        /// matching the alignment the constructor sets.
        /// </summary>
        private VolumeGuidePositionType position = VolumeGuidePositionType.InsideTopCenter;

        public MVScreenSoundBannerView(ScreenOnScreen screen)
        {
            Name = "MVScreenSoundBannerView";
            this.screen = screen;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE;
            LayoutParam.Align = Aligns.TOP_CENTER;
            // Runs last, after the resize and alignment settings are in place.
            CreateUI();
        }

        private void CreateUI()
        {
            soundBannerView = new SoundBannerView(this.screen);
            this.Add(soundBannerView);
            // Called only after the banner is added to this layout.
            UpdateLayout();
        }

        public void ShowView()
        {
            // Leaves the current alignment alone, unlike the overload that takes data.
            soundBannerView.ShowView();
        }

        public void ShowView(SoundBannerData soundBannerData)
        {
            // Resets alignment to top centre on every show with data, so a bottom alignment set
            // earlier by UpdateSoundBannerPosition does not last past this call.
            LayoutParam.Align = Aligns.TOP_CENTER;
            soundBannerView.ShowView(soundBannerData);
        }

        public void HideView()
        {
            soundBannerView.HideView();
        }

        public void Update(SoundBannerData soundBannerData, SoundBannerConstants.UpdateReason updateReason)
        {
            // The reason is passed through unchanged; this layout does not act on it.
            soundBannerView.Update(soundBannerData, updateReason);
        }

        public void UpdateSoundBannerPosition(VolumeGuidePositionType position)
        {
            this.position = position;
            // In right-to-left UI the banner's right edge lines up with this layout's right edge,
            // otherwise their left edges line up.
            if (Tizen.TV.NUI.SystemProperty.Instance.UIDirection == Tizen.TV.NUI.UIDirection.RTL)
            {
                // Example: with this layout at X 10 and width 20 and a banner 15 wide, the banner
                // goes to 10 + 20 - 15 = 15.
                soundBannerView.UnitPositionX = UnitPositionX + UnitSizeWidth - soundBannerView.UnitSizeWidth;
            }
            else
            {
                soundBannerView.UnitPositionX = UnitPositionX;
            }

            // A value not listed here leaves padding and alignment as they were, and each case
            // sets only one padding side, so a side set by an earlier call keeps its value.
            switch (position)
            {
                case VolumeGuidePositionType.InsideTopCenter:
                    {
                        LayoutParam.Padding.Top = 1;
                        LayoutParam.Align = Aligns.TOP_CENTER;
                        break;
                    }
                case VolumeGuidePositionType.InsidePIPTopCenter:
                    {
                        LayoutParam.Padding.Top = 3;
                        LayoutParam.Align = Aligns.TOP_CENTER;
                        break;
                    }
                case VolumeGuidePositionType.InsidePIPBottomCenter:
                    {
                        LayoutParam.Padding.Bottom = 3;
                        LayoutParam.Align = Aligns.BOTTOM_CENTER;
                        break;
                    }
            }
        }


        /// <summary>
        /// Changes the screen stored here and the banner's screen in one call, so the two stay the
        /// same.
        /// </summary>
        public void UpdatePosition(Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition screen)
        {
            this.screen = screen;
            soundBannerView.UpdatePosition(screen);
        }

        public string GetVolumeLevel()
        {
            return soundBannerView.GetVolumeLevel();
        }

    }
    /// <summary>
    /// The widths with DISTRIBUTIONLEVEL in their names are the larger variants, 15 instead of 10
    /// for the view and 9 instead of 4 for the text.
    /// </summary>
    class SoundBannerConstants
    {
        public static int SOUND_BANNER_VIEW_W { get; } = 10;
        public static int SOUND_BANNER_VIEW_H { get; } = 4;
        public static int SOUND_BANNER_VIEW_WITH_DISTRIBUTIONLEVEL_W { get; } = 15;

        public static int SOUND_BANNER_UPDOWN_W { get; } = 4;
        public static int SOUND_BANNER_UPDOWN_H { get; } = 3;

        public static int SOUND_BANNER_INDICATOR_W { get; } = 4;
        public static int SOUND_BANNER_INDICATOR_H { get; } = 3;

        public static int SOUND_BANNER_INDICATOR_W_TV_SPEAKER { get; } = 4;
        public static int SOUND_BANNER_INDICATOR_H_TV_SPEAKER { get; } = 3;

        public static int SOUND_BANNER_TEXT_W { get; } = 4;
        public static int SOUND_BANNER_TEXT_H { get; } = 4;

        public static int SOUND_BANNER_TEXT_WITH_DISTRIBUTIONLEVEL_VIEW_W { get; } = 9;

        /// <summary>
        /// Sent through MVScreenSoundBannerView.Update to the inner banner to say what changed.
        /// </summary>
        public enum UpdateReason
        {
            Init,
            ShowChange,
            VolumeChange,
            SpeakerChange,
            SoundDistributionChange,
            ScreenSwitch,
            ReOrder
        }

        /// <summary>
        /// Paths are resolved once, when the class's static fields are set up. Several routes share
        /// one icon. A route that is not a key, such as None, makes the indexer throw.
        /// </summary>
        public static Dictionary<SoundTvOutputRoute, string> SpeakerIconMap = new Dictionary<SoundTvOutputRoute, string>()
        {
            { SoundTvOutputRoute.TV_SPEAKER, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_sound_audiooutoptical.png") },
            { SoundTvOutputRoute.OPTIC, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_sound_audiooutoptical.png")},

            { SoundTvOutputRoute.SOUND_BAR_SPEAKER, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_sound_soundbar.png") },
            { SoundTvOutputRoute.SOUND_BAR_OPTIC, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_sound_soundbar.png") },
            { SoundTvOutputRoute.SOUND_BAR_ARC, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_sound_soundbar.png") },

            { SoundTvOutputRoute.ACM_SPEAKER, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_sound_ambient360.png") },
            { SoundTvOutputRoute.ACM_OPTIC, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_sound_ambient360.png") },

            { SoundTvOutputRoute.BT_SPEAKER_OUT, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_sound_bt.png") },

            { SoundTvOutputRoute.ARC_TTS_SPEAKER, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_mled_sound_icon_centerspeaker.png") },
            { SoundTvOutputRoute.ARC_TTS_OPTIC, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_mled_sound_icon_centerspeaker.png") },
            { SoundTvOutputRoute.USB_SPEAKER_OUT, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "sound_banner/multiview_sound_usbspeaker.png") },
            { SoundTvOutputRoute.HEADSET_OUT, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "sound_banner/multiview_sound_headphone.png") },
            { SoundTvOutputRoute.LINEOUT, ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "sound_banner/multiview_sound_lineout.png") }
        };

        /// <summary>
        /// Keys are the lowercase strings "none", "up" and "down", compared case-sensitively by the
        /// default comparer.
        /// </summary>
        public static Dictionary<string, string> VolumeIconMap = new Dictionary<string, string>()
        {
            {"none", ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_sound_bt_pm.png")},
            {"up", ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_sound_bt_pm_feedbackplus.png")},
            {"down", ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_sound_bt_pm_feedbackminus.png")}
        };
    }
}
