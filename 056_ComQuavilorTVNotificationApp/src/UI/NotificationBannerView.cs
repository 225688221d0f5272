/*
 * Shows one notification as a banner: its contents and, when more than one notification is
 * counted, a view-all button below them. Appear and Disappear fade Opacity through a single
 * Animation that is replaced on each call. PopupEvent reports the fade milestones and forwards
 * button presses from the contents with their index. RequestHide only raises HideReady, so the
 * listener decides whether and when to call Disappear.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using NotificationAppTextResources;
using Com.Quavilor.TV.NotificationApp.Models;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// The banner of one notification: its contents and, while more than one notification is
    /// listed, the view-all button (to the centre). It fades in (then PopupShow) and, asked to
    /// hide, says HideReady; Disappear fades it out (PopupHiddenStarted, PopupHiddenFinished).
    /// </summary>
    internal class NotificationBannerView : Layout
    {
        /// <summary>
        /// Both fades take 300 ms.
        /// </summary>
        private const int AniDurationMs = 300;

        private NotificationInfo notification;
        private ButtonBasicText viewAllButton = null;
        /// <summary>
        /// Holds the one animation that is running or last run. Play stops and disposes it before
        /// starting the next one.
        /// </summary>
        private Animation animation = null;

        public NotificationBannerContents contents;
        public bool isFirstEntered = true;

        public event EventHandler<PopupEventArgs> PopupEvent;
        public event Action ViewAllButtonClick;
        public event Action HideReady;

        public NotificationBannerView(NotificationInfo info) : base(LayoutTypes.Vertical)
        {
            Name = "NotificationBannerView";
            UnitSize = new UnitSize(58, 32);
            LayoutParam.ItemGap = 1;
            LayoutParam.Padding = new Padding() { All = 1 };
            // contents must exist before Notification is assigned, because the setter passes the
            // new value to contents.Update.
            contents = new NotificationBannerContents();
            contents.ButtonPressed += index => PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.ButtonPressed, index));
            Add(contents);
            Notification = info;
        }

        public NotificationInfo Notification
        {
            get => notification;
            set
            {
                notification = value;
                contents.Update(value);
            }
        }

        /// <summary>
        /// Set to true as soon as Disappear starts and back to false only in the fade-out's
        /// Finished handler.
        /// </summary>
        public bool IsDisappearAniPlaying { get; private set; } = false;

        public bool HasViewAllButton => viewAllButton != null;

        /// <summary>With more than one notification listed, the view-all button shows their number.</summary>
        public void CreateOrUpdateViewAllButton(int count)
        {
            // For example, a count of 3 creates the button the first time and labels it with the
            // notification text followed by " (3)". Later calls only relabel it. A count of 1 or 0
            // removes it.
            if (count > 1)
            {
                if (viewAllButton == null)
                {
                    viewAllButton = new ButtonBasicText("C_ButtonBasicText_01", "ViewAllButton") { UnitSize = new UnitSize(56, 5) };
                    viewAllButton.Execute += (s, e) => ViewAllButtonClick?.Invoke();
                    Add(viewAllButton);
                }
                viewAllButton.Text = $"{Resources.TV_SID_CMS_NOTIFICATION} ({count})";
            }
            else if (viewAllButton != null)
            {
                // The field is reset to null, so HasViewAllButton turns false and a later count
                // above 1 builds a new button.
                viewAllButton.UnparentAndDispose();
                viewAllButton = null;
            }
            UpdateLayout();
        }

        public void Appear()
        {
            // Opacity is reset to 0 first, so the fade-in always starts from invisible even if the
            // banner was showing.
            Opacity = 0.0f;
            Play(1.0f, () => PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.PopupShow)));
        }

        public void RequestHide()
        {
            // Nothing is hidden here. Hiding happens only when the listener calls Disappear.
            HideReady?.Invoke();
        }

        public void Disappear()
        {
            // PopupHiddenStarted is raised before the fade begins, and PopupHiddenFinished only
            // after the animation finishes.
            IsDisappearAniPlaying = true;
            PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.PopupHiddenStarted));
            Play(0.0f, () =>
            {
                IsDisappearAniPlaying = false;
                PopupEvent?.Invoke(this, new PopupEventArgs(PopupEventArgs.EventType.PopupHiddenFinished));
            });
        }

        private void Play(float opacity, Action finished)
        {
            // Stopping the previous animation first keeps two fades from driving Opacity at once,
            // for example when Disappear follows Appear within 300 ms.
            animation?.Stop();
            animation?.Dispose();
            animation = new Animation(AniDurationMs);
            animation.AnimateTo(this, "Opacity", opacity);
            animation.Finished += (s, e) => finished();
            animation.Play();
        }
    }
}
