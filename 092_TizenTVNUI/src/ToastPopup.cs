using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// The TV's toast: a short message in a named style (e.g. "C_PopupToast_White") that shows for
    /// a while and then hides itself.
    /// </summary>
    public class ToastPopup : View
    {
        private readonly TextLabel messageLabel;
        private Timer hideTimer;

        public ToastPopup(string style)
        {
            StyleName = style;
            messageLabel = new TextLabel
            {
                Name = "Message",
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                MultiLine = true,
            };
            Add(messageLabel);
        }

        /// <summary>The style the toast was built in.</summary>
        public string StyleName { get; }

        public string Text
        {
            get => messageLabel.Text;
            set => messageLabel.Text = value ?? "";
        }

        /// <summary>
        /// Shows the toast for <paramref name="timeout"/> ms, then hides it; with
        /// <paramref name="animation"/> it fades in and out (not drawn here).
        /// </summary>
        public void Show(uint timeout, bool animation)
        {
            Show();
            hideTimer?.Stop();
            hideTimer = new Timer(timeout);
            hideTimer.Tick += (sender, e) =>
            {
                if (!Disposed)
                {
                    Hide();
                }
                hideTimer = null;
                return false;
            };
            hideTimer.Start();
        }
    }
}
