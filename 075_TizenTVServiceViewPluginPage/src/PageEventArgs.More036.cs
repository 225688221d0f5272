namespace Tizen.TV.Service.ViewPlugin.Page
{
    public partial class PageViewModelEventArgs
    {
        /// <summary>A change in a list: the group (parent), the tile view model, and their places (-1: none).</summary>
        public PageViewModelEventArgs(PageEventType type, TileViewModel parent, TileViewModel tile, int? groupIndex, int? itemIndex) : base(type)
        {
            Parent = parent;
            Tile = tile;
            GroupIndex = groupIndex ?? -1;
            ItemIndex = itemIndex ?? -1;
        }

        public TileViewModel Parent { get; }

        public TileViewModel Tile { get; }

        public int GroupIndex { get; } = -1;

        public int ItemIndex { get; } = -1;

        public override string ToString()
        {
            return $"{Type} {GroupIndex}/{ItemIndex} {Tile}";
        }
    }

    /// <summary>A change of the page model told to its view models (ListViewModel.OnNotify): Parent is the tile that changed.</summary>
    public class PageModelEventArgs : PageEventArgs
    {
        public PageModelEventArgs(PageEventType type, Tile parent) : base(type)
        {
            Parent = parent;
        }

        public Tile Parent { get; }
    }

    /// <summary>A tile view that shows banners (a marker the page lists test for).</summary>
    public interface IBannerItem
    {
    }
}
