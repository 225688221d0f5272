/*
 * Builds and drives an on-screen overlay with two parts: arrow and rotation indicators shown in
 * edit mode, and a mouse guide made of two labels around a frame-based animation shown in mouse
 * setting. One lazily created instance builds every layout in its constructor and then reacts to
 * outside calls. Update reads the view model's current mode to choose which part is visible, and
 * UpdateIndicatorWithAnimation moves the arrows to positions derived from the screen view info.
 * The mouse handlers pick frame ranges of the guide animation, and mouseJsonMarker is the shared
 * state: PlayMouseGuideJson sets it and OnFinishedJsonGuide reads it to chain or park segments.
 * Two NUI timers repeat the rotate hints and bring the guide back after a drag ends.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.System.Vconf;
using TextResourcesVisualController;
using static VisualController.DEFINE;
namespace VisualController
{
    /// <summary>
    /// Overlay controller; Dispose releases its layouts, and the Instance accessor keeps a single
    /// object alive.
    /// </summary>
    internal class IndicatorView : Disposable
    {
        /// <summary>
        /// Backing field for Instance, created on first read and never reset here.
        /// </summary>
        private static IndicatorView instance;
        private RootLayout rootLayout;
        private Layout mainLayout;
        private Layout indicatorLayout;
        private Layout mouseGuideLayout;
        private TextBox mouseMoveText;
        private TextBox mouseSizeText;
        /// <summary>
        /// Holds the five arrows, so SetFocus and OnFinishedArrowAnimation reach every arrow in one
        /// pass; the two rotate images are not in it.
        /// </summary>
        private List<ArrowImageBox> arrowImageList = new List<ArrowImageBox>();  
        private ArrowImageBox leftArrow;
        private ArrowImageBox rightArrow;
        private ArrowImageBox upArrow;
        private ArrowImageBox downArrow;
        private ArrowImageBox wheelArrow;
        private GuideImageBox leftRotateImage;
        private GuideImageBox rightRotateImage;
        private FrameImageBox mouseGuideJson;
        private TextBox debugTextBox;

        private IScreenViewModel screenViewModel = ScreenViewModel.Instance;

        /// <summary>
        /// Moves the arrows, rotate images and mouse guide; OnFinishedArrowAnimation runs when it
        /// ends.
        /// </summary>
        private FluxAnimation arrowAnimation = new FluxAnimation(DURATION_VSC_ANIMATION);
        /// <summary>
        /// Fades the arrows in; when it ends, OnIconShowAnimationFinished may start the rotate
        /// hints.
        /// </summary>
        private FluxAnimation iconShowAnimation = new FluxAnimation(DURATION_ARROW_SHOW_ANIMATION);
        private readonly AlphaFunction BasicCurve = new AlphaFunction(Constant.CURVE_BASIC_V2, Constant.CURVE_BASIC_V2);
        private FluxAnimation mouseGuideAnimation = new FluxAnimation(DURATION_MOUSE_GUIDE_ANIMATION);
        private readonly AlphaFunction Linear = new AlphaFunction(AlphaFunction.BuiltinFunctions.Linear);

        /// <summary>
        /// Repeating timer for the rotate hints; jsonWaitTimer is the one-shot delay after a drag
        /// stops.
        /// </summary>
        private Tizen.NUI.Timer timer;
        private Tizen.NUI.Timer jsonWaitTimer;
        /// <summary>
        /// StartGuideAnimationTimer sets this to false and nothing here sets it back, so the icon
        /// fade can start the rotate hints at most once.
        /// </summary>
        private bool enableRotateAnimation = true;
        /// <summary>
        /// StartAnimation sets it, UpdateIndicatorWithAnimation clears it, so an arrow move before
        /// the fade ends keeps the rotate hints from starting.
        /// </summary>
        private bool readyToAnimation = true;
        /// <summary>
        /// Set through SetIsDragging; the next OnMouseDrag consumes it to switch the guide into
        /// drag mode once per drag.
        /// </summary>
        private bool isDragStarted = false;

        /// <summary>
        /// Frame ranges that depend on the primary mouse button; SetMousePrimaryButton fills them
        /// before the guide first plays.
        /// </summary>
        private int dragAndScrollFadeInStartFrame;
        private int dragAndScrollFadeInEndFrame;
        private int dragAndScrollRepeatStartFrame;
        private int dragAndScrollRepeatEndFrame;
        private int startDragStartFrame;
        private int startDragEndFrame;
        private int stopDragStartFrame;
        private int stopDragEndFrame;

        /// <summary>
        /// Segment of the guide animation now playing; OnFinishedJsonGuide branches on it.
        /// </summary>
        private MouseJsonMarker mouseJsonMarker = MouseJsonMarker.Paused;
        /// <summary>
        /// Together with isOnScrollUp, lets OnWheelEvent skip a repeat of the same scroll
        /// direction; only TickWaitTimer and HideMouseGuideLayout clear it.
        /// </summary>
        private bool isOnWheelEvent = false;
        private bool isOnScrollUp = false;

        /// <summary>
        /// Creates the overlay on first read; later reads return the same object.
        /// </summary>
        public static IndicatorView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new IndicatorView();
                }
                return instance;
            }
        }

        private IndicatorView()
        {
            LOG.E("Start!");
            // The root layout must exist first, because the indicator and guide builders add into
            // it.
            InitRootLayout();
            InitView();
            // Registers for changes of the primary button setting, so the drag frame ranges follow
            // the user's choice.
            Utils.ChangedPrimaryButton(OnMousePrimaryButtonChanged);
            arrowAnimation.Finished += OnFinishedArrowAnimation;
            iconShowAnimation.Finished += OnIconShowAnimationFinished;
        }

        private void InitRootLayout()
        {
            // Relative root on the window's default layer.
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.Relative)
            {
                Name = "InformationBarRootLayout",
                Focusable = true,
            };
            rootLayout.LayoutParam.ExpandWidthToUIArea = true;
            // A direction change rebuilds the mouse guide so label alignment is chosen again.
            rootLayout.UIDirectionChangedEvent += OnUIDirectionChagned;
        }

        private void InitView()
        {
            // Indicator and guide are added to the root before mainLayout, so the debug layout is
            // the last child.
            InitIndicator();
            InitMouseGuide();

           mainLayout = new Layout(LayoutTypes.Relative)
            {
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent
            };
            rootLayout.Add(mainLayout);

            // Debug line at the bottom center, filling the view; hidden unless DebugMode is on.
            debugTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Bottom,
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                UnitPadding = new Extents(0, 0, 0, 8)
            };
            mainLayout.Add(debugTextBox);
            if (DebugMode == false)
            {
                debugTextBox.Hide();
            }
        }

        /// <summary>
        /// Shows the debug line whatever DebugMode says.
        /// </summary>
        public void ShowDebugText()
        {
            debugTextBox.Show();
        }

        private void InitIndicator()
        {
            // Arrows and rotate images take the current view info when built; later moves come
            // from UpdateIndicatorWithAnimation.
            ViewInfo info = screenViewModel.ScreenViewInfo;
            indicatorLayout = new Layout(LayoutTypes.None)
            {
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                BackgroundColor = Color.Transparent
            };
            indicatorLayout.LayoutParam.ExpandWidthToUIArea = true;

            upArrow = new ArrowImageBox(Direction.Up, info);
            downArrow = new ArrowImageBox(Direction.Down, info);
            leftArrow = new ArrowImageBox(Direction.Left, info);
            rightArrow = new ArrowImageBox(Direction.Right, info);
            wheelArrow = new ArrowImageBox(Direction.Wheel, info);

            leftRotateImage = new GuideImageBox(Direction.Left, info);
            rightRotateImage = new GuideImageBox(Direction.Right, info);

            // Rotate images are added before the arrows, so they come first among the layout's
            // children.
            indicatorLayout.Add(leftRotateImage);
            indicatorLayout.Add(rightRotateImage);
            indicatorLayout.Add(upArrow);
            indicatorLayout.Add(downArrow);
            indicatorLayout.Add(leftArrow);
            indicatorLayout.Add(rightArrow);
            indicatorLayout.Add(wheelArrow);

            arrowImageList.Add(upArrow);
            arrowImageList.Add(downArrow);
            arrowImageList.Add(leftArrow);
            arrowImageList.Add(rightArrow);
            arrowImageList.Add(wheelArrow);

            rootLayout.Add(indicatorLayout);
            // Stays hidden until Update sees edit mode.
            indicatorLayout.Hide();
        }

        private void InitMouseGuide()
        {
            // Reads the stored primary button so the drag frame ranges are right before anything
            // plays.
            SetMousePrimaryButton(Utils.GetVconfInt(VconfKeys.MOUSE_PRIMARY_BUTTON));

            // Horizontal strip of 127 by 25 units: move label, then animation, then size label,
            // centered.
            mouseGuideLayout = new Layout(LayoutTypes.Linear)
            {
                UnitSize = new UnitSize(127, 25),
                BackgroundColor = Color.Transparent
            };
            mouseGuideLayout.LayoutParam.ExpandWidthToUIArea = true;
            mouseGuideLayout.UIDirection = UIDirection.LeftToRight;
            mouseGuideLayout.LayoutParam.Align = Aligns.Center;

            mouseMoveText = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(50, 11),
                Text = String.Format(Resources.TV_SID_SMNT_CCNOV_HOLD_N_DRAG_TO_MOVE),
                PointSize = Constant.T20,
                HorizontalAlign = HorizontalAlignment.End,
                VerticalAlign = VerticalAlignment.Center,
                BackgroundColor = Color.Transparent,
                UnitPadding = new Extents(0, 0, 5, 0),
            };
            mouseMoveText.ThemeColor["TextColor"].ColorChip = "CC_Point1100";
            mouseGuideLayout.Add(mouseMoveText);

            // The animation file is loaded from the application's resource directory.
            mouseGuideJson = new FrameImageBox
            {
                JsonFilePath = Application.Current.DirectoryInfo.Resource + DEFINE.JSON_MOUSE_GUIDE,
                UnitSize = new UnitSize(25, 25),
            };
            // The finished handler drives the chain of animation segments.
            mouseGuideJson.Finished += OnFinishedJsonGuide;
            mouseGuideLayout.Add(mouseGuideJson);

            mouseSizeText = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(50, 11),
                Text = String.Format(Resources.TV_SID_ARK_CCMAR_CHANGE_SCREEN_SIZE),
                PointSize = Constant.T20,
                VerticalAlign = VerticalAlignment.Center,
                BackgroundColor = Color.Transparent,
                UnitPadding = new Extents(0, 0, 5, 0),
            };
            mouseSizeText.ThemeColor["TextColor"].ColorChip = "CC_Point3100";
            mouseGuideLayout.Add(mouseSizeText);

            if (SystemProperty.Instance.UIDirection == UIDirection.RightToLeft)
            {
                mouseMoveText.HorizontalAlign = HorizontalAlignment.Begin;
                mouseSizeText.HorizontalAlign = HorizontalAlignment.End;
            }

            rootLayout.Add(mouseGuideLayout);
            mouseGuideLayout.Hide();
        }

        /// <summary>
        /// Clears the old strip's children and runs InitMouseGuide again, which builds a new hidden
        /// strip, adds it to the root and rereads the primary button.
        /// </summary>
        private void OnUIDirectionChagned(object sender, FluxView.DirectionChangedEventArgs e)
        {
            LOG.E($"OnUIDirectionChagned : {e.ParentUIDirection}");
            mouseGuideLayout.Children.Clear();
            InitMouseGuide();
        }

        /// <summary>
        /// Reassigns both labels from Resources so they show the current resource strings.
        /// </summary>
        public void UpdateText()
        {
            mouseMoveText.Text = String.Format(Resources.TV_SID_SMNT_CCNOV_HOLD_N_DRAG_TO_MOVE);
            mouseSizeText.Text = String.Format(Resources.TV_SID_ARK_CCMAR_CHANGE_SCREEN_SIZE);
        }

        public void SetIsDragging(bool isDragging)
        {
            isDragStarted = isDragging;
        }

        /// <summary>
        /// The first call after SetIsDragging(true) moves the guide to bottom center, hides both
        /// labels, cancels a pending wait timer and plays the start-drag frames; every call then
        /// offsets the strip. For example view 227 by 135 and strip 127 by 25 give x = toX + (100 /
        /// 2 * 8) = toX + 400 and y = toY + 440.
        /// </summary>
        public void OnMouseDrag(float toX, float toY)
        {
            if (isDragStarted == true)
            {
                mouseGuideLayout.LayoutParam.Align = Aligns.BottomCenter;
                mouseMoveText.Hide();
                mouseSizeText.Hide();

                StopEditTimer();
                PlayMouseGuideJson(MouseJsonMarker.StartDrag);
                mouseGuideLayout.UpdateLayout();

                isDragStarted = false;
            }
            
            ViewInfo info = screenViewModel.ScreenViewInfo;
            int mouseGuideWidth = mouseGuideLayout.UnitSizeWidth;
            int mouseGuideHeight = mouseGuideLayout.UnitSizeHeight;
            mouseGuideLayout.Position = new Position(toX + ((info.width - mouseGuideWidth) / 2 * 8), toY + ((info.height - mouseGuideHeight) / 2 * 8), 0);
        }

        /// <summary>
        /// Plays the stop-drag frames; when they finish, OnFinishedJsonGuide holds the last frame
        /// and starts the wait timer.
        /// </summary>
        public void OnDragFinished()
        {
            PlayMouseGuideJson(MouseJsonMarker.StopDrag);
        }

        /// <summary>
        /// A repeat in the same direction while a wheel segment is active is ignored; a direction
        /// change replays the opposite segment at once.
        /// </summary>
        public void OnWheelEvent(bool isScrollUp)
        {
            if (isOnWheelEvent == true && isOnScrollUp == isScrollUp)
            {
                return;
            }
            else
            {
                mouseMoveText.Hide();
                mouseSizeText.Hide();
                StopEditTimer();

                MouseJsonMarker jsonMarker = isScrollUp ? MouseJsonMarker.ScrollUp : MouseJsonMarker.ScrollDown;
                PlayMouseGuideJson(jsonMarker);

                isOnScrollUp = isScrollUp;
                isOnWheelEvent = true;
            }
        }

        /// <summary>
        /// Setting callback: reads the new value and reloads the frame ranges, which apply from the
        /// next segment played.
        /// </summary>
        private void OnMousePrimaryButtonChanged(IntPtr node, IntPtr userData)
        {
            int buttonMode = Utils.GetVconfNodeValue(node);
            LOG.E($"primary button is changed {buttonMode}");
            SetMousePrimaryButton(buttonMode);
        }

        /// <summary>
        /// A value of 1 selects frames 471 to 640 and any other value selects 301 to 470. Each
        /// block is a 10-frame fade-in, a 140-frame repeating guide, then 10 frames each for start
        /// and stop drag, e.g. 481 to 620 for the repeat with value 1.
        /// </summary>
        private void SetMousePrimaryButton(int primaryButton)
        {
            if(primaryButton == 1)
            {
                dragAndScrollFadeInStartFrame = 471;
                dragAndScrollFadeInEndFrame = 480;
                dragAndScrollRepeatStartFrame = 481;
                dragAndScrollRepeatEndFrame = 620;
                startDragStartFrame = 621;
                startDragEndFrame = 630;
                stopDragStartFrame = 631;
                stopDragEndFrame = 640;
            }
            else
            {
                dragAndScrollFadeInStartFrame = 301;
                dragAndScrollFadeInEndFrame = 310;
                dragAndScrollRepeatStartFrame = 311;
                dragAndScrollRepeatEndFrame = 450;
                startDragStartFrame = 451;
                startDragEndFrame = 460;
                stopDragStartFrame = 461;
                stopDragEndFrame = 470;
            }
        }

        /// <summary>
        /// Returns early while a looping guide plays, so repeated calls do not restart it. At
        /// maximum scale only the scroll guide plays and the move label is hidden; otherwise the
        /// drag-and-scroll guide plays with both labels.
        /// </summary>
        private void ShowMouseGuide()
        {
            LOG.E($"Current mouseJsonMarker {mouseJsonMarker}");
            if (mouseJsonMarker == MouseJsonMarker.ScrollGuide || mouseJsonMarker == MouseJsonMarker.DragAndScrollGuide)
            {
                return;
            }

            mouseGuideLayout.LayoutParam.Align = Aligns.Center;
            if (screenViewModel.IsCurrentMaxScale())
            {
                mouseMoveText.Hide();
                PlayMouseGuideJson(MouseJsonMarker.ScrollFadein);
                mouseSizeText.Show();
            }
            else
            {
                mouseMoveText.Show();
                PlayMouseGuideJson(MouseJsonMarker.DragAndScrollFadein);
                mouseSizeText.Show();
            }
            ShowMouseGuideText();
            mouseGuideLayout.UpdateLayout();
            mouseGuideLayout.Show();
        }

        /// <summary>
        /// Records the marker before playing, so the finished handler sees the new segment. Scroll
        /// segments use fixed frames: 1 to 75 down, 76 to 150 up, 151 to 160 fade-in, 161 to 300
        /// repeat. Paused stops the animation and returns without showing it.
        /// </summary>
        private void PlayMouseGuideJson(MouseJsonMarker jsonMarker)
        {
            int start, end;
            mouseJsonMarker = jsonMarker;
            switch(mouseJsonMarker)
            {
                case MouseJsonMarker.ScrollFadein:
                    start = 151;
                    end = 160;
                    break;
                case MouseJsonMarker.DragAndScrollFadein:
                    start = dragAndScrollFadeInStartFrame;
                    end = dragAndScrollFadeInEndFrame;
                    break;
                case MouseJsonMarker.ScrollGuide:
                    start = 161;
                    end = 300;
                    break;
                case MouseJsonMarker.DragAndScrollGuide:
                    start = dragAndScrollRepeatStartFrame;
                    end = dragAndScrollRepeatEndFrame;
                    break;
                case MouseJsonMarker.ScrollUp:
                    start = 76;
                    end = 150;
                    break;
                case MouseJsonMarker.ScrollDown:
                    start = 1;
                    end = 75;
                    break;
                case MouseJsonMarker.StartDrag:
                    start = startDragStartFrame;
                    end = startDragEndFrame;
                    break;
                case MouseJsonMarker.StopDrag:
                    start = stopDragStartFrame;
                    end = stopDragEndFrame;
                    break;
                case MouseJsonMarker.Paused:
                default:
                    start = 0;
                    end = 0;
                    mouseGuideJson.Stop();
                    return;
            }
            mouseGuideJson.SetMinandMaxFrame(start, end, false);
            mouseGuideJson.Show();
            mouseGuideJson.Play();
        }

        /// <summary>
        /// Clears the previous fade, sets both labels transparent, then fades both to full opacity
        /// linearly; a hidden label is still animated but stays hidden.
        /// </summary>
        private void ShowMouseGuideText()
        {
            mouseGuideAnimation.Clear();

            mouseMoveText.Opacity = 0f;
            mouseSizeText.Opacity = 0f;
            mouseGuideAnimation.AnimateTo(mouseMoveText,"Opacity", 1.0f, Linear);
            mouseGuideAnimation.AnimateTo(mouseSizeText, "Opacity", 1.0f, Linear);
            mouseGuideAnimation.Play();
        }

        /// <summary>
        /// Chains segments when one finishes. A fade-in goes to its matching repeat segment, and a
        /// repeat segment plays again, so the guide loops. Scroll segments park on frame 0, and
        /// start-drag holds its last frame. Stop-drag also holds its last frame and starts the wait
        /// timer, which later calls ShowMouseGuide.
        /// </summary>
        private void OnFinishedJsonGuide(object sender, FrameImageBox.FinishedEventArgs e)
        {
            if (mouseJsonMarker == MouseJsonMarker.ScrollFadein || mouseJsonMarker == MouseJsonMarker.DragAndScrollFadein)
            {
                mouseJsonMarker = mouseJsonMarker == MouseJsonMarker.ScrollFadein ? MouseJsonMarker.ScrollGuide : MouseJsonMarker.DragAndScrollGuide;
                PlayMouseGuideJson(mouseJsonMarker);
            }
            else if (mouseJsonMarker == MouseJsonMarker.ScrollGuide || mouseJsonMarker == MouseJsonMarker.DragAndScrollGuide)
            {
                mouseGuideJson.Play();
            }
            else
            {
                if(mouseJsonMarker == MouseJsonMarker.ScrollUp || mouseJsonMarker == MouseJsonMarker.ScrollDown)
                {
                    mouseGuideJson.CurrentFrameIndex = 0;
                }
                else if (mouseJsonMarker == MouseJsonMarker.StartDrag)
                {
                    mouseGuideJson.CurrentFrameIndex = startDragEndFrame;
                }
                else if (mouseJsonMarker == MouseJsonMarker.StopDrag)
                {
                    mouseGuideJson.CurrentFrameIndex = stopDragEndFrame;
                    StartWaitTimer();
                }
                mouseGuideJson.Stop();
            }
        }

        /// <summary>
        /// Centers a box of the given size in the view rectangle, e.g. x 10, view width 227 and box
        /// width 127 give 10 + 50 = 60.
        /// </summary>
        private UnitPosition GetMouseUnitPosition(int width, int height)
        {
            ViewInfo info = screenViewModel.ScreenViewInfo;
            var unitPosition = new UnitPosition((info.x + (info.width - width) / 2), (info.y + (info.height - height) / 2));
            return unitPosition;
        }

        /// <summary>
        /// Resets the arrows to transparent and fades them to full opacity; the rotate images are
        /// set transparent but not faded here. Setting readyToAnimation first lets the fade's
        /// finish start the rotate hints.
        /// </summary>
        public void StartAnimation()
        {
            LOG.I("Show Indicator with animation");
            readyToAnimation = true;
            iconShowAnimation.Clear();
            upArrow.Opacity = 0f;
            downArrow.Opacity = 0f;
            leftArrow.Opacity = 0f;
            rightArrow.Opacity = 0f;
            wheelArrow.Opacity = 0f;
            leftRotateImage.Opacity = 0f;
            rightRotateImage.Opacity = 0f;
            iconShowAnimation.AnimateTo(upArrow, "Opacity", 1.0f, BasicCurve);
            iconShowAnimation.AnimateTo(downArrow, "Opacity", 1.0f, BasicCurve);
            iconShowAnimation.AnimateTo(leftArrow, "Opacity", 1.0f, BasicCurve);
            iconShowAnimation.AnimateTo(rightArrow, "Opacity", 1.0f, BasicCurve);
            iconShowAnimation.AnimateTo(wheelArrow, "Opacity", 1.0f, BasicCurve);
            iconShowAnimation.Play();
        }

        public void StopAnimation()
        {
            StopGuideAnimationTimer();
        }

        /// <summary>
        /// Starts the rotate hints only if they were never started and no arrow move came after
        /// StartAnimation.
        /// </summary>
        private void OnIconShowAnimationFinished(object sender, EventArgs e)
        {
            if (enableRotateAnimation && readyToAnimation)
            {
                StartGuideAnimationTimer();
            }
        }

        /// <summary>
        /// Stops any running timer first, so only one exists, shows one step at once, then repeats
        /// every 1500 milliseconds.
        /// </summary>
        private void StartGuideAnimationTimer()
        {
            StopGuideAnimationTimer();
            GuideRotateAnimation();
            timer = new Timer(1500);
            timer.Tick += AnimationTick;
            timer.Start();
            enableRotateAnimation = false;
        }

        private void StopGuideAnimationTimer()
        {
            // Both rotate images are hidden even when no timer is running.
            leftRotateImage.Hide();
            rightRotateImage.Hide();
            if (timer != null)
            {
                LOG.E("Stop Animation");
                timer.Stop();
                timer.Tick -= AnimationTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Returning true keeps the timer repeating.
        /// </summary>
        private bool AnimationTick(object source, EventArgs e)
        {
            GuideRotateAnimation();
            return true;
        }
        /// <summary>
        /// Alternates the hints: even values show the left image with LeftWheel, odd values show
        /// the right image with RightWheel.
        /// </summary>
        private int tick = 0;
        private void GuideRotateAnimation()
        {
            GuideImageBox[] guideImage = { leftRotateImage, rightRotateImage };
            guideImage[tick % 2].Show();
            guideImage[tick % 2].StartRotateAnimation();
            Direction direction = (tick % 2) == 0 ? Direction.LeftWheel : Direction.RightWheel;
            wheelArrow.StartAnimationTimer(true, direction);
            tick++;
        }

        /// <summary>
        /// Update runs first so visibility follows the current mode, and the rotate hints stop and
        /// are kept from restarting. An immediate call sets duration 0 so everything jumps;
        /// otherwise the normal duration is restored, since Duration persists between calls. The
        /// wheel arrow is skipped when it already sits at its target, and the mouse guide is
        /// re-centered in the same animation.
        /// </summary>
        public void UpdateIndicatorWithAnimation(Direction direction, bool immediate = false)
        {
            LOG.E("Start!");
            Update();
            StopGuideAnimationTimer();
            readyToAnimation = false;

            ViewInfo info = screenViewModel.ScreenViewInfo;
            arrowAnimation.Clear();
            if (immediate == true)
            {
                arrowAnimation.Duration = 0;
            }
            else
            {
                arrowAnimation.Duration = DURATION_VSC_ANIMATION;
            }
            arrowAnimation.AnimateTo(upArrow, "UnitPosition", upArrow.GetArrowPosition(info), BasicCurve);
            arrowAnimation.AnimateTo(downArrow, "UnitPosition", downArrow.GetArrowPosition(info), BasicCurve);
            arrowAnimation.AnimateTo(leftArrow, "UnitPosition", leftArrow.GetArrowPosition(info), BasicCurve);
            arrowAnimation.AnimateTo(rightArrow, "UnitPosition", rightArrow.GetArrowPosition(info), BasicCurve);
            if (!IsWheelStopCase(direction))
            {
                arrowAnimation.AnimateTo(wheelArrow, "UnitPosition", wheelArrow.GetArrowPosition(info), BasicCurve);
            }

            arrowAnimation.AnimateTo(leftRotateImage, "UnitPosition", leftRotateImage.GetImagePosition(info), BasicCurve);
            arrowAnimation.AnimateTo(rightRotateImage, "UnitPosition", rightRotateImage.GetImagePosition(info), BasicCurve);

            arrowAnimation.AnimateTo(mouseGuideLayout, "UnitPosition", GetMouseUnitPosition(mouseGuideLayout.UnitSizeWidth, mouseGuideLayout.UnitSizeHeight), BasicCurve);
            arrowAnimation.Play();
            SetFocus(direction);
        }

        /// <summary>
        /// Passes the direction to each of the five arrows.
        /// </summary>
        public void SetFocus(Direction direction)
        {
            arrowImageList.ForEach(s => s.SetFocus(direction));
        }

        /// <summary>
        /// False for any non-wheel direction. For a wheel direction it is true when the wheel arrow
        /// is within 1 unit of its target on both axes, e.g. target (100, 50) and current (101, 49)
        /// give distances -1 and 1, so it is true.
        /// </summary>
        private bool IsWheelStopCase(Direction direction)
        {
            if (direction != Direction.Wheel && direction != Direction.LeftWheel && direction != Direction.RightWheel)
                return false;

            ViewInfo info = screenViewModel.ScreenViewInfo;
            int distanceX = (wheelArrow.GetArrowPosition(info).X - wheelArrow.UnitPositionX);
            int distanceY = (wheelArrow.GetArrowPosition(info).Y - wheelArrow.UnitPositionY);
            return (distanceX >= -1 && distanceX <= 1) && (distanceY >= -1 && distanceY <= 1);
        }

        /// <summary>
        /// Once the arrows settle, each returns to the Normal status.
        /// </summary>
        private void OnFinishedArrowAnimation(object sender, EventArgs e)
        {
            arrowImageList.ForEach(s => s.SetStatus(ImageStatus.Normal));
        }


        /// <summary>
        /// Modes not listed keep the current visibility. In mouse setting the guide is shown only
        /// if hidden, so repeated calls do not restart it.
        /// </summary>
        public void Update()
        {
            switch (screenViewModel.CurrentMode)
            {
                case RunningState.done:
                case RunningState.quicksetting:
                    indicatorLayout.Hide();
                    HideMouseGuideLayout();
                    debugTextBox.ThemeColor["TextColor"].ColorChip = "CC_Point5100";
                    break;
                case RunningState.mousesetting:
                    indicatorLayout.Hide();
                    if (mouseGuideLayout.Visibility == false)
                    {
                        ShowMouseGuide();
                    }
                    debugTextBox.ThemeColor["TextColor"].ColorChip = "CC_Point5100";
                    break;
                case RunningState.edit:
                    indicatorLayout.Show();
                    mouseGuideLayout.Hide();
                    debugTextBox.ThemeColor["TextColor"].ColorChip = "CC_Point2100";
                    break;
            }

            // The debug line is rebuilt on every call but assigned only when it changes; fixed
            // scale mode overrides the color and prefixes "[X] ".
            UnitSize scaledViewSize = screenViewModel.GetViewSizeByType(screenViewModel.GetScreenScaleType());
            string debugString = $"[{screenViewModel.GetTopAppId()}] {screenViewModel.GetScreenScaleType()} ({scaledViewSize.Width}, {scaledViewSize.Height})  < {screenViewModel.GetScreenOutputType()} >   (>II){screenViewModel.CurrentMode}";

            if (screenViewModel.IsFixedScaleMode())
            {
                debugTextBox.ThemeColor["TextColor"].ColorChip = "CC_Point3100";
                debugString = debugString.Insert(0, "[X] ");
            }
            if(debugTextBox.Text != debugString)
            {
                LOG.E(debugString);
                debugTextBox.Text = debugString;
            }
        }

        /// <summary>
        /// Stops both timers and resets the marker to Paused so the next ShowMouseGuide is not
        /// blocked by its early return; also clears the wheel flag.
        /// </summary>
        private void HideMouseGuideLayout()
        {
            StopGuideAnimationTimer();
            StopEditTimer();
            mouseJsonMarker = MouseJsonMarker.Paused;
            isOnWheelEvent = false;

            mouseGuideLayout.Hide();
        }

        /// <summary>
        /// Replaces any pending wait timer, so only the latest drag end counts.
        /// </summary>
        public void StartWaitTimer()
        {
            StopEditTimer();
            jsonWaitTimer = new Timer(MOUSE_EVENT_TIMEOUT);
            jsonWaitTimer.Tick += TickWaitTimer;
            jsonWaitTimer.Start();
        }

        /// <summary>
        /// Stops, unhooks and releases jsonWaitTimer if one exists; safe to call repeatedly.
        /// </summary>
        public void StopEditTimer()
        {
            if (jsonWaitTimer != null)
            {
                jsonWaitTimer.Stop();
                jsonWaitTimer.Tick -= TickWaitTimer;
                jsonWaitTimer.Dispose();
                jsonWaitTimer = null;
            }
        }

        /// <summary>
        /// Brings back the guide and allows wheel events again; returning false makes the timer
        /// fire only once.
        /// </summary>
        private bool TickWaitTimer(object source, EventArgs e)
        {
            ShowMouseGuide();
            isOnWheelEvent = false;
            return false;
        }

        public void HideIndicator()
        {
            indicatorLayout.Hide();
        }

        /// <summary>
        /// Returns early if already disposed; the indicator is detached from the root before the
        /// root is disposed, then the guide and indicator layouts are released.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            LOG.E("Start!");
            if (Disposed)
                return;

            rootLayout?.Remove(indicatorLayout);
            rootLayout?.Dispose();
            rootLayout = null;

            mouseGuideLayout?.Dispose();
            mouseGuideLayout = null;

            indicatorLayout?.Dispose();
            indicatorLayout = null;

            base.Dispose(type);
        }
    }
}
