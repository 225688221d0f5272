using System;
using Tizen.Applications;
using Tizen.Applications.Notifications;

namespace Com.Quavilor.TV.NotificationApp.Tests
{
    /// <summary>
    /// Checks the app runs on request ("testtest", "tomato", "view=banner"): test notifications it
    /// posts itself, which then show as any other, and its state for the test tool.
    /// </summary>
    internal class Test
    {
        public static Test Instance { get; } = new Test();

        private Test()
        {
        }

        /// <summary>The app's state for the test tool, in the log.</summary>
        public void TomatoTest()
        {
            NotiLogger.Info($"[Tomato] status:{AppStatus.CurrentStatus} views:{ViewManager.Instance.ViewCount} notifications:{NotificationDataProvider.GetNotificationCount()} services:{NotificationSetting.Services.Count}");
        }

        public void SendDummyNotification()
        {
            Post("Dummy notification", "This is a dummy notification.", 1, 0, null);
        }

        /// <summary>A notification whose button plays a video.</summary>
        public void TestVideoNotification()
        {
            var play = new AppControl { Operation = AppControlOperations.View, Mime = "video/*" };
            Post("Video notification", "Select Play to watch the video.", 1, 0, play);
        }

        /// <summary>
        /// A banner of the kind the app control asks for: "title", "text", "button_num" (0 to 3,
        /// default 2), "timeout" (seconds).
        /// </summary>
        public void SendBannerViewTestNotification(ReceivedAppControl appControl)
        {
            var extra = appControl.ExtraData;
            extra.TryGet("title", out string title);
            extra.TryGet("text", out string text);
            int buttonNum = extra.TryGet("button_num", out string num) && int.TryParse(num, out int n) ? Math.Clamp(n, 0, 3) : 2;
            int timeout = extra.TryGet("timeout", out string sec) && int.TryParse(sec, out int t) ? t : 0;
            NotiLogger.Info($"[BannerView Type Check] buttons:{buttonNum} timeout:{timeout}");
            Post(title ?? "Banner test", text ?? "Banner view test notification", buttonNum, timeout, null);
        }

        private static void Post(string title, string content, int buttonNum, int timeout, AppControl firstAction)
        {
            try
            {
                var notification = new Notification { Title = title, Content = content, Tag = "test" };
                var style = new Notification.ActiveStyle();
                for (int idx = 0; idx < buttonNum; idx++)
                {
                    style.AddButtonAction(new Notification.ButtonAction
                    {
                        Index = (ButtonIndex)idx,
                        Text = "Button " + (idx + 1),
                        Action = idx == 0 ? firstAction : null,
                    });
                }
                style.SetHideTimeout(timeout);
                notification.AddStyle(style);
                NotificationManager.Post(notification);
            }
            catch (Exception e)
            {
                NotiLogger.Error("Failed to post a test notification:" + e.Message);
            }
        }
    }
}
