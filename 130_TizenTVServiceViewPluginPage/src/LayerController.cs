/*
 * Keeps one view for each row of a multi-row page. For each group in the view model it takes the
 * row's tile, reads a layer type from that tile's UI extension, and creates, reuses or replaces a
 * LayerView placed in the matching background slot. LoadLayer drives the rebuild: it fills a fresh
 * list of row view models, destroys views whose view models dropped out, and then makes that list
 * the set that ControlLayer sends commands to. Focus is tracked by CurrentTileCount (row index)
 * and currentLayerTile (that row's tile), which MoveFocusLayer keeps in step, and list positions
 * saved by tile ID let a hidden row reopen where it was. SetLayerController must run before
 * LoadLayer, because layerBackground is used there without a null check.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Core;
using System.Linq;
using Newtonsoft.Json;
using Component = Tizen.TV.FLUX.Component.Component;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class LayerController : IChangeValue
    {
        /// <summary>
        /// Invoked during a reload when the focused row's view now sits at a different row index,
        /// so focus can move off it before the view is reset.
        /// </summary>
        public Action FocusToDummy { get; set; }

        private MultiViewModel vm;
        private LayerTypeManager layerTypeManager;
        /// <summary>
        /// Live view for each row view model. Entries are added in UpdateLayer and removed when the
        /// layer type changes, when the row drops out of a load, or in DestroyLayerList.
        /// </summary>
        private Dictionary<MultiLayerViewModel, LayerView> layerViewDic = new Dictionary<MultiLayerViewModel, LayerView>();
        /// <summary>
        /// Row view models from the last completed LoadLayer, in row order. ControlLayer walks only
        /// this list, so a view not listed here gets no commands.
        /// </summary>
        private List<MultiLayerViewModel> layerViewModelList = new List<MultiLayerViewModel>();
        /// <summary>
        /// Last list position of each row, keyed by root tile ID. It is written when a row is
        /// reported invisible and passed to SetParentTile when that row loads again; OnReset and
        /// DestroyLayerList empty it.
        /// </summary>
        private Dictionary<string, ListViewModel.Position> layerListPositionDic = new Dictionary<string, ListViewModel.Position>();

        private BaseBackground layerBackground = null;

        /// <summary>
        /// Tile of the focused row, set only by MoveFocusLayer from CurrentTileCount; null when
        /// that index has no tile.
        /// </summary>
        private Tile currentLayerTile = null;

        private Layout rootLayout = null;
        private BaseScrollView scrollView = null;

        /// <summary>
        /// Horizontal position of the focused item saved by SetPrePosition; -1 means none.
        /// TrySetFocus uses it once and then resets it.
        /// </summary>
        private int positionX = -1;
        /// <summary>
        /// Index into the group list of the row that holds or receives focus.
        /// </summary>
        public int CurrentTileCount { get; set; } = 0;
        public bool HasFocus { get; set; } = false;

        /// <summary>
        /// Passed to every view built by layerTypeManager and destroyed in Destroy.
        /// </summary>
        private Description description = new Description();

        /// <summary>
        /// Registers for "media_control" changes, which arrive in OnChangeValue; Destroy
        /// unregisters.
        /// </summary>
        public LayerController(MultiViewModel vm)
        {
            this.vm = vm;
            layerTypeManager = new LayerTypeManager();
            Vdb.GetInstance().RegisterListener("media_control", this);
        }

        public BaseBackground GetBackground() {
            return layerBackground;
        }

        /// <summary>
        /// Views whose layer count is -1 are skipped and keep their old properties.
        /// </summary>
        public void UpdateLayerProperty(Tile tile)
        {
            if (tile != null)
            {
                var layerView = GetLayerView(tile);
                if (layerView != null && layerView.GetLayerCount() != -1)
                    layerView.SetLayerProperty(tile);
            }
        }

        /// <summary>
        /// A null tile, a missing element or extension, or a blank layer_type all fall back to the
        /// configured default type.
        /// </summary>
        internal string GetLayerType(Tile tile)
        {
            var layerElement = tile?.CurrentElement?.UiExtension?.ToObject<LayerDetail>();
            
            if (!string.IsNullOrWhiteSpace(layerElement?.layer_type))  
                return layerElement?.layer_type;
            
            return VPGUIConfig.DEFAULT_LAYER_TYPE;
        }

        /// <summary>
        /// Brings one row's view up to date for row index tileCount and appends its view model to
        /// list. The view model is appended before any check, so it counts as in use even if an
        /// early return follows.
        /// </summary>
        private void UpdateLayer(Tile tile, int tileCount, ref List<MultiLayerViewModel> list)
        {
            using (new CheckTime("UpdateLayer"))
            {
                ListViewModel.Position prevPosition = null;
                // A saved position means this row was hidden before; passing it to SetParentTile
                // lets the row resume there.
                if (layerListPositionDic.ContainsKey(tile.ID)) {
                    prevPosition = layerListPositionDic[tile.ID];
                    FSLogger.Debug($"{tile.ID}'s SwapIn Position :  Group[{prevPosition.Group}] Item[{prevPosition.Item}] Offset[{prevPosition.Offset}]");
                }

                vm.SetParentTile(tile, prevPosition);
                MultiLayerViewModel layerVM = vm.GetLayerViewModel(tile);

                string layerType = GetLayerType(tile);
                LayerView layerview = layerViewDic.GetOrDefault(layerVM);

                list.Add(layerVM);
                
                // A view built for another layer type cannot be reused, so it is unhooked from
                // layout callbacks, destroyed and dropped, and the creation path below builds a
                // new one.
                if (layerview != null && layerview.GetLayerType() != layerType) {
                    FSLogger.Debug("currentLayerType:" + layerview.GetLayerType() + " != layerType:" + layerType);
                    layerview.ParentUpdateLayout -= ScrollViewUpdateLayout;
                    layerview.OnDestroy();
                    if (layerVM != null) layerViewDic.Remove(layerVM);
                    layerview = null;
                }

                // Background slots for this row and the row before it. Both come from the
                // backgrounds rebuilt in UpdateLayer(), so that call has to run first.
                Layout bgLayer = layerBackground.GetBackgroundLayer(tileCount);
                Layout prevBgLayer = layerBackground.GetBackgroundLayer(tileCount - 1);
                
                // Creation path. The order is: register the view, build it inside bgLayer, hook
                // the layout callback, attach it to its parent slots, apply tile properties, then
                // reset and swap in. With no bgLayer the new view is neither registered nor shown.
                if (layerview == null) {
                    FSLogger.Debug($"Layerview == null, CreateLayer[{tileCount}]");
                    layerVM?.SetReturnFocus(ReturnFocus);
                    if (layerVM == null)
                    {
                        FSLogger.Exception(new Exception($"layerVM is null, please check layerVM : {layerVM}"));
                        return;
                    }
                    layerview = layerTypeManager.Instance(layerType, layerVM, description);
                    if (layerview == null) {
                        FSLogger.Exception(new Exception("Layerview is null, please check layertype : " + layerType));
                        return;
                    }
                    
                    if (bgLayer != null) {
                        // Add would throw on a duplicate key, so a view model that already owns a
                        // view is logged and left as it is.
                        if (layerViewDic.ContainsKey(layerVM)) {
                            FSLogger.Exception(new Exception("Exception " + tile?.ID + ", " + layerVM?.GetRoot()?.ID));
                            return; 
                        }

                        layerViewDic.Add(layerVM, layerview);
                        layerview.CreateViews(bgLayer);
                        layerview.ParentUpdateLayout += ScrollViewUpdateLayout;
                        layerview.UpdateParent(bgLayer, prevBgLayer, tileCount);
                        layerview.SetLayerProperty(tile);
                        layerview.ResetViews(true);
                        layerview.SwapIn();
                    }
                } else {
                    // Reuse path. The count differs when the row moved, for example a view built
                    // as row 3 that is now loaded as row 2. A moved row with a slot is reset and
                    // swapped in; otherwise only RequestCreate is asked of it.
                    bool layerCountChanged = layerview.GetLayerCount() != tileCount;
                    // Focus goes to the dummy only when the moved view holds focus and both the
                    // page focus state and the window focus allow it.
                    if (layerCountChanged && CurrentState.IsFocused(FocusType.Max) && layerview.HasFocus() && CurrentState.WindowFocused) {
                        FSLogger.Info("Set Focus to DummyView. count : " + tileCount);
                        FocusToDummy?.Invoke();
                    }
                    layerview.UpdateParent(bgLayer, prevBgLayer, tileCount);
                    layerview.SetLayerProperty(tile);
                    if (bgLayer != null && layerCountChanged) {
                        layerview.ResetViews(true);
                        layerview.SwapIn();
                    } else {
                        layerview.RequestCreate();
                    }
                }
            }
        }

        /// <summary>
        /// Called by a row's view model when that row has to give up focus. Rows are tried from the
        /// current row downward in the list, then back toward the top. For example, with current
        /// row 2 and 5 rows, the order is 2, 3, 4, then 1, 0. If no row accepts focus, the second
        /// depth is disabled.
        /// </summary>
        private void ReturnFocus()
        {
            int currentCount = CurrentTileCount;
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
            for (int i = currentCount; i < vm.GetGroupList().Count; i++)
            {
                FSLogger.Debug($"CurrentTileCount ReturnFocus i : {i}");
                CurrentTileCount = i;
                if (TrySetFocus(SetFocusType.AutoFocus))
                {
                    FSLogger.Info($"Return to {CurrentTileCount} layer");
                    return;
                }
            }

            for (int i = 0; i < currentCount; i++)
            {
                FSLogger.Debug($"CurrentTileCount ReturnFocus currentCount - 1 - i : {currentCount - 1 - i}");
                CurrentTileCount = currentCount - 1 - i;
                if (TrySetFocus(SetFocusType.AutoFocus))
                {
                    FSLogger.Info($"Return to {CurrentTileCount} layer");
                    return;
                }
            }

            FSLogger.Info("This page is not focusable");
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.DISABLE_SECOND_DEPTH, null);
        }

        /// <summary>
        /// Supplies the container, scroll view and background used by the loading and layout
        /// methods; call it before LoadLayer.
        /// </summary>
        public void SetLayerController(Layout rootLayout, BaseScrollView scrollView, BaseBackground layerBackground) {
            this.rootLayout = rootLayout;
            this.scrollView = scrollView;
            this.layerBackground = layerBackground;
        }

        /// <summary>
        /// First removes from the old list every view model that is still in use; what remains has
        /// dropped out. Example: old [A, B, C] and new [B, D] leave A and C. Each of those with a
        /// view is reported invisible (which saves its position), its page view model is removed,
        /// and the view is swapped out, destroyed and unregistered.
        /// </summary>
        private void RemoveUnusedLayerViewModel(ref List<MultiLayerViewModel> newList)
        {
            for (int i = 0; i < newList.Count; i++) {
                if (layerViewModelList.Contains(newList[i])) layerViewModelList.Remove(newList[i]);
            }
            for (int i = 0; i < layerViewModelList.Count; i++) {
                LayerView layer = layerViewDic.GetOrDefault(layerViewModelList[i]);
                if (layer != null) {
                    FSLogger.Info("RemoveUnusedLayerViewModel " + layer.GetRootTile()?.ID);
                    NotifyVisibilityChange(layer, layer.GetRootTile(), false);
                    vm.RemovePageViewModel(layer.GetRootTile());
                    layer.SwapOut();
                    layer.OnDestroy();
                    layer = null;
                    layerViewDic.Remove(layerViewModelList[i]);
                }
            }
        }

        /// <summary>
        /// Group updates are not handled here.
        /// </summary>
        public void OnUpdateGroup(int groupIndex, TileViewModel tile) { }


        /// <summary>
        /// Tells every row that a layout pass is starting (false), relays out the scroll view, then
        /// tells the rows it has ended (true). Only an OffsetScrollView can animate; any other
        /// scroll view is laid out without animation.
        /// </summary>
        public void ScrollViewUpdateLayout(bool withAni)
        {
            using (new CheckTime("ScrollView UpdateLayout"))
            {
                ControlLayer(Command.NeedUpdateLayout, new CommandArgs(false));

                var scrollView = this.scrollView as OffsetScrollView;
                if (scrollView != null)
                {
                    if (withAni)
                    {
                        scrollView.GetScrollView().UpdateLayoutWithAnimation();
                    }
                    else
                    {
                        scrollView.GetScrollView().UpdateLayout();
                    }
                }
                else
                {
                    this.scrollView?.GetScrollView().UpdateLayout();
                }

                ControlLayer(Command.NeedUpdateLayout, new CommandArgs(true));
            }
        }

        /// <summary>
        /// Rebuilds the background slots from the current group list; the per-row UpdateLayer reads
        /// its slots from here.
        /// </summary>
        public void UpdateLayer()
        {
            layerBackground.UpdateLayerBackground(vm.GetGroupList());
        }

        /// <summary>
        /// Rebuilds every row view from the group list. Returns false when skip is set and the
        /// elapsed time passes the limit; the views built so far stay registered, but the command
        /// list and the unused views are not updated.
        /// </summary>
        public bool LoadLayer(bool usingInitCount, bool skip = true)
        {
            long start = FSLogger.CurrentTime();
            UpdateLayer();

            // The focused index is clamped to the rows that exist. With 4 groups and an index of 6
            // it becomes 3, and with no groups it becomes 0.
            CurrentTileCount = usingInitCount ? InitialLayerCount() : CurrentTileCount;

            int groupCount = vm.GetGroupList().Count;
            if (groupCount == 0) { 
                CurrentTileCount = 0; 
            }
            else if (CurrentTileCount > groupCount - 1) {
                CurrentTileCount = groupCount - 1; 
            }
            FSLogger.Info($"LoadLayer focusedLayer : {CurrentTileCount}/{groupCount}");

            // Pending requests of the previously loaded rows are cancelled before any view is
            // touched.
            ControlLayer(Command.RequestCancel, null);
            List<MultiLayerViewModel> newList = new List<MultiLayerViewModel>();

            for (int i = 0; i < groupCount; i++) {
                Tile focusedTile = GetCurrentTile(i);
                if (focusedTile != null) {
                    FSLogger.Info($"LoadLayer ID :{focusedTile.ID} Count: {i}");
                    UpdateLayer(focusedTile, i, ref newList);

                    // The limit is in the units returned by FSLogger.CurrentTime and is measured
                    // from the start of this call.
                    if (skip && (FSLogger.CurrentTime() - start) > 5000000)
                    {
                        FSLogger.Error($"[Skip] duration = {FSLogger.CurrentTime() - start}");
                        newList.Clear();
                        return false;
                    }
                }
            }
            // Must run before layerViewModelList is replaced, because it finds dropped rows by
            // comparing against the old list.
            RemoveUnusedLayerViewModel(ref newList);

            layerViewModelList.Clear();
            for (int i = 0; i < newList.Count; i++) layerViewModelList.Add(newList[i]);
            newList.Clear();

            return true;
        }

        /// <summary>
        /// Drops the saved item position so the next TrySetFocus does not reuse it.
        /// </summary>
        public void FocusedToSideBar()
        {
            positionX = -1;
        }

        /// <summary>
        /// Returns null for an index outside the group list or for a null entry.
        /// </summary>
        public Tile GetCurrentTile(int count)
        {
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
            if (groupList.Count <= count || count < 0)
            {
                return null;
            }

            return groupList[count]?.Tile;
        }

        /// <summary>
        /// Resets every row's list and forgets the saved item position and all saved row positions,
        /// so rows reopen at their start.
        /// </summary>
        public void OnReset()
        {
            FSLogger.Debug($"Reset LayerCount {layerViewModelList.Count}");

            positionX = -1;
            foreach (var layer in layerViewDic.Values)
            {
                if (layer != null)
                {
                    layer.ResetLayerList();
                }
            }
            layerListPositionDic.Clear();  
        }

        /// <summary>
        /// Asks the focused row's view for its focused tile; null when no row is focused or that
        /// row has no view.
        /// </summary>
        internal Tile GetFocusedTile() {
            if (currentLayerTile == null) return null;

            MultiLayerViewModel layerVM = vm.GetLayerViewModel(currentLayerTile);
            LayerView layer = layerViewDic.GetOrDefault(layerVM);
            return layer?.GetFocusedTile();
        }

        /// <summary>
        /// Sends the command to each listed row that has a view. Commands that the switch does not
        /// list, and UnSubscribeKeyEvent, do nothing.
        /// </summary>
        public void ControlLayer(Command command, CommandArgs commandArgs = null)
        {
            FSLogger.Debug($"{command.ToString()}, layerViewModelList = {layerViewModelList.Count}");
            for (int i = 0; i < layerViewModelList.Count; i++)
            {
                var layer = layerViewDic.GetOrDefault(layerViewModelList[i]);
                if (layer != null)
                {
                    switch (command)
                    {
                        case Command.UnSubscribeKeyEvent:
                            break;
                        case Command.OnShow:
                            layer.OnShow();
                            break;
                        case Command.OnHide:
                            using (new CheckTime(layer.GetRootTile()?.ID + " layer"))
                            {
                                layer.OnHide();
                                NotifyVisibilityChange(layer, layer.GetRootTile(), false);
                            }
                            break;
                        case Command.OnRelayout:
                            layer.OnRelayout();
                            break;
                        case Command.OnReloadLayer:
                            layer.ReloadView();
                            break;
                        case Command.OnHideAfterAnimation:
                            layer.OnHideAfterAnimation();
                            break;
                        case Command.OnEnlargeChanged:
                            layer.OnEnlargeChanged();
                            break;
                        case Command.OnHighContrastChanged:
                            layer.OnHighContrastChanged();
                            break;
                        case Command.CheckVisibility:
                            // A row counts as visible only when param1 is boxed true and its
                            // component is on screen inside rootLayout.
                            NotifyVisibilityChange(layer, layer.GetRootTile(), commandArgs?.param1 as bool? == true && LayerOnScreen(layer.BaseComponent()));
                            break;
                        case Command.Destroy:
                            layer.OnHide();
                            NotifyVisibilityChange(layer, layer.GetRootTile(), false);
                            break;
                        case Command.PaddingChanged:
                            layer.PaddingChanged();
                            break;
                        case Command.RequestCancel:
                            layer.RequestCancel();
                            break;
                        case Command.SetDim:
                            layer.SetDim(commandArgs?.param1 as bool? == true);
                            break;
                        case Command.NeedUpdateLayout:
                            // With no args the row is skipped. Otherwise param1 is cast to bool,
                            // which throws if it holds anything else.
                            if (commandArgs != null)
                            {
                                layer.NeedUpdateLayout((bool)commandArgs.param1);
                            }
                            break;
                        case Command.RequestCancelEditMode:
                            // This cancels edit mode on the focused row, not on the row being
                            // iterated.
                            CancelEditMode();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Saves the focused item's x position in the focused row so the next TrySetFocus can land
        /// near it; -1 when the row has no view.
        /// </summary>
        public void SetPrePosition()
        {
            FSLogger.Debug("SetPrePosition called");
            if (null != currentLayerTile)
            {
                FSLogger.Debug($"SetPrePosition before : {positionX}");
                positionX = GetLayerView(currentLayerTile)?.GetFocusedItemPositionX() ?? -1;
                FSLogger.Debug($"SetPrePosition afert : {positionX}");
            }
        }

        /// <summary>
        /// Sets the focused row to the first row and returns 0.
        /// </summary>
        public int InitialLayerCount()
        {
            FSLogger.Debug($"CurrentTileCount InitialLayerCount : {CurrentTileCount}");
            CurrentTileCount = 0;
            return CurrentTileCount;
        }

        private LayerView GetLayerView(Tile tile)
        {
            return layerViewDic.GetOrDefault(vm.GetLayerViewModel(tile));
        }

        /// <summary>
        /// Moves CurrentTileCount to the current index of the focused row's tile. Returns false and
        /// leaves the index unchanged when there is no focused tile or it is no longer a group.
        /// </summary>
        public bool ResetCurrentTileCount()
        {
            if (null == currentLayerTile)
            {
                return false;
            }

            var index = vm.FindGroupIndex(currentLayerTile);
            FSLogger.Debug($"ResetCurrentTileCount  tileCount : {index} before CurrentTileCount : {CurrentTileCount}");
            CurrentTileCount = index == -1 ? CurrentTileCount : index;
            FSLogger.Debug($"ResetCurrentTileCount after CurrentTileCount : {CurrentTileCount}");

            return index == -1 ? false : true;
        }

        /// <summary>
        /// False when rootLayout or the component is null.
        /// </summary>
        private bool LayerOnScreen(Component component)
        {
            if (rootLayout != null && component != null) return component.IsOnScreen(rootLayout);
            return false;
        }

        /// <summary>
        /// Reloads all rows from the first row within the time limit, then clears saved positions
        /// so rows reopen at their start.
        /// </summary>
        internal void LowMemory()
        {
            LoadLayer(true, true);
            OnReset();
        }

        /// <summary>
        /// Clears each row view model and swaps out and destroys its view after unhooking the
        /// layout callback, then empties all lists and saved positions.
        /// </summary>
        public void DestroyLayerList()
        {
            foreach (var layer in layerViewDic)
            {
                layer.Key.Clear();
                layer.Value.ParentUpdateLayout -= ScrollViewUpdateLayout;
                layer.Value.SwapOut();
                layer.Value.OnDestroy();
            }
            layerViewDic.Clear();

            for (int i = 0; i < layerViewModelList.Count; i++)
            {
                var layer = layerViewDic.GetOrDefault(layerViewModelList[i]);
                if (layer != null) {
                    layer.ParentUpdateLayout -= ScrollViewUpdateLayout;
                    layer.SwapOut();
                    layer.OnDestroy();
                }
            }
            layerViewModelList.Clear();
            layerListPositionDic.Clear();
        }

        /// <summary>
        /// The background is destroyed and set to null, and so is description, so LoadLayer cannot
        /// be used after this.
        /// </summary>
        public void Destroy()
        {
            Vdb.GetInstance().UnregisterListener("media_control", this);
            layerTypeManager?.Destroy();
            layerBackground?.Destroy();
            layerBackground = null;
            DestroyLayerList();
            description.Destroy();
            description = null;
        }

        /// <summary>
        /// Points currentLayerTile at the row of CurrentTileCount and, when that row exists, relays
        /// out the scroll view without animation.
        /// </summary>
        public void MoveFocusLayer(bool usingInitCount = false)
        {
            CurrentTileCount = usingInitCount ? InitialLayerCount() : CurrentTileCount;
            currentLayerTile = GetCurrentTile(CurrentTileCount);
            FSLogger.Info($"layer tile : {currentLayerTile?.ID} count : {CurrentTileCount}");
            if (null != currentLayerTile)
            {
                ScrollViewUpdateLayout(false);
            }
        }

        /// <summary>
        /// When focusTile is itself a row's tile, only the index is set and focusToGroup tells the
        /// caller to focus the group; no view gets focus. When it is a tile inside a row, that row
        /// becomes current and its view is asked to focus the tile.
        /// </summary>
        public bool TrySetFocus(Tile focusTile, out bool focusToGroup)
        {
            FSLogger.Debug("focusTile = " + focusTile?.ID);

            focusToGroup = false;
            HasFocus = true;
            int tileCount = vm.FindGroupIndex(focusTile);
            if (0 <= tileCount)
            {
                FSLogger.Debug($"1 after tileCount : {tileCount}  before CurrentTileCount : {CurrentTileCount}");
                CurrentTileCount = tileCount;
                focusToGroup = true;
                return true;
            }

            tileCount = vm.FindTileGroupCount(focusTile);
            if (0 <= tileCount)
            {
                FSLogger.Debug($"2 after tileCount : {tileCount} before CurrentTileCount : {CurrentTileCount}");
                CurrentTileCount = tileCount;
                MoveFocusLayer();
                if (null != currentLayerTile)
                {
                    FSLogger.Debug("Focused Layer " + currentLayerTile.ID);
                    return GetLayerView(currentLayerTile)?.SetFocus(false, focusTile) ?? false;
                }
            }
            return false;
        }

        /// <summary>
        /// Clamps the index first. With 3 rows and an index of 5 it becomes 2, and with one row or
        /// none it becomes 0. The saved item position is handed to the row once and then cleared,
        /// whatever the result.
        /// </summary>
        public bool TrySetFocus(SetFocusType focusType = SetFocusType.AutoFocus)
        {
            FSLogger.Info($"SetFocusType = {focusType}");
            HasFocus = true;
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
            if (1 >= groupList.Count)
            {
                FSLogger.Info($"groupList.Count <= 1 CurrentTileCount = {CurrentTileCount}");
                CurrentTileCount = 0;
            }
            else if (groupList.Count <= CurrentTileCount)
            {
                FSLogger.Info($"groupList.Count - 1 CurrentTileCount = {CurrentTileCount}");
                CurrentTileCount = groupList.Count - 1;
            }

            MoveFocusLayer();
            if (null != currentLayerTile)
            {
                LayerView layer = GetLayerView(currentLayerTile);
                if (null != layer)
                {
                    // A view that has not finished initializing is given InitFocus in place of
                    // AutoFocus.
                    if (focusType == SetFocusType.AutoFocus && layer.GetInitState())
                    {
                        focusType = SetFocusType.InitFocus; // Focus when Initializing
                    }
                    bool ret = layer.TrySetFocus(focusType, positionX);
                    positionX = -1;

                    return ret;
                }
            }

            return false;
        }

        /// <summary>
        /// Only the first view that is in edit mode and has a layer count of 0 or more is tried; on
        /// success the focused index follows that view's row.
        /// </summary>
        public bool TrySetFocusMovingTile(int focusedLayerCount)
        {
            foreach (var layer in layerViewDic) {
                if (layer.Value.GetLayerCount() >= 0 && layer.Value is EditModeListLayerView editmodeLayer)
                {

                    if (editmodeLayer.TryStartMoveMode(focusedLayerCount))
                    {
                        CurrentTileCount = editmodeLayer.GetLayerCount();
                        return true;
                    }
                    return false;                        
                }
            }
            return false;
        }

        /// <summary>
        /// A position is saved only when the view reports a change, the tile has an ID and the row
        /// is becoming hidden; later saves replace earlier ones.
        /// </summary>
        private void NotifyVisibilityChange(LayerView layer, Tile tile, bool visible) {
            if (layer.NotifyVisibilityChange(tile, visible) && !string.IsNullOrEmpty(tile?.ID) && !visible) {
                ListViewModel.Position currPosition = layer.GetListPosition();
                FSLogger.Debug($"{tile.ID}'s Position :  Group[{currPosition.Group}] Item[{currPosition.Item}] Offset[{currPosition.Offset}]");
                if (layerListPositionDic.ContainsKey(tile.ID)) {
                    layerListPositionDic[tile.ID] = currPosition;
                } else {
                    layerListPositionDic.Add(tile.ID, currPosition);
                }
            }
        }

        /// <summary>
        /// Only an edit-mode view on the focused row receives the transition.
        /// </summary>
        public void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            if (currentLayerTile != null && GetLayerView(currentLayerTile) is EditModeListLayerView editmodeLayer)
            {
                editmodeLayer.OnFocusTransition(oldFocus, newFocus, animate);
            }
        }

        /// <summary>
        /// Returns false when the focused row is not an edit-mode view.
        /// </summary>
        public bool RequestMove(Tile tile, bool timeout = false)
        {
            FSLogger.Debug(currentLayerTile?.ID ?? "");
            if (currentLayerTile != null && GetLayerView(currentLayerTile) is EditModeListLayerView editmodeLayer)
            {
                return editmodeLayer.RequestMove(tile, timeout);
            }
            return false;
        }

        /// <summary>
        /// On success, every other row's list is disabled so only the focused row accepts input;
        /// CancelEditMode enables them again.
        /// </summary>
        public bool RequestMenu(Tile tile)
        {
            FSLogger.Info("layer tile : " + currentLayerTile?.ID);
            
            if (currentLayerTile != null && GetLayerView(currentLayerTile) is EditModeListLayerView editmodeLayer)
            {
                FSLogger.Debug("RequestMenu SetDisableList true");
                var ret = editmodeLayer.RequestMenu(tile);
                if (ret)
                {
                    var focusedLayer = GetLayerView(currentLayerTile);
                    foreach (var layer in layerViewDic.Values)
                    {
                        if (layer != focusedLayer)
                        {
                            layer.SetDisableList(true);
                        }
                    }
                }
                return ret;
            }
            return false;
        }
        /// <summary>
        /// Returns false when the focused row is not an edit-mode view.
        /// </summary>
        public bool CancelMoveMode()
        {
            if (currentLayerTile != null && GetLayerView(currentLayerTile) is EditModeListLayerView editmodeLayer)
            {
                return editmodeLayer.CancelMoveMode();
            }
            return false;
        }

        /// <summary>
        /// Typed keys are ignored; only the string-key overload acts.
        /// </summary>
        public void OnChangeValue(Vdb.StringKey key, string value) { }
        public void OnChangeValue(Vdb.IntegerKey key, int value) { }

        /// <summary>
        /// Acts only on "media_control" and only on the focused row's view. The value must be a
        /// string dictionary, and only its "control" value "setMedia" triggers SetMorphingWidth;
        /// "compId" is only logged.
        /// </summary>
        public void OnChangeValue(string key, object value)
        {
            if (key == "media_control")
            {
                if (currentLayerTile == null) return;

                var layerVM = vm.GetLayerViewModel(currentLayerTile);
                var layer = layerViewDic.GetOrDefault(layerVM);
                if (null != layer)
                {
                    var onChanged = value as Dictionary<string, string>;
                    if (onChanged != null)
                    {
                        string compId = "";
                        onChanged.TryGetValue("compId", out compId);
                        string control = "";
                        onChanged.TryGetValue("control", out control);
                        FSLogger.Debug("compId: " + compId + ", control: " + control);

                        if (control == "setMedia")
                        {
                            layer.SetMorphingWidth();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancels menu mode on the focused edit-mode row and enables the lists of all rows again,
        /// undoing RequestMenu.
        /// </summary>
        public bool CancelEditMode()
        {
            if (currentLayerTile != null && GetLayerView(currentLayerTile) is EditModeListLayerView editmodeLayer)
            {
                FSLogger.Debug("CancelEditMode SetDisableList false");
                FSLogger.Debug("CancelMenuMode");
                var ret = editmodeLayer.CancelMenuMode(true);
                var focusedLayer = GetLayerView(currentLayerTile);
                foreach (var layer in layerViewDic.Values)
                {
                    layer.SetDisableList(false);
                }
                return ret;
            }
            return false;
        }
    }
}
