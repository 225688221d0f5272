using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.Tv.App.CoBA.Widget.Lifestyle
{
    /// <summary>
    ///  a base class for Widget
    /// </summary>
    internal class WidgetBase
    {
        /// <summary>
        /// Created on first use. Hide disposes it later, on a queued call, so the next Show makes a
        /// new one.
        /// </summary>
        private Timer timeoutTimer = null;

        protected Layout rootLayout;
        protected Layout dimView;
        protected PopupBase popup;

        //<summary>
        //gesture detector to deal with pop area event and dimView event
        //</summary>
        protected TapGestureDetector gesDetector;

        /// <summary>
        /// Callback invoked when Tap is registered.
        /// </summary>
        /// <param name="source">object which registers Tap</param>
        /// <param name="e">TapGestureDetector.DetectedEventArgs</param>
        private void TapGestureDetectorDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            FSLogger.ErrorC("TapGestureDetectorDetected ");
            // Taps on the popup itself keep it open, while taps on the dim layer around it close
            // it.
            if (e.View is PopupBase)
            {
                FSLogger.ErrorC("Click popup area, do nothing!");
                return;
            }
            Hide();
        }
        
        /// <summary>
        /// Callback invoked when timeoutTimer triggers Tick event, it will hide the popup.
        /// </summary>
        /// <param name="source">sender of the event</param>
        /// <param name="e">Timer.TickEventArgs</param>
        private bool OnTimeout(object source, Timer.TickEventArgs e)
        {
            FSLogger.ErrorC("OnTimeout! No operation for 1 min, hide popup and back to Home Page!");
            Hide();
            // Returning false stops the timer from repeating after the popup is closed.
            return false;
        }

        /// <summary>
        /// Function to reset timeout timer.
        /// </summary>
        protected void ResetTimeout()
        {
            // Stopping and then starting the timer restarts the full minute. This does nothing
            // before the timer exists.
            if (timeoutTimer != null)
            {
                timeoutTimer.Stop();
                timeoutTimer.Start();
            }
        }
        
        /// <summary>
        ///  Create common UI elements for most popups like dim, gesture, TimeoutTimer
        /// </summary>
        /// 
        public void CreateCommonUIElements()
        {
            if (rootLayout == null)
            {
                // A transparent root on the default layer that can take focus, so it can receive
                // keys.
                rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.None)
                {
                    BackgroundColor = Color.Transparent,
                    Name = "PopupRoot",
                };
                rootLayout.LayoutParam.Align = Aligns.Background;
                rootLayout.Focusable = true;
            }

            if (dimView == null)
            {
                dimView = new Layout(LayoutTypes.None);
                dimView.LayoutParam.ExpandWidthToUIArea = true;
                dimView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToSiblingMargin;
                dimView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToSiblingMargin;
                // A half-transparent black layer fills the screen behind the popup and takes taps
                // outside it.
                dimView.BackgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.5f);
                dimView.LayoutParam.Align = Aligns.Background;
                rootLayout.Add(dimView);
                rootLayout.RaiseToTop();
            }

            if (timeoutTimer == null)
            {
                // The value is in milliseconds, so 60000 gives one minute of idle time before the
                // popup closes.
                timeoutTimer = new Timer(60000);
                timeoutTimer.Tick += OnTimeout;
            }

            // This runs on every call, so calling it again restarts the countdown.
            timeoutTimer.Start();
            FSLogger.ErrorC("timeoutTimer -->> Start!");
        }

        /// <summary>
        /// Function to show this ExternalWidget and ready to receive Key Event.
        /// </summary>
        /// <param name="widget">ExternalWidget</param>
        public void BPIShow(ExternalWidget widget)
        {
            if (widget == null)
            {
                return;
            }

            if (rootLayout != null)
            {
                rootLayout.UpdateLayout();
                rootLayout.RaiseToTop();
            }

            // Attaches only once, and only after both the dim layer and the popup exist; Hide sets
            // it back to null.
            if (gesDetector == null && dimView != null && popup != null)
            {
                gesDetector = new TapGestureDetector();
                gesDetector.Attach(dimView);
                gesDetector.Attach(popup);
                gesDetector.Detected += TapGestureDetectorDetected;
            }

            BPIFactory.GetInstance()?.RegisterWidget(widget);
            BPIFactory.GetInstance()?.VisibleChange(true, true, DimType.Basic, false);

            // Setting focus is deferred, so the popup may already be destroyed when it runs, hence
            // the null check. With two buttons, focus goes to index 1, which is Cancel.
            FSEventManager.Send((FSEventManager.Object o) => 
            {
                if (popup == null)
                {
                    FSLogger.ErrorC(" Routine Popup already be destroyed, async call! ");
                    return;
                }
                popup.FocusedButtonIndex = popup.ButtonCount - 1; 
            });
        }

        /// <summary>
        /// Function to hide this BPI ExternalWidget.
        /// </summary>
        /// <param name="widget">ExternalWidget</param>
        public void BPIHide(ExternalWidget widget)
        {
            if (widget == null)
            {
                return;
            }
            BPIFactory.GetInstance()?.UnregisterWidget(widget);
            BPIFactory.GetInstance()?.VisibleChange(false, true, DimType.Basic, false);
        }

        /// <summary>
        /// Function to hide this Widget.
        /// </summary>
        public virtual void Hide()
        {
            // Disposal runs right away, but stopping the timer is queued, so a tick could still
            // fire before the queued stop runs.
            gesDetector?.Dispose();
            gesDetector = null;

            FSEventManager.Send((FSEventManager.Object o) => 
            {
                if (timeoutTimer != null)
                {
                    timeoutTimer.Stop();
                    timeoutTimer.Dispose();
                    timeoutTimer = null;
                }
            });
        }
        
        /// <summary>
        /// Base class for ExternalWidgets which show the popup themselves(not forward to main APP)
        /// </summary>  
        public WidgetBase()
        {
        }
    }
}
