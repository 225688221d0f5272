/*
 * Holds what a sound banner shows for one screen: the screen, output route, volume, distribution
 * level and flags. Defaults are the main screen, no route and volume "off" with direction "none".
 */
using MSView.Controls.Sound;
using ScreenOnScreen = Tizen.TV.ScreenOnScreen.Common.MVInfo.MVScreenPosition;

namespace MSView.Views.MVLayout
{
    public class SoundBannerData
    {
        public ScreenOnScreen CurrentScreen { get; set; } = ScreenOnScreen.SC_MAIN;

        /// <summary>
        /// None has no entry in SoundBannerConstants.SpeakerIconMap.
        /// </summary>
        public Tizen.TV.Multimedia.SoundTvOutputRoute Speaker { get; set; } = Tizen.TV.Multimedia.SoundTvOutputRoute.None;

        public VolumeInfo Volume { get; set; } = new VolumeInfo("off", "none", "none", "main");

        public string SoundDistributionLevel { get; set; } = string.Empty;

        public bool IsSoundDistributionOn { get; set; } = false;

        public bool IsShowing { get; set; } = false;

        public SoundBannerData()
        {
        }

        public override string ToString()
        {
            // Volume is written through VolumeInfo's own ToString.
            return $"CurrentScreen: {CurrentScreen}, Speaker: {Speaker}, Volume: {Volume}, SDLevel: {SoundDistributionLevel}, IsSDOn: {IsSoundDistributionOn}, IsShowing: {IsShowing}";
        }
    }
}
