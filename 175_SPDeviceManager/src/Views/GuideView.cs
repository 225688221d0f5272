using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using SPDeviceManager.Configs;
using Tizen.TV.Service.CoBA.Common;

namespace SPDeviceManager.Views
{
    /// <summary>
    /// The guide the TV shows while the phone works on the panel: the theme's background over the
    /// whole screen with the TV picture on it. It is made on the root view, hidden until shown.
    /// </summary>
    class GuideView
    {
        private View guideView;

        public GuideView(View parent)
        {
            FSLogger.Error("GuideView created");
            guideView = new View()
            {
                Name = "GuideView",
                Size2D = new Size2D(1920, 1080),
            };
            guideView.Add(new ImageView(Constants.GUIDE_VIEW_BG)
            {
                Name = "GuideViewBg",
                Size2D = new Size2D(1920, 1080),
            });
            guideView.Add(new ImageView(Constants.GUIDE_VIEW_TV_IMG)
            {
                Name = "GuideViewTv",
                Position2D = new Position2D(760, 340),
                Size2D = new Size2D(400, 400),
            });
            parent.Add(guideView);
            guideView.Hide();
        }

        public void Show()
        {
            FSLogger.Error("GuideView Show");
            guideView?.Show();
        }

        public void Hide()
        {
            FSLogger.Error("GuideView Hide");
            guideView?.Hide();
        }

        /// <summary>Takes the guide off the root view and disposes it; Show and Hide do nothing afterwards.</summary>
        public void Terminate()
        {
            if (guideView == null)
            {
                return;
            }
            guideView.GetParent()?.Remove(guideView);
            guideView.Dispose();
            guideView = null;
        }
    }
}
