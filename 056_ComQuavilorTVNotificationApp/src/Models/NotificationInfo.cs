using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.Applications.NotificationEventListener;

namespace Com.Quavilor.TV.NotificationApp.Models
{
    /// <summary>
    /// One posted notification as the app shows it: its texts, image, buttons (the active style's
    /// button actions), banner timeout and the sender's details ("vd_details").
    /// </summary>
    public class NotificationInfo
    {
        /// <summary>Seconds a banner stays when the notification gives no hide timeout.</summary>
        public const int DefaultBannerHideTimeOut = 7;

        public enum ItemTypeEnum
        {
            Normal,
            OngoingProgress,
        }

        public enum BannerTypeEnum
        {
            Text,
            Image,
        }

        private readonly List<NotificationEventArgs.ButtonActionArgs> buttons;

        public NotificationInfo(NotificationEventArgs args)
        {
            Args = args;
            UniqueId = args.UniqueNumber;
            AppID = args.AppID;
            Tag = args.Tag;
            TitleText = args.Title;
            DescriptionText = args.Content;
            ImageUrl = args.Icon;
            CreateTime = new DateTimeOffset(args.TimeStamp).ToUnixTimeMilliseconds();
            ActiveStyleArgs = args.Style.TryGetValue("Active", out var style) ? style as NotificationEventArgs.ActiveStyleArgs : null;
            buttons = ActiveStyleArgs?.Button.OrderBy(b => b.Index).ToList() ?? new List<NotificationEventArgs.ButtonActionArgs>();
            BannerHideTimeOut = ActiveStyleArgs != null && ActiveStyleArgs.HideTimeout > 0 ? ActiveStyleArgs.HideTimeout : DefaultBannerHideTimeOut;
            Details = args.TryGetVDDetails(out Bundle details) ? new VDDetails(details) : null;
            ItemType = Details != null && Details.progress >= 0 ? ItemTypeEnum.OngoingProgress : ItemTypeEnum.Normal;
            BannerType = ImageUrl.IsValidUri() ? BannerTypeEnum.Image : BannerTypeEnum.Text;
        }

        public NotificationEventArgs Args { get; }
        public int UniqueId { get; }
        public string AppID { get; }
        public string Tag { get; }
        public string TitleText { get; }
        public string DescriptionText { get; }
        public string ImageUrl { get; }
        /// <summary>Milliseconds since 1970 when it was posted.</summary>
        public long CreateTime { get; }
        public NotificationEventArgs.ActiveStyleArgs ActiveStyleArgs { get; }
        /// <summary>Seconds the banner stays.</summary>
        public int BannerHideTimeOut { get; }
        public VDDetails Details { get; }
        public ItemTypeEnum ItemType { get; }
        public BannerTypeEnum BannerType { get; }

        public int ButtonNum => buttons.Count;

        /// <summary>The sender's service id (its app id when it gives none).</summary>
        public string ServiceId => string.IsNullOrEmpty(Details?.serviceid) ? AppID : Details.serviceid;

        public bool IsDisabledShowInCenter => Details != null && Details.disableShowInCenter;

        /// <summary>What selecting the notification itself launches.</summary>
        public AppControl Action => Args.Action;

        public AppControl GetBtnAction(int index) => index >= 0 && index < buttons.Count ? buttons[index].Action : null;

        public string GetBtnText(int index) => index >= 0 && index < buttons.Count ? buttons[index].Text : null;
    }

    /// <summary>The sender's details of a notification (its "vd_details" bundle).</summary>
    public class VDDetails
    {
        public string serviceid;
        public string ssoId;
        /// <summary>Listed only, never shown as a banner.</summary>
        public bool updateWithOutShowing;
        /// <summary>Shown as a banner only, never listed: deleted once its banner is gone.</summary>
        public bool disableShowInCenter;
        /// <summary>The progress of an ongoing notification in percent; -1 for none.</summary>
        public int progress = -1;

        public VDDetails(Bundle bundle)
        {
            bundle.TryGetItem("serviceid", out serviceid);
            bundle.TryGetItem("ssoId", out ssoId);
            updateWithOutShowing = IsTrue(bundle, "updateWithOutShowing");
            disableShowInCenter = IsTrue(bundle, "disableShowInCenter");
            if (bundle.TryGetItem("progress", out string value) && int.TryParse(value, out int percent))
            {
                progress = percent;
            }
        }

        private static bool IsTrue(Bundle bundle, string key)
        {
            return bundle.TryGetItem(key, out string value) && (value == "true" || value == "1");
        }
    }
}
