/*
 * Tracks the tile a page is currently on and derives the tile that should get focus by default.
 * SetCurrentTile stores a tile; DefaultFocusItemOnCurrentPage then maps it to an entity through
 * the page model, asks the model for that entity's focus-priority child and converts the child
 * back to a tile.
 */
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{

    partial class FullViewModel : ListViewModel
    {
        private readonly PageModelBase edenModel;
        private Tile currentTile = null;

        public FullViewModel(PageModelBase model) : base(model)
        {
            edenModel = model;
            KeepEmptyGroups = true;
        }

        public Tile GetCurrentTile()
        {
            return currentTile;
        }

        public void SetCurrentTile(Tile tile)
        {
            if (tile == null)
            {
                FSLogger.Error("parent tile is null");
                // A null tile is logged and ignored, so the previously stored tile stays current.
                return;
            }

            currentTile = tile;
            FSLogger.Debug(tile.ID);
        }

        internal Tile DefaultFocusItemOnCurrentPage()
        {
            if (currentTile != null)
            {
                var parent = edenModel.MapEntity(currentTile);
                if (parent != null)
                {
                    var focusChild = edenModel.FindFocusPriorityChild(parent);
                    if (focusChild != null)
                    {
                        var focusTile = edenModel.GetTile(focusChild);
                        if (focusTile != null)
                        {
                            return focusTile;
                        }
                    }
                }
            }
            // Reached when no tile was set or any lookup step yields null.
            return null;
        }
    }
}
