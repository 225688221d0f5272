// using Tizen.TV.FLUX.Action; -- no FLUX class of it is called; the namespace is not declared (it would hide System.Action in FLUX code)
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.FLUX.Motion;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public enum SetFocusType
    {
        InitFocus = 0,
        FirstItem,
        LastItem,
        AutoFocus,
        Tile
    }

    /// <summary>
    /// Commands sent to the layer controller; the numeric values start at zero and follow
    /// declaration order.
    /// </summary>
    internal enum Command
    {
        UnSubscribeKeyEvent = 0,
        OnShow,
        OnHide,
        OnRelayout,
        OnReloadLayer,
        OnHideAfterAnimation,
        OnEnlargeChanged,
        OnHighContrastChanged,
        CheckVisibility,
        Destroy,
        PaddingChanged,
        RequestCancel,
        SetDim,
        NeedUpdateLayout,
        RequestCancelEditMode
    }
}
