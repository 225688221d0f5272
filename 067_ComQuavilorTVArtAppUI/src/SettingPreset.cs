/*
 * Defines the preset names for the picture-setting slider tracks and indicator, plus the classes
 * that build each look. Each track class passes its own nine-patch image to
 * TrackPreset.CreateBarH. That method creates the bar as an ImageView, clears the theme color chip
 * and preset, and centres a small middle-point marker on it. CustomIndicatorPreset instead colors
 * the indicator with a fixed color chip. SettingSliderH refers to these presets only through the
 * string constants.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class SettingPreset
    {
        // track preset
        public const string BrightnessTrack = "I_AMB_Brightness_Track";
        public const string SaturationTrack = "I_AMB_Saturation_Track";
        public const string ColorToneTrack = "I_AMB_ColorTone_Track";
        public const string RedToneTrack = "I_AMB_RedTone_Track";
        public const string GreenToneTrack = "I_AMB_GreenTone_Track";
        public const string BlueToneTrack = "I_AMB_BlueTone_Track";

        // custom indicator
        public const string CustomIndicator = "I_AMB_Custom_Indicator";

        public abstract class TrackPreset : BarHBase
        {
            /// <summary>
            /// This overload wraps the base CreateBarH(Type); if the created bar is not an
            /// ImageView, nothing is configured and no marker is added.
            /// </summary>
            public void CreateBarH(string resourceUrl)
            {
                var imageView = CreateBarH(typeof(ImageView)) as ImageView;
                if (imageView != null)
                {
                    imageView.ResourceUrl = resourceUrl;
                    ThemeColorChip = null;
                    ThemeColorPreset = null;

                    // middle point
                    ImageView middlePoint = new ImageView
                    {
                        Size2D = new Size2D(2, 4),
                        ResourceUrl = UIUtil.GetResourcePath("ambient/style/lifestyle_style_slider_middlepoint.webp"),
                        ParentOrigin = ParentOrigin.Center,
                        PivotPoint = PivotPoint.Center,
                        PositionUsesPivotPoint = true
                    };
                    // The 2x4 marker is pinned to the centre of the bar image through its pivot
                    // and parent origin, so it stays at the middle whatever width the bar has.
                    imageView.Add(middlePoint);
                }
            }
        }

        public class BrightnessTrackPreset : TrackPreset
        {
            public BrightnessTrackPreset()
            {
                // The ".9" image is a nine-patch, so it stretches to the bar's width without
                // distorting its ends.
                CreateBarH(UIUtil.GetResourcePath("ambient/style/lifestyle_style_slider_brightness.9.webp"));
            }
        }

        public class SaturationTrackPreset : TrackPreset
        {
            public SaturationTrackPreset()
            {
                CreateBarH(UIUtil.GetResourcePath("ambient/style/lifestyle_style_slider_saturation.9.webp"));
            }
        }

        public class ColorToneTrackPreset : TrackPreset
        {
            public ColorToneTrackPreset()
            {
                CreateBarH(UIUtil.GetResourcePath("ambient/style/lifestyle_style_slider_colortone.9.webp"));
            }
        }

        public class RedToneTrackPreset : TrackPreset
        {
            public RedToneTrackPreset()
            {
                CreateBarH(UIUtil.GetResourcePath("ambient/style/lifestyle_style_slider_redtone.9.webp"));
            }
        }

        public class GreenToneTrackPreset : TrackPreset
        {
            public GreenToneTrackPreset()
            {
                CreateBarH(UIUtil.GetResourcePath("ambient/style/lifestyle_style_slider_greentone.9.webp"));
            }
        }

        public class BlueToneTrackPreset : TrackPreset
        {
            public BlueToneTrackPreset()
            {
                CreateBarH(UIUtil.GetResourcePath("ambient/style/lifestyle_style_slider_bluetone.9.webp"));
            }
        }

        public class CustomIndicatorPreset : BarHCurrent
        {
            public CustomIndicatorPreset() : base()
            {
                // The preset is cleared so that only the chip decides the indicator color.
                ThemeColorChip = DesignColors.CC_Basic200;
                ThemeColorPreset = null;
            }
        }
    }
}
