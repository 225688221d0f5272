namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>The tile type names the page plug-ins' views compare a tile's type with (130).</summary>
    public static class TileString
    {
        public const string MULTI_TILE_VIEW = MultiTileViewModel.MultiTileType;
    }
}
