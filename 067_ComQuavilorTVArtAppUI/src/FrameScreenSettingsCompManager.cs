/*
 * Builds the fixed screen-settings panel for frame mode: a brightness slider, a backlight slider
 * and a one-item brightness-reset list, in that order. It ignores the view info's content, always
 * builds the same rows and allows looping from construction.
 */
using System.Collections.Generic;

using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class FrameScreenSettingsCompManager : SettingComponentManager
    {
        public override string Title { get; protected set; } = TextResourceHelper.GetText(TextTypes.ScreenSettings);

        /// <summary>
        /// Set to true here because CreateSettingComponents never changes it.
        /// </summary>
        public override bool IsAllowLooping { get; protected set; } = true;

        public FrameScreenSettingsCompManager(ViewInfo viewInfo) : base(viewInfo)
        {
        }

        protected override List<SettingComponentLayout> CreateSettingComponents(ViewInfo viewInfo)
        {
            // Brightness is the only row that may carry the energy-regulation flag.
            var layouts = new List<SettingComponentLayout>
            {
                this.CreateSliderHLayout(SettingPictureModes.Brightness, SystemInfoUtil.IsEnergyRegulation),
                this.CreateSliderHLayout(SettingPictureModes.Backlight),
                this.CreateBrightnessResetLayout()
            };
            return layouts;
        }

        private SettingSliderHLayout CreateSliderHLayout(SettingPictureModes mode, bool addEnergyRegulation = false)
        {
            return new SettingSliderHLayout(new SettingSliderH(mode), addEnergyRegulation);
        }

        private SettingListHLayout CreateBrightnessResetLayout()
        {
            // The single reset item and the list's current value are both 0, so the list opens
            // with that item selected.
            var currentValue = 0;
            var values = new List<SettingListHItem>
            {
                new SettingBrightnessResetItem
                {
                    Name = TextResourceHelper.GetText(TextTypes.Reset),
                    Value = currentValue,
                    FocusedIcon = UIUtil.GetResourcePath("lifestyle_i_reset.svg"),
                    UnfocusedIcon = UIUtil.GetResourcePath("lifestyle_i_reset.svg"),
                    OverlayColorPreset = "CP_Info1100"
                }
            };

            var layout = new SettingListHLayout(new SettingListH(SettingTypes.BrightnessReset.ToString(),
                TextResourceHelper.GetText(TextTypes.BrightnessReset), values, currentValue));

            return layout;
        }
    }
}
