/*
 * Refreshes the background frame view whenever the shadow changes, using the full-size thumbnail
 * of the current shadow wallpaper that the data API reports.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ChangeShadowEventHandler : DataEventHandlerBase
    {
        public ChangeShadowEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            Wallpaper wallpaper = DataAPI.GetCurrentShadow();

            ViewControl.Instance.UpdateBgFrameView(wallpaper.FullSizeThumbnail);
        }
    }
}
