using System;

namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>A device, group, subgroup or scene that was created, updated or deleted.</summary>
    public class SmartThingsClientEventArgs : EventArgs
    {
        internal SmartThingsClientEventArgs()
        {
        }

        public EventType EventType { get; internal set; }
        public NotificationType NotificationType { get; internal set; }
        public string Id { get; internal set; }
    }

    /// <summary>A resource of a device that a subscription updated.</summary>
    public class SubscribeEventArgs : EventArgs
    {
        internal SubscribeEventArgs()
        {
        }

        public string DeviceId { get; internal set; }
        public string ResourceUri { get; internal set; }
    }

    /// <summary>The UI metadata of a device model (vid) changed.</summary>
    public class UIMetadataEventArgs : EventArgs
    {
        internal UIMetadataEventArgs()
        {
        }

        public string Vid { get; internal set; }
        public string UIMetadata { get; internal set; }
    }

    /// <summary>The result of registering for third-party push notifications.</summary>
    public class ThirdPartyNotificationEventArgs : EventArgs
    {
        internal ThirdPartyNotificationEventArgs()
        {
        }

        public bool Result { get; internal set; }
    }

    /// <summary>A subscription's notification, as the native client delivers it.</summary>
    internal class InternalSubscribeEventArgs : EventArgs
    {
        internal string DeviceId { get; set; }
        internal string ResUri { get; set; }
        internal string RcsRep { get; set; }
        internal string RcsDataType { get; set; }
        internal string OcfErrorCode { get; set; }
        internal string CallbackName { get; set; }
    }

    internal class DeviceInfoEventArgs : EventArgs
    {
        internal NotificationType NotificationType { get; set; }
        internal string DeviceId { get; set; }
    }

    internal class GroupInfoEventArgs : EventArgs
    {
        internal GroupType GroupType { get; set; }
        internal NotificationType NotificationType { get; set; }
        internal string GroupId { get; set; }
    }

    internal class SceneInfoEventArgs : EventArgs
    {
        internal NotificationType NotificationType { get; set; }
        internal string SceneId { get; set; }
    }
}
