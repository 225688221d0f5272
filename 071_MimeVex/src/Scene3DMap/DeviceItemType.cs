namespace MimeVex.Scene3DMap
{
    /// <summary>The icon a device shows on the floor map: its own, a tag's, or a custom tag's.</summary>
    public enum DeviceItemType
    {
        Default,
        Tag,
        CustomTag,
    }
}
