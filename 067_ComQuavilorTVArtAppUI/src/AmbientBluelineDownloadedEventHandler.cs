/*
 * Reacts to a finished blueline download according to which view is on top. A successful result
 * while the prepare view shows switches to the auto-wallpaper view and stops there. Otherwise,
 * when the top view is the prepare view or one of the three marker views, every view is destroyed
 * and the content app is launched through a UI event sent to the content control.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class AmbientBluelineDownloadedEventHandler : DataEventHandlerBase
    {
        public AmbientBluelineDownloadedEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            ViewBase topView = ViewControl.Instance.GetTopVisibleViewBase();
            // With no visible view, topViewType becomes default(ViewTypes), the enum's zero value.
            ViewTypes topViewType = topView?.GetViewType() ?? default(ViewTypes);

            // A false, missing or non-bool result skips the switch and falls through to the launch
            // check, so a failed download on the prepare view launches content instead.
            if (args.GetMessage()?.GetItem("result") is bool result)
            {
                if (result && topViewType == ViewTypes.AutoWallpaperPrepare)
                {
                    ArtLog.E("Show AutoWallpaper");
                    ViewControl.Instance.SwitchView(new AutoWallpaperViewInfo(ViewTypes.AutoWallpaper, null, null, null), topView.GetViewInfo());
                    return;
                }
            }

            if (topViewType == ViewTypes.AutoWallpaperPrepare
                || topViewType == ViewTypes.BLMarkerLeft
                || topViewType == ViewTypes.BLMarkerRight
                || topViewType == ViewTypes.BLMarkerUp)
            {
                ArtLog.E("Launch contentapp");
                ViewControl.Instance.DestroyAllView();
                UIEventManager.Instance.SendEvent(new LaunchContentEventArgs(UIEventType.LaunchContent), typeof(ContentControl));
            }
        }
    }
}
