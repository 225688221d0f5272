using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>The notification service (076) and the notification app (056), sharing the platform's notification store.</summary>
    public class NotificationTests
    {
        /// <summary>A push to the service becomes notification 1; the app launched for it shows its banner, which hides after the push's timeout, and the app then exits.</summary>
        [Fact]
        public void APushBecomesANotificationTheAppShows()
        {
            string root = Run.NewRoot();
            string store = "notification.store=" + Path.Combine(root, "store.json");
            var service = Run.Start("076", new string[0], new[] { "appid=com.quavilor.tv.notification-serviceapp", store },
                "wait 300\nevent push \"appData={'serviceId':'com.example.sender','title':'Hello','message':'From a push','timeout':1,'buttons':[{'text':'Open','appId':'com.example.sender'}]}\"\nuntil notification: posted 1\n");
            Assert.Contains("notification: posted 1 app=com.quavilor.tv.notification-serviceapp", service.Out);

            var app = Run.Start("056", new[] { "NOTIFICATION_PRIVATE_ID=1" }, new[] { "appid=com.quavilor.tv.notification-app", store },
                "wait 500\ndump\nuntil Try Exit\n");
            Assert.Contains("text=\"Hello\"", app.Out);
            Assert.Contains("ButtonBasicText \"BannerButton0\"", app.Out);
            Assert.Contains("notification: event 1 HiddenByTimeout", app.Out);
            Assert.Contains("Try Exit", app.Err);
        }

        /// <summary>Exit on a banner deletes its notification; with nothing left to show the app exits by itself.</summary>
        [Fact]
        public void ExitOnTheBannerDeletesItsNotification()
        {
            var app = Run.Start("056", new[] { "view=banner", "title=Test", "button_num=0" }, new[] { "appid=com.quavilor.tv.notification-app" },
                "wait 1500\nkey XF86Exit\nuntil Try Exit\n");

            Assert.Contains("notification: posted 1 app=com.quavilor.tv.notification-app tag=test title=Test", app.Out);
            Assert.Contains("notification: event 1 DeleteNotification\nnotification: deleted 1\n", app.Out.Replace("\r", ""));
            Assert.Contains("Try Exit", app.Err);
        }
    }
}
