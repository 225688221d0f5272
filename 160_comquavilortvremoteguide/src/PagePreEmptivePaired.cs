/*
 * Page shown after a remote has paired. Once its entry effect finishes, it stops the control
 * effect and stamps the control screen time. Its five-second timer logs an automatic KPI event and
 * returns to the stored page position. Back and Exit each log their action and a close record,
 * then trigger the exit event. A non-left navigation key restores the page position.
 */
using System;
using Tizen.NUI.Components;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace com.quavilor.tv.remoteguide
{
    public class PagePreEmptivePaired : PageBase
    {
        private Tizen.NUI.Timer mShowTimer;

        public PagePreEmptivePaired(PageConfig config) : base(config)
        {
            //empty contructor
        }

        public override void Create()
        {
            base.Create();
            //empty Create
        }

        public override void Show()
        {
            base.Show();
            //empty Show
        }

        protected void StartShowTimer()
        {
            Logger.Info("StartShowTimer");
            if (null == mShowTimer)
            {
                // Tizen.NUI.Timer takes its interval in milliseconds, so the tick comes after five
                // seconds; the timer is created once and reused on later starts.
                mShowTimer = new Tizen.NUI.Timer(5000);
                mShowTimer.Tick += OnShowTimer;
            }
            mShowTimer.Start();
        }

        protected void StopShowTimer()
        {
            Logger.Info("StopShowTimer");
            if (null != mShowTimer)
            {
                mShowTimer.Stop();
                mShowTimer.Tick -= OnShowTimer;
                // The handler is removed before disposal, and the field is reset so that a later
                // StartShowTimer builds a new timer.
                mShowTimer.Dispose();
                mShowTimer = null;
            }
        }

        public bool OnShowTimer(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            Logger.Info("OnShowTimer");
            // The connection state is only logged here; the page position is restored whether or
            // not the remote is connected.
            bool mIsScConnected = Utils.IsSCConnected();
            Logger.Info("Remote Controller is " + ((mIsScConnected == true) ? "Connected" : "DisConnected"));
            KPILOG.SendKPIEventAutoLog(KPIEventName, KPICategory);
            PageManager.Instance.RestorePagePos();
            // Returning false from a NUI timer tick stops the timer, so this handler runs once per
            // start.
            return false;
        }

        internal override void HandleCustomKeyKeyDown(Tizen.NUI.Window.KeyEventArgs e)
        {
            Logger.Debug("No custom key handled.");
            // No custom key handled
        }

        internal override void ExecutePrevNextPage(bool isLeftKey)
        {
            // Only the non-left direction acts; a left key press leaves this page in place.
            if (!isLeftKey)
            {
                PageManager.Instance.RestorePagePos();
            }
        }

        internal override void HandleBackExitKeyDown(Tizen.NUI.Window.KeyEventArgs e)
        {
            // Back and Exit differ only in the action name they log, return or exit, before the
            // shared close log and exit event.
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

        public override void OnKeyUp(object sender, Tizen.NUI.Window.KeyEventArgs e)
        {
            base.OnKeyUp(sender, e);
            //Call Baseclass OnKeyUp
        }

        public override void OnEventBEffectFinished(object o)
        {
            //Call Baseclass OnEventBEffectFinished
            base.OnEventBEffectFinished(o);
            mContainerView.ControlEffectPlay(false, "", "");
            //add timestamp
            mContainerView.SetControlScreenTimeStamp(1887);
        }

        protected override void CreateContainerView()
        {
            if (mContainerView == null)
            {
                //Create Container View
                mContainerView = new ContainerViewPreType2(mTemplateLayout);
                mContainerView.Create();
            }
        }
    }
}
