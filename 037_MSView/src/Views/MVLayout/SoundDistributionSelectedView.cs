/*
 * Places the volume banner between an upper and a lower animated indicator, each of which can take
 * focus, touch and tap. Executing the upper indicator asks the shared SoundDistributionControl to
 * increase the main position, and the lower one asks it to decrease. A two-value update changes
 * the banner and plays the indicator animation for the direction of change. The one-value update
 * and the timer callback set indicator opacity for the settled volume, making the upper indicator
 * transparent at 90 and the lower one at 10.
 */
using Component = Tizen.TV.FLUX.Component.Component;
using MSView.Controls.Sound;
using MSView.Models.MVLayout;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace MSView.Views.MVLayout
{
    internal class SoundDistributionSelectedView : Layout
    {
        private FrameImageBox upperIndicatorImage;
        private SoundDistributionBannerView bannerView;
        private FrameImageBox lowerIndicatorImage;

        public SoundDistributionSelectedView() : base(LayoutTypes.DefaultLayout)
        {
            Name = "SoundDistribution SelectedView";
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.Center;
            CreateUI();
            // Must run after CreateUI, because it adds the fields that CreateUI assigns.
            AddViews();
            this.UpdateLayout();
            HideView();
        }

        private void AddViews()
        {
            Add(upperIndicatorImage);
            Add(bannerView);
            Add(lowerIndicatorImage);
        }

        private void CreateUI()
        {
            FSLogger.Error(" CreateUI");
            // Passing true keeps this banner at full scale.
            bannerView = new SoundDistributionBannerView(true);
            upperIndicatorImage = new FrameImageBox();
            {
                upperIndicatorImage.Name = "upperIndicatorImage";
                upperIndicatorImage.UnitSize = new UnitSize(7, 6);
                upperIndicatorImage.JsonFilePath = MVLayoutConfig.SoundDistributionUpperIndicatorJson;
                // Each Play call runs the animation once.
                upperIndicatorImage.LoopCount = 1;
                upperIndicatorImage.Focusable = true;
                // Touch and tap are enabled so that pointer input on the focusable area raises
                // Execute.
                upperIndicatorImage.InputEnabler["Touch"] = true;
                upperIndicatorImage.InputEnabler["Tap"] = true;
                upperIndicatorImage.PointingBehavior = PointingBehaviorMode.ExecuteOnFocusableArea;
                upperIndicatorImage.Execute += UpperIndicatorImageExecute;
                upperIndicatorImage.UpdateLayout();
            }
            lowerIndicatorImage = new FrameImageBox();
            {
                lowerIndicatorImage.Name = "bottomIndicatorImage";
                lowerIndicatorImage.UnitSize = new UnitSize(7, 6);
                lowerIndicatorImage.JsonFilePath = MVLayoutConfig.SoundDistributionLowerIndicatorJson;
                lowerIndicatorImage.LoopCount = 1;
                lowerIndicatorImage.Focusable = true;
                lowerIndicatorImage.InputEnabler["Touch"] = true;
                lowerIndicatorImage.InputEnabler["Tap"] = true;
                lowerIndicatorImage.PointingBehavior = PointingBehaviorMode.ExecuteOnFocusableArea;
                lowerIndicatorImage.Execute += LowerIndicatorImageExecute;
                lowerIndicatorImage.UpdateLayout();
            }
        }

        private void UpperIndicatorImageExecute(object sender, Component.ExecuteEventArgs e)
        {
            FSLogger.Error("UpperIndicatorImageExecute");
            Singleton<SoundDistributionControl>.GetInstance().MainPositionIncrease();
        }

        private void LowerIndicatorImageExecute(object sender, Component.ExecuteEventArgs e)
        {
            FSLogger.Error("LowerIndicatorImageExecute");
            Singleton<SoundDistributionControl>.GetInstance().MainPositionDecrease();
        }

        /// <summary>
        /// Checks exact values only: 90 makes the upper indicator transparent and 10 makes the
        /// lower one transparent, while 50 keeps both at opacity 1. Values above 90 or below 10
        /// leave both indicators opaque.
        /// </summary>
        private void HandleIndicatorImageVisibleStatus(int nextVol)
        {
            if (nextVol == 90)
            {
                upperIndicatorImage.Opacity = 0;
            }
            else
            {
                upperIndicatorImage.Opacity = 1;
            }
            if (nextVol == 10)
            {
                lowerIndicatorImage.Opacity = 0;
            }
            else
            {
                lowerIndicatorImage.Opacity = 1;
            }
            upperIndicatorImage.UpdateLayout();
            lowerIndicatorImage.UpdateLayout();
        }

        /// <summary>
        /// Plays the indicator for the direction of change, so 40 to 50 plays the upper animation.
        /// With no change, a value of 90 or more still plays the upper animation and 10 or less
        /// plays the lower one. Between those limits, nothing plays.
        /// </summary>
        private void ShowIndicatorAnimation(int currVol, int nextVol)
        {
            if (currVol < nextVol)
            {
                upperIndicatorImage.JsonFilePath = MVLayoutConfig.SoundDistributionUpperIndicatorJson;
                upperIndicatorImage.Play();
            }
            else if (currVol > nextVol)
            {
                lowerIndicatorImage.JsonFilePath = MVLayoutConfig.SoundDistributionLowerIndicatorJson;
                lowerIndicatorImage.Play();
            }
            else
            {
                if (nextVol >= 90)
                {
                    upperIndicatorImage.JsonFilePath = MVLayoutConfig.SoundDistributionUpperIndicatorJson;
                    upperIndicatorImage.Play();
                }
                else if (nextVol <= 10)
                {
                    lowerIndicatorImage.JsonFilePath = MVLayoutConfig.SoundDistributionLowerIndicatorJson;
                    lowerIndicatorImage.Play();
                }
            }
        }

        public void ShowView()
        {
            upperIndicatorImage.Show();
            bannerView.Show();
            lowerIndicatorImage.Show();
            Show();
            this.UpdateLayout();
        }

        public void HideView()
        {
            upperIndicatorImage.Hide();
            bannerView.Hide();
            lowerIndicatorImage.Hide();
            Hide();
            this.UpdateLayout();
        }

        /// <summary>
        /// Used when the view is first shown: the text and indicator opacity both follow currVol,
        /// with no animation.
        /// </summary>
        public void UpdateVolumeUI(int currVol)
        {
            bannerView.UpdateVolumeText(currVol);
            HandleIndicatorImageVisibleStatus(currVol);
            this.UpdateLayout();
        }

        /// <summary>
        /// Opacity is not changed here. It catches up when the owner's timer calls OnTimerExpired
        /// one second after the last update.
        /// </summary>
        public void UpdateVolumeUI(int currVol, int nextVol)
        {
            bannerView.UpdateVolumeText(currVol, nextVol);
            ShowIndicatorAnimation(currVol, nextVol);
            this.UpdateLayout();
        }

        /// <summary>
        /// Applies indicator opacity for the settled volume and restores the banner's default icon.
        /// </summary>
        public void OnTimerExpired(int nextVol)
        {
            HandleIndicatorImageVisibleStatus(nextVol);
            bannerView.SetDefaultVolumeIcon();
        }
    }
}
