using Tizen.NUI.BaseComponents;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common
{
    internal static class QuickSettingUtil
    {
        /// <summary>Takes the view out of its parent, disposes it and clears the reference, even when one of those throws.</summary>
        internal static void DisposeAndErase<T>(ref T view) where T : View
        {
            if (view == null)
            {
                return;
            }
            try
            {
                view.Unparent();
                view.Dispose();
            }
            catch (global::System.Exception e)
            {
                Logger.Exception(e);
            }
            finally
            {
                view = null;
            }
        }

        /// <summary>
        /// The answer of the pressed button: OK for an OK box; Cancel for a Cancel box; for
        /// OKCancel the second button is Cancel, any other OK; for YesNo(Cancel) Yes, No (then Cancel).
        /// </summary>
        internal static ButtonType GetButtonType(MessageBoxButton popupButton, int iPressedButtonIndex)
        {
            switch (popupButton)
            {
                case MessageBoxButton.Cancel:
                    return ButtonType.Cancel;
                case MessageBoxButton.OKCancel:
                    return iPressedButtonIndex == 1 ? ButtonType.Cancel : ButtonType.OK;
                case MessageBoxButton.YesNoCancel:
                    return iPressedButtonIndex == 0 ? ButtonType.Yes : iPressedButtonIndex == 1 ? ButtonType.No : ButtonType.Cancel;
                case MessageBoxButton.YesNo:
                    return iPressedButtonIndex == 0 ? ButtonType.Yes : ButtonType.No;
                default:
                    return ButtonType.OK;
            }
        }
    }
}
