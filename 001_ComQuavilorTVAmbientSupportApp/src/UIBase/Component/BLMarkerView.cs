/*
 * Shows a full-window white panel that can carry a directional marker image. Create builds the
 * panel at the window's size and turns the window background white. Show makes the window opaque
 * and picks an image from the mode. Destroy removes the panel and restores a transparent
 * background. Create must come first, since Show, Hide and Destroy all use the panel it makes.
 */
using Com.Quavilor.TV.AmbientSupportApp.Component;
using Com.Quavilor.TV.AmbientSupportApp.UIBase.Component;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.AmbientSupportApp.UIBase.Component
{
    class BLMarkerView : ViewBase
    {
        private View myView = null;
        public BLMarkerView() : base(EViewID.BLMARKER_VIEW)
        {
        }

        public override void Create()
        {
            base.Create();
            // The second argument sets the log tag to "HIJ" in place of the default.
            SerialLog.E("OnCreate", "HIJ");

            myView = new View();
            myView.Size2D = new Size2D(Window.Instance.Size.Width, Window.Instance.Size.Height);
            myView.BackgroundColor = Color.White;
            myView.PivotPoint = PivotPoint.TopLeft;
            myView.Position = new Position(0, 0, 0);
            Window.Instance.GetDefaultLayer().Add(myView);

            Window.Instance.BackgroundColor = Color.White;
        }

        public override void Destroy()
        {
            base.Destroy();
            Window.Instance.GetDefaultLayer().Remove(myView);
            myView.Dispose();
            myView = null;

            Window.Instance.BackgroundColor = Color.Transparent;
        }

        public override void Show(string mode = "")
        {
            base.Show(mode);

            Window.Instance.SetOpaqueState(true);
            // Only "right", "left" and "up" set an image; any other mode, including the empty
            // default, leaves the plain white panel.
            if (mode == "right")
            {
                myView.BackgroundImage = Application.Current.DirectoryInfo.Resource + "/marker/marker_tv_right.png";
            }
            else if (mode == "left")
            {
                myView.BackgroundImage = Application.Current.DirectoryInfo.Resource + "/marker/marker_tv_left.png";
            }
            else if (mode == "up")
            {
                myView.BackgroundImage = Application.Current.DirectoryInfo.Resource + "/marker/marker_tv_up.png";
            }

            myView.Show();
        }

        public override void Hide()
        {
            base.Hide();
            myView.Hide();
        }
    }
}
