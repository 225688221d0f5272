/*
 * Sets up the app's NUI window: a blue window background, a root layout added to the default
 * layer, and a themed mouse cursor sized from the system setting. CreateWindow runs these steps in
 * that order, and SetCursor is public and static so it can also be applied on its own. The resize
 * and focus helpers only subscribe caller handlers to the window's events.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;

namespace com.quavilor.tv.sybezo
{
    class SDWindowController
    {
        public RootLayout RootLayout { get; set; } = null;
        /// <summary>
        /// Each call builds a new root layout, adds it to the default layer and replaces the
        /// RootLayout reference.
        /// </summary>
        public void CreateWindow()
        {
            SetBackgroundColor();
            CreateRootLayout();
            SetCursor();
        }

        private void SetBackgroundColor()
        {
            Window.Instance.BackgroundColor = Color.Blue;
        }

        private void CreateRootLayout()
        {
            RootLayout = new RootLayout(Window.Instance.GetDefaultLayer())
            {
                Name = "rootLayout",
                BackgroundColor = new Color(1.0f, 0.92f, 0.8f, 1.0f),
            };
            Window.Instance.GetDefaultLayer().Add(RootLayout);
        }
        /// <summary>
        /// Outside work mode the large cursor is used whatever the setting. In work mode size 0
        /// maps to large, 1 to medium and any other value, such as 2, to small.
        /// ResourceSybeZo.CheckWorkMode has to run first, or workMode still holds its default
        /// false.
        /// </summary>
        public static void SetCursor()
        {
            int mouseSize;
            SystemConfigUtil.Instance.GetMousePointerSize(out mouseSize);
            TVWindow.GetCursor(Window.Instance).Enable(false);
            Logger.Info("mouse_size: " + mouseSize);

            if (ResourceSybeZo.workMode == false)
            {
                TVWindow.GetCursor(Window.Instance).SetCustomType("pconscreen-theme", "rws_cursor_large");
            }
            else
            {
                if (mouseSize == 0)
                {
                    //set large pointer
                    TVWindow.GetCursor(Window.Instance).SetCustomType("pconscreen-theme", "rws_cursor_large");
                }
                else if (mouseSize == 1)
                {
                    //set medium pointer
                    TVWindow.GetCursor(Window.Instance).SetCustomType("pconscreen-theme", "rws_cursor_medium");
                }
                else
                {
                    //set small pointer
                    TVWindow.GetCursor(Window.Instance).SetCustomType("pconscreen-theme", "rws_cursor_small");
                }
            }
        }
        /// <summary>
        /// Each call adds another subscription, so registering the same handler twice runs it twice
        /// per resize; SetFocusCanged behaves the same for focus changes.
        /// </summary>
        public void SetWindowResize(System.EventHandler<Window.ResizedEventArgs> WindowResized)
        {
            Tizen.NUI.Window.Instance.Resized += WindowResized;
        }
        public void SetFocusCanged(System.EventHandler<Window.FocusChangedEventArgs> WindowFocusChanged)
        {
            Tizen.NUI.Window.Instance.FocusChanged += WindowFocusChanged;
        }
    }
}
