/*
 * Draws the focus outline for a screen as a background image. The image is picked by a small
 * status (hidden, timed in, timed out, control mode) and by the high-contrast setting. The TimeIn
 * and TimeOut methods set the status, choose the image and re-lay out; HideFocusGuideLine clears
 * the image.
 */
using Tizen.TV.FLUX.Component;
using MSView.Controls.Common;
using MSView.Controls.Layout;
using MSView.Models.MVLayout;
using MSView.Models.Multiview;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Views.MVLayout
{
    internal class MVScreenFocusView : Layout
    {
        /// <summary>
        /// Hide is the only status for which UpdateFocusGuideLine sets no image.
        /// </summary>
        private Status status = Status.Hide;
        private enum Status
        {
            Hide = 0,
            TimeIn,
            TimeOut,
            Control,
        }

        public MVScreenFocusView()
        {
            Name = "MVScreenFocusView";
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            UpdateLayout();
        }

        public void TimeInFocusGuideLine()
        {
            // Entering focus while the mode controller reports control mode uses the control-mode
            // outline instead of the normal focused one.
            status = (Singleton<ModeControl>.GetInstance().GetCurrentMode() == MVMode.Control) ? Status.Control : Status.TimeIn;
            UpdateFocusGuideLine(Singleton<AccessibilityManager>.GetInstance().IsHighContrast());
            UpdateLayout();
        }

        public void TimeOutFocusGuideLine()
        {
            status = Status.TimeOut;
            UpdateFocusGuideLine(Singleton<AccessibilityManager>.GetInstance().IsHighContrast());
            UpdateLayout();
        }

        public void HideFocusGuideLine()
        {
            status = Status.Hide;
            // UpdateFocusGuideLine leaves the image alone in Hide status, so it has to be cleared
            // here.
            BackgroundImage = string.Empty;
            UpdateLayout();
        }

        /// <summary>
        /// Can be called on its own, for example when high contrast changes, to swap the image for
        /// the current status. It does not call UpdateLayout, so the caller must.
        /// </summary>
        public void UpdateFocusGuideLine(bool highContrast)
        {
            if (status == Status.TimeIn)
            {
                BackgroundImage = (highContrast) 
                    ? MVLayoutConfig.ScreenFocusedHighContrastBGPath 
                    : MVLayoutConfig.ScreenFocusedBGPath;
            }
            else if (status == Status.TimeOut)
            {
                BackgroundImage = (highContrast)
                    ? MVLayoutConfig.ScreenFocusedTimeoutHighContrastBGPath 
                    : MVLayoutConfig.ScreenFocusedTimeoutBGPath;
            }
            else if (status == Status.Control) 
            {
                BackgroundImage = (highContrast)
                    ? MVLayoutConfig.ScreenFocusedControlModeHighContrastBGPath 
                    : MVLayoutConfig.ScreenFocusedControlModeBGPath;
            }
        }
    }
}
