using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.VRView.NUI
{
    /// <summary>
    /// A popup a pad shows over itself (a toast, a message box, a sub-menu); it goes away by
    /// itself or when the pad is paused or closed.
    /// </summary>
    internal class PadPopup
    {
        protected View view;
        private Timer timer;

        /// <summary>Shows the text for timeout ms (a toast from the components).</summary>
        public void Show(ToastPopup toast)
        {
            Dispose();
            view = new TextLabel { Name = GetType().Name, Text = toast.Message() };
            Window.Instance.GetDefaultLayer().Add(view);
            timer = new Timer(toast.Timeout());
            timer.Tick += (s, e) =>
            {
                Dispose();
                return false;
            };
            timer.Start();
        }

        public void Hide() => view?.Hide();

        public void Dispose()
        {
            timer?.Stop();
            timer = null;
            if (view != null)
            {
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }
    }

    internal class ToastPopupView : PadPopup
    {
        public static ToastPopupView Instance { get; } = new ToastPopupView();
    }

    internal class ToastImagePopupView : PadPopup
    {
        public static ToastImagePopupView Instance { get; } = new ToastImagePopupView();
    }

    internal class CbMessageBox : PadPopup
    {
        public static CbMessageBox Instance { get; } = new CbMessageBox();
    }

    internal class SubMenuUtil : PadPopup
    {
        public static SubMenuUtil Instance { get; } = new SubMenuUtil();

        public void HideSubMenu() => Dispose();
    }
}
