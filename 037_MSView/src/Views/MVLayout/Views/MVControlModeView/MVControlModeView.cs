/*
 * Shows a control-mode guide next to one multiview screen: a box with a return-key image and a
 * hint text, plus an arrow, in one of six placements around that screen. The constructor builds
 * every piece once. ShowView finds the target screen view, refreshes the text and box sizes,
 * speaks the hint, and picks a GuidePositionType from the layout state. It then rebuilds the child
 * tree for that type, sets pivot, origin and padding, and attaches itself to the screen view.
 * UpdateGuideText must run before the placement rules, because they compare the box width with the
 * screen width.
 */
using MSView.Common;
using MSView.Controls.VirtualScreen;
using MSView.Controls.Voice;
using MSView.Utils;
using MSView.Models.Layout;
using MSView.Models.MVLayout;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.UIFW.UIConfig;
using static MSView.Views.MVLayout.Views.MVControlModeView.MVControlModeViewConstants;

namespace MSView.Views.MVLayout.Views.MVControlModeView
{
    /// <summary>
    /// The root is a vertical linear layout that fills its parent. After each ShowView it holds
    /// exactly one child, either guideVerticalLayout or guideHorizontalLayout, depending on the
    /// chosen placement.
    /// </summary>
    internal class MVControlModeView : Layout
    {
        /// <summary>
        /// Outer containers. The vertical one stacks the box and the arrow for TopCenter and
        /// BottomCenter. The horizontal one places them side by side for the BottomLeft,
        /// BottomRight and the two Vertical types.
        /// </summary>
        private Layout guideVerticalLayout;
        private Layout guideHorizontalLayout;

        /// <summary>
        /// Both boxes use the same nine-patch background. The horizontal box holds the image beside
        /// the single-line text. The vertical box holds the image above the multi-line text.
        /// </summary>
        private Layout guideBoxHorizontalLayout;
        private Layout guideBoxVerticalLayout;

        /// <summary>
        /// Wrappers that size and align the arrow and the return-key image.
        /// AddGuideLayoutByPositionType resets their sizes on every rebuild.
        /// </summary>
        private Layout guideArrowLayout;
        private Layout guideImageLayout;
        private ImageBox guideArrowImage;
        private ImageBox guideImage;
        private TextBox guideSingleLineText;
        private TextBox guideMultiLineText;
        /// <summary>
        /// Given as Name to the two outer containers.
        /// </summary>
        private readonly string CLASS_NAME = nameof(MVControlModeView);

        /// <summary>
        /// The screen view the guide is attached to. ShowView sets it and HideView reads it. It
        /// stays null until a lookup succeeds.
        /// </summary>
        private MVScreenView myView;

        /// <summary>
        /// Copied from the ShowView argument. When true, Top and Bottom positions are swapped for
        /// every later lookup, and the PIP rule is skipped.
        /// </summary>
        private bool needToLayoutChange = false;

        /// <summary>
        /// The children are only created and configured here. Nothing is added to this layout until
        /// AddGuideLayoutByPositionType runs from ShowView.
        /// </summary>
        public MVControlModeView() : base(Tizen.TV.FLUX.Component.LayoutTypes.LinearVertical)
        {
            CreateMainLayout();
            CreateVerticalLayout();
            CreateHorizontalLayout();

            CreateGuideBoxHorizontalLayout();
            CreateGuideBoxVerticalLayout();

            CreateGuideArrowImage();
            CreateReturnGuideImageBox();
            CreateGuideSingleLineTextBox();
            CreateGuideMultiLineTextBox();
        }

        /// <summary>
        /// Gives owners access to the protected Dispose with a chosen dispose type.
        /// </summary>
        internal void DisposeAll(Tizen.NUI.DisposeTypes type) => Dispose(type);

        /// <summary>
        /// On explicit disposal, every child created by the constructor is disposed and its field
        /// is set back through ref, whether or not that child is in the current tree. Other dispose
        /// types go straight to the base.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error();
            if (type == DisposeTypes.Explicit)
            {
                EraseUtil.DisposeAndErase(ref guideVerticalLayout);
                EraseUtil.DisposeAndErase(ref guideHorizontalLayout);

                EraseUtil.DisposeAndErase(ref guideBoxHorizontalLayout);
                EraseUtil.DisposeAndErase(ref guideBoxVerticalLayout);

                EraseUtil.DisposeAndErase(ref guideArrowLayout);
                EraseUtil.DisposeAndErase(ref guideImageLayout);

                EraseUtil.DisposeAndErase(ref guideArrowImage);
                EraseUtil.DisposeAndErase(ref guideImage);
                EraseUtil.DisposeAndErase(ref guideSingleLineText);
                EraseUtil.DisposeAndErase(ref guideMultiLineText);
            }

            base.Dispose(type);
        }

        /// <summary>
        /// The size comes entirely from the parent through FillToParent. PositionUsesPivotPoint
        /// makes the PivotPoint and ParentOrigin set in SetPropertiesByPositionType decide where
        /// the guide sits relative to the screen view.
        /// </summary>
        private void CreateMainLayout()
        {
            UnitSize = new UnitSize(0, 0);
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            PositionUsesPivotPoint = true;
        }

        /// <summary>
        /// Fills its parent and centers its children with no gap.
        /// </summary>
        private void CreateVerticalLayout()
        {
            guideVerticalLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.LinearVertical);
            guideVerticalLayout.Name = CLASS_NAME;
            guideVerticalLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(0, 0);
            guideVerticalLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            guideVerticalLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            guideVerticalLayout.LayoutParam.Align = Aligns.Center;
            guideVerticalLayout.LayoutParam.ItemGap = 0;
        }

        /// <summary>
        /// Same setup as the vertical container with horizontal flow. The side placements later
        /// override its Align.
        /// </summary>
        private void CreateHorizontalLayout()
        {
            guideHorizontalLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.LinearHorizontal);
            guideHorizontalLayout.Name = CLASS_NAME;
            guideHorizontalLayout.UnitSize = new Tizen.TV.FLUX.UnitSize(0, 0);
            guideHorizontalLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            guideHorizontalLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            guideHorizontalLayout.LayoutParam.Align = Aligns.Center;
            guideHorizontalLayout.LayoutParam.ItemGap = 0;
        }

        /// <summary>
        /// The height is fixed at 7 units. The width follows the children but is overwritten in
        /// UpdateGuideText on every show.
        /// </summary>
        private void CreateGuideBoxHorizontalLayout()
        {
            guideBoxHorizontalLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.LinearHorizontal)
            {
                UnitSize = new UnitSize(39, 7),
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToChild,
                    Align = Aligns.Center,
                    ItemGap = 0
                },
                BackgroundImage = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "control_mode/multiview_img_controlstate_01.9.png")
            };
        }

        /// <summary>
        /// The width is fixed at 17 units. The height follows the children but is overwritten in
        /// UpdateGuideText on every show.
        /// </summary>
        private void CreateGuideBoxVerticalLayout()
        {
            guideBoxVerticalLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.LinearVertical)
            {
                UnitSize = new UnitSize(17, 14),
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.FillToChild,
                    Align = Aligns.Center,
                    ItemGap = 0,
                },
                BackgroundImage = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "control_mode/multiview_img_controlstate_01.9.png")
            };
        }

        /// <summary>
        /// The arrow occupies a 2x2 unit cell aligned to the bottom center. The top-pointing image
        /// set here is replaced on every rebuild by the arrow for the chosen placement.
        /// </summary>
        private void CreateGuideArrowImage()
        {
            guideArrowLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.LinearVertical)
            {
                UnitSize = new UnitSize(2, 2),
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.FillToChild,
                    Align = Aligns.BottomCenter
                }

            };
            guideArrowImage = new ImageBox("C_ImageBox_01")
            {
                Name = "GuideArrow",
                UnitSize = new UnitSize(2, 2),
                ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen",

                MVControlModeViewConstants.GuideArrowTopPath),
            };

            guideArrowLayout.Add(guideArrowImage);
        }

        /// <summary>
        /// The return-key image is 5x5 units and loads synchronously. Its wrapper is widened to 15
        /// units for the Vertical placements.
        /// </summary>
        private void CreateReturnGuideImageBox()
        {
            guideImageLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.LinearHorizontal)
            {
                UnitSize = new UnitSize(5, 5),
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.FillToChild,
                    Align = Aligns.VerticalCenter,
                }

            };
            guideImage = new ImageBox("C_ImageBox_01")
            {
                Name = "ReturnGuide",
                UnitSize = new UnitSize(5, 5),
                ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen",
                MVControlModeViewConstants.GuideKeyReturnPath),
                SynchronousLoading = true
            };
            guideImageLayout.Add(guideImage);
        }

        /// <summary>
        /// The width starts at 0 units and the height at 5. The width is later read into the
        /// horizontal box width. The text starts as the remote-control hint.
        /// </summary>
        private void CreateGuideSingleLineTextBox()
        {
            guideSingleLineText = new TextBox("C_TextBoxSingleLine_01")
            {
                Name = "GuideSingleLineText",
                UnitSize = new UnitSize(0, 5),

                PointSize = Tizen.TV.FLUX.Component.Constant.T20,
                TextWeight = "QuavilorOneUI_400",

                ThemeColor =
                    {
                        ["TextColor"] = { ColorPreset="CP_Info1100"}
                    },

                OverflowOption = 3,

                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                Text = GuideTextByRemote
            };
        }

        /// <summary>
        /// The width is fixed at 13 units and the height starts at 0. The height is later read into
        /// the vertical box height.
        /// </summary>
        private void CreateGuideMultiLineTextBox()
        {
            guideMultiLineText = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "GuideMultiLineText",
                UnitSize = new UnitSize(13, 0),

                PointSize = Tizen.TV.FLUX.Component.Constant.T20,
                TextWeight = "QuavilorOneUI_400",

                ThemeColor =
                    {
                        ["TextColor"] = { ColorPreset="CP_Info1100"}
                    },

                OverflowOption = 3,

                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                Text = GuideTextByRemote
            };
        }

        /// <summary>
        /// Yields null once the text box field has been cleared by disposal.
        /// </summary>
        internal string GetGuideText() => guideSingleLineText?.Text;

        /// <summary>
        /// Shows the guide on the screen at pos. needToLayoutChange swaps Top and Bottom for the
        /// placement rules.
        /// </summary>
        internal void ShowView(MVState state, MVScreenPosition pos, bool needToLayoutChange = false)
        {
            this.needToLayoutChange = needToLayoutChange;

            // The lookup uses pos as passed. The Top/Bottom swap happens only afterwards, for the
            // placement rules.
            myView = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)pos);

            // With no screen view at that position, nothing is changed beyond the stored flag and
            // myView.
            if (myView == null)
                return;

            // Must precede GetGuidePositionType, because the rules compare the updated
            // guideBoxHorizontalLayout width with the screen width.
            UpdateGuideText();

            PlayTTS();

            UpdateScreenPosition(ref pos);       

            var type = GetGuidePositionType(state, pos);

            FSLogger.Error($"Type:[{type}], Pos:[{pos}], needToLayoutChange : [{needToLayoutChange}]");
            
            // The tree is rebuilt first, then positioning properties are set, then layout runs, so
            // the new children are measured with the final padding.
            AddGuideLayoutByPositionType(type);
            SetPropertiesByPositionType(type);
            this.UpdateLayout();

            // Raises the screen view's component, then this guide is attached. The screen's parent
            // layout and that layout's own parent are raised last so the guide draws above
            // neighbouring screens.
            myView.SetVSComponentRaiseToTop();

            myView.Attach(this);
            myView.UpdateLayout();

            myView.ParentLayout.RaiseToTop();

            (myView.ParentLayout.GetParent() as Layout)?.RaiseToTop();
        }

        /// <summary>
        /// Does nothing if no screen view was found. myView is kept, so later calls act on the same
        /// view until the next ShowView.
        /// </summary>
        internal void HideView()
        {
            if (myView == null)
                return;

            myView.Detach(this);
            myView.UpdateLayout();
        }

        /// <summary>
        /// Swaps only Top and Bottom, and only when needToLayoutChange is set. For example, Top
        /// becomes Bottom, while Left and Center pass through unchanged.
        /// </summary>
        private void UpdateScreenPosition(ref MVScreenPosition pos)
        {
            if (!needToLayoutChange)
                return;

            if (pos == MVScreenPosition.Top) pos = MVScreenPosition.Bottom;
            else if (pos == MVScreenPosition.Bottom) pos = MVScreenPosition.Top;
        }

        /// <summary>
        /// Picks the mouse or remote hint from the shared context, then resizes both boxes from
        /// their parts. The horizontal width is image width plus text width plus 4. For example, 5
        /// + 24 + 4 = 33 units for a text width of 24.
        /// </summary>
        private void UpdateGuideText()
        {
            if (Singleton<VirtualScreenContext>.GetInstance().ControlModeByMouse)
            {
                guideSingleLineText.Text = guideMultiLineText.Text = GuideTextByMouse;
            }
            else
            {
                guideSingleLineText.Text = guideMultiLineText.Text = GuideTextByRemote;
            }

            guideBoxHorizontalLayout.UnitSizeWidth = guideImage.UnitSizeWidth
                                                    + guideSingleLineText.UnitSizeWidth
                                                    + 4;

            // Adds the image width, the multi-line text height and 2. For a text height of 6 this
            // gives 5 + 6 + 2 = 13 units.
            guideBoxVerticalLayout.UnitSizeHeight = guideImage.UnitSizeWidth
                                                    +guideMultiLineText.UnitSizeHeight 
                                                    + 2;
        }

        /// <summary>
        /// Passes the same mouse flag used for the text, so the spoken hint matches the shown one.
        /// </summary>
        private void PlayTTS() => Singleton<TTSControl>.GetInstance().NotifyHowToGoToViewSelectionMode(Singleton<VirtualScreenContext>.GetInstance().ControlModeByMouse);

        /// <summary>
        /// Clears all four containers and detaches them from this layout, so children can be
        /// re-added in a new order. The wrapper sizes are reset to 5 and 2 because only the
        /// Vertical cases enlarge them.
        /// </summary>
        private void AddGuideLayoutByPositionType(GuidePositionType type)
        {
            RemoveAllViews(ref guideHorizontalLayout);
            RemoveAllViews(ref guideVerticalLayout);

            RemoveAllViews(ref guideBoxHorizontalLayout);
            RemoveAllViews(ref guideBoxVerticalLayout);

            guideImageLayout.UnitSizeWidth = 5;
            guideArrowLayout.UnitSizeHeight = 2;

            switch(type)
            {
                // The guide sits above the screen. The box comes first and the downward arrow
                // below it, pointing at the screen.
                case GuidePositionType.TopCenter:
                    guideArrowImage.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen",
                    MVControlModeViewConstants.GuideArrowBottomPath);

                    guideBoxHorizontalLayout.Add(guideImageLayout);
                    guideBoxHorizontalLayout.Add(guideSingleLineText);

                    guideVerticalLayout.Add(guideBoxHorizontalLayout);
                    guideVerticalLayout.Add(guideArrowLayout);

                    Add(guideVerticalLayout);
                    break;

                // The guide sits below the screen. The upward arrow comes first, then the box.
                case GuidePositionType.BottomCenter:
                    guideArrowImage.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen",
                    MVControlModeViewConstants.GuideArrowTopPath);

                    guideBoxHorizontalLayout.Add(guideImageLayout);
                    guideBoxHorizontalLayout.Add(guideSingleLineText);

                    guideVerticalLayout.Add(guideArrowLayout);
                    guideVerticalLayout.Add(guideBoxHorizontalLayout);

                    Add(guideVerticalLayout);
                    break;

                // The guide sits left of the screen. The box comes first and the right-pointing
                // arrow after it, on the side facing the screen.
                case GuidePositionType.BottomLeft:
                    guideArrowImage.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen",
                    MVControlModeViewConstants.GuideArrowRightPath);

                    guideBoxHorizontalLayout.Add(guideImageLayout);
                    guideBoxHorizontalLayout.Add(guideSingleLineText);

                    guideHorizontalLayout.LayoutParam.Align = Aligns.Center;
                    guideHorizontalLayout.Add(guideBoxHorizontalLayout);
                    guideHorizontalLayout.Add(guideArrowLayout);

                    Add(guideHorizontalLayout);
                    break;

                // The guide sits right of the screen. The left-pointing arrow comes first, then
                // the box.
                case GuidePositionType.BottomRight:
                    guideArrowImage.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen",
                    MVControlModeViewConstants.GuideArrowLeftPath);

                    guideBoxHorizontalLayout.Add(guideImageLayout);
                    guideBoxHorizontalLayout.Add(guideSingleLineText);

                    guideHorizontalLayout.LayoutParam.Align = Aligns.Center;
                    guideHorizontalLayout.Add(guideArrowLayout);
                    guideHorizontalLayout.Add(guideBoxHorizontalLayout);

                    Add(guideHorizontalLayout);
                    break;

                // Uses the tall box: the image cell widens to 15 units so the image spans the box
                // above the wrapped text. The arrow cell grows to 5 units high. Both are top
                // aligned.
                case GuidePositionType.TopLeftVertical:
                    guideArrowImage.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen",
                    MVControlModeViewConstants.GuideArrowRightPath);

                    guideImageLayout.UnitSizeWidth = 15;
                    guideArrowLayout.UnitSizeHeight = 5;

                    guideBoxVerticalLayout.Add(guideImageLayout);
                    guideBoxVerticalLayout.Add(guideMultiLineText);

                    guideHorizontalLayout.LayoutParam.Align = Aligns.TopCenter;
                    guideHorizontalLayout.Add(guideBoxVerticalLayout);
                    guideHorizontalLayout.Add(guideArrowLayout);

                    Add(guideHorizontalLayout);
                    break;

                // Mirrors TopLeftVertical, with the arrow first so it points left toward the
                // screen.
                case GuidePositionType.TopRightVertical:
                    guideArrowImage.ResourceUrl = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen",
                    MVControlModeViewConstants.GuideArrowLeftPath);

                    guideImageLayout.UnitSizeWidth = 15;
                    guideArrowLayout.UnitSizeHeight = 5;

                    guideBoxVerticalLayout.Add(guideImageLayout);
                    guideBoxVerticalLayout.Add(guideMultiLineText);

                    guideHorizontalLayout.LayoutParam.Align = Aligns.TopCenter;
                    guideHorizontalLayout.Add(guideArrowLayout);
                    guideHorizontalLayout.Add(guideBoxVerticalLayout);

                    Add(guideHorizontalLayout);
                    break;

                default:
                    FSLogger.Error("something is wrong..");
                    break;
            }
        }

        /// <summary>
        /// All padding is zeroed first, so padding from an earlier placement does not carry over.
        /// Each case then pins a pivot corner of this view to a point on the screen view.
        /// </summary>
        private void SetPropertiesByPositionType(GuidePositionType type)
        {
            LayoutParam.Padding.Left = LayoutParam.Padding.Right 
                                     = LayoutParam.Padding.Top = LayoutParam.Padding.Bottom = 0;

            switch (type)
            {
                // The bottom center of the guide meets the top center of the screen, so the guide
                // sits just above it. The 1-unit bottom padding leaves a gap.
                case GuidePositionType.TopCenter:
                    PivotPoint = Tizen.NUI.PivotPoint.BottomCenter;
                    ParentOrigin = Tizen.NUI.ParentOrigin.TopCenter;
                    LayoutParam.Align = Aligns.BottomCenter;
                    LayoutParam.Padding.Bottom = 1;
                    break;

                case GuidePositionType.BottomCenter:
                    PivotPoint = Tizen.NUI.PivotPoint.TopCenter;
                    ParentOrigin = Tizen.NUI.ParentOrigin.BottomCenter;
                    LayoutParam.Align = Aligns.TopCenter;
                    LayoutParam.Padding.Top = 1;
                    break;

                // The bottom-right corner of the guide meets the bottom-left corner of the screen,
                // so the guide sits to its left. The 6-unit bottom padding lifts the content off
                // the bottom edge.
                case GuidePositionType.BottomLeft:
                    PivotPoint = Tizen.NUI.PivotPoint.BottomRight;
                    ParentOrigin = Tizen.NUI.ParentOrigin.BottomLeft;
                    LayoutParam.Align = Aligns.BottomRight;
                    LayoutParam.Padding.Right = 1;
                    LayoutParam.Padding.Bottom = 6;
                    break;

                case GuidePositionType.BottomRight:
                    PivotPoint = Tizen.NUI.PivotPoint.BottomLeft;
                    ParentOrigin = Tizen.NUI.ParentOrigin.BottomRight;
                    LayoutParam.Align = Aligns.BottomLeft;
                    LayoutParam.Padding.Left = 1;
                    LayoutParam.Padding.Bottom = 6;
                    break;

                // The top-right corner of the guide meets the top-left corner of the screen, so
                // the guide sits to the left, aligned to the top.
                case GuidePositionType.TopLeftVertical:
                    PivotPoint = Tizen.NUI.PivotPoint.TopRight;
                    ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                    LayoutParam.Align = Aligns.TopRight;
                    LayoutParam.Padding.Right = 1;
                    break;

                case GuidePositionType.TopRightVertical:
                    PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
                    ParentOrigin = Tizen.NUI.ParentOrigin.TopRight;
                    LayoutParam.Align = Aligns.TopLeft;
                    LayoutParam.Padding.Right = 1;
                    break;
                default:
                    FSLogger.Error("GuidePositionType is None.");
                    break;
            }
        }

        /// <summary>
        /// The children are copied into a list first, because removing them while enumerating
        /// Children would change the collection being iterated. The emptied layout is then detached
        /// from this view.
        /// </summary>
        private void RemoveAllViews(ref Layout layout)
        {
            var myList = new List<Tizen.NUI.BaseComponents.View>();

            foreach (Tizen.NUI.BaseComponents.View view in layout.Children)
            {
                myList.Add(view);
            }

            foreach (var childView in myList)
            {
                layout.Remove(childView);
            }

            Remove(layout);
        }
        
        /// <summary>
        /// The PIP sub screen uses its own rule unless positions are swapped. Otherwise the device
        /// orientation chooses between the portrait and landscape rules.
        /// </summary>
        private GuidePositionType GetGuidePositionType(MVState state, MVScreenPosition pos)
        {
            if (state.IsPIPMode() && state.GetPIPSubPosition() == pos && !needToLayoutChange)
            {
                return GetPIPGuidePositionType(state, pos);
            }

            if (state.GetDeviceRotationType() == MSView.Models.MVLayout.DeviceRotationType.Portrait)
            {
                return GetGuidePositionTypeOnPortrait(state, pos);
            }

            return GetGuidePositionTypeOnLandscape(state, pos);            
        }

        /// <summary>
        /// An ultra-wide layout uses a fixed mapping. Other layouts use the column-based rule.
        /// </summary>
        private GuidePositionType GetGuidePositionTypeOnLandscape(MVState state, MVScreenPosition pos)
        {
            if (state.IsUltraWideMode())
            {
                return GetUltraWideGuidePositionType(state, pos);
            }

            return GetGuidePositionTypeByRule(state, pos);
        }

        /// <summary>
        /// With the ultra-wide area on top, the Left screen gets BottomRight and every other
        /// position gets BottomLeft. Otherwise the mapping is mirrored.
        /// </summary>
        private GuidePositionType GetUltraWideGuidePositionType(MVState state, MVScreenPosition pos)
        {
            if (state.GetScreenType() == MSView.Models.MVLayout.ScreenType.Screen3)
            {
                if (state.GetUltraWidePositionType() == UltraWidePositionType.Top)
                {
                    return pos == MVScreenPosition.Left ? GuidePositionType.BottomRight : GuidePositionType.BottomLeft;
                }

                return pos == MVScreenPosition.Left ? GuidePositionType.BottomLeft : GuidePositionType.BottomRight;
            }

            if (state.GetUltraWidePositionType() == UltraWidePositionType.Top)
            {
                return pos == MVScreenPosition.Left ? GuidePositionType.BottomRight : GuidePositionType.BottomLeft;
            }

            return pos == MVScreenPosition.Left ? GuidePositionType.BottomLeft : GuidePositionType.BottomRight;
        }

        /// <summary>
        /// When the PIP window sits in a bottom corner, the guide goes above it. In every other
        /// corner it goes below.
        /// </summary>
        private GuidePositionType GetPIPGuidePositionType(MVState state, MVScreenPosition pos)
        {
            if (
                state.GetPIPPositionType() == MSView.Models.MVLayout.PIPPositionType.BottomLeft
                || state.GetPIPPositionType() == MSView.Models.MVLayout.PIPPositionType.BottomRight)
            {
                return GuidePositionType.TopCenter;
            }

            return GuidePositionType.BottomCenter;
        }

        /// <summary>
        /// The screen's column, Left or Right from the shared order control, picks which of the two
        /// mirrored rules applies.
        /// </summary>
        private GuidePositionType GetGuidePositionTypeByRule(MVState state, MVScreenPosition pos)
        {
            var column = Singleton<ScreenSizeOrderControl>.GetInstance().GetCurrentScreenColumn((ScreenInfo)pos);
            FSLogger.Error($"column:[{column}]");

            if (column == Column.Left)
            {
                return GetGuidePositionTypeByRuleInLeftColumnCase(state, pos);
            }

            return GetGuidePositionTypeByRuleInRightColumnCase(state, pos);
        }

        /// <summary>
        /// Starts from BottomCenter. If the box is wider than the screen, it moves beside the
        /// screen on the right. A lone screen whose vertical margin is under 10 units also moves
        /// right. In a column of several screens, the bottom screen with a small margin gets the
        /// guide above it instead.
        /// </summary>
        private GuidePositionType GetGuidePositionTypeByRuleInLeftColumnCase(MVState state, MVScreenPosition pos)
        {
            var type = GuidePositionType.BottomCenter;
            var column = Column.Left;
            var screenCountInLeftColumn = Singleton<ScreenSizeOrderControl>.GetInstance().GetScreenCountInColumn(column);
            var columnHeight = GetMyColumnHeight(myView, column);
            FSLogger.Error($"[{pos}] Height:[{columnHeight}]");

            if (guideBoxHorizontalLayout.UnitSizeWidth > myView.UnitSizeWidth)
            {
                type = GuidePositionType.BottomRight;
            }
            else
            {
                if (screenCountInLeftColumn == 1)
                {
                    if (CheckIfScreenBottomPaddingUnder10Unit(columnHeight))
                    {
                        type = GuidePositionType.BottomRight;
                    }
                }
                else
                {
                    if (Singleton<ScreenSizeOrderControl>.GetInstance().IsScreenBottomPosition((ScreenInfo)pos) 
                        && CheckIfScreenBottomPaddingUnder10Unit(columnHeight))
                    {
                        type = GuidePositionType.TopCenter;
                    }
                }
            }

            // A right-side placement needs room to the right of this column. If the outer margin
            // plus the top right-column screen width cannot hold the box, the tall box is used
            // instead.
            if (type == GuidePositionType.BottomRight)
            {
                var topRightScreen = (MVScreenPosition)Singleton<ScreenSizeOrderControl>.GetInstance().GetRightColumnTopScreenInfo();
                var topRightScreenView = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)topRightScreen);
                if (CheckIfOppositeColumnWidthUnderGuideBoxWidth(myView.UnitSizeWidth, topRightScreenView.UnitSizeWidth))
                {
                    type = GuidePositionType.TopRightVertical;
                }
            }

            return type;
        }

        /// <summary>
        /// Mirrors the left-column rule. Placements to the side go left, and the fallback is
        /// TopLeftVertical.
        /// </summary>
        private GuidePositionType GetGuidePositionTypeByRuleInRightColumnCase(MVState state, MVScreenPosition pos)
        {
            var type = GuidePositionType.BottomCenter;
            var column = Column.Right;
            var screenCountInRightColumn = Singleton<ScreenSizeOrderControl>.GetInstance().GetScreenCountInColumn(column);
            var columnHeight = GetMyColumnHeight(myView, column);

            FSLogger.Error($"[{pos}] Height:[{columnHeight}]");

            if (guideBoxHorizontalLayout.UnitSizeWidth > myView.UnitSizeWidth)
            {
                type = GuidePositionType.BottomLeft;             
            }
            else
            {
                if (screenCountInRightColumn == 1)
                {
                    if (CheckIfScreenBottomPaddingUnder10Unit(columnHeight))
                    {
                        type = GuidePositionType.BottomLeft;                        
                    }
                }
                else
                {
                    if (Singleton<ScreenSizeOrderControl>.GetInstance().IsScreenBottomPosition((ScreenInfo)pos)
                        && CheckIfScreenBottomPaddingUnder10Unit(columnHeight))
                    {
                        type = GuidePositionType.TopCenter;
                    }
                }
            }

            if (type == GuidePositionType.BottomLeft)
            {
                var topLeftScreen = (MVScreenPosition)Singleton<ScreenSizeOrderControl>.GetInstance().GetLeftColumnTopScreenInfo();
                var topLeftScreenView = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)topLeftScreen);
                if (CheckIfOppositeColumnWidthUnderGuideBoxWidth(myView.UnitSizeWidth, topLeftScreenView.UnitSizeWidth))
                {
                    type = GuidePositionType.TopLeftVertical;
                }

            }

            return type;
            
        }

        /// <summary>
        /// Treats the column as centered vertically and halves the leftover height, with integer
        /// division. For a maximum of 100 units and a column of 84, the margin is 8, so the result
        /// is true. A column of 80 gives 10, so the result is false.
        /// </summary>
        private bool CheckIfScreenBottomPaddingUnder10Unit(int columnHeight)
        {
            FSLogger.Error($"CheckIfScreenBottomPaddingUnder13Unit columnHeight:[{columnHeight}] padding:[{(ResolutionConfig.MaximumUnitHeight - columnHeight) / 2}] ");

            if ((ResolutionConfig.MaximumUnitHeight - columnHeight ) / 2 >= 10)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The space on the far side is the outer margin plus the opposite column width. It is too
        /// small when below the box width plus 3. For example, with a margin of 15 and a width of
        /// 70, 85 is not below 33 + 3, so the result is false. When no margin can be computed, the
        /// result is false.
        /// </summary>
        private bool CheckIfOppositeColumnWidthUnderGuideBoxWidth(int currentColumnWidth, int oppositeColumnWidth)
        {
            if (TryGetLeftOrRightPadding(currentColumnWidth, oppositeColumnWidth, out int padding))
            {
                if ((padding + oppositeColumnWidth) < (guideBoxHorizontalLayout.UnitSizeWidth + 2 + 1))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Assumes both columns are centered horizontally and halves the spare width. For a maximum
        /// of 160 units with columns of 60 and 70, the padding is 15. If the columns exceed the
        /// maximum, the padding stays 0 and the result is false.
        /// </summary>
        private bool TryGetLeftOrRightPadding(int currentColumnWidth, int oppositeColumnWidth, out int padding)
        {
            padding = 0;
            if ((ResolutionConfig.MaximumUnitWidth - (currentColumnWidth + oppositeColumnWidth)) < 0)
            {
                FSLogger.Error("Fail to calcultae padding.");
                return false;
            }

            padding = (ResolutionConfig.MaximumUnitWidth - (currentColumnWidth + oppositeColumnWidth)) / 2;
            FSLogger.Error($"Padding:[{padding}]");

            return true;
        }

        /// <summary>
        /// Sums the heights of the screen views listed in the column. Each position gets the same
        /// Top/Bottom swap as the placement rules. The myView parameter is not read in the sum.
        /// </summary>
        private int GetMyColumnHeight(MVScreenView myView, Column column)
        {
            var sameColumnList = Singleton<ScreenSizeOrderControl>.GetInstance().GetColumnList(column);

            int columnHeight = 0;
            foreach (var s in sameColumnList)
            {
                MVScreenPosition pos = (MVScreenPosition)s;
                UpdateScreenPosition(ref pos);
                MVScreenView screenView = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)pos);
                FSLogger.Error($"{screenView.UnitSizeWidth}, {screenView.UnitSizeHeight}");
                columnHeight += screenView.UnitSizeHeight;
            }

            return columnHeight;
        }

        /// <summary>
        /// Portrait splits into an ultra-wide mapping and a stacked-screen rule.
        /// </summary>
        private GuidePositionType GetGuidePositionTypeOnPortrait(MVState state, MVScreenPosition pos)
        {
            if (state.IsUltraWideMode())
            {
                return GetUltraWideSeroGuidePositionType(state, pos);
            }
            else
            {
                return GetSeroGuidePositionType(state, pos);
            }
        }

        /// <summary>
        /// With three screens, Top and unspecified ultra-wide positions send Center to the left and
        /// the rest to the right. Bottom instead sends Left to the left.
        /// </summary>
        private GuidePositionType GetUltraWideSeroGuidePositionType(MVState state, MVScreenPosition pos)
        {
            if (state.GetScreenType() == MSView.Models.MVLayout.ScreenType.Screen3)
            {
                if (state.GetUltraWidePositionType() == UltraWidePositionType.Top)
                {
                    return pos == MVScreenPosition.Center ? GuidePositionType.BottomLeft : GuidePositionType.BottomRight;
                }
                else if (state.GetUltraWidePositionType() == UltraWidePositionType.Bottom)
                    return pos == MVScreenPosition.Left ? GuidePositionType.BottomLeft : GuidePositionType.BottomRight;
                else
                {
                    return pos == MVScreenPosition.Center ? GuidePositionType.BottomLeft : GuidePositionType.BottomRight;
                }
            }

            else if (state.GetUltraWidePositionType() == UltraWidePositionType.Top)
            {
                if (state.GetScreenRotationType(MVScreenPosition.Center) == MSView.Models.MVLayout.ScreenRotationType.Portrait)
                    return pos == MVScreenPosition.Left ? GuidePositionType.BottomRight : GuidePositionType.BottomLeft;
                return pos == MVScreenPosition.Left ? GuidePositionType.BottomLeft : GuidePositionType.BottomRight;
            }
            else
            {
                if (state.GetScreenRotationType(MVScreenPosition.Center) == MSView.Models.MVLayout.ScreenRotationType.Portrait)
                    return pos == MVScreenPosition.Left ? GuidePositionType.BottomLeft : GuidePositionType.BottomRight;
                return pos == MVScreenPosition.Left ? GuidePositionType.BottomRight : GuidePositionType.BottomLeft;
            }
        }

        /// <summary>
        /// Adds the heights of the screens from Left through pos. On a game screen monitor each
        /// loop value is mirrored as count minus value plus 1. With 3 screens, a value whose
        /// integer is 1 maps to 3.
        /// </summary>
        private GuidePositionType GetSeroGuidePositionType(MVState state, MVScreenPosition pos)
        {
            int totalHeight = 0;

            for (MVScreenPosition scrctr = MVScreenPosition.Left; scrctr <= pos; scrctr++)
            {
                MVScreenPosition tempPos = CommonConfig.IsGameScreenMonitor
                    ? (MVScreenPosition)(state.GetScreenCount() - (int)scrctr + 1) : scrctr;

                var screenView = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)tempPos);
                totalHeight += screenView.UnitSizeHeight;
            }

            // Halves the unit width left after the summed height. Under 10 units sends the guide
            // to the left, and 10 or more sends it to the right. A game screen monitor swaps the
            // two results.
            if ((ResolutionConfig.MaximumUnitWidth - totalHeight) / 2 < 10)
            {
                return CommonConfig.IsGameScreenMonitor ? GuidePositionType.BottomRight : GuidePositionType.BottomLeft;
            }

            return CommonConfig.IsGameScreenMonitor ? GuidePositionType.BottomLeft : GuidePositionType.BottomRight;
        }
    }
}
