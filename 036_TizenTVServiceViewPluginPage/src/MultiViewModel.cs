/*
 * Shows a page's layers as groups that load a few at a time, and keeps a pool of layer view
 * models, one per parent tile. GenerateGroupsAndItems builds at most maxGroupCount groups from the
 * root's visible children, but counts every group that qualifies. Each PageShown call raises that
 * limit by one and rebuilds, until all groups are loaded. PreloadParentTile and
 * RemovePageViewModel move MultiLayerViewModel instances between layerDic and the unusedLayers
 * pool, registering each with the page model as an observer and unregistering it again. Once every
 * group is loaded, a data change whose qualifying group count differs from the root's child count
 * starts a one-second timer that rebuilds the view once.
 */
namespace Tizen.TV.Service.ViewPlugin.Page
{
    using Newtonsoft.Json;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Tizen.NUI;
    using Tizen.TV.Service.CoBA.Common;

    internal class MultiViewModel : ListViewModel
    {
        /// <summary>
        /// Sync range used when the root element's UI extension gives none.
        /// </summary>
        private static readonly int SYNC_RANGE = 3;

        private readonly NewPageModel edenModel;
        /// <summary>
        /// Layer view models in use, keyed by the parent tile each was rooted at; each one is
        /// registered as a model observer except between Stop and Start.
        /// </summary>
        private readonly Dictionary<Tile, MultiLayerViewModel> layerDic = new Dictionary<Tile, MultiLayerViewModel>();
        /// <summary>
        /// Pool of cleared layer view models; entries are taken from and returned to the tail, so
        /// the most recently released one is reused first.
        /// </summary>
        private readonly LinkedList<MultiLayerViewModel> unusedLayers = new LinkedList<MultiLayerViewModel>();

        /// <summary>
        /// Limit on how many groups GenerateGroupsAndItems builds; it starts at syncRange and grows
        /// by one per PageShown, capped at totalVisibleGroupCount.
        /// </summary>
        private int maxGroupCount = 3;
        private int syncRange = 3;
        /// <summary>
        /// Number of qualifying groups found by the last generation, including those beyond
        /// maxGroupCount.
        /// </summary>
        private int totalVisibleGroupCount = 0;
        /// <summary>
        /// One-shot rebuild timer: the Tick handler returns false, which stops a Tizen.NUI timer
        /// after that tick, so each Start yields one rebuild about a second later.
        /// </summary>
        private Timer updateTimer = new Timer(1000);
        private Tile currentTile;
        private MultiLayerViewModel currentLayer;

        /// <summary>
        /// Shape of the JSON read from the root element's UiExtension; no_move_mode is not read
        /// here.
        /// </summary>
        public class ViewModelExtension
        {
            public int sync_range { get; set; } = 3;

            public bool no_move_mode { get; set; } = false;
        }

        public MultiViewModel(NewPageModel model) : base(model)
        {
            edenModel = model;
            NeedNotifyGroup = true;

            // With no element or extension both fallbacks give 3, and the initial load limit
            // equals the sync range.
            var extension = root?.CurrentElement?.UiExtension?.ToObject<ViewModelExtension>();
            syncRange = extension?.sync_range ?? SYNC_RANGE;
            maxGroupCount = syncRange;

            updateTimer.Tick += (source, args) =>
            {
                using (new CheckTime($"UpdateAndNotifyViewChange {root?.ID}"))
                {
                    UpdateAndNotifyViewChange();
                }

                return false;
            };
        }

        /// <summary>
        /// Returns the layer for parentTile, either from an existing mapping or from the pool,
        /// creating a new one if the pool is empty, and roots it at the tile; position is unused. A
        /// repeat call for the same tile returns the same instance without re-rooting it or
        /// changing its show interval.
        /// </summary>
        public MultiLayerViewModel PreloadParentTile(Tile parentTile, Position position, bool showInterval)
        {
            FSLogger.DebugC($"Preloading {parentTile?.ID}");

            var vm = layerDic.GetOrDefault(parentTile, null);

            if (vm == null)
            {
                FSLogger.DebugC($"Preloading {parentTile?.ID} reinitializing");
                try
                {
                    if (unusedLayers.Count <= 0)
                    {
                        var layerViewModel = new MultiLayerViewModel(edenModel);
                        unusedLayers.AddFirst(layerViewModel);
                    }

                    vm = unusedLayers.Last();
                    unusedLayers.RemoveLast();

                    layerDic.Add(parentTile, vm);
                    edenModel.AddObserver(vm);
                    vm.SetShowInterval(showInterval);
                    vm.SetRoot(parentTile);

                }
                catch (global::System.InvalidOperationException e)
                {
                    FSLogger.Exception(e);
                }
            }

            FSLogger.DebugC($"Preloading {parentTile?.ID} done");

            return vm;
        }

        public int GetSyncRange()
        {
            return syncRange;
        }

        /// <summary>
        /// Releases the layer for parentTile: clears it, returns it to the pool, stops it observing
        /// the model and drops the mapping; a null or unknown tile is ignored.
        /// </summary>
        public void RemovePageViewModel(Tile parentTile)
        {
            if (parentTile == null)
            {
                return;
            }

            var vm = layerDic.GetOrDefault(parentTile, null);
            if (vm != null)
            {
                vm.Clear();
                unusedLayers.AddLast(vm);
                edenModel.RemoveObserver(vm);
                layerDic.Remove(parentTile);
            }
        }

        /// <summary>
        /// The show interval is on when groupCount reaches syncRange: with syncRange 3, a
        /// groupCount of 3 turns it on and 2 leaves it off.
        /// </summary>
        public void SetParentTile(Tile parentTile, Position position, int groupCount)
        {
            if (parentTile == null)
            {
                FSLogger.ErrorC("parent tile is null");
                return;
            }

            FSLogger.DebugC($"SetParentTile {parentTile.ID}");
            currentTile = parentTile;
            currentLayer = PreloadParentTile(parentTile, position, groupCount >= syncRange);
            FSLogger.DebugC($"SetParentTile {parentTile.ID} done");
        }


        /// <summary>
        /// Layers stay in layerDic, so Start can reattach them.
        /// </summary>
        public void Stop()
        {
            updateTimer?.Stop();
            foreach (var l in layerDic)
            {
                edenModel.RemoveObserver(l.Value);
            }
        }

        /// <summary>
        /// Reattaches the active layers to the model; the update timer is not restarted here.
        /// </summary>
        public void Start()
        {
            foreach (var l in layerDic)
            {
                edenModel.AddObserver(l.Value);
            }
        }

        /// <summary>
        /// Lets one more group load. With maxGroupCount 3 and 5 qualifying groups, successive calls
        /// give 4 (returns false) and then 5 (returns true), and later calls stay at 5. The cap
        /// uses the count from the previous generation, before this call's rebuild updates it.
        /// </summary>
        public bool PageShown()
        {
            ++maxGroupCount;
            if (maxGroupCount >= totalVisibleGroupCount)
            {
                maxGroupCount = totalVisibleGroupCount;
            }

            FSLogger.DebugC($"{LogTag}.{maxGroupCount}th...");
            UpdateAndNotifyViewChange();
            return maxGroupCount == totalVisibleGroupCount;
        }

        /// <summary>
        /// True while fewer groups are built than qualify.
        /// </summary>
        public bool HasUnloadItems => maxGroupCount < totalVisibleGroupCount;

        public void RemoveViewModel()
        {
            //do nothing
        }

        /// <summary>
        /// Resets the load limit to the extension's sync_range, or 3, without rebuilding; syncRange
        /// keeps the value read in the constructor.
        /// </summary>
        public void CreateViewModel()
        {
            var extension = root?.CurrentElement?.UiExtension?.ToObject<ViewModelExtension>();
            maxGroupCount = extension?.sync_range ?? SYNC_RANGE;
        }

        public MultiLayerViewModel GetLayerViewModel(Tile parentTile)
        {
            return layerDic.GetOrDefault(parentTile, null);
        }

        public override void OnNotify(PageModelEventArgs args)
        {
            FSLogger.DebugC($"{LogTag}.OnNotify {args.ToString()} {args.Parent.ToString()}");
            base.OnNotify(args);

            if (args.Type != PageEventArgs.PageEventType.DataChanged)
            {
                return;
            }

            // The timer starts only when every group is loaded, the qualifying group count differs
            // from the root's raw child count, and no rebuild is already pending.
            if (HasUnloadItems)
            {
                return;
            }
            else if (totalVisibleGroupCount == edenModel.GetChildren(root).Count)
            {
                return;
            }
            else if (updateTimer.IsRunning())
            {
                return;
            }

            FSLogger.DebugC($"Start updateTimer. loadCount : {maxGroupCount}, visibleCount : {totalVisibleGroupCount}, {edenModel.GetChildren(root).Count}");
            updateTimer.Start();
        }

        public void Reset()
        {
            this.OnDataChanged();
        }

        /// <summary>
        /// A group qualifies when its visible items have at least one visible child between them,
        /// or when its layer_type is "topbanner". Only the first maxGroupCount qualifying groups
        /// get items built, but all are counted: 5 qualifying groups with maxGroupCount 3 return 3
        /// groups and set totalVisibleGroupCount to 5.
        /// </summary>
        protected override (List<TileViewModel>, List<List<TileViewModel>>) GenerateGroupsAndItems()
        {
            var tiles = GetVisibleChildren(root, true);

            var retItems = new List<List<TileViewModel>>();
            var retGroups = new List<TileViewModel>();

            var groupCount = 0;

            foreach (var groupTileVM in tiles)
            {
                var items = GetVisibleChildren(groupTileVM.Tile, false);
                var json = groupTileVM.Tile.CurrentElement?.UiExtension?.ToObject<LayerDetail>();
                var isTopBanner = !string.IsNullOrWhiteSpace(json?.layer_type) && json.layer_type.Equals("topbanner");
                // With KeepEmptyGroups, a group with no items passes this check but still needs
                // the top-banner flag below, because its itemCount is 0.
                if ((items.Count > 0 || KeepEmptyGroups) || isTopBanner)
                {
                    var itemCount = 0;
                    foreach (var item in items)
                    {
                        itemCount += CountVisibleChildren(item.Tile);
                    }
                    FSLogger.InfoC($"ContentLayer itemCount : {itemCount}, isTopBanner[{(isTopBanner ? "true" : "false")}]");

                    if (itemCount > 0 || isTopBanner)
                    {
                        if (maxGroupCount > retGroups.Count)
                        {
                            GenerateItems(groupTileVM.Tile.ID, items, ref retItems);
                            retGroups.Add(groupTileVM);
                            FSLogger.InfoC($"{LogTag} Group {groupTileVM.Tile.ID}, Item count = {items.Count}");
                        }

                        ++groupCount;
                    }
                }
            }

            totalVisibleGroupCount = groupCount;

            FSLogger.InfoC($"MaxGroup = {maxGroupCount}, CurrentGroupCount = {retGroups.Count}, visibleGroupCount = {totalVisibleGroupCount}");

            return (retGroups, retItems);
        }

        /// <summary>
        /// Stops and disposes the timer, destroys both active and pooled layers, and empties the
        /// base lists; afterwards updateTimer is null.
        /// </summary>
        public void Destroy()
        {
            updateTimer?.Stop();
            updateTimer?.Dispose();
            updateTimer = null;

            foreach (var l in layerDic)
            {
                edenModel.RemoveObserver(l.Value);
                l.Value.Destroy();
            }

            layerDic.Clear();
            foreach (var l in unusedLayers)
            {
                l.Destroy();
            }

            unusedLayers.Clear();

            base.Clear();
            base.groups.Clear();
            base.items.Clear();
        }

        /// <summary>
        /// Rebuilds first, so the answer reflects the current model and load limit; only loaded
        /// groups count.
        /// </summary>
        public bool HasVisibleLayer()
        {
            UpdateAndNotifyViewChange();
            if (base.groups.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the index of the loaded group whose items have tile as a visible child in
        /// refModel, or -1 if none do; groups beyond the load limit are not searched.
        /// </summary>
        public int FindTileGroupCount(Tile tile)
        {
            for (int i = 0; i < items.Count; i++)
            {
                for (int j = 0; j < items[i].Count; j++)
                {
                    var refItem = refModel.GetChildren(items[i][j].Tile);

                    for (int k = 0; k < refItem?.Count; k++)
                    {
                        if (refItem[k] == tile && refItem[k].IsVisible())
                        {
                            FSLogger.DebugC($"ref Item : {refItem[k].ID} == FocusTile: {tile.ID}, GroupCount : {i}");
                            return i;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Picks the first visible focus-priority child of root that has a visible child which
        /// itself has a visible child, and returns its FindGroupIndex result. It returns 0 when
        /// that index is negative or when no target qualifies.
        /// </summary>
        public int GetDefaultFocusIndex()
        {
            List<Tile> focusPriorityList = edenModel.FindFocusPriorityChildList(root);

            if (focusPriorityList != null && focusPriorityList.Count > 0)
            {
                foreach (var focussTarget in focusPriorityList)
                {
                    if (focussTarget == null || !focussTarget.IsVisible())
                    {
                        continue;
                    }

                    var subFSnippetList = edenModel.GetChildren(focussTarget);

                    if (subFSnippetList != null)
                    {
                        foreach (var subFSnippet in subFSnippetList)
                        {
                            if (!subFSnippet.IsVisible())
                            {
                                continue;
                            }
                            else
                            {
                                var subTileViewList = edenModel.GetChildren(subFSnippet);
                                if (subTileViewList != null)
                                {
                                    foreach (var subTileView in subTileViewList)
                                    {
                                        if (subTileView.IsVisible())
                                        {
                                            var groupIndex = FindGroupIndex(focussTarget);
                                            FSLogger.InfoC($"GetDefaultFocus : [{groupIndex}]{focussTarget.ID}");
                                            return (groupIndex < 0) ? 0 : groupIndex;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return 0;
        }
    }
}
