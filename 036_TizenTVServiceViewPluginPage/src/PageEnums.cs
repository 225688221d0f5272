/*
 * Declares the page enums with fixed integer values: an internal Command set numbered 0 through
 * 18, plus public SetFocusType and SystemLayerType selectors.
 */
namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Every member has an explicit value, so renaming is harmless but renumbering changes the
    /// integer that code storing or comparing these values would see.
    /// </summary>
    internal enum Command
    {
        UnSubscribeKeyEvent = 0,
        OnShow = 1,
        OnHide = 2,
        OnRelayout = 3,
        OnReloadLayer = 4,
        OnHideAfterAnimation = 5,
        OnEnlargeChanged = 6,
        OnHighContrastChanged = 7,
        CheckVisibility = 8,
        Destroy = 9,
        PaddingChanged = 10,
        RequestCancel = 11,
        SetDim = 12,
        NeedUpdateLayout = 13,
        Stop = 14,
        Start = 15,
        ScrollStarted = 16,
        ScrollFinished = 17,
        UnbindingInvisibleLayer = 18,
    }

    public enum SetFocusType
    {
        InitFocus = 0,
        FirstItem = 1,
        LastItem = 2,
        AutoFocus = 3,
    }

    public enum SystemLayerType
    {
        topmenu = 0,
        preview = 1,
        none = 2,
    }
}
