/*
 * Builds the screen behind the paged content: a vertical layout on the default layer with a top
 * band holding a step indicator and a bottom band holding a logo row that subclasses fill.
 * CreateUI must run before any other member, because Destroy, the Show/Hide methods and
 * SetPaginationStep all use the indicator and the animations it creates. Presses on the
 * indicator's left or right arrow or label are reported through FTEEventHandler as LeftPressed or
 * RightPressed. Destroy clears IsUICreated so the UI can be built again.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Com.Quavilor.TV.AmbientFTE.Common;
using Com.Quavilor.TV.AmbientFTE.Control;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.AmbientFTE.UIView.Pages
{
    class BackgroundPage
    {
        /// <summary>
        /// True from the start of CreateUI until Destroy finishes.
        /// </summary>
        public bool IsUICreated { get; private set; }

        /// <summary>
        /// Public delegate field rather than an event; OnLeftExecute and OnRightExecute invoke it
        /// with this page as sender.
        /// </summary>
        public EventHandler<FTEEventArgs> FTEEventHandler;

        /// <summary>
        /// Total step count handed to the indicator in CreateUI.
        /// </summary>
        private int numPages;
        /// <summary>
        /// The base class only stores this; subclasses load it into their logo image.
        /// </summary>
        protected string logoImageURL = "";

        /// <summary>
        /// Root of the tree; Hide fades only this, which hides everything under it.
        /// </summary>
        protected RootLayout layout1;
        protected Layout layout1_1;
        /// <summary>
        /// layout1_2_1 is the horizontal logo row inside the bottom band, where subclasses add
        /// their items.
        /// </summary>
        protected Layout layout1_2, layout1_2_1;

        protected StepIndicator pagination;
        protected FluxAnimation paginationFirstAppearAnimation;
        protected FluxAnimation paginationShowLeftAnimation, paginationHideLeftAnimation;
        protected FluxAnimation paginationShowRightAnimation, paginationHideRightAnimation;

        /// <summary>
        /// Only stores the arguments; no view exists until CreateUI.
        /// </summary>
        public BackgroundPage(int numPages,string logoImageURL)
        {
            this.numPages = numPages;
            this.logoImageURL = logoImageURL;
            IsUICreated = false;
        }

        public void Hide()
        {
            // Hides the whole background without releasing anything; Destroy is still needed to
            // free the views.
            layout1.Opacity = 0f;
        }

        /// <summary>
        /// Requires CreateUI to have run, since pagination is used without a null check. Handlers
        /// are removed first so the indicator's elements no longer point at this page, then views
        /// are disposed children before parents, ending with the root. Subclasses dispose their
        /// logo items before calling this.
        /// </summary>
        public virtual void Destroy()
        {
            FSLogger.Info("Destroy Background page");
            AmbientFTEUtil.DisposeAnimation(ref paginationFirstAppearAnimation);
            AmbientFTEUtil.DisposeAnimation(ref paginationShowLeftAnimation);
            AmbientFTEUtil.DisposeAnimation(ref paginationHideLeftAnimation);
            AmbientFTEUtil.DisposeAnimation(ref paginationShowRightAnimation);
            AmbientFTEUtil.DisposeAnimation(ref paginationHideRightAnimation);

            // remove arrow & text events
            FrameImageBox arrowL = pagination.GetElement("ArrowL") as FrameImageBox;
            // These null checks mirror the ones in CreateUI, so only the handlers that were added
            // get removed.
            if (arrowL != null) arrowL.Execute -= OnLeftExecute;

            FrameImageBox arrowR = pagination.GetElement("ArrowR") as FrameImageBox;
            if (arrowR != null) arrowR.Execute -= OnRightExecute;

            TextBox textR = pagination.GetElement("TextR") as TextBox;
            if (textR != null) textR.Execute -= OnRightExecute;

            TextBox textL = pagination.GetElement("TextL") as TextBox;
            if (textL != null) textL.Execute -= OnLeftExecute;

            AmbientFTEUtil.DisposeAndErase(ref pagination);
            AmbientFTEUtil.DisposeAndErase(ref layout1_2_1);            
            AmbientFTEUtil.DisposeAndErase(ref layout1_2);           
            AmbientFTEUtil.DisposeAndErase(ref layout1_1);            
            AmbientFTEUtil.DisposeAndErase(ref layout1);           
            IsUICreated = false;
        }

        /// <summary>
        /// Subclasses call this first, then add their items to layout1_2_1 and call
        /// layout1.UpdateLayout.
        /// </summary>
        public virtual void CreateUI()
        {
            FSLogger.Info("BACKGROUND CREATE UI");
            IsUICreated = true;
            
            layout1 = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LinearVertical) {
                Name = "BackgroundPageRootLayout",
                ThemeBackgroundColorChip = "CC_Lifestyle_BG_1"
            };
            layout1.LayoutParam.ItemGap = 0;
            layout1.LayoutParam.Priority = 1; // dont affect size
            
            // Top band, 13 units high to match the indicator placed inside it, aligned to the top
            // center.
            layout1_1 = new Layout()
            {
                Name = "LAYOUT 1-1",
                UnitSizeHeight = 13 // bot_pagin
            };
            layout1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentFixed;
            layout1_1.LayoutParam.Align = Aligns.TopCenter;

            // Bottom band, 21 units high to match the logo row it holds, aligned to the bottom
            // center.
            layout1_2 = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "LAYOUT 1-2",
                UnitSizeHeight = 21 // noti_hide
            };
            layout1_2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layout1_2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentFixed;
            layout1_2.LayoutParam.Align = Aligns.BottomCenter;

            layout1.Add(layout1_1);
            layout1.Add(layout1_2);

            // Pagination
            pagination = new StepIndicator("C_StepIndicator_02")
            {
                UnitSizeHeight = 13, // bot_pagin
                Focusable = false,
                PreviousText = AmbientFTETextResources.Resources.COM_SID_PREVIOUS,
                NextText = AmbientFTETextResources.Resources.COM_TV_SID_NEXT
            };            
            pagination.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            // With AutoStepEnabled off, the current step is set from outside through
            // SetPaginationStep.
            pagination.TotalStep = numPages;
            pagination.AutoStepEnabled = false;

            // Elements are looked up by name; each one is themed and wired only when the lookup
            // returns the expected type.
            FrameImageBox arrowL = pagination.GetElement("ArrowL") as FrameImageBox;
            if(arrowL != null) {
                arrowL.ThemeOverlayColorChip = "CC_Basic1100";
                arrowL.Execute += OnLeftExecute;
            }
            
            FrameImageBox arrowR = pagination.GetElement("ArrowR") as FrameImageBox;
            if (arrowR != null) {
                arrowR.ThemeOverlayColorChip = "CC_Basic1100";
                arrowR.Execute += OnRightExecute;
            }

            // The labels get touch and tap input and share the arrows' handlers, so pressing the
            // right label or the right arrow raises the same RightPressed event.
            TextBox textR = pagination.GetElement("TextR") as TextBox;
            if (textR != null) {
                textR.ThemeTextColorChip = "CC_Basic150";
                textR.InputEnabler["Touch"] = true;
                textR.InputEnabler["Tap"] = true;
                textR.Execute += OnRightExecute;
            }

            TextBox textL = pagination.GetElement("TextL") as TextBox;
            if (textL != null) {
                textL.ThemeTextColorChip = "CC_Basic150";
                textL.InputEnabler["Touch"] = true;
                textL.InputEnabler["Tap"] = true;
                textL.Execute += OnLeftExecute;
            }

            Pagination paginationDots = pagination.GetElement("ComponentArea") as Pagination;
#pragma warning disable 0472
            if (paginationDots != null) paginationDots.ThemeOverlayColorChip = "CC_Basic1100";
#pragma warning restore 0472
            // The left arrow and label start transparent; ShowPaginationLeft fades them in and
            // HidePaginationLeft fades them out again.
            pagination.GetElement("ArrowL").Opacity = 0f;
            pagination.GetElement("TextL").Opacity = 0f;
            layout1_1.Add(pagination);

            // Logo row: the width may range from 115 to 205 units while the height stays at 21. It
            // sits bottom-left with 3 units of left padding, 1 unit of bottom padding and 1 unit
            // between items.
            layout1_2_1 = new Layout(LayoutTypes.LinearHorizontal)
            {
                Name = "LAYOUT 1-2-1",
                UnitSize = new UnitSize(205, 21), // ccp_logo
                MinimumUnitSize = new UnitSize(115, 21), // ccp_logo
                MaximumUnitSize = new UnitSize(205, 21) // ccp_logo
            };
            
            layout1_2_1.LayoutParam.Align = Aligns.BottomLeft;
            layout1_2_1.LayoutParam.Padding.Left = 3;
            layout1_2_1.LayoutParam.Padding.Bottom = 1;
            layout1_2_1.LayoutParam.ItemGap = 1;
            layout1_2.Add(layout1_2_1);

            // Built last because the animations target the indicator and its elements, which exist
            // only after pagination is created.
            CreatePaginationAnimations();
        }

        /// <summary>
        /// Builds the animations once for each CreateUI; the Show/Hide methods only replay them,
        /// all with the duration argument 1100 and the AIRY curve.
        /// </summary>
        private void CreatePaginationAnimations()
        {
            FSLogger.Info("CREATE PAGINATION ANIMATIONS");
            paginationFirstAppearAnimation = new FluxAnimation(1100);
            paginationFirstAppearAnimation.DefaultAlphaFunction = ElementAttributes.Animation.AIRY;
            paginationFirstAppearAnimation.AnimateTo(pagination, "Opacity", 1);

            // Showing the left side also brings the whole indicator to full opacity, whereas the
            // right-side animations touch only the right arrow and label.
            paginationShowLeftAnimation = new FluxAnimation(1100);
            paginationShowLeftAnimation.DefaultAlphaFunction = ElementAttributes.Animation.AIRY;
            paginationShowLeftAnimation.AnimateTo(pagination, "Opacity", 1);
            paginationShowLeftAnimation.AnimateTo(pagination.GetElement("ArrowL"), "Opacity", 1);
            paginationShowLeftAnimation.AnimateTo(pagination.GetElement("TextL"), "Opacity", 1);
            
            paginationHideLeftAnimation = new FluxAnimation(1100);
            paginationHideLeftAnimation.DefaultAlphaFunction = ElementAttributes.Animation.AIRY;
            paginationHideLeftAnimation.AnimateTo(pagination.GetElement("ArrowL"), "Opacity", 0);
            paginationHideLeftAnimation.AnimateTo(pagination.GetElement("TextL"), "Opacity", 0);

            paginationShowRightAnimation = new FluxAnimation(1100);
            paginationShowRightAnimation.DefaultAlphaFunction = ElementAttributes.Animation.AIRY;
            paginationShowRightAnimation.AnimateTo(pagination.GetElement("ArrowR"), "Opacity", 1);
            paginationShowRightAnimation.AnimateTo(pagination.GetElement("TextR"), "Opacity", 1);

            paginationHideRightAnimation = new FluxAnimation(1100);
            paginationHideRightAnimation.DefaultAlphaFunction = ElementAttributes.Animation.AIRY;
            paginationHideRightAnimation.AnimateTo(pagination.GetElement("ArrowR"), "Opacity", 0);
            paginationHideRightAnimation.AnimateTo(pagination.GetElement("TextR"), "Opacity", 0);
        }

        /// <summary>
        /// Valid only after CreateUI, which creates the animation that this plays.
        /// </summary>
        public void ShowPaginationLeft()
        {
            paginationShowLeftAnimation.Play();
        }

        public void HidePaginationLeft()
        {
            paginationHideLeftAnimation.Play();
        }

        public void ShowPaginationRight()
        {
            paginationShowRightAnimation.Play();
        }

        public void HidePaginationRight()
        {
            paginationHideRightAnimation.Play();
        }

        /// <summary>
        /// Passes the step straight to the indicator, with no check against numPages.
        /// </summary>
        public void SetPaginationStep(int curStep)
        {
            pagination.CurrentStep = curStep;
        }


        /// <summary>
        /// The element's sender and arguments are dropped, so subscribers get this page as sender
        /// and only the event type; with no subscriber the call does nothing.
        /// </summary>
        private void OnLeftExecute(object sender, Component.ExecuteEventArgs e)
        {
            FTEEventHandler?.Invoke(this, new FTEEventArgs { EventType = FTEEventTypes.LeftPressed });
        }

        private void OnRightExecute(object sender, Component.ExecuteEventArgs e)
        {
            FTEEventHandler?.Invoke(this, new FTEEventArgs { EventType = FTEEventTypes.RightPressed });
        }

    }
}
