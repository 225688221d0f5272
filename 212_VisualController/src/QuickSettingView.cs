/*
 * Runs a single overlay window on the main virtual screen in which remote keys resize and move
 * that virtual screen. The window shows one of two panels: a scale panel with the scale button
 * between left and right arrows plus a move-screen button, and a move panel with four arrows
 * around a Done button. OnKeyEvent routes each key press to the move handler while the move panel
 * is visible and to the scale handler otherwise. Those handlers raise OnQuickSettingKeyEvent or
 * OnMoveScreenKeyEvent and refresh arrow images from screenViewModel, and a one-shot timer later
 * resets the highlights. EnterQuickSettingView raises the window and ExitQuickSetting lowers it
 * again, so the two calls must be paired.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using TextResourcesVisualController;
using System.Collections.Generic;

namespace VisualController
{
    /// <summary>
    /// Can only be created through Instance, because the constructor is private.
    /// </summary>
    class QuickSettingView : Disposable
    {
        /// <summary>
        /// Cached single instance. Dispose sets it back to null, so the next Instance access builds
        /// a new window and layout tree.
        /// </summary>
        private static QuickSettingView instance = null;

        private RootLayout rootLayout;
        private Layout screenScaleBGLayout;
        private Layout moveScreenBGLayout;
        private Layout screenScaleLayout;
        private Layout screenScaleButtonLayout;
        private TextBox screenScaleTextArea;
        private TextBox screenScaleGuideText;
        private TextBox moveScreenGuideText;

        private QuickSettingImageBox scaleLeftArrow;
        private QuickSettingImageBox scaleRightArrow;

        private MoveScreenLayout moveLeftLayout;
        private MoveScreenLayout moveCenterLayout;
        private MoveScreenLayout moveRightLayout;
        private MoveScreenLayout moveButtonLayout;

        public delegate void QuickSettingKeyEvent(VirtualScreenAction action);
        public delegate void MoveScreenKeyEvent(string key);

        /// <summary>
        /// Shared view model that supplies the scale types, the screen rectangle and the
        /// orientation used to label the buttons and enable or dim the arrows.
        /// </summary>
        IScreenViewModel screenViewModel = ScreenViewModel.Instance;

        public QuickSettingImageBox moveLeftArrow, moveRightArrow, moveUpArrow, moveDownArrow;
        /// <summary>
        /// Holds the move arrows in the order they are added (left, up, down, right).
        /// UpdateMoveArrowStatus and CheckArrowUnableToMove both walk this list.
        /// </summary>
        List<QuickSettingImageBox> moveArrowImageList = new List<QuickSettingImageBox>();

        /// <summary>
        /// Carries scale and mode actions such as SIZE_UP, SIZE_DOWN and MODE_DONE to whoever
        /// subscribes.
        /// </summary>
        public event QuickSettingKeyEvent OnQuickSettingKeyEvent = null;
        /// <summary>
        /// Receives the raw key name ("Up", "Down", "Left" or "Right") while the move panel is
        /// active.
        /// </summary>
        public event MoveScreenKeyEvent OnMoveScreenKeyEvent = null;

        public Window QuickSettingWindow { get; set; }

        string BlindImageUrl = Application.Current.DirectoryInfo.Resource + DEFINE.IMG_BLIND_H;

        private ButtonBasicText screenScaleButton, moveScreenButton, doneButton;
        private Layout moveScreenLayout;

        /// <summary>
        /// Builds the view on first access. The constructor creates the window and the whole layout
        /// tree, so that first call carries the setup cost.
        /// </summary>
        public static QuickSettingView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new QuickSettingView();
                }
                return instance;
            }
        }



        /// <summary>
        /// Order matters here: InitRootLayout must run first, because both panel builders add their
        /// layouts into rootLayout.
        /// </summary>
        private QuickSettingView()
        {
            LOG.E("Start!");
            ColorChipTable.Instance.UpdateColorChipTable(Application.Current.DirectoryInfo.Resource + DEFINE.CUSTOM_COLOR_CHIP);
            InitRootLayout();
            InitScreenScaleLayout();
            InitMoveScreenLayout();
            rootLayout.UpdateLayout();
        }

        void InitRootLayout()
        {
            // The window covers a full 1920x1080 area and is transparent, so only rootLayout and
            // its children are visible.
            QuickSettingWindow = new Window("QuickSettingWindow", new Tizen.NUI.Rectangle()
            {
                X = 0,
                Y = 0,
                Width = 1920,
                Height = 1080,
            }, true);
            QuickSettingWindow.BackgroundColor = Color.Transparent;
            // Every key press delivered to this window goes through OnKeyEvent.
            QuickSettingWindow.KeyEvent += new EventHandler<Tizen.NUI.Window.KeyEventArgs>(OnKeyEvent);
            // Binds the window to the main virtual screen, using the resource id of the window.
            VirtualScreenLinker.Instance().AssignWindowToVirtualScreen(TVWindow.GetResourceID(QuickSettingWindow), VirtualScreenId.MAIN);
            // The window starts lowered. EnterQuickSettingView raises it and ExitQuickSetting
            // lowers it again.
            QuickSettingWindow.Lower();

            // The root panel draws a black background at 0.6 alpha with a border. Its UnitSize is
            // not set here; EnterQuickSettingView sets it from the current orientation.
            rootLayout = new RootLayout(QuickSettingWindow.GetDefaultLayer())
            {
                Name = "QuickSettingViewRootLayout",
                BackgroundColor = new Color(0, 0, 0, 0.6f),
                BorderColor = new Color(94F, 94F, 94F, 1),
                BorderWidth = 8,
            };
            rootLayout.LayoutParam.Align = Aligns.Center;
            // With fixed resize policies, the UnitSize assigned in EnterQuickSettingView alone
            // decides the panel size.
            rootLayout.HeightResizePolicy = ResizePolicyType.Fixed;
            rootLayout.WidthResizePolicy = ResizePolicyType.Fixed;
        }
        /// <summary>
        /// Acts only when SolutionScaling is on, the top app is TV_VIEWER and the current source is
        /// not TV. In that case it shows the root panel with the vertical or horizontal blind
        /// image, chosen by IsPortrait. The scale handler calls it before every allowed Left/Right
        /// press.
        /// </summary>
        public void ShowBackground()
        {
            if (DEFINE.SolutionScaling)
            {
                if (screenViewModel.GetTopAppId() == AppId.TV_VIEWER && !screenViewModel.IsCurrentTVSource())
                {
                    rootLayout.Show();
                    if (screenViewModel.IsPortrait())
                    {
                        rootLayout.BackgroundImage = Application.Current.DirectoryInfo.Resource + DEFINE.IMG_BLIND_V;
                    }
                    else
                    {
                        rootLayout.BackgroundImage = Application.Current.DirectoryInfo.Resource + DEFINE.IMG_BLIND_H;
                    }
                }
            }
        }
        /// <summary>
        /// Restores the 0.6-alpha black background color, but only when SolutionScaling is on.
        /// </summary>
        public void HideBackground()
        {
            if (DEFINE.SolutionScaling)
            {
                rootLayout.BackgroundColor = new Color(0f, 0f, 0f, 0.6f);
            }
        }
        /// <summary>
        /// Hides the move and scale button groups and removes the border, for SolutionScaling only.
        /// ShowButtons reverses this but uses a border width of 2, not the 8 set at creation.
        /// </summary>
        public void HideButtons()
        {
            if (DEFINE.SolutionScaling)
            {
                rootLayout.BorderWidth = 0;
                moveScreenLayout.Hide();
                screenScaleLayout.Hide();
            }
        }
        public void ShowButtons()
        {
            if (DEFINE.SolutionScaling)
            {
                rootLayout.BorderWidth = 2;
                moveScreenLayout.Show();
                screenScaleLayout.Show();
            }
        }
        /// <summary>
        /// Hides only the root panel; the window stays at its current stacking position.
        /// </summary>
        public void HideAll()
        {
            rootLayout.Hide();
        }

        /// <summary>
        /// Builds the scale panel. screenScaleBGLayout holds screenScaleLayout (title, arrow and
        /// button row, guide text) followed by moveScreenLayout (move button and its guide text).
        /// The whole panel starts hidden until ShowQuickSettingView shows it.
        /// </summary>
        void InitScreenScaleLayout()
        {
            screenScaleBGLayout = new Layout(LayoutTypes.LayoutLinear);
            screenScaleBGLayout.UnitSize = new UnitSize(DEFINE.PANEL_WIDTH, 51);
            screenScaleBGLayout.LayoutParam.Align = Aligns.HCenter;
            rootLayout.Add(screenScaleBGLayout);


            screenScaleLayout = new Layout(LayoutTypes.LayoutLinear);
            screenScaleLayout.UnitSize = new UnitSize(DEFINE.PANEL_WIDTH, 26);
            screenScaleLayout.LayoutParam.Align = Aligns.HCenter;

            screenScaleTextArea = new TextBox("C_TextBoxSingleLine_01");
            screenScaleTextArea.UnitSize = new UnitSize(DEFINE.PANEL_WIDTH, 6);
            screenScaleTextArea.Text = Resources.PJT_SID_CBMAY_SCREEN_SCALE;
            screenScaleTextArea.HorizontalAlign = HorizontalAlignment.Center;
            screenScaleTextArea.VerticalAlign = VerticalAlignment.Center;
            screenScaleLayout.Add(screenScaleTextArea);

            // RTL is disabled and the order is forced to LTR, so the left arrow always stays left
            // of the scale button and the right arrow stays right of it, whatever the language.
            screenScaleButtonLayout = new Layout(LayoutTypes.LayoutFlow);
            screenScaleButtonLayout.UnitSize = new UnitSize(DEFINE.PANEL_WIDTH, 12);
            screenScaleButtonLayout.LayoutParam.EnableRTL = false;
            screenScaleButtonLayout.LayoutParam.Rearrange = RearrangeRules.LTR;
            screenScaleButtonLayout.LayoutParam.Align = Aligns.Center;

            scaleLeftArrow = new QuickSettingImageBox(Direction.Left);
            screenScaleButtonLayout.Add(scaleLeftArrow);
            // The label comes from the view model as it is when the panel is built. OnScaleKey,
            // UpdateText and ShowQuickSettingView refresh it later.
            screenScaleButton = new ButtonBasicText("C_ButtonBasicText_01") {
                UnitSize = new UnitSize(39, 8),
                Text = GetScaleButtonText(),
                Focusable = true,
            };
            screenScaleButtonLayout.Add(screenScaleButton);


            scaleRightArrow = new QuickSettingImageBox(Direction.Right);
            screenScaleButtonLayout.Add(scaleRightArrow);
            screenScaleLayout.Add(screenScaleButtonLayout);

            screenScaleGuideText = new TextBox("C_TextBoxSingleLine_01");
            screenScaleGuideText.UnitSize = new UnitSize(125, 5);
            screenScaleGuideText.PointSize = 26;
            screenScaleGuideText.Text = Resources.TV_SID_FREESTYLE_CCOCT_ADJSUT_SCRENE_SIZE_PRESS_RL;
            screenScaleGuideText.ThemeColor["TextColor"].ColorChip = "CC_GUIDETEXT_01";
            screenScaleGuideText.OverflowOption = 5;                       // For smoother line change
            screenScaleGuideText.HorizontalAlign = HorizontalAlignment.Center;
            screenScaleGuideText.VerticalAlign = VerticalAlignment.Center;
            screenScaleLayout.Add(screenScaleGuideText);
            screenScaleBGLayout.Add(screenScaleLayout);

            // Holds the move-screen button and the guide text that SetMoveScreenButtonStatus shows
            // when moving is not allowed.
            moveScreenLayout = new Layout(LayoutTypes.LayoutLinear);
            moveScreenLayout.LayoutParam.Padding.Top = 3;
            moveScreenLayout.BackgroundColor = Color.Transparent;
            moveScreenLayout.UnitSize = new UnitSize(39, 25);
            moveScreenLayout.WidthResizePolicy = ResizePolicyType.Fixed;
            moveScreenLayout.LayoutParam.Align = Aligns.HCenter;

            moveScreenButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new UnitSize(39, 8),
                Text = Resources.PJT_SID_CBMAY_MOVE_SCREEN,
                Focusable = true
            };
            moveScreenButton.WidthResizePolicy = ResizePolicyType.Fixed;
            moveScreenLayout.Add(moveScreenButton);


            moveScreenGuideText = new TextBox("C_TextBoxSingleLine_01");
            moveScreenGuideText.UnitSize = new UnitSize(125, 5);
            moveScreenGuideText.PointSize = 26;
            // This text says the scale cannot be adjusted any further, and it is shown only while
            // SetMoveScreenButtonStatus disables the move button.
            moveScreenGuideText.Text = Resources.PJT_SID_CBMAY_SCREEN_SCALE_CANNOT_ADJUSTED_ANY_FURTHER;
            moveScreenGuideText.ThemeColor["TextColor"].ColorChip = "CC_GUIDETEXT_01";
            moveScreenGuideText.OverflowOption = 5;
            moveScreenGuideText.HorizontalAlign = HorizontalAlignment.Center;
            moveScreenGuideText.VerticalAlign = VerticalAlignment.Center;
            moveScreenGuideText.WidthResizePolicy = ResizePolicyType.Fixed;
            moveScreenLayout.Add(moveScreenGuideText);
            moveScreenGuideText.Hide();
            screenScaleBGLayout.Add(screenScaleLayout);
            screenScaleBGLayout.Add(moveScreenLayout);
            // The scale panel stays hidden until EnterQuickSettingView calls ShowQuickSettingView.
            screenScaleBGLayout.Hide();
        }

        /// <summary>
        /// Only key-down events are handled. The mode is decided by whether the move panel is
        /// visible, and ScreenEditTimer is restarted after every handled press in either mode.
        /// </summary>
        public void OnKeyEvent(object source, Tizen.NUI.Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                LOG.E("Key: name[" + e.Key.KeyPressedName + "] DeviceName[" + e.Key.DeviceName + "]");
                if (IsMoveScreenMode())
                {
                    OnKeyEventForMoveScreen(e.Key.KeyPressedName);
                }
                else
                {
                    OnKeyEventForScaleScreen(e.Key.KeyPressedName);
                }
                ScreenEditTimer.Instance.StartEditTimer();
            }
        }

        /// <summary>
        /// Back raises MODE_DONE. Return enters move mode only while the move button has focus.
        /// Down moves focus to the move button unless it is disabled at maximum scale. Up always
        /// refocuses the scale button. Left and Right scale only while the scale button has focus.
        /// </summary>
        void OnKeyEventForScaleScreen(string keyPressedName)
        {
            switch (keyPressedName)
            {
                case "XF86Back":
                    OnQuickSettingKeyEvent?.Invoke(VirtualScreenAction.MODE_DONE);
                    break;
                case "Return":
                    if (IsAbleToMove())
                    {
                        SwitchToMoveScreenMode();
                    };
                    break;
                case "Down":
                    if (moveScreenButton.Disabled == false)
                    {
                        FocusMoveButton();
                    }
                    break;
                case "Up":
                    FocusScaleButton();
                    break;
                case "Left":
                case "Right":
                    if (IsAbleToScale())
                    {
                        ShowBackground();
                        OnScaleKey(keyPressedName);
                    }
                    break;
            }
        }

        /// <summary>
        /// Back and Return both return to the scale panel. Each arrow key raises the move event
        /// first, then highlights the matching arrow, then starts the timer that clears the
        /// highlight.
        /// </summary>
        void OnKeyEventForMoveScreen(string keyPressedName)
        {
            switch (keyPressedName)
            {
                case "XF86Back":
                case "Return":
                    ReturnToScaleMode();
                    break;
                case "Up":
                case "Down":
                case "Left":
                case "Right":
                    OnMoveScreenKeyEvent(keyPressedName);
                    // This runs after the move event is raised, so the edge check reads
                    // ScreenViewInfo as it stands once the handlers have returned.
                    UpdateMoveArrowStatus(GetDirectionFromKey(keyPressedName));
                    StartAnimationTimer();
                    break;
            }
        }

        /// <summary>
        /// Any key other than the four arrows maps to Direction.None, which matches no arrow in the
        /// list.
        /// </summary>
        Direction GetDirectionFromKey(String key)
        {
            switch (key)
            {
                case "Left" : 
                    return Direction.Left;
                case "Right":
                    return Direction.Right;
                case "Up":
                    return Direction.Up;
                case "Down":
                    return Direction.Down;
                default:
                    return Direction.None;
            }
        }


        /// <summary>
        /// Focus returns to the move button, the button that opened move mode. FocusMoveButton also
        /// hides the scale arrows.
        /// </summary>
        void ReturnToScaleMode()
        {
            moveScreenBGLayout.Hide();
            screenScaleBGLayout.Show();
            FocusMoveButton();
        }

        /// <summary>
        /// Scaling is allowed only while the scale button holds focus.
        /// </summary>
        Boolean IsAbleToScale()
        {
            return screenScaleButton.HasFocus();
        }
        Boolean IsAbleToMove()
        {
            return moveScreenButton.HasFocus();
        }

        /// <summary>
        /// There is no separate mode flag; the visibility of the move panel is the mode.
        /// </summary>
        Boolean IsMoveScreenMode()
        {
            return moveScreenBGLayout.Visibility;
        }

        /// <summary>
        /// Passing Direction.None leaves no arrow highlighted, while arrows at an edge are still
        /// dimmed. Orientation sizes are reapplied each time because the screen may have rotated
        /// since the panel was built, and focus moves to Done.
        /// </summary>
        void SwitchToMoveScreenMode()
        {
            screenScaleBGLayout.Hide();
            moveScreenBGLayout.Show();
            UpdateMoveArrowStatus(Direction.None);
            UpdateMoveLayoutOritentaion(IsPortraitScreen());
            FocusManager.Instance.SetCurrentFocusView(doneButton);
            rootLayout.UpdateLayout();
        }

        //move Screen Panel

        void InitMoveScreenLayout()
        {
            // Builds the move panel as a left-to-right row: a left column with the left arrow, a
            // center column with up, Done and down, and a right column with the right arrow. Each
            // MoveScreenLayout gets two sizes plus an orientation flag, and UpdateLayoutSize later
            // switches between them.
            moveScreenBGLayout = new Layout(LayoutTypes.LayoutFlow);
            moveScreenBGLayout.UnitSize = new UnitSize(DEFINE.PANEL_HEIGHT, DEFINE.PANEL_WIDTH);
            moveScreenBGLayout.LayoutParam.EnableRTL = false;
            moveScreenBGLayout.LayoutParam.Rearrange = RearrangeRules.LTR;
            moveScreenBGLayout.LayoutParam.Align = Aligns.Center;

            rootLayout.Add(moveScreenBGLayout);
            moveScreenBGLayout.Hide();

            // This orientation is read only once, at construction. SwitchToMoveScreenMode
            // reapplies the current output orientation through UpdateMoveLayoutOritentaion.
            Boolean isPortraitScreen = ScreenViewModel.Instance.IsPortrait();
            moveLeftLayout = new MoveScreenLayout(new UnitSize(DEFINE.PANEL_SMALL_HEIGHT, DEFINE.PANEL_WIDTH), new UnitSize(DEFINE.PANEL_BASIC_HEIGHT, DEFINE.PANEL_HEIGHT), isPortraitScreen);
            moveLeftArrow = new QuickSettingImageBox(Direction.Left);
            moveArrowImageList.Add(moveLeftArrow);
            moveLeftLayout.Add(moveLeftArrow);
            moveScreenBGLayout.Add(moveLeftLayout);

            moveCenterLayout = new MoveScreenLayout(new UnitSize(DEFINE.PANEL_SMALL_HEIGHT, DEFINE.PANEL_WIDTH), new UnitSize(DEFINE.PANEL_BASIC_WIDTH, DEFINE.PANEL_HEIGHT), isPortraitScreen);
            moveScreenBGLayout.Add(moveCenterLayout);
            moveUpArrow = new QuickSettingImageBox(Direction.Up);
            moveArrowImageList.Add(moveUpArrow);
            moveCenterLayout.Add(moveUpArrow);
            moveButtonLayout = new MoveScreenLayout(new UnitSize(DEFINE.PANEL_BASIC_WIDTH, 70), new UnitSize(DEFINE.PANEL_BASIC_WIDTH, DEFINE.PANEL_HEIGHT / 2), isPortraitScreen);
            doneButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new UnitSize(39, 8),
                Text = Resources.COM_SID_DONE,
                Focusable = true
            };
            // The Done button fills its container in both directions, so its size follows
            // moveButtonLayout.
            doneButton.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            doneButton.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            moveButtonLayout.Add(doneButton);

            moveCenterLayout.Add(moveButtonLayout);
            moveDownArrow = new QuickSettingImageBox(Direction.Down);
            moveArrowImageList.Add(moveDownArrow);
            moveCenterLayout.Add(moveDownArrow);
            moveScreenBGLayout.Add(moveCenterLayout);

            moveRightLayout = new MoveScreenLayout(new UnitSize(DEFINE.PANEL_SMALL_HEIGHT, DEFINE.PANEL_WIDTH), new UnitSize(DEFINE.PANEL_BASIC_HEIGHT, DEFINE.PANEL_HEIGHT), isPortraitScreen);
            moveRightArrow = new QuickSettingImageBox(Direction.Right);
            moveArrowImageList.Add(moveRightArrow);
            moveRightLayout.Add(moveRightArrow);
            moveScreenBGLayout.Add(moveRightLayout);
        }

        /// <summary>
        /// Recomputes the edge flags first, then sets each arrow's image. The arrow matching the
        /// given direction gets Focus, even when it sits at an edge. Otherwise an arrow at an edge
        /// gets Dim, and every other arrow gets Normal. For example, with y == 0 and
        /// Direction.None, only the up arrow is dimmed.
        /// </summary>
        void UpdateMoveArrowStatus(Direction direction)
        {
            CheckArrowUnableToMove();
            foreach (QuickSettingImageBox arrowContainer in moveArrowImageList)
            {
                if(arrowContainer.GetDirection()== direction)
                {
                    arrowContainer.SetStatus(ImageStatus.Focus);
                } else if (arrowContainer.IsUnableToMove)
                {
                    arrowContainer.SetStatus(ImageStatus.Dim);
                }
                else
                {
                    arrowContainer.SetStatus(ImageStatus.Normal);
                }
            }
        }

        /// <summary>
        /// Marks an arrow as blocked when the screen rectangle touches that edge, using exact
        /// equality. Example: x = 10, width = 90, maxWidth = 100 gives 10 + 90 == 100, so the right
        /// arrow is blocked and the left arrow is not.
        /// </summary>
        void CheckArrowUnableToMove()
        {
            int x = ScreenViewModel.Instance.ScreenViewInfo.x;
            int y = ScreenViewModel.Instance.ScreenViewInfo.y;
            int width = ScreenViewModel.Instance.ScreenViewInfo.width;
            int height = ScreenViewModel.Instance.ScreenViewInfo.height;
            int maxWidth = ScreenViewModel.Instance.GetMaxUnitWidth();
            int maxHeight = ScreenViewModel.Instance.GetMaxUnitHeight();
            foreach (QuickSettingImageBox arrowContainer in moveArrowImageList)
            {
                arrowContainer.IsUnableToMove = arrowContainer.GetDirection() switch
                {
                    Direction.Up => y == 0,
                    Direction.Down => (y + height) == maxHeight,
                    Direction.Left => x == 0,
                    Direction.Right => (x + width) == maxWidth,
                    _ => false,
                };
            }
        }
        /// <summary>
        /// Resizes all four move containers for the given orientation, then relayouts the root so
        /// the new sizes take effect.
        /// </summary>
        void UpdateMoveLayoutOritentaion(Boolean isPortrait)
        {
            moveLeftLayout.UpdateLayoutSize(isPortrait);
            moveCenterLayout.UpdateLayoutSize(isPortrait);
            moveRightLayout.UpdateLayoutSize(isPortrait);
            moveButtonLayout.UpdateLayoutSize(isPortrait);
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// Orientation here comes from the screen output type. ShowBackground and
        /// InitMoveScreenLayout use IsPortrait instead.
        /// </summary>
        private Boolean IsPortraitScreen()
        {
            return screenViewModel.GetScreenOutputType() == ScreenOutputType.Portrait;
        }


        /// <summary>
        /// Right maps to SIZE_UP and anything else to SIZE_DOWN. The event is raised first, so the
        /// label and the move button state read the view model after the handlers return. The
        /// pressed arrow gets Focus and the other arrow gets Normal until the timer tick applies
        /// min/max dimming.
        /// </summary>
        void OnScaleKey(String key)
        {
            QuickSettingImageBox arrow, anotherArrow;
            VirtualScreenAction action;
            if (key == "Right")
            {
                action = VirtualScreenAction.SIZE_UP;
                arrow = scaleRightArrow;
                anotherArrow = scaleLeftArrow;
            }
            else
            {
                action = VirtualScreenAction.SIZE_DOWN;
                arrow = scaleLeftArrow;
                anotherArrow = scaleRightArrow;
            }

            OnQuickSettingKeyEvent?.Invoke(action);
            screenScaleButton.Text = GetScaleButtonText();
            SetMoveScreenButtonStatus();
            HandleScaleArrowStatus(arrow, true);
            anotherArrow.SetStatus(ImageStatus.Normal);
            screenScaleLayout.UpdateLayout();
            StartAnimationTimer();
        }

        /// <summary>
        /// Moving is disabled, and the guide text shown, only when the current scale type equals
        /// the maximum and is not Semi_FullScreen. If the maximum is Semi_FullScreen, moving stays
        /// enabled even at that size.
        /// </summary>
        void SetMoveScreenButtonStatus()
        {

            ScreenScaleType maxScaleType = screenViewModel.GetMaxScaleType();
            ScreenScaleType ScreenScaleType = screenViewModel.GetScreenScaleType();

            if (ScreenScaleType == maxScaleType && ScreenScaleType != ScreenScaleType.Semi_FullScreen)        // For Semi Scaling Full Ration
            {
                moveScreenButton.Disabled = true;
                moveScreenButton.Focusable = false;
                moveScreenGuideText.Show();
                moveScreenLayout.UpdateLayout();
            }
            else
            {
                moveScreenButton.Disabled = false;
                moveScreenButton.Focusable = true;
                moveScreenGuideText.Hide();
                moveScreenLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// The scale arrows are visible only while the scale button has focus.
        /// </summary>
        void FocusScaleButton()
        {
            scaleLeftArrow.Show();
            scaleRightArrow.Show();
            FocusManager.Instance.SetCurrentFocusView(screenScaleButton);
        }

        /// <summary>
        /// The scale arrows are hidden while focus is on the move button.
        /// </summary>
        void FocusMoveButton()
        {
            scaleLeftArrow.Hide();
            scaleRightArrow.Hide();
            FocusManager.Instance.SetCurrentFocusView(moveScreenButton);
        }

        /// <summary>
        /// Stops both timers and detaches the rotation handlers that EnterQuickSettingView
        /// attached, then hides the panel and lowers the window.
        /// </summary>
        public void ExitQuickSetting()
        {
            StopAnimationTimer();
            ScreenEditTimer.Instance.StopEditTimer();
            rootLayout.PortraitHandler -= RotateHandler;
            rootLayout.LandscapeHandler -= RotateHandler;
            rootLayout.Hide();
            QuickSettingWindow.Lower();
        }

        /// <summary>
        /// At the maximum scale type the label reads full screen. Otherwise it shows a 1-based step
        /// counted from the minimum type. Example: with a minimum enum value of 2 and a current
        /// value of 4, the step is 4 - 2 + 1 = 3.
        /// </summary>
        String GetScaleButtonText()
        {
            ScreenScaleType fullScreenScaleType = screenViewModel.GetMaxScaleType();
            ScreenScaleType minScreenScaleType = screenViewModel.GetMinScaleType();
            ScreenScaleType currentScreenScaleType = screenViewModel.GetScreenScaleType();
            if (currentScreenScaleType == fullScreenScaleType)
            {
                return string.Format(Resources.COM_SID_FULL_SCREEN);
            }
            else
            {
                var number = (int)currentScreenScaleType - (int)minScreenScaleType + 1;
                return string.Format(Resources.COM_MIX_STEP, number.ToString());
            }
        }

        /// <summary>
        /// Refreshes the texts and attaches the rotation handlers. It then sets the preferred
        /// orientation and a panel size with width and height swapped for portrait, raises the
        /// window and shows the virtual screen client. In mouse setting both panels are hidden and
        /// only the highlighted border frame is shown; otherwise the scale panel opens with focus
        /// on the scale button.
        /// </summary>
        public void EnterQuickSettingView(Boolean isMouseSetting = false)
        {
            UpdateText();
            rootLayout.PortraitHandler += RotateHandler;
            rootLayout.LandscapeHandler += RotateHandler;
            if (IsPortraitScreen())
            {
                QuickSettingWindow.SetPreferredOrientation(Window.WindowOrientation.Portrait);
                rootLayout.UnitSize = new UnitSize(DEFINE.PANEL_WIDTH, DEFINE.PANEL_HEIGHT);
            }
            else
            {
                QuickSettingWindow.SetPreferredOrientation(Window.WindowOrientation.Landscape);
                rootLayout.UnitSize = new UnitSize(DEFINE.PANEL_HEIGHT, DEFINE.PANEL_WIDTH);
            }
            QuickSettingWindow.Raise();
            VirtualScreenLinker.Instance().ShowVirtualScreenClient(TVWindow.GetResourceID(QuickSettingWindow));
            if (isMouseSetting)
            {
                rootLayout.BorderColor = new Color(0f, 211f, 255f, 0.5f);
                moveScreenBGLayout.Hide();
                screenScaleBGLayout.Hide();
                rootLayout.Show();
            }
            else
            {
                rootLayout.BorderColor = new Color(94F, 94F, 94F, 1);
                ShowQuickSettingView(false);
            }
            HideBackground();
            rootLayout.UpdateLayout();
        }


        /// <summary>
        /// The localized strings are read again on each entry, so a language change after
        /// construction appears the next time the view opens.
        /// </summary>
        private void UpdateText()
        {
            screenScaleTextArea.Text = string.Format(Resources.PJT_SID_CBMAY_SCREEN_SCALE);
            moveScreenButton.Text = string.Format(Resources.PJT_SID_CBMAY_MOVE_SCREEN);
            doneButton.Text = string.Format(Resources.COM_SID_DONE);
            screenScaleButton.Text = GetScaleButtonText();
            screenScaleGuideText.Text = string.Format(Resources.TV_SID_FREESTYLE_CCOCT_ADJSUT_SCRENE_SIZE_PRESS_RL);
            moveScreenGuideText.Text = string.Format(Resources.PJT_SID_CBMAY_SCREEN_SCALE_CANNOT_ADJUSTED_ANY_FURTHER);
        }

        /// <summary>
        /// SetMoveScreenButtonStatus runs before focus is set, so the move button's enabled state
        /// is already correct when Down is first pressed.
        /// </summary>
        private void ShowQuickSettingView(Boolean focusMoveButton = false)
        {
            moveScreenBGLayout.Hide();
            screenScaleBGLayout.Show();
            HandleScaleArrowStatus(scaleLeftArrow);
            HandleScaleArrowStatus(scaleRightArrow);
            screenScaleButton.Text = GetScaleButtonText();
            rootLayout.Show();
            SetMoveScreenButtonStatus();
            FocusScaleButton();
        }

        //Focus Animation

        private Timer animationTimer = null;

        /// <summary>
        /// A one-shot timer. Any running timer is stopped first, so repeated key presses push the
        /// reset back instead of stacking ticks.
        /// </summary>
        void StartAnimationTimer()
        {
            uint duration = (uint)DEFINE.DURATION_ARROW_FOCUS_ANIMATION;
            StopAnimationTimer();
            animationTimer = new Timer(duration);
            animationTimer.Tick += AnimationTick;
            animationTimer.Start();
        }

        /// <summary>
        /// Unhooks, disposes and clears the timer. Further calls do nothing until
        /// StartAnimationTimer creates a new one.
        /// </summary>
        void StopAnimationTimer()
        {
            if (animationTimer != null)
            {
                animationTimer.Stop();
                animationTimer.Tick -= AnimationTick;
                animationTimer.Dispose();
                animationTimer = null;
            }
        }

        /// <summary>
        /// Drops the key highlights: move arrows fall back to Normal or Dim at edges, and scale
        /// arrows fall back to Normal or Dim at min/max. The timer is then stopped and disposed, so
        /// it fires only once.
        /// </summary>
        private Boolean AnimationTick(object source, EventArgs e)
        {
            UpdateMoveArrowStatus(Direction.None);
            HandleScaleArrowStatus(scaleRightArrow);
            HandleScaleArrowStatus(scaleLeftArrow);
            StopAnimationTimer();
            return true;
        }

        /// <summary>
        /// isScaleMode forces Focus. Otherwise the left arrow is dimmed at minimum scale, the right
        /// arrow at maximum scale, and any other case is Normal.
        /// </summary>
        void HandleScaleArrowStatus(QuickSettingImageBox arrow, Boolean isScaleMode = false)
        {
            if (isScaleMode)
            {
                arrow.SetStatus(ImageStatus.Focus);
            }
            else if (arrow.GetDirection() == Direction.Left && screenViewModel.IsCurrentMinScale())
            {
                arrow.SetStatus(ImageStatus.Dim);
            }
            else if (arrow.GetDirection() == Direction.Right && screenViewModel.IsCurrentMaxScale())
            {
                arrow.SetStatus(ImageStatus.Dim);
            }
            else
            {
                arrow.SetStatus(ImageStatus.Normal);
            }
        }

        /// <summary>
        /// Any portrait or landscape change of the root layout ends the session by raising
        /// MODE_DONE.
        /// </summary>
        private void RotateHandler(object sender, Window.ResizedEventArgs e)
        {
            OnQuickSettingKeyEvent?.Invoke(VirtualScreenAction.MODE_DONE);
        }

        /// <summary>
        /// The Disposed guard makes repeat calls return early. ExitQuickSetting runs before the
        /// window is disposed so timers and handlers are released first. Clearing instance lets
        /// Instance build a new view later.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            LOG.E("Start!");
            if (Disposed) return;

            ExitQuickSetting();
            QuickSettingWindow.KeyEvent -= new EventHandler<Tizen.NUI.Window.KeyEventArgs>(OnKeyEvent);
            QuickSettingWindow?.Dispose();
            instance = null;
            base.Dispose(type);
        }
    }
}
