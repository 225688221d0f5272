/*
 * Builds a full-screen overlay that marks the screen corners with indicator images and puts a
 * guide text between the rows. The constructor stacks three horizontal rows in a linear root. It
 * places the corner indicators, kept in a dictionary by position, in the top and bottom rows and
 * the guide text in the center row. The view then starts hidden. UpdatePIPPositionView makes the
 * current position's indicator invisible and switches every indicator between the normal and
 * vertical size and image. UpdatePIPPositionViewLayout resizes the view and rows for rotation, and
 * HidePIPPositionView clears one indicator.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MultiScreen.Views;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.CoBA.Common;
using MSView.Common;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using MSView.TextResource;
using MSView.Utils;
using MSView.Controls.Screen;
using MSView.Controls.System;

namespace MSView.UI.PIPSettingState
{
    class PIPPositionView : Layout
    {
        private Layout topLayout = null;
        private Layout centerLayout = null;
        private Layout bottomLayout = null;
        private TextBox guideText = null;

        /// <summary>
        /// CreateBaseImage adds an entry for every enum value from TopLeft through BottomRight. The
        /// update and hide methods index it directly, so a position outside that range would throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<PIPPositionType, ImageBox> pipPositionImageList = new Dictionary<PIPPositionType, ImageBox>();

        public PIPPositionView()
            : base(Tizen.TV.FLUX.Component.LayoutTypes.Linear)
        {
            FSLogger.Error("Create");

            // The order matters: CreateBaseImage and CreateGuideTextBox add children to the rows
            // that CreateLayout creates, so calling either one first would dereference a null row.
            CreateLayout();

            CreateBaseImage();

            CreateGuideTextBox();
        }

        /// <summary>
        /// Lets callers in the same assembly reach the protected Dispose override with an explicit
        /// dispose type.
        /// </summary>
        internal void DisposeAll(DisposeTypes type)
        {
            Dispose(type);
        }

        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error("Dispose");

            // Only explicit disposal releases the top and bottom rows, and it does so before the
            // base class disposes the view itself.
            if (type == DisposeTypes.Explicit)
            {
                EraseUtil.DisposeAndErase(ref topLayout);
                EraseUtil.DisposeAndErase(ref bottomLayout);
            }

            base.Dispose(type);
        }

        private void CreateLayout()
        {
            // The root starts at the default zone size. The row sizes and gaps below are all
            // derived from this width and height, so it must be set before the rows are built.
            this.UnitSize = new UnitSize(ViewDefine.DEFAULT_ZONE_VIEW_W, ViewDefine.DEFAULT_ZONE_VIEW_H);
            this.UnitPosition = new UnitPosition(0, 0);
            this.BackgroundColor = Color.Transparent;
            this.LayoutParam.Padding.Left = ViewDefine.DEFAULT_PIP_POSITON_PADDING;
            this.LayoutParam.Padding.Right = ViewDefine.DEFAULT_PIP_POSITON_PADDING;
            this.LayoutParam.Padding.Top = ViewDefine.DEFAULT_PIP_POSITON_PADDING;
            this.LayoutParam.Padding.Bottom = ViewDefine.DEFAULT_PIP_POSITON_PADDING;
            this.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillParent;
            this.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FitToChildren;
            this.LayoutParam.ItemGap = 0;
            this.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.MiddleCenter;
            this.LayoutParam.EnableRTL = false;

            topLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.Horizontal);
            topLayout.Name = "BaseLayout";
            // Top and bottom rows split the height left after the guide row and padding. For
            // example, height 1080, guide 100 and padding 40 give (1080 - 100) / 2 - 40 = 450
            // each, and 450 + 100 + 450 = 1000 fills 1080 minus the top and bottom padding.
            topLayout.UnitSize = new UnitSize(this.UnitSize.Width - ViewDefine.DEFAULT_PIP_POSITON_PADDING - ViewDefine.DEFAULT_PIP_POSITON_PADDING,
                (this.UnitSize.Height - ViewDefine.DEFAULT_PIP_POSITON_GUIDE_H) / 2 - ViewDefine.DEFAULT_PIP_POSITON_PADDING);
            topLayout.BackgroundColor = Color.Transparent;
            // The gap equals the inner width minus two indicator widths, which pushes the two
            // indicators to the row's edges. For example, width 1920, padding 40 and indicator
            // width 300 give a gap of 1920 - 80 - 600 = 1240, and 300 + 1240 + 300 = 1840 is the
            // inner width.
            topLayout.LayoutParam.ItemGap = this.UnitSize.Width - ViewDefine.DEFAULT_PIP_POSITON_PADDING * 2 - ViewDefine.DEFAULT_PIP_POSITON_W * 2;
            topLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.TopCenter;
            topLayout.LayoutParam.EnableRTL = false;
            topLayout.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillParent;
            topLayout.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FitToChildren;
            topLayout.UpdateLayout();
            this.Add(topLayout);

            centerLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.Horizontal);
            centerLayout.Name = "BaseLayout";
            centerLayout.UnitSize = new UnitSize(this.UnitSize.Width - ViewDefine.DEFAULT_PIP_POSITON_PADDING - ViewDefine.DEFAULT_PIP_POSITON_PADDING,
                ViewDefine.DEFAULT_PIP_POSITON_GUIDE_H);
            centerLayout.BackgroundColor = Color.Transparent;
            centerLayout.LayoutParam.ItemGap = this.UnitSize.Width - ViewDefine.DEFAULT_PIP_POSITON_PADDING * 2 - ViewDefine.DEFAULT_PIP_POSITON_W * 2;
            centerLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.MiddleCenter;
            centerLayout.LayoutParam.EnableRTL = false;
            centerLayout.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillParent;
            centerLayout.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FitToChildren;
            centerLayout.UpdateLayout();
            this.Add(centerLayout);

            bottomLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.Horizontal);
            bottomLayout.Name = "BaseLayout";
            bottomLayout.UnitSize = new UnitSize(this.UnitSize.Width - ViewDefine.DEFAULT_PIP_POSITON_PADDING - ViewDefine.DEFAULT_PIP_POSITON_PADDING,
                (this.UnitSize.Height - ViewDefine.DEFAULT_PIP_POSITON_GUIDE_H) / 2 - ViewDefine.DEFAULT_PIP_POSITON_PADDING);
            bottomLayout.BackgroundColor = Color.Transparent;
            bottomLayout.LayoutParam.ItemGap = this.UnitSize.Width - ViewDefine.DEFAULT_PIP_POSITON_PADDING * 2 - ViewDefine.DEFAULT_PIP_POSITON_W * 2;
            bottomLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.BottomCenter;
            bottomLayout.LayoutParam.EnableRTL = false;
            bottomLayout.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillParent;
            bottomLayout.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FitToChildren;
            bottomLayout.UpdateLayout();
            this.Add(bottomLayout);

            this.UpdateLayout();
            // The whole overlay is built hidden. The methods below change indicator opacity, size
            // and layout, but they do not call Show on the view itself.
            this.Hide();
        }

        private void CreateBaseImage()
        {
            // Walks the enum by incrementing from TopLeft to BottomRight. Each value gets its own
            // image box at the normal, non-vertical indicator size.
            for (PIPPositionType type = PIPPositionType.TopLeft; type <= PIPPositionType.BottomRight; ++type)
            {
                ImageBox imgPIPPositionBase = new ImageBox("C_ImageBox_01");
                imgPIPPositionBase.UnitSize = new UnitSize(ViewDefine.DEFAULT_PIP_POSITON_W, ViewDefine.DEFAULT_PIP_POSITON_H);
                imgPIPPositionBase.UpdateLayout();
                pipPositionImageList.Add(type, imgPIPPositionBase);
                // On Tizen Lite the PNG form of the indicator is loaded, and on other systems the
                // SVG form.
                imgPIPPositionBase.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_img_pip_indicator" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
            }

            // Only the four corner entries are placed into rows. Each row holds a left and a right
            // indicator, which the row's gap spreads to opposite edges.
            topLayout.Add(pipPositionImageList[PIPPositionType.TopLeft]);
            topLayout.Add(pipPositionImageList[PIPPositionType.TopRight]);
            topLayout.UpdateLayout();

            bottomLayout.Add(pipPositionImageList[PIPPositionType.BottomLeft]);
            bottomLayout.Add(pipPositionImageList[PIPPositionType.BottomRight]);
            bottomLayout.UpdateLayout();
        }

        private void CreateGuideTextBox()
        {
            guideText = new TextBox("C_TextBoxSingleLine_01");
            guideText.Name = "Guide TextBox";
            guideText.UnitSize = new UnitSize(ViewDefine.DEFAULT_PIP_POSITON_GUIDE_W, ViewDefine.DEFAULT_PIP_POSITON_GUIDE_H);
            guideText.PointSize = Tizen.TV.FLUX.Component.Constant.T36;
            guideText.ThemeTextColorPreset = "CP_Info180";
            guideText.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            guideText.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            guideText.Text = TextResource.TextResource.Resources.TV_SID_MVIEW_CBFEB_SELELCT_PIP_POSITION;

            centerLayout.Add(guideText);
            centerLayout.UpdateLayout();
        }

        public void UpdatePIPPositionView(MSView.Models.Layout.MVState curstate)
        {
            FSLogger.Error("UpdatePIPPositionView : " + (curstate.GetPIPPositionType()).ToString());

            // Whether indicators use the vertical size and image depends on the zone of the PIP
            // sub-position reported by ScreenSizeManager, not on the selected corner.
            bool isVerticalPosition = Singleton<ScreenSizeManager>.GetInstance().IsVerticalZone(curstate.GetPIPSubPosition());

            for (PIPPositionType type = PIPPositionType.TopLeft; type <= PIPPositionType.BottomRight; ++type)
            {
                {
                    // The indicator at the current position becomes fully transparent, and every
                    // other indicator becomes fully opaque.
                    if (type == curstate.GetPIPPositionType())
                    {
                        pipPositionImageList[type].Opacity = 0;
                    }
                    else
                    {
                        pipPositionImageList[type].Opacity = 1;
                    }
                    // When CommonConfig.IsAnimationSupport is false, each indicator also gets
                    // ShowWithAppearAnimation. When it is true, only the opacity changes here.
                    if (!CommonConfig.IsAnimationSupport)
                    {
                        pipPositionImageList[type].ShowWithAppearAnimation();
                    }
                }

                // Size and image are switched together, so an indicator's dimensions always match
                // the image file in use.
                if (isVerticalPosition == true)
                {
                    pipPositionImageList[type].UnitSizeWidth = ViewDefine.DEFAULT_PIP_POSITON_VERTICAL_W;
                    pipPositionImageList[type].UnitSizeHeight = ViewDefine.DEFAULT_PIP_POSITON_VERTICAL_H;
                    pipPositionImageList[type].ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_img_pip_indicator_v" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                }
                else
                {
                    pipPositionImageList[type].UnitSizeWidth = ViewDefine.DEFAULT_PIP_POSITON_W;
                    pipPositionImageList[type].UnitSizeHeight = ViewDefine.DEFAULT_PIP_POSITON_H;
                    pipPositionImageList[type].ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "multiview_img_pip_indicator" + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
                }
                pipPositionImageList[type].UpdateLayout();
            }

            // The gap is recomputed with the width that matches the current indicator size, so the
            // two indicators still meet the row edges. For example, width 1920, padding 40 and a
            // vertical width of 200 give 1920 - 80 - 400 = 1440.
            if (isVerticalPosition == true)
            {
                topLayout.LayoutParam.ItemGap = this.UnitSize.Width - ViewDefine.DEFAULT_PIP_POSITON_PADDING * 2 - ViewDefine.DEFAULT_PIP_POSITON_VERTICAL_W * 2;
                bottomLayout.LayoutParam.ItemGap = this.UnitSize.Width - ViewDefine.DEFAULT_PIP_POSITON_PADDING * 2 - ViewDefine.DEFAULT_PIP_POSITON_VERTICAL_W * 2;
            }
            else
            {
                topLayout.LayoutParam.ItemGap = this.UnitSize.Width - ViewDefine.DEFAULT_PIP_POSITON_PADDING * 2 - ViewDefine.DEFAULT_PIP_POSITON_W * 2;
                bottomLayout.LayoutParam.ItemGap = this.UnitSize.Width - ViewDefine.DEFAULT_PIP_POSITON_PADDING * 2 - ViewDefine.DEFAULT_PIP_POSITON_W * 2;
            }

            // Rows are refreshed before the root, so the root lays out children that already have
            // their new gaps.
            topLayout.UpdateLayout();
            bottomLayout.UpdateLayout();
            this.UpdateLayout();
        }

        public void UpdatePIPPositionViewLayout(RotationState CurrentStateSensorAPI)
        {
            // In portrait the maximum unit width and height are swapped, so the overlay's width
            // takes the screen's maximum height.
            if (CurrentStateSensorAPI == RotationState.Portrait)
            {
                this.UnitSize.Width = ResolutionConfig.MaximumUnitHeight;
                this.UnitSize.Height = ResolutionConfig.MaximumUnitWidth;
            }
            else
            {
                this.UnitSize.Width = ResolutionConfig.MaximumUnitWidth;
                this.UnitSize.Height = ResolutionConfig.MaximumUnitHeight;
            }
            FSLogger.Error(String.Format("UpdatePIPPositionViewLayout nextType : width {0} height {1}", this.UnitSize.Width, this.UnitSize.Height));

            // Rows reuse the same size formulas as CreateLayout, applied to the new root size. The
            // gap is computed from the normal indicator width here, whatever size
            // UpdatePIPPositionView last applied.
            topLayout.UnitSizeWidth = this.UnitSize.Width - ViewDefine.DEFAULT_PIP_POSITON_PADDING - ViewDefine.DEFAULT_PIP_POSITON_PADDING;
            topLayout.UnitSizeHeight = (this.UnitSize.Height - ViewDefine.DEFAULT_PIP_POSITON_GUIDE_H) / 2 - ViewDefine.DEFAULT_PIP_POSITON_PADDING;
            topLayout.LayoutParam.ItemGap = this.UnitSize.Width - ViewDefine.DEFAULT_PIP_POSITON_PADDING * 2 - ViewDefine.DEFAULT_PIP_POSITON_W * 2;
            topLayout.UpdateLayout();

            bottomLayout.UnitSizeWidth = this.UnitSize.Width - ViewDefine.DEFAULT_PIP_POSITON_PADDING - ViewDefine.DEFAULT_PIP_POSITON_PADDING;
            bottomLayout.UnitSizeHeight = (this.UnitSize.Height - ViewDefine.DEFAULT_PIP_POSITON_GUIDE_H) / 2 - ViewDefine.DEFAULT_PIP_POSITON_PADDING;
            bottomLayout.LayoutParam.ItemGap = this.UnitSize.Width - ViewDefine.DEFAULT_PIP_POSITON_PADDING * 2 - ViewDefine.DEFAULT_PIP_POSITON_W * 2;

            // The center row is not resized here; only the top and bottom rows and the root are
            // refreshed.
            bottomLayout.UpdateLayout();
            this.UpdateLayout();
        }

        public void HidePIPPositionView(PIPPositionType postionType)
        {
            FSLogger.Error("UpdatePIPPositionView nextType : " + postionType.ToString());

            // Only the given position's indicator is made transparent. The others keep the opacity
            // set by the last UpdatePIPPositionView.
            pipPositionImageList[postionType].Opacity = 0f;
            // When CommonConfig.IsAnimationSupport is false, every indicator runs its disappear
            // animation, not only the given one.
            if (!CommonConfig.IsAnimationSupport)
            {
                for (PIPPositionType type = PIPPositionType.TopLeft; type <= PIPPositionType.BottomRight; ++type)
                {
                    pipPositionImageList[type].HideWithDisappearAnimation();
                }
            }
        }
    }
}
