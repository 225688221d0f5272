/*
 * Builds a full-screen panel for the end of a measurement and controls its visibility, sizing and
 * teardown. The panel is a background layout holding a top area with a title, and a bottom area
 * with an image and a help text. The constructor turns the OSD size into unit counts, picks sizes
 * for the current rotation in SetLayoutInfo, then builds the view tree once, hidden, under the
 * root layout. Show reveals that tree, recomputes sizes, resizes the existing views and speaks
 * both texts through TTS; Hide stops the speech. UpdateTextResource rebuilds only the help text,
 * and Terminate detaches and disposes every view and drops all references.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using EzcalApp.Configs;
using EzcalApp.Controls;
using EzcalApp.Helpers;
using EzcalApp.Managers;
using EzcalApp.Models;
using EzcalApp.Service.Multimedia;
using EzcalApp.Service.Rotator;
using Tizen.NUI;

namespace EzcalApp.Layouts
{
    /// <summary>
    /// Layout which is shown to guide the user after measuring chroma saturation.
    /// </summary>
    internal class MeasureCompleteLayout : FluxApplication
    {
        /// <summary>
        /// Root layout of the app
        /// </summary>
        private RootLayout rootLayout;

        /// <summary>
        ///  Wrap all the contents of the layout.
        /// </summary>
        private Layout layout;

        /// <summary>
        /// Top layout
        /// </summary>
        private Layout topLayout;

        /// <summary>
        /// Bottom layout
        /// </summary>
        private Layout bottomLayout;

        /// <summary>
        /// Image of te layout
        /// </summary>
        private ImageBox imgBox;

        /// <summary>
        /// Title text of the layout
        /// </summary>
        private TextBox titleText;

        /// <summary>
        ///  Help text of the layout
        /// </summary>
        private TextBox helpText;

        /// <summary>
        /// Class to manage layout's state
        /// </summary>
        private GuideLayoutInfo guideLayoutInfo;

        /// <summary>
        /// Integer value of OSD width unit
        /// </summary>
        private int osdWidthUnitSize;

        /// <summary>
        /// Integer value of OSD height unit
        /// </summary>
        private int osdHeightUnitSize;

        /// <summary>
        /// Constructor of MeasureCompleteLayout class
        /// </summary>
        /// <param name="rootLayout">A root layout of application</param>
        public MeasureCompleteLayout(RootLayout rootLayout) :
            base(NUIApplication.WindowMode.Opaque)
        {
            // Every view built here ends up under this root, and the root is relaid out after each
            // resize.
            this.rootLayout = rootLayout;

            // Get integer value of unit w, h size
            osdWidthUnitSize =
                CommonHelper.DoubleToInt32(
                    Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.osdWidth / 8);
            // Both OSD dimensions are divided by eight to get unit counts, so a 1920 by 1080 OSD
            // gives 240 by 135 units.
            osdHeightUnitSize =
                CommonHelper.DoubleToInt32(
                    Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.osdHeight / 8);
            FSLogger.Error($"osdWidthUnitSize: {osdWidthUnitSize}, osdHeightUnitSize: {osdHeightUnitSize}");
            FSLogger.Error($"IsLandscape: {Singleton<RotatorManager>.GetInstance().IsLandscape()}");
            // SetLayoutInfo must run first because creation reads every size from guideLayoutInfo,
            // which is null until then.
            SetLayoutInfo();
            CreateMeasureCompleteLayout();
        }

        /// <summary>
        /// Set template information of layout columns
        /// </summary>
        private void SetLayoutInfo()
        {
            FSLogger.Error($"SetLayoutInfo");
            // In landscape the top area is 30 units tall across the full width and the bottom area
            // takes the remaining height. With 240 by 135 units, the top is 240x30, the bottom
            // 240x105 and the content width 190.
            if (Singleton<RotatorManager>.GetInstance().IsLandscape())
            {
                guideLayoutInfo = new GuideLayoutInfo
                {
                    ImgPath = Singleton<ResourceCtrl>.GetInstance().GetResource(Enums.RESOURCE_TYPE.MEASURE_COMPLETE),
                    ImgUnitSize = new UnitSize(77, 77),
                    TopLayoutUnitSize = new UnitSize(osdWidthUnitSize, 30),
                    BottomLayoutUnitSize = new UnitSize(osdWidthUnitSize, osdHeightUnitSize - 30),
                    TopLayoutPaddingTop = 12,
                    BottomLayoutPaddingTop = 9,
                    BottomLayoutItemGap = 2,
                    ContentsMaxWidth = osdWidthUnitSize - 50
                };
            }
            else
            {
                // In portrait the axes swap: the height unit count becomes the panel width and the
                // width count its height. With 240 by 135 units, the top is 135x65, the bottom
                // 135x175 and the content width 115.
                guideLayoutInfo = new GuideLayoutInfo
                {
                    ImgPath = Singleton<ResourceCtrl>.GetInstance().GetResource(Enums.RESOURCE_TYPE.MEASURE_COMPLETE),
                    ImgUnitSize = new UnitSize(77, 77),
                    TopLayoutUnitSize = new UnitSize(osdHeightUnitSize, 65),
                    BottomLayoutUnitSize = new UnitSize(osdHeightUnitSize, osdWidthUnitSize - 65),
                    TopLayoutPaddingTop = 12,
                    BottomLayoutPaddingTop = 9,
                    BottomLayoutItemGap = 2,
                    ContentsMaxWidth = osdHeightUnitSize - 20
                };
            }
        }

        /// <summary>
        /// Create a measure complete layout
        /// </summary>
        private void CreateMeasureCompleteLayout()
        {
            FSLogger.Error($"CreateMeasureCompleteLayout");
            // Once built, later calls such as the one from Show only resize the existing views
            // instead of creating a second tree.
            if (layout != null)
            {
                UpdateMeasureCompleteLayout();
                FSLogger.Error("layout is not null.");
                return;
            }

            // The background expands to the whole UI area and stays hidden until Show is called.
            layout = new Layout(LayoutTypes.HorizontalFlow)
            {
                Name = "bgLayout",
                ThemeBackgroundColorChip = "CC_BG5100",
            };
            layout.LayoutParam.ExpandWidthToUIArea = true;
            layout.LayoutParam.Align = Aligns.CenterHorizontal;
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExpandToUIArea;
            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ExpandToUIArea;
            layout.Hide();
            layout.UpdateLayout();

            // Create top layout
            topLayout = new Layout(LayoutTypes.HorizontalFlow)
            {
                Name = "topLayout",
                UnitSize = guideLayoutInfo.TopLayoutUnitSize
            };
            topLayout.LayoutParam.Padding.Top = guideLayoutInfo.TopLayoutPaddingTop;
            topLayout.LayoutParam.Align = Aligns.CenterHorizontal;
            topLayout.UpdateLayout();

            // Create bottom layout
            bottomLayout = new Layout(LayoutTypes.HorizontalFlow)
            {
                Name = "bottomLayout",
                UnitSize = guideLayoutInfo.BottomLayoutUnitSize,
                UnitPositionY = guideLayoutInfo.TopLayoutUnitSize.Height
            };
            // The bottom area is offset by the top area's height so the two stack without overlap;
            // its padding and item gap space the image and help text.
            bottomLayout.LayoutParam.Padding.Top = guideLayoutInfo.BottomLayoutPaddingTop;
            bottomLayout.LayoutParam.Align = Aligns.CenterHorizontal;
            bottomLayout.LayoutParam.ItemGap = guideLayoutInfo.BottomLayoutItemGap;
            bottomLayout.UpdateLayout();

            // Create title text
            titleText = new TextBox("CTextBoxSingleLine01")
            {
                Name = "titleText",
                UnitSize = new UnitSize(guideLayoutInfo.ContentsMaxWidth, 18),
                HorizontalAlign = HorizontalAlignment.Center,
                PointSize = Constant.T60,  
                TextWeight = "QuavilorOneUI-700",              
                TextColor = Color.White,
                TranslatableText = "COM_SID_SIGNAGE_CCFEB_MEASURING_COMPLETE"
            };

            // The title keeps a fixed height of 18 units; only its width follows ContentsMaxWidth.
            topLayout.Add(titleText);

            // Create image box
            imgBox = new ImageBox()
            {
                Name = "imgBox",
                UnitSize = guideLayoutInfo.ImgUnitSize,
                ResourceUrl = guideLayoutInfo.ImgPath,
                BackgroundColor = Color.Transparent
            };

            // The image is added before the help text, so it comes first in the bottom area's
            // order.
            bottomLayout.Add(imgBox);

            // Create help text
            CreateHelpText();

            // Children are attached to the background before the background joins the root, so the
            // whole tree appears together.
            layout.Add(topLayout);
            layout.Add(bottomLayout);
            rootLayout.Add(layout);
        }

        /// <summary>
        /// Create a Help Text for saving measurement results to mobile device
        /// </summary>
        private void CreateHelpText()
        {
            FSLogger.Error($"CreateHelpText");
            // These are passed with the 0.5 value to Hex2Color to give the help text its colour
            // and opacity.
            uint color = 0xFFFFFF;
            float transparentValue = 0.5F;
            // The help text must go into the bottom area. The guard covers calls from
            // UpdateTextResource or any call made before the bottom area exists.
            if (bottomLayout == null)
            {
                FSLogger.Exception(new Exception("bottomLayout is null"));
                return;
            }

            // The height is whatever the bottom area has left after the image and top padding. In
            // landscape with 240x135 units that is 105 - 77 - 9 = 19 units; in portrait it is 175
            // - 77 - 9 = 89.
            helpText = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "helpText",
                UnitSize = new UnitSize(guideLayoutInfo.ContentsMaxWidth, guideLayoutInfo.BottomLayoutUnitSize.Height - guideLayoutInfo.ImgUnitSize.Height - guideLayoutInfo.BottomLayoutPaddingTop),
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Top,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI-600",
                TextColor = Tizen.TV.FLUX.Component.Utility.Hex2Color(color, transparentValue),
                TranslatableText = "COM_SID_SIGNAGE_CCFEB_MEASURING_COMPLETE_SAVE_RESULT_MOBILE_APP"
            };

            bottomLayout.Add(helpText);
        }

        /// <summary>
        /// Update the measure complete layout
        /// </summary>
        public void UpdateMeasureCompleteLayout()
        {
            FSLogger.Error($"UpdateMeasureCompleteLayout");
            // Sizes are recomputed for the current rotation and applied to existing views. Each
            // view is null-checked because this can run before creation finishes or after
            // Terminate.
            SetLayoutInfo();

            if (topLayout != null)
            {
                topLayout.UnitSize = guideLayoutInfo.TopLayoutUnitSize;
                topLayout.LayoutParam.Padding.Top = guideLayoutInfo.TopLayoutPaddingTop;
                topLayout.UpdateLayout();
            }

            if (bottomLayout != null)
            {
                bottomLayout.UnitSize = guideLayoutInfo.BottomLayoutUnitSize;
                bottomLayout.UnitPositionY = guideLayoutInfo.TopLayoutUnitSize.Height;
                bottomLayout.LayoutParam.Padding.Top = guideLayoutInfo.BottomLayoutPaddingTop;
                bottomLayout.LayoutParam.ItemGap = guideLayoutInfo.BottomLayoutItemGap;
                bottomLayout.UpdateLayout();
            }

            if (titleText != null)
            {
                // The title's width follows the new content width; its height stays at 18 units.
                titleText.UnitSize = new UnitSize(guideLayoutInfo.ContentsMaxWidth, 18);
            }

            if (imgBox != null)
            {
                imgBox.UnitSize = guideLayoutInfo.ImgUnitSize;
                imgBox.ResourceUrl = guideLayoutInfo.ImgPath;
            }

            if (helpText != null)
            {
                // The same remainder formula as in CreateHelpText is used, so the help text always
                // fills what the image leaves.
                helpText.UnitSize = new UnitSize(guideLayoutInfo.ContentsMaxWidth, guideLayoutInfo.BottomLayoutUnitSize.Height - guideLayoutInfo.ImgUnitSize.Height - guideLayoutInfo.BottomLayoutPaddingTop);
            }

            // Parents are relaid out after their children change so the new sizes take effect on
            // screen.
            layout?.UpdateLayout();
            rootLayout?.UpdateLayout();
        }

        /// <summary>
        /// Update the help text
        /// </summary>
        public void UpdateTextResource()
        {
            FSLogger.Error($"UpdateHelpText");
            // There is nothing to replace if the view tree was never built or was already torn
            // down.
            if (bottomLayout == null || helpText == null)
            {
                FSLogger.Error("skip UpdateHelpText");
                return;
            }

            // The old help text is detached and disposed before CreateHelpText runs. This avoids
            // two copies in the bottom area, and the new one is appended after the image with
            // current sizes.
            bottomLayout.Remove(helpText);
            helpText.Dispose();
            helpText = null;
            CreateHelpText();
        }

        /// <summary>
        /// Terminate a measure complete layout
        /// </summary>
        public void Terminate()
        {
            FSLogger.Error($"Terminate.");
            // Hide must run while the layout still exists: it returns early on a null layout and
            // would then skip stopping TTS.
            Hide();

            // Each child is detached from its parent before any view is disposed, and leaf views
            // are disposed before their containers.
            layout?.Remove(topLayout);
            layout?.Remove(bottomLayout);
            topLayout?.Remove(titleText);
            bottomLayout?.Remove(imgBox);
            bottomLayout?.Remove(helpText);

            titleText?.Dispose();
            helpText?.Dispose();
            imgBox?.Dispose();
            topLayout?.Dispose();
            bottomLayout?.Dispose();

            topLayout = null;
            bottomLayout = null;
            titleText = null;
            helpText = null;
            imgBox = null;
            
            // The background is disposed through the helper by reference, and every field is
            // cleared so no later call touches disposed views.
            DisposeHelper.DisposeLayout(ref layout);

            rootLayout = null;
            layout = null;
        }

        /// <summary>
        /// Function to get the visibility of MeasureCompleteLayout 
        /// </summary>
        /// <returns></returns>
        public bool IsVisible()
        {
            // A panel that was never built or was already terminated counts as not visible.
            if (layout == null)
            {
                return false;
            }

            return layout.Visibility;
        }

        /// <summary>
        /// Show the layout
        /// </summary>
        public void Show()
        {
            FSLogger.Error($"ShowCompleteLayout");
            // After construction the layout already exists, so the following
            // CreateMeasureCompleteLayout call only re-applies sizes for the current rotation.
            layout?.Show();
            SetLayoutInfo();
            CreateMeasureCompleteLayout();
            // TTS reads the title and then the help text, joined by a comma, as one utterance.
            Singleton<TTSControl>.GetInstance().Play(titleText.Text + ", " + helpText.Text);
        }

        /// <summary>
        /// Hide the layout
        /// </summary>
        public void Hide()
        {
            if (layout == null)
            {
                FSLogger.Error($"layout is null. skip hide");
                return;
            }

            FSLogger.Error($"HideCompleteLayout.");
            layout?.Hide();
            // Speech started by Show is stopped so it does not continue after the panel is hidden.
            Singleton<TTSControl>.GetInstance().Stop();
        }
    }
}
