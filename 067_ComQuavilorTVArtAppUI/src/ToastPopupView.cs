/*
 * Shows a short toast message centered on the window's default layer, taking the text and timeout
 * from a ToastPopupInfo passed as the view info's UserData. Validation stores that info, and the
 * constructor then builds the background layout and the toast. Show starts the timeout and speaks
 * the message, and when the timer ticks the view asks to be destroyed. It leaves the app UI status
 * unchanged and does not register a root-layout touch handler.
 */
using System;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Com.Quavilor.TV.ArtApp.DataManagement;
namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// ToastPopupInfo
    /// </summary>
    public class ToastPopupInfo
    {
        public string message { get; set; }

        /// <summary>
        /// Default used when the caller does not set a timeout; Show passes it to SetTimeout.
        /// </summary>
        public UInt32 timeout { get; set; } = 3000;
    }

    internal class ToastPopupView : ViewBase
    {
        private Layout backgroundLayout;
        private Tizen.TV.FLUX.Component.PopupToast toastPopup;
        private ToastPopupInfo toastPopupInfo;

        protected override bool RegisterRootLayoutTouchEvent { get { return false; } }

        public ToastPopupView(ToastPopupViewInfo info, Window uiWindow)
            : base(info, uiWindow)
        {
            // CreateLayout reads toastPopupInfo and rootLayout, so it relies on
            // ThrowIfViewInfoIsInvalid and CreateRootLayout having run first.
            CreateLayout();
            rootLayout.UpdateLayout();
        }

        public override void Show()
        {
            base.Show();
            SetTimeout(toastPopupInfo.timeout);
            PlayToastPopupTTS();
        }

        public override void Dispose()
        {
            UIUtil.DisposeAndErase(ref toastPopup);
            UIUtil.DisposeAndErase(ref backgroundLayout);

            base.Dispose();
        }

        protected override void CreateRootLayout(Window window)
        {
            rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.LinearHorizontal)
            {
                Name = "ArtToastPopupLayout"
            };

            rootLayout.LayoutParam.Align = Aligns.LAYOUT_CENTER;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToChildren;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToChildren;
        }

        protected override void DisposeRootLayout()
        {
            UIUtil.DisposeAndErase(ref rootLayout);
        }

        protected override void ThrowIfViewInfoIsInvalid(ViewInfo viewInfo)
        {
            base.ThrowIfViewInfoIsInvalid(viewInfo);

            // Any other UserData type, including null, fails with ArgumentException.
            if (viewInfo.UserData is ToastPopupInfo info)
            {
                toastPopupInfo = info;
            }
            else
            {
                throw new ArgumentException("UserData is not ToastPopupInfo");
            }
        }

        protected override bool OnTimeoutTimerTicked(object source, Timer.TickEventArgs e)
        {
            // When the timeout expires, the toast is closed with isReturnCase false, and the base
            // handler then supplies the tick's return value.
            RequestDestroyView(isReturnCase: false);
            return base.OnTimeoutTimerTicked(source, e);
        }

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            // Returning false with NO_CHANGE leaves the app UI status as it is when the toast
            // appears.
            appUIStatus = AppUIStatus.NO_CHANGE;
            return false;
        }

        #region private
        private void CreateLayout()
        {
            backgroundLayout = new Layout(LayoutTypes.LinearHorizontal)
            {
                Name = "backgroundLayout"
            };

            backgroundLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToChildren;
            backgroundLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToChildren;
            backgroundLayout.LayoutParam.Align = Aligns.LAYOUT_CENTER;

            backgroundLayout.UpdateLayout();

            // Both layouts size to their children and are centered, so the toast's own size sets
            // the popup's size.
            backgroundLayout.RaiseToTop();

            rootLayout.Add(backgroundLayout);

            toastPopup = new PopupToast(PopupToast.ResourcePopupToast03)
            {
                MessageText = toastPopupInfo.message,
                Focusable = false
            };

            backgroundLayout.Add(toastPopup);
        }

        private void PlayToastPopupTTS()
        {
            string text = toastPopup.MessageText;
            TTSControl.Instance.Play(text);
        }
        #endregion
    }
}
