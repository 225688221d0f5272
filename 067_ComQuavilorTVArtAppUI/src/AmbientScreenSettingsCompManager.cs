/*
 * Builds the slider rows for the ambient screen-settings panel from the content attached to the
 * view. The base class calls CreateSettingComponents with the view info. A brightness slider
 * always comes first. The other picture sliders, and list looping, are added only when the data
 * layer reports the Normal screen-settings case for that content.
 */
using System.Collections.Generic;

using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class AmbientScreenSettingsCompManager : SettingComponentManager
    {
        public override bool IsAllowLooping { get; protected set; }

        public override string Title { get; protected set; } = TextResourceHelper.GetText(TextTypes.ScreenSettings);

        public AmbientScreenSettingsCompManager(ViewInfo viewInfo) : base(viewInfo)
        {
        }

        protected override List<SettingComponentLayout> CreateSettingComponents(ViewInfo viewInfo)
        {
            var layouts = new List<SettingComponentLayout>();

            // If ContentInfo is not a Content, the method returns an empty list and IsAllowLooping
            // keeps its default of false.
            var content = viewInfo.ContentInfo as Content;

            if (content != null)
            {
                //Get setting data
                DataAPI.GetScreenSettingsCase(content, out var settingScreen);

                // Only the brightness slider gets the energy-regulation flag; the other rows use
                // CreateSliderHLayout's default of false.
                layouts.Add(this.CreateSliderHLayout(SettingPictureModes.Brightness, SystemInfoUtil.IsEnergyRegulation));
                if (settingScreen == ScreenSettingsCases.Normal)
                {
                    layouts.Add(this.CreateSliderHLayout(SettingPictureModes.OLEDMoving));
                    layouts.Add(this.CreateSliderHLayout(SettingPictureModes.Color));
                    layouts.Add(this.CreateSliderHLayout(SettingPictureModes.Sharpness));
                    layouts.Add(this.CreateSliderHLayout(SettingPictureModes.PictureSize));
                    layouts.Add(this.CreateSliderHLayout(SettingPictureModes.BurnInProtection_StarSpeed));
                    // Looping is turned on only together with the five extra rows, so a
                    // brightness-only panel leaves it off.
                    this.IsAllowLooping = true;
                }
            }

            return layouts;
        }

        private SettingSliderHLayout CreateSliderHLayout(SettingPictureModes mode, bool addEnergyRegulation = false)
        {
            return new SettingSliderHLayout(new SettingSliderH(mode), addEnergyRegulation);
        }
    }
}
