/*
 * Builds a volume banner on a background image: a small frame of overlapping icons beside a
 * percentage text. A base icon stays visible while a default, minus or plus icon is shown over it.
 * The two-value UpdateVolumeText picks plus or minus from the direction of change and writes the
 * new percentage. The one-value form only writes the text, and SetDefaultVolumeIcon switches back
 * to the default icon, as the owning views do when their timer fires.
 */
using MSView.Models.MVLayout;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace MSView.Views.MVLayout
{
    internal class SoundDistributionBannerView : Layout
    {
        private Layout volumeIconLayout;
        private ImageBox volumeIconImage;
        private ImageBox volumeIconDefault;
        private ImageBox volumeIconMinus;
        private ImageBox volumeIconPlus;
        private TextBox distributionVolumeTextBox;

        public SoundDistributionBannerView(bool IsFullSize) : base(LayoutTypes.DefaultLayout)
        {
            Name = "SoundDistribution VolumeBanner";
            // Full-size banners keep a scale of 1. Others are drawn at 0.8 in x and y;
            // SoundDistributionTheOtherView passes false.
            Scale = IsFullSize ? new Vector3(1, 1, 1) : new Vector3(0.8f, 0.8f, 1);
            UnitSize = new UnitSize(24, 24);
            LayoutParam.Align = Aligns.Center;
            LayoutParam.ItemGap = 0;
            BackgroundImage = MVLayoutConfig.SoundDistributionBannerBGImage;
            CreateUI();
            this.UpdateLayout();
        }

        private void CreateUI()
        {
            MakeVolumeIconImage();
            MakeDistributionVolumeText();
        }

        private void MakeVolumeIconImage()
        {
            // All four icons fill this one frame and overlap, so Show and Hide alone decide which
            // overlay is seen.
            volumeIconLayout = new Layout(LayoutTypes.Frame);
            volumeIconLayout.UnitSize = new UnitSize(5, 5);
            volumeIconImage = new ImageBox("C_ImageBox_01");
            {
                volumeIconImage.Name = "VolumeIconImage";
                volumeIconImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                volumeIconImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                // Synchronous loading makes the icon available as soon as the banner is shown.
                volumeIconImage.SynchronousLoading = true;
                volumeIconImage.ResourceUrl = MVLayoutConfig.SoundDistributionVolumeImageIcon;
                volumeIconImage.UpdateLayout();
                volumeIconLayout.Add(volumeIconImage);
            }
            // The default overlay starts visible; the minus and plus icons below are hidden right
            // after they are added.
            volumeIconDefault = new ImageBox("C_ImageBox_01");
            {
                volumeIconDefault.Name = "VolumeIconDefault";
                volumeIconDefault.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                volumeIconDefault.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                volumeIconDefault.SynchronousLoading = true;
                volumeIconDefault.ResourceUrl = MVLayoutConfig.SoundDistributionVolumeDefaultIcon;
                volumeIconDefault.UpdateLayout();
                volumeIconLayout.Add(volumeIconDefault);
            }
            volumeIconMinus = new ImageBox("C_ImageBox_01");
            {
                volumeIconMinus.Name = "VolumeIconMinus";
                volumeIconMinus.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                volumeIconMinus.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                volumeIconMinus.SynchronousLoading = true;
                volumeIconMinus.ResourceUrl = MVLayoutConfig.SoundDistributionVolumeMinusIcon;
                volumeIconMinus.UpdateLayout();
                volumeIconLayout.Add(volumeIconMinus);
                volumeIconMinus.Hide();
            }
            volumeIconPlus = new ImageBox("C_ImageBox_01");
            {
                volumeIconPlus.Name = "VolumeIconPlus";
                volumeIconPlus.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                volumeIconPlus.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                volumeIconPlus.SynchronousLoading = true;
                volumeIconPlus.ResourceUrl = MVLayoutConfig.SoundDistributionVolumePlusIcon;
                volumeIconPlus.UpdateLayout();
                volumeIconLayout.Add(volumeIconPlus);
                volumeIconPlus.Hide();
            }
            volumeIconLayout.UpdateLayout();
            Add(volumeIconLayout);
        }

        private void MakeDistributionVolumeText()
        {
            distributionVolumeTextBox = new TextBox("C_TextBoxSingleLine_01");
            distributionVolumeTextBox.Name = " TextLevel";
            distributionVolumeTextBox.UnitSize = new UnitSize(18, 11);
            distributionVolumeTextBox.PointSize = Constant.T60;
            distributionVolumeTextBox.ThemeTextColorPreset = "CP_Info1100";
            distributionVolumeTextBox.TextWeight = "QuavilorOneUI_600";
            distributionVolumeTextBox.VerticalAlign = VerticalAlignment.Center;
            distributionVolumeTextBox.HorizontalAlign = HorizontalAlignment.Center;
            distributionVolumeTextBox.OverflowOption = 2;
            distributionVolumeTextBox.Opacity = 1;
            // Shown until the first UpdateVolumeText call replaces it.
            distributionVolumeTextBox.Text = "50%";
            distributionVolumeTextBox.UpdateLayout();
            Add(distributionVolumeTextBox);
        }

        /// <summary>
        /// Shows plus when IsUp is true and minus otherwise. The default icon is hidden in both
        /// branches, so only the direction icon lies over the base one.
        /// </summary>
        private void ChangeVolumeIcon(bool IsUp)
        {
            FSLogger.Error("ShowIndicatorAnimation");
            if (IsUp)
            {
                volumeIconDefault.Hide();
                volumeIconMinus.Hide();
                volumeIconPlus.Show();
            }
            else
            {
                volumeIconDefault.Hide();
                volumeIconMinus.Show();
                volumeIconPlus.Hide();
            }
        }

        /// <summary>
        /// Compares the two volumes: 30 to 40 shows plus, and 40 to 30 shows minus, with the text
        /// becoming nextVol in both cases. When the values are equal it returns early, so neither
        /// the icon nor the text changes.
        /// </summary>
        public void UpdateVolumeText(int currVol, int nextVol)
        {
            if (currVol < nextVol)
            {
                ChangeVolumeIcon(true);
            }
            else if (currVol > nextVol)
            {
                ChangeVolumeIcon(false);
            }
            else
            {
                FSLogger.Error("Do nothing");
                return;
            }
            UpdateVolumeText(nextVol);
        }

        public void UpdateVolumeText(int currVol)
        {
            // Formats as an integer percentage, so 70 becomes "70%"; no range check is made here.
            distributionVolumeTextBox.Text = $"{currVol}%";
            this.UpdateLayout();
        }

        /// <summary>
        /// Restores the state set at construction: the default icon over the base icon and no
        /// direction icon.
        /// </summary>
        public void SetDefaultVolumeIcon()
        {
            volumeIconDefault.Show();
            volumeIconMinus.Hide();
            volumeIconPlus.Hide();
        }
    }
}
