using System;
using Tizen.NUI;

namespace com.quavilor.tv.remoteguide
{
    /// <summary>
    /// This pre-emptive companion page class defines the UI and overrides the action behaviors of the pre-premptive companion page.
    /// </summary>
    /// <see cref="PageBase"/>
    internal class PagePreEmptiveComp : PageBase
    {
        private Timer mShowTimer;

        /// <summary>
        /// The constructor of the PagePreEmptiveComp page class.
        /// </summary>
        /// <param name="config">The premptive companion-related page configuration.</param>
        /// <see cref="PageConfig"/>
        public PagePreEmptiveComp(PageConfig config) : base(config)
        {
        }

        /// <summary>
        /// Creates the UI-related components.
        /// </summary>
        /// <see cref="PageBase"/>
        public override void Create()
        {
            base.Create();
        }

        /// <summary>
        /// Shows the UI-related components.
        /// </summary>
        /// <see cref="PageBase"/>
        public override void Show()
        {
            base.Show();
        }

        /// <summary>
        /// Overrides handling pre-emptive companion-specific the key hits of the remote control.
        /// </summary>
        /// <param name="e">The event arguments for the key event.</param>
        /// <see cref="PageBase"/>
        /// <see cref="Tizen.NUI.Window.KeyEventArgs"/>
        internal override void HandleCustomKeyKeyDown(Window.KeyEventArgs e)
        {
            // Practice keys are ignored on this page.
            Logger.Debug("No custom key handled.");
        }

        /// <summary>
        /// Overrides executing the previous or next page.
        /// </summary>
        /// <param name="isLeftKey">Flag for the key which is the left key and should execute the previous page function.</param>
        /// <see cref="PageBase"/>
        /// <see cref="PageManager"/>
        internal override void ExecutePrevNextPage(bool isLeftKey)
        {
            // Premium companion has dummy pages. Disabling right key here. 
            // Page should be manually turned by side connection.
            if (isLeftKey == false)
            {
                // Right restores the saved page position instead of going to the next page; Left
                // does nothing.
                PageManager.Instance.RestorePagePos();
            }
        }

        /// <summary>
        /// Overrides handling pre-emptive companion-specific the back/exit key hits of the remote control.
        /// </summary>
        /// <param name="e">The event arguments for the back/exit key event.</param>
        /// <see cref="PageBase"/>"
        /// <see cref="Tizen.NUI.Window.KeyEventArgs"/>
        internal override void HandleBackExitKeyDown(Window.KeyEventArgs e)
        {
            // Back and Exit both close the app here, and the exit-block setting is not checked.
            if (e.Key.KeyPressedName.Equals("XF86Back"))
            {
                KPILOG.SendKPIEventLog(KPIEventName, KPICategory, "return");

                KPILOG.SendKPIEventCloseLog(KPIEventName, KPICategory, visitedCount);
                EventMediator.Trigger("EVENT_EXIT", 3841);
            }
            else if (e.Key.KeyPressedName.Equals("XF86Exit"))
            {
                KPILOG.SendKPIEventLog(KPIEventName, KPICategory, "exit");
                KPILOG.SendKPIEventCloseLog(KPIEventName, KPICategory, visitedCount);
                EventMediator.Trigger("EVENT_EXIT", 3841);
            }
        }

        /// <summary>
        /// Starts the timer for showing the pre-emptive companion UI.
        /// </summary>
        /// <see cref="PageBase"/>
        /// <see cref="OnShowTimer"/>
        protected void StartShowTimer()
        {
            Logger.Info("StartShowTimer");
            if (null == mShowTimer)
            {
                // The timer is created once and reused until StopShowTimer disposes it.
                mShowTimer = new Timer(5000); // 5s
                mShowTimer.Tick += OnShowTimer;
            }
            mShowTimer.Start();
        }

        /// <summary>
        /// Stops the timer for showing the pre-emptive companion UI.
        /// </summary>
        /// <see cref="PageBase"/>
        /// <see cref="OnShowTimer"/>
        protected void StopShowTimer()
        {
            Logger.Info("StopShowTimer");
            if (null != mShowTimer)
            {
                mShowTimer.Stop();
                mShowTimer.Tick -= OnShowTimer;
                mShowTimer.Dispose();
                mShowTimer = null;
            }
        }

        /// <summary>
        /// Implements showing the pre-emptive companion UI after the timer for it is expired.
        /// </summary>
        /// <param name="source">Information about the timer.</param>
        /// <param name="tickEvent">The event arguments for the timer.</param>
        /// <returns>True: Restarts the timer.</returns>
        ///         False: Triggers the timer only one time.</returns>
        /// <see cref="Timer.TickEventArgs"/>
        public bool OnShowTimer(object source, Timer.TickEventArgs e)
        {
            Logger.Info("OnShowTimer");
            // The connection state is only logged; the page position is restored either way.
            bool connected = Utils.IsSCConnected();
            Logger.Info("Remote Controller is " + (connected ? "Connected" : "DisConnected"));

            // The timer is stopped and disposed inside its own tick, which also makes it one-shot.
            StopShowTimer();
            KPILOG.SendKPIEventAutoLog(KPIEventName, KPICategory);
            PageManager.Instance.RestorePagePos();
            return false; // Donot restart the timer
        }

        /// <summary>
        /// Creates the container view on the pre-emptive companion page.
        /// </summary>
        /// <see cref="ContainerViewPreType2"/>
        protected override void CreateContainerView()
        {
            if (mContainerView == null)
            {
                mContainerView = new ContainerViewPreType2(mTemplateLayout);
                mContainerView.Create();
            }
        }
    }
}
