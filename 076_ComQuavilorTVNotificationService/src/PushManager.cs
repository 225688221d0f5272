using System;
using Tizen.Messaging.Push;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Connects the service to the push service and hands each push's data on as a notification
    /// message. Registration with the push server happens once the connection reports the app as
    /// unregistered; IsCompleteRegisterPush becomes true when it is registered, and a failure is
    /// reported through NotiReceivedError.
    /// </summary>
    class PushManager
    {
        /// <summary>True once the push connection is registered; the exit check waits for it.</summary>
        public static bool IsCompleteRegisterPush { get; private set; } = false;

        public event Action<string> NotiReceivedEvent;
        public event Action<string> NotiReceivedError;

        private bool connected = false;

        public void PushConnect()
        {
            if (connected)
            {
                ComUtil.LOGI("already connected");
                return;
            }

            try
            {
                // Handlers first, so the first state change is not missed.
                PushClient.StateChanged += OnStateChanged;
                PushClient.NotificationReceived += OnNotificationReceived;
                PushClient.PushServiceConnect(Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId);
                connected = true;
                ComUtil.LOGI("push connected");
            }
            catch (Exception e)
            {
                ComUtil.LOGE("failed to connect push:" + e.Message);
                PushClient.StateChanged -= OnStateChanged;
                PushClient.NotificationReceived -= OnNotificationReceived;
                NotiReceivedError?.Invoke(e.Message);
            }
        }

        public void PushDisconnect()
        {
            if (!connected)
            {
                return;
            }

            PushClient.StateChanged -= OnStateChanged;
            PushClient.NotificationReceived -= OnNotificationReceived;
            try
            {
                PushClient.PushServiceDisconnect();
            }
            catch (Exception e)
            {
                ComUtil.LOGE("failed to disconnect push:" + e.Message);
            }
            connected = false;
            ComUtil.LOGI("push disconnected");
        }

        private void OnStateChanged(object sender, PushConnectionStateEventArgs e)
        {
            ComUtil.LOGI("push state:" + e.State);
            switch (e.State)
            {
                case PushConnectionStateEventArgs.PushState.Registered:
                    IsCompleteRegisterPush = true;
                    // Pushes that arrived while the service was not running come now.
                    PushClient.GetUnreadNotifications();
                    break;
                case PushConnectionStateEventArgs.PushState.Unregistered:
                    RegisterPush();
                    break;
                case PushConnectionStateEventArgs.PushState.StateError:
                    NotiReceivedError?.Invoke(e.Error ?? "push state error");
                    break;
            }
        }

        private async void RegisterPush()
        {
            try
            {
                ServerResponse response = await PushClient.PushServerRegister();
                ComUtil.LOGI("push register result:" + response.ServerResult + " " + response.ServerMessage);
                if (response.ServerResult != ServerResponse.Result.Success)
                {
                    NotiReceivedError?.Invoke("push register failed: " + response.ServerResult);
                }
            }
            catch (Exception e)
            {
                NotiReceivedError?.Invoke("push register failed: " + e.Message);
            }
        }

        private void OnNotificationReceived(object sender, PushMessageEventArgs e)
        {
            ComUtil.LOGI("push received");
            // The notification is in the push's app data; a push with none carries nothing to post.
            if (string.IsNullOrEmpty(e.AppData))
            {
                ComUtil.LOGE("push without app data:" + e.Message);
                return;
            }
            NotiReceivedEvent?.Invoke(e.AppData);
        }
    }
}
