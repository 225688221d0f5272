/*
 * Builds and manages the page background under a parent layout. A full-frame layer lowered to the
 * bottom holds a frame with a themed color chip, an optional bottom band with a gradient, and a
 * lighting image. The constructor builds the whole tree once. Show, Hide, OnAngleChanged, SetDim
 * and SetBGOpacity then adjust it, and UpdateSize swaps the lighting image and the gradient
 * padding when the portrait state flips. Destroy disposes the views.
 */
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.FLUX.Component.ScrollView;
using Tizen.NUI.BaseComponents;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal partial class BackgroundView
    {
        private Layout parentLayout = null;
        private Layout contentBGLayout = null;
        private Layout fullFrameLayout = null;
        private LightingImageBox lighting = null;

        private Layout bgFrame = null;
        /// <summary>
        /// Created lazily by SetDim, and disposed when dimming is turned off or on Destroy.
        /// </summary>
        private Layout dimLayout = null;
        private Layout bgLayout = null;
        private Layout bottomBgLayout = null;
        private Layout gradientLayout = null;
        private ImageBox bottomGradient = null;

        /// <summary>
        /// Starts false and holds the last portrait state applied. UpdateSize compares it with
        /// CurrentState.PortraitMode, so work happens only on a change.
        /// </summary>
        private bool currentPortraitMode = false;

        /// <summary>
        /// parentObj must be a Layout. Otherwise the constructor logs an error and returns before
        /// building any view.
        /// </summary>
        public BackgroundView(object parentObj, string lightingURL, string lightingPortraitURL, string bgColorChiop, string bottomBgColorChip, string bgGradient)
        {
            parentLayout = parentObj as Layout;
            if (parentLayout == null)
            {
                FSLogger.Error("parentObj should be exist!");
                return;
            }

            fullFrameLayout = new Layout(LayoutTypes.Relative) { Name = "fullFrameLayout" };
            fullFrameLayout.UnitSize = parentLayout.UnitSize;
            fullFrameLayout.LayoutParam.Rearrange = RearrangeRules.Width;
            fullFrameLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchSelfParent;
            fullFrameLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.StretchSelfParent;
            fullFrameLayout.LayoutParam.ItemGap = 0;
            parentLayout.Add(fullFrameLayout);
            // Lowering to the bottom keeps the background behind the parent's other children.
            fullFrameLayout.LowerToBottom();

            bgFrame = new Layout(LayoutTypes.Relative) { Name = "PageBgFrame" };
            bgFrame.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchSelf;
            bgFrame.LayoutParam.HeightResizePolicy = ResizePolicyTypes.StretchSelfParent;
            bgFrame.LayoutParam.ItemGap = 0;
            fullFrameLayout.Add(bgFrame);

            bgLayout = new Layout(LayoutTypes.Linear) { Name = "PageBgLayout" };
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchSelfParent;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.StretchSelfParent;
            bgLayout.LayoutParam.ItemGap = 0;
            bgLayout.LayoutParam.Padding.All = 0;
            bgLayout.LayoutParam.ItemGap = 0;
            bgLayout.LowerToBottom();
            // With no chip, the layout keeps its default background.
            if (!string.IsNullOrEmpty(bgColorChiop))
            {
                bgLayout.ThemeBackgroundColorChip = bgColorChiop;
            }
            bgFrame.Add(bgLayout);

            // Bottom gradient
            if(!string.IsNullOrEmpty(bgColorChiop) && !string.IsNullOrEmpty(bottomBgColorChip) &&
                !ColorChipTable.Instance.GetColor(bgColorChiop).EqualTo(ColorChipTable.Instance.GetColor(bottomBgColorChip)))
            {
                gradientLayout = new Layout(LayoutTypes.Linear);
                gradientLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.StretchSelfParent;
                gradientLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchSelfParent;
                gradientLayout.LayoutParam.ItemGap = 0;
                // The 46-unit top padding leaves an upper strip showing the bgLayout chip. Below
                // that strip come the 14-unit gradient image and then the bottom chip layout.
                gradientLayout.LayoutParam.Padding.Top = 46;
                bgLayout.Add(gradientLayout);

                bottomGradient = new ImageBox()
                {
                    ResourceUrl = string.IsNullOrEmpty(bgGradient) ? VPGUIConfig.TOPBANNER_BOTTOM_GRADIENT : bgGradient
                };
                bottomGradient.UnitSizeHeight = 14;
                bottomGradient.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
                bottomGradient.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchSelfParent;
                gradientLayout.Add(bottomGradient);

                bottomBgLayout = new Layout() { Name = "PageBottomBgLayout" };
                bottomBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.StretchSelf;
                bottomBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchSelfParent;
                bottomBgLayout.ThemeBackgroundColorChip = bottomBgColorChip;
                gradientLayout.Add(bottomBgLayout);
            }

            contentBGLayout = new Layout(LayoutTypes.Flex) { Name = "contentBGLayout" };
            contentBGLayout.UnitSize = parentLayout.UnitSize;
            contentBGLayout.LayoutParam.Rearrange = RearrangeRules.Width;
            contentBGLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchSelfParent;
            contentBGLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.StretchSelfParent;
            contentBGLayout.LayoutParam.ItemGap = 0;
            // The lighting image is aligned to the bottom-left of the frame.
            contentBGLayout.LayoutParam.Align = Aligns.BottomLeft;
            fullFrameLayout.Add(contentBGLayout);

            lighting = new LightingImageBox() { Name = "lightingFrameImage" };
            lighting.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            lighting.LayoutParam.HeightResizePolicy = ResizePolicyTypes.StretchSelfParent;
            contentBGLayout.Add(lighting);

            // Init receives false because currentPortraitMode is still false here. The UpdateSize
            // call below switches to the portrait image if the device is already in portrait.
            lighting.Init(lightingURL, lightingPortraitURL, currentPortraitMode);

            parentLayout.UpdateLayout();
            UpdateSize();
        }

        /// <summary>
        /// Example: the view is built in landscape and then rotated, so CurrentState.PortraitMode
        /// becomes true. The lighting switches to the portrait URL, the gradient image is hidden,
        /// the top padding drops from 46 to 0, and bgFrame is laid out again. A second call with no
        /// change does nothing.
        /// </summary>
        private void UpdateSize()
        {
            if (currentPortraitMode != CurrentState.PortraitMode)
            {
                currentPortraitMode = CurrentState.PortraitMode;
                lighting.SetLightingResource(currentPortraitMode);
                // The lighting update still runs when there is no bottom band; only the gradient
                // adjustments are skipped.
                if (gradientLayout == null)
                {
                    return;
                }
                if (currentPortraitMode)
                {
                    bottomGradient.Hide();
                    gradientLayout.LayoutParam.Padding.Top = 0;
                }
                else
                {
                    bottomGradient.Show();
                    gradientLayout.LayoutParam.Padding.Top = 46;
                }
                bgFrame.UpdateLayout();
            }
        }

        internal void UpdateLayout()
        {
            fullFrameLayout.UpdateLayout();
            contentBGLayout.UpdateLayout();
        }

        /// <summary>
        /// Show re-checks orientation first, so a rotation that happened while the view was hidden
        /// is applied before the background appears and lighting playback starts.
        /// </summary>
        internal void Show()
        {
            UpdateSize();
            fullFrameLayout.Show();
            lighting.Play();
        }

        internal void Hide()
        {
            fullFrameLayout.Hide();
            lighting.Stop();
        }

        /// <summary>
        /// Disposes every view this class created, including the lazily created dim layer, and ends
        /// with the full-frame root.
        /// </summary>
        internal void Destroy()
        {
            EraseUtil.DisposeAndErase(ref bottomGradient);
            EraseUtil.DisposeAndErase(ref gradientLayout);
            EraseUtil.DisposeAndErase(ref bottomBgLayout);
            EraseUtil.DisposeAndErase(ref bgLayout);
            EraseUtil.DisposeAndErase(ref bgFrame);
            EraseUtil.DisposeAndErase(ref lighting);
            EraseUtil.DisposeAndErase(ref dimLayout);
            EraseUtil.DisposeAndErase(ref contentBGLayout);
            EraseUtil.DisposeAndErase(ref fullFrameLayout);
        }

        /// <summary>
        /// Exposes the frame that holds the color chip and the bottom band.
        /// </summary>
        internal Layout GetBGFrame()
        {
            return bgFrame;
        }

        /// <summary>
        /// Rotation handling is the same portrait check that Show performs.
        /// </summary>
        internal void OnAngleChanged()
        {
            UpdateSize();
        }

        /// <summary>
        /// Only the bottom band fades. With no gradientLayout the call has no effect, and the top
        /// color chip and the lighting keep their opacity.
        /// </summary>
        internal void SetBGOpacity(float opacity)
        {
            if (gradientLayout != null)
            {
                gradientLayout.Opacity = opacity;
            }
        }

        /// <summary>
        /// Turning dim on adds a dim color chip layer centered over the lighting image. This
        /// happens only when lighting exists and no dim layer is present, so repeated true calls
        /// keep the existing layer. Turning dim off disposes that layer.
        /// </summary>
        internal void SetDim(bool isDim)
        {
            if (isDim)
            {
                if (dimLayout == null && lighting != null)
                {
                    dimLayout = new Layout(LayoutTypes.Relative) { ThemeBackgroundColorChip = "CC_Dim50" };
                    dimLayout.UnitSize = lighting.UnitSize;
                    dimLayout.PositionUsesPivotPoint = true;
                    dimLayout.ParentOrigin = ParentOrigin.Center;
                    dimLayout.PivotPoint = PivotPoint.Center;
                    dimLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.StretchSelfParent;
                    dimLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.StretchSelfParent;
                    lighting.Add(dimLayout);
                    // Raised to the top so it covers the lighting image's other children.
                    dimLayout.RaiseToTop();
                    dimLayout.UpdateLayout();
                }
            }
            else
            {
                EraseUtil.DisposeAndErase(ref dimLayout);
            }
        }
    }
}
