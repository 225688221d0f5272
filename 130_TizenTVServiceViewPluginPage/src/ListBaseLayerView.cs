/*
 * Shows one layer of tiles as a grouped horizontal list and keeps the list, its data bridge and a
 * visibility tracker in step with a MultiLayerViewModel. Model notifications come in through the
 * OnInsert/OnUpdate/OnRemove overrides and ResetViews. They are forwarded to the bridge, and the
 * list is then scrolled back to the remembered focus position. The tracker reports which tiles are
 * entirely on screen. From that, TileVisibilityChanged and RequestCreate ask for dummy tiles to be
 * created and switch plugin views between real and dummy resources. The remembered focus position
 * (lastFocusGroupIndex, lastFocusItemIndex) is shared state, read and rewritten by focus handling,
 * item removal, relayout and resets, and bridge must exist before the style data is applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;

using Tizen.TV.Application.Utility;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.Common;
using FocusType = Tizen.TV.Service.ViewPlugin.Page.CurrentState.FocusType;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class ListBaseLayerView : LayerView
    {
        /// <summary>
        /// Returns a new FocusState on each access; OnListEvent sends it with the
        /// decide-focus-state event whenever an item in this list gains focus.
        /// </summary>
        protected virtual FocusState FocusState { get { return new FocusState(FocusType.FOCUS_LIST); } }

        /// <summary>
        /// Passed to bridge.Remove as its motion flag when an item is removed; false here, so
        /// subclasses override it to animate removals.
        /// </summary>
        protected virtual bool ListMotionEnable { get { return false; } }
        protected virtual bool UpdateItemsByRotation { get { return false; } }
        /// <summary>
        /// Created in CreateLayerView with empty group and item lists; most other methods call it
        /// without a null check, so they assume CreateLayerView has already run.
        /// </summary>
        protected ListLayerBridge bridge = null;
        protected FluxListVisibilityTracker listVisibilityTracker = null;
        protected ListH baseList = null;

        /** Tile View Attributes */
        protected TileViewAttribute tileAttr = new TileViewAttribute(0, 0, 0);

        public ListBaseLayerView(MultiLayerViewModel vm) : base(vm)
        {
            tag = "LayerList";
        }

        internal override bool NotifyVisibilityChange(Tile tile, bool visible)
        {
            // Acts only when the base class reports that the visibility really changed, so
            // repeated calls with the same state do not reset the tracker or the item views.
            if (base.NotifyVisibilityChange(tile, visible))
            {
                this.listVisibilityTracker.SetListVisibilityWithoutTimer(this.isVisible);
                if (!this.isVisible)
                {
                    // When the layer is hidden, every loaded plugin view falls back to its dummy
                    // resource.
                    OnHideItemView();
                }

                return true;
            }
            return false;
        }

        private void OnHideItemView()
        {
            // Walks every group and item the bridge knows about; items whose views are not loaded
            // return null and are skipped.
            for (int i = 0; i < bridge.GetGroupCount(); i++)
            {
                for (int j = 0; j < bridge.GetItemCount(i); j++)
                {
                    ViewPluginWrapper wrapper = baseList.GetLoadedItemView(i, j) as ViewPluginWrapper;
                    if (wrapper != null)
                    {
                        FSLogger.Debug("Hide");
                        wrapper.UpdateDummyResource(true);
                    }
                }

            }
        }

        internal override bool GetTileVisible(Tile tile)
        {
            // A tile counts as visible only if the tracker lists it as entirely visible, matched
            // by reference; a null tracker, null list or null tile all give false.
            List<FluxListVisibilityTracker.EntirelyVisibleTiles> visibles = listVisibilityTracker?.GetVisibleTiles();
            if (visibles != null && tile != null)
            {
                FluxListVisibilityTracker.EntirelyVisibleTiles found = visibles.Find(x => x.VisibleTiles == tile);
                if (found != null)
                {
                    return true;
                }
            }
            return false;
        }

        public void CreateLayerBG()
        {
            // Builds a vertical background layout that fills the parent's width, takes its height
            // from its children, and has no padding or gap.
            var layout = new Layout(LayoutTypes.LinearVertical);
            this.layerBg = layout;

            this.layerBg.Name = "LayerBg";
            this.layerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.layerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            this.layerBg.LayoutParam.Padding.Left = 0;
            this.layerBg.LayoutParam.Padding.Right = 0;
            this.layerBg.LayoutParam.Padding.Top = 0;
            this.layerBg.LayoutParam.Padding.Bottom = 0;
            this.layerBg.LayoutParam.ItemGap = 0;
        }

        protected override void CreateLayerView()
        {
            base.CreateLayerView();
            // The bridge must exist before UpdateLayerStyleData runs, because that call ends in
            // bridge.SetTileViewAttribute.
            this.bridge = new ListLayerBridge(this, new List<List<TileViewModel>>(), new List<TileViewModel>());
            // Lets the bridge turn a list component back into its view model through this layer's
            // list indices.
            this.bridge.GetTileViewModelByComponent = GetTileViewModelByComponent;
            UpdateLayerStyleData();
        }

        protected override void UpdateLayerStyleData()
        {
            base.UpdateLayerStyleData();
            // Copies the focused scale, selected scale and content height from the current style
            // into the tile attributes.
            UpdateTileViewAttribute(StyleData.FocusedScale, StyleData.SelectedScale, StyleData.ContentHeight);
        }

        internal override void OnEnlargeChanged()
        {
            base.OnEnlargeChanged();
        }

        internal override void OnHighContrastChanged()
        {
            base.OnHighContrastChanged();
        }

        /// <summary>
        /// Called by the tracker when a tile at (groupIndex, itemIndex) becomes entirely visible or
        /// stops being so.
        /// </summary>
        protected void TileVisibilityChanged(Tile tile, int groupIndex, int itemIndex, bool tileVisible)
        {
            if (tileVisible)
            {
                FSLogger.Debug(tag + @".Tile.Show: d:"
                + tile?.Dummy
                + @" id:"
                + tile?.ID
                + @" ("
                + tile?.CurrentElement?.Title + ")");
                if (tile != null && tile.ID != null)
                {
                    // A visible tile that is still a dummy is queued for creation on the urgent
                    // layer so that its real content gets loaded.
                    if (tile.Dummy == true)
                    {
                        RequestManager.GetInstance().RequestCreate(tile.ID, tile.Parent, false, GetUrgentLayer());
                    }
                }

                tile?.InvokeShow();
            }
            else
            {
                FSLogger.Debug(tag + @".Tile.Hide: d:"
                + tile?.Dummy
                + @" id:"
                + tile?.ID
                + @" ("
                + tile?.CurrentElement?.Title + ")");
                tile?.InvokeHide();
            }

            // The second half acts only on a loaded view whose bridge data item holds this same
            // tile, and only once the tile is no longer a dummy; otherwise the view is left
            // unchanged.
            TileView view = baseList.GetLoadedItemView(groupIndex, itemIndex) as TileView;
            if (view != null)
            {
                if (tile == null)
                {
                    return;
                }
                TileViewModel item = (baseList.GetBridge() as FluxTileViewBridge)?.GetDataItem(groupIndex, itemIndex);
                if (tile.Dummy == false && tile == item?.Tile)
                {
                    view.EntirelyVisibilityChanged(tileVisible);
                    ViewPluginWrapper wrapper = view as ViewPluginWrapper;
                    if (wrapper != null)
                    {
                        // While the list has focus, plugin views keep their real resource even
                        // when scrolled out; without focus, a hidden tile switches to the dummy
                        // resource and a visible one to the real resource.
                        if (Focused)
                        {
                            wrapper.UpdateDummyResource(false);
                        }
                        else
                        {
                            wrapper.UpdateDummyResource(!tileVisible);
                        }
                    }
                }
            }
        }

        internal override void OnRelayout()
        {
            base.OnRelayout();
            // With focus, the whole list is rebuilt and focus is restored; without focus, titles
            // and every item range are re-notified in place and the tracker is recomputed.
            if (Focused)
            {
                this.ResetViews(true, null);
            }
            else
            {
                var groups = vm.GetGroupList();
                var datas = vm.GetDataList();
                for (var i = 0; i < groups.Count; i++)
                {
                    bridge.NotifyTitleChanged(i);
                    // Refreshes items 0 to Count-1 of group i, so for a group of 5 items the whole
                    // range 0..4 is redrawn.
                    bridge.NotifyDataChanged(i, 0, datas[i].Count);
                }
                this.listVisibilityTracker.NotifyDataChanged();
            }
        }

        protected virtual void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            // The event carries the source component in data[1] and four indices in param: from
            // group, from item, to group, to item.
            Component fromComponent = e.data[1] as Component;
            FSLogger.Debug(
                string.Format("{0}.OnLinearEvent EventType = {1}",
                tag,
                e.EventType)
            );

            var fromGroupIndex = e.param[0];
            var fromItemIndex = e.param[1];
            var toGroupIndex = e.param[2];
            var toItemIndex = e.param[3];
            switch (e.EventType)
            {
                case ListBase.ListEventType.ItemFocused:
                    FSLogger.Debug(
                        string.Format("{0}.from: {1}, {2} -> to: {3}, {4}",
                        tag,
                        fromGroupIndex,
                        fromItemIndex,
                        toGroupIndex,
                        toItemIndex));
                    // A target index of -1 or a missing source component means focus left this
                    // list, so the else branch drops the list focus.
                    if (toGroupIndex != -1 && toItemIndex != -1 && fromComponent != null)
                    {
                        // The focus state is sent before ListFocusGained runs and before the new
                        // position is stored.
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ViewEvent_DECIDE_FOCUSSTATE, this.FocusState);
                        if (!this.Focused)
                        {
                            this.ListFocusGained();
                        }

                        this.lastFocusGroupIndex = toGroupIndex;
                        this.lastFocusItemIndex = toItemIndex;
                        this.ListFocusChange(this.lastFocusGroupIndex, this.lastFocusItemIndex);
                        // Raises the parent layout so that the focused list is drawn above the
                        // other layers.
                        parentLayout.RaiseToTop();
                    }
                    else
                    {
                        if (this.Focused)
                        {
                            this.ListFocusLost();
                        }
                    }
                    break;
                case ListBase.ListEventType.ChildRemoved:
                    // Removing a child marks the bridge to take first focus again, drops the list
                    // focus and unbinds the bridge data.
                    ResetFirstFocusOnGroup();
                    if (this.Focused)
                    {
                        this.ListFocusLost();
                    }
                    bridge.UnbindData();
                    break;

                case ListBase.ListEventType.ItemClicked:
                    // A click on a list that was not marked focused marks it focused, so
                    // ListFocusGained runs before the click is handled.
                    if (!this.Focused)
                    {
                        this.ListFocusGained();
                    }
                    break;
            }
        }

        public override void OnHide()
        {
            base.OnHide();
            if (Focused)
            {
                // Passes byHide = true so overrides can tell a hide apart from normal focus
                // movement.
                ListFocusLost(true);
            }
        }

        internal virtual void ListFocusLost(bool byHide = false)
        {
            Focused = false;
        }

        /// <summary>
        /// Marks the list focused and, in video-screen mode, sets the window hint according to
        /// which root tile now owns the focus.
        /// </summary>
        internal virtual void ListFocusGained()
        {
            Focused = true;

            Tile tile = GetRootTile();
            if (tile != null && CurrentState.CurrentMode == ShowMode.SHOW_VIDEOSCREEN)
            {
                FSLogger.Info(tile.ID + " is focused");
                // For these three root tile IDs the hint is set to "1", and the app window's
                // resource ID is handed to the main video control.
                if (tile.ID == @"s/livetv.row@OnNow" ||
                    tile.ID == @"d/dhcategory@WelrolorCategory_GROUP_ID_ONNOW" ||
                    tile.ID == @"d/dhcategory@WelrolorCategory_GROUP_ID_LIVETV_SETUP")
                {
                    if (CurrentState.WindowHintTvsState != "1")
                    {
                        CurrentState.WindowHintTvsState = "1";
                    }
                    try
                    {
                        FSLogger.Info(string.Format("Request SetXWindow({0})", TVWindow.GetResourceID(Window.Instance)));
                        // The video control is created only for this call and disposed by the
                        // using block; any failure is logged and not rethrown, so focus gain still
                        // completes.
                        using (IVideoControl control = TVServiceAPI.Instance().CreateVideoControl(Profile.AVMAIN, 0))
                        {
                            control.SetXWindow((uint)TVWindow.GetResourceID(Window.Instance));
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }
                else if (tile.ID != @"d/menu.category")
                {
                    CurrentState.WindowHintTvsState = "0";
                }
            }
        }

        internal virtual void ListFocusChange(int groupIndex, int itemIndex)
        {
            // Any focus move inside the list ends the initial state of the layer.
            isInitState = false;
        }

        private void ResetFirstFocusOnGroup()
        {
            if (this.bridge != null)
            {
                this.bridge.FirstFocus = true;
            }
        }

        internal override void ResetLayerList()
        {
            base.ResetLayerList();
            // Scrolls back to (0,0) only when the remembered position has moved; the tracker is
            // recomputed in either case.
            if (lastFocusGroupIndex != 0 || lastFocusItemIndex != 0)
            {
                lastFocusGroupIndex = 0;
                lastFocusItemIndex = 0;
                FSLogger.Debug(tag + ".ScrollTo");
                baseList?.ScrollTo(lastFocusGroupIndex, lastFocusItemIndex);
            }
            this.listVisibilityTracker.NotifyDataChanged();
        }

        protected void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            FSLogger.Debug(
                string.Format("{0}.OnItemClickEvent Group = {1}, item = {2}",
                tag,
                e.GroupIndex,
                e.ItemIndex)
            );
            this.ItemClick(e.GroupIndex, e.ItemIndex);
        }

        /// <summary>
        /// Records which kind of remote sent the key-down, using the device name prefix, and
        /// returns false so the key event is not consumed here.
        /// </summary>
        protected bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key != null)
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    if (e.Key.DeviceName.StartsWith("Smart"))
                    {
                        CurrentState.LastInputRemoteType = RemoteType.SPR;
                    }
                    else
                    {
                        CurrentState.LastInputRemoteType = RemoteType.CUSTOM;
                    }

                    FSLogger.Debug(string.Format("Remote type for {0} is {1}", e.Key.DeviceName, CurrentState.LastInputRemoteType));
                }
            }
            return false;
        }

        internal TileViewModel GetTileViewModelByComponent(Component component)
        {
            int groupIndex, itemIndex;
            // Maps the component to its group and item indices in the list, then reads the view
            // model at that position.
            baseList.GetChildIndex(component, out groupIndex, out itemIndex);
            return vm.GetTileViewModel(groupIndex, itemIndex);
        }

        internal TileViewModel GetTileViewModel(int groupIndex, int itemIndex)
        {
            return vm.GetTileViewModel(groupIndex, itemIndex);
        }

        public override void OnDestroy()
        {
            // Teardown order: stop observing the model, switch off and dispose the tracker, and
            // unhook the list events before the list and bridge are released.
            base.OnDestroy();
            this.vm.RemoveObserver(this);
            if (listVisibilityTracker != null)
            {
                listVisibilityTracker.SetListVisibilityWithoutTimer(false);
                listVisibilityTracker.ItemVisibilityChanged -= TileVisibilityChanged;
                listVisibilityTracker.Dispose();
                listVisibilityTracker = null;
            }
            baseList.ListEvent -= OnListEvent;
            baseList.ItemClickEvent -= OnItemClickEvent;
            // The list and the bridge are disposed inside the delegate handed to
            // FSEventManager.Send, and bridge is nulled afterwards.
            FSEventManager.Send(delegate (FSEventManager.Object o)
            {
                FSLogger.Debug(@"Destroy List");
                EraseUtil.DisposeAndEraseComponent(ref baseList);
                if (this.bridge != null)
                {
                    this.bridge.Clear();
                    this.bridge.Dispose();
                    this.bridge = null;
                }
            });
        }

        public override void SetLayerProperty(Tile parentTile)
        {

            FSLogger.Debug(tag + ".SetBackground data=" + TileUtils.Describe(vm.GetDataList()));
            // A null parent tile leaves the layer properties and style unchanged; only the log
            // line above runs.
            if (parentTile == null)
            {
                return;
            }

            base.SetLayerProperty(parentTile);

            UpdateLayerStyleData();
            FSLogger.Debug(tag + ".SetBackground done");
        }

        /// <summary>
        /// Mutates the shared tileAttr object and then passes it to the bridge, so any holder of
        /// the same instance sees the new values.
        /// </summary>
        internal void UpdateTileViewAttribute(float focusedScale, float selectedScale, int itemHeight)
        {
            tileAttr.FocusedScale = focusedScale;
            tileAttr.SelectedScale = selectedScale;
            tileAttr.ViewHeight = itemHeight;
            bridge.SetTileViewAttribute(tileAttr);
        }

        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.Debug(tag + ".OnNotify " + args.ToString());
            base.OnNotify(args);
            switch (args.Type)
            {
                // Once the model finishes a data diff, the bridge is told so that it can complete
                // its pending updates.
                case PageEventArgs.PageEventType.DATA_DIFF_FINISHED:
                    bridge.DiffFinished();
                    break;
            }
        }

        internal override void ReloadView()
        {
            // Recomputing visibility while hidden would create tiles nobody sees, so reload only
            // acts when the layer is visible.
            if (isVisible)
            {
                listVisibilityTracker.NotifyDataChanged();
            }
        }
        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            FSLogger.Debug(tag + ".ResetViews data=" + TileUtils.Describe(vm.GetDataList()));
            base.ResetViews(needDefaultFocus, defaultFocus);
            IReadOnlyList<IReadOnlyList<TileViewModel>> dataList = vm.GetDataList();
            IReadOnlyList<TileViewModel> group = vm.GetGroupList();

            //Add Group only: Call FluxBindBridge.UpdateGroup()
            if (StyleData.NotifyAddGroup &&
                bridge.GetGroupCount() + 1 == group.Count &&
                group.Count == 2)
            {
                if (bridge.GetGroupItem(0) != null &&
                    bridge.GetGroupItem(0).Tile == group[0].Tile)
                {
                    bridge.AddGroup(1, group[1]);
                    for (int j = 0; j < dataList[1].Count; j++)
                    {
                        bridge.InsertItem(1, j, dataList[1][j], false);
                    }
                    // The fast path asks for creation of visible dummy tiles and returns without
                    // resetting the bridge or moving focus.
                    RequestCreate();

                    FSLogger.Info(tag + ".AddGroup " + group[1].Tile?.ID);
                    return;
                }
            }

            bool hasFocus = HasFocus();
            FSLogger.Debug(string.Format("hasFocus = {0}",
                hasFocus));

            // The focused item is read from the bridge before the reset, so it can be found again
            // in the new data afterwards.
            TileViewModel focusedTile = null;
            if (hasFocus)
            {
                int groupIndex, itemIndex;
                this.baseList.GetFocusedItemIndex(out groupIndex, out itemIndex);
                if (groupIndex != -1 && itemIndex != -1)
                {
                    focusedTile = bridge.GetDataItem(groupIndex, itemIndex);
                }
                else
                {
                    hasFocus = false;
                }
            }

            // At position (0,0) the bridge is rebuilt from the start; otherwise it is rebuilt
            // around the remembered position and offset (see GetListPosition).
            if (lastFocusGroupIndex == 0 && lastFocusItemIndex == 0)
            {
                this.bridge.Reset(dataList, group);
            }
            else
            {
                this.bridge.Reset(lastFocusGroupIndex, lastFocusItemIndex, lastFocusOffset, dataList, group);
            }

            if (hasFocus)
            {
                // Looks up where the previously focused tile is in the new data and moves the
                // remembered position there; if the tile is gone the old indices are kept, and
                // focus is then restored from them.
                ListViewModel.Position position = vm.FindChildPosition(focusedTile?.Tile);
                FSLogger.Debug(
                    string.Format("SetFocusTo {0} : [{1}]x[{2}]",
                    focusedTile?.Tile?.ID,
                    position?.Group,
                    position?.Item)
                );
                if (position != null)
                {
                    lastFocusGroupIndex = position.Group;
                    lastFocusItemIndex = position.Item;
                }
                this.TrySetFocus(SetFocusType.AutoFocus);
            }
            RequestCreate();
            if (isVisible)
            {
                listVisibilityTracker.NotifyDataChanged();
            }

            FSLogger.Info(
                string.Format("{0}.ResetViews done hasFocus: {1}, lastFocusGroupIndex {2} lastFocusItemIndex {3}",
                tag,
                hasFocus,
                lastFocusGroupIndex,
                lastFocusItemIndex)
            );
        }

        public override void RequestCreate()
        {
            base.RequestCreate();
            List<FluxListVisibilityTracker.EntirelyVisibleTiles> tiles = listVisibilityTracker.GetVisibleTiles();
            // A null list from the tracker counts as zero tiles.
            for (int i = 0; i < (tiles?.Count ?? 0); i++)
            {
                // Only tiles with a non-blank ID that are still dummies get a creation request on
                // the urgent layer.
                if (!string.IsNullOrWhiteSpace(tiles[i]?.VisibleTiles?.ID) && tiles[i].VisibleTiles.Dummy == true)
                {
                    RequestManager.GetInstance().RequestCreate(tiles[i].VisibleTiles.ID, tiles[i].VisibleTiles.Parent, false, GetUrgentLayer());
                }
            }
        }

        public override void NeedUpdateLayout(bool enable)
        {
            FSLogger.Debug(string.Format("UpdateLayoutPropagatable = {0}",
                enable)
            );

            base.NeedUpdateLayout(enable);
            // Passes the layout-update flag on to the list component as well as to the base class.
            this.baseList.NeedUpdateLayout = enable;
        }

        internal override void SwapOut()
        {
            using (new CheckTime(tag + ".LayerView SwapOut"))
            {
                base.SwapOut();
                // Swapping out drops the focus flag and detaches the background layout; CheckTime
                // wraps the work.
                Focused = false;
                layerBg.Unparent();
            }
        }

        internal override void SwapIn()
        {
            using (new CheckTime(tag + ".LayerView SwapIn"))
            {
                base.SwapIn();
                // Swapping in scrolls the list back to the remembered focus position.
                baseList.ScrollTo(lastFocusGroupIndex, lastFocusItemIndex);
            }
        }

        public override ListViewModel.Position GetListPosition()
        {
            // Refreshes lastFocusOffset from the list, so a later ResetViews that uses a non-zero
            // position restores the same scroll offset.
            this.lastFocusOffset = this.baseList.GetItemOffset(this.lastFocusGroupIndex, this.lastFocusItemIndex);
            return new ListViewModel.Position(this.lastFocusGroupIndex, this.lastFocusItemIndex, this.lastFocusOffset);
        }

        /** @return list에 Focused된 item의 index 반환 */
        public ListViewModel.Position GetFocusedComponetIndex(Component component)
        {
            // A null component gives null; otherwise the position carries the list's indices with
            // an offset of 0.
            if (component == null)
            {
                return null;
            }

            int group;
            int item;
            this.baseList.GetChildIndex(component, out group, out item);
            return new ListViewModel.Position(group, item, 0);
        }

        protected virtual void ItemClick(int groupIndex, int itemIndex)
        {
            TileView view = baseList.GetLoadedItemView(groupIndex, itemIndex) as TileView;
            TileViewModel model = GetTileViewModel(groupIndex, itemIndex);
            // A view that is not loaded, for example one scrolled off screen, cannot be selected,
            // so the click is dropped.
            if (view == null)
            {
                FSLogger.Debug(tag + ".Tile view is null, maybe out of screen!");
                return;
            }

            // If the tile view's OnSelected returns true, the model handles the click; if it
            // returns false, the tile view has handled the selection itself.
            if (view.OnSelected(model))
            {
                FSLogger.Debug(string.Format("{0}.Invoke OnSelected event here {1} {2}", tag, groupIndex, itemIndex));
                vm.OnItemClick(groupIndex, itemIndex);
            }
            else
            {
                FSLogger.Debug(tag + ".Invoke OnSelected event in tileview");
                return;
            }
        }

        public override void OnShow(bool withAni = false)
        {
            base.OnShow(withAni);
            // Showing the layer recomputes which tiles are entirely visible.
            listVisibilityTracker?.NotifyDataChanged();
        }

        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            // After the insert, the list is scrolled back to the remembered focus so that the
            // inserted item does not move the view; visibility is recomputed only when shown.
            bridge.InsertItem(groupIndex, itemIndex, tile, false);
            baseList.ScrollTo(lastFocusGroupIndex, lastFocusItemIndex);
            if (isVisible)
            {
                listVisibilityTracker.NotifyDataChanged();
            }
        }

        protected override void OnInsertGroup(int groupIndex, TileViewModel tile)
        {
            bridge.InsertGroup(groupIndex, tile);
        }
        protected override void OnRemoveGroup(int groupIndex)
        {
            bridge.RemoveGroup(groupIndex);
        }

        protected override void OnUpdateGroup(int groupIndex, TileViewModel tile)
        {
            FSLogger.Debug(string.Format("UpdateGroup = index({0}):{1}",
                groupIndex,
                tile?.CurrentElement?.Title)
            );
            this.bridge.UpdateGroup(groupIndex, tile);
        }

        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.Debug(string.Format("{0}.Update item groupIndex={1} itemIndex={2}",
                tag,
                groupIndex,
                itemIndex)
            );
            // The bridge is updated first; in edit mode the focus restore, scroll and visibility
            // update below are all skipped.
            bridge.Update(groupIndex, itemIndex, tile, true);
            if (baseList?.EditModeEnabled ?? false)
            {
                return;
            }

            //set focus if update item is focused item
            if (HasFocus() &&
                lastFocusGroupIndex == groupIndex &&
                lastFocusItemIndex == itemIndex)
            {
                FSLogger.Debug("SetFocus to lastPosition");
                // If the updated item was focused and focus cannot be put back on it, the model is
                // asked to return focus.
                if (!TrySetFocus(SetFocusType.AutoFocus))
                {
                    vm.InvokeReturnFocus();
                }
            }
            else
            {
                baseList?.ScrollTo(lastFocusGroupIndex, lastFocusItemIndex);
            }

            if (isVisible)
            {
                listVisibilityTracker.NotifyDataChanged();
            }
            FSLogger.Debug(tag + ".Update item done");
        }

        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            // Compares the removed index with the remembered focus before the bridge removes it,
            // so the counts read below are the ones before removal.
            bool focused = groupIndex == lastFocusGroupIndex && itemIndex == lastFocusItemIndex;
            FSLogger.Debug(string.Format("groupIndex={0}, itemIndex={1}, pregroup={2}, preitem={3}, focused={4}",
                    groupIndex, itemIndex, lastFocusGroupIndex, lastFocusItemIndex, focused)
            );
            if (HasFocus() && focused)
            {
                FSLogger.Info(string.Format("Try set groupIndex={0}, itemIndex={1}",
                    groupIndex,
                    itemIndex)
                );
                TrySetFocus(SetFocusType.AutoFocus);
            }
            else
            {
                // Removing an earlier item in the focused group moves the focus index back: with
                // focus at (0,3), removing (0,1) leaves focus at (0,2).
                if (groupIndex == lastFocusGroupIndex && itemIndex < lastFocusItemIndex && lastFocusItemIndex > 0)
                {
                    lastFocusItemIndex--;
                }
                else if (groupIndex < lastFocusGroupIndex && bridge.GetItemCount(groupIndex) == 1 && lastFocusGroupIndex > 0)
                {
                    lastFocusGroupIndex--;
                }
            }
            bridge.Remove(groupIndex, itemIndex, true, ListMotionEnable);
            // Scrolls to the adjusted position after removal; the tracker is updated only when the
            // layer is visible.
            baseList.ScrollTo(lastFocusGroupIndex, lastFocusItemIndex);
            if (isVisible)
            {
                listVisibilityTracker.NotifyDataChanged();
            }
        }

        private ListViewModel.Position GetFocusPosition(SetFocusType focusType)
        {
            // Maps the focus type to a model position; AutoFocus and any other type give null,
            // which TrySetFocus treats as (0,0).
            switch (focusType)
            {
                case SetFocusType.InitFocus:
                    return vm.GetDefaultFocusPosition();
                case SetFocusType.FirstItem:
                    return vm.GetFirstFocusPosition();
                case SetFocusType.LastItem:
                    return vm.GetLastFocusPosition();
            }
            return null;
        }

        internal override bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1)
        {
            base.TrySetFocus(focusType, preFocusPositionX);

            // An empty model has nothing to focus, so the call fails after the base class has run.
            if (vm.GetTotalCount() <= 0)
            {
                return false;
            }

            FSLogger.Info(string.Format("{0}.Group : {1} Index : {2} focusType : {3}",
                tag,
                lastFocusGroupIndex,
                lastFocusItemIndex,
                focusType)
            );
            // AutoFocus keeps the remembered position; other types replace it with the model's
            // default, first or last position.
            if (focusType != SetFocusType.AutoFocus)
            {
                ListViewModel.Position position = GetFocusPosition(focusType);
                lastFocusGroupIndex = position?.Group ?? 0;
                lastFocusItemIndex = position?.Item ?? 0;
            }

            int group, item;
            this.baseList.GetFocusedItemIndex(out group, out item);
            // If the list is already focused on the target index, nothing is moved and the call
            // succeeds.
            if (group != -1 && item != -1 && lastFocusGroupIndex == group && lastFocusItemIndex == item)
            {
                FSLogger.Info(tag + ".Already focused to lastPosition");
                return true;
            }

            // With the "closest" style and a known previous X, the target becomes the visible item
            // nearest that X, except for FirstItem and LastItem requests.
            var isClosest = StyleData.FocusType == "closest";
            if (isClosest && preFocusPositionX != -1 && focusType != SetFocusType.FirstItem && focusType != SetFocusType.LastItem)
            {
                GetfocusedItemIndex(preFocusPositionX);
            }

            if (!FindFocusIndex())
            {
                return false;
            }

            // After SetFocusTo, the focused index is read back; if the list did not accept the
            // target, the call returns false.
            this.baseList.SetFocusTo(lastFocusGroupIndex, lastFocusItemIndex);
            this.baseList.GetFocusedItemIndex(out group, out item);
            FSLogger.Info(
                string.Format("SetFocus To {0}.Group : {1} Index : {2}",
                tag,
                lastFocusGroupIndex,
                lastFocusItemIndex));
            if (lastFocusGroupIndex != group ||
                lastFocusItemIndex != item)
            {
                FSLogger.Info(string.Format("{0}.can't SetFocus. lastPosition : ({1},{2}), getPosition : ({3},{4})",
                    tag,
                    lastFocusGroupIndex,
                    lastFocusItemIndex,
                    group,
                    item)
                );
                return false;
            }

            FSLogger.Debug(tag + ".Done");
            return true;
        }

        /// <summary>
        /// Tries the remembered position first and then (0,0); each try scrolls the list, and a
        /// failed search leaves the position at (0,0).
        /// </summary>
        private bool FindFocusIndex()
        {
            if (CheckFocusableItem(lastFocusGroupIndex, lastFocusItemIndex))
            {
                return true;
            }

            if (CheckFocusableItem(0, 0))
            {
                return true;
            }

            return false;
        }

        private bool CheckFocusableItem(int groupIndex, int itemIndex)
        {
            // Writes the indices into the remembered position before checking, so the position
            // changes even when the check fails.
            lastFocusGroupIndex = groupIndex;
            lastFocusItemIndex = itemIndex;
            baseList.ScrollTo(groupIndex, itemIndex); // 1. groupindex, itemindex로 이동

            TileView view = baseList.GetLoadedItemView(lastFocusGroupIndex, lastFocusItemIndex) as TileView; // 2. 해당 뷰를 가져왔을때 유무 확인
            if (view != null && view.Focusable) // 3. null이 아니고, Focusable인지 확인
            {
                return true;
            }

            return false;
        }

        internal override int GetFocusedItemPositionX()
        {
            try
            {
                int group, item;
                this.baseList.GetFocusedItemIndex(out group, out item);
                // When the list reports no focus, falls back to the remembered position if its
                // view is loaded, and otherwise to (0,0).
                if (group < 0 || item < 0)
                {
                    if (lastFocusGroupIndex >= 0 && lastFocusItemIndex >= 0 && this.baseList.GetLoadedItemView(lastFocusGroupIndex, lastFocusItemIndex) != null)
                    {
                        group = lastFocusGroupIndex;
                        item = lastFocusItemIndex;
                    }
                    else
                    {
                        group = 0;
                        item = 0;
                    }
                }

                UnitPosition position = this.baseList.GetItemScreenPosition(group, item);
                // A missing position or an X outside 0..WINDOW_WIDTH gives 0.
                if (position == null || position.X < 0 || position.X > VPGUIConfig.WINDOW_WIDTH)
                {
                    return 0;
                }

                FSLogger.Debug(
                    string.Format("{0}.position {1} x {2}",
                    tag,
                    position.X,
                    position.Y)
                );


                Component component = this.baseList.GetLoadedItemView(group, item);
                if (component != null)
                {
                    // In right-to-left layouts the item's right edge is returned: X = 100 with
                    // width 300 gives 400.
                    if (SystemProperty.Instance.UIDirection == UIDirection.RIGHT_TO_LEFT)
                    {
                        return position.X + component.UnitSizeWidth;
                    }
                    return position.X;
                }
                return position.X;
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("{0}", e));
                return 0;
            }
        }

        /// <summary>
        /// Picks the visible item whose horizontal center is nearest preFocusPositionX and stores
        /// it as the focus target.
        /// </summary>
        private void GetfocusedItemIndex(int preFocusPositionX)
        {
            int firstGroup;
            int firstItem;
            Component component;
            baseList.GetFirstVisibleItem(out firstGroup, out firstItem, out component);

            int lastGroup;
            int lastItem;
            Component component2;
            baseList.GetLastVisibleItem(out lastGroup, out lastItem, out component2);

            // If either end of the visible range is unknown, focus falls back to (0,0).
            if (firstGroup == -1 || firstItem == -1 || lastGroup == -1 || lastItem == -1)
            {
                FSLogger.Error(string.Format("{0}.fG:{1},fI:{2},lG:{3},lI:{4}",
                    tag,
                    firstGroup,
                    firstItem,
                    lastGroup,
                    lastItem)
                );
                lastFocusGroupIndex = 0;
                lastFocusItemIndex = 0;
                return;
            }

            int interval = VPGUIConfig.WINDOW_WIDTH;
            for (int i = firstGroup; i <= lastGroup; i++)
            {
                // Scans from the first visible item to the last, using whole groups in between;
                // groups are taken from the bridge's item count.
                var maxItemIndex = (i == lastGroup) ? lastItem : (bridge.GetItemCount(i) - 1);
                var minItemIndex = (i == firstGroup) ? firstItem : 0;
                for (int j = minItemIndex; j <= maxItemIndex; j++)
                {
                    UnitPosition position = this.baseList.GetItemScreenPosition(i, j);
                    if (position != null)
                    {
                        int itemWidthHalf = 0;
                        Component component3 = this.baseList.GetLoadedItemView(i, j);
                        if (component3 != null)
                        {
                            itemWidthHalf = component3.UnitSizeWidth / 2;
                        }
                        // The center is X plus half the loaded width. With width 300 and target
                        // 500, items at X 0, 300 and 600 give distances 350, 50 and 250.
                        int distance = global::System.Math.Abs(position.X + itemWidthHalf - preFocusPositionX);
                        if (interval > distance)
                        {
                            interval = distance;
                            lastFocusGroupIndex = i;
                            lastFocusItemIndex = j;
                        }
                        else
                        {
                            // The scan stops at the first item that is no closer, so in that
                            // example the item at 300 is kept; the scan expects distances to fall
                            // and then rise along the row.
                            return;
                        }
                    }
                }
            }
        }

        internal override bool HasFocus()
        {
            // Focus needs the Focused flag, a shown page and a focused window; layer types
            // starting with "system" also need FOCUS_NONE, and all others need FOCUS_LIST. A null
            // layer type counts as non-system.
            return this.Focused == true &&
                CurrentState.Shown == true &&
                CurrentState.WindowFocused == true &&
                (CurrentState.IsFocused(FocusType.FOCUS_LIST) == true && (GetLayerType()?.StartsWith(@"system") ?? false) == false ||
                CurrentState.IsFocused(FocusType.FOCUS_NONE) == true && (GetLayerType()?.StartsWith(@"system") ?? false) == true);
        }

        public override Component BaseComponent()
        {
            return this.baseList;
        }

        public override void SetMorphingWidth()
        {
            int group, item;
            this.baseList.GetFocusedItemIndex(out group, out item);

            // Only a focused tile of type HomeVideoPreview that is narrower than it is tall has
            // its width morphed to the default on-now width, using the portrait value in portrait
            // mode.
            TileView tileView = baseList.GetLoadedItemView(group, item) as TileView;
            if (tileView != null)
            {
                if (tileView.TileType == @"HomeVideoPreview")
                {
                    FSLogger.Debug(tileView.UnitSizeWidth + @", " + tileView.UnitSizeHeight);
                    if (tileView.UnitSizeWidth < tileView.UnitSizeHeight)
                    {
                        this.baseList.MorphFocusedItemUnitWidth(CurrentState.PortraitMode ? VPGUIConfig.DEFAULT_ONNOW_TILE_WIDTH_PORTRAIT : VPGUIConfig.DEFAULT_ONNOW_TILE_WIDTH);
                    }
                }
            }
        }

        public override Tile GetFocusedTile()
        {
            int focusedItemIndex, focusedGroupIndex;
            this.baseList.GetFocusedItemIndex(out focusedItemIndex, out focusedGroupIndex);
            return this.vm.GetTileViewModel(focusedItemIndex, focusedGroupIndex)?.Tile;
        }

        /** @brief 리스트를 비활성화할 때 사용하는 함수
          * @param isDisable  true = 리스트 비활성화, false = 리스트 활성화
          */
        public override void SetDisableList(bool isDisable)
        {
            DisableList = isDisable;
            this.baseList.Sensitive = !isDisable;
        }
    }
}
