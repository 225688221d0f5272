/*
 * Shows one guide image for a given screen, taking the normal or high-contrast path from the
 * layout configuration. A private status flag records whether the guide is showing.
 * UpdateGuideView loads an image only while the guide is showing, so contrast changes that arrive
 * while it is hidden are ignored until the next show.
 */
using MSView.Controls.Common;
using MSView.Models.MVLayout;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace MSView.Views.MVLayout
{
    internal class SoundDistributionGuideView : Layout
    {
        private enum Status
        {
            Hide,
            Show
        }
        private Status status = Status.Hide;
        private ImageBox guideImageBox;

        public SoundDistributionGuideView() : base(LayoutTypes.DefaultLayout)
        {
            Name = "SoundDistribution GuideView";
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.Align = Aligns.Center;
            CreateUI();
            this.UpdateLayout();
            HideGuideView();
        }

        private void CreateUI()
        {
            guideImageBox = new ImageBox("C_ImageBox_01");
            guideImageBox.Name = "contextualMenuBGImage";
            guideImageBox.UnitSize = new UnitSize(14, 14);
            // Starts with no image; a path is assigned only while the status is Show.
            guideImageBox.ResourceUrl = string.Empty;
            guideImageBox.Hide();
            guideImageBox.UpdateLayout();
            Add(guideImageBox);
        }

        public void ShowGuideView(ScreenInfo screen)
        {
            // Must be set before UpdateGuideView, whose status check would otherwise skip loading
            // the image.
            status = Status.Show;
            UpdateGuideView(screen, Singleton<AccessibilityManager>.GetInstance().IsHighContrast());
            guideImageBox.Show();
            Show();
            this.UpdateLayout();
        }

        public void HideGuideView()
        {
            status = Status.Hide;
            // Clearing the path drops the image, so the next show loads it again for the current
            // screen and contrast.
            guideImageBox.ResourceUrl = string.Empty;
            guideImageBox.Hide();
            Hide();
            this.UpdateLayout();
        }

        public void UpdateGuideView(ScreenInfo screen, bool isHighContrast)
        {
            if (status == Status.Show)
            {
                // Looks up the path by screen in either the high-contrast or the normal path
                // collection.
                guideImageBox.ResourceUrl = isHighContrast ? MVLayoutConfig.ScreenDistributionbGuideHighContrastIconPath[screen] : MVLayoutConfig.ScreenDistributionbGuideIconPath[screen];
                this.UpdateLayout();
            }
        }
    }
}
