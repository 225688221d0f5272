/*
 * Builds and posts platform notifications for three events: migration done, an ambient device
 * detected, and an available ambient routine. ShowNotifcation picks a builder by type. Each
 * builder returns a visible Notification carrying an ActiveStyle. The device and routine builders
 * add two buttons whose AppControls target org.tizen.art-app with distinct operations, so the
 * user's choice comes back to the app as an app control launch. Each notification is posted inside
 * a using block and disposed right after posting.
 */
using System;
using System.Collections.Generic;
using ArtAppTextResources;
using Tizen.Applications;
using Tizen.Applications.Notifications;
using Newtonsoft.Json.Linq;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.System;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class NotificationControl
    {
        /// <summary>
        /// The explicit values 0 to 2 are only switched on in ShowNotifcation.
        /// </summary>
        public enum NotificationType
        {
            SendMigrationDone = 0,
            AmbientDeviceDetected = 1,
            AmbientRoutine = 2
        }

        /// <summary>
        /// hideTime and removeTime go straight to SetRemoveTime, and the caller uses the defaults
        /// 100 and 10. No buttons are added, and auto-remove is turned off.
        /// </summary>
        private static Notification CreateMigrationNotification(string title, string content, 
            string icon = null, string thumbnail = null, 
            int buttonCount = 1, int hideTime = 100, int removeTime = 10)
        {
            // Of the three builders, only this one sets a timestamp, taken from the local clock.
            Notification notification = new Notification
            {
                Title = title,
                Content = content,
                Icon = icon,
                SubIcon = thumbnail,
                TimeStamp = DateTime.Now
            };

            Notification.ActiveStyle active_style = new Notification.ActiveStyle();
            active_style.SetRemoveTime(hideTime, removeTime);
            active_style.IsAutoRemove = false;
            notification.AddStyle(active_style);
            notification.IsVisible = true;
            return notification;
        }

        private static Notification CreateDeviceDetectedNotification(string title, string content,
         int buttonCount = 1, int hideTime = 100, int removeTime = 10)
        {
            Notification notification = new Notification
            {
                Title = title,
                Content = content,
            };

            Notification.ActiveStyle active_style = new Notification.ActiveStyle();
            active_style.IsAutoRemove = true;
            // First is the Yes button, so the default action sends the NotificationCancel
            // operation.
            active_style.DefaultButton = ButtonIndex.First;
            active_style.SetRemoveTime(60, 3600);

            // Yes sends NotificationCancel and No sends NotificationClose. Both are app control
            // operations addressed to the app itself.
            AppControl yesDismiss = new AppControl
            {
                ApplicationId = "org.tizen.art-app",
                Operation = "http://quavilor.com/appcontrol/operation/NotificationCancel"
            };

            AppControl noDismiss = new AppControl
            {
                ApplicationId = "org.tizen.art-app",
                Operation = "http://quavilor.com/appcontrol/operation/NotificationClose"
            };

            var button_actions = new[]
            {
                new Notification.ButtonAction {Index = ButtonIndex.First, Text = TextResourceHelper.GetText(TextTypes.Yes), Action = yesDismiss},
                new Notification.ButtonAction {Index = ButtonIndex.Second, Text = TextResourceHelper.GetText(TextTypes.No), Action = noDismiss},
            };

            // Exactly two buttons are added, matching the array length of 2.
            for (int i = 0; i < 2; i++)
            {
                active_style.AddButtonAction(button_actions[i]);
            }

            notification.AddStyle(active_style);
            notification.IsVisible = true;
            return notification;
        }

        private static Notification CreateRoutineNotification(string title, string content, 
            string icon = null, string id = null,
         int buttonCount = 1, int hideTime = 100, int removeTime = 10)
        {
            Notification notification = new Notification
            {
                Title = title,
                Content = content,
                Icon = icon
            };

            Notification.ActiveStyle active_style = new Notification.ActiveStyle();
            active_style.IsAutoRemove = true;
            // The default First button is Skip, so the default action sends SKIP_ROUTINE.
            // RUN_ROUTINE is on the second button.
            active_style.DefaultButton = ButtonIndex.First;
            active_style.SetRemoveTime(60, 3600);

            AppControl skipRoutine = new AppControl
            {
                ApplicationId = "org.tizen.art-app",
                Operation = "SKIP_ROUTINE"
            };

            AppControl runRoutine = new AppControl
            {
                ApplicationId = "org.tizen.art-app",
                Operation = "RUN_ROUTINE",
            };

            // The deeplink JSON names the routine by id and marks that it came from a
            // notification.
            var json = new JObject();
            json.Add("mode", "deeplink");
            json.Add("command", "content");
            json.Add("content_type", "ROUTINE");
            json.Add("id", id);
            json.Add("extra", "notification");

            // Two extra-data entries go to the run button: the JSON text under deeplink, and
            // mode=deeplink.
            var runRoutineExtraDataDictionary = new Dictionary<string, string>();
            runRoutineExtraDataDictionary.Add("deeplink", json.ToString());
            runRoutineExtraDataDictionary.Add("mode", "deeplink");

            foreach (KeyValuePair<string, string> extraData in runRoutineExtraDataDictionary)
            {
                // The null-conditional skips the add when ExtraData is null, leaving the run
                // action without the deeplink.
                runRoutine.ExtraData?.Add(extraData.Key, extraData.Value);
            }
            var button_actions = new[]
           {
                new Notification.ButtonAction {Index = ButtonIndex.First, Text = TextResourceHelper.GetText(TextTypes.RoutineSkip), Action = skipRoutine},
                new Notification.ButtonAction {Index = ButtonIndex.Second, Text = TextResourceHelper.GetText(TextTypes.RoutineRun), Action = runRoutine},
            };

            for (int i = 0; i < 2; i++)
            {
                active_style.AddButtonAction(button_actions[i]);
            }

            notification.AddStyle(active_style);
            notification.IsVisible = true;
            return notification;
        }

        /// <summary>
        /// Posts at most one notification per call. The routine case returns early, posting
        /// nothing, when no routine is available.
        /// </summary>
        public static void ShowNotifcation(NotificationType type)
        {
            switch (type)
            {
                case NotificationType.SendMigrationDone:
                    {
                        ArtLog.E("Migration is done. Send notification.");

                        // The using block disposes the notification right after
                        // NotificationManager.Post returns.
                        using (var notification = CreateMigrationNotification
                        (ArtAppTextResources.Resources.TV_SID_FRAME_CBMAR_ART_MODE_UPDATE, 
                        ArtAppTextResources.Resources.TV_SID_FRAME_CBMAR_ART_MODE_UPDATE_COMPLETE,
                          icon: UIUtil.GetResourcePath("frame_notification_icon_artmode.svg")))
                        {
                            NotificationManager.Post(notification);
                        }
                    }
                    break;
                case NotificationType.AmbientDeviceDetected:
                    {
                        ArtLog.E("Ambient DeviceDetected Notification");

                        using (var notification = CreateDeviceDetectedNotification
                        (TextResourceHelper.GetText(TextTypes.AmbientMode), 
                        TextResourceHelper.GetText(TextTypes.ScreenOff1Min)))
                        {
                            NotificationManager.Post(notification);
                        }

                    }
                    break;
                    
                case NotificationType.AmbientRoutine:
                    {
                        ArtLog.E("Ambient Routine Notification");

                        // A null result ends the call with only a log line.
                        AmbientContentRoutine availableRecentRoutine = AmbientRoutineControl.Instance.GetAvailableRoutine(false);
                        if (availableRecentRoutine == null)
                        {
                            ArtLog.E("(availableRecentRoutine == null)");
                            return;
                        }

                        // The icon is IconOn itself when that file exists locally. Otherwise it is
                        // the path DownloadManager reports for IconOn, written into routineIcon
                        // through the out parameter.
                        string routineIcon = "";
                        if (System.IO.File.Exists(availableRecentRoutine.IconOn))
                        {
                            routineIcon = availableRecentRoutine.IconOn;
                        }
                        else
                        {
                            DownloadManager.Instance.GetDownloadedPath(availableRecentRoutine.IconOn, out routineIcon);
                        }

                        string curforegroundstate = Tizen.TV.System.Vconf.GetString("memory/appfw/current_fullscreen_appid");
                        string pageInfo = Tizen.TV.System.Vconf.GetString("memory/eden/current_page");


                        string routineInfoMsg = TextResourceHelper.GetText(TextTypes.RoutineSelectButtonToCancel);
                        // RTL package support : add a left-to-right mark to the head of time
                        string routineTimeMsg = string.Format(TextResourceHelper.GetText(TextTypes.RoutineSetTimeNum), "\u200E" + availableRecentRoutine.Subtitle);

                        ArtLog.I($"Routine time : {availableRecentRoutine.Subtitle} , Time message : {routineTimeMsg}");

                        // The cancel-instruction template is filled with the routine name and the
                        // Skip button's own label, so the text names the button the user should
                        // press.
                        string notiContent = string.Format(routineInfoMsg, availableRecentRoutine.Name, TextResourceHelper.GetText(TextTypes.RoutineSkip));

                        // The title is the routine name. The body is the time line, a newline,
                        // then the instruction text.
                        using (var notification = CreateRoutineNotification
                        (availableRecentRoutine.Name, routineTimeMsg + "\n" + notiContent,
                          icon: routineIcon, id: availableRecentRoutine.RoutineID))
                        {
                            NotificationManager.Post(notification);
                        }
                    }
                    break;
                   
                default:
                    break;
            }      
        }
    }
}
