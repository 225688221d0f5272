/*
 * Builds a hidden guide panel that is placed on the focused multiview screen, shown for a limited
 * time, then hidden again. UpdateInitialGuide must run first: it stores the focused screen
 * position, attaches the panel to that screen view and picks the panel's shape and placement.
 * ShowInitialGuide then uses that stored position to raise the screen view and panel to the top,
 * shows the panel and starts a one-shot timer. HideInitialGuide is reached on timeout or on
 * dispose. It restores the wide row shape, detaches from the screen view and may request a change
 * to viewing mode.
 */
using System;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace MSView.UI.InitialGuide
{
    class InitialGuideView : Layout
    {
        /// <summary>
        /// Screen that the guide is attached to, set by UpdateInitialGuide and read again by
        /// ShowInitialGuide and HideInitialGuide to find the same screen view.
        /// </summary>
        MVScreenPosition showScreenPosition;

        public delegate void DelegateOnInitialGuideHideSate();
        /// <summary>
        /// Raised from the timer tick after the guide has already been hidden, so handlers see the
        /// hidden state.
        /// </summary>
        public event DelegateOnInitialGuideHideSate OnInitialGuideTimeOutState;

        /** Initial guide layout */
        private Layout initialGuideLayout = null;

        /** : IMAGE LAYOUT */
        private Layout imageLayout = null;
        /** : PRESS LAYOUT */
        private Layout pressLayout = null;
        /** : PRESS AND HOLD LAYOUT*/
        private Layout pressAndHoldLayout = null;
        /** : IMAGE Box*/
        private ImageBox imageBox = null;

        /** : PRESS TITLE : 'Press:'*/
        private TextBox pressTitileTextBox = null;
        /**: PRESS TEXT*/
        private TextBox pressTextBox = null;

        /**: DIVIDER*/
        private Divider divider = null;

        /** : PRESS AND HOLD TITLE*/
        private TextBox pressAndHoldTitleTextBox = null;
        /**: PRESS AND HOLD TEXT*/
        private TextBox pressAndHoldTextBox = null;

        private Tooltip closeButtonToolTip = null;
        private Tooltip closeButtonPIPToolTip = null;

        /// <summary>
        /// One-shot timer created in the constructor and started on each show; HideInitialGuide
        /// stops it, so it must stay non-null until Dispose has called HideInitialGuide.
        /// </summary>
        private Tizen.NUI.Timer viewTimer = null;

        /// <summary>
        /// Children are added to the row in call order (image, press text, divider, press-and-hold
        /// text), so the construction order is also the left-to-right display order. The panel
        /// starts hidden and is only shown by ShowInitialGuide.
        /// </summary>
        public InitialGuideView() : base(LayoutTypes.Row)
        {
            FSLogger.Error("Create");
            CreateBaseLayout();
            CreateInitialGuideLayout();
            CreateImageLayout();
            CreatePressLayout();
            CreateDivider();
            CreatePressAndHoldLayout();
            CreateViewTimer();

            Hide();
            UpdateLayout();
        }

        /// <summary>
        /// HideInitialGuide runs before the timer is destroyed because it calls viewTimer.Stop. It
        /// also detaches the view from its screen view. Leaf controls are disposed before the
        /// layouts that hold them, and the base dispose runs last.
        /// </summary>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            FSLogger.Error($"Dispose {Name} {type}");
            HideInitialGuide();
            DestoryViewTimer();
            EraseUtil.DisposeAndErase(ref closeButtonToolTip);
            EraseUtil.DisposeAndErase(ref pressAndHoldTextBox);
            EraseUtil.DisposeAndErase(ref pressAndHoldTitleTextBox);
            EraseUtil.DisposeAndErase(ref divider);
            EraseUtil.DisposeAndErase(ref pressTextBox);
            EraseUtil.DisposeAndErase(ref pressTitileTextBox);
            EraseUtil.DisposeAndErase(ref imageBox);
            EraseUtil.DisposeAndErase(ref pressAndHoldLayout);
            EraseUtil.DisposeAndErase(ref pressLayout);
            EraseUtil.DisposeAndErase(ref imageLayout);
            EraseUtil.DisposeAndErase(ref initialGuideLayout);
            base.Dispose(type);
        }
        #region CreateUI
        /// <summary>
        /// The outer view is sized 95 by 16 units like its inner layout. RTL is turned off so the
        /// row order stays the same in every locale.
        /// </summary>
        void CreateBaseLayout()
        {
            Name = "InitialGuideLayout";
            UnitSize = new UnitSize(95, 16);
            BackgroundColor = Tizen.NUI.Color.Transparent;
            LayoutParam.Align = Aligns.BottomCenter;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            LayoutParam.EnableRTL = false;
        }

        /// <summary>
        /// Width check for the row form: 8 (image) + 35 (press) + 1 (divider) + 35 (press-and-hold)
        /// = 79, plus padding 2 + 2 and three gaps of 2 gives 87, which fits in the 95 units.
        /// </summary>
        void CreateInitialGuideLayout()
        {
            initialGuideLayout = new Layout(LayoutTypes.Row);
            initialGuideLayout.Name = "initialGuideLayout";
            initialGuideLayout.UnitSize = new UnitSize(95, 16);
            // A nine-patch background, so the image stretches when the width changes between 95
            // and 55.
            initialGuideLayout.BackgroundImage = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", "initial_guide/multiview_img_bg_initial.9.png");
            initialGuideLayout.LayoutParam.Align = Aligns.Center;
            initialGuideLayout.LayoutParam.Padding.Left = 2;
            initialGuideLayout.LayoutParam.Padding.Right = 2;
            initialGuideLayout.LayoutParam.ItemGap = 2;

            initialGuideLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            // Height follows the parent, so when UpdateInitialGuide sets this view's height to 27
            // for PIP, the background grows with it.
            initialGuideLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            Add(initialGuideLayout);
        }

        void CreateImageLayout()
        {
            imageLayout = new Layout(LayoutTypes.Column);
            imageLayout.Name = "imageLayout";
            // The column is 12 units tall but the image is only 8 units, leaving 4 units of space
            // below the image in the row form.
            imageLayout.UnitSize = new UnitSize(8, 12);
            imageLayout.LayoutParam.Align = Aligns.HorizontalCenter;

            imageBox = new ImageBox("C_ImageBox_01");
            imageBox.Name = "imageBox";
            imageBox.UnitSize = new UnitSize(8, 8);
            imageBox.ResourceUrl = InitialGuideConstants.GetImagePath();
            FSLogger.Error(imageBox.ResourceUrl ?? "");
            imageLayout.Add(imageBox);
            initialGuideLayout.Add(imageLayout);
        }

        void CreatePressLayout()
        {
            pressLayout = new Layout(LayoutTypes.Column);
            pressLayout.Name = "pressLayout";
            pressLayout.UnitSize = new UnitSize(35, 12);
            pressLayout.LayoutParam.Align = Aligns.Center;

            // Title and body are 4 and 8 units tall, filling the 12-unit column; the
            // press-and-hold column below uses the same split.
            pressTitileTextBox = new TextBox("C_TextBoxMultiLine_01");
            pressTitileTextBox.Name = "pressTitileTextBox";
            pressTitileTextBox.UnitSize = new UnitSize(35, 4);
            pressTitileTextBox.PointSize = Constant.T20;
            pressTitileTextBox.ThemeTextColorPreset = "CP_Point3100";
            pressTitileTextBox.OverflowOption = 2;
            pressTitileTextBox.TextWeight = "QuavilorOneUI_600";
            pressTitileTextBox.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin;
            pressTitileTextBox.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;
            pressTitileTextBox.Text = TextResource.TextResource.Resources.TV_SID_MVIEW_CBFEB_PRESS_COLON;
          
            pressTextBox = new TextBox("C_TextBoxMultiLine_01");
            pressTextBox.Name = "pressTextBox";
            pressTextBox.UnitSize = new UnitSize(35, 8);
            pressTextBox.PointSize = Constant.T20;
            pressTextBox.ThemeTextColorPreset = "CP_Info1100";
            pressTextBox.OverflowOption = 2;
            pressTextBox.TextWeight = "QuavilorOneUI_400";
            pressTextBox.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin;
            pressTextBox.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;
            // The remote's name resource is inserted into the settings text through a format
            // placeholder.
            pressTextBox.Text = string.Format(TextResource.TextResource.Resources.TV_SID_MVIEW_MIX_CBFEB_SHOW_SETTINGS, TextResource.TextResource.Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE);
          

            pressLayout.Add(pressTitileTextBox);
            pressLayout.Add(pressTextBox);
            initialGuideLayout.Add(pressLayout);
        }

        void CreateDivider()
        {
            divider = new Divider("DividerV");
            divider.Name = "divider1";
            divider.UnitSize = new UnitSize(1, 12);

            initialGuideLayout.Add(divider);
        }

        void CreatePressAndHoldLayout()
        {
            pressAndHoldLayout = new Layout(LayoutTypes.Column);
            pressAndHoldLayout.Name = "pressAndHoldLayout";
            // Same 35 by 12 size as the press column. In PIP mode this column is moved under the
            // press column instead of sitting beside it.
            pressAndHoldLayout.UnitSize = new UnitSize(35, 12);
            pressAndHoldLayout.LayoutParam.Align = Aligns.Center;

            pressAndHoldTitleTextBox = new TextBox("C_TextBoxMultiLine_01");
            pressAndHoldTitleTextBox.Name = "pressAndHoldTitleTextBox";
            pressAndHoldTitleTextBox.UnitSize = new UnitSize(35, 4);
            pressAndHoldTitleTextBox.PointSize = Constant.T20;
            pressAndHoldTitleTextBox.ThemeTextColorPreset = "CP_Point3100";
            pressAndHoldTitleTextBox.OverflowOption = 2;
            pressAndHoldTitleTextBox.TextWeight = "QuavilorOneUI_600";
            pressAndHoldTitleTextBox.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin;
            pressAndHoldTitleTextBox.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;
            pressAndHoldTitleTextBox.Text = TextResource.TextResource.Resources.TV_SID_PRESS_AND_HOLD_COLON;
          

            pressAndHoldTextBox = new TextBox("C_TextBoxMultiLine_01");
            pressAndHoldTextBox.Name = "pressAndHoldTextBox";
            pressAndHoldTextBox.UnitSize = new UnitSize(35, 8);
            pressAndHoldTextBox.PointSize = Constant.T20;
            pressAndHoldTextBox.ThemeTextColorPreset = "CP_Info1100";
            pressAndHoldTextBox.OverflowOption = 2;
            pressAndHoldTextBox.TextWeight = "QuavilorOneUI_400";
            pressAndHoldTextBox.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin;
            pressAndHoldTextBox.VerticalAlign = Tizen.NUI.VerticalAlignment.Top;
            // Default text; ShowInitialGuide replaces it with either the camera text or this same
            // text, depending on the screen's content type.
            pressAndHoldTextBox.Text = TextResource.TextResource.Resources.TV_SID_MVIEW_CBFEB_CHOOSE_YOUR_CONTENT;
           

            pressAndHoldLayout.Add(pressAndHoldTitleTextBox);
            pressAndHoldLayout.Add(pressAndHoldTextBox);

            initialGuideLayout.Add(pressAndHoldLayout);
        }

        /// <summary>
        /// The NUI Timer interval is in milliseconds, so the guide stays up for 10 seconds after
        /// each show. The timer is only started by StartViewTimer.
        /// </summary>
        private void CreateViewTimer()
        {
            viewTimer = new Tizen.NUI.Timer(10000);
            viewTimer.Tick += ViewTimer_Tick;
        }
        #endregion
        private void StartViewTimer()
        {
            FSLogger.Error("StartViewTimer");
            viewTimer.Start();
        }

        private void DestoryViewTimer()
        {
            viewTimer.Stop();
            viewTimer.Tick -= ViewTimer_Tick;
            viewTimer.Dispose();
            viewTimer = null;
        }

        /// <summary>
        /// Returning false tells NUI not to repeat the tick, so the timer fires once per show. The
        /// hide runs before the event is raised.
        /// </summary>
        private bool ViewTimer_Tick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            FSLogger.Error("ViewTimer_Tick");
            HideInitialGuide();
            OnInitialGuideTimeOutState?.Invoke();
            return false;
        }

        /// <summary>
        /// A layout counts as full screen only when both its unit width and height equal the
        /// resolution maximums; a match on one side alone returns false.
        /// </summary>
        private bool IsFullScreenLayout(Layout layout)
        {
            if (layout.UnitSizeHeight == Common.ResolutionConfig.MaximumUnitHeight && layout.UnitSizeWidth == Common.ResolutionConfig.MaximumUnitWidth)
            {
                FSLogger.Error("IsFullScreenLayout true");
                return true;
            }
            else
            {
                FSLogger.Error("IsFullScreenLayout false");
                return false;
            }
        }

        private bool IsColumnLayout(Layout layout)
        {
            // A null layout returns false, so a screen parent with no grandparent is simply not
            // raised.
            return (layout != null) && !IsFullScreenLayout(layout);
        }

        /// <summary>
        /// Depends on showScreenPosition from an earlier UpdateInitialGuide call. In PIP mode the
        /// screen-view lookup, the text choice and the parent raising are all skipped, and only the
        /// panel itself is raised and shown.
        /// </summary>
        public void ShowInitialGuide(Models.Layout.MVState dest)
        {
            FSLogger.Error("Show");
            if (dest.IsPIPMode() == false)
            {
                // If the screen view is not in the tree, the method returns before Show, so
                // nothing is displayed and the timer is not started.
                if (Views.MVLayout.MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(showScreenPosition).GetParent() == null)
                    return;

                if (Controls.Screen.ScreenManager.GetInstance().GetContentType(showScreenPosition) == Models.Screen.Screen.ScreenContentType.UsbCam)
                {
                    pressAndHoldTextBox.Text = TextResource.TextResource.Resources.TV_SID_MVIEW_CBFEB_SET_YOUR_CAMERA;
                }
                else
                {
                    pressAndHoldTextBox.Text = TextResource.TextResource.Resources.TV_SID_MVIEW_CBFEB_CHOOSE_YOUR_CONTENT;
                }

                // The screen's parent layout, and its grandparent when that is not full screen,
                // are brought to the front so the guide drawn inside the screen view is not hidden
                // behind sibling screens.
                Layout parent = Views.MVLayout.MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(showScreenPosition).ParentLayout;
                Layout root = (Layout)parent.GetParent();
                if (IsColumnLayout(root))
                {
                    root.RaiseToTop();
                }

                parent.RaiseToTop();
            }

            // The panel is raised within its new parent after the containers have been raised,
            // then shown, and the timeout only starts once it is visible.
            this.RaiseToTop();
            Show();
            StartViewTimer();
        }

        public void HideInitialGuide()
        {
            Hide();

            viewTimer.Stop();

            // pressAndHoldLayout sits under pressLayout only after a PIP update, so this check
            // detects the narrow form. The sizes go back to the row values 16, 95, 12 and 12, and
            // the divider and press-and-hold column are put back in their row order.
            if (pressLayout.FindChildByName("pressAndHoldLayout") != null)
            {
                UnitSizeHeight = 16;
                initialGuideLayout.UnitSizeWidth = 95;
                pressLayout.UnitSizeHeight = 12;
                imageLayout.UnitSizeHeight = 12;
                initialGuideLayout.Add(divider);
                initialGuideLayout.Add(pressAndHoldLayout);
                pressLayout.Remove(pressAndHoldLayout);
                UpdateLayout();
            }


            // The lookup uses the screen position saved by the last update, so if focus has moved
            // since then, the guide is still removed from the screen it was attached to.
            FSLogger.Error(string.Format("Hide {0}", Views.MVLayout.MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(showScreenPosition).FindChildByName(Name)));

            if (Views.MVLayout.MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(showScreenPosition).FindChildByName(Name) != null)
            {
                FSLogger.Error(string.Format(@"RemoveView ScreenInfo : {0}, View : {1}", showScreenPosition, Name));
                Views.MVLayout.MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(showScreenPosition).Detach(this);
            }

            // The mode request runs on every hide, including the one made from Dispose, whether or
            // not the guide was attached.
            if (CheckIfNeedToChangeViewingMode())
            {
                FSLogger.Error("need to change to viewing mode.");
                Controls.Layout.ModeControl.GetInstance().RequestChangeMode(Models.Multiview.MVMode.Viewing);
            }
        }

        /// <summary>
        /// True for every current mode except ReversedMirroring, so a hide stays in that mode and
        /// requests viewing mode otherwise.
        /// </summary>
        private bool CheckIfNeedToChangeViewingMode()
        {
            if (Controls.Layout.ModeControl.GetInstance().GetCurrentMode() == Models.Multiview.MVMode.ReversedMirroring)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null state leaves the placement and the attachment unchanged. Otherwise the guide
        /// follows the currently focused screen and takes that screen view's width.
        /// </summary>
        public void UpdateInitialGuide(Models.Layout.MVState dest)
        {
            FSLogger.Info(@"UpdateInitialGuide : " + dest?.Name);
            if (dest == null)
            {
                
            }
            else
            {
                showScreenPosition = Controls.Layout.FocusControl.GetInstance().GetCurrentFocus();//For screen change
                Views.MVLayout.MVScreenView mvScreenView = Views.MVLayout.MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView(showScreenPosition);
                // Y is reset to 0 first because the outside-top cases below subtract from the
                // current value.
                UnitPositionY = 0;
                UnitSizeWidth = mvScreenView.UnitSizeWidth;

                // Detaching first means the guide is attached to the screen view once, even when
                // it was already there from an earlier update.
                if(mvScreenView.FindChildByName(Name) != null)
                {
                    mvScreenView.Detach(this);
                }

                mvScreenView.Attach(this);


                Models.Layout.InitialGuidePositionType position = Models.Layout.InitialGuidePosition.GetPosition(dest, showScreenPosition, dest.GetScreenRotationType(showScreenPosition));

                FSLogger.Info(String.Format(@"UpdateInitialGuide : {0}", position));

                // PIP mode uses a narrower, taller form: 55 wide and 27 tall, with the
                // press-and-hold column stacked under the press column (24 tall). Width check:
                // image 8 + gap 2 + press 35 + padding 4 = 49, within 55. HideInitialGuide undoes
                // this.
                if (dest.IsPIPMode())
                {
                    UnitSizeHeight = 27;
                    initialGuideLayout.UnitSizeWidth = 55;
                    pressLayout.UnitSizeHeight = 24;
                    imageLayout.UnitSizeHeight = 24;
                    initialGuideLayout.Remove(divider);
                    initialGuideLayout.Remove(pressAndHoldLayout);
                    pressLayout.Add(pressAndHoldLayout);
                }

                // Inside-bottom cases put the panel just above the bottom edge of the screen view.
                // For example, a screen height of 40 and an inner height of 16 give Y = 40 - 16 -
                // 1 = 23. A position not listed in the switch keeps Y at 0 and leaves the
                // alignment from the previous call.
                switch (position)
                {
                    case Models.Layout.InitialGuidePositionType.InsideBottomLeft:
                        LayoutParam.Align = Aligns.BottomLeft;
                        LayoutParam.Padding.Left = 1;
                        UnitPositionY = mvScreenView.UnitSizeHeight - initialGuideLayout.UnitSizeHeight - 1;
                        break;
                    case Models.Layout.InitialGuidePositionType.InsideBottomRight:
                        LayoutParam.Align = Aligns.BottomRight;
                        LayoutParam.Padding.Right = 1;
                        UnitPositionY = mvScreenView.UnitSizeHeight - initialGuideLayout.UnitSizeHeight - 1;
                        break;
                    case Models.Layout.InitialGuidePositionType.InSideBottomCenter:
                        LayoutParam.Align = Aligns.BottomCenter;
                        UnitPositionY = mvScreenView.UnitSizeHeight - initialGuideLayout.UnitSizeHeight - 2;
                        break;
                    case Models.Layout.InitialGuidePositionType.OutSideTopLeft:
                        LayoutParam.Align = Aligns.TopLeft;
                        // Y was reset to 0 above, so with a height of 16 this gives -17, which
                        // places the panel just above the screen view's top edge.
                        UnitPositionY = UnitPositionY - UnitSizeHeight - 1;
                        break;
                    case Models.Layout.InitialGuidePositionType.OutSideTopRight:
                        LayoutParam.Align = Aligns.TopRight;
                        UnitPositionY = UnitPositionY - UnitSizeHeight - 1;
                        break;
                    case Models.Layout.InitialGuidePositionType.OutSideBottomLeft:
                        LayoutParam.Align = Aligns.BottomLeft;
                        // One unit past the screen view's height, which places the panel just
                        // below the screen view.
                        UnitPositionY = mvScreenView.UnitSizeHeight + 1;
                        break;
                    case Models.Layout.InitialGuidePositionType.OutSideBottomRight:
                        LayoutParam.Align = Aligns.BottomRight;
                        UnitPositionY = mvScreenView.UnitSizeHeight + 1;
                        break;
                    case Models.Layout.InitialGuidePositionType.OutSideBottomCenter:
                        LayoutParam.Align = Aligns.BottomCenter;
                        UnitPositionY = mvScreenView.UnitSizeHeight + 1;
                        break;
                    case Models.Layout.InitialGuidePositionType.InSidePIPTopCenter:
                        LayoutParam.Align = Aligns.HorizontalCenter;
                        UnitPositionY = 7;
                        break;
                    case Models.Layout.InitialGuidePositionType.InSidePIPBottomCenter:
                        LayoutParam.Align = Aligns.BottomCenter;
                        // Uses this view's own height, 27 in PIP mode. For example, a screen
                        // height of 60 gives 60 - 27 - 7 = 26, which mirrors the 7-unit offset of
                        // the top-center case.
                        UnitPositionY = mvScreenView.UnitSizeHeight - UnitSizeHeight - 7;
                        break;
                }
                UpdateLayout();
            }
        }

        /// <summary>
        /// Only brings the panel to the front; no key focus is set here.
        /// </summary>
        internal void Setfocus()
        {
            FSLogger.Info(@"Setfocus");
            RaiseToTop();
        }

        /// <summary>
        /// The count starts at 0 before the read. Any exception from the read or from the report is
        /// logged and not thrown, so a failure never reaches the caller.
        /// </summary>
        private void SendKPIInitialGuideCount()
        {
            try
            {
                int initialGuideCount = 0;
                Tizen.TV.System.Vconf.GetInt("db/multiscreen/initial_guide_count", out initialGuideCount);
                Controls.KPI.KPIManager.API.InitialGuideCloseCount(initialGuideCount);
            }
            catch(Exception e)
            {
                FSLogger.Error(e.Message ?? "");
            }
        }
    }
}
