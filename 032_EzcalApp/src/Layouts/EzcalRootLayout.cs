/*
 * Owns the app's NUI window and the RootLayout drawn on it, and shows, hides and tears them down.
 * The constructor runs Initialize, which hides the window and makes it a top-level notification
 * window. Initialize then creates the RootLayout, hidden, on the window's default layer. Show,
 * Hide, LowerWindow and IsVisible check their fields for null, so they do nothing once Terminate
 * has cleared them.
 */
using EzcalApp.Helpers;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Layouts
{
    public class EzcalRootLayout : FluxApplication
    {
        public Window window;
        public RootLayout rootLayout;

        public EzcalRootLayout() : base(NUIApplication.WindowMode.Opaque)
        {
            Initialize();
        }

        void Initialize()
        {
            // Prevents a second RootLayout from being built. An exception in the steps below is
            // only logged and can leave rootLayout null, in which case Show and Hide skip.
            if (this.rootLayout != null) {
                return;
            }

            try {
                FSLogger.Error("rootLayout Initialize");
                this.window = Window.Instance;
                this.window.Hide();

                this.SetNotificationLevel(NotificationLevel.Top);

                this.rootLayout = new RootLayout(this.window.GetDefaultLayer()) {
                    Name = "rootLayout",
                    BackgroundColor = Color.Transparent
                };

                this.rootLayout.Hide();
                this.rootLayout.UpdateLayout();

            } catch (Exception e) {
                FSLogger.Exception(e, "Initialize");
            }
        }

        void SetNotificationLevel(NotificationLevel level)
        {
            if (this.window == null) {
                FSLogger.Error("window is null. skip SetNotificationLevel");
                return;
            }

            // Only NotificationLevel.Top is applied, and the window type is set to Notification
            // before the level. Any other level is logged and ignored.
            if (level == NotificationLevel.Top) {
                FSLogger.Error(String.Format("setNotificationLevel: {0}", level));
                this.window.Type = WindowType.Notification;
                this.window.SetNotificationLevel(NotificationLevel.Top);
            } else {
                FSLogger.Error(String.Format("Invaild setNotificationLevel: {0}", level));
            }
        }

        public void Terminate()
        {
            FSLogger.Error("Terminate");
            // Disposes the layout by reference, then lowers and hides the window while the window
            // field is still set. The fields are cleared afterwards, and nothing in this class
            // runs Initialize again.
            DisposeHelper.DisposeRootLayout<RootLayout>(ref this.rootLayout);
            this.LowerWindow();

            this.rootLayout = null;
            this.window = null;
        }

        public void Show()
        {
            if (this.rootLayout == null || this.window == null) {
                FSLogger.Error("rootLayout or window is null. skip show");
                return;
            }

            FSLogger.Error("Show");
            // The layout is shown before the window is shown and raised. RenderOnce then requests
            // a single frame so the change appears.
            this.rootLayout.Show();
            this.window.Show();
            this.window.Raise();

            this.window.RenderOnce();
        }

        public void Hide()
        {
            if (this.rootLayout == null || this.window == null) {
                FSLogger.Error("rootLayout or window is null. skip hide");
                return;
            }
            FSLogger.Error("Hide");
            // Hides only the layout; the window stays shown, unlike with LowerWindow.
            this.rootLayout.Hide();
            this.window.RenderOnce();
        }

        public void LowerWindow()
        {
            if (this.window == null) {
                return;
            }

            this.window.Lower();
            this.window.Hide();
            this.window.RenderOnce();
        }

        public bool IsVisible()
        {
            if (this.rootLayout == null) {
                return false;
            }

            return this.rootLayout.Visibility;
        }
        /// <summary>
        /// Has no null check, so it needs a live window; after Terminate or a failed Initialize, it
        /// throws NullReferenceException.
        /// </summary>
        public void SetTransparency(bool onOff)
        {
            this.window.SetTransparency(onOff);
        }
    }
}
