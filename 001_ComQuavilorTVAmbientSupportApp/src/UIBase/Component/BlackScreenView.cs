/*
 * Covers the window with a full-size black panel for the black-screen "on" request. Create sizes
 * the panel to the window and adds it to the default layer. Show and Hide toggle it, and Destroy
 * removes and disposes it. Unlike the marker view, it ignores the mode and leaves the window
 * background and opaque state unchanged.
 */
using Com.Quavilor.TV.AmbientSupportApp.Component;
using Com.Quavilor.TV.AmbientSupportApp.UIBase.Component;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.AmbientSupportApp.UIBase.Component
{
    class BlackScreenView : ViewBase
    {
        private View myView = null;
        public BlackScreenView() : base(EViewID.BLACKSCREEN_VIEW)
        {
        }

        public override void Create()
        {
            base.Create();
            SerialLog.E("OnCreate");

            myView = new View();
            myView.Size2D = new Size2D(Window.Instance.Size.Width, Window.Instance.Size.Height);
            myView.BackgroundColor = Color.Black;
            myView.PivotPoint = PivotPoint.TopLeft;
            myView.Position = new Position(0, 0, 0);
            Window.Instance.GetDefaultLayer().Add(myView);
        }

        public override void Destroy()
        {
            base.Destroy();
            Window.Instance.GetDefaultLayer().Remove(myView);
            myView.Dispose();
            myView = null;
        }

        public override void Show(string mode = "")
        {
            base.Show(mode);
            myView.Show();
        }

        public override void Hide()
        {
            base.Hide();
            myView.Hide();
        }
    }
}
