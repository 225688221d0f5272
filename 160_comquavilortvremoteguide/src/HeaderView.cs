/*
 * Builds the step indicator in the TOP area and turns taps on its arrows and texts into one
 * left/right callback supplied by the owner. The indicator starts fully transparent. Show reads
 * the current category from PageManager to set the step and to show each arrow only when a
 * neighbouring category exists, and it uses a separate layout for pages without categories.
 * Dispose unregisters the tap handlers before releasing the indicator, and ReAttachHeader moves
 * the same indicator to a new template.
 */
using System;
using System.Reactive.Disposables;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.remoteguide
{
    public class HeaderView : BaseView
    {
        private StepIndicator mIndicator;
        /// <summary>
        /// Holds a single subscriber: SetArrowExecuteEvent overwrites it, and taps before it is set
        /// are ignored.
        /// </summary>
        private ArrowEventHandler arrowEventHandler;

        public HeaderView(Template parent) : base(parent)
        {
        }

        public override void Create()
        {
            base.Create();
            this.CreateHeader();
        }

        protected virtual void CreateHeader()
        {
            // Created invisible so nothing shows until Show decides. TotalStep is read only here,
            // so a later change in the category count is not reflected.
            this.mIndicator = new StepIndicator("C_StepIndicator_02")
            {
                Opacity = 0.0f,
                UnitSizeHeight = 13,
                TotalStep = PageManager.Instance.GetCategoryCount(),
                CurrentStep = 0, //need to update on change page
                AutoStepEnabled = false,
                Focusable = false,
                PreviousText = TextResources.HEADER_PREVIOUS,
                NextText = TextResources.HEADER_NEXT
            };
            this.mIndicator.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseSiblingSizePolicy;
            // Must follow indicator creation because it looks up the indicator's child elements.
            RegisterArrowExecuteEvents();
            this.mParent.AddItem("TOP", mIndicator);
        }

        public void SetArrowExecuteEvent(ArrowEventHandler arrowEvent)
        {
            this.arrowEventHandler = arrowEvent;
        }

        /// <summary>
        /// The left arrow and left text both route to OnLeftExecute, and the right pair routes to
        /// OnRightExecute. An element that is missing or of another type is skipped silently.
        /// </summary>
        private void RegisterArrowExecuteEvents()
        {
            if(this.mIndicator.GetElement("ArrowL") is FrameImageBox arrowL)
            { 
                arrowL.Execute += OnLeftExecute;
            }
            if(this.mIndicator.GetElement("TextL") is TextBox textL)
            { 
                // Text boxes get touch and tap input enabled so they raise Execute the same way
                // the arrows do.
                textL.InputEnabler["Touch"] = true;
                textL.InputEnabler["Tap"] = true;
                textL.Execute += OnLeftExecute;
            }
            if(this.mIndicator.GetElement("ArrowR") is FrameImageBox arrowR)
            { 
                arrowR.Execute += OnRightExecute;
            }
            if(this.mIndicator.GetElement("TextR") is TextBox textR)
            { 
                textR.InputEnabler["Touch"] = true;
                textR.InputEnabler["Tap"] = true;
                textR.Execute += OnRightExecute;
            }
        }

        private void UnRegisterArrowExecuteEvents()
        {
            if(this.mIndicator.GetElement("ArrowL") is FrameImageBox arrowL)
            { 
                arrowL.Execute -= OnLeftExecute;
            }
            if(this.mIndicator.GetElement("TextL") is TextBox textL)
            { 
                textL.Execute -= OnLeftExecute;
            }
            if(this.mIndicator.GetElement("ArrowR") is FrameImageBox arrowR)
            { 
                arrowR.Execute -= OnRightExecute;
            }
            if(this.mIndicator.GetElement("TextR") is TextBox textR)
            { 
                textR.Execute -= OnRightExecute;
            }

        }

        /// <summary>
        /// The boolean tells the owner the direction: true here for left, false in OnRightExecute.
        /// </summary>
        void OnLeftExecute(object sender, Component.ExecuteEventArgs e)
        {
            this.arrowEventHandler?.Invoke(true);
        }

        void OnRightExecute(object sender, Component.ExecuteEventArgs e)
        {
            this.arrowEventHandler?.Invoke(false);
        }
        public override void Show()
        {
            // A value of -1 means the current page belongs to no category.
            int categoryIdx =  PageManager.Instance.GetCurrentCategoryIdx();
            if(categoryIdx != -1)
            {
                base.Show();
                Logger.Info("Header Opacity -> 1");
                // FindPrevious and FindNext return -1 at an end. For example, on the first
                // category the left arrow and text get opacity 0 while the right pair stays
                // visible.
                int prevCategoryIdx = PageManager.Instance.FindPrevious();
                int nextCategoryIdx = PageManager.Instance.FindNext();
                bool isEnabledPrev = prevCategoryIdx != -1;
                bool isEnabledNext = nextCategoryIdx != -1;
                this.mIndicator.GetElement("ArrowL").Opacity = isEnabledPrev ? 1.0f : 0.0f;
                this.mIndicator.GetElement("TextL").Opacity = isEnabledPrev ? 1.0f : 0.0f;
                this.mIndicator.GetElement("ArrowR").Opacity = isEnabledNext ? 1.0f : 0.0f;
                this.mIndicator.GetElement("TextR").Opacity = isEnabledNext ? 1.0f : 0.0f;
                this.mIndicator.CurrentStep = categoryIdx;
                this.mIndicator.Opacity = 1.0f;

            }
            else
            {
                // Pages whose ID contains "Pre" show the indicator but hide its step area and the
                // left pair, leaving only the right arrow and text.
                if(PageManager.Instance.GetCurrentID().Contains("Pre")) //Without category pages
                {
                    base.Show();
                    this.mIndicator.Opacity = 1.0f;
                    this.mIndicator.GetElement("ComponentArea").Opacity = 0.0f;

                    this.mIndicator.GetElement("ArrowL").Opacity = 0.0f;
                    this.mIndicator.GetElement("TextL").Opacity = 0.0f;
                    this.mIndicator.GetElement("ArrowR").Opacity = 1.0f;
                    this.mIndicator.GetElement("TextR").Opacity = 1.0f;
                }
                else
                {
                    Logger.Error("Category Idx -1. Hide header.");
                    // Any other page without a category keeps the header hidden.
                    base.Hide();
                    this.mIndicator.Opacity = 0.0f;
                }
            }

        }
        public override void Hide()
        {
            base.Hide();
            Logger.Info("Header Opacity -> 0");
            this.mIndicator.Opacity = 0.0f;
        }

        public void SetIndicator(int currentStep)
        {
            // Skips the relayout when the step is already current or the indicator no longer
            // exists.
            if (null == this.mIndicator || mIndicator.CurrentStep == currentStep)
            {
                Logger.Info("Indicator instance does not exist or no need to set, return");
                return;
            }
            Logger.Info($"SetIndicator = {currentStep}");
            this.mIndicator.CurrentStep = currentStep;
            this.mIndicator.UpdateLayout();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Runs before DisposeAndErase because it dereferences mIndicator to find the elements.
            UnRegisterArrowExecuteEvents();
            EraseUtil.DisposeAndErase(ref this.mIndicator);
        }

        public virtual void ReAttachHeader(Template parent)
        {
            // Does nothing once the indicator is gone. Otherwise the existing indicator and its
            // handlers are kept, and only its parent changes to the new template's TOP area.
            if (null != mIndicator)
            {
                Logger.Info("Reattach HeaderView");
                this.mParent = parent;
                this.mParent.AddItem("TOP", mIndicator);
            }
        }
    }
}
