/*
 * Posts two kinds of system notification with buttons, and handles the user's response to the
 * first kind. ShowIRDeviceDetectionNoti stores the focused view and launch flag in static fields,
 * subscribes IRDeviceDetectionResponseReceived to NotificationManager.ResponseReceived, and posts
 * the notification. The handler later reads those fields to open a registration popup, or it exits
 * the application. Every path through the handler unsubscribes it. ShowIRDeviceRegisteredNoti only
 * posts a notification whose first button carries an AppControl; no response is handled for it
 * here.
 */
using System;
using Tizen.Applications;
using Tizen.Applications.Notifications;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using SmartThingsPartialApp;
using SmartThingsPartialApp.Common;
using static SmartThingsAppResources.TextResources.Resources;
using AppCommon = SmartThingsPartialApp.Common.AppUtil;
using SmartThingsPartialApp.STComponent.Popups;
using System.Reactive.Linq;
using TextRes = SmartThingsAppResources.TextResources.Resources;
using Notification = Tizen.Applications.Notifications.Notification;
using SmartThingsPartialApp.SmartThingsCore.IRDeviceManager;
using Application = Tizen.Applications.Application;
using FocusView = Tizen.NUI.FocusManager;

namespace SmartThingsPartialApp.NotiManager
{
    class NotiManager
    {
        /// <summary>
        /// Copied from the caller in ShowIRDeviceDetectionNoti and passed to each popup as
        /// appRunning.
        /// </summary>
        internal static bool appLaunched = true;
        /// <summary>
        /// Set to true when the detection notification is shown, and set back to false only in
        /// ExitApp.
        /// </summary>
        internal static bool IsIRNotiVisible = false;
        /// <summary>
        /// Captured before posting so that either popup opened from the response gets the view that
        /// had focus.
        /// </summary>
        private static View prevFocusedView = null;

        public static void ShowIRDeviceDetectionNoti(bool _appLaunched)
        {
            Logger.Start();
            prevFocusedView = FocusView.Instance.GetCurrentFocusView();
            IsIRNotiVisible = true;
            appLaunched = _appLaunched;

            string title = AppCommon.GetSTNameText();
            // Fills "{0}" with the detected device name and "{1}" with the product-type text. If
            // the resource string is null, the whole chain gives null, and content then becomes
            // just "\n" plus the next line.
            string content = TextRes.TV_SID_DEVICEGRAPH_MIX_CANOV_BRAND_FOUND_CONTROL_DEVICE?.Replace("{0}", IRManager.GetInstance().GetDeviceName()).Replace("{1}", AppCommon.GetProductTypeOSD());
            content += "\n";
            content += TextRes.TV_SID_DEVICEGRAPH_NOT_DEVICE_WANT_SELECT_BUTTON;

            Notification notification = CreateNotification(title, content);
            Notification.ActiveStyle activeStyle = new Notification.ActiveStyle();
            activeStyle.SetRemoveTime(100, 100);
            activeStyle.IsAutoRemove = false;
            activeStyle.AddButtonAction(new Notification.ButtonAction()
            {
                Text = SID_REGISTER,
                Action = null,
                Index = ButtonIndex.First
            });
            activeStyle.AddButtonAction(new Notification.ButtonAction()
            {
                Text = TextRes.TV_SID_DEVICEGRAPH_REGISTER_MANUALLY,
                Action = null,
                Index = ButtonIndex.Second
            });
            activeStyle.AddButtonAction(new Notification.ButtonAction()
            {
                Text = TextRes.COM_SID_CLOSE,
                Action = null,
                Index = ButtonIndex.Third
            });

            notification.AddStyle(activeStyle);
            // Subscribed before posting so that a response arriving right after Post is not
            // missed.
            NotificationManager.ResponseReceived += IRDeviceDetectionResponseReceived;
            NotificationManager.Post(notification);
            // The notification object is released right after posting; the handler works only from
            // the response event args and the static fields.
            notification.Dispose();
            Logger.End();
        }

        private static Notification CreateNotification(string title, string content)
        {
            return new Notification()
            {
                Title = title,
                Content = content,
                TimeStamp = DateTime.Now,
                IsVisible = true
            };
        }

        private static void IRDeviceDetectionResponseReceived(object sender, NotificationResponseEventArgs e)
        {
            Logger.Info($"SupportNotificationReceived EventType ={e.EventType}");
            // Primary opens the device-control popup, BodyCenter opens manual registration, and
            // Close or any other event type exits the application.
            switch (e.EventType)
            {
                case NotificationResponseEventType.Primary:
                    // With an empty device list there is nothing to control, so the application
                    // exits and no popup is opened.
                    if (IRManager.GetInstance().GetDeviceList().Count == 0)
                    {
                        ExitApp();
                        return;
                    }
                    // Starts at index 0 of the device list.
                    new IRControlPopup(0, IRManager.GetInstance().GetDeviceList(), prevFocusedView)
                    {
                        appRunning = appLaunched
                    }.Activate();
                    // Unsubscribing after the popup is opened means later responses no longer
                    // reach this handler.
                    RemoveIRDeviceDetectionResponse();
                    break;
                case NotificationResponseEventType.BodyCenter:
                    new ManualIRRegisterPopup(prevFocusedView)
                    {
                        appRunning = appLaunched
                    }.Activate();
                    RemoveIRDeviceDetectionResponse();
                    break;
                case NotificationResponseEventType.Close:
                    ExitApp();
                    break;
                default:
                    ExitApp();
                    break;
            }
        }

        /// <summary>
        /// With the default true this clears the visibility flag, unsubscribes the handler and
        /// exits the application. A false argument does nothing.
        /// </summary>
        private static void ExitApp(bool appExit = true)
        {
            if (appExit)
            {
                IsIRNotiVisible = false;
                Logger.Info("Exit this app - How?");
                RemoveIRDeviceDetectionResponse();
                Application.Current.Exit();
            }
        }

        private static void RemoveIRDeviceDetectionResponse()
        {
            NotificationManager.ResponseReceived -= IRDeviceDetectionResponseReceived;
        }

        private AppControl GetAppControl(bool manual)
        {
            AppControl appControl = new AppControl()
            {
                ApplicationId = "com.quavilor.tv.digitalbutler-app"
            };
            appControl.ExtraData.Add("type", "IR_Register");
            appControl.ExtraData.Add("LaunchData", manual.ToString());
            return appControl;
        }

        public static void ShowIRDeviceRegisteredNoti(string device_name)
        {
            Logger.Start();
            string title = AppCommon.GetSTNameText();
            // The product name fills "{1}", and the same name fills "{0}" in the first button's
            // text.
            string content = TextRes.TV_SID_DEVICEGRAPH_MIX_CAMAR_REGITERED_CAN_CONTEROL_UR?.Replace("{0}", device_name).Replace("{1}", AppCommon.GetSTNameText());
            Notification notification = CreateNotification(title, content);
            Notification.ActiveStyle activeStyle = new Notification.ActiveStyle();
            activeStyle.SetRemoveTime(30, 30);
            activeStyle.IsAutoRemove = false;
            // Set as the first button's Action; the Close button has no action.
            AppControl appControl = new AppControl()
            {
                ApplicationId = "com.quavilor.tv.digitalbutler-app"
            };
            activeStyle.AddButtonAction(new Notification.ButtonAction()
            {
                Text = TextRes.COM_BDP_SID_FUNCTION_GO_TO_MENU_A_TEXT?.Replace("{0}", AppCommon.GetSTNameText()),
                Action = appControl,
                Index = ButtonIndex.First
            });
            activeStyle.AddButtonAction(new Notification.ButtonAction()
            {
                Text = TextRes.COM_SID_CLOSE,
                Action = null,
                Index = ButtonIndex.Second
            });

            notification.AddStyle(activeStyle);
            NotificationManager.Post(notification);
            notification.Dispose();
            Logger.End();
        }
    }
}
