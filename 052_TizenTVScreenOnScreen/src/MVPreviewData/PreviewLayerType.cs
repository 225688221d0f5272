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
        Mobile = DEVICES,
        // The names of the layers the multi-view components (080) want focused: the recent and
        // saved layouts are one layer (SAVED), the recommended ones the presets.
        RECENT = SAVED,
        SAVED_LAYER = SAVED,
        MVHub = SAVED,
        Recommend = PRESET,
        MultiScreenAppsTile = DEVICES,
        ContentsLayer = CONTENTS,
        MV_LAYER_GRAPHIC_CONTENTS = CONTENTS,
        LAYER_MMO = MMO,
        MV_LAYER_AUTORUN = AUTORUN,
        // The source component's (023) multi-screen source layer: the devices.
        MS = DEVICES,
    }
}
