namespace Tizen.TV.Content.MediaContent
{
    // The types of the TV media content library that its interop (this part) passes to and from
    // the native media content service. Only what the interop names is here; no line of the
    // first commit calls the library's public wrappers, so they are not written.

    /// <summary>The native result of each call: MEDIA_CONTENT_ERROR_NONE (0) on success.</summary>
    public enum MediaContentError
    {
        None = 0,
    }

    public enum MediaGroupType
    {
    }

    public enum ContentCollation
    {
    }

    public enum ContentStorageType
    {
    }

    public enum MediaContentType
    {
    }

    public enum MediaContentOrientation
    {
    }

    public enum ContentOrder
    {
    }

    public enum MediaStorageScanStatus
    {
    }

    public enum MediaPVRResolution
    {
    }

    public enum MediaPVRAspectRatio
    {
    }

    public enum MediaFolderScanStatus
    {
    }

    public enum MediaContentUpdateItemType
    {
    }

    public enum MediaContentDBUpdateType
    {
    }

    public enum MediaContentCompletePhase
    {
    }
}
