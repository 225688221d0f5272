using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>The preset of the sidebar's tiles: the tiles build their own elements (icon, title).</summary>
    internal class SideBarItemTileViewPreset : PresetBase
    {
    }

    /// <summary>The preset of the vendor logo tile: the tile builds its own logo image.</summary>
    internal class VendorLogoTileViewPreset : PresetBase
    {
    }
}
