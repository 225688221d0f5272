/*
 * Puts the root's visible children of type HomeMenuView into one fixed group, headed by a dummy
 * tile made in the constructor. Each build returns exactly that one group, and KeepEmptyGroups is
 * set, so the group is present even when there are no launcher tiles.
 */
namespace Tizen.TV.Service.ViewPlugin.Page
{
    using global::System.Collections.Generic;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;

    class SystemLauncherViewModel : MultiLayerViewModel
    {
        private TileViewModel systemLauncherGroup = null;

        public SystemLauncherViewModel(NewPageModel model) : base(model)
        {
            base.KeepEmptyGroups = true;
            systemLauncherGroup = new TileViewModel(CreateDummyTile("systemLauncherGroup"));
        }

        /// <summary>
        /// Builds a visible, error-free placeholder tile with an empty element, so it can serve as
        /// the group header without model data behind it.
        /// </summary>
        private Tile CreateDummyTile(string id)
        {
            var result = new Tile(null);
            result.Visible = true;
            result.LoadError = false;
            result.NoImage = false;
            result.ID = id;
            result.Dummy = true;
            result.CurrentElement = new TileElement(null, null);
            return result;
        }

        /// <summary>
        /// Counts the items of the first group, which here is the only one; returns 0 before any
        /// items exist.
        /// </summary>
        public override int GetTotalChildCount()
        {
            return (items.Count > 0) ? (items[0]?.Count ?? 0) : 0;
        }

        protected override (List<TileViewModel>, List<List<TileViewModel>>) GenerateGroupsAndItems()
        {
            var tiles = GetVisibleChildren(root, true);

            var retItems = new List<List<TileViewModel>>();
            var retGroups = new List<TileViewModel>();
            FSLogger.DebugC($"{LogTag} after = {TileUtils.Describe(groups)}");

            var systemLauncherList = new List<TileViewModel>();
            for (int i = 0; i < tiles.Count; i++)
            {
                if (tiles[i].Type == "HomeMenuView")
                {
                    systemLauncherList.Add(tiles[i]);
                }
            }

            GenerateItems(systemLauncherGroup.Tile.ID, systemLauncherList, ref retItems);
            retGroups.Add(systemLauncherGroup);

            FSLogger.DebugC($"{LogTag} after = {TileUtils.Describe(items)}");

            return (retGroups, retItems);
        }
    }
}
