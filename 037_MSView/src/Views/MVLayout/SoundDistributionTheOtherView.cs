/*
 * Shows a volume banner on its own, at 0.8 scale and without indicators. Both update forms pass
 * straight to the banner, and OnTimerExpired only restores the banner's default icon.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MSView.Views.MVLayout
{
    internal class SoundDistributionTheOtherView : Layout
    {
        private SoundDistributionBannerView bannerView;

        public SoundDistributionTheOtherView() : base(LayoutTypes.DefaultLayout)
        {
            Name = "SoundDistribution GuideView";
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.Center;
            CreateUI();
            this.UpdateLayout();
            HideTheOtherView();
        }

        private void CreateUI()
        {
            // Passing false selects the 0.8 banner scale.
            bannerView = new SoundDistributionBannerView(false);
            Add(bannerView);
        }

        public void ShowTheOtherView()
        {
            bannerView.Show();
            Show();
            this.UpdateLayout();
        }

        public void HideTheOtherView()
        {
            bannerView.Hide();
            Hide();
            this.UpdateLayout();
        }

        public void UpdateVolumeUI(int currVol)
        {
            bannerView.UpdateVolumeText(currVol);
            this.UpdateLayout();
        }

        /// <summary>
        /// Equal values leave the banner unchanged, because the banner returns early in that case.
        /// </summary>
        public void UpdateVolumeUI(int currVol, int nextVol)
        {
            bannerView.UpdateVolumeText(currVol, nextVol);
            this.UpdateLayout();
        }

        public void OnTimerExpired()
        {
            bannerView.SetDefaultVolumeIcon();
        }
    }
}
