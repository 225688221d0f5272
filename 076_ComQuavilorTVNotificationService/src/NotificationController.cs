/*
 * PostNotifcation turns one NotificationInfo into a platform notification and posts it, copying a
 * local icon into the app's shared resource folder. CheckExpiredResource later deletes the files
 * in that folder that no listed notification of this app still uses as its icon. The launch data
 * for the notification and for each button go through ToAppControl. Errors in either public
 * method's main work are logged, not thrown.
 */
using System;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.Applications.Notifications;
using Tizen.Applications.NotificationEventListener;
using ButtonIndex = Tizen.Applications.Notifications.ButtonIndex;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Posts notifications to the platform, in the form the notification app reads: texts, icon
    /// and tag; the "vd_details" bundle (serviceid, ssoId, updateWithOutShowing); the active style
    /// with up to three buttons, the default button and the hide and delete timeouts.
    /// </summary>
    static class NotificationController
    {
        /// <summary>
        /// Buttons beyond this count are dropped before any index is given.
        /// </summary>
        private const int MaxButtonCount = 3;

        public static void PostNotifcation(NotificationInfo info)
        {
            // A null info, or one without Data, posts nothing.
            var data = info?.Data;
            if (data == null)
            {
                ComUtil.LOGE("no data to post");
                return;
            }

            try
            {
                using (var notification = new Notification())
                {
                    notification.Title = data.Title;
                    notification.Content = data.Message;
                    notification.Tag = data.Tag;
                    notification.Icon = PrepareImage(data.Image);
                    if (data.Action != null)
                    {
                        notification.Action = ToAppControl(data.Action);
                    }

                    var details = new Bundle();
                    // Missing ids are sent as empty strings, so both keys are always present in
                    // the bundle.
                    details.AddItem("serviceid", data.ServiceId ?? "");
                    details.AddItem("ssoId", data.SsoId ?? "");
                    // An invisible notification is only listed, never shown as a banner.
                    details.AddItem("updateWithOutShowing", info.VisibleState ? "false" : "true");
                    notification.SetExtraData("vd_details", details);

                    var style = new Notification.ActiveStyle();
                    // Buttons take indices in list order: five buttons become indices 0, 1 and 2,
                    // and the last two are dropped.
                    var buttons = info.Buttons.Take(MaxButtonCount).ToList();
                    for (int idx = 0; idx < buttons.Count; idx++)
                    {
                        style.AddButtonAction(new Notification.ButtonAction
                        {
                            Index = (ButtonIndex)idx,
                            Text = buttons[idx].Text,
                            Action = ToAppControl(buttons[idx]),
                        });
                    }
                    // The default is set only when it is the index of an existing button: with two
                    // buttons, DefaultButton 1 is used, while 2 or -1 leaves the style's own
                    // default.
                    if (buttons.Count > 0 && data.DefaultButton >= 0 && data.DefaultButton < buttons.Count)
                    {
                        style.DefaultButton = (ButtonIndex)data.DefaultButton;
                    }
                    style.SetHideTimeout(data.Timeout);
                    style.SetDeleteTimeout(data.Expire);
                    notification.AddStyle(style);

                    NotificationManager.Post(notification);
                    ComUtil.LOGI("posted notification tag:" + data.Tag);
                }
            }
            catch (Exception e)
            {
                // Nothing is posted when any step throws; the error is only logged.
                ComUtil.LOGE("failed to post notification:" + e.Message);
            }
        }

        /// <summary>
        /// Deletes the files in the shared folder that none of this service's posted notifications
        /// shows any more.
        /// </summary>
        public static void CheckExpiredResource()
        {
            // Without a shared folder on disk there is nothing to clean.
            var shared = Resource.Path.SharedRes;
            if (string.IsNullOrEmpty(shared) || !Directory.Exists(shared))
            {
                return;
            }

            try
            {
                var appId = Application.Current?.ApplicationInfo.ApplicationId;
                // Icon paths are normalised with GetFullPath on both sides, so a relative path and
                // an absolute path to the same file match.
                var used = NotificationListenerManager.GetList()
                    .Where(n => n.AppID == appId && !string.IsNullOrEmpty(n.Icon))
                    .Select(n => Path.GetFullPath(n.Icon))
                    .ToHashSet();
                // Only files directly in the folder are checked, and every file not in the set is
                // deleted, whatever created it.
                foreach (var file in Directory.EnumerateFiles(shared))
                {
                    if (!used.Contains(Path.GetFullPath(file)))
                    {
                        File.Delete(file);
                        ComUtil.LOGI("expired resource deleted:" + file);
                    }
                }
            }
            catch (Exception e)
            {
                // An error stops the scan where it happened, and files already deleted stay
                // deleted.
                ComUtil.LOGE("failed to check expired resources:" + e.Message);
            }
        }

        /// <summary>
        /// A local image is copied into the shared folder so the notification app can read it; a
        /// web address is kept; a missing file gives no image.
        /// </summary>
        private static string PrepareImage(string image)
        {
            if (string.IsNullOrEmpty(image))
            {
                return null;
            }
            // Any text starting with http, including https, is taken as a web address; the check
            // is case-sensitive.
            if (image.StartsWith("http"))
            {
                return image;
            }
            if (!File.Exists(image))
            {
                ComUtil.LOGE("image not found:" + image);
                return null;
            }

            var shared = Resource.Path.SharedRes;
            if (string.IsNullOrEmpty(shared))
            {
                return image;
            }
            Directory.CreateDirectory(shared);
            // Only the file name is kept, so two images with the same name from different folders
            // share one target, and the later copy overwrites the first.
            var target = Path.Combine(shared, Path.GetFileName(image));
            // An image that is already in the shared folder is not copied onto itself.
            if (Path.GetFullPath(target) != Path.GetFullPath(image))
            {
                File.Copy(image, target, true);
            }
            return target;
        }

        private static AppControl ToAppControl(NotificationPayloadData.LaunchData launch)
        {
            // An empty Operation falls back to the default operation, and null extra values are
            // added as empty strings.
            var appControl = new AppControl
            {
                ApplicationId = launch.AppId,
                Operation = string.IsNullOrEmpty(launch.Operation) ? AppControlOperations.Default : launch.Operation,
            };
            if (launch.Data != null)
            {
                foreach (var pair in launch.Data)
                {
                    appControl.ExtraData.Add(pair.Key, pair.Value ?? "");
                }
            }
            return appControl;
        }
    }
}
