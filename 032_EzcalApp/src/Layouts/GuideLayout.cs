/*
 * Builds and runs a guide screen with a title row on top and, beneath it, an image followed by
 * multi-line help text, all attached under the supplied RootLayout. The image is either a still
 * image or a looping JSON frame animation. All sizes come from a GuideLayoutInfo that
 * SetGuideLayoutInfo picks from the configured guide view type and the rotator's orientation,
 * measured on a grid of the OSD dimensions divided by 8. The constructor builds the widget tree
 * hidden. Show makes it visible, refreshes the sizes, starts the animation and speaks the texts
 * through TTS, and Hide undoes the visual and speech parts. UpdateGuideLayout resizes existing
 * widgets, UpdateTextResource rebuilds only the help text, and Terminate detaches and disposes
 * everything.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using static EzcalApp.Configs.Enums;
using EzcalApp.Controls;
using EzcalApp.Helpers;
using EzcalApp.Managers;
using EzcalApp.Models;
using EzcalApp.Service.Rotator;
using EzcalTextResources;

namespace EzcalApp.Layouts
{
    /// <summary>
    /// Built with WindowMode.Opaque on the FluxApplication base, while its widgets are added to
    /// rootLayout rather than created on their own.
    /// </summary>
    class GuideLayout : FluxApplication
    {
        /// <summary>
        /// Parent that receives guideLayout at the end of CreateGuideLayout. It is relaid out by
        /// UpdateGuideLayout and set to null in Terminate.
        /// </summary>
        private RootLayout rootLayout;
        /// <summary>
        /// Outer container holding the top and bottom layouts. Whether it is null decides if
        /// CreateGuideLayout builds the tree or only updates it, and IsVisible reports its
        /// Visibility.
        /// </summary>
        private Layout guideLayout;
        private Layout guideTopLayout;
        private Layout guideBottomLayout;
        /// <summary>
        /// After CreateGuideLayout exactly one of imgBox and frameImgBox is non-null, chosen by
        /// GuideLayoutInfo.IsJsonImg. Later methods null-check both, so they act only on the one
        /// that exists.
        /// </summary>
        private ImageBox imgBox;
        private FrameImageBox frameImgBox;
        private TextBox titleText;
        private TextBox helpText;
        /// <summary>
        /// Replaced on every SetGuideLayoutInfo call. Creation, update and help-text code all read
        /// sizes and the image path from it.
        /// </summary>
        private GuideLayoutInfo guideLayoutInfo;
        /// <summary>
        /// OSD width and height divided by 8 and converted to int, so 1920x1080 gives 240 and 135.
        /// They are computed only here, and portrait layouts swap their roles instead of
        /// recomputing them.
        /// </summary>
        private int osdWidthUnitSize = 0;
        private int osdHeightUnitSize = 0;

        public GuideLayout(RootLayout rootLayout) : base(WindowMode.Opaque)
        {
            this.rootLayout = rootLayout;
            osdWidthUnitSize = CommonHelper.DoubleToInt32(Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.osdWidth / 8);
            osdHeightUnitSize = CommonHelper.DoubleToInt32(Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.osdHeight / 8);
            FSLogger.Error($"osdWidthUnitSize: {osdWidthUnitSize}, osdHeightUnitSize: {osdHeightUnitSize}");
            FSLogger.Error($"IsLandscape: {Singleton<RotatorManager>.GetInstance().IsLandscape()}");
            // guideLayoutInfo has to be set before CreateGuideLayout runs, because every widget
            // size is read from it.
            SetGuideLayoutInfo();
            CreateGuideLayout();
        }

        /// <summary>
        /// Chooses one of ten fixed GuideLayoutInfo sets, from five view-type branches times
        /// landscape or portrait. The bottom layout's height is the unit height minus the top
        /// height, and the content width is the unit width minus 20. Example in landscape type 0
        /// with 240x135 units: the top is 240x30, the bottom is 240x105 and the content width is
        /// 220.
        /// </summary>
        private void SetGuideLayoutInfo()
        {
            FSLogger.Error($"SetGuideLayoutInfo");
            // One resource path is shared by every branch. Whether it is loaded as a still image
            // or as a JSON animation depends only on the isJsonImg flag chosen below.
            string resourcePath = Singleton<ResourceCtrl>.GetInstance().GetResource(RESOURCE_TYPE.GUIDEVIEW);
            switch (Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.guideViewType)
            {
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_0:
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_2:
                    // Landscape uses osdWidthUnitSize as the width and osdHeightUnitSize for the
                    // heights.
                    if (Singleton<RotatorManager>.GetInstance().IsLandscape())
                    {
                        guideLayoutInfo = new GuideLayoutInfo(
                            resourcePath,
                            new UnitSize(77, 77), //imgUnitSize,
                            new UnitSize(osdWidthUnitSize, 30), //topLayoutUnitSize,
                            new UnitSize(osdWidthUnitSize, osdHeightUnitSize - 30), //bottomLayoutUnitSize,
                            12, // topLayoutPaddingTop,
                            9, // bottomLayoutPaddingTop,
                            2, // bottomLayoutItemGap,
                            osdWidthUnitSize-20, // contentsMaxWidth,
                            false //isJsonImg,
                        );
                    }
                    else
                    {
                        // Portrait swaps the axes and uses a fixed 65-unit top row. With 240x135
                        // units this gives a top of 135x65, a bottom of 135x175 (240 minus 65) and
                        // a content width of 115.
                        guideLayoutInfo = new GuideLayoutInfo(
                            resourcePath,
                            new UnitSize(77, 77), //imgUnitSize,
                            new UnitSize(osdHeightUnitSize, 65), //topLayoutUnitSize,
                            new UnitSize(osdHeightUnitSize, osdWidthUnitSize - 65), //bottomLayoutUnitSize,
                            12, // topLayoutPaddingTop,
                            9, // bottomLayoutPaddingTop,
                            2, // bottomLayoutItemGap,
                            osdHeightUnitSize - 20, // contentsMaxWidth,
                            false //isJsonImg,
                        );
                    }
                    break;
                // Type 1 uses a larger 107x89 image. In landscape it has a shorter 22-unit top
                // with padding 5, no bottom padding and a wider item gap of 7.
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_1:
                    if (Singleton<RotatorManager>.GetInstance().IsLandscape())
                    {
                        guideLayoutInfo = new GuideLayoutInfo(
                            resourcePath,
                            new UnitSize(107, 89), //imgUnitSize,
                            new UnitSize(osdWidthUnitSize, 22), //topLayoutUnitSize,
                            new UnitSize(osdWidthUnitSize, osdHeightUnitSize - 22), //bottomLayoutUnitSize,
                            5, // topLayoutPaddingTop,
                            0, // bottomLayoutPaddingTop,
                            7, // bottomLayoutItemGap,
                            osdWidthUnitSize-20, // contentsMaxWidth,
                            false //isJsonImg,
                        );
                    }
                    else
                    {
                        guideLayoutInfo = new GuideLayoutInfo(
                            resourcePath,
                            new UnitSize(107, 89), //imgUnitSize,
                            new UnitSize(osdHeightUnitSize, 65), //topLayoutUnitSize,
                            new UnitSize(osdHeightUnitSize, osdWidthUnitSize - 65), //bottomLayoutUnitSize,
                            12, // topLayoutPaddingTop,
                            4, // bottomLayoutPaddingTop,
                            7, // bottomLayoutItemGap,
                            osdHeightUnitSize - 20, // contentsMaxWidth,
                            false //isJsonImg,
                        );
                    }

                    break;
                // Type 3 matches type 1 except for a landscape item gap of 2. Its portrait values
                // are identical to type 1.
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_3:
                    if (Singleton<RotatorManager>.GetInstance().IsLandscape())
                    {
                        guideLayoutInfo = new GuideLayoutInfo(
                            resourcePath,
                            new UnitSize(107, 89), //imgUnitSize,
                            new UnitSize(osdWidthUnitSize, 22), //topLayoutUnitSize,
                            new UnitSize(osdWidthUnitSize, osdHeightUnitSize - 22), //bottomLayoutUnitSize,
                            5, // topLayoutPaddingTop,
                            0, // bottomLayoutPaddingTop,
                            2, // bottomLayoutItemGap,
                            osdWidthUnitSize-20, // contentsMaxWidth,
                            false //isJsonImg,
                        );
                    }
                    else
                    {
                        guideLayoutInfo = new GuideLayoutInfo(
                            resourcePath,
                            new UnitSize(107, 89), //imgUnitSize,
                            new UnitSize(osdHeightUnitSize, 65), //topLayoutUnitSize,
                            new UnitSize(osdHeightUnitSize, osdWidthUnitSize - 65), //bottomLayoutUnitSize,
                            12, // topLayoutPaddingTop,
                            4, // bottomLayoutPaddingTop,
                            7, // bottomLayoutItemGap,
                            osdHeightUnitSize - 20, // contentsMaxWidth,
                            false //isJsonImg,
                        );
                    }

                    break;
                // Type 4 is the only branch with isJsonImg true, so the resource path is played as
                // a looping frame animation. It also uses a 28-unit landscape top with padding 10.
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_4:
                    if (Singleton<RotatorManager>.GetInstance().IsLandscape())
                    {
                        guideLayoutInfo = new GuideLayoutInfo(
                            resourcePath,
                            new UnitSize(77, 77), //imgUnitSize,
                            new UnitSize(osdWidthUnitSize, 28), //topLayoutUnitSize,
                            new UnitSize(osdWidthUnitSize, osdHeightUnitSize - 28), //bottomLayoutUnitSize,
                            10, // topLayoutPaddingTop,
                            4, // bottomLayoutPaddingTop,
                            2, // bottomLayoutItemGap,
                            osdWidthUnitSize-20, // contentsMaxWidth,
                            true //isJsonImg,
                        );
                    }
                    else
                    {
                        guideLayoutInfo = new GuideLayoutInfo(
                            resourcePath,
                            new UnitSize(77, 77), //imgUnitSize,
                            new UnitSize(osdHeightUnitSize, 65), //topLayoutUnitSize,
                            new UnitSize(osdHeightUnitSize, osdWidthUnitSize - 65), //bottomLayoutUnitSize,
                            10, // topLayoutPaddingTop,
                            4, // bottomLayoutPaddingTop,
                            2, // bottomLayoutItemGap,
                            osdHeightUnitSize - 20, // contentsMaxWidth,
                            true //isJsonImg,
                        );
                    }
                    break;
                // Unknown view types are logged, then fall back to the same values as types 0 and
                // 2.
                default:
                    FSLogger.Error($"Invalid GuideViewType: {Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.guideViewType}. set guideLayoutInfo ");
                    if (Singleton<RotatorManager>.GetInstance().IsLandscape())
                    {
                        guideLayoutInfo = new GuideLayoutInfo(
                            resourcePath,
                            new UnitSize(77, 77), //imgUnitSize,
                            new UnitSize(osdWidthUnitSize, 30), //topLayoutUnitSize,
                            new UnitSize(osdWidthUnitSize, osdHeightUnitSize - 30), //bottomLayoutUnitSize,
                            12, // topLayoutPaddingTop,
                            9, // bottomLayoutPaddingTop,
                            2, // bottomLayoutItemGap,
                            osdWidthUnitSize-20, // contentsMaxWidth,
                            false //isJsonImg,
                        );
                    }
                    else
                    {
                        guideLayoutInfo = new GuideLayoutInfo(
                            resourcePath,
                            new UnitSize(77, 77), //imgUnitSize,
                            new UnitSize(osdHeightUnitSize, 65), //topLayoutUnitSize,
                            new UnitSize(osdHeightUnitSize, osdWidthUnitSize - 65), //bottomLayoutUnitSize,
                            12, // topLayoutPaddingTop,
                            9, // bottomLayoutPaddingTop,
                            2, // bottomLayoutItemGap,
                            osdHeightUnitSize - 20, // contentsMaxWidth,
                            false //isJsonImg,
                        );
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds the widget tree once. On later calls, for example from Show, it only refreshes
        /// sizes through UpdateGuideLayout and returns without creating anything.
        /// </summary>
        private void CreateGuideLayout()
        {
            FSLogger.Error($"CreateGuideLayout");
            if (guideLayout != null)
            {
                UpdateGuideLayout();
                FSLogger.Error($"guideLayout is not null.");
                return;
            }

            // The outer layout auto-fits its children, stretches to the UI area width and starts
            // hidden until Show is called.
            guideLayout = new Layout()
            {
                Name = "bgLayout",
                ThemeBackgroundColorChip = "CC_BG5100"
            };
            guideLayout.LayoutParam.ExpandWidthToUIArea = true;
            guideLayout.LayoutParam.Align = Aligns.Center;
            guideLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.AutoFit;
            guideLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AutoFit;
            guideLayout.Hide();
            guideLayout.UpdateLayout();

            guideTopLayout = new Layout()
            {
                Name = "guideTopLayout",
                UnitSize = guideLayoutInfo.TopLayoutUnitSize
            };
            guideTopLayout.LayoutParam.Padding.Top = guideLayoutInfo.TopLayoutPaddingTop;
            guideTopLayout.LayoutParam.Align = Aligns.Center;
            guideTopLayout.UpdateLayout();

            // UnitPositionY equals the top layout's height, so the bottom part starts right under
            // the title row. For example it starts at 30 units in landscape type 0.
            guideBottomLayout = new Layout()
            {
                Name = "guideBottomLayout",
                UnitSize = guideLayoutInfo.BottomLayoutUnitSize,
                UnitPositionY = guideLayoutInfo.TopLayoutUnitSize.Height
            };
            guideBottomLayout.LayoutParam.Padding.Top = guideLayoutInfo.BottomLayoutPaddingTop;
            guideBottomLayout.LayoutParam.Align = Aligns.Center;
            guideBottomLayout.LayoutParam.ItemGap = guideLayoutInfo.BottomLayoutItemGap;
            guideBottomLayout.UpdateLayout();

            //Set GuideTopLayout
            titleText = new TextBox("CTextBoxSingleLine01")
            {
                Name = "titleText",
                UnitSize = new UnitSize(guideLayoutInfo.ContentsMaxWidth, 18),
                HorizontalAlign = HorizontalAlignment.Center,
                PointSize = Constant.T60,
                TextWeight = "QuavilorOneUI-700",
                TextColor = Color.White,
                TranslatableText = "COM_SID_IC_CBJUL_INTELLIGENT_CALIBRATION"
            };
            guideTopLayout.Add(titleText);

            //Set GuideBottomLayout
            if (guideLayoutInfo.IsJsonImg)
            {
                frameImgBox = new FrameImageBox()
                {
                    Name = "frameImgBox",
                    UnitSize = guideLayoutInfo.ImgUnitSize,
                    JsonFilePath = guideLayoutInfo.ImgPath,
                    BackgroundColor = Color.Transparent,
                    LoopCount = -1
                };
                guideBottomLayout.Add(frameImgBox);
                imgBox = null;
            }
            else
            {
                imgBox = new ImageBox()
                {
                    Name = "imgBox",
                    UnitSize = guideLayoutInfo.ImgUnitSize,
                    ResourceUrl = guideLayoutInfo.ImgPath,
                    BackgroundColor = Color.Transparent
                };
                guideBottomLayout.Add(imgBox);
                frameImgBox = null;
            }

            // Help text is created after the image, so it follows the image in the bottom layout's
            // item order. It needs guideBottomLayout and guideLayoutInfo to be set already.
            CreateHelpText();
            guideLayout.Add(guideTopLayout);
            guideLayout.Add(guideBottomLayout);
            // The finished tree is attached to the root only after all children are in place.
            rootLayout.Add(guideLayout);
        }

        /// <summary>
        /// Builds the help text by joining localized strings with newlines according to the view
        /// type. Type 3 has four lines, type 1 has three, and types 0, 2, 4 and the default share
        /// the same two lines. Its height is the space left in the bottom layout after the image
        /// and the top padding.
        /// </summary>
        private void CreateHelpText()
        {
            FSLogger.Error($"CreateHelpText");
            uint helpText_ColorCode = 0xFFFFFF;
            float helpText_Opacity = 0.50f;

            // Without a bottom layout there is nothing to attach to, so it logs an exception and
            // returns without creating helpText.
            if (guideBottomLayout == null)
            {
                FSLogger.Exception(new Exception("guideBottomLayout is null"));
                return;
            }

            string textResource;
            switch (Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.guideViewType)
            {
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_0:
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_2:
                    textResource = EzcalTextResources.EzcalTextResources.Resources.COM_SID_IC_CBOCT_PLACE_REAR_CAMEAR_MOBILE_START + "\n" +
                                   EzcalTextResources.EzcalTextResources.Resources.COM_SID_IC_CBOCT_MORE_ACCURATE_RESULTS_NOT_MOVE_MOBILE;
            break;
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_1:
                    textResource = EzcalTextResources.EzcalTextResources.Resources.COM_SID_IC_CBOCT_POINT_REAR_CAMERA_MOBILE_METER + "\n" +
                                   EzcalTextResources.EzcalTextResources.Resources.COM_SID_IC_CBOCT_ALIGN_RECTAGLE_DEVICE_START + "\n" +
                                   EzcalTextResources.EzcalTextResources.Resources.COM_SID_IC_CBOCT_MORE_ACCURATE_RESULT_HOLD_MOBILE;
                    break;
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_3:
                    textResource = EzcalTextResources.EzcalTextResources.Resources.COM_SID_SIGNAGE_SC_CCJUN_USE_REAR_CAMERA_ON_MOBILE_DEVICE + "\n" +
                                   EzcalTextResources.EzcalTextResources.Resources.COM_SID_SIGNAGE_SC_CCJUN_CAMEAR_DISPLAY_DEVICE_MSG + "\n" +
                                   EzcalTextResources.EzcalTextResources.Resources.COM_SID_SIGNAGE_SC_CCJUN_START_MOBILE_READY + "\n" +
                                   EzcalTextResources.EzcalTextResources.Resources.COM_SID_SIGNAGE_SC_CCJUN_MORE_ACCURATE_RESULT_MOBILE_COMPLETE;
                    break;
                case FMS_ENUM_GUIDE_VIEW_TYPE.FMS_ENUM_GUIDE_VIEW_TYPE_4:
                    textResource = EzcalTextResources.EzcalTextResources.Resources.COM_SID_IC_CBOCT_PLACE_REAR_CAMEAR_MOBILE_START + "\n" +
                                   EzcalTextResources.EzcalTextResources.Resources.COM_SID_IC_CBOCT_MORE_ACCURATE_RESULTS_NOT_MOVE_MOBILE;
                    break;
                default:
                    textResource = EzcalTextResources.EzcalTextResources.Resources.COM_SID_IC_CBOCT_PLACE_REAR_CAMEAR_MOBILE_START + "\n" +
                                   EzcalTextResources.EzcalTextResources.Resources.COM_SID_IC_CBOCT_MORE_ACCURATE_RESULTS_NOT_MOVE_MOBILE;
                    break;
            }

            // Height example: in landscape type 0 with 135 height units it is 105 − 77 − 9 = 19,
            // and in landscape type 1 it is 113 − 89 − 0 = 24.
            helpText = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "helpText",
                UnitSize = new UnitSize(
                    guideLayoutInfo.ContentsMaxWidth, 
                    guideLayoutInfo.BottomLayoutUnitSize.Height - guideLayoutInfo.ImgUnitSize.Height - guideLayoutInfo.BottomLayoutPaddingTop),
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Top,
                PointSize = Constant.T20,
                TextWeight = "QuavilorOneUI-600",
                TextColor = Tizen.TV.FLUX.Component.Utility.Hex2Color(helpText_ColorCode, helpText_Opacity),
                Text = textResource
            };
            guideBottomLayout.Add(helpText);
        }

        /// <summary>
        /// Recomputes guideLayoutInfo for the current view type and orientation and pushes the new
        /// values onto whichever widgets already exist. It neither swaps the image kind nor changes
        /// any text content. Text content is handled by UpdateTextResource.
        /// </summary>
        public void UpdateGuideLayout()
        {
            FSLogger.Error($"UpdateGuideLayout");
            SetGuideLayoutInfo();

            if (guideTopLayout != null)
            {
                guideTopLayout.UnitSize = guideLayoutInfo.TopLayoutUnitSize;
                guideTopLayout.LayoutParam.Padding.Top = guideLayoutInfo.TopLayoutPaddingTop;
                guideTopLayout.UpdateLayout();
            }

            if (guideBottomLayout != null)
            {
                guideBottomLayout.UnitSize = guideLayoutInfo.BottomLayoutUnitSize;
                // The bottom layout's vertical offset is reset together with its size, because the
                // top layout's height differs between orientations and view types (30 versus 65
                // for type 0).
                guideBottomLayout.UnitPositionY = guideLayoutInfo.TopLayoutUnitSize.Height;
                guideBottomLayout.LayoutParam.Padding.Top = guideLayoutInfo.BottomLayoutPaddingTop;
                guideBottomLayout.LayoutParam.ItemGap = guideLayoutInfo.BottomLayoutItemGap;
                guideBottomLayout.UpdateLayout();
            }

            if (titleText != null)
            {
                titleText.UnitSize = new UnitSize(guideLayoutInfo.ContentsMaxWidth, 18);
            }

            if (imgBox != null)
            {
                imgBox.UnitSize = guideLayoutInfo.ImgUnitSize;
                imgBox.ResourceUrl = guideLayoutInfo.ImgPath;
            }

            if (frameImgBox != null)
            {
                frameImgBox.UnitSize = guideLayoutInfo.ImgUnitSize;
                frameImgBox.JsonFilePath = guideLayoutInfo.ImgPath;
                // The animation is played again after its JSON path is reassigned.
                frameImgBox.Play();
            }

            if (helpText != null)
            {
                helpText.UnitSize = new UnitSize(
                    guideLayoutInfo.ContentsMaxWidth, 
                    guideLayoutInfo.BottomLayoutUnitSize.Height - guideLayoutInfo.ImgUnitSize.Height - guideLayoutInfo.BottomLayoutPaddingTop);
            }

            // The outer layout is relaid out before the root, so the root lays out the updated
            // container sizes.
            guideLayout?.UpdateLayout();
            rootLayout?.UpdateLayout();
        }

        /// <summary>
        /// Rebuilds the help text from scratch, so it picks up the current string resources and
        /// view type, sized from the current guideLayoutInfo. It does nothing unless both the
        /// bottom layout and the existing help text are present.
        /// </summary>
        public void UpdateTextResource()
        {
            FSLogger.Error($"UpdateHelpText");
            if (guideBottomLayout == null || helpText == null)
            {
                FSLogger.Error($"skip UpdateHelpText");
                return;
            }

            // The old text box is detached before disposal, so the bottom layout never holds a
            // disposed child. Because help text is the last item in the bottom layout, re-adding
            // it puts it back in the same position.
            guideBottomLayout.Remove(helpText);
            helpText.Dispose();
            helpText = null;

            CreateHelpText();
        }

        /// <summary>
        /// Tears everything down: it hides first so the animation and TTS stop, detaches each child
        /// from its parent, disposes the widgets, then disposes guideLayout through DisposeHelper
        /// by reference.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Error($"Terminate.");
            Hide();
            // Remove Top-layout
            guideLayout?.Remove(guideTopLayout);
            guideLayout?.Remove(guideBottomLayout);
            guideTopLayout?.Remove(titleText);
            guideBottomLayout?.Remove(helpText);
            if (imgBox != null)
            {
                guideBottomLayout?.Remove(imgBox);
            }
            if (frameImgBox != null)
            {
                guideBottomLayout?.Remove(frameImgBox);
            }

            // Dispose
            titleText?.Dispose();
            helpText?.Dispose();
            imgBox?.Dispose();
            frameImgBox?.Dispose();
            guideTopLayout?.Dispose();
            guideBottomLayout?.Dispose();
            guideTopLayout = null;
            guideBottomLayout = null;
            titleText = null;
            helpText = null;
            imgBox = null;
            frameImgBox = null;

            // Dispose Guide-layout
            DisposeHelper.DisposeLayout<Layout>(ref guideLayout);

            // Clearing rootLayout drops the reference to the parent after the guide layout has
            // been removed and disposed.
            rootLayout = null;
            guideLayout = null;
        }

        /// <summary>
        /// Returns false when the tree was never built or has been terminated. Otherwise it returns
        /// the outer layout's current Visibility.
        /// </summary>
        public bool IsVisible()
        {
            if (guideLayout == null)
            {
                return false;
            }
            return guideLayout.Visibility;
        }

        /// <summary>
        /// Makes the guide visible, then re-selects the layout info. The following
        /// CreateGuideLayout sees an existing tree and calls UpdateGuideLayout, which selects it
        /// again, so orientation changes since the last show are applied. The TTS call joins the
        /// title and help text with ", " and reads both fields, so it expects them to be non-null.
        /// </summary>
        public void Show()
        {
            FSLogger.Error($"ShowGuideLayout");
            guideLayout?.Show();
            SetGuideLayoutInfo();
            CreateGuideLayout();
            frameImgBox?.Play();
            Singleton<TTSControl>.GetInstance().Play(titleText.Text + ", " + helpText.Text);
        }

        /// <summary>
        /// Returns early when there is no tree. Otherwise it hides the container, stops the
        /// animation with the Reset end action and stops any TTS playback started by Show.
        /// </summary>
        public void Hide()
        {
            if (guideLayout == null)
            {
                FSLogger.Error($"guideLayout is null. skip hide");
                return;
            }

            FSLogger.Error($"HideGuideLayout.");
            guideLayout?.Hide();
            frameImgBox?.Stop(FrameImageBox.EndActions.Reset);
            Singleton<TTSControl>.GetInstance().Stop();
        }
    }
}
