/*
 * Shows a settings overlay: it builds a nested set of layouts, fills them with setting components
 * from a factory and a three-line title column, and lets the user move between setting items by
 * key, arrow touch or title touch. Every move goes through SettingViewAnimationManager, and the
 * navigationBlock flag stops up/down moves while the appear or disappear animation is running.
 * Each way of leaving (timeout, Return/Back key, primary click on the root) starts the disappear
 * animation. Its finish handler then either destroys the view or switches to a how-to view,
 * depending on the string parameter carried by that animation. A window rotation rebuilds the view
 * and passes along which setting had focus.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

using ArtAppTextResources;
using Com.Quavilor.TV.ArtApp.DataManagement;
namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// The <see cref="SettingView"/> accommodates room for changing value of it's representative Component.
    /// </summary>
    internal class SettingView : ViewBase
    {
        /// <summary>
        /// Show passes this to SetTimeout, and every key event re-arms it through ResetTimeout;
        /// when the timer ticks, OnTimeoutTimerTicked calls Exit.
        /// </summary>
        private const uint Timeout = 60000;

        // Stage layout
        private Layout layout_1_1;  // Container for Title and Component
        private Layout layout_1_1_1; // Container for Title and Divider
        private Layout layout_1_1_2; // Container for Component
        private Layout layout_1_1_1_1; // Container for Title
        private Layout layout_1_1_1_2; // Container for Divider
        private Layout layout_1_1_1_1_1; // Container for titles
        private Layout layout_1_1_1_1_2; // Container for arrows
        /// <summary>
        /// Created by CreateLayout_1_2_Element and lowered beneath layout_1_1, so the shadow image
        /// is drawn behind the titles and components.
        /// </summary>
        protected Layout layout_1_2; // container for shadow

        /// <summary>
        /// Both arrows get touch handlers only when UIUtil.IsMouseSupportable() is true, and
        /// Dispose removes them under the same check.
        /// </summary>
        private FrameImageBox arrowUp;
        private FrameImageBox arrowDown;
        private Divider divider;

        private ImageBox backgroundShadow;

        // Animations
        private Animation appearAnimation;
        private Animation disappearAnimation;
        private Animation navigateAnimation;

        // Components Holder
        private SettingTitle settingTitle;
        private SettingComponentManager settingComponents;

        /// <summary>
        /// Set to true when the appear or disappear animation starts and cleared in their Finished
        /// handlers; while it is true, up/down navigation is ignored. The navigate animation does
        /// not set it.
        /// </summary>
        private bool navigationBlock;

        /// <summary>
        /// Order matters here: the InitializeData hook runs before any layout exists. The layouts
        /// must be created before components and titles are added into layout_1_1_2 and
        /// layout_1_1_1_1_1, and the animations are built last.
        /// </summary>
        public SettingView(SettingViewInfo info, Tizen.NUI.Window uiWindow) :
            base(info, uiWindow)
        {
            this.InitializeData();

            this.CreateLayout_1_1_Element(ref this.rootLayout);
            this.CreateLayout_1_2_Element(ref this.rootLayout);

            // The manager decides which items exist, their order, and whether navigation wraps
            // around (IsAllowLooping).
            this.settingComponents = SettingComponentFactory.CreateSettingComponents(GetViewType(), GetViewInfo());
            /*
             * Add Status Components
             * Always the set up is determined.
             */
            // Status ControlItem (SettingComponentItemBase)
            this.settingComponents.AddComponentsToParent(ref this.layout_1_1_2);

            // Title
            this.settingTitle = new SettingTitle();
            this.settingTitle.AddTitlesToParent(ref this.layout_1_1_1_1_1);

            // The three title lines are filled with the neighbours of the current item, so the
            // column shows previous, current and next settings.
            settingTitle.PrevTitle.Text = settingComponents.PrevItem.Title;
            settingTitle.CenterTitle.Text = settingComponents.CurrentItem.Title;
            settingTitle.NextTitle.Text = settingComponents.NextItem.Title;
            settingTitle.TitleTouchEvent += this.OnSettingTitleTouched;

            this.rootLayout.UpdateLayout();

            // Animation for appear
            this.appearAnimation = new Animation(1100)
            {
                DefaultAlphaFunction = GUIDefines.Animation.AlphaFunctionBasic
            };
            // Tizen NUI Animation durations are in milliseconds, so appearing takes 1100 ms and
            // disappearing and navigating take 833 ms each.
            this.appearAnimation.Finished += this.OnAppearAnimationFinished;

            // Animation for disappear
            this.disappearAnimation = new Animation(833)
            {
                DefaultAlphaFunction = GUIDefines.Animation.AlphaFunctionBasic
            };
            this.disappearAnimation.Finished += this.OnDisappearAnimationFinished;

            // Animation for navigate
            this.navigateAnimation = new Animation(833)
            {
                DefaultAlphaFunction = GUIDefines.Animation.AlphaFunctionBasic
            };
            this.navigateAnimation.Finished += this.OnNavigateAnimationFinished;
        }

        /// <summary>
        /// Animations are released together with their Finished handlers before the components and
        /// layouts they animate. Layouts are then disposed from the deepest (1-1-1-1-2) outward to
        /// 1-1 and 1-2, and base.Dispose runs last.
        /// </summary>
        public override void Dispose()
        {
            UIUtil.DisposeAndEraseAni(ref this.appearAnimation, this.OnAppearAnimationFinished);
            UIUtil.DisposeAndEraseAni(ref this.disappearAnimation, this.OnDisappearAnimationFinished);
            UIUtil.DisposeAndEraseAni(ref this.navigateAnimation, this.OnNavigateAnimationFinished);

            this.settingComponents.Dispose();

            if (this.settingTitle != null)
            {
                this.settingTitle.TitleTouchEvent -= this.OnSettingTitleTouched;
                this.settingTitle.Dispose();
                this.settingTitle = null;
            }

            // Mirrors the condition in CreateArrows: the touch handlers were attached only when a
            // mouse is supported.
            if (UIUtil.IsMouseSupportable())
            {
                if (this.arrowUp != null)
                {
                    this.arrowUp.TouchEvent -= this.OnArrowUpTouched;
                }

                if (this.arrowDown != null)
                {
                    this.arrowDown.TouchEvent -= this.OnArrowDownTouched;
                }
            }

            UIUtil.DisposeAndErase(ref this.arrowUp);
            UIUtil.DisposeAndErase(ref this.arrowDown);
            UIUtil.DisposeAndErase(ref this.divider);
            UIUtil.DisposeAndErase(ref this.backgroundShadow);

            UIUtil.DisposeAndErase(ref this.layout_1_1_1_1_2);
            UIUtil.DisposeAndErase(ref this.layout_1_1_1_1_1);
            UIUtil.DisposeAndErase(ref this.layout_1_1_1_2);
            UIUtil.DisposeAndErase(ref this.layout_1_1_1_1);
            UIUtil.DisposeAndErase(ref this.layout_1_1_2);
            UIUtil.DisposeAndErase(ref this.layout_1_1_1);
            UIUtil.DisposeAndErase(ref this.layout_1_1);
            UIUtil.DisposeAndErase(ref this.layout_1_2);

            base.Dispose();
        }

        /// <summary>
        /// Runs the base show first, then starts the timeout and the appear animation, which blocks
        /// navigation until it finishes. Next it plays the entry voice guide for the focused
        /// component and tells ContentControl the view is now visible (true).
        /// </summary>
        public override void Show()
        {
            base.Show();

            // Setting View is timeout disappea.
            this.SetTimeout(SettingView.Timeout);

            this.StartAppearAnimation();

            // ReadText (Focus Component)
            // When you entered Setting View, focus component name should be guided.
            this.settingComponents.PlayFirstEntryVoiceGuide();

            // Notify
            UIEventManager.Instance.SendEvent(new ViewStateChangedEventArgs(viewInfo, true), typeof(ContentControl), false);
        }

        /// <summary>
        /// The root layout is hidden only after base.Hide has run. ContentControl is then notified
        /// with false, and a duration KPI log is sent.
        /// </summary>
        public override void Hide()
        {
            base.Hide();

            // *** IMPORTANT ***
            // Finally, we do hide rootLayout.
            this.rootLayout.Hide();

            // Notify
            UIEventManager.Instance.SendEvent(new ViewStateChangedEventArgs(viewInfo, false), typeof(ContentControl), false);

            // KPI Logging
            KPILog.Instance.EV102_AMBIENT_SETTING.SendKPILog(KPIServiceType.Duration);
        }

        /// <summary>
        /// The rotation check comes first. If data is a window orientation, the view asks to be
        /// replaced by a new SettingViewInfo with the same type, category and content. Its extra
        /// info "focus_comp" holds the current item's SettingID so the new view can restore focus.
        /// Otherwise, a SettingHowToItem whose Value is a ViewTypes starts the disappear animation
        /// with that enum name as its parameter.
        /// </summary>
        public override void Update(object data)
        {
            base.Update(data);

            // always first!!
            // Rotate
            if (this.IsScreenRotated(data))
            {
                // Without components there is no current item whose SettingID could be passed on,
                // so the rotation is not handled here.
                if (this.settingComponents == null)
                {
                    return;
                }

                Dictionary<string, string> extraInfo = new Dictionary<string, string>()
                {
                    { "focus_comp", this.settingComponents.CurrentItem.SettingID }
                };

                var vi = this.GetViewInfo();

                this.RequestSwitchView(new SettingViewInfo(vi.Type, vi.CategoryInfo, vi.ContentInfo, extraInfo));
            }
            else if (data is SettingHowToItem item)
            {
                var value = item.Value;

                if (value is ViewTypes howToViewType)
                {
                    // The enum name set here is turned back into a ViewTypes by Enum.TryParse in
                    // OnDisappearAnimationFinished, so the value survives the trip through the
                    // animation parameter.
                    string targetHowToView = howToViewType.ToString();

                    ArtLog.I($"[{item.Name}] ---> {targetHowToView}");

                    this.StartDisappearAnimation(targetHowToView);
                }
            }
        }

        /// <summary>
        /// Builds the grid root aligned middle-right and filling its parent. Key and focus handlers
        /// are always attached; the touch handler is attached only on mouse-capable devices.
        /// </summary>
        protected override void CreateRootLayout(Tizen.NUI.Window window)
        {
            rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.Grid)
            {
                Name = "1",
                BackgroundEnabled = false,
                Focusable = true
            };

            // This layout is placed on the right side in 2023.
            // using left margin as a material to secured outshine area.
            this.rootLayout.LayoutParam.Align = Aligns.MiddleRight;
            this.rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            // The margin area goes on the left in right-to-left layouts and on the right
            // otherwise.
            this.rootLayout.LayoutParam.MarginAreaPolicy = UIUtil.IsRTL() ? MarginAreaPolicy.Left : MarginAreaPolicy.Right;

            rootLayout.KeyEvent += this.RootLayoutKeyEventHandler;
            rootLayout.FocusGained += this.OnFocusGained;

            if (UIUtil.IsMouseSupportable())
            {
                this.rootLayout.TouchEvent += this.RootLayoutTouchEventHandler;
            }
        }

        /// <summary>
        /// Removes exactly the handlers CreateRootLayout attached, using the same mouse check,
        /// before the root is disposed.
        /// </summary>
        protected override void DisposeRootLayout()
        {
            if (this.rootLayout != null)
            {
                rootLayout.KeyEvent -= this.RootLayoutKeyEventHandler;
                rootLayout.FocusGained -= this.OnFocusGained;

                if (UIUtil.IsMouseSupportable())
                {
                    this.rootLayout.TouchEvent -= this.RootLayoutTouchEventHandler;
                }
            }

            UIUtil.DisposeAndErase(ref this.rootLayout);
        }

        /// <summary>
        /// Exit starts the disappear animation with a null parameter, so a timeout ends in
        /// RequestDestroyView(false) once the animation finishes.
        /// </summary>
        protected override bool OnTimeoutTimerTicked(object source, Timer.TickEventArgs e)
        {
            this.Exit();

            return base.OnTimeoutTimerTicked(source, e);
        }

        /// <summary>
        /// Asks for the app UI status to be set to SettingShowing while this view appears.
        /// </summary>
        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            appUIStatus = AppUIStatus.SettingShowing;
            return true;
        }

        /// <summary>
        /// Empty hook. It is called first in the constructor, before any layout, component or
        /// animation exists, so an override must not touch those fields.
        /// </summary>
        protected virtual void InitializeData()
        {

        }

        /// <summary>
        /// Judge whether view is changed.
        /// </summary>
        protected virtual bool IsScreenRotated(object data)
        {
            // Any window-orientation value counts as a rotation; the new orientation is not
            // compared with the previous one.
            if (data is Window.WindowOrientation uiWindowOrientation)
            {
                ArtLog.E($"Window orientation changed to [{uiWindowOrientation}]");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Layout 1-2 is added after 1-1, so it would be drawn on top. LowerToBottom moves it
        /// beneath, and ExpandWidthToUIArea lets the shadow stretch past the normal UI area.
        /// </summary>
        protected virtual void CreateLayout_1_2_Element<T>(ref T parent) where T : RootLayout
        {
            this.layout_1_2 = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "1-2"
            };

            layout_1_2.LayoutParam.Align = Aligns.BottomRight;
            layout_1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout_1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout_1_2.LayoutParam.ItemGap = 0;

            this.layout_1_2.LayoutParam.ExpandWidthToUIArea = true;

            parent.Add(this.layout_1_2);

            layout_1_2.LowerToBottom();

            this.CreateBackgroundShadow(ref this.layout_1_2);
        }

        /// <summary>
        /// The null parameter marks a plain exit: the disappear finish handler treats null or
        /// whitespace as "destroy the view" and does not switch to a how-to view.
        /// </summary>
        protected virtual void Exit()
        {
            this.StartDisappearAnimation(null);
        }

        /// <summary>
        /// Any primary-button press that reaches the root layout exits the view. Returning true
        /// consumes every touch, including those that do not exit.
        /// </summary>
        protected virtual bool RootLayoutTouchEventHandler(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetState(0) == PointStateType.Down && e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                this.Exit();
            }

            return true;
        }

        /// <summary>
        /// Builds layout 1-1: the title column 1-1-1 (title grid 1-1-1-1 plus divider column
        /// 1-1-1-2) and the component grid 1-1-2. The widths add up: the title grid is 54 units
        /// wide and the divider column 3, giving the column's maximum of 57; their minimums, 40 and
        /// 3, give the column's minimum of 43.
        /// </summary>
        private void CreateLayout_1_1_Element<T>(ref T parent) where T : RootLayout
        {
            this.layout_1_1 = new Layout(LayoutTypes.LinearHorizontal)
            {
                Name = "1-1"
            };

            layout_1_1.LayoutParam.Align = Aligns.BottomCenter;
            layout_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout_1_1.LayoutParam.ItemGap = 0;

            parent.Add(layout_1_1);

            /*
             * Title
             */
            this.layout_1_1_1 = new Layout(LayoutTypes.LinearHorizontal)
            {
                Name = "1-1-1",
                UnitSize = new UnitSize(57, 37),
                MaximumUnitSize = new UnitSize(57, 37),
                MinimumUnitSize = new UnitSize(43, 37)
            };

            layout_1_1_1.LayoutParam.Align = Aligns.BottomLeft;
            layout_1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WrapContent;
            layout_1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitSize;
            layout_1_1_1.LayoutParam.ItemGap = 0;

            // The 37-unit row height used here and by the component area matches the background
            // shadow's UnitSizeHeight of 37.
            this.layout_1_1.Add(layout_1_1_1);

            // Status Components
            this.layout_1_1_2 = new Layout(LayoutTypes.Grid)
            {
                Name = "1-1-2",
                UnitSize = new UnitSize(173, 37),
                MaximumUnitSize = new UnitSize(173, 37),
                MinimumUnitSize = new UnitSize(76, 37)
            };

            layout_1_1_2.LayoutParam.Align = Aligns.TopCenter;
            layout_1_1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WrapContent;
            layout_1_1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitSize;

            this.layout_1_1.Add(layout_1_1_2);

            /*
             * Components information
             */
            this.layout_1_1_1_1 = new Layout(LayoutTypes.Grid)
            {
                Name = "1-1-1-1",
                UnitSize = new UnitSize(54, 31),
                MaximumUnitSize = new UnitSize(54, 31),
                MinimumUnitSize = new UnitSize(40, 31),
            };

            layout_1_1_1_1.LayoutParam.Align = Aligns.BottomLeft;
            layout_1_1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.WrapContent;
            layout_1_1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitSize;

            this.layout_1_1_1.Add(layout_1_1_1_1);

            this.layout_1_1_1_2 = new Layout(LayoutTypes.LinearHorizontal)
            {
                Name = "1-1-1-2",
                UnitSize = new UnitSize(3, 31)
            };

            layout_1_1_1_2.LayoutParam.Align = Aligns.BottomLeft;
            layout_1_1_1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitSize;
            layout_1_1_1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitSize;
            layout_1_1_1_2.LayoutParam.ItemGap = 0;
            // The 2-unit left padding sits the 1-unit-wide divider inside its 3-unit column.
            layout_1_1_1_2.LayoutParam.Padding.Left = 2;

            this.layout_1_1_1.Add(layout_1_1_1_2);

            this.CreateDivider(ref this.layout_1_1_1_2);

            /*
             * UI status information
             */
            this.layout_1_1_1_1_1 = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "1-1-1-1-1"
            };

            layout_1_1_1_1_1.LayoutParam.Align = Aligns.BottomLeft;
            layout_1_1_1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout_1_1_1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            // Inside 1-1-1-1, the titles (1-1-1-1-1) and arrows (1-1-1-1-2) both fill their
            // parent, so they overlap rather than stack.
            layout_1_1_1_1_1.LayoutParam.ItemGap = 1;

            this.layout_1_1_1_1.Add(layout_1_1_1_1_1);

            /*
             * Up, Down arrows.
             */
            this.layout_1_1_1_1_2 = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "1-1-1-1-2"
            };

            layout_1_1_1_1_2.LayoutParam.Align = Aligns.MiddleLeft;
            layout_1_1_1_1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout_1_1_1_1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout_1_1_1_1_2.LayoutParam.ItemGap = 19;

            this.layout_1_1_1_1.Add(layout_1_1_1_1_2);

            this.CreateArrows(ref this.layout_1_1_1_1_2);
        }

        /// <summary>
        /// One arrow icon serves both directions: the up arrow is that image rotated 90 degrees
        /// about the Z axis, the down arrow the same image rotated 270 degrees. Each arrow is
        /// raised above its siblings after being added.
        /// </summary>
        private void CreateArrows<T>(ref T parent) where T : Layout
        {
            string resourcePath = UIUtil.GetCommonResourcePath("i_icon_arrow_s", ResourceUtility.ResourceSizes.Small);

            arrowUp = new FrameImageBox()
            {
                Name = "Settings_ArrowUp",
                UnitSize = new UnitSize(6, 6),
                FolderPath = resourcePath,
                Orientation = new Rotation(new Radian(new Degree(90.0f)), Vector3.ZAxis)
            };

            parent.Add(this.arrowUp);
            this.arrowUp.RaiseToTop();

            arrowDown = new FrameImageBox()
            {
                Name = "Settings_ArrowDown",
                UnitSize = new UnitSize(6, 6),
                FolderPath = resourcePath,
                Orientation = new Rotation(new Radian(new Degree(270.0f)), Vector3.ZAxis)
            };

            parent.Add(this.arrowDown);
            arrowDown.RaiseToTop();

            if (UIUtil.IsMouseSupportable())
            {
                arrowUp.TouchEvent += this.OnArrowUpTouched;
                arrowDown.TouchEvent += this.OnArrowDownTouched;
            }
        }

        /// <summary>
        /// Reacts only to a primary-button press, starts an upward move (which the navigation
        /// checks may still reject), and consumes every touch.
        /// </summary>
        private bool OnArrowUpTouched(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetState(0) == PointStateType.Down && e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                ArtLog.I("Arrow UP touched");
                this.StartNavigateUpAnimation();
            }

            return true;
        }

        /// <summary>
        /// Same as the up arrow, but it starts a downward move, which is refused on the last item
        /// when looping is not allowed.
        /// </summary>
        private bool OnArrowDownTouched(object source, View.TouchEventArgs e)
        {
            if (e.Touch.GetState(0) == PointStateType.Down && e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                ArtLog.I("Arrow DOWN touched");
                this.StartNavigateDownAnimation();
            }

            return true;
        }

        /// <summary>
        /// Touching the centre title moves up and touching the next title moves down. A touch at
        /// any other position causes no navigation.
        /// </summary>
        private void OnSettingTitleTouched(object sender, SettingTitle.SettingTitleTouchEventArgs e)
        {
            ArtLog.I($"[{e.Position}] setting title touched");

            if (e.Position == SettingTitle.Position.Center)
            {
                this.StartNavigateUpAnimation();
            }
            else if (e.Position == SettingTitle.Position.Next)
            {
                this.StartNavigateDownAnimation();
            }
        }

        /// <summary>
        /// The vertical divider is 1 x 28 units inside its 3 x 31 column, and is raised above its
        /// siblings.
        /// </summary>
        private void CreateDivider<T>(ref T parent) where T : Layout
        {
            this.divider = new Divider("DividerV")
            {
                Name = "Settings_Divider",
                UnitSize = new UnitSize(1, 28)
            };

            parent.Add(this.divider);
            divider.RaiseToTop();
        }

        /// <summary>
        /// In high-contrast mode a different shadow image is used. The .9 suffix marks a nine-patch
        /// image, which can stretch to fill the parent's width while the height stays at 37 units.
        /// </summary>
        private void CreateBackgroundShadow<T>(ref T parent) where T : Layout
        {
            string resourcePath = UIUtil.GetResourcePath(
                    AccessibilityControl.Instance.IsHighContrast() ? "lifestyle_style_bg_highcontrast.9.webp" : "lifestyle_style_bg.9.webp");

            this.backgroundShadow = new ImageBox()
            {
                Name = "Setting_BackgroundShadow",
                UnitSizeHeight = 37,
                ResourceUrl = resourcePath
            };

            this.backgroundShadow.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.backgroundShadow.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitSize;

            parent.Add(backgroundShadow);
        }

        /// <summary>
        /// The timeout is re-armed for every key event, including releases, before the state check.
        /// Only key-down is acted on: Up and Down navigate, Return and XF86Back exit. Any other key
        /// returns false so it is not consumed.
        /// </summary>
        private bool RootLayoutKeyEventHandler(object source, View.KeyEventArgs e)
        {
            bool consumed = false;

            this.ResetTimeout();

            if (e.Key.State != Key.StateType.Down)
            {
                return consumed;
            }

            ArtLog.I("Key pressed : " + e.Key.KeyPressedName);

            switch (e.Key.KeyPressedName)
            {
                case "Up":
                    consumed = true;
                    this.StartNavigateUpAnimation();
                    break;
                case "Down":
                    consumed = true;
                    this.StartNavigateDownAnimation();
                    break;
                case "Return":
                case "XF86Back":
                    consumed = true;
                    this.Exit();
                    break;
                case null:
                default:
                    break;
            }

            return consumed;
        }

        /// <summary>
        /// When the root layout gains focus, focus is forwarded to the component of the current
        /// setting item.
        /// </summary>
        private void OnFocusGained(object sender, System.EventArgs e)
        {
            ArtLog.I($"rootLayout OnFocusGained");

            this.settingComponents.CurrentItem.SetFocus();
        }

        /// <summary>
        /// Layouts, arrows, components and title are handed to the shared animation manager, with
        /// the components and title passed by reference. Navigation is blocked right after the
        /// start until OnAppearAnimationFinished clears it.
        /// </summary>
        private void StartAppearAnimation()
        {
            SettingViewAnimationManager.Instance.StartAppearAnimation(
                this.appearAnimation, this.layout_1_1, this.layout_1_2, this.arrowUp, this.arrowDown,
                ref this.settingComponents, ref this.settingTitle);

            this.navigationBlock = true;
        }

        private void OnAppearAnimationFinished(object sender, System.EventArgs e)
        {
            this.navigationBlock = false;
        }

        /// <summary>
        /// The parameter (null or a ViewTypes name) goes to the animation manager.
        /// OnDisappearAnimationFinished reads it back from disappearAnimation.AnimationParam.
        /// </summary>
        private void StartDisappearAnimation(string param)
        {
            SettingViewAnimationManager.Instance.StartDisappearAnimation(
                this.disappearAnimation, this.rootLayout, param);

            this.navigationBlock = true;
        }

        /// <summary>
        /// Three outcomes: a null or whitespace parameter destroys the view with false. A parameter
        /// that parses as ViewTypes switches to that how-to view, with EnterType StyleSetting and
        /// the current category and content. Any other string destroys the view with true.
        /// Enum.TryParse also accepts numeric strings and comma-separated names.
        /// </summary>
        private void OnDisappearAnimationFinished(object sender, System.EventArgs e)
        {
            this.navigationBlock = false;

            string animationParam = this.disappearAnimation?.AnimationParam;

            ArtLog.E("Disappear animation parameter : " + animationParam);

            if (string.IsNullOrWhiteSpace(animationParam))
            {
                this.RequestDestroyView(false);
            }
            else if (Enum.TryParse(animationParam, out ViewTypes targetViewType))
            {
                HowToInfo info = new HowToInfo()
                {
                    EnterType = EnterHowToType.StyleSetting
                };

                this.RequestSwitchView(new HowToViewInfo(targetViewType, this.viewInfo.CategoryInfo, this.viewInfo.ContentInfo, info));
            }
            else
            {
                this.RequestDestroyView(true);
            }
        }

        /// <summary>
        /// Ignored while appear/disappear runs, and on the first item when looping is not allowed.
        /// The navigate animation does not set navigationBlock, so presses during a navigation
        /// still reach the manager.
        /// </summary>
        private void StartNavigateUpAnimation()
        {
            if (this.navigationBlock)
            {
                ArtLog.E("It's doing appear/disappear animation !!! BLOCK !!!");
                return;
            }

            if (false == this.settingComponents.IsAllowLooping && this.settingComponents.IsCurrentFirstItem)
            {
                ArtLog.I("It's first item and not allow looping. DO NOT UP animation");
                return;
            }

            SettingViewAnimationManager.Instance.StartNavigateUpAnimation(
                this.navigateAnimation, this.arrowUp, this.arrowDown,
                ref this.settingComponents, ref this.settingTitle);
        }

        /// <summary>
        /// Same checks as the upward move, except the edge is the last item when looping is not
        /// allowed.
        /// </summary>
        private void StartNavigateDownAnimation()
        {
            if (this.navigationBlock)
            {
                ArtLog.E("It's doing appear/disappear animation !!! BLOCK !!!");
                return;
            }

            if (false == this.settingComponents.IsAllowLooping && this.settingComponents.IsCurrentLastItem)
            {
                ArtLog.I("It's last item and not allow looping. DO NOT DOWN animation");
                return;
            }

            SettingViewAnimationManager.Instance.StartNavigateDownAnimation(
                this.navigateAnimation, this.arrowUp, this.arrowDown,
                ref this.settingComponents, ref this.settingTitle);
        }

        /// <summary>
        /// After each move, the voice guide is played for the newly focused component.
        /// </summary>
        private void OnNavigateAnimationFinished(object sender, System.EventArgs e)
        {
            this.settingComponents.PlayFocusedCompSwtichingVoiceGuide();
        }
    }
}
