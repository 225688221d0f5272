/*
 * Page shown while a remote is pairing. Show subscribes to the smart remote connection callback,
 * and a connected report starts a five-second timer. The timer's tick unsubscribes, tears the
 * timer down, logs an automatic KPI event and moves on with PreEmptiveNextPage. A non-left
 * navigation key instead unsubscribes, stops the timer and restores the stored page position. Back
 * and Exit keys are ignored on this page.
 */
using Tizen.NUI.Components;
using Tizen.TV.Network.Bluetooth;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace com.quavilor.tv.remoteguide
{
    public class PagePreEmptivePairing : PageBase
    {
        private Tizen.NUI.Timer mShowTimer;

        public PagePreEmptivePairing(PageConfig config) : base(config)
        {
            //empty contructor
        }

        public override void Create()
        {
            base.Create();
            //empty Create
        }

        /// <summary>
        /// The connection subscription made here stays in place until the timer fires or
        /// ExecutePrevNextPage leaves the page.
        /// </summary>
        public override void Show()
        {
            base.Show();
            //Execute Page show actions
            // To check the connection status
            BluetoothProductHid._BtHidSmartRcConnectionCbRequest += EventHandlerConnectionStateChangedCb;
        }

        protected void StartShowTimer()
        {
            Logger.Info("StartShowTimer");
            if (null == mShowTimer)
            {
                // The interval is in milliseconds; a second connected report while the timer
                // exists restarts that same timer instead of creating another.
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
                mShowTimer.Dispose();
                mShowTimer = null;
            }
        }

        public bool OnShowTimer(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            Logger.Info("OnShowTimer");
            Logger.Info("Remove grabbing of key_exit");

            //Check if SC is connected
            bool mIsScConnected = Utils.IsSCConnected();

            // To check the connection status
            BluetoothProductHid._BtHidSmartRcConnectionCbRequest -= EventHandlerConnectionStateChangedCb;
            // Stops and disposes the timer from inside its own tick handler, so the next
            // connection report creates a fresh timer.
            StopShowTimer();
            KPILOG.SendKPIEventAutoLog(KPIEventName, KPICategory);
            PageManager.Instance.PreEmptiveNextPage();
            return false;
        }

        public void EventHandlerConnectionStateChangedCb(object sender, BtHidSmartRcConnectionCbEventArgs e)
        {
            Logger.Info(string.Format("EventHandlerConnectionStateChangedCb, current pairing status = {0}", e.is_smart_rc_connected_p));
            // Only a connected report starts the timer; a disconnected report does not stop a
            // timer that is already running.
            if (e.is_smart_rc_connected_p)
            {
                StartShowTimer();
            }
        }

        internal override void HandleCustomKeyKeyDown(Tizen.NUI.Window.KeyEventArgs e)
        {
            Logger.Debug("No custom key handled.");
            // No custom key handled
        }

        internal override void ExecutePrevNextPage(bool isLeftKey)
        {
            if (!isLeftKey)
            {
                // Unsubscribing and stopping the timer before leaving keeps a later connection
                // report or tick from moving away from the restored page.
                BluetoothProductHid._BtHidSmartRcConnectionCbRequest -= EventHandlerConnectionStateChangedCb;
                StopShowTimer();
                PageManager.Instance.RestorePagePos();
            }

        }
        internal override void HandleBackExitKeyDown(Tizen.NUI.Window.KeyEventArgs e)
        {
            Logger.Debug("No Back/Exit key handled.");
            //No need to handle
        }

        public override void OnEventBEffectFinished(object o)
        {
            //Call Baseclass OnEventBEffectFinished
            base.OnEventBEffectFinished(o);
        }

        protected override void CreateContainerView()
        {
            if (mContainerView == null)
            {
                //Create Container View
                mContainerView = new ContainerViewPreType1(mTemplateLayout);
                mContainerView.Create();
            }
        }
    }
}
