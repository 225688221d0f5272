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
        AUTORUN
    }
}
