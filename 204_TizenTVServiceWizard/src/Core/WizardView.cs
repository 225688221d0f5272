/*
 * Builds and runs the wizard's on-screen frame: it sets up the window, a root layout with an
 * optional background image, and a full-screen layout holding a step indicator and a divider. It
 * also adds a separate content layer with a top layout, plus on-demand overlays for dimming and
 * developer text. The constructor runs the creation steps in a fixed order, because the indicator
 * and the divider are added into layouts that CreateLayout must build first. Callers then switch
 * parts on and off through Show and Hide, keyed by a Components value, and set labels, colour
 * presets and step positions. Settings such as wizard type, window priority and step visibility
 * come from the WizardContext singleton.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Wizard.Core.Utils;
using Tizen.TV.Service.Wizard.Text.TextResource;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.FLUX.Component.Component;

namespace Tizen.TV.Service.Wizard.Core
{
    /// <summary>
    /// Keeps a reference to every layout and widget it creates, so later calls can show, hide,
    /// relabel or remove them. Most fields start null and are filled either by the constructor's
    /// creation steps or on demand.
    /// </summary>
    class WizardView
    {
        /// <summary>
        /// Root of the view tree, placed on the window's default layer. BGImage and the colour
        /// preset methods change its background flag and its colour chip.
        /// </summary>
        public RootLayout Rootlayout { get; private set; } = null;
        /// <summary>
        /// Centre layout filling the root. CreateStepIndicator adds the indicator layout to it
        /// first, and CreateDivider adds the divider layout after it.
        /// </summary>
        public Layout Fulllayout { get; private set; } = null;
        /// <summary>
        /// Layer added to the window in CreateLayout, separate from the default layer that holds
        /// the root layout.
        /// </summary>
        public Layer Contentlayer { get; private set; } = null;
        /// <summary>
        /// Vertical layout created hidden in CreateLayout. On projector-capable devices
        /// CreateBackground adds the line background to it.
        /// </summary>
        public Layout ContentToplayout { get; private set; } = null;

        /// <summary>
        /// Colour chip name written back to the root layout by UnsetCustomColorPreset.
        /// </summary>
        readonly string defaultBGPreset = "CC_BG5100";

        private StepIndicator stepIndicator = null;
        private Layout stepIndicatorLayout = null;
        private Layout dividerLayout = null;
        private Divider divider = null;
        private Layout bgLineLayout = null;
        private ImageBox bgLine = null;
        /// <summary>
        /// Stays null until UpdateDeveloperInfo first builds it.
        /// </summary>
        private Layout devInfoLayout;
        private TextBox devInfoLabel = null;
        /// <summary>
        /// Semi-transparent overlay. It is null whenever no dim is shown, which is what
        /// CreateDimScreen and DisposeDimScreen test.
        /// </summary>
        private Layout dimLayout = null;

        private int currentStepNum = 0;

        /// <summary>
        /// Direction of a step change passed to UpdateStepNumber. Only next and previous move the
        /// indicator.
        /// </summary>
        public enum StepMovingTypes
        {
            StepGoNext,
            StepGoPrevious,
            StepGoSkip
        }

        /// <summary>
        /// Order matters here. CreateLayout must run first, since the later steps add their parts
        /// into Fulllayout and ContentToplayout. The root is laid out once all parts exist. The
        /// Execute handler is attached last because it needs stepIndicator to be built.
        /// </summary>
        public WizardView()
        {
            IntializeWindow();
            CreateLayout();
            CreateBackground();
            CreateStepIndicator();
            CreateDivider();
            Rootlayout.UpdateLayout();
            AddSideIndicatorEvent();
        }

        /// <summary>
        /// Runs when the garbage collector finalizes the view. It removes the divider, the
        /// projector line and the step indicator, then detaches the indicator event handler.
        /// </summary>
        ~WizardView()
        {
            DisposeDivider();
            DisposeBackground();
            DisposeStepIndicator();
            DeleteSideIndicatorEvent();
        }

        /// <summary>
        /// Configures the shared NUI window before any layout is built. A context window priority
        /// of "top" turns it into a high-level notification window. After that it attaches the
        /// focus and visibility handlers, sets window manager hints and allows all four
        /// orientations.
        /// </summary>
        private void IntializeWindow()
        {
            if (WizardContext.GetInstance().WinPriority == "top")
            {
                FSLogger.Error("top noti win");
                Window.Instance.Type = WindowType.Notification;
                Window.Instance.SetNotificationLevel(NotificationLevel.High);
            }

            Window.Instance.FocusChanged += OnWindowFocusChanged;

            // Listen Window visibility events to stop video player/video miniplayer go BG mode
            Window.Instance.VisibilityChanged += OnWindowVisibilityChanged;
            // Auxiliary hints are key and value string pairs given to the window manager. This one
            // is set next to the visibility listener above.
            Window.Instance.AddAuxiliaryHint("wm.video.follow.visibility", "0");


            Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
            Window.Instance.AddAuxiliaryHint("wm.policy.win.accept.dim", "1");

            // All four orientations are registered, so the window is not limited to landscape.
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Landscape);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.Portrait);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.LandscapeInverse);
            Window.Instance.AddAvailableOrientation(Window.WindowOrientation.PortraitInverse);
        }

        private void OnWindowFocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            if (e.FocusGained)
            {
            }
            else
            {
            }
        }

        /// <summary>
        /// Subscribed in IntializeWindow. It logs the new visibility value, and neither branch
        /// takes any further action.
        /// </summary>
        private void OnWindowVisibilityChanged(object sender, Window.VisibilityChangedEventArgs e)
        {
            FSLogger.Error($"OnWindowVisibilityChanged Visibility:{e.Visibility}");
            if (e.Visibility)
            {
            }
            else
            {
            }
        }

        /// <summary>
        /// Builds the base layouts. For OOBE setup the root is created with default options and
        /// gets oobe_bg.webp from the wizard-api resources. Every other setup type gets a vertical
        /// linear root, built with the extra true argument and no image.
        /// </summary>
        private void CreateLayout()
        {
            FSLogger.Info("CreateRootLayout");

            if (WizardContext.GetInstance().WizardType == SetupTypes.OOBE)
            {
                FSLogger.Info("Show OOBE BG");
                Rootlayout = new RootLayout(Window.Instance.GetDefaultLayer());
                Rootlayout.BackgroundImage = ResourceUtility.GetResourcePath("wizard-api", "oobe_bg.webp");
                FSLogger.Info("OOBE BG path : " + Rootlayout.BackgroundImage);
            }
            else
            {
                FSLogger.Info("Show Default BG");
                Rootlayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LinearVertical, true);
            }
            
            // Fulllayout and ContentToplayout below use the same 135 to 240 minimum and maximum
            // unit sizes as the root.
            Rootlayout.MinimumUnitSize = new UnitSize(135, 135);
            Rootlayout.MaximumUnitSize = new UnitSize(240, 240);
            Rootlayout.Name = "RootLayout";

            // Adding the root to the default layer is what puts the whole root tree in the
            // window's scene.
            Window.Instance.GetDefaultLayer().Add(Rootlayout);

            FSLogger.Info("CreateFullLayout");
            // Fills the root. It has no children until CreateStepIndicator and CreateDivider run.
            Fulllayout = new Layout(LayoutTypes.CenterLayout)
            {
                LayoutParam =
                    {
                        HeightResizePolicy = ResizePolicyTypes.FillToParent,
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        Align = Aligns.CenterLeft,
                        ItemGap = 0
                    },

                Name = "FullLayout",
                MinimumUnitSize = new UnitSize(135, 135),
                MaximumUnitSize = new UnitSize(240, 240),
            };
            Fulllayout.LayoutParam.ExpandWidthToUIArea = true;
            Rootlayout.Add(Fulllayout);


            // The layer is added to the window here, but this method gives it no children.
            Contentlayer = new Layer();
            Window.Instance.AddLayer(Contentlayer);
            FSLogger.Info("Create Top Layout");
            ContentToplayout = new Layout(LayoutTypes.LinearVertical)
            {
                LayoutParam =
                    {
                        HeightResizePolicy = ResizePolicyTypes.FillToParent,
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        Align = Aligns.Full,
                        ItemGap = 0
                    },

                Name = "ContentTopLayout",
                MinimumUnitSize = new UnitSize(135, 135),
                MaximumUnitSize = new UnitSize(240, 240),
            };
            // Starts hidden. Show and Hide have no case for this layout.
            ContentToplayout.Hide();
        }

        /// <summary>
        /// Makes one part of the frame visible. A NullReferenceException from a part that does not
        /// exist yet is logged and swallowed. Either way, the root layout is laid out again at the
        /// end.
        /// </summary>
        public void Show(Components widget)
        {
            FSLogger.Info($"show widget type [{widget}]");
            // The step number only feeds log lines. When the context reports -1, the total is used
            // instead: with TotalStepCount 7, the logs read step(7).
            int stepNum = WizardContext.GetInstance().CurrentStepNum;
            if(stepNum == -1)
            {
                stepNum = WizardContext.GetInstance().TotalStepCount;
            }
            try
            {
                switch (widget)
                {
                    // Shows the whole indicator first and then its named child elements. It then
                    // calls UnSetIndicatorCustomText with IndicatorAll, which matches none of that
                    // method's branches, so the labels stay as they are.
                    case Components.IndicatorAll:
                        {
                            FSLogger.Info("show indicator all.");
                            stepIndicator?.Show();
                            (stepIndicator as Component)?.GetElement("ComponentArea")?.Show();
                            (stepIndicator as Component)?.GetElement("ArrowL")?.Show();
                            (stepIndicator as Component)?.GetElement("ArrowR")?.Show();
                            UnSetIndicatorCustomText(widget);
                            break;
                        }
                    case Components.StepIndicator:
                        {
                            FSLogger.Info("show step indicator.");
                            stepIndicator?.Show();
                            (stepIndicator as Component)?.GetElement("ComponentArea")?.Show();
                            break;
                        }
                    // Skip uses the same right arrow as Next. It shows ArrowR and writes the skip
                    // label into NextText, so Skip and Next cannot carry different labels at the
                    // same time.
                    case Components.SkipText:
                        {
                            FSLogger.Info($"show skip button:step({stepNum})");
                            stepIndicator?.Show();
                            (stepIndicator as Component)?.GetElement("ArrowR")?.Show();
                            SetIndicatorCustomText(widget, Resources.COM_SID_SKIP);
                            break;
                        }
                    // Shows the left arrow and resets its label to the default previous text,
                    // replacing any custom title set earlier.
                    case Components.PreviousButton:
                        {
                            FSLogger.Info($"show previous button:step({stepNum})");
                            stepIndicator?.Show();
                            (stepIndicator as Component)?.GetElement("ArrowL")?.Show();
                            SetIndicatorCustomText(widget, Resources.COM_SID_PREVIOUS);
                            break;
                        }
                    case Components.NextButton:
                        {
                            FSLogger.Info($"show next button:step({stepNum})");
                            stepIndicator?.Show();
                            (stepIndicator as Component)?.GetElement("ArrowR")?.Show();
                            SetIndicatorCustomText(widget, Resources.COM_SID_NEXT);
                            break;
                        }
                    // Disposing first forces CreateDimScreen to build a fresh overlay and raise it
                    // to the top, even if one was already shown. Without this, CreateDimScreen
                    // would skip because dimLayout is not null.
                    case Components.DimmingBG:
                        {
                            FSLogger.Info("show dim");
                            DisposeDimScreen();
                            CreateDimScreen();
                            break;
                        }
                    // Needs UpdateDeveloperInfo to have built devInfoLayout first. Otherwise the
                    // null reference is caught below and only logged.
                    case Components.DeveloperInfo:
                        {
                            FSLogger.Info("show dev info");
                            devInfoLayout.RaiseToTop();
                            devInfoLayout.Show();
                            break;
                        }
                    // Only switches the root's background flag on. The image from CreateLayout and
                    // the colour chip stay as they were set.
                    case Components.BGImage:
                        {
                            FSLogger.Error("show bg image");
                            Rootlayout.BackgroundEnabled = true;
                            break;
                        }
                    // Asks WizardLauncherUtil to turn the pillar box on. Culture is true only for
                    // the Normal setup type; OOBE and any other type pass false.
                    case Components.PillarboxImage:
                        {
                            FSLogger.Error("show bg pillar box");
                            bool pillarbox = true;
                            bool culture = WizardContext.GetInstance().WizardType == SetupTypes.Normal ? true : false;

                            WizardLauncherUtil.LaunchPillarBox(pillarbox, culture);
                            break;
                        }
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"stepindicator is null. {e}");
            }

            Rootlayout.UpdateLayout();
        }

        /// <summary>
        /// Reverses Show, with some differences. Hiding IndicatorAll or StepIndicator also hides
        /// the divider layout. IndicatorAll hides the indicator as a whole without touching its
        /// children. The arrow cases hide only the element and leave the labels as they are.
        /// </summary>
        public void Hide(Components widget)
        {
            FSLogger.Info($"hide widget type [{widget}]");
            int stepNum = WizardContext.GetInstance().CurrentStepNum;
            if (stepNum == -1)
            {
                stepNum = WizardContext.GetInstance().TotalStepCount;
            }
            try
            {
                switch (widget)
                {
                    case Components.IndicatorAll:
                        {
                            FSLogger.Info("hide indicator all.");
                            // dividerLayout is used without a null check, so if it is missing the
                            // catch block runs and the indicator is not hidden.
                            dividerLayout.Hide();
                            stepIndicator?.Hide();
                            break;
                        }
                    case Components.StepIndicator:
                        {
                            FSLogger.Info("hide step indicator.");
                            dividerLayout.Hide();
                            (stepIndicator as Component)?.GetElement("ComponentArea")?.Hide();
                            break;
                        }
                    // Skip and Next both hide ArrowR, so hiding either one also hides the other's
                    // arrow.
                    case Components.SkipText:
                        {
                            FSLogger.Info($"hide skip button:step({stepNum})");
                            (stepIndicator as Component)?.GetElement("ArrowR")?.Hide();
                            break;
                        }
                    case Components.PreviousButton:
                        {
                            FSLogger.Info($"hide previous button:step({stepNum})");
                            (stepIndicator as Component)?.GetElement("ArrowL")?.Hide();
                            break;
                        }
                    case Components.NextButton:
                        {
                            FSLogger.Info($"hide next button:step({stepNum})");
                            (stepIndicator as Component)?.GetElement("ArrowR")?.Hide();
                            break;
                        }
                    // Removes and disposes the overlay. If no dim is shown, this does nothing.
                    case Components.DimmingBG:
                        {
                            FSLogger.Info("hide dim bg");
                            DisposeDimScreen();
                            break;
                        }
                    case Components.DeveloperInfo:
                        {
                            FSLogger.Info("hide dev info");
                            devInfoLayout?.Hide();
                            break;
                        }
                    // Only switches the background flag off, so a later Show(BGImage) brings back
                    // the same image or colour.
                    case Components.BGImage:
                        {
                            FSLogger.Info("hide bg image");
                            Rootlayout.BackgroundEnabled = false;
                            break;
                        }
                    // Same call as in Show, with pillarbox false, so the pillar box is turned off.
                    case Components.PillarboxImage:
                        {
                            FSLogger.Info("hide bg pillar box");
                            bool pillarbox = false;
                            bool culture = WizardContext.GetInstance().WizardType == SetupTypes.Normal ? true : false;

                            WizardLauncherUtil.LaunchPillarBox(pillarbox, culture);
                            break;
                        }
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"stepindicator is null. {e}");
            }

            Rootlayout.UpdateLayout();
        }

        /// <summary>
        /// Passes the count straight to the indicator. If the indicator is null, the error is
        /// logged instead of thrown.
        /// </summary>
        public void SetTotalStepCount(int totalStepCnt)
        {
            FSLogger.Info($"TotalStepCount {totalStepCnt}");
            try
            {
                stepIndicator.TotalStep = totalStepCnt;
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"stepindicator is null. {e}");
            }
        }

        /// <summary>
        /// An empty title leaves the current label unchanged. A null title is not equal to "", so
        /// it is passed through. SkipText and NextButton both write NextText, PreviousButton writes
        /// PreviousText, and any other value does nothing.
        /// </summary>
        public void SetIndicatorCustomText(Components widget, string title)
        {
            FSLogger.Info("title : " + title);
            try
            {
                if (title != "")
                {
                    if (widget == Components.SkipText)
                    {
                        stepIndicator.NextText = title;
                    }
                    else if (widget == Components.PreviousButton)
                    {
                        stepIndicator.PreviousText = title;
                    }
                    else if (widget == Components.NextButton)
                    {
                        stepIndicator.NextText = title;
                    }
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"stepindicator is null. {e}");
            }
        }

        /// <summary>
        /// Puts back the default resource label for one arrow. It maps widgets to properties the
        /// same way as SetIndicatorCustomText, but has no empty check.
        /// </summary>
        public void UnSetIndicatorCustomText(Components widget)
        {
            try
            {
                if (widget == Components.SkipText)
                {
                    stepIndicator.NextText = Resources.COM_SID_SKIP;
                }
                else if (widget == Components.PreviousButton)
                {
                    stepIndicator.PreviousText = Resources.COM_SID_PREVIOUS;
                }
                else if (widget == Components.NextButton)
                {
                    stepIndicator.NextText = Resources.COM_SID_NEXT;
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"stepindicator is null. {e}");
            }
        }

        /// <summary>
        /// Only BGImage is handled: the chip name becomes the root's theme background colour. Any
        /// other widget is logged and ignored.
        /// </summary>
        public void SetCustomColorPreset(Components widget, string color)
        {
            FSLogger.Info($"color preset {color}, widget = {widget}");

            if (widget == Components.BGImage)
            {
                Rootlayout.ThemeBackgroundColorChip = color;
            }

        }

        /// <summary>
        /// Resets the root's theme background to defaultBGPreset. As in SetCustomColorPreset, any
        /// other widget is ignored.
        /// </summary>
        public void UnsetCustomColorPreset(Components widget)
        {
            FSLogger.Info($"widget = {widget}");

            if (widget == Components.BGImage)
            {
                Rootlayout.ThemeBackgroundColorChip = defaultBGPreset;
            }

        }

        /// <summary>
        /// The step argument is one-based, while the indicator's CurrentStep is zero-based: step 3
        /// becomes CurrentStep 2. Next and previous are handled the same way because the new
        /// position comes entirely from step. Skip only writes a log line and leaves the indicator
        /// where it is.
        /// </summary>
        public void UpdateStepNumber(StepMovingTypes type, int step)
        {
            FSLogger.Info($"type : {type}");
            try
            {
                if (type == StepMovingTypes.StepGoNext || type == StepMovingTypes.StepGoPrevious)
                {
                    stepIndicator.CurrentStep = step - 1;
                }
                else if (type == StepMovingTypes.StepGoSkip)
                {
                    FSLogger.Info("nothing");
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"stepindicator is null. {e}");
            }
        }

        /// <summary>
        /// Builds the overlay only when none exists. It is a full-parent layout, black at 0.4
        /// alpha, added to the default layer and raised above the root and the other children
        /// there.
        /// </summary>
        private void CreateDimScreen()
        {
            FSLogger.Info("");
            if (dimLayout == null)
            {

                dimLayout = new Layout
                {
                    LayoutParam = {
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent
                },

                    UnitSize = { Width = 240, Height = 135 },
                    MinimumUnitSize = { Width = 135, Height = 135 },
                    MaximumUnitSize = { Width = 240, Height = 240 },
                    BackgroundColor = new Color(0.0F, 0.0F, 0.0F, 0.4F),
                };
                Window.Instance.GetDefaultLayer().Add(dimLayout);
                dimLayout.RaiseToTop();
            }
        }

        /// <summary>
        /// Takes the overlay off the layer before disposing it. Setting the field to null lets the
        /// next CreateDimScreen build a new one.
        /// </summary>
        private void DisposeDimScreen()
        {
            FSLogger.Info("");
            if (dimLayout == null)
            {
                return;
            }
            Window.Instance.GetDefaultLayer().Remove(dimLayout);
            dimLayout.Dispose();
            dimLayout = null;
        }

        /// <summary>
        /// Builds the developer layout on first use, then sets its label text. Show(DeveloperInfo)
        /// later raises the layout to the top and shows it.
        /// </summary>
        public void UpdateDeveloperInfo(string info)
        {
            FSLogger.Debug("UpdateDeveloperInfo: " + info);
            CreateDeveloperInfoLayout();
            devInfoLabel.Text = info;
        }

        /// <summary>
        /// Built only once; later calls reuse the same layout and label. The layout is a
        /// bottom-left aligned strip 6 units high across the full width. It holds one fixed-size
        /// single-line text box of 80 by 6 units, with a 44 by 6 minimum.
        /// </summary>
        private void CreateDeveloperInfoLayout()
        {
            FSLogger.Info("");
            if (devInfoLayout == null)
            {
                devInfoLayout = new Layout(LayoutTypes.LinearVertical) { LayoutParam = { Align = Aligns.BottomLeft, ItemGap = 0 } };
                // default(ResizePolicyTypes) is whichever enum member has the value 0.
                devInfoLayout.LayoutParam.HeightResizePolicy = default(ResizePolicyTypes);
                devInfoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                devInfoLayout.UnitSize.Width = 240;
                devInfoLayout.UnitSize.Height = 6;
                devInfoLayout.MinimumUnitSize.Width = 58;
                devInfoLayout.MinimumUnitSize.Height = 6;
                Window.Instance.GetDefaultLayer().Add(devInfoLayout);
                devInfoLabel = new TextBox("C_TextBoxSingleLine_01")
                {
                    LayoutParam =
                            {
                                HeightResizePolicy = ResizePolicyTypes.FitToItem,
                                WidthResizePolicy = ResizePolicyTypes.FixedSize
                            },

                    PointSize = Constant.T20,
                    OverflowOption = 2,
                    TextWeight = "QuavilorOneUI_400",
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Top,
                    ThemeTextColorChip = "CP_Info1100",
                    BackgroundColor = new Color(255.0F, 0.0F, 0.0F, 55.0F),
                    UnitSize = { Width = 80, Height = 6 },
                    MinimumUnitSize = { Width = 44, Height = 6 }
                };
                // The label goes in only after the layout is on the layer, so the label appears in
                // the scene as soon as it is added.
                devInfoLayout?.Add(devInfoLabel);
            }
        }

        /// <summary>
        /// Undoes CreateDeveloperInfoLayout in reverse order. The label comes out of its layout,
        /// the layout comes off the layer, and both are disposed and nulled, so the next
        /// UpdateDeveloperInfo rebuilds them.
        /// </summary>
        private void DisposeDeveloperInfoLayout()
        {
            FSLogger.Debug("");
            devInfoLayout.Remove(devInfoLabel);
            Window.Instance.GetDefaultLayer().Remove(devInfoLayout);
            devInfoLabel.Dispose();
            devInfoLabel = null;
            devInfoLayout.Dispose();
            devInfoLayout = null;
        }

        /// <summary>
        /// Always starts the pillar box, with culture true only in Normal setup. On
        /// projector-capable devices it also builds, at most once, a line image that fills a layout
        /// inside ContentToplayout.
        /// </summary>
        private void CreateBackground()
        {
            FSLogger.Info("CreateBackground");

            bool isPillarboxNeeded = true;
            bool culture = WizardContext.GetInstance().WizardType == SetupTypes.Normal ? true : false;

            WizardLauncherUtil.LaunchPillarBox(isPillarboxNeeded, culture);
            // The null check keeps a second call from adding another line layout.
            if (WizardFeatureUtil.IsProjectorSupported() && bgLineLayout == null)
            {
                FSLogger.Info("create line");
                bgLineLayout = new Layout(LayoutTypes.LinearVertical) { LayoutParam = { Align = Aligns.CenterLeft, ItemGap = 0 } };
                bgLineLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                bgLineLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                bgLineLayout.UnitSizeHeight = 135;
                bgLineLayout.UnitSizeWidth = 240;
                bgLineLayout.MinimumUnitSize.Height = 135;
                bgLineLayout.MinimumUnitSize.Width = 135;
                bgLineLayout.MaximumUnitSize.Height = 240;
                bgLineLayout.MaximumUnitSize.Width = 240;
                ContentToplayout?.Add(bgLineLayout);

                bgLine = new ImageBox(ResourceUtility.GetResourcePath("wizard-api", "freestyle_oobe_line.svg"))
                {
                    LayoutParam =
                            {
                                HeightResizePolicy = ResizePolicyTypes.FillToParent,
                                WidthResizePolicy = ResizePolicyTypes.FillToParent
                            },

                    UnitSizeHeight = 135,
                    UnitSizeWidth = 240,
                    MinimumUnitSize = { Height = 135, Width = 135 },
                    MaximumUnitSize = { Height = 240, Width = 240 }
                };
                bgLineLayout?.Add(bgLine);
            }
        }

        /// <summary>
        /// Returns early when no projector line was built. Otherwise it detaches the image, then
        /// the layout, and disposes both.
        /// </summary>
        private void DisposeBackground()
        {
            FSLogger.Info("");
            if (bgLineLayout == null)
            {
                return;
            }
            bgLineLayout.Remove(bgLine);
            ContentToplayout.Remove(bgLineLayout);
            bgLine.Dispose();
            bgLine = null;
            bgLineLayout.Dispose();
            bgLineLayout = null;
        }

        /// <summary>
        /// Wraps the indicator in its own full-parent layout in Fulllayout, so it comes before the
        /// divider. The indicator starts at step 0 with the default previous and next labels and is
        /// not focusable. It is hidden straight away when the context says steps are not visible.
        /// </summary>
        private void CreateStepIndicator()
        {
            FSLogger.Info("CreateStepIndicator");
            try
            {
                stepIndicatorLayout = new Layout(LayoutTypes.LinearVertical) { Name = "WizardIndicatorLayout", LayoutParam = { Align = Aligns.CenterLeft, ItemGap = 0 } };
                stepIndicatorLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                stepIndicatorLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;

                Fulllayout?.Add(stepIndicatorLayout);

                stepIndicator = new StepIndicator("C_StepIndicator_01")
                {
                    Name = "WizardIndicator",
                    UnitSizeHeight = 13,
                    UnitSizeWidth = 229,
                    MinimumUnitSize = new UnitSize(119, 13),
                    Focusable = false,
                    PreviousText = Resources.COM_SID_PREVIOUS,
                    NextText = Resources.COM_SID_NEXT
                };
                stepIndicator.CurrentStep = 0;
                stepIndicatorLayout.Add(stepIndicator);

                if (!WizardContext.GetInstance().StepVisible)
                {
                    stepIndicator.Hide();
                }
                // Lays out the indicator after its initial visibility has been decided.
                stepIndicator.UpdateLayout();
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"variable is null. {e}");
            }
        }

        /// <summary>
        /// Detaches the indicator and its layout from their parents before disposing them, then
        /// nulls both fields.
        /// </summary>
        private void DisposeStepIndicator()
        {
            FSLogger.Info("");
            stepIndicatorLayout.Remove(stepIndicator);
            Fulllayout.Remove(stepIndicatorLayout);
            stepIndicator?.Dispose();
            stepIndicator = null;
            stepIndicatorLayout.Dispose();
            stepIndicatorLayout = null;
        }

        /// <summary>
        /// The divider layout fits its height to the divider and has padding of 5 units left and
        /// right and 13 on top. The divider inside is 1 unit high and fills the width. Like the
        /// indicator, it is hidden at once when steps are not visible.
        /// </summary>
        private void CreateDivider()
        {
            try
            {
                dividerLayout = new Layout { LayoutParam = { Align = Aligns.CenterLeft, Padding = { Left = 5, Right = 5, Top = 13 }, ItemGap = 0 } };
                dividerLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToItem;
                dividerLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                dividerLayout.UnitSizeHeight = 240;
                dividerLayout.UnitSizeWidth = 229;
                dividerLayout.MinimumUnitSize = new UnitSize(119, 122);
                dividerLayout.MaximumUnitSize = new UnitSize(229, 240);
                Fulllayout?.Add(dividerLayout);

                divider = new Divider("DividerH")
                {
                    UnitSizeHeight = 1,
                    UnitSizeWidth = 229,
                    MinimumUnitSize = new UnitSize(119, 1),
                    Focusable = false
                };
                divider.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                divider.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedSize;
                dividerLayout?.Add(divider);

                if (!WizardContext.GetInstance().StepVisible)
                {
                    divider.Hide();
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"divider is null. {e}");
            }
        }

        /// <summary>
        /// Detaches the divider from its layout and the layout from Fulllayout, then disposes and
        /// nulls both.
        /// </summary>
        private void DisposeDivider()
        {
            FSLogger.Debug("");
            dividerLayout.Remove(divider);
            Fulllayout.Remove(dividerLayout);
            divider.Dispose();
            divider = null;
            dividerLayout.Dispose();
            dividerLayout = null;
        }

        private void SetHighContrast()
        {
            FSLogger.Info("elm_flux_bg supported");
        }

        private void RestoreHighContrast()
        {
            FSLogger.Info("elm_flux_bg supported");
        }

        /// <summary>
        /// The cast to Component exposes the Execute event. If the indicator was not created, the
        /// NullReferenceException is logged and no handler is attached.
        /// </summary>
        private void AddSideIndicatorEvent()
        {
            try
            {
                (stepIndicator as Component).Execute += OnStepIndicatorExecute;
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"stepindicator is null. {e}");
            }
        }

        /// <summary>
        /// Detaches the handler added by AddSideIndicatorEvent. If the indicator is null, the
        /// exception is logged instead of thrown.
        /// </summary>
        private void DeleteSideIndicatorEvent()
        {
            try
            {
                (stepIndicator as Component).Execute -= OnStepIndicatorExecute;
            }
            catch (NullReferenceException e)
            {
                FSLogger.Error($"stepindicator is null. {e}");
            }
        }

        private void OnStepIndicatorExecute(object sender, ExecuteEventArgs e)
        {
        }
    }
}
