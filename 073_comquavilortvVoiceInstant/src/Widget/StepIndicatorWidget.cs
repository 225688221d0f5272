/*
 * Builds the onboarding step indicator, or a blank spacer of the same height, and keeps it matched
 * to the program's page count. Create picks one of the two from its flag, and GetObject returns
 * whichever that flag selects for the caller to place in its layout. SetCurrentPage and Update
 * keep the indicator in step with ProgramControl.TotalPageNum, recreating it when the count
 * changes. The left arrow goes back one page through PageController, and the right arrow opens the
 * skip-setup popup. Destroy unhooks those arrows and disposes both objects.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.VoiceInstant.Control;

namespace com.quavilor.tv.VoiceInstant.Widget
{
    internal class StepIndicatorWidget
    {
        private static StepIndicatorWidget stepIndicatorWidgetInstance;

        private StepIndicator pagination;
        private Layout emptyLayout;
        /// <summary>
        /// Defaults to true, so GetObject before Create returns the still-null indicator.
        /// </summary>
        bool showStepIndicator = true;

        public static StepIndicatorWidget Instance
        {
            get
            {
                if (stepIndicatorWidgetInstance == null)
                {
                    stepIndicatorWidgetInstance = new StepIndicatorWidget();
                }
                return stepIndicatorWidgetInstance;
            }
        }

        /// <summary>
        /// Create overwrites the fields without releasing earlier objects; Destroy is what unhooks
        /// the arrow handlers and disposes them.
        /// </summary>
        public void Create(bool bShowStepIndicator = true)
        {
            showStepIndicator = bShowStepIndicator;

            if (showStepIndicator)
            {
                CreatePagination(ProgramControl.TotalPageNum);
            }
            else
            {
                CreateEmptyLayout();
            }
        }

        public void Destroy()
        {
            // Handlers are detached before disposal, mirroring the subscriptions made in
            // CreatePagination.
            if (pagination != null)
            {
                var arrowL = pagination.GetElement("ArrowL") as FrameImageBox;
                if (arrowL != null)
                {
                    arrowL.Execute -= ArrowL_Execute;
                }

                var arrowR = pagination.GetElement("ArrowR") as FrameImageBox;
                if (arrowR != null)
                {
                    arrowR.Execute -= ArrowR_Execute;
                }

                pagination.Unparent();
                pagination.Dispose();
                pagination = null;
            }

            if (emptyLayout != null)
            {
                emptyLayout.Unparent();
                emptyLayout.Dispose();
                emptyLayout = null;
            }
        }

        public ComponentBase GetObject()
        {
            if(showStepIndicator)
                return pagination;
            else
                return emptyLayout;
        }

        public void SetCurrentPage(int index)
        {
            if((pagination != null))
            {
                VoiceInstantLogger.E("SetCurrentPage: " + index);
                // Clamps only the upper end: with 5 pages, index 7 becomes 4 while index 2 stays
                // 2; negative indices pass through unchanged.
                pagination.CurrentStep = index < ProgramControl.TotalPageNum ? index : ProgramControl.TotalPageNum - 1;
            }
        }

        public void Update()
        {
            try
            {
                if ((pagination != null))
                {
                    // When the page count changed, the indicator is destroyed and rebuilt with the
                    // new count instead of being updated in place. The new one is not attached to
                    // any parent here, and GetObject now returns it.
                    if (ProgramControl.TotalPageNum != pagination.TotalStep)
                    {
                        VoiceInstantLogger.E("total page is different from before.");
                        // Destroy also disposes the spacer layout if one exists.
                        this.Destroy();
                        CreatePagination(ProgramControl.TotalPageNum);                        
                    }
                    else
                    {
                        // With an unchanged count only the button captions are reapplied, picking
                        // up the current text resources.
                        pagination.PreviousText = VoiceInstantTextResources.TextResources.Resources.COM_SID_PREVIOUS;
                        pagination.NextText = VoiceInstantTextResources.TextResources.Resources.COM_SID_SKIP;
                        pagination.Update();
                    }                        
                }
            }
            catch (Exception e)
            {
                // Errors during refresh are only logged, leaving the indicator as it was at the
                // point of failure.
                VoiceInstantLogger.E("error:" + e.Message);
            }
        }

        private void CreatePagination(int totalStep)
        {
            VoiceInstantLogger.E("");

            pagination = new StepIndicator("C_StepIndicator_01")
            {
                UnitSizeHeight = 13,
                Focusable = false,
                PreviousText = VoiceInstantTextResources.TextResources.Resources.COM_SID_PREVIOUS,
                NextText = VoiceInstantTextResources.TextResources.Resources.COM_SID_SKIP,
            };
            pagination.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            pagination.TotalStep = totalStep;
            VoiceInstantLogger.E("pagination.TotalStep : " + pagination.TotalStep);

            // Element lookups are by name and each is null-checked, so a style lacking an element
            // simply skips its recoloring or handler.
            var arrowL = pagination.GetElement("ArrowL") as FrameImageBox;
            if (arrowL != null)
            {
                arrowL.ThemeOverlayColorChip = "CC_Basic1100";
                arrowL.Execute += ArrowL_Execute;
            }

            var arrowR = pagination.GetElement("ArrowR") as FrameImageBox;
            if(arrowR != null)
            {
                arrowR.ThemeOverlayColorChip = "CC_Basic1100";
                arrowR.Execute += ArrowR_Execute;
            }

            var textR = pagination.GetElement("TextR") as TextBox;
            if (textR != null)
            {
                textR.ThemeTextColorChip = "CC_Basic150";
            }

            var textL = pagination.GetElement("TextL") as TextBox;
            if (textL != null)
            {
                textL.ThemeTextColorChip = "CC_Basic150";
            }

            var componantArea = pagination.GetElement("ComponentArea") as Pagination;
            if (componantArea != null)
            {
                componantArea.ThemeOverlayColorChip = "CC_Basic1100";
            }
        }

        private void CreateEmptyLayout()
        {
            // Height 13 matches the indicator's UnitSizeHeight, so the layout keeps the same
            // vertical space when no indicator is shown.
            emptyLayout = new Layout(LayoutTypes.Horizontal)
            {
                UnitSize = new UnitSize(219, 13),
                MaximumUnitSize = new UnitSize(219, 13),
                MinimumUnitSize = new UnitSize(119, 13),
            };
        }

        private void ArrowL_Execute(object sender, Component.ExecuteEventArgs e)
        {
            VoiceInstantLogger.E();
            Onboarding.PageController.Instance.MoveToPrevPage();
        }

        private void ArrowR_Execute(object sender, Component.ExecuteEventArgs e)
        {
            VoiceInstantLogger.E();
            // The right arrow carries the skip caption, so it opens the SkipBixbySetup popup
            // rather than advancing a page.
            PopUp.PopUpController.Instance.ShowPopup("SkipBixbySetup", false);
        }
    }
}
