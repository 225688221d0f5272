/*
 * Re-shows the wallpaper that matches the saved full-screen content whenever the wallpaper
 * changes. It acts only while the background display state differs from the enum's default value.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.System.PAM;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ChangeWallpaperEventHandler : DataEventHandlerBase
    {
        public ChangeWallpaperEventHandler(MainControl mainControl) : base(mainControl)
        {
        }

        public override void Invoke(DataEventArgs args)
        {
            if (BGControl.Instance.GetCurrentBGState() != default(DisplayState))
            {
                DataAPI.GetFullScreenInfo(out SaveFullScreen saveFullScreen);

                // When no saved record exists, null content is passed to ShowProperWallpaper.
                BGControl.Instance.ShowProperWallpaper(saveFullScreen?.Content);
            }
        }
    }
}
