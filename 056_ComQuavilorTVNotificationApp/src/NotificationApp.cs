using System;
using Tizen.Applications;
using Tizen.Applications.NotificationEventListener;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.Views;

namespace Com.Quavilor.TV.NotificationApp
{
    /// <summary>
    /// The app's screen: the root layout its views go on, and what opens them (banner, centre,
    /// settings popup) and what a user's choice in them does.
    /// </summary>
    internal class NotificationApp
    {
        public static NotificationApp Instance { get; } = new NotificationApp();

        private NotificationApp()
        {
        }

        /// <summary>The layout over the whole window that holds the views.</summary>
        public RootLayout RootView { get; private set; }

        public void Init()
        {
            ComponentEntry.Initialize();
            RootView = new RootLayout(Window.Instance.GetDefaultLayer()) { Name = "NotificationRoot" };
        }

        /// <summary>A banner for the notification, unless it may not show now.</summary>
        public void ShowBanner(NotificationInfo info)
        {
            var banner = new NotificationBanner(info);
            if (!banner.CanShow())
            {
                return;
            }
            ViewManager.Instance.Show(banner);
        }

        /// <summary>The centre replaces a banner; an open centre is brought up to date.</summary>
        public void ShowNotificationCenter()
        {
            ViewManager.Instance.Find("Banner")?.Destroy(null);
            var center = ViewManager.Instance.Find("Center");
            if (center != null)
            {
                center.Update();
                center.SetFocus();
                return;
            }
            ViewManager.Instance.Show(new NotificationCenter());
        }

        public void ShowSettingPopup(string focusTo)
        {
            ViewManager.Instance.Find("Banner")?.Destroy(null);
            ViewManager.Instance.Find("Setting")?.Destroy(null);
            ViewManager.Instance.Show(new NotificationSettingPopup(focusTo));
        }

        /// <summary>
        /// A button of a notification was pressed in a view ("banner", "center"): its sender
        /// hears of it, and its action is launched.
        /// </summary>
        public void PerformNotificationButtonPressedAction(NotificationInfo info, int index, string from)
        {
            if (info == null)
            {
                return;
            }
            NotiLogger.Info($"button {index} of {info.UniqueId} in {from}");
            if (index < info.ButtonNum)
            {
                NotificationDataController.Instance.SendEvent(info, UserEventType.ClickOnButton1 + index);
            }
            Launch(info.GetBtnAction(index));
        }

        /// <summary>The notification itself was selected: its sender hears of it and its action is launched.</summary>
        public void PerformNotificationClickAction(NotificationInfo info)
        {
            if (info == null)
            {
                return;
            }
            NotificationDataController.Instance.SendEvent(info, UserEventType.ClickOnNotification);
            Launch(info.Action);
        }

        /// <summary>The sound of a new notification, when the TV's feedback sounds are on.</summary>
        public void PlayNotiSound()
        {
            var feedback = Tizen.TV.NUI.AudioFeedback.Instance;
            if (feedback.StateAudioFeedbackEnable)
            {
                feedback.Play(Tizen.TV.NUI.AudioFeedback.Pattern.Notification);
            }
        }

        private static void Launch(AppControl action)
        {
            if (action == null || string.IsNullOrEmpty(action.ApplicationId) && string.IsNullOrEmpty(action.Uri))
            {
                return;
            }
            try
            {
                AppControl.SendLaunchRequest(action);
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to launch:" + e.Message);
            }
        }
    }
}
