/*
 * Builds and manages a FLUX page template for account screens. The base Template is created from a
 * layer and the remark string of a page template type, and the constructor prepares the title and
 * subtitle text boxes, the button row and a logo image. CreateTemplate must run after
 * construction: it stores the touch and key handlers, sets up the root, TOP, NECK, BODY and
 * BUTTONS areas, and subscribes the key handler on the root layout. The Render, Add and Update
 * methods then fill or change those areas, and the ones that add items finish by calling Update on
 * the template. DisposeAll undoes the subscriptions made in CreateTemplate and releases the child
 * layouts before disposing the template.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using CSAccount.Common_Util.Views;
using static CSAccount.Common_Util.Views.OSDDefines;
using NUI = Tizen.NUI;
using System;
using System.Collections.Generic;

namespace CSAccount.Common_Util.Widget
{
    /**
     * @brief Layout abstraction of FLUX framework, The template consists of the elements required by each Layer.
     */
    public class SSOTemplate : Template
    {
        /// <summary>
        /// Created only in CreateTemplate, and only for template types other than
        /// _LayoutScrollButtonCenterButtonType. Otherwise it stays null, which UpdateTopLayout
        /// checks for.
        /// </summary>
        private SSOLayout topLayoutInTemplate { get; set; }
        /// <summary>
        /// Left and right callbacks run by the OOBE touch handler on the TOP strip. Both are set in
        /// CreateTemplate, may be null, and are invoked with ?.
        /// </summary>
        private Action leftTopClickHandler = null;
        private Action rightTopClickHandler = null;
        /// <summary>
        /// Kept so that DisposeAll can detach the same delegate that CreateTemplate attached to the
        /// root layout's KeyEvent.
        /// </summary>
        private NUI.EventHandlerWithReturnType<object, NUI.BaseComponents.View.KeyEventArgs, bool> rootLayoutKeyEvent = null;
        /// <summary>
        /// Selects the base template through its remark, the StackUpWeight row, and whether the TOP
        /// strip and BUTTONS area are set up.
        /// </summary>
        private PageTemplateType layoutType = 0;
        /// <summary>
        /// Holds the last layout passed to AddLayoutToTemplateBody. DisposeAll disposes that layout
        /// and then clears this reference.
        /// </summary>
        private SSOLayout templateBodyLayout = null;
        /// <summary>
        /// Box that stacks the title boxes (plus a logo row in RenderLogoTitleArea). It is built
        /// once in the constructor and is placed in the NECK area only by the Render methods.
        /// </summary>
        private readonly SSOLayout titleLayout = null;
        private readonly SSOLayout templateButtonLayout = null;
        private readonly SSOTextBox titleTextBox = null;
        private readonly SSOTextBox subtitle1TextBox = null;
        private readonly SSOTextBox subtitle2TextBox = null;
        /// <summary>
        /// Logo image whose pixel position is computed by UpdateKnoxImagePosition from the window
        /// size and the root layout width.
        /// </summary>
        private readonly NUI.BaseComponents.ImageView knoxImage = null;
        /// <summary>
        /// Assigned at the end of CreateTemplate from the RootLayout area. DisposeAll disposes it
        /// and sets it to null, so a second DisposeAll skips this step.
        /// </summary>
        private Tizen.TV.FLUX.Component.Layout rootLayoutInTemplate { get; set; }
        /// <summary>
        /// Area names passed to GetAreaLayout, AddItem and RemoveItem. The callers in this class
        /// check for a null result from GetAreaLayout before using the area.
        /// </summary>
        public static readonly string T_Top = "TOP";
        public static readonly string T_Skin = "SKIN";
        public static readonly string T_Neck = "NECK";
        public static readonly string T_Body = "BODY";
        public static readonly string T_Button = "BUTTONS";

        // Weights of header and body for StackUp templates
        public static int[,] StackUpWeight = new int[,]
        {
            {46, 59},
            {33, 72},
            {30, 75},
            {33, 89},
            {43, 79},
            {37, 85},
            {43, 79},
            {38, 67},
            {40, 65},
        };

        /**
        * @brief Get the title area of the template.
        * @return Layout object or null
        * @code
        * Layout titleArea = SSOTemplate.GetTitleArea();
        * @endcode
        */
        public Tizen.TV.FLUX.Component.Layout GetTitleArea()
        {
            // GetAreaLayout already returns either the layout or null, so both branches just pass
            // that result through. The title boxes are placed in this NECK area.
            Tizen.TV.FLUX.Component.Layout SSOLayout = this.GetAreaLayout(T_Neck);
            if (SSOLayout != null)
            {
                return SSOLayout;
            }
            else
            {
                return null;
            }
        }

        /**
        * @brief Get the body area of the template.
        * @return Layout object or null
        * @code
        * Layout bodyArea = SSOTemplate.GetBodyArea();
        * @endcode
        */
        public Tizen.TV.FLUX.Component.Layout GetBodyArea()
        {
            // Returns the BODY area. UpdateBodyAreaPadding changes the padding of the layout
            // returned here.
            Tizen.TV.FLUX.Component.Layout SSOLayout = this.GetAreaLayout(T_Body);
            if (SSOLayout != null)
            {
                return SSOLayout;
            }
            else
            {
                return null;
            }
        }

        /**
        * @brief Get the title text box of the template.
        * @return SSOTextBox object or null
        * @code
        * SSOTextBox titleTextBox = SSOTemplate.GetTitleTextBox();
        * @endcode
        */
        public SSOTextBox GetTitleTextBox()
        {
            // The three text boxes are created in the constructor and are readonly, so these
            // getters return objects even before any Render call. The boxes only join the layout
            // tree once a Render method adds them to titleLayout.
            return titleTextBox;
        }

        /**
        * @brief Get the sub-title 1 text box of the template.
        * @return SSOTextBox object or null
        * @code
        * SSOTextBox subtitle1TextBox = SSOTemplate.GetSubTitle1TextBox();
        * @endcode
        */
        public SSOTextBox GetSubTitle1TextBox()
        {
            return subtitle1TextBox;
        }

        /**
        * @brief Get the sub-title 2 text box of the template.
        * @return SSOTextBox object or null
        * @code
        * SSOTextBox subtitle2TextBox = SSOTemplate.GetSubTitle2TextBox();
        * @endcode
        */
        public SSOTextBox GetSubTitle2TextBox()
        {
            return subtitle2TextBox;
        }

        /**
        * @brief Set z order to lowest.
        * @code
        * SSOTemplate.SetLowerToBottom();
        * @endcode
        */
        public void SetLowerToBottom()
        {
            SSOLogger.Start();

            // The as cast yields null when the area is missing or is not a RootLayout, and then
            // nothing changes. The new name replaces the one CreateTemplate gave this same area.
            Tizen.TV.FLUX.Component.RootLayout rootLayout = this.GetAreaLayout("RootLayout") as Tizen.TV.FLUX.Component.RootLayout;

            if (rootLayout != null)
            {
                rootLayout.Name = "rootBaseTemplate";
                // Sends the root below its siblings, the opposite of the RaiseToTop call in
                // CreateTemplate.
                rootLayout.LowerToBottom();
            }
        }

        /**
        * @brief Remove RootLayout from Layer.
        * @code
        * SSOTemplate.RemoveRootLayoutFromLayer(layer);
        * @endcode
        */
        public void RemoveRootLayoutFromLayer(NUI.Layer layer)
        {
            SSOLogger.Start();

            Tizen.TV.FLUX.Component.RootLayout rootLayout = this.GetAreaLayout("RootLayout") as Tizen.TV.FLUX.Component.RootLayout;
            
            // Removal needs both a root and a layer. The template is disposed on the next step
            // whether or not anything was removed.
            if (rootLayout != null && layer != null)
            {
                layer.Remove(rootLayout);
            }

            // The template is disposed on every path through this method, so the object must not
            // be used after this call.
            this.Dispose();
        }

        /**
        * @brief Constructor.
        * @param[in] layer - Type of the layer will get template from FLUX
        * @param[in] type - Type of the template will use
        * @param[in] needNeckBg - Whether the neck template will have background image
        * @code
        * SSOTemplate preTemplate = new SSOTemplate(SSOLayerType.Pre.ToLayer(), PageTemplateType.DetailCenterLeftSideBar);
        * @endcode
        */
        public SSOTemplate(NUI.Layer layer, PageTemplateType type, bool needNeckBg = true) : base(layer, RemarkAttribute.GetRemark(type))
        {
            // The base constructor has already run with RemarkAttribute.GetRemark(type). The type
            // is stored for CreateTemplate, which reads the same remark again.
            SSOLogger.Start($"{type}");
            this.layoutType = type;

            // Title container that fills its parent, centres its children and puts no gap between
            // them.
            this.titleLayout = new SSOLayout(LayoutTypes.Box)
            {
                Name = "titleLayout"
            };
            this.titleLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.titleLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            this.titleLayout.LayoutParam.Align = Aligns.MiddleCenter;
            this.titleLayout.LayoutParam.ItemGap = 0;

            // The title box keeps the maximum title width. Its height may range from
            // COMMON_BG1_TITLE_H up to COMMON_BG1_TITLE_H_MAX. The Render methods set its minimum
            // size later.
            this.titleTextBox = new SSOTextBox("C_TextBoxMultiLine_01", false)
            {
                Name = "title",
                WidgetSize = new WidgetSize(COMMON_TITLE_W_MAX, COMMON_BG1_TITLE_H),
                PointSize = Constant.T60,
                TextColorChip = BASIC1100,
                TextWeight = TEXT_FONTFAMILY_ONE700,
                HorizontalAlign = NUI.HorizontalAlignment.Center,
                VerticalAlign = NUI.VerticalAlignment.Center,
                OverflowOption = SSOTextOverflow.OverFlow2,
                MaxWidgetSize = new WidgetSize(COMMON_TITLE_W_MAX, COMMON_BG1_TITLE_H_MAX),
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent
                }
            };

            // The subtitle1 maximum height depends on the orientation at construction time.
            // RefreshSubTitles recomputes it from the orientation its caller passes after a
            // rotation.
            int iSubtitle1HeightMax = COMMON_BG1_SUBTITLE1_H_MAX_L;

            bool bIsLandscape = WindowUtil.IsLandScapeViewMode();
            if (!bIsLandscape)
            {
                iSubtitle1HeightMax = COMMON_BG1_SUBTITLE1_H_MAX_P;
            }

            SSOLogger.Info($"bIsLandscape: {bIsLandscape}, iSubtitle1HeightMax: {iSubtitle1HeightMax}");

            this.subtitle1TextBox = new SSOTextBox("C_TextBoxMultiLine_01", false)
            {
                Name = "subtitle1",
                WidgetSize = new WidgetSize(COMMON_TITLE_W_MAX, COMMON_BG1_SUBTITLE1_H),
                PointSize = Constant.T32,
                TextColorChip = WHITE180,
                TextWeight = TEXT_FONTFAMILY_ONE400,               
                HorizontalAlign = NUI.HorizontalAlignment.Center,
                VerticalAlign = NUI.VerticalAlignment.Top,
                OverflowOption = SSOTextOverflow.OverFlow3,
                MinWidgetSize = new WidgetSize(COMMON_TITLE_W_MIN, COMMON_BG1_SUBTITLE1_H),
                MaxWidgetSize = new WidgetSize(COMMON_TITLE_W_MAX, iSubtitle1HeightMax),
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent
                }
            };

            // Unlike the title and subtitle1 boxes, subtitle2 sets its height with
            // AutoFitToChildren instead of filling the parent.
            this.subtitle2TextBox = new SSOTextBox("C_TextBoxMultiLine_01", false)
            {
                Name = "subtitle2",
                WidgetSize = new WidgetSize(COMMON_TITLE_W_MAX, COMMON_BG1_SUBTITLE2_H_MAX),
                PointSize = Constant.T24,
                TextColorChip = BASIC160,
                TextWeight = TEXT_FONTFAMILY_ONE400,
                HorizontalAlign = NUI.HorizontalAlignment.Center,
                VerticalAlign = NUI.VerticalAlignment.Top,
                OverflowOption = SSOTextOverflow.OverFlow2,
                MaxWidgetSize = new WidgetSize(COMMON_TITLE_W_MAX, COMMON_BG1_SUBTITLE2_H),
                MinWidgetSize = new WidgetSize(COMMON_TITLE_W_MIN, COMMON_BG1_SUBTITLE2_H_MAX),
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.AutoFitToChildren
                }
            };

            // Horizontal button row, 219 units wide (minimum 119), with a height that fits the
            // buttons and a 1-unit gap between them. It is shared by the add and replace button
            // methods, so buttons added through AddButtonInTemplateButton accumulate in this one
            // layout.
            this.templateButtonLayout = new SSOLayout(LayoutTypes.LinearHorizontal)
            {
                Name = "Bottom",
                WidgetSize = new WidgetSize(219, 17),
                MaxWidgetSize = new WidgetSize(219, 17),
                MinWidgetSize = new WidgetSize(119, 17)
            };
            this.templateButtonLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            this.templateButtonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AutoFitToChildren;
            this.templateButtonLayout.LayoutParam.ItemGap = 1;
            this.templateButtonLayout.LayoutParam.Align = Aligns.MiddleCenter;
           
            // Logo image sized 216 by 40 pixels. This constructor does not set its position;
            // UpdateKnoxImagePosition does.
            this.knoxImage = new NUI.BaseComponents.ImageView
            {
                ResourceUrl = SSOUtil.GetImageResourceURL("i_icon_logo_securedbyknox.svg"),
                Size2D = new NUI.Size2D(216,40)
            };
        }

        /**
        * @brief Setup function to create template layout. need to call after ctor.
        * @param[in] isWizardOOBE - whether device in wizard OOBE
        * @param[in] viewId - viewId related to layout name
        * @param[in] onKeyEvent - keyevent delegate for rootLayout
        * @param[in] leftTopHandler - handler for a touch on the left top area in OOBE
        * @param[in] rightTopHandler - handler for a touch on the right top area in OOBE
        * @return SSOTemplate - SSOTemplate object
        * @code
        * SSOTemplate SSOTemplate = preTemplate.CreateTemplate(isWizardOOBE, viewId, OnKeyEvent);
        * @endcode
        */
        public SSOTemplate CreateTemplate(bool isWizardOOBE, string viewId, NUI.EventHandlerWithReturnType<object, NUI.BaseComponents.View.KeyEventArgs, bool> onKeyEvent, Action leftTopHandler = null, Action rightTopHandler = null)
        {
            SSOLogger.Start();

            // The callbacks and the key delegate are stored before any subscription is made. The
            // OOBE touch handler reads the callbacks, and DisposeAll later uses the stored key
            // delegate to unsubscribe.
            this.leftTopClickHandler = leftTopHandler;
            this.rightTopClickHandler = rightTopHandler;
            this.rootLayoutKeyEvent = onKeyEvent;

            string remark = RemarkAttribute.GetRemark(this.layoutType);
            SSOLogger.Info("create new template type:" + remark);
            
            // If the RootLayout area exists, it gets a fully transparent background, 0.2 opacity
            // and no gap between areas.
            Tizen.TV.FLUX.Component.RootLayout rootLayout = this.GetAreaLayout("RootLayout") as Tizen.TV.FLUX.Component.RootLayout;
            if (rootLayout != null)
            {
                rootLayout.LayoutParam.ItemGap = 0;
                rootLayout.Name = "rootTemplate";
                rootLayout.BackgroundColor = new NUI.Color(0f, 0f, 0f, 0f);
                rootLayout.Opacity = 0.2f;
            }

            // The _LayoutScrollButtonCenterButtonType template gets no TOP strip. For it,
            // topLayoutInTemplate stays null, and UpdateTopLayout then only calls Update.
            if(this.layoutType!= PageTemplateType._LayoutScrollButtonCenterButtonType)
            {
                // The strip height follows the current orientation. UpdateTopLayout makes the same
                // choice again on rotation.
                int topAreaHeight = WindowUtil.IsLandScapeViewMode() ? OSDDefinesSub.TOP_H_LANDSCAPE : OSDDefinesSub.TOP_H_PORTRAIT;

                this.topLayoutInTemplate = new SSOLayout(LayoutTypes.Box)
                {
                    Name = "TOP",
                    WidgetSize = new WidgetSize(219, topAreaHeight),
                    MaxWidgetSize = new WidgetSize(219, topAreaHeight),
                    MinWidgetSize = new WidgetSize(119, topAreaHeight),
                    LayoutParam =
                    {
                        Align = Aligns.TopCenter
                    }
                };
                
                // Only in wizard OOBE does the strip get touch offsets and the touch handler.
                // DisposeAll removes that handler only when passed true, so it must receive the
                // same flag that was passed here.
                if (isWizardOOBE)
                {
                    TouchSupport.SetLayoutTouchOffSet(this.topLayoutInTemplate, -32, 32, 0, 0);
                    this.topLayoutInTemplate.TouchEvent += TopLayoutTouchEventForOOBE;
                }

                this.AddItem(T_Top, this.topLayoutInTemplate);
            }

            // NECK fills the parent height, is centred, has no gap, and is named after the remark.
            // For StackUp remarks, its weight comes from column 0 of the StackUpWeight row
            // (int)layoutType; for example, integer value 1 gives a weight of 33. Only rows 0 to 8
            // exist, so a StackUp type's integer value must be below 9.
            Tizen.TV.FLUX.Component.Layout neckLayout = this.GetAreaLayout(T_Neck);
            if (neckLayout != null)
            {
                neckLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                neckLayout.LayoutParam.ItemGap = 0;
                neckLayout.Name = "Template_NECK_" + remark;
                neckLayout.LayoutParam.Align = Aligns.MiddleCenter;
                if (remark.Contains("StackUp"))
                {
                    // Set weight of header
                    neckLayout.LayoutParam.Weight = StackUpWeight[(int)this.layoutType, 0];
                }

                neckLayout.UpdateLayout();
            }
            else
            {
                SSOLogger.Info("neck is null");
            }

            // BODY gets the same setup as NECK. Its StackUp weight comes from column 1 of the same
            // row; for example, value 1 gives 72, against 33 for the neck.
            Tizen.TV.FLUX.Component.Layout bodyLayout = this.GetAreaLayout(T_Body);
            if (bodyLayout != null)
            {
                bodyLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                bodyLayout.LayoutParam.ItemGap = 0;
                bodyLayout.Name = "Template_BODY_" + remark;
                bodyLayout.LayoutParam.Align = Aligns.MiddleCenter;
                if (remark.Contains("StackUp"))
                {
                    // Set weight of body
                    bodyLayout.LayoutParam.Weight = StackUpWeight[(int)this.layoutType, 1];
                }

                bodyLayout.UpdateLayout();
            }

            // The BUTTONS area is set up for every type except _LayoutStackUpDefaultType: a unit
            // height of 17, height fitted to its children, and centred alignment.
            if (this.layoutType != PageTemplateType._LayoutStackUpDefaultType)
            {
                Tizen.TV.FLUX.Component.Layout buttonLayout = this.GetAreaLayout(T_Button);
                if (buttonLayout != null)
                {
                    buttonLayout.UnitSizeHeight = 17;
                    buttonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AutoFitToChildren;
                    buttonLayout.LayoutParam.Align = Aligns.MiddleCenter;
                    buttonLayout.Name = "Template_BUTTONS_" + remark;
                    buttonLayout.UpdateLayout();
                }
            }

            // In wizard OOBE the template background is switched off. Other cases leave
            // BackgroundEnabled as it was.
            if (isWizardOOBE)
            {
                this.BackgroundEnabled = false;
            }

            // This is the same RootLayout area as above. It is renamed with viewId appended,
            // raised above its siblings, and given the key handler. Using += keeps any handlers
            // that were already attached.
            this.rootLayoutInTemplate = GetRootLayoutInTemplate();
            if (this.rootLayoutInTemplate != null)
            {
                this.rootLayoutInTemplate.Name = "Template_RootLayout" + viewId;
                this.rootLayoutInTemplate.RaiseToTop();

                this.rootLayoutInTemplate.KeyEvent += onKeyEvent;
            }
            // update template
            this.Update();

            // Returns the same instance so that it can be chained directly after the constructor.
            return this;
        }

        private void UpdateKnoxImagePosition()
        {
            // x starts at the window width in pixels and keeps that value when no root layout is
            // set.
            int x = NUI.Window.Instance.Size.Width;
            if (this.rootLayoutInTemplate != null)
            {
                SSOLogger.Info($"rootLayoutInTemplate width {this.rootLayoutInTemplate.UnitSize.Width} height {this.rootLayoutInTemplate.UnitSize.Height}");

                int rootLayoutWidth = this.rootLayoutInTemplate.UnitSize.Width;
                // With a wizard launch and a root wider than SCREEN_W, x becomes excess*4 +
                // SCREEN_W*8. For example, a root 20 units wider gives 80 + SCREEN_W*8. Taking 8
                // pixels per unit, as the touch handler does, this is the right edge of a
                // SCREEN_W-wide area centred in the wider root.
                if (SSOUtil.IsLaunchByWizard() && rootLayoutWidth > SCREEN_W)
                {
                    // 21 : 9 ratio
                    SSOLogger.Info("21 : 9 screen OOBE");
                    x = (rootLayoutWidth - SCREEN_W) * 4;
                    x = x + SCREEN_W * 8;
                }

                // With reverse OSD, x is set to 320, overriding both earlier values. This only
                // applies when a root layout exists.
                if (DeviceInfo.IsReverseOSD)
                {
                    x = 320;
                }
            }

            // Places the image 280 pixels left of x and 96 pixels above the window bottom; for
            // example, x = 1920 gives a left edge at 1640.
            knoxImage.Position2D = new NUI.Position2D(x - 280, NUI.Window.Instance.Size.Height - 96);
        }

        private bool TopLayoutTouchEventForOOBE(object sender, Tizen.NUI.BaseComponents.View.TouchEventArgs e)
        {
            // Only the Down state of the first touch point is handled. Every other touch state
            // falls through to the return and is still reported as handled.
            if (e != null && e.Touch != null && (e.Touch.GetState(0) == NUI.PointStateType.Down))
            {
                // Local pixel positions are divided by 8 and truncated so they can be compared
                // with unit sizes; for example, 250 pixels becomes 31 units.
                int touchPointX = (int)(e.Touch.GetLocalPosition(0).X / 8f);
                int touchPointY = (int)(e.Touch.GetLocalPosition(0).Y / 8f);
                SSOLogger.Info($"{touchPointX} {touchPointY}");

                bool leftTopTouchArea = false;
                bool rightTopTouchArea = false;
                Tizen.TV.FLUX.Component.Layout topLayout = sender as Tizen.TV.FLUX.Component.Layout;
                if (topLayout != null)
                {
                    SSOLogger.Info($"{topLayout.UnitSizeWidth} {topLayout.UnitPositionX} {topLayout.UnitPositionY}");
                    // A touch left of BtnWidthInOOBE units is the left zone. A touch beyond
                    // UnitSizeWidth minus BtnWidthInOOBE is the right zone. The middle counts as
                    // neither, and if the sender is not a Layout, no zone is chosen.
                    if (touchPointX < BtnWidthInOOBE)
                    {
                        leftTopTouchArea = true;
                        SSOLogger.Info("LEFT Key touch");
                    }
                    else if (touchPointX > topLayout.UnitSizeWidth - BtnWidthInOOBE)
                    {
                        rightTopTouchArea = true;
                        SSOLogger.Info("Right Key touch");

                    }
                }

                // Reverse OSD mirrors the zones: a touch in the physical right zone runs the left
                // handler, and a touch in the left zone runs the right handler.
                bool isLeftBtnClick = (leftTopTouchArea && !DeviceInfo.IsReverseOSD) || (rightTopTouchArea && DeviceInfo.IsReverseOSD);
                bool isRightBtnClick = (rightTopTouchArea && !DeviceInfo.IsReverseOSD) || (leftTopTouchArea && DeviceInfo.IsReverseOSD);

                if (isLeftBtnClick)
                {
                    SSOLogger.Info("LeftKeyClickHandlerInOOBE");
                    this.leftTopClickHandler?.Invoke();
                }
                else if (isRightBtnClick)
                {
                    SSOLogger.Info("RightKeyClickHandlerInOOBE");
                    this.rightTopClickHandler?.Invoke();
                }
            }
            // Returning true marks every touch that reaches this handler as consumed, including
            // touches outside both zones.
            return true;
        }

        /**
        * @brief Get the root layout of the template.
        * @return Layout object or null
        * @code
        * Layout rootLayout = SSOTemplate.GetRootLayoutInTemplate();
        * @endcode
        */
        public Tizen.TV.FLUX.Component.Layout GetRootLayoutInTemplate()
        {
            // Returns the RootLayout area without the RootLayout cast used by SetLowerToBottom.
            // CreateTemplate stores its result in rootLayoutInTemplate.
            Tizen.TV.FLUX.Component.Layout rootLayout = this.GetAreaLayout("RootLayout");
            if (rootLayout != null)
            {
                return rootLayout;
            }
            else
            {
                return null;
            }
        }


        /**
        * @brief Update the top area layout when rotation.
        * @note height resized.
        * @code
        * SSOTemplate.UpdateTopLayout(isLandscape);
        * @endcode
        */
        public void UpdateTopLayout(bool isLandscape)
        {
            // Applies the same 219/119 widths as CreateTemplate, using the height for the given
            // orientation. Update runs on the template even when no TOP strip exists.
            if (this.topLayoutInTemplate != null)
            {
                int topAreaHeight = isLandscape ? OSDDefinesSub.TOP_H_LANDSCAPE : OSDDefinesSub.TOP_H_PORTRAIT;

                this.topLayoutInTemplate.WidgetSize = new WidgetSize(219, topAreaHeight);
                this.topLayoutInTemplate.MaxWidgetSize = new WidgetSize(219, topAreaHeight);
                this.topLayoutInTemplate.MinWidgetSize = new WidgetSize(119, topAreaHeight);
                this.topLayoutInTemplate.UpdateLayout();
            }
            this.Update();
        }

        /**
        * @brief Render the title area.
        * @code
        * SSOTemplate.RenderTitleArea(title, subTitle1, subTitle2);
        * @endcode
        */
        public void RenderTitleArea(string titleText, string subTitle1, string subTitle2)
        {
            SSOLogger.Start();

            // Each text goes through the reverse-OSD bracket conversion. The title minimum height
            // is reset to the full COMMON_BG1_TITLE_H, undoing the 5-unit reduction made in
            // RenderLogoTitleArea.
            titleTextBox.Text = SSOUtil.ConvertBracketIfReverseOSD(titleText);
            titleTextBox.MinWidgetSize = new WidgetSize(COMMON_TITLE_W_MIN, COMMON_BG1_TITLE_H);
            subtitle1TextBox.Text = SSOUtil.ConvertBracketIfReverseOSD(subTitle1);
            subtitle2TextBox.Text = SSOUtil.ConvertBracketIfReverseOSD(subTitle2);

            // The order of these Add calls sets the vertical order: title, then subtitle1, then
            // subtitle2.
            titleLayout.Add(titleTextBox);
            titleLayout.Add(subtitle1TextBox);
            titleLayout.Add(subtitle2TextBox);

            titleLayout.UpdateLayout();

            // titleLayout is placed in the NECK area and the template is updated so the new
            // content is laid out.
            AddItem(T_Neck, titleLayout);
            this.Update();
        }

        /**
        * @brief Render Title area with logo on it.
        * @code
        * SSOTemplate.RenderLogoTitleArea(title, subTitle1);
        * @endcode
        */
        public void RenderLogoTitleArea(string titleText, string subTitle1)
        {
            SSOLogger.Start();

            // Logo row 5 units high at title width. The title minimum height is reduced by 5
            // below, so the logo plus the title start from the same minimum height as a plain
            // title.
            SSOLayout logoLayout = new SSOLayout(LayoutTypes.Box)
            {
                Name = "logoLayout",
                WidgetSize = new WidgetSize(COMMON_TITLE_W_MAX, 5),
                MaxWidgetSize = new WidgetSize(COMMON_TITLE_W_MAX, 5),
                MinWidgetSize = new WidgetSize(COMMON_TITLE_W_MIN, 5)
            };
            logoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            logoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            logoLayout.LayoutParam.Align = Aligns.MiddleCenter;
            logoLayout.LayoutParam.ItemGap = 0;
            
            // Image box stored in the logo row under the key LogoImage. It is 35 by 5 units and
            // its image source comes from SSOUtil.GetAccountLogo.
            logoLayout["LogoImage"] = new SSOImageBox(false)
            {
                ResourceUrl = SSOUtil.GetAccountLogo(),
                WidgetSize = new WidgetSize(35, 5),
            };

            titleTextBox.Text = SSOUtil.ConvertBracketIfReverseOSD(titleText);
            titleTextBox.MinWidgetSize = new WidgetSize(COMMON_TITLE_W_MIN, COMMON_BG1_TITLE_H - 5);

            subtitle1TextBox.Text = SSOUtil.ConvertBracketIfReverseOSD(subTitle1);

            // This variant stacks logo, title and subtitle1, and never adds subtitle2.
            titleLayout.Add(logoLayout);
            titleLayout.Add(titleTextBox);
            titleLayout.Add(subtitle1TextBox);

            titleLayout.UpdateLayout();

            AddItem(T_Neck, titleLayout);
            this.Update();
        }

        /**
        * @brief Update TitleText.
        * @code
        * Template.UpdateTitle("updated title");
        * @endcode
        */
        public void UpdateTitle(string title)
        {
            // Applies the same reverse-OSD bracket conversion as the Render methods. The title box
            // is set by the constructor, so the ?. only matters if that ever changes.
            titleTextBox?.SetText(SSOUtil.ConvertBracketIfReverseOSD(title));
        }

        /**
        * @brief Update SubTitle.
        * @code
        * Template.UpdateSubTitle("updated subTitle1");
        * @endcode
        */
        public void UpdateSubTitle(string subTitle1)
        {
            // Changes only subtitle1. To change subtitle2, use RefreshSubTitles.
            subtitle1TextBox?.SetText(SSOUtil.ConvertBracketIfReverseOSD(subTitle1));
        }

        /**
        * @brief Update subtitle on the title area's layout.
        * @code
        * Template.RefreshSubTitles(isLandscape, "updated subtitle", "updated subtitle2");
        * @endcode
        */
        public void RefreshSubTitles(bool isLandscape, string subTitle1, string subTitle2)
        {
            SSOLogger.Start();

            if (null == this.titleLayout)
            {
                SSOLogger.Err("Title Area layout invalid");
                return;
            }

            try
            {
                // Both subtitles are removed first. Subtitle1 is then re-added, and subtitle2 is
                // re-added only when its new text is non-empty. This keeps the order title,
                // subtitle1, subtitle2 and drops subtitle2 when its text is empty.
                this.titleLayout.Remove(this.subtitle1TextBox);
                this.titleLayout.Remove(this.subtitle2TextBox);

                int iSubtitle1HeightMax = COMMON_BG1_SUBTITLE1_H_MAX_L;
                if (!isLandscape)
                {
                    iSubtitle1HeightMax = COMMON_BG1_SUBTITLE1_H_MAX_P;
                }
                this.subtitle1TextBox.MaxWidgetSize = new WidgetSize(COMMON_TITLE_W_MAX, iSubtitle1HeightMax);
                this.subtitle1TextBox.Text = subTitle1;
                // titleLayout is laid out again after the removal, before subtitle1 returns with
                // its new maximum size.
                this.titleLayout.UpdateLayout();
                this.titleLayout.Add(this.subtitle1TextBox);

                if (!string.IsNullOrEmpty(subTitle2))
                {
                    this.subtitle2TextBox.Text = subTitle2;
                    this.titleLayout.Add(this.subtitle2TextBox);
                }

                this.titleLayout.UpdateLayout();
                // The NECK area is refreshed as well. Any exception is logged and swallowed, and
                // the End log still runs.
                this.GetTitleArea()?.UpdateLayout();
            }
            catch (Exception ex)
            {
                SSOLogger.Err(ex.Message + " : " + ex.StackTrace);
            }

            SSOLogger.End();
        }

        /**
        * @brief Add an SSOLayout to body area in this template.
        * @param[in] body - SSOLayout object
        * @code
        * Template.AddLayoutToTemplateBody(BodyLayout);
        * @endcode
        */
        public void AddLayoutToTemplateBody(SSOLayout body)
        {
            SSOLogger.Start();

            // A null body returns at once without calling Update, so the second null check below
            // always passes.
            if (body == null)
            {
                return;
            }

            if (body != null)
            {
                // Only the most recent body is kept for DisposeAll. A body replaced by a later
                // call is no longer disposed through this field.
                this.templateBodyLayout = body;
            }

            this.AddItem(T_Body, body);
            this.Update();
        }

        /**
        * @brief Add an SSOButtonText to button area in this template.
        * @param[in] button - SSOButtonText object
        * @code
        * Template.AddButtonInTemplateButton(button);
        * @endcode
        */
        public void AddButtonInTemplateButton(SSOButtonText[] button)
        {
            SSOLogger.Start();

            // A null or empty array changes nothing. Otherwise the buttons are appended to the
            // shared row, so repeated calls accumulate buttons; UpdateButtonInTemplate replaces
            // them instead.
            if (button == null || button.Length == 0)
            {
                return;
            }

            foreach (SSOButtonText buttonItem in button)
            {
                templateButtonLayout.Add(buttonItem);
            }

            this.AddItem(T_Button, templateButtonLayout);
            this.Update();
        }

        /**
        * @brief Add a widget to an area of the template.
        * @param[in] area - area name
        * @param[in] item - widget
        * @code
        * Template.AddWidgetToTemplate("NECK", browserWidget);
        * @endcode
        */
        public void AddWidgetToTemplate(string area, NUI.BaseComponents.View item)
        {
            SSOLogger.Start();

            try
            {
                // An empty area name, or an item that is not a ComponentBase, is skipped without
                // notice, but Update still runs. Any exception is logged and not rethrown.
                if (!string.IsNullOrEmpty(area))
                {
                    Tizen.TV.FLUX.Component.ComponentBase componentBase = item as Tizen.TV.FLUX.Component.ComponentBase;
                    if (componentBase != null)
                    {
                        this.AddItem(area, componentBase);
                    }
                }

                this.Update();
            }
            catch (Exception ex)
            {
                SSOLogger.Err(ex.Message + " : " + ex.StackTrace);
            }
        }

        /**
        * @brief Remove a widget from an area of the template.
        * @param[in] area - area name
        * @param[in] item - widget
        * @code
        * Template.RemoveWidgetFromTemplate("NECK", Widget);
        * @endcode
        */
        public void RemoveWidgetFromTemplate(string area, NUI.BaseComponents.View item)
        {
            SSOLogger.Start();

            try
            {
                // Same guards as AddWidgetToTemplate: nothing is removed for an empty area name or
                // an item that is not a ComponentBase, and Update still runs.
                if (!string.IsNullOrEmpty(area))
                {
                    Tizen.TV.FLUX.Component.ComponentBase componentBase = item as Tizen.TV.FLUX.Component.ComponentBase;
                    if (componentBase != null)
                    {
                        this.RemoveItem(area, componentBase);
                    }
                }

                this.Update();
            }
            catch (Exception ex)
            {
                SSOLogger.Err(ex.Message + " : " + ex.StackTrace);
            }
        }
        
        /**
        * @brief Replace the buttons in the button area of this template.
        * @param[in] button - SSOButtonText object
        * @code
        * Template.UpdateButtonInTemplate(button);
        * @endcode
        */
        public void UpdateButtonInTemplate(SSOButtonText[] button)
        {
            try
            {
                // Children are removed from the last index down so that each GetChildAt index
                // stays valid as the count shrinks; with 3 children, indexes 2, 1 and 0 are
                // removed in that order.
                uint buttonCount = templateButtonLayout.ChildCount;
                while (buttonCount > 0)
                {
                    buttonCount--;
                    NUI.BaseComponents.View btnText = templateButtonLayout.GetChildAt(buttonCount);
                    if (btnText != null)
                    {
                        templateButtonLayout.Remove(btnText);
                    }
                    templateButtonLayout.UpdateLayout();
                }

                // A null or empty array leaves the row empty. Only the row layout is refreshed
                // here; Update is not called on the template.
                if (button != null && button.Length != 0)
                {
                    foreach (SSOButtonText buttonText in button)
                    {
                        templateButtonLayout.Add(buttonText);
                    }
                }

                templateButtonLayout.UpdateLayout();
            }
            catch (Exception ex)
            {
                SSOLogger.Err(ex.Message + " : " + ex.StackTrace);
            }
        }

        /**
        * @brief Update Template Body Area Layout Padding.
        * @param[in] padding(LayoutPadding, int) - padding and padding value
        * @code
        * Template.UpdateBodyAreaPadding(new Tuple<LayoutPadding, int>(LayoutPadding.Bottom, 60));
        * @endcode
        */
        public void UpdateBodyAreaPadding(System.Tuple<LayoutPadding, int> padding)
        {
            Tizen.TV.FLUX.Component.Layout sso_layout = GetBodyArea();
            if (sso_layout == null)
            {
                return;
            }

            // Sets one side per call; for example, (Bottom, 60) sets a bottom padding of 60. A
            // null tuple or an unlisted side changes nothing, but the layout is still refreshed.
            if (padding != null)
            {
                switch (padding.Item1)
                {
                    case LayoutPadding.Bottom:
                        sso_layout.LayoutParam.Padding.Bottom = padding.Item2;
                        break;
                    case LayoutPadding.Top:
                        sso_layout.LayoutParam.Padding.Top = padding.Item2;
                        break;
                    case LayoutPadding.Left:
                        sso_layout.LayoutParam.Padding.Left = padding.Item2;
                        break;
                    case LayoutPadding.Right:
                        sso_layout.LayoutParam.Padding.Right = padding.Item2;
                        break;
                    default:
                        break;
                }
            }
            sso_layout.UpdateLayout();
        }
        
        /**
        * @brief Release all components in the layout.
        * @param[in] isWizardOOBE - whether device in wizard OOBE
        * @code
        * Template.DisposeAll(isWizardOOBE);
        * @endcode
        */
        public void DisposeAll(bool isWizardOOBE)
        {
            // The title layout is released first. The TOP touch handler is detached only when
            // isWizardOOBE is true, matching the flag that was given to CreateTemplate.
            titleLayout?.DisposeAll();
            Tizen.TV.FLUX.Component.Layout sso_layout = this.GetAreaLayout("TOP");
            if (sso_layout != null)
            {
                if (isWizardOOBE)
                {
                    sso_layout.TouchEvent -= TopLayoutTouchEventForOOBE;
                }
            }

            // The body reference is cleared after disposal, so a second call does not dispose the
            // same layout again.
            templateBodyLayout?.DisposeAll();
            this.templateBodyLayout = null;

            templateButtonLayout?.DisposeAll();
            
            // The key handler is detached using the stored delegate before the root is disposed,
            // and the field is then set to null.
            if (this.rootLayoutInTemplate != null)
            {
                this.rootLayoutInTemplate.KeyEvent -= this.rootLayoutKeyEvent;
                this.rootLayoutInTemplate.Dispose();
                this.rootLayoutInTemplate = null;
            }

            // The base template is disposed last, so the object must not be used afterwards.
            this.Dispose();
        }
    }
}
