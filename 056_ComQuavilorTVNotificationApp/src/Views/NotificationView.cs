using System;
using Tizen.NUI.BaseComponents;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp.Views
{
    /// <summary>
    /// A view of the app (banner, centre, settings popup) as the ViewManager keeps it: created
    /// when shown, destroyed once; it hears of notification changes, its hide timeout, the Exit
    /// and Back keys, and gets the focus when it is on top.
    /// </summary>
    internal abstract class NotificationView
    {
        private readonly bool takesFocus;
        private int hideTime;
        private bool destroyed = false;

        /// <summary>When it was shown, in milliseconds since 1970.</summary>
        protected long creationTime;

        /// <param name="name">The view's name (one view of a name at a time).</param>
        /// <param name="hideTime">Milliseconds it stays when nothing happens; 0 for ever.</param>
        /// <param name="takesFocus">Whether it takes the focus when it is on top.</param>
        protected NotificationView(string name, int hideTime, bool takesFocus)
        {
            Name = name;
            this.hideTime = hideTime;
            this.takesFocus = takesFocus;
        }

        public string Name { get; }

        public bool IsDestroyed => destroyed;

        /// <summary>Setting it restarts the countdown when the view is on top.</summary>
        public int HideTime
        {
            get => hideTime;
            set
            {
                hideTime = value;
                if (!destroyed && ViewManager.Instance.Current == this)
                {
                    ViewManager.Instance.HideTimer.StartTimer();
                }
            }
        }

        public abstract View GetUIView();

        internal void Create()
        {
            creationTime = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            OnCreate();
        }

        public void Destroy(object hint)
        {
            if (destroyed)
            {
                return;
            }
            destroyed = true;
            OnDestroy(hint);
            ViewManager.Instance.OnViewDestroyed(this);
        }

        public void Pause()
        {
            if (!destroyed)
            {
                OnPause();
            }
        }

        public void Update()
        {
            if (!destroyed)
            {
                OnUpdate();
            }
        }

        public void SetFocus()
        {
            if (takesFocus && !destroyed)
            {
                OnFocusGained();
            }
        }

        public virtual void OnNotificationAdded(NotificationInfo info)
        {
        }

        public virtual void OnNotificationUpdated(NotificationInfo info)
        {
        }

        public virtual void OnNotificationDeleted(int uid)
        {
        }

        public virtual void OnTimeOut()
        {
            Destroy(null);
        }

        public virtual void OnExitKeyReceived(string key)
        {
            Destroy(null);
        }

        protected virtual void OnCreate()
        {
        }

        protected virtual void OnDestroy(object hint)
        {
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnPause()
        {
            Destroy(null);
        }

        protected virtual void OnFocusGained()
        {
        }
    }
}
