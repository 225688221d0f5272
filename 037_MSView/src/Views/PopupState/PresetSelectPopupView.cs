/*
 * Events raised by the preset selection popup and by its control.
 */
namespace MSView.Views.PopupState
{
    public enum PresetSelectPopupViewEvent
    {
        SelectedItem,
        FocusedItem,
        SkipSelection,
        ExitMultiview,
    }

    public enum PresetSelectControlEvent
    {
        OnThumbnailDownloadDone,
    }
}
