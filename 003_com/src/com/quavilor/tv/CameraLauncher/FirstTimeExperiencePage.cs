/*
 * Runs a paged first-time walkthrough. Each promotion item gets a full-window background image and
 * a text page. A step indicator sits in the TOP area and a Skip/Close button in the BUTTONS area.
 * Everything starts hidden at opacity 0. When the first image reports ResourceReady, the template
 * is shown, faded in, and the auto-scroll timer starts; the page is read aloud once the fade ends.
 * Arrow keys, indicator arrows and timer ticks all go through GotoSpecficPage, which updates the
 * indicator and button, slides the images, cross-fades the text and speaks the new page. Close
 * fades out and raises a hide event, and Destroy unhooks every handler and releases the views and
 * animators. The shared curPageIndex indexes listPages, listImages and the promotion data in
 * parallel.
 */
using System;
using System.Collections.Generic;

using Tizen;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.NUI.Animation;
using CameraLauncherTextResource.res;
using Tizen.TV.Service.CoBA.Common;

namespace com.quavilor.tv.CameraLauncher
{
    public class FirstTimeExperiencePage : Component
    {
        #region private property
        /// <summary>
        /// Created by RenderRootView. Every area layout (RootLayout, TOP, BODY, BUTTONS) is looked
        /// up from it afterwards, and Destroy releases it through Utils.DestroyTemplate.
        /// </summary>
        Template template = null;
        Layout mainLayout = null;
        /// <summary>
        /// Attached to the RootLayout and lowered to the bottom. It is sized to the whole window
        /// and holds one ImageBox per page, laid side by side horizontally.
        /// </summary>
        Layout imageFrameLayout = null;
        /// <summary>
        /// Linear layout placed in the BODY area. It holds every text page, and only the current
        /// page is opaque.
        /// </summary>
        Layout textFrameLayout = null;
        ImageBox imageBox = null;
        /// <summary>
        /// Each CreateTextLayout call overwrites this field and textbox, so they refer to the most
        /// recently created page only.
        /// </summary>
        Layout textLayout = null;
        TextBox textbox = null;
        StepIndicator stepIndicator = null;
        ButtonBasicText button = null;
        /// <summary>
        /// Created lazily on the first SetAutoScrollTimer call and never recreated. Its Tick
        /// handler is removed in Destroy.
        /// </summary>
        Timer autoScrollTimer = null;
        FrameImageBox ArrowL;
        FrameImageBox ArrowR;
        /// <summary>
        /// Index of the visible page into listPages, listImages and the promotion data. It is
        /// assigned only in GotoSpecficPage, after the animations for the move have been set up
        /// from the old value.
        /// </summary>
        int curPageIndex = 0;
        /// <summary>
        /// Filled in RenderCenterLayout in the same loop as listImages. Entry i in both lists
        /// belongs to promotion item i.
        /// </summary>
        List<ComponentBase> listPages = new List<ComponentBase>();
        List<ComponentBase> listImages = new List<ComponentBase>();
        /// <summary>
        /// Holds the interval chosen when the timer was created: 21000 ms with TTS on, 7000 ms
        /// otherwise. SetAutoScrollTimer compares it against the value for the current TTS state.
        /// </summary>
        uint autoScrollTimerInterval = 0;
        /// <summary>
        /// Read by SetAutoScrollTimer and OnAutoScrollTimerTick. When false, the timer is stopped
        /// and any tick cancels instead of paging.
        /// </summary>
        bool enableAutoScroll = true;
        /// <summary>
        /// Slides every background image at once. Its 1000 ms duration is given here, so
        /// SetImageMoveAnmiation passes no duration.
        /// </summary>
        FluxAnimation moveAnimator = new FluxAnimation(1000);
        FluxAnimation textHideAnimator = new FluxAnimation();
        FluxAnimation textShowAnimator = new FluxAnimation();
        /// <summary>
        /// Fades the RootLayout from 0 to 1 on first display. Its Finished handler triggers the
        /// first spoken announcement.
        /// </summary>
        FluxAnimation FTEStartShowAnimator = new FluxAnimation();
        FluxAnimation FTEEndHideAnimator = new FluxAnimation();
        /// <summary>
        /// Set by OnBGImageReady once the first page's image has loaded. Show() does nothing until
        /// then.
        /// </summary>
        private bool imageReady = false;
        /// <summary>
        /// Cubic Bezier easing built from two control points, used for the horizontal image slide.
        /// </summary>
        private Tizen.NUI.AlphaFunction IMAGE_MOVE_CURVE = new Tizen.NUI.AlphaFunction(new Vector2(0.51f, 0.0f), new Vector2(0.35f, 1.0f));
        private Tizen.NUI.AlphaFunction TEXT_MOVE_CURVE = new Tizen.NUI.AlphaFunction(new Vector2(0.30f, 0.00f), new Vector2(0.15f, 1.00f));
        private Tizen.NUI.AlphaFunction FTE_MOVE_SCALE = new Tizen.NUI.AlphaFunction(new Vector2(0.30f, 0.00f), new Vector2(0.15f, 1.00f));

        /// <summary>
        /// Sizes and paddings below are in layout units, the same units PixelToUnit produces for
        /// the window size. Each pair is applied according to Utils.orientation.
        /// </summary>
        const int topLayout_W_LandScape = 219;
        const int topLayout_H_LandScape = 13;
        const int topLayout_W_Portrait = 119;
        const int topLayout_H_Portrait = 13;

        const int bodyLayout_1_1_W_LandScape = 219;
        const int bodyLayout_1_1_H_LandScape = 100;
        const int bodyLayout_1_1_W_Portrait = 119;
        const int bodyLayout_1_1_H_Portrait = 176;

        const int bottomLayout_1_1_2_W_LandScape = 219;
        const int bottomLayout_1_1_2_H_LandScape = 22;
        const int bottomLayout_1_1_2_W_Portrait = 119;
        const int bottomLayout_1_1_2_H_Portrait = 17;

        const int layout_W_Padding_LandScape = 10;
        const int layout_W_Padding_Portrait = 8;

        /// <summary>
        /// Height of each page's TextBox. Portrait doubles it, giving room for more wrapped lines
        /// in the narrower layout.
        /// </summary>
        const int mainText_H_LandScape = 24;
        const int mainText_H_Portrait = 48;
        #endregion private property

        #region functions list

        //  CTOR & DTOR
        public FirstTimeExperiencePage()
        {
            // Lets other parts of the app move focus to the Skip/Close button through the
            // mediator. Destroy removes this subscription.
            EventMediator.On(EventType.SET_FOCUS_ON_CLOSE_BUTTON_IN_FTE_PAGE, OnFTEPageSetButtonFocus);
            // RenderRootView must come first. It creates the template and imageFrameLayout that
            // RenderMainLayout adds items and images to.
            RenderRootView();
            RenderMainLayout();

            Log.Info(Constants.TAG, string.Format(" CreateFTEPage - {0}", curPageIndex));

            // Kept hidden until the first background image is ready; OnBGImageReady shows it.
            template.Hide();
            template.UpdateLayout();

            // Re-lays out images and areas on every resize. Destroy removes the handler.
            Window.Instance.Resized += WindowChanged;

            FocusManager.Instance.SetCurrentFocusView(button);
        }

        // PROPERTIES GET SET

        private UnitSize WindowUnitSize
        {
            // Converts the current window pixel size to layout units, so images cover exactly one
            // window.
            get { return new UnitSize(DisplayMetrics.Instance.PixelToUnit(Window.Instance.Size.Width), DisplayMetrics.Instance.PixelToUnit(Window.Instance.Size.Height)); }
        }

        private int WindowWidth
        {
            get { return DisplayMetrics.Instance.PixelToUnit(Window.Instance.Size.Width); }
        }

        private int WindowHeight
        {
            get { return DisplayMetrics.Instance.PixelToUnit(Window.Instance.Size.Height); }
        }

        //  GENERIC METHODS

        private void TTS()
        {
            // Builds one comma-separated announcement and passes it to the TTS service. For 3
            // pages on the last page (index 2), it reads the step text formatted with (3, 3), then
            // the message, "Close" and the button label; earlier pages read "Skip" instead.
            string ttsText = "";

            int totalPageCount = Singleton<PromotionDatas>.GetInstance().GetDatas().Count;
            // With no pages there is nothing to read, and indexing the data list below would fail.
            if (totalPageCount == 0)
            {
                return;
            }
            Log.Info(Constants.TAG, string.Format("IsFirstTimeComeIn.GetInstance().IsFirstIn():{0},curPageIndex : {1}", Singleton<IsFirstTimeComeIn>.GetInstance().IsFirstIn(), curPageIndex));
            // The introductory function-name phrase is added only on the first entry and only for
            // the first page.
            if (Singleton<IsFirstTimeComeIn>.GetInstance().IsFirstIn() && curPageIndex == 0)
            {
                ttsText = ttsText + string.Format(Resources.TV_SD_RNS_MIX_CBNOV_LEARN_FUNCTION_NAME_KR_CE, Resources.TV_SID_CE_CCOCT_CAMERA_EXPERIENCE) +",";
            }
            // The format receives the total first and the 1-based page number second, e.g. (3, 1)
            // on the first of three pages.
            ttsText += string.Format(Resources.TV_MIX_STEP_OF, totalPageCount, curPageIndex + 1)+",";
            ItemPromotion item = Singleton<PromotionDatas>.GetInstance().GetDatas()[curPageIndex];
            ttsText += item.Message;
            ttsText += ",";
            if (curPageIndex == totalPageCount-1)
            {
                ttsText += Resources.COM_SID_CLOSE;
            }
            else
            {
                ttsText += Resources.COM_SID_SKIP;
            }
            ttsText = ttsText +","+ Resources.TV_SID_BUTTON;
            Singleton<TtsService>.GetInstance().TtsPlay(ttsText);
            Log.Info(Constants.TAG, "ttsText:" + ttsText);
        }

        /// <summary>
        /// Relays out after a window resize. It retargets the slide animation, re-applies the area
        /// sizes, and then places each image and text page directly for the current orientation.
        /// </summary>
        private void WindowChanged(object o, Window.ResizedEventArgs e)
        {
            if (this)
            {
                // Rebuilds the slide toward the current page using the new WindowWidth, so a slide
                // in progress does not finish at positions based on the old width.
                SetImageMoveAnmiation(curPageIndex);

                Log.Info(Constants.TAG, string.Format(" WindowWidth - {0}", WindowWidth));

                RefreshRootLayoutSize();

                // Iterates over the data count and indexes listImages and listPages with it,
                // relying on both lists having one entry per promotion item.
                for (int index = 0; index < Singleton<PromotionDatas>.GetInstance().GetDatas().Count; index++)
                {
                    ImageBox imageBox = listImages[index] as ImageBox;
                    if (imageBox != null)
                    {
                        // Orientation can change with the window, so the image buffer is
                        // re-picked: the portrait asset when vertical, the landscape asset
                        // otherwise.
                        if (Utils.orientation == Utils.TvOrientation.Vertical)
                        {
                            imageBox.ImageBuffer = Singleton<PromotionDatas>.GetInstance().GetDatas()[index].ImagePortrait;
                        }
                        else
                        {
                            imageBox.ImageBuffer = Singleton<PromotionDatas>.GetInstance().GetDatas()[index].Image;
                        }

                        imageBox.ScaleType = ImageBox.ScaleTypes.ScaleToFill;
                        imageBox.UnitSize = WindowUnitSize;
                        // Each image sits one window width per page away from the current one. For
                        // example, with the current page at 1 and width 1920, image 0 is at -1920
                        // and image 2 at 1920. As in CreateImageLayout and SetImageMoveAnmiation,
                        // this offset is negated for right-to-left.
                        imageBox.UnitPositionX = (IsDirectionRTL() ? -(index - curPageIndex) : (index - curPageIndex)) * WindowWidth;
                    }
                    imageFrameLayout.UnitSize = WindowUnitSize;
                    // Child 0 of each text page is the TextBox added in CreateTextLayout.
                    TextBox message = listPages[index].GetChildAt(0) as TextBox;
                    if (message != null)
                    {
                        if (Utils.orientation == Utils.TvOrientation.Horizontal)
                        {
                            message.UnitSizeHeight = mainText_H_LandScape;
                            textLayout.LayoutParam.Padding.Left = layout_W_Padding_LandScape;
                            textLayout.LayoutParam.Padding.Right = layout_W_Padding_LandScape;
                        }
                        else
                        {
                            message.UnitSizeHeight = mainText_H_Portrait;
                            textLayout.LayoutParam.Padding.Left = layout_W_Padding_Portrait;
                            textLayout.LayoutParam.Padding.Right = layout_W_Padding_Portrait;
                        }
                    }
                }

                // Applies the new size and child positions of the image frame in a single
                // relayout.
                imageFrameLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Finalizer falls back to Destroy, which also clears the first-entry flag and unregisters
        /// the window and mediator handlers.
        /// </summary>
        ~FirstTimeExperiencePage()
        {
            Destroy();
        }

        private void OnFTEPageSetButtonFocus(object obj)
        {
                FocusManager.Instance.SetCurrentFocusView(button);
        }

        //  RENDER METHODS

        private void RenderRootView()
        {
            // Builds the page on the window's default layer from the "StackUp1" template, which
            // supplies the RootLayout and the TOP, BODY and BUTTONS areas used below.
            template = new Template(Window.Instance.GetDefaultLayer(), "StackUp1");

            RootLayout rootLayout = template.GetAreaLayout("RootLayout") as RootLayout;
            if (rootLayout != null)
            {
                // Left/Right keys reaching the RootLayout page through OnKeyEvent. The step
                // indicator is wired to the same handler.
                rootLayout.KeyEvent += OnKeyEvent;
                // Fixed-size linear frame for the background images. ExpandWidthToUIArea is
                // enabled alongside the explicit window-sized UnitSize set below.
                imageFrameLayout = new Layout(LayoutTypes.Linear) { Name = "fte_imageFrameLayout", LayoutParam = { WidthResizePolicy = ResizePolicyTypes.Fixed, HeightResizePolicy = ResizePolicyTypes.Fixed , ExpandWidthToUIArea = true } };
                rootLayout.LayoutParam.Align = Aligns.MiddleCenter;
                rootLayout.BackgroundEnabled = false;

                rootLayout.Attach(imageFrameLayout);

                // Starts fully transparent. SetFTEStartAnimator later animates this opacity to 1.
                rootLayout.Opacity = 0;
                // Lowered so the images draw behind the indicator, text and button that the
                // template areas hold.
                imageFrameLayout.LowerToBottom();
                imageFrameLayout.UnitPositionX = 0;
                imageFrameLayout.UnitPositionY = 0;
                imageFrameLayout.UnitSize = WindowUnitSize;
            }
            RefreshRootLayoutSize();
        }

        /// <summary>
        /// Names each template area that exists and sets its padding and size from the orientation
        /// constants. A missing area is skipped. Called at creation and on each resize.
        /// </summary>
        private void RefreshRootLayoutSize()
        {
            Layout topLayout = template.GetAreaLayout(Tizen.TV.FLUX.Component.FrameTypes.TOP);
            if (topLayout !=  null)
            {
                topLayout.Name = "fte_layout_1_2_1";
                topLayout.LayoutParam.ExpandWidthToUIArea = true;
                topLayout.LayoutParam.Align = Aligns.TopCenter;

                if (Utils.orientation == Utils.TvOrientation.Vertical)
                {
                    topLayout.LayoutParam.Padding.Left = layout_W_Padding_Portrait;
                    topLayout.LayoutParam.Padding.Right = layout_W_Padding_Portrait;
                    topLayout.UnitSizeWidth = topLayout_W_Portrait;
                    topLayout.UnitSizeHeight = topLayout_H_Portrait;
                }
                else
                {
                    topLayout.LayoutParam.Padding.Left = layout_W_Padding_LandScape;
                    topLayout.LayoutParam.Padding.Right = layout_W_Padding_LandScape;
                    topLayout.UnitSizeWidth = topLayout_W_LandScape;
                    topLayout.UnitSizeHeight = topLayout_H_LandScape;
                }
            }

            Layout bodyLayout = template.GetAreaLayout(Tizen.TV.FLUX.Component.FrameTypes.BODY);
            if (bodyLayout != null)
            {
                bodyLayout.Name = "fte_layout_1_1";
                bodyLayout.LayoutParam.ExpandWidthToUIArea = true;
                // The BODY area's height policy is set to ExpandToFill, while a fixed
                // UnitSizeHeight is also applied below.
                bodyLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ExpandToFill;
                if (Utils.orientation == Utils.TvOrientation.Vertical)
                {
                    bodyLayout.LayoutParam.Padding.Left = layout_W_Padding_Portrait;
                    bodyLayout.LayoutParam.Padding.Right = layout_W_Padding_Portrait;
                    bodyLayout.UnitSizeWidth = bodyLayout_1_1_W_Portrait;
                    bodyLayout.UnitSizeHeight = bodyLayout_1_1_H_Portrait;
                }
                else
                {
                    bodyLayout.LayoutParam.Padding.Left = layout_W_Padding_LandScape;
                    bodyLayout.LayoutParam.Padding.Right = layout_W_Padding_LandScape;
                    bodyLayout.UnitSizeWidth = bodyLayout_1_1_W_LandScape;
                    bodyLayout.UnitSizeHeight = bodyLayout_1_1_H_LandScape;
                }
            }

            Layout buttonsLayout = template.GetAreaLayout(Tizen.TV.FLUX.Component.FrameTypes.BUTTONS);
            if (buttonsLayout != null)
            {
                buttonsLayout.Name = "fte_layout_1_2_2";
                buttonsLayout.LayoutParam.ExpandWidthToUIArea = true;
                if (Utils.orientation == Utils.TvOrientation.Vertical)
                {
                    buttonsLayout.LayoutParam.Padding.Left = layout_W_Padding_Portrait;
                    buttonsLayout.LayoutParam.Padding.Right = layout_W_Padding_Portrait;
                    buttonsLayout.UnitSizeWidth = bottomLayout_1_1_2_W_Portrait;
                    buttonsLayout.UnitSizeHeight = bottomLayout_1_1_2_H_Portrait;
                }
                else
                {
                    buttonsLayout.LayoutParam.Padding.Left = layout_W_Padding_LandScape;
                    buttonsLayout.LayoutParam.Padding.Right = layout_W_Padding_LandScape;
                    buttonsLayout.UnitSizeWidth = bottomLayout_1_1_2_W_LandScape;
                    buttonsLayout.UnitSizeHeight = bottomLayout_1_1_2_H_LandScape;
                }
            }
        }

        /// <summary>
        /// The center layout is rendered first so all pages exist. CreateButton reads curPageIndex,
        /// still 0 here, to choose between Close and Skip.
        /// </summary>
        void RenderMainLayout()
        {
            RenderCenterLayout();

            stepIndicator = CreateStepIndicator();
            template.AddItem("TOP", stepIndicator);

            button = CreateButton();
            template.AddItem("BUTTONS", button);
        }

        void RenderCenterLayout()
        {
            textFrameLayout = new Layout(LayoutTypes.Linear) { Name = "fte_textlayoutF_1_1", LayoutParam = { WidthResizePolicy = ResizePolicyTypes.Fixed, HeightResizePolicy = ResizePolicyTypes.Fixed } };

            // The null-conditional Count makes the comparison false when GetDatas() returns null,
            // so the loop then creates no pages.
            for (int index = 0; index < Singleton<PromotionDatas>.GetInstance().GetDatas()?.Count; index++)
            {
                ItemPromotion item = Singleton<PromotionDatas>.GetInstance().GetDatas()[index];
                Log.Info(Constants.TAG, "CreatePageLayout index=" + index.ToString());
                Log.Info(Constants.TAG, "CreatePageLayout imageURl:" + item.Image.ToString() + " message:" + item.Message);

                // One text page and one image are appended per item in the same iteration, which
                // keeps listPages and listImages index-aligned.
                listPages.Add(CreateTextLayout(item.Message));

                listImages.Add(CreateImageLayout(index, item.Image, item.ImagePortrait));
                textFrameLayout.Add(listPages[index]);
                imageFrameLayout.Attach(listImages[index]);
            }

            Log.Info(Constants.TAG, string.Format(" curPageIndex - {0} listPages.Count - {1}", curPageIndex, listPages.Count));
            // Guards the empty case; with zero items there is no page 0 to raise.
            if (curPageIndex < listPages.Count)
            {
                listPages[curPageIndex].RaiseToTop();
            }

            template.AddItem(Tizen.TV.FLUX.Component.FrameTypes.BODY, textFrameLayout);

            // Pages are created at opacity 0, so only the starting page is made visible here.
            if(listPages.Count > 0 && listPages[curPageIndex] != null)
            {
                listPages[curPageIndex].Opacity = 1.0f;
            }
        }

        /// <summary>
        /// Creates one window-sized ImageBox for page index. It is offset index window widths to
        /// the right, or to the left in RTL. For example, with index 2 and width 1920, X is 3840,
        /// or -3840 in RTL. The landscape buffer is used when horizontal; otherwise the portrait
        /// buffer with ScaleToFill.
        /// </summary>
        ComponentBase CreateImageLayout(int index, ImageBuffer Himage, ImageBuffer Vimage)
        {
            ImageBox image = new ImageBox
            {
                Name = "fte_imageBox_1_1_1_1",
                LayoutParam = { WidthResizePolicy = ResizePolicyTypes.Fixed, HeightResizePolicy = ResizePolicyTypes.Fixed },
                UnitPositionY = 0,
                UnitSizeWidth = WindowWidth,
                UnitSizeHeight = WindowHeight
            };

            if (IsDirectionRTL())
            {
                image.UnitPositionX = -index * WindowWidth;
            }
            else
            {
                image.UnitPositionX = index * WindowWidth;
            }

            if (Utils.orientation == Utils.TvOrientation.Horizontal)
            {
                image.ImageBuffer = Himage;
            }
            else
            {
                image.ScaleType = ImageBox.ScaleTypes.ScaleToFill;
                image.ImageBuffer = Vimage;
            }
            // The lambda captures this page's index. OnBGImageReady reacts only when that index is
            // 0.
            image.ResourceReady += (sender, e) =>
            {
                ImageBox obj = sender as ImageBox;
                if (obj != null)
                {
                    Log.Info(Constants.TAG, "imageBox.ResourceReady " + obj.ResourceUrl);
                    OnBGImageReady(index);
                }
            };
            return image;
        }

        /// <summary>
        /// Builds a hidden absolute-layout page with top padding 3, holding one multi-line TextBox
        /// that ellipsizes overflow. The page and the box are also stored in the textLayout and
        /// textbox fields, replacing the previous page's.
        /// </summary>
        Layout CreateTextLayout(string message)
        {
            textLayout = new Layout(LayoutTypes.Absolute) { Name = "fte_textLayout_1_1_1_2", LayoutParam = { WidthResizePolicy = ResizePolicyTypes.Fixed, HeightResizePolicy = ResizePolicyTypes.Fixed , Padding = { Top=3} } };
            textLayout.Opacity = 0;
            textbox = new TextBox("C_TextBoxMultiLine_01") { Name = "fte_textbox", PointSize = Constant.T68, VerticalAlign = VerticalAlignment.Center, HorizontalAlign = HorizontalAlignment.Begin, Text = message, TextWeight = Constants.TEXT_FONTFAMILY_ONE700, ThemeTextColorChip = "CC_Basic1100", OverflowOption=(int)TextBox.OverflowOptions.Ellipsis, LayoutParam = { WidthResizePolicy = ResizePolicyTypes.Fixed }  };

            string languageCode = Utils.GetLanguageCode();
            // Language codes starting with ml_IN or ta_IN get the smaller T56 point size instead
            // of T68.
            if (languageCode.StartsWith("ml_IN") || languageCode.StartsWith("ta_IN"))
            {
                textbox.PointSize = Constant.T56;
            }

            if (Utils.orientation == Utils.TvOrientation.Horizontal)
            {
                textbox.UnitSizeHeight = mainText_H_LandScape;
                textLayout.LayoutParam.Padding.Left = layout_W_Padding_LandScape;
                textLayout.LayoutParam.Padding.Right = layout_W_Padding_LandScape;
            }
            else
            {
                textbox.UnitSizeHeight = mainText_H_Portrait;
                textLayout.LayoutParam.Padding.Left = layout_W_Padding_Portrait;
                textLayout.LayoutParam.Padding.Right = layout_W_Padding_Portrait;
            }

            textLayout.Add(textbox);

            return textLayout;
        }

        /// <summary>
        /// Creates the non-focusable step indicator with one step per promotion item and auto-step
        /// enabled. Its arrow elements, when present, page backward and forward like the arrow
        /// keys.
        /// </summary>
        StepIndicator CreateStepIndicator()
        {
            StepIndicator indicator = new StepIndicator("C_StepIndicator_02") { Name = "fte_stepIndicator_1_2_1_1", Focusable = false, UnitSizeHeight = 13, TotalStep = Singleton<PromotionDatas>.GetInstance().GetDatas().Count, PreviousText = Resources.COM_SID_PREVIOUS, NextText = Resources.COM_SID_NEXT };

            if (Utils.orientation == Utils.TvOrientation.Horizontal)
            {
                indicator.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
                indicator.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            }
            else
            {
                // Portrait gets an explicit 119 by 13 unit size and ExpandToFill policies.
                indicator.UnitSize = new UnitSize(119, 13);
                indicator.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ExpandToFill;
                indicator.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ExpandToFill;
            }

            // The arrow elements are looked up by name and may be absent. A handler is attached
            // only to an arrow that is found.
            ArrowL = indicator.GetElement("ArrowL") as FrameImageBox;
            if(ArrowL != null)
            {
                ArrowL.Execute += OnLeftArrowExecute;
            }

            ArrowR = indicator.GetElement("ArrowR") as FrameImageBox;
            if(ArrowR != null)
            {
                ArrowR.Execute += OnRightArrowExecute;
            }

            indicator.BackgroundColor = Color.Transparent;
            indicator.KeyEvent += OnKeyEvent;
            indicator.AutoStepEnabled = true;
            // Runs after the orientation branch, so width ends Fixed in both orientations. Only
            // the portrait height keeps ExpandToFill.
            indicator.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            return indicator;
        }

        /// <summary>
        /// Creates the 49 by 10 unit action button. It reads Close when starting on the last page,
        /// which includes a single-page walkthrough, and Skip otherwise. Return, Back and Execute
        /// all close the walkthrough.
        /// </summary>
        ButtonBasicText CreateButton()
        {
            ButtonBasicText button = new ButtonBasicText("C_ButtonBasicText_01", null) { Name = "fte_button_1_2_2_1", UnitSize = new UnitSize(49, 10)};
            if(curPageIndex==Singleton<PromotionDatas>.GetInstance().GetDatas().Count-1)
            {
                button.Text = Resources.COM_SID_CLOSE;
            }else
            {
                button.Text = Resources.COM_SID_SKIP;
            }
            button.KeyEvent += OnButtonKeyEvent;
            button.Execute += OnButtonExecute;
            button.PointingBehavior = PointingBehaviorMode.Automatic;
            return button;
        }

        //  EVENT METHODS

        void OnBGImageReady(int index)
        {
            // Only the first page's image gates display. It marks the page ready, shows the
            // template, starts the fade-in and arms auto-scroll. The images for other pages have
            // no effect here.
            if (index == 0)
            {
                Log.Info(Constants.TAG, "OnBGImageReady");
                imageReady = true;
                template.Show();
                SetFTEStartAnimator();
                template.UpdateLayout();
                SetAutoScrollTimer();
            }
        }

        /// <summary>
        /// Starts auto-scroll, or stops it when auto-scroll is disabled. Every manual navigation
        /// path calls this before changing pages.
        /// </summary>
        void SetAutoScrollTimer()
        {
            Log.Info(Constants.TAG, string.Format("SetAutoScrollTimer  {0}", enableAutoScroll));
            if (enableAutoScroll)
            {
                Log.Info(Constants.TAG, string.Format("autoScrollTimerInterval before:{0}", autoScrollTimerInterval));
                if (autoScrollTimer == null)
                {
                    // The interval depends on the TTS setting at creation time: 21000 ms when TTS
                    // is on, 7000 ms otherwise.
                    autoScrollTimerInterval = (uint)(Singleton<TtsService>.GetInstance().IsTTSON() ? 21000 : 7000);
                    autoScrollTimer = new Timer(autoScrollTimerInterval);
                    autoScrollTimer.Tick += OnAutoScrollTimerTick;
                }
                else
                {                    
                    // On later calls, the interval is changed only when the TTS-based value
                    // differs from the value stored at creation.
                    if (!autoScrollTimerInterval.Equals((uint)(Singleton<TtsService>.GetInstance().IsTTSON() ? 21000 : 7000)))
                    {
                        autoScrollTimer.Interval= (uint)(Singleton<TtsService>.GetInstance().IsTTSON() ? 21000 : 7000);
                        Log.Info(Constants.TAG, string.Format("autoScrollTimerInterval after:{0}", autoScrollTimer.Interval));
                    }
                }
                autoScrollTimer?.Start();
            }
            else
            {
                autoScrollTimer?.Stop();
            }
        }

        /// <summary>
        /// A true return keeps the NUI timer running and false stops it. With 3 pages, ticks move
        /// 0→1 and 1→2, and the tick at index 2 returns false.
        /// </summary>
        bool OnAutoScrollTimerTick(object source, EventArgs e)
        {
            // Without the indicator, page changes cannot be reflected, so the timer is stopped.
            if (stepIndicator == null)
                return false;

            if (enableAutoScroll && curPageIndex != Singleton<PromotionDatas>.GetInstance().GetDatas().Count-1)
            {
                Log.Info(Constants.TAG, "OnAutoScrollTimerTick GotoNextPage");
                GotoNextPage();
                return true;
            }
            else
            {
                Log.Info(Constants.TAG, "OnAutoScrollTimerTick Cancel");
                return false;
            }
        }

        /// <summary>
        /// Maps Left and Right key presses to page moves, swapping them under RTL so Left always
        /// moves toward the visually left page. It returns false, so the key is never consumed
        /// here.
        /// </summary>
        bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Left")
                {
                    if (IsDirectionRTL())
                    {
                        SetAutoScrollTimer();
                        GotoNextPage();
                    }
                    else
                    {
                        SetAutoScrollTimer();
                        GotoPreviousPage();
                    }
                }

                if (e.Key.KeyPressedName == "Right")
                {
                    if (IsDirectionRTL())
                    {
                        SetAutoScrollTimer();
                        GotoPreviousPage();
                    }
                    else
                    {
                        SetAutoScrollTimer();
                        GotoNextPage();
                    }
                }
            }

            return false;
        }

        private void OnRightArrowExecute(object sender, Component.ExecuteEventArgs e)
        {
            SetAutoScrollTimer();
            GotoNextPage();
        }

        private void OnLeftArrowExecute(object sender, Component.ExecuteEventArgs e)
        {
            SetAutoScrollTimer();
            GotoPreviousPage();
        }

        /// <summary>
        /// Return or Back pressed on the button closes the walkthrough and consumes the key. Other
        /// keys pass through.
        /// </summary>
        bool OnButtonKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Log.Info(Constants.TAG, "OnButtonKeyEvent - " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == KEYS.Return)
                {
                    Close();
                    return true;
                }
                else if (e.Key.KeyPressedName != null && e.Key.KeyPressedName.Equals(KEYS.XF86Back))
                {
                    Close();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the system UI direction. The images, text slide and arrow keys all mirror their
        /// offsets when it is Rtl.
        /// </summary>
        bool IsDirectionRTL()
        {
#pragma warning disable CS0618 // Type or member is obsolete
            if (SystemProperty.Instance.UIDirection == Tizen.TV.FLUX.UIDirection.Rtl)
#pragma warning restore CS0618 // Type or member is obsolete
                return true;
            else
                return false;
        }

        /// <summary>
        /// Sets the button label for the target page and moves the indicator to it. The currentPage
        /// argument is not used.
        /// </summary>
        void OnPageChange(int currentPage, int nextPage)
        {
            if (nextPage == Singleton<PromotionDatas>.GetInstance().GetDatas().Count-1)
            {
                button.Text = Resources.COM_SID_CLOSE;
            }else
            {
                button.Text = Resources.COM_SID_SKIP;
            }
            stepIndicator.CurrentStep = nextPage;
            stepIndicator.UpdateLayout();
            button.UpdateLayout();
        }

        void UpdateBGIMagePosition(int currentIndex)
        {
            for (int i = 0; i < Singleton<PromotionDatas>.GetInstance().GetDatas().Count; i++)
            {
                ImageBox obj = listImages[i] as ImageBox;
                if (obj != null)
                {
                    obj.UnitPositionX = (i - currentIndex) * WindowWidth;
                    obj.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Stops the animator only if it is playing, using the given end action, then clears all
        /// its animations so it can be rebuilt from scratch.
        /// </summary>
        internal static void ClearAnimator(FluxAnimation animator, EndActions endActions = EndActions.StopFinal)
        {
            if (animator.State == States.Playing)
            {
                animator.Stop(endActions);
            }
            animator.Clear();
        }

        /// <summary>
        /// Cancels any slide in progress, then animates each image to (i - index) window widths,
        /// negated under RTL. With index 1 and width 1920, images 0, 1 and 2 move to -1920, 0 and
        /// 1920.
        /// </summary>
        void SetImageMoveAnmiation(int index)
        {
            ClearAnimator(moveAnimator, EndActions.Cancel);
            for (int i = 0; i < Singleton<PromotionDatas>.GetInstance().GetDatas().Count; i++)
            {
                ImageBox obj = listImages[i] as ImageBox;
                if (obj != null)
                {
                    if (IsDirectionRTL())
                    {
                        moveAnimator.AnimateTo(obj, "UnitPositionX", -(i - index) * WindowWidth, IMAGE_MOVE_CURVE);
                    }
                    else
                    {
                        moveAnimator.AnimateTo(obj, "UnitPositionX", (i - index) * WindowWidth, IMAGE_MOVE_CURVE);
                    }
                }
            }
            // Every image target is added to the one shared animator above, so all images slide
            // together.
            moveAnimator?.Play();
        }


        /// <summary>
        /// Reads the first page aloud once the fade-in ends. It then unsubscribes, because
        /// SetFTEStartAnimator adds the handler again on each call.
        /// </summary>
        void OnFTEStartAnimatorFinished(object sender, EventArgs e)
        {
            TTS();
            FTEStartShowAnimator.Finished -= OnFTEStartAnimatorFinished;
        }

        /// <summary>
        /// Rebuilds the fade-in: RootLayout opacity goes to 1 over 1000 ms, and the first TTS
        /// announcement is attached to its end.
        /// </summary>
        void SetFTEStartAnimator()
        {
            Log.Info(Constants.TAG, "SetStartAnimator");
            ClearAnimator(FTEStartShowAnimator, EndActions.StopFinal);

            RootLayout rootLayout = template.GetAreaLayout("RootLayout") as RootLayout;
            if (rootLayout != null)
            {
                FTEStartShowAnimator.AnimateTo(rootLayout, "Opacity",1.0f,0,1000);
            }
            FTEStartShowAnimator.Play();
            FTEStartShowAnimator.Finished += OnFTEStartAnimatorFinished;
        }

        /// <summary>
        /// Rebuilds the fade-out to opacity 0 over 350 ms. No completion handler is attached; Close
        /// raises the hide event right after starting it.
        /// </summary>
        void SetFTEEndAnimator()
        {
            Log.Info(Constants.TAG, "SetFTEEndAnimator");
            ClearAnimator(FTEEndHideAnimator, EndActions.StopFinal);

            RootLayout rootLayout = template.GetAreaLayout("RootLayout") as RootLayout;
            if (rootLayout != null)
            {
                FTEEndHideAnimator.AnimateTo(rootLayout, "Opacity", 0.0f, 0, 350);
            }
            FTEEndHideAnimator.Play();
        }

        /// <summary>
        /// Cross-fades the text pages. The current page fades out over 200 ms. The next page starts
        /// 11 units to the side (-11 under RTL), and after a 1000 ms delay fades in over 1000 ms
        /// while sliding back to 0.
        /// </summary>
        void SetTextAnimator(int currentIndex, int nextIndex)
        {
            ComponentBase currentLayout = listPages[currentIndex];
            ComponentBase nextLayout = listPages[nextIndex];

            ClearAnimator(textHideAnimator, EndActions.StopFinal);
            ClearAnimator(textShowAnimator, EndActions.StopFinal);
            Log.Info(Constants.TAG, "textHideAnimator start");
            textHideAnimator.AnimateTo(currentLayout, "Opacity", 0.0f, 0, 200, TEXT_MOVE_CURVE);
            textShowAnimator.AnimateTo(nextLayout, "Opacity", 1.0f, 0, 1000);

            if (IsDirectionRTL())
            {
                // The offset is set before the show animation plays, so the page begins displaced
                // and slides into place.
                nextLayout.UnitPositionX = -11;
            }
            else
            {
                nextLayout.UnitPositionX = 11;
            }

            textShowAnimator.AnimateTo(nextLayout, "UnitPositionX", 0, TEXT_MOVE_CURVE);

            textHideAnimator.Play();
            textShowAnimator.PlayAfter(1000);
        }

        /// <summary>
        /// Moves to nextIndex without a bounds check of its own; GotoNextPage and GotoPreviousPage
        /// do that. Both the button/indicator update and the text animation need the old
        /// curPageIndex, so curPageIndex is updated only after them, and TTS then reads the new
        /// page.
        /// </summary>
        public void GotoSpecficPage(int nextIndex)
        {
            Log.Info(Constants.TAG, string.Format("GotoSpecficPage {0} => {1}", curPageIndex, nextIndex));

            OnPageChange(curPageIndex, nextIndex);
            int lastPageIndex = curPageIndex;
            SetImageMoveAnmiation(nextIndex);
            SetTextAnimator(curPageIndex, nextIndex);

            Layout bodyLayout = template.GetAreaLayout(Tizen.TV.FLUX.Component.FrameTypes.BODY);
            if (bodyLayout != null)
            {
                // Puts the incoming text page above its siblings in the BODY area before relayout.
                listPages[nextIndex].RaiseToTop();
                bodyLayout?.UpdateLayout();
            }

            listImages[nextIndex].Show();
            curPageIndex = nextIndex;

            TTS();

            // Returns focus to the button after every page change, so Return and Back keep
            // working.
            FocusManager.Instance.SetCurrentFocusView(button);
        }

        /// <summary>
        /// Advances one page, doing nothing on the last page.
        /// </summary>
        void GotoNextPage()
        {
            int slideCount = Singleton<PromotionDatas>.GetInstance().GetDatas().Count;
            if (curPageIndex + 1 < Singleton<PromotionDatas>.GetInstance().GetDatas().Count)
                GotoSpecficPage(curPageIndex + 1);
        }

        /// <summary>
        /// Steps back one page, doing nothing on page 0.
        /// </summary>
        void GotoPreviousPage()
        {
            if (curPageIndex - 1 < 0)
                return;
            GotoSpecficPage(curPageIndex - 1);
        }

        public void updatePageWithPromotionData()
        {
        }

        /// <summary>
        /// Pointer or touch activation closes the walkthrough, the same as the Return and Back
        /// keys.
        /// </summary>
        private void OnButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            Log.Info(Constants.TAG, "Mouse / Touch Excute CB for skip/close button");
            Close();
        }

        //  TRIGGER METHODS

        public void Close()
        {
            // Starts the 350 ms fade-out, then notifies listeners to hide the page. Close does not
            // call Destroy.
            SetFTEEndAnimator();
            EventMediator.Trigger(EventType.HIDE_FIRST_TIME_EXPERIENCE_PAGE);
        }

        public void Show()
        {
            // Before the first background image is ready, a Show call has no effect, so the page
            // never appears without its background.
            if (imageReady)
            {
                template.Show();
            }
        }

        public void Hide()
        {
            // Hides the template without tearing anything down, so it can be shown again.
            template.Hide();
        }

        //  Destroy
        public void Destroy()
        {
            // Clears the first-entry flag that TTS checks for the introductory phrase. It then
            // unhooks every handler added by this class and destroys the views, the template and
            // the animators.
            Log.Info(Constants.TAG, "Destroy");
            Singleton<IsFirstTimeComeIn>.GetInstance().SetFirst(false);
            Window.Instance.Resized -= WindowChanged;
            if (button != null)
            {
                button.KeyEvent -= OnButtonKeyEvent;
                button.Execute -= OnButtonExecute;
            }
            if (stepIndicator != null)
            {
                stepIndicator.KeyEvent -= OnKeyEvent;
                ArrowR.Execute -= OnRightArrowExecute;
                ArrowL.Execute -= OnLeftArrowExecute;
            }

            if (autoScrollTimer != null)
                autoScrollTimer.Tick -= OnAutoScrollTimerTick;

            Layout rootLayout;
            if (template != null && null != (rootLayout = template.GetAreaLayout("RootLayout")))
            {
                rootLayout.KeyEvent -= OnKeyEvent;
            }

            EventMediator.Remove(EventType.SET_FOCUS_ON_CLOSE_BUTTON_IN_FTE_PAGE, OnFTEPageSetButtonFocus);

            Utils.DestroyView(ref button);
            Utils.DestroyView(ref stepIndicator);
            Utils.DestroyView(ref textbox);
            Utils.DestroyView(ref textLayout);
            Utils.DestroyView(ref imageBox);
            Utils.DestroyView(ref imageFrameLayout);

            // Each page view is removed from its list slot before it is destroyed.
            for (int i = 0; i < listPages.Count; i++)
            {
                ComponentBase view = listPages[i];
                listPages[i] = null;
                Utils.DestroyView(ref view);
            }

            for (int i = 0; i < listImages.Count; i++)
            {
                ComponentBase view = listImages[i];
                listImages[i] = null;
                Utils.DestroyView(ref view);
            }

            Utils.DestroyView(ref mainLayout);
            Utils.DestroyTemplate(ref template);

            EraseUtil.DisposeAndEraseAni(ref moveAnimator);
            EraseUtil.DisposeAndEraseAni(ref textShowAnimator);
            EraseUtil.DisposeAndEraseAni(ref FTEStartShowAnimator);
            EraseUtil.DisposeAndEraseAni(ref FTEEndHideAnimator);
        }
        #endregion functions list
    }
}
