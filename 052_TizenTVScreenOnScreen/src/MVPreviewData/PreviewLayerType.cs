namespace Tizen.TV.ScreenOnScreen.MVPreviewData
{
    /// <summary>
    /// INVALID comes first, so it is the default value.
    /// </summary>
    public enum PreviewLayerType
    {
        INVALID,
        SAVED,
        PRESET,
        DEVICES,
        CONTENTS,
        MMO,
        AUTORUN,

        // The names the components (017, 080) use: the mobile and PC tiles are devices.
        Mobile = DEVICES
    }
}
