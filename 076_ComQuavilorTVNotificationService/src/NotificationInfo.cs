using System;
using System.Collections.Generic;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// One notification to post, from a parsed message. VisibleState false posts it without
    /// showing it (it only goes to the list); IsRemindable marks a notification that replaces the
    /// reminder of its tag.
    /// </summary>
    class NotificationInfo : IDisposable
    {
        public NotificationInfo(NotificationPayloadData data, NotificationPayloadData.MessageType type)
        {
            Data = data;
            MessageType = type;
            VisibleState = data.Visible ?? true;
        }

        public NotificationPayloadData Data { get; private set; }

        public NotificationPayloadData.MessageType MessageType { get; }

        public bool VisibleState { get; set; }

        public bool IsRemindable => Data != null && Data.Remind && !string.IsNullOrEmpty(Data.Tag);

        public string Tag => Data?.Tag;

        public List<NotificationPayloadData.LaunchData> Buttons => Data?.Buttons ?? new List<NotificationPayloadData.LaunchData>();

        public void Dispose()
        {
            Data = null;
        }
    }
}
