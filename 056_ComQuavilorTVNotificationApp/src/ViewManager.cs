using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.NUI;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.Views;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// The views the app shows (banner, centre, settings popup), the last one on top: it gets the
    /// Exit and Back keys and its hide timer; notification changes go to every view.
    /// </summary>
    internal class ViewManager
    {
        private static readonly string[] UsedKeys = { "XF86Back", "XF86Exit" };

        public static ViewManager Instance { get; } = new ViewManager();

        private readonly List<NotificationView> views = new List<NotificationView>();

        private ViewManager()
        {
            HideTimer = new HideTimerHandler(this);
        }

        /// <summary>Hides the top view when its HideTime has passed.</summary>
        public HideTimerHandler HideTimer { get; }

        public int ViewCount => views.Count;

        public NotificationView Current => views.LastOrDefault();

        public IEnumerable<NotificationView> GetViews() => views;

        public NotificationView Find(string name) => views.FirstOrDefault(v => v.Name == name);

        /// <summary>Shows the view on top of the others.</summary>
        public void Show(NotificationView view)
        {
            views.Add(view);
            view.Create();
            HideTimer.StartTimer();
        }

        public void RemoveAll()
        {
            foreach (var view in views.ToList().AsEnumerable().Reverse())
            {
                view.Destroy(null);
            }
            views.Clear();
            HideTimer.Stop();
        }

        /// <summary>A destroyed view leaves; the one under it gets the focus again.</summary>
        internal void OnViewDestroyed(NotificationView view)
        {
            bool wasCurrent = Current == view;
            views.Remove(view);
            if (wasCurrent)
            {
                HideTimer.StartTimer();
                Current?.SetFocus();
            }
        }

        /// <summary>Exit and Back reach the app even while another app has the focus.</summary>
        public void RegisterUsedKeys()
        {
            if (AppStatus.FlagKeyGrab)
            {
                return;
            }
            foreach (var key in UsedKeys)
            {
                TVWindow.GrabKey(Window.Instance, key, TVKeyGrabModes.TopAndGet);
            }
            Window.Instance.KeyEvent += OnWindowKeyEvent;
            AppStatus.FlagKeyGrab = true;
        }

        /// <summary>A new notification: the banner or the centre takes it, else a banner shows it.</summary>
        public void OnNotificationAdded(NotificationInfo info)
        {
            var target = Find("Banner") ?? Find("Center");
            if (target != null)
            {
                target.OnNotificationAdded(info);
                return;
            }
            NotificationApp.Instance.ShowBanner(info);
        }

        public void OnNotificationUpdated(NotificationInfo info)
        {
            foreach (var view in views.ToList())
            {
                view.OnNotificationUpdated(info);
            }
        }

        public void OnNotificationDeleted(int uid)
        {
            foreach (var view in views.ToList())
            {
                view.OnNotificationDeleted(uid);
            }
        }

        private void OnWindowKeyEvent(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || !UsedKeys.Contains(e.Key.KeyPressedName))
            {
                return;
            }
            NotiLogger.Info("key " + e.Key.KeyPressedName);
            Current?.OnExitKeyReceived(e.Key.KeyPressedName);
        }

        internal class HideTimerHandler
        {
            private readonly ViewManager manager;
            private Timer timer;

            public HideTimerHandler(ViewManager manager)
            {
                this.manager = manager;
            }

            /// <summary>(Re)starts the countdown of the top view; a view without HideTime stays.</summary>
            public void StartTimer()
            {
                Stop();
                var view = manager.Current;
                if (view == null || view.HideTime <= 0)
                {
                    return;
                }
                timer = new Timer((uint)view.HideTime);
                timer.Tick += (s, e) =>
                {
                    timer = null;
                    if (manager.Current == view)
                    {
                        NotiLogger.Info("hide timeout of " + view.Name);
                        view.OnTimeOut();
                    }
                    return false;
                };
                timer.Start();
            }

            public void Stop()
            {
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    timer = null;
                }
            }
        }
    }
}
