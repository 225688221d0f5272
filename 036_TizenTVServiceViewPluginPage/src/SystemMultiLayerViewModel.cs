namespace Tizen.TV.Service.ViewPlugin.Page
{
    using global::System.Collections.Generic;
    using Tizen.TV.Service.CoBA.Common;

    /// <summary>
    /// The view model of the system pages (the menu page SysMultiLayer, the setting page
    /// SysSingleLayer): the page's groups as the content page's (MultiViewModel), and two layers
    /// of its own: the top menu (the root's menu tiles in one row, SystemLauncherViewModel) and the
    /// preview (the rows of the tile set by SetPreviewTile, a layer view model kept per tile).
    /// The views hear Changed when the page's data changed.
    /// </summary>
    internal class SystemMultiLayerViewModel : MultiViewModel
    {
        private readonly NewPageModel edenModel;
        private SystemLauncherViewModel topMenuVM;
        private Tile topMenuTile;
        private Tile previewTile;
        private readonly List<Tile> previewTiles = new List<Tile>();

        public SystemMultiLayerViewModel(NewPageModel model) : base(model)
        {
            edenModel = model;
            LogTag = "[SystemMultiLayer]";
        }

        public Tile GetTile(SystemLayerType type)
        {
            switch (type)
            {
                case SystemLayerType.topmenu:
                    return topMenuTile;
                case SystemLayerType.preview:
                    return previewTile;
                default:
                    return null;
            }
        }

        public ListViewModel GetViewModel(SystemLayerType type)
        {
            switch (type)
            {
                case SystemLayerType.topmenu:
                    return topMenuVM;
                case SystemLayerType.preview:
                    return previewTile == null ? null : GetLayerViewModel(previewTile);
                default:
                    return null;
            }
        }

        /// <summary>The top menu lists the page root's menu tiles; it follows a new root.</summary>
        public void SetTopMenuTile()
        {
            if (root == null || root == topMenuTile)
            {
                return;
            }

            if (topMenuVM == null)
            {
                topMenuVM = new SystemLauncherViewModel(edenModel);
                edenModel.AddObserver(topMenuVM);
            }

            topMenuTile = root;
            topMenuVM.SetRoot(root);
        }

        /// <summary>The preview shows the rows of the tile (its layer view model is made once and kept).</summary>
        public void SetPreviewTile(Tile tile, bool usingShowInterval)
        {
            if (tile == null)
            {
                FSLogger.ErrorC("preview tile is null");
                return;
            }

            previewTile = tile;
            PreloadParentTile(tile, null, usingShowInterval);
            if (!previewTiles.Contains(tile))
            {
                previewTiles.Add(tile);
            }
        }

        /// <summary>Drops the preview layers kept: all of them, or all but the current one.</summary>
        public void ClearPreviewModelData(bool withCurrentPage)
        {
            foreach (var tile in previewTiles.ToArray())
            {
                if (withCurrentPage || tile != previewTile)
                {
                    RemovePageViewModel(tile);
                    previewTiles.Remove(tile);
                }
            }

            if (withCurrentPage)
            {
                previewTile = null;
            }
        }

        public override void OnNotify(PageModelEventArgs args)
        {
            base.OnNotify(args);

            if (args.Type == PageEventArgs.PageEventType.DataChanged)
            {
                Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.Changed));
            }
        }

        public void OnDestroy()
        {
            if (topMenuVM != null)
            {
                edenModel.RemoveObserver(topMenuVM);
                topMenuVM.Clear();
                topMenuVM = null;
            }

            topMenuTile = null;
            previewTile = null;
            previewTiles.Clear();
            Destroy();
        }
    }
}
