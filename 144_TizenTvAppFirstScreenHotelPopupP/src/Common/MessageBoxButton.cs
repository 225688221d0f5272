/*
 * Names five button combinations with no explicit values, so OK is 0 and YesNo is 4.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common
{
    /// <summary>
    /// Defines messagebox button.
    /// </summary>
    public enum MessageBoxButton
    {
        OK,
        Cancel,
        OKCancel,
        YesNoCancel,
        YesNo
    }
}
