/*
 * Holds a two-level page of groups under a root tile, generated in stages, and keeps a pooled
 * MultiLayerViewModel for each parent tile that is currently preloaded. Layers move between
 * layerDic (active, registered as page-model observers) and unusedLayers (released, unregistered)
 * through PreloadParentTile and RemovePageViewModel. CreateViewModel reads the root's sync range,
 * syncs that many children and sets maxGroupCount. GenerateGroupsAndItems then emits only groups
 * up to that index while counting every group that has visible items. PageShown raises the limit
 * one group per call, and HasUnloadItems compares against the count from the last generation, so a
 * generation must have run before their results mean anything.
 */
namespace Tizen.TV.Service.ViewPlugin.Page {
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Linq;
    using global::System.Runtime.Serialization.Json;
    using global::System.Timers;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA2.BPI;

    internal class MultiViewModel : ListViewModel {
        /// <summary>
        /// Serves both as the fallback sync range and as the number of leading root children that
        /// RemoveViewModel keeps.
        /// </summary>
        private static readonly int MaintaniedLayercount = 3;

        private readonly PageModel edenModel;

        /// <summary>
        /// Active layer per parent tile; every value here is also registered as an observer of
        /// edenModel.
        /// </summary>
        private readonly Dictionary<Tile, MultiLayerViewModel> layerDic = new Dictionary<Tile, MultiLayerViewModel>();

        /// <summary>
        /// Pool of released layers: RemovePageViewModel appends to the tail and PreloadParentTile
        /// takes from the tail, so the most recently released layer is reused first.
        /// </summary>
        private readonly LinkedList<MultiLayerViewModel> unusedLayers = new LinkedList<MultiLayerViewModel>();

        /// <summary>
        /// Highest group index GenerateGroupsAndItems may emit; -1 emits nothing until
        /// CreateViewModel sets it.
        /// </summary>
        private int maxGroupCount = -1;
        private int showSyncRange = 3;

        private Tile currentTile;
        private MultiLayerViewModel currentLayer;

        /// <summary>
        /// Number of groups with at least one visible item, recomputed on every generation,
        /// including those not yet emitted.
        /// </summary>
        private int totalVisibleGroupCount = 0;

        public MultiViewModel(PageModel model) : base(model) {
            this.edenModel = model;
            this.edenModel.ClearDummyTiles();
        }

        public MultiLayerViewModel PreloadParentTile(
            Tile parentTile, ListViewModel.Position position) {
            FSLogger.Debug("Preloading " + parentTile?.ID);
            MultiLayerViewModel layerViewModel =
                this.layerDic.GetOrDefault(parentTile, null);
            if (layerViewModel == null) {
                FSLogger.Debug("Preloading " + parentTile?.ID + " reinitializing");
                try {
                    // When the pool is empty a new layer is placed in it, so the Last() below
                    // always has an element.
                    if (this.unusedLayers.Count <= 0) {
                        MultiLayerViewModel plv = new MultiLayerViewModel(this.edenModel);
                        this.unusedLayers.AddFirst(plv);
                    }

                    layerViewModel = this.unusedLayers.Last();
                    this.unusedLayers.RemoveLast();
                    this.layerDic.Add(parentTile, layerViewModel);
                    this.edenModel.AddObserver(layerViewModel);
                    layerViewModel.PrepareLoading(position);
                    layerViewModel.SetRoot(parentTile);
                } catch (InvalidOperationException e) {
                    FSLogger.Exception(e);
                }
            } else {
                layerViewModel.PrepareLoading(position);
            }

            FSLogger.Debug("Preloading " + parentTile?.ID + " done");
            return layerViewModel;
        }

        // Remove inactive layer view models
        public void RemovePageViewModel(Tile parentTile) {
            if (null == parentTile) {
                return;
            }

            MultiLayerViewModel vm = this.layerDic.GetOrDefault(parentTile, null);
            if (vm != null) {
                vm.Clear();
                this.unusedLayers.AddLast(vm);
                this.edenModel.RemoveObserver(vm);
                this.layerDic.Remove(parentTile);
            }
        }

        public void SetParentTile(Tile parentTile, Position position) {
            if (parentTile == null) {
                FSLogger.Error("parent tile is null");
                return;
            }

            FSLogger.Debug("SetParentTile " + parentTile.ID);
            this.currentTile = parentTile;
            // May be null if preloading caught an exception before a layer was assigned.
            this.currentLayer = this.PreloadParentTile(parentTile, position);
            FSLogger.Debug("SetParentTile " + parentTile.ID + " done");
        }

        /// <summary>
        /// Reveals one more group per call, capped at the last group index. Returns true once every visible
        /// group is shown. With a sync range of 3, maxGroupCount starts at 2, so the fourth group
        /// appears on the first call.
        /// </summary>
        public bool PageShown() {
            this.maxGroupCount++;
            // Clamps at the last index; with 5 visible groups and maxGroupCount 3 the increment
            // gives 4, which equals 5 - 1, so the call returns true. With no visible groups it
            // settles at -1 and returns true.
            if (this.maxGroupCount >= this.totalVisibleGroupCount - 1) {
                this.maxGroupCount = this.totalVisibleGroupCount - 1;
            }

            FSLogger.Debug($"{LogTag}.{this.maxGroupCount}th...");
            this.UpdateAndNotifyViewChange();

            return this.maxGroupCount == this.totalVisibleGroupCount - 1;
        }

        /// <summary>
        /// True while visible groups beyond maxGroupCount are still left out of the generated list.
        /// </summary>
        public bool HasUnloadItems => this.maxGroupCount < totalVisibleGroupCount - 1;

        public void RemoveViewModel() {
            var childList = this.edenModel.GetChildren(root);
            if (childList != null) {
                // Deletes every root child from index 3 on; with 5 children, indices 3 and 4 are
                // deleted and the first three stay.
                for (int i = MaintaniedLayercount; i < childList.Count; i++) {
                    if (childList[i] != null) {
                        FSLogger.Debug("Clear Viewmodel " + childList[i].ID);
                        this.edenModel.DeleteAll(root, childList[i]);
                    }
                }
            }
        }

        public void CreateViewModel() {
            // Takes sync_range from the root element's UI extension JSON; a missing key also
            // yields 3 through the class default.
            this.showSyncRange = this.root?.CurrentElement?.UiExtension
                                     ?.ToObject<ViewModelExtension>()?.sync_range ??
                                 MultiViewModel.MaintaniedLayercount;

            this.edenModel.SyncChild(this.root?.ID, null, this.showSyncRange);
            var childList = this.root == null
                            ? null
                            : this.edenModel.GetChildren(this.root);
            // Fully syncs the mapped entities of the first showSyncRange children; a range of 0 or
            // less never hits the break, so every child is synced.
            for (int i = 0; i < childList?.Count; i++) {
                var entity = this.edenModel.MapEntity(childList[i]);
                FSLogger.Debug(string.Format("childList[i] = {0}, entity ={1}", childList[i].ID, entity));
                if (entity != null) {
                    edenModel.SyncAll(entity);
                }

                if (this.showSyncRange == i + 1) {
                    break;
                }
            }

            this.edenModel.SyncRange = this.showSyncRange;
            this.edenModel.CreateChildSyncRange(root?.ViewPluginEntity);
            // With range 3 this becomes 2, so the first generation emits groups 0 to 2.
            this.maxGroupCount = this.showSyncRange - 1;
        }

        public MultiLayerViewModel GetLayerViewModel(Tile parentTile) {
            return this.layerDic.GetOrDefault(parentTile, null);
        }

        public override void OnNotify(PageModelEventArgs args) {
            FSLogger.Debug(LogTag + ".OnNotify " + args.ToString());
            base.OnNotify(args);
        }

        public void Reset() {
            this.OnDataChanged();
        }

        protected override (List<TileViewModel> groups,
            List<List<TileViewModel>> items) GenerateGroupsAndItems() {
            var groupChildren = this.GetVisibleChildren(this.root, true);
            var multiItems = new List<List<TileViewModel>>();
            var groupItems = new List<TileViewModel>();
            var visibleGroupCount = 0;
            if (groupChildren != null) {
                foreach (TileViewModel parent in groupChildren) {
                    var contentList = GetVisibleChildren(parent.Tile, false);
                    // With KeepEmptyGroups an empty content list passes this check, but its
                    // itemCount stays 0, so it is neither emitted nor counted.
                    if (contentList != null &&
                        (contentList.Count > 0 || this.KeepEmptyGroups)) {
                        int itemCount = 0;
                        foreach (var content in contentList) {
                            itemCount += CountVisibleChildren(content.Tile);
                        }

                        FSLogger.Debug(string.Format("ContentLayer itemCount : {0}", itemCount));
                        if (itemCount > 0) {
                            // Groups are emitted in order while the emitted count has not passed
                            // maxGroupCount; with maxGroupCount 2 and 5 qualifying groups, 3 are
                            // emitted and visibleGroupCount still reaches 5.
                            if (this.maxGroupCount >= groupItems.Count) {
                                GenerateItems(parent.Tile.ID, contentList, ref multiItems);
                                groupItems.Add(parent);
                                FSLogger.Debug(
                                    $"{LogTag} Group {parent.Tile.ID}, Item count = {contentList.Count}");
                            }

                            visibleGroupCount++;
                        }
                    }
                }
            }

            this.totalVisibleGroupCount = visibleGroupCount;
            FSLogger.Debug(
                $"MaxGroup = {this.maxGroupCount}, CurrentGroupCount = {groupItems.Count}, visibleGroupCount = {this.totalVisibleGroupCount}");
            return (groupItems, multiItems);
        }

        public void Destroy() {
            // Active layers are unregistered before being destroyed; pooled layers were already
            // unregistered when released.
            foreach (var pair in this.layerDic) {
                this.edenModel.RemoveObserver(pair.Value);
                pair.Value.Destroy();
            }

            this.layerDic.Clear();
            foreach (var vm in this.unusedLayers) {
                vm.Destroy();
            }

            this.unusedLayers.Clear();
            this.Clear();

            this.groups.Clear();
            this.items.Clear();
        }

        public bool HasVisibleLayer() {
            // Regenerates the groups first, so the answer reflects the current model and
            // maxGroupCount.
            this.UpdateAndNotifyViewChange();
            if (this.groups.Count > 0) {
                return true;
            }

            return false;
        }

        public int FindTileGroupCount(Tile tile) {
            // Searches only the emitted items and returns the index of the first group whose item
            // has the tile as a visible child, or -1 when none has.
            for (int i = 0; i < this.items.Count; i++) {
                for (int j = 0; j < this.items[i].Count; j++)
                {
                    var childList = this.refModel.GetChildren(this.items[i][j].Tile) ?? null;
                    for (int k = 0; k < childList?.Count; k++)
                    {
                        if (childList[k] == tile && childList[k].IsVisible())
                        {
                            FSLogger.Debug($"ref Item : {childList[k].ID} == FocusTile: {tile.ID}, GroupCount : {i}");
                            return i;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Shape of the UI extension JSON read by CreateViewModel.
        /// </summary>
        public class ViewModelExtension {
            public int sync_range { get; set; } = 3;
        }
    }
}
