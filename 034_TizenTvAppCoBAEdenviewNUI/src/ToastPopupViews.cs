using System;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// A toast of the home: a PopupToast on a layer of its own over the window showing the
    /// toast's message (and image url) until the toast's timeout ends; it tells its listeners
    /// (VisibleChangeHandler) when it comes and goes.
    /// </summary>
    internal abstract class ToastViewBase : IDisposable
    {
        private Layer layer = null;
        private PopupToast toast = null;
        private Timer timer = null;

        public event WidgetManager.WidgetVisibleChangeHandler VisibleChangeHandler = null;

        internal bool Visible { get; private set; }

        internal string ImageUrl { get; private set; }

        internal void Show(ToastPopup toastPopup)
        {
            if (toastPopup == null)
            {
                return;
            }
            if (layer == null)
            {
                layer = new Layer();
                Window.Instance.AddLayer(layer);
                toast = new PopupToast();
                layer.Add(toast);
            }
            ImageUrl = toastPopup.ImageUrl();
            toast.MessageText = toastPopup.Message();
            toast.Show();
            FSLogger.InfoC("toast: %s1", toastPopup.Message());

            timer?.Stop();
            timer = new Timer(toastPopup.Timeout() > 0 ? toastPopup.Timeout() : ToastPopup.DefaultTimeout);
            timer.Tick += (s, e) =>
            {
                Hide();
                return false;
            };
            timer.Start();
            SetVisible(true);
        }

        internal void Hide()
        {
            timer?.Stop();
            toast?.Hide();
            SetVisible(false);
        }

        private void SetVisible(bool visible)
        {
            if (Visible != visible)
            {
                Visible = visible;
                VisibleChangeHandler?.Invoke(visible);
            }
        }

        public void Dispose()
        {
            timer?.Stop();
            timer = null;
            if (layer != null)
            {
                toast?.Unparent();
                toast?.Dispose();
                Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
                toast = null;
            }
        }
    }

    /// <summary>The toast the BP apps ask for (ShowToastPopup); one with an image can be hidden or moved for the partial UI.</summary>
    internal class ToastPopupView : ToastViewBase
    {
        internal static ToastPopupView Instance { get; } = new ToastPopupView();

        internal bool PartialPosition { get; private set; }

        /// <summary>Hides the toast when it shows an image.</summary>
        internal void HideImageToastPopup()
        {
            if (Visible && !string.IsNullOrEmpty(ImageUrl))
            {
                Hide();
            }
        }

        /// <summary>The image toast goes where the partial UI leaves room (isPartial) or back.</summary>
        internal void UpdateImageToastPopup(bool isPartial)
        {
            PartialPosition = isPartial;
        }
    }

    /// <summary>The developer-mode toast with an image.</summary>
    internal class ToastImagePopupView : ToastViewBase
    {
        internal static ToastImagePopupView Instance { get; } = new ToastImagePopupView();
    }

    /// <summary>The developer-mode toast with text only.</summary>
    internal class ToastDebugPopupView : ToastViewBase
    {
        internal static ToastDebugPopupView Instance { get; } = new ToastDebugPopupView();
    }

    /// <summary>The toast that asks for a text.</summary>
    internal class ToastInputTextPopupView : ToastViewBase
    {
        internal static ToastInputTextPopupView Instance { get; } = new ToastInputTextPopupView();
    }
}
