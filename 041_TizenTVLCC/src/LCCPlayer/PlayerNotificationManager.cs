/*
 * Posts system notifications through the Tizen notification API and routes the user's reaction
 * back to per-notification callbacks, tracking each shown notification by its title. Every button,
 * and every way the notification can be hidden, carries an AppControl aimed back at this
 * application. Its extra data maps the prefix plus the title to OK, CANCEL or EXIT. Received
 * AppControls go to OnAppControlReceived, which runs the OK or cancel callback at once, or for
 * EXIT marks the entry for delayed removal. Pending entries are finished only by
 * UpdatePendingDelete, reached from OnAppControlReceived and from Update, so without further
 * AppControls a hide reaches its cancel callback only through a later Update call.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.LCC.Common;

namespace Tizen.TV.LCC.LCCPlayer
{
    using Log = Tizen.TV.LCC.Common.Log;

    public class PlayerNotificationManager
    {
        /// <summary>
        /// Extra-data keys are this prefix followed by the notification title; OnAppControlReceived
        /// recovers the title by stripping the prefix.
        /// </summary>
        static readonly string BUTTON_EVENT_PREFIX = "PlayerNotificationManager_Button_";
        static readonly string BUTTON_OK = "OK";
        static readonly string BUTTON_CANCEL = "CANCEL";
        static readonly string BUTTON_EXIT = "EXIT";

        /// <summary>
        /// One tracked notification. isDel and pendingStartCount are set together when an EXIT
        /// arrives; pendingStartCount holds Environment.TickCount, in milliseconds, at that moment.
        /// </summary>
        internal class NotificationInfo
        {
            public string title;
            public string content;
            public Action<string, string> okAction = null;
            public Action<string, string> cancelAction = null;

            public bool isDel = false;
            public int pendingStartCount = 0;
        }
        /// <summary>
        /// Milliseconds an EXIT-marked entry waits before it is removed and its cancel callback
        /// runs. An OK or CANCEL for the same title that arrives within this time removes the entry
        /// first, so the delayed cancel never fires.
        /// </summary>
        static readonly int PENDING_TIME = 300;

        /// <summary>
        /// Titles are unique in this list because ShowNotification refuses a title already present.
        /// Entries leave only through an OK, a CANCEL or an expired EXIT.
        /// </summary>
        private List<NotificationInfo> currShowNotifications = new List<NotificationInfo>();

        /// <summary>
        /// A title still in the list is rejected with a log line, even if its content differs. The
        /// entry is added only after Post returns, so a failed post leaves nothing tracked and the
        /// same title can be tried again. hideTime and removeTime go unchanged to SetRemoveTime,
        /// with auto-remove turned off.
        /// </summary>
        public void ShowNotification(
            string title,
            string content,
            bool needButton = false,
            Action<string, string> okAction = null,
            Action<string, string> cancelAction = null,
            int hideTime = 100,
            int removeTime = 10
          )
        {
            Log.E($"ShowNotification({title}, {content}, {needButton}");

            if (currShowNotifications.Find(x => x.title == title) != null)
            {
                // 이미 Notification이 보여지고 있는 상태 
                Log.E("Same Notification already show state " + title + ", " + content);
                return;
            }

            try
            {

                Tizen.Applications.Notifications.Notification noti = new Tizen.Applications.Notifications.Notification
                {
                    Title = title,
                    Content = content
                };

                using (Tizen.Applications.Notifications.Notification notification = noti)
                {
                    var buttonStyle = new Tizen.Applications.Notifications.Notification.ActiveStyle();
                    if (needButton)
                    {
                        buttonStyle.AddButtonAction(CreateButtonAction(title, BUTTON_OK, Tizen.Applications.Notifications.ButtonIndex.First));
                        buttonStyle.AddButtonAction(CreateButtonAction(title, BUTTON_CANCEL, Tizen.Applications.Notifications.ButtonIndex.Second));
                    }

                    Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl
                    {
                        ApplicationId = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId
                    };
                    // The same EXIT AppControl serves external, timeout and user hides, so all
                    // three are handled alike when they come back.
                    appControl.ExtraData?.Add(BUTTON_EVENT_PREFIX + title, BUTTON_EXIT);

                    buttonStyle.HiddenByExternalAction = appControl;
                    buttonStyle.HiddenByTimeoutAction = appControl;
                    buttonStyle.HiddenByUserAction = appControl;

                    buttonStyle.SetRemoveTime(hideTime, removeTime);
                    buttonStyle.IsAutoRemove = false;

                    notification.AddStyle(buttonStyle);
                    notification.IsVisible = true;
                    Tizen.Applications.Notifications.NotificationManager.Post(notification);

                    currShowNotifications.Add(new NotificationInfo
                    {
                        title = title,
                        content = content,
                        okAction = okAction,
                        cancelAction = cancelAction
                    });
                }
            }
            catch (Exception e)
            {
                Log.E(e.ToString());
            }
        }

        /// <summary>
        /// Keys without the prefix, or with nothing after it, are skipped, so a notification with
        /// an empty title never gets callbacks. Each matching key's value decides the action. For
        /// OK and CANCEL the tracked entry is removed before its callback runs, so a callback may
        /// show a notification with the same title again. Pending deletes are checked once all keys
        /// are handled.
        /// </summary>
        public void OnAppControlReceived(Tizen.Applications.AppControlReceivedEventArgs e)
        {
            if (e.ReceivedAppControl == null)
            {
                return;
            }

            if (e.ReceivedAppControl.ExtraData == null)
            {
                return;
            }

            foreach (var key in e.ReceivedAppControl.ExtraData.GetKeys())
            {
                if (key.Length <= BUTTON_EVENT_PREFIX.Length)
                {
                    continue;
                }

                if (key.Substring(0, BUTTON_EVENT_PREFIX.Length) != BUTTON_EVENT_PREFIX)
                {
                    continue;
                }

                string buttonTitle = key.Substring(BUTTON_EVENT_PREFIX.Length, key.Length - BUTTON_EVENT_PREFIX.Length);
                string buttonType = e.ReceivedAppControl.ExtraData.Get(key).ToString();

                var noti = currShowNotifications.Find(x => x.title == buttonTitle);
                if (noti == null)
                {
                    continue;
                }

                if (buttonType == BUTTON_EXIT)
                {
                    Log.E("Notification Pending Exit : " + buttonTitle + " - " + buttonType);
                    noti.isDel = true;
                    // EXIT only timestamps the entry; removal and the cancel callback wait for
                    // UpdatePendingDelete once PENDING_TIME has passed.
                    noti.pendingStartCount = Environment.TickCount;
                }

                if (buttonType == BUTTON_OK)
                {
                    Log.E("Notification OK : " + buttonTitle + " - " + buttonType);
                    currShowNotifications.Remove(noti);
                    noti.okAction?.Invoke(noti.title, noti.content);
                }
                else if (buttonType == BUTTON_CANCEL)
                {
                    Log.E("Notification Cancel : " + buttonTitle + " - " + buttonType);
                    currShowNotifications.Remove(noti);
                    noti.cancelAction?.Invoke(noti.title, noti.content);
                }
            }

            UpdatePendingDelete();
        }

        public void Update()
        {
            UpdatePendingDelete();
        }

        /// <summary>
        /// Builds one button whose AppControl reopens this application with prefix plus title
        /// mapped to the button name, which is also the button text. For example, title Save and OK
        /// give key PlayerNotificationManager_Button_Save with value OK.
        /// </summary>
        private Tizen.Applications.Notifications.Notification.ButtonAction CreateButtonAction(string title, string button, Tizen.Applications.Notifications.ButtonIndex buttonIndex)
        {
            Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl
            {
                ApplicationId = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId
            };
            appControl.ExtraData?.Add(BUTTON_EVENT_PREFIX + title, button);

            var ret = new Tizen.Applications.Notifications.Notification.ButtonAction
            {
                Index = buttonIndex,
                Text = button,
                Action = appControl
            };
            return ret;
        }

        private void UpdatePendingDelete()
        {
            for (int i = 0; i < currShowNotifications.Count; i++)
            {
                NotificationInfo noti = currShowNotifications[i];
                if (noti.isDel == false)
                {
                    continue;
                }

                // For example, an entry marked at tick 10000 stays at tick 10300 and is removed at
                // tick 10301 or later.
                if (Environment.TickCount - noti.pendingStartCount > PENDING_TIME)
                {
                    Log.E("Notification Cancel By User : " + noti.title + " - " + noti.content);
                    // Removal comes before the callback, and i is decremented so the element
                    // shifted into slot i is not skipped.
                    currShowNotifications.RemoveAt(i);
                    noti.cancelAction?.Invoke(noti.title, noti.content);

                    i--;
                }

            }
        }
    }
}
