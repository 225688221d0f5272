namespace Quavilor.Tizen.GarvoTix.Client
{
    /// <summary>The connection with the server, as the client's connection callback reports it.</summary>
    public enum ConnectionStatus
    {
        Disconnected = 0,
        Connected = 1,
    }

    /// <summary>The client's state, as the native client reports it.</summary>
    public enum ClientState
    {
        Idle = 0,
        Connecting,
        Connected,
    }

    /// <summary>Whether the cloud reaches a device.</summary>
    public enum CloudDeviceState
    {
        Disconnected = 0,
        Online,
    }

    /// <summary>What happened to a device, group or scene.</summary>
    public enum NotificationType
    {
        Default = 0,
        Created,
        Updated,
        Delete,
    }

    /// <summary>The kind of object a SmartThingsClientEvent is about.</summary>
    public enum EventType
    {
        Device,
        Group,
        Subgroup,
        Scene,
    }

    /// <summary>The group lists of the native cache: groups (1) and the subgroups in them (2).</summary>
    internal enum GroupType
    {
        Group = 1,
        Subgroup = 2,
    }

    /// <summary>The fields of a native device detail, by key.</summary>
    internal enum DeviceDetailKeys
    {
        DEVICE_ID = 0,
        DEVICE_NAME,
        DEVICE_NICK,
        DEVICE_PREFIX,
        COLOR,
        LOCALE,
        GROUP_ID,
        FIRMWARE_VERSION,
        MANUFACTURER_NAME,
        VENDOR_ID,
        UI_METADATA_VERSION,
        DEVICE_TYPE,
        RESOURCE_URIS,
        OBSERVABLE_RESOURCE_URIS,
        CLOUD_DEVICE_STATE,
        RESOURCE_COUNT,
    }

    /// <summary>The fields of a native group, by key.</summary>
    internal enum GroupKeys
    {
        GROUP_ID = 0,
        PARENT_ID,
        GROUP_NAME,
        GROUP_NICK,
        OWNER,
        GROUP_TYPE,
        DEVICE_ID,
        SUB_GROUP_ID,
    }

    /// <summary>The fields of a native scene, by key.</summary>
    internal enum SceneKeys
    {
        SCENE_ID = 0,
        SVALUE,
    }
}
