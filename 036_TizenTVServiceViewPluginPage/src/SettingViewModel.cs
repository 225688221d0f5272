/*
 * Wraps a list view model around a single MultiLayerViewModel that follows the selected tile. The
 * inner layer is created and registered with the page model once, in the constructor, and
 * SetCurrentTile re-roots it only when the tile changes. Data-change notices from the model are
 * passed on to this view model's own observers as DataChanged events.
 */
namespace Tizen.TV.Service.ViewPlugin.Page
{
    using global::System.Collections.Generic;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;

    internal class SettingViewModel : ListViewModel
    {
        private readonly NewPageModel edenModel;
        private MultiLayerViewModel listVM;
        private Tile currentTile = null;

        public SettingViewModel(NewPageModel model) : base(model)
        {
            edenModel = model;
            listVM = new MultiLayerViewModel(model);
            edenModel.AddObserver(listVM);
        }

        /// <summary>
        /// A null tile is logged and ignored, and passing the current tile again skips SetRoot, so
        /// the layer is not rebuilt.
        /// </summary>
        public void SetCurrentTile(Tile tile)
        {
            if (tile == null)
            {
                FSLogger.ErrorC("current tile is null");
                return;
            }

            FSLogger.DebugC($"currentTile = {tile.ID}");

            if (currentTile != tile)
            {
                currentTile = tile;
                listVM.SetRoot(tile);
            }

            FSLogger.DebugC("done");
        }

        /// <summary>
        /// Returns the first group's tile rather than currentTile, or null when there are no
        /// groups.
        /// </summary>
        public Tile GetCurrentTile()
        {
            IReadOnlyList<TileViewModel> groups = base.GetGroupList();

            return groups.Count > 0 ? groups[0]?.Tile : null;
        }

        public void SyncViewModel()
        {
        }

        /// <summary>
        /// Returns the one shared layer; parentTile is ignored.
        /// </summary>
        public MultiLayerViewModel GetSettingListViewModel(Tile parentTile)
        {
            return listVM;
        }

        public override void OnNotify(PageModelEventArgs args)
        {
            FSLogger.DebugC($"{LogTag}.OnNotify {args.ToString()}");
            base.OnNotify(args);

            if (args.Type != PageEventArgs.PageEventType.DataChanged)
            {
                return;
            }

            base.Notify(new PageViewModelEventArgs(PageViewModelEventArgs.PageEventType.DataChanged));
        }

        public void Reset()
        {
            this.OnDataChanged();
        }
    }
}
