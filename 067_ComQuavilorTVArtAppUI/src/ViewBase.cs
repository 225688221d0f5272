/*
 * Provides the common lifetime of one app screen: building and disposing its root layout, showing
 * and hiding it, an optional inactivity timer, and requests to other controllers to create, switch
 * or destroy views. A subclass supplies the layout through CreateRootLayout and DisposeRootLayout,
 * and the UI status to publish through TryGetUIStatusToSetWhenViewAppear. The constructor builds
 * the layout and, on devices that support a mouse, hooks touch events. Dispose undoes both and
 * also releases the timer. View changes are not performed here but sent as events to ViewControl
 * or MainControl.
 */
using System;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    abstract class ViewBase : IViewBase
    {
        protected ViewInfo viewInfo;
        protected bool Disposed { get; set; }

        protected RootLayout rootLayout;

        protected virtual bool FlagReturnableView
        {
            get { return false; }
        }

        protected virtual bool RegisterRootLayoutTouchEvent
        {
            get { return true; }
        }

        private Timer timeoutTimer;

        /// <summary>
        /// CreateRootLayout and RegisterRootLayoutTouchEvent are virtual calls made from this base
        /// constructor. An override runs before the derived constructor's own body, so it cannot
        /// rely on anything that body sets.
        /// </summary>
        public ViewBase(ViewInfo info, Window uiWindow)
        {
            ThrowIfViewInfoIsInvalid(info);

            viewInfo = info;
            CreateRootLayout(uiWindow);

            // Note : Mouse support device.
            if (UIUtil.IsMouseSupportable() && RegisterRootLayoutTouchEvent)
            {
                var layout = GetRootLayout();
                if (layout != null)
                {
                    layout.TouchEvent += RootLayoutTouchEventHandler;
                }
            }

            ArtLog.E($"Constructor [{viewInfo.ViewID}] {viewInfo.Type}");
        }

        /// <summary>
        /// A second call only logs and returns, because Disposed is set at the end. The touch
        /// handler is removed under the same condition used to add it, so the add and the remove
        /// stay paired.
        /// </summary>
        public virtual void Dispose()
        {
            if (Disposed)
            {
                ArtLog.E("Already disposed");
                return;
            }

            // Note : Mouse support device.
            if (UIUtil.IsMouseSupportable() && RegisterRootLayoutTouchEvent)
            {
                var layout = GetRootLayout();
                if (layout != null)
                {
                    layout.TouchEvent -= RootLayoutTouchEventHandler;
                }
            }

            UnsetTimeout();

            DisposeRootLayout();

            ArtLog.E($"Dispose [{viewInfo.ViewID}] {viewInfo.Type}");

            Disposed = true;
        }

        public virtual ViewInfo GetViewInfo()
        {
            return viewInfo;
        }

        public virtual ViewTypes GetViewType()
        {
            return viewInfo.Type;
        }

        /// <summary>
        /// Always shows the layout. Only stackable views also record the current and previous KPI
        /// pages, start the app-out KPI timer and publish a UI status when the subclass supplies
        /// one.
        /// </summary>
        public virtual void Show()
        {
            ArtLog.E($"Show [{viewInfo.ViewID}] {viewInfo.Type}");

            GetRootLayout()?.Show();

            if (viewInfo.IsStackableView == false)
            {
                return;
            }
            KPILogUtil.SetCurrentPage(viewInfo.Type.ToString());
            KPILogUtil.SetPreviousPage(viewInfo.PreviousPage);

            KPILog.Instance.EV004_Artstoreapp_OUT.PreviousPage = viewInfo.PreviousPage;
            KPILog.Instance.EV004_Artstoreapp_OUT.SetStartTime();
            AppUIStatus status;
            if (TryGetUIStatusToSetWhenViewAppear(out status))
            {
                DataAPI.SetUIStatus(status, false);
            }
        }

        public virtual void Hide()
        {
            ArtLog.E($"Hide [{viewInfo.ViewID}] {viewInfo.Type}");
            GetRootLayout()?.Hide();

            UnsetTimeout();
        }

        public virtual void Update(object data)
        {
            ArtLog.E($"Update [{viewInfo.ViewID}] {viewInfo.Type}");
        }

        public virtual RootLayout GetRootLayout()
        {
            return rootLayout;
        }

        /// <summary>
        /// The base version only restarts an existing timeout and reports false; subclasses
        /// override it to return to this view.
        /// </summary>
        public virtual bool ShowIfReturnableView()
        {
            ResetTimeout();
            return false;
        }

        public virtual void HideIfReturnableView()
        {
        }

        public bool IsReturnableView()
        {
            ArtLog.E($"[{viewInfo.ViewID}] {viewInfo.Type} is returnable view ? {FlagReturnableView}");
            return FlagReturnableView;
        }

        /// <summary>
        /// When TTS is on, the timeout is tripled, so an input of 5000 becomes 15000. The timer is
        /// created and hooked once; later calls only change its interval and restart it.
        /// </summary>
        public void SetTimeout(uint timeout)
        {
            bool isTTSOn = VconfKeyUtil.IsTTSOn();
            uint resultTimeout = isTTSOn ? timeout * 3 : timeout;
            ArtLog.E($"Set timeout. input [{timeout}] TTS [{isTTSOn}] ---> [{resultTimeout}]");
            if (timeoutTimer == null)
            {
                timeoutTimer = new Timer(resultTimeout);
                timeoutTimer.Tick += OnTimeoutTimerTicked;
            }
            else
            {
                timeoutTimer.Interval = resultTimeout;
            }
            timeoutTimer.Start();
        }

        /// <summary>
        /// Restarts the countdown only if SetTimeout has created the timer; otherwise it does
        /// nothing.
        /// </summary>
        public void ResetTimeout()
        {
            ArtLog.E($"Reset timeout [{timeoutTimer?.Interval}]");

            if (timeoutTimer == null)
            {
                return;
            }
            timeoutTimer.Start();
        }

        public void StopTimeout()
        {
            ArtLog.E($"Stop timeout [{timeoutTimer?.Interval}]");

            if (timeoutTimer == null)
            {
                return;
            }
            timeoutTimer.Stop();
        }

        /// <summary>
        /// Detaches the tick handler before disposing, so a later SetTimeout creates and hooks a
        /// new timer. Hide and Dispose both call this.
        /// </summary>
        public void UnsetTimeout()
        {
            if (timeoutTimer == null)
            {
                return;
            }

            ArtLog.E("Unset timeout");

            timeoutTimer.Tick -= OnTimeoutTimerTicked;
            UIUtil.DisposeAndEraseTimer(ref timeoutTimer);
        }

        protected abstract bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus);

        protected abstract void CreateRootLayout(Window window);

        protected abstract void DisposeRootLayout();

        protected virtual void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            if (viewInfo == null)
            {
                throw new ArgumentNullException("ViewInfo is null");
            }
        }

        /// <summary>
        /// Returning false means the NUI timer does not keep repeating after this tick; an override
        /// can return true to keep it running.
        /// </summary>
        protected virtual bool OnTimeoutTimerTicked(object source, Timer.TickEventArgs e)
        {
            ArtLog.I("Timeout timer ticked.");
            return false;
        }

        /// <summary>
        /// The Request methods below do not change views themselves. Each packs this view's info,
        /// or the target's, into an event sent to ViewControl, or to MainControl for black-window
        /// handling.
        /// </summary>
        protected void RequestCreateView(ViewInfo info)
        {
            ArtLog.E($"RequestCreateView. Current View : [{viewInfo.ViewID}] {viewInfo.Type} / New View : [{info.Type}]");
            CreateViewEventArgs e = new CreateViewEventArgs(info);
            UIEventManager.Instance.SendEvent(e, typeof(ViewControl));
        }

        protected void RequestSwitchView(ViewInfo info)
        {
            ArtLog.E($"RequestSwitchView. Current View : [{viewInfo.ViewID}] {viewInfo.Type} / New View : [{info.Type}]");
            SwitchViewEventArgs e = new SwitchViewEventArgs(info, viewInfo);
            UIEventManager.Instance.SendEvent(e, typeof(ViewControl));
        }

        protected void RequestDestroyView(bool isReturnCase = true)
        {
            ArtLog.E($"RequestDestroyView. Current View : [{viewInfo.ViewID}] {viewInfo.Type}");
            DestroyViewEventArgs e = new DestroyViewEventArgs(viewInfo, isReturnCase);
            UIEventManager.Instance.SendEvent(e, typeof(ViewControl));
        }

        protected void RequestDestroyOtherView(ViewInfo info, bool isReturnCase = true)
        {
            ArtLog.E($"RequestDestroyOtherView. Current View : [{viewInfo.ViewID}] {viewInfo.Type} / Destroy View : [{info.Type}]");
            DestroyViewEventArgs e = new DestroyViewEventArgs(info, isReturnCase);
            UIEventManager.Instance.SendEvent(e, typeof(ViewControl));
        }

        protected void RequestBlackWindHandling(bool needToShow = true)
        {
            ArtLog.E($"RequestBlackWindHandling. Current View : [{viewInfo.ViewID}] {viewInfo.Type}, needToShow : {needToShow}");
            HandleBlackWindViewEventArgs e = new HandleBlackWindViewEventArgs(viewInfo, needToShow);
            UIEventManager.Instance.SendEvent(e, typeof(MainControl));
        }

        /// <summary>
        /// Returning true marks the touch as consumed by the root layout.
        /// </summary>
        protected virtual bool RootLayoutTouchEventHandler(object source, View.TouchEventArgs e)
        {
            return true;
        }
    }
}
