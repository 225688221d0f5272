/*
 * Internal source listing wallpapers and finding one by string ID.
 */
using System.Collections.Generic;
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal interface IWallpaperImage
    {
        List<Wallpaper> GetList();
        Wallpaper GetWallpaperByID(string id);
    }
}
