/*
 * Presents one layer of tiles from a MultiLayerViewModel through an FSNList (baseList), with an
 * NListHomeBridge that holds the rows built from the model's data and group lists. Model callbacks
 * such as OnInsertTile, OnUpdateItem and OnRemoveItem change the bridge first and then ask
 * baseList to refresh through NotifyDataChanged. List events and TrySetFocus keep the shared focus
 * state in step: Focused, the LastFocus group and item indices, and the dummyFocus flag. Most
 * members dereference baseList and bridge without a null check, so both have to be set before
 * those members run. OnDestroy tears down in two steps passed to FSEventManager.Send: first the
 * list is unbound and its handlers detached, then the list is disposed and the bridge is cleared.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Component = Tizen.TV.FLUX.Component.Component;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;
using static Tizen.TV.FLUX.Component.Extension.NList;
using Tizen.TV.Service.ViewPlugin;
using Newtonsoft.Json.Linq;
// using static Tizen.TV.Service.CoBA.Common.FSJsonKey; -- none of its names is used; no part holds the class
using Tizen.Applications;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System;
using System.Linq;

namespace Tizen.TV.Service.ViewPlugin.Page {

    //! base layer view class inherited from layerview class
    public class NListBaseLayerView : LayerView {

        protected NListHomeBridge bridge = null;

        protected FSNList baseList = null;

        /// <summary>
        /// Starts at zero scales and zero height; UpdateTileViewAttribute replaces it with the
        /// style values and passes it to the bridge.
        /// </summary>
        protected TileViewAttribute tileAttr = new TileViewAttribute(0.0f, 0.0f, 0);

        /// <summary>
        /// Passed to bridge.Remove as the motion flag when an item is removed; false here, and a
        /// derived view can override it.
        /// </summary>
        protected virtual bool ListMotionEnable {
            get {
                return false;
            }
        }

        protected virtual bool UpdateItemsByRotation {
            get {
                return false;
            }
        }

        /// <summary>
        /// Cleared at the start of every TrySetFocus call.
        /// </summary>
        protected bool LastFocusToFixedArea = false;
        protected bool Visible = false;

        /// <summary>
        /// Set only when a scroll starts while the layer is focused and the focused item is a
        /// loaded ViewPluginWrapper; ScrollFinished forwards its event only if this is set, and
        /// always clears it.
        /// </summary>
        private bool hasFocusBeforeScroll = false;
        /// <summary>
        /// Set after every TrySetFocus that gets past the empty-model check. It is cleared when a
        /// component really takes focus and on SwapOut. A FocusLost that arrives while the layer is
        /// unfocused but this flag is still set sends focus back to the model.
        /// </summary>
        private bool dummyFocus = false;

        public NListBaseLayerView(MultiLayerViewModel vm) : base(vm) {
            // The tag carries the instance serial, so log lines and CheckTime labels from
            // different layers can be told apart.
            tag = "LayerList_" + Serial;
        }

        /// <summary>
        /// Acts only when the base reports a change. The list is told about DisplayedOnScreen
        /// rather than the raw visible argument, and the bridge is bound when the layer becomes
        /// visible; it is never unbound here.
        /// </summary>
        internal override bool NotifyVisibilityChange(Tile tile, bool visible) {
            if (base.NotifyVisibilityChange(tile, visible)) {
                baseList.NotifyVisibilityChange(DisplayedOnScreen);
                if (visible) {
                    ControlBridge(true);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The bridge is built from the current data and group lists before UpdateLayerStyleData
        /// runs, so that call can push the tile attributes and expected size into an existing
        /// bridge.
        /// </summary>
        protected override void CreateLayerView() {
            base.CreateLayerView();
            IReadOnlyList<IReadOnlyList<TileViewModel>> data = vm.GetDataList();
            IReadOnlyList<TileViewModel> items = vm.GetGroupList();
            bridge = new NListHomeBridge(this, data, items);
            bridge.ShowFocusedItemMenu += this.BridgeShowFocusedItemMenu;
            UpdateLayerStyleData();
        }

        /// <summary>
        /// Adapts the bridge's argument-free event to ShowFocusedItemMenu, always asking for a
        /// non-movable menu.
        /// </summary>
        private void BridgeShowFocusedItemMenu()
        {
            ShowFocusedItemMenu(false);
        }

        /// <summary>
        /// Group titles are refreshed only when the title type is not "group".
        /// UpdateTileViewAttribute uses the bridge directly, so the bridge has to exist whenever
        /// this runs.
        /// </summary>
        protected override void UpdateLayerStyleData()
        {
            base.UpdateLayerStyleData();
            UpdateTileViewAttribute(StyleData.FocusedScale, StyleData.SelectedScale, StyleData.ContentHeight);
            bridge?.UpdateExpectedSize(StyleData.ExpectedWidth, StyleData.ContentHeight);
            if (StyleData.TitleData.Type != "group") {
                UpdateTitle();
            }
        }

        /// <summary>
        /// Sends one title-changed notice per group index; an empty group list sends nothing.
        /// </summary>
        private void UpdateTitle() {
            IReadOnlyList<TileViewModel> items = vm.GetGroupList();
            for (int index = 0; index < items.Count; ++index) {
                bridge.NotifyTitleChanged(index);
            }
        }

        /// <summary>
        /// After a relayout the views are rebuilt with default focus requested and no preferred
        /// tile, so the previously focused tile is used.
        /// </summary>
        internal override void OnRelayout() {
            base.OnRelayout();
            ResetViews(true, null);
        }

        /// <summary>
        /// e.param holds four indices: source group, source item, target group, target item. A
        /// value of -1 means there is no such position.
        /// </summary>
        protected virtual void OnListEvent(object sender, ListEventArgs e) {
            FSLogger.DebugC("%s1.OnLinearEvent EventType = %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tag, e.EventType.GetEnumName());
            Component target = e.data[1] as Component;

            int fromGroupIndex = e.param[0];
            int fromItemIndex = e.param[1];
            int toGroupIndex = e.param[2];
            int toItemIndex = e.param[3];

            switch (e.EventType) {
                // A valid target only counts while the layer is focused. The new position is
                // stored with the current offset, the base is told, the parent layout is raised
                // and the new focus state is broadcast. A target of -1 in either index means focus
                // has left the list.
                case ListEventType.FocusChanged:
                    if (toGroupIndex != -1 && toItemIndex != -1) {
                        if (!Focused) {
                            break;
                        }

                        FSLogger.InfoC("%s1.from: %d1, %d2 -> to: %d3, %d4", fromGroupIndex, fromItemIndex, toGroupIndex, toItemIndex, 9999999L, tag);
                        SetLastFocusIndex(toGroupIndex, toItemIndex, LastFocusOffset);
                        // List has focus
                        ListFocusChange(LastFocusGroupIndex, LastFocusItemIndex);
                        parentLayout.RaiseToTop();
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusStateChanged, FocusState);

                    }
                    else {
                        if (Focused) {
                            // Lose Focus
                            ListFocusLost();
                        }
                    }
                    break;
                // If the layer held focus, this is a real loss. If it did not, but TrySetFocus
                // left dummyFocus set with no component taking focus, focus is handed back through
                // the model. The group first-focus flag is reset in every case.
                case ListEventType.FocusLost:
                    if (Focused)
                    {
                        // Lose Focus
                        ListFocusLost();
                    }
                    else if (dummyFocus)
                    {
                        FSLogger.InfoC("Return Focus[%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tag);
                        vm.InvokeReturnFocus();
                    }
                    ResetFirstFocusOnGroup();
                    break;
                // A component really has focus now, so the pending dummy state ends, and the layer
                // becomes focused if it was not already.
                case ListEventType.ComponentFocused:
                    dummyFocus = false;
                    if (!Focused) {
                        ListFocusGained();
                    }
                    break;
                case ListEventType.EditMode:
                    ListEditModeExit();
                    break;
                case ListEventType.SubMenu:
                    ModeChangeByMouseTouch();
                    break;
            }
        }

        // edit mode change process (inherit)
        public virtual void ListEditModeExit() {
        }

        /// <summary>
        /// Hiding a focused layer drops focus with byHide set to true.
        /// </summary>
        public override void OnHide() {
            base.OnHide();
            if (Focused) {
                ListFocusLost(true);
            }
        }

        /// <summary>
        /// On bind, the push-back and recycler options are refreshed before baseList binds to the
        /// bridge, so it binds with the current options. On unbind, the options are left as they
        /// are.
        /// </summary>
        public override void ControlBridge(bool bind) {
            base.ControlBridge(bind);
            if (bind) {
                UpdateListInfo();
            }
            baseList.ControlBridge(bind);
        }

        private void UpdateListInfo() {
            // Push-back is enabled only for the app-edit and partial-UI layer types. The local
            // recycler is used whenever rows are not synced.
            baseList.PushBackEnabled(this is AppEditNListLayerView || this is PartialUINListLayerView);
            baseList.UseLocalRecycler(!SyncRow);
        }

        /// <summary>
        /// Tells the focused plug-in wrapper that scrolling began and records this, so
        /// ScrollFinished fires only for a scroll that started with focus.
        /// </summary>
        public override void ScrollStarted() {
            if (Focused) {
                ViewPluginWrapper wrapper = baseList.GetLoadedItemView(LastFocusGroupIndex, LastFocusItemIndex) as ViewPluginWrapper;
                if (wrapper != null) {
                    wrapper.ScrollEvent("ScrollStarted");
                    hasFocusBeforeScroll = true;
                }
            }
            else {
                hasFocusBeforeScroll = false;
            }
        }

        public override void ScrollFinished() {
            // Both conditions are needed: focus gained in the middle of a scroll sends no
            // ScrollFinished.
            if (this.Focused && hasFocusBeforeScroll) {
                ViewPluginWrapper wrapper = baseList.GetLoadedItemView(LastFocusGroupIndex, LastFocusItemIndex) as ViewPluginWrapper;
                if (wrapper != null) {
                    wrapper.ScrollEvent("ScrollFinished");
                }
            }
            hasFocusBeforeScroll = false;
        }

        /// <summary>
        /// Keeps the list's Focused flag equal to the layer's flag and releases the grabbed
        /// playback keys.
        /// </summary>
        internal virtual void ListFocusLost(bool byHide = false) {
            FSLogger.InfoC("");

            Focused = false;
            baseList.Focused = Focused;
            PlayBackKeyManager.GetInstance().UnGrabPlaybackKeyList();
        }

        /// <summary>
        /// Keeps the list's Focused flag equal to the layer's flag before LayerFocusGained runs.
        /// </summary>
        internal virtual void ListFocusGained() {
            FSLogger.InfoC("");
            Focused = true;
            baseList.Focused = Focused;
            LayerFocusGained();
        }

        internal override void ListFocusChange(int groupIndex, int itemIndex) {
            // The first focus change ends the initial state; after that, a TrySetFocus with
            // InitFocus resets the list position.
            isInitState = false;
            base.ListFocusChange(groupIndex, itemIndex);
        }

        protected virtual void ResetFirstFocusOnGroup() {
            if(bridge != null)
                this.bridge.FirstFocus = true;
        }

        /// <summary>
        /// The init-focus position from the model is stored and passed to the list before the base
        /// reset runs, so the list can apply it while it rebuilds.
        /// </summary>
        internal override void ResetLayerList() {
            ListViewModel.Position pos = vm.GetFocusPosition(SetFocusType.InitFocus);
            SetLastFocusIndex(pos.Group, pos.Item, LastFocusOffset);

            // Set initFocus before reset view
            // Prepare to use initFocus flag in NList
            baseList.SetInitFocus(LastFocusGroupIndex, LastFocusItemIndex);

            // The list position is reset only when the list is bound to the bridge and the layer
            // is not focused, so a focused list keeps its scroll position.
            if (baseList.BindingBridge && Focused == false) {
                baseList.InitListPosition();
            }

            base.ResetLayerList();
            ResetFirstFocusOnGroup();
            baseList.NotifyDataChanged(true);

            // Extra diagnostics run only for a settings layer whose root ID is "s/source".
            if (this is SettingNListLayerView && vm.GetRoot()?.ID == "s/source") {
                PrintSourceChild();
            }
        }

        private void PrintSourceChild() {
            IReadOnlyList<TileViewModel> items = vm.GetGroupList();
            // Logs only when there are more than five groups: the model and bridge group counts,
            // then each child tile ID. A null list is skipped by the null-conditional comparison.
            if (items?.Count > 5) {
                FSLogger.ErrorC("vm.groupCount[%d1] bridge.Count[%d2]", items.Count, bridge?.GetGroupCount() ?? 0);
                for (int i = 0; i < items.Count; ++i)
                {
                    FSLogger.ErrorC("child[%d1] %s1", i, 9999999L, 9999999L, 9999999L, 9999999L, items[i].Tile?.ID);
                }
            }
        }

        /// <summary>
        /// "Click" only runs ItemClick. "Execute" also marks the input as mouse and then adjusts
        /// the sidebar mode. Any other type is ignored.
        /// </summary>
        protected virtual void OnItemClickEvent(object sender, ItemClickEventArgs e) {
            FSLogger.DebugC("[%s1].%s2 Group = %d1, item = %d2", e.GroupIndex, e.ItemIndex, 9999999L, 9999999L, 9999999L, this.tag, e.Type);

            if (e.Type == "Click") {
                ItemClick(e.GroupIndex, e.ItemIndex);
            }
            else if (e.Type == "Execute") {
                KeyChecker.GetInstance().LastInputRemoteType = RemoteType.Mouse;
                ItemClick(e.GroupIndex, e.ItemIndex);
                ModeChangeByMouseTouch();
            }
        }

        private void ModeChangeByMouseTouch() {
            FSLogger.DebugC("ModeChangeByMouseTouch");
            // In Container focus with Default mode, the sidebar auto-hide timer is reset. In
            // Contents focus, AutoHide and SideBarOnly toggle the sidebar, and every other mode
            // requests HideSideBar.
            if (FocusState.Type == FocusType.Container) {
                if (CurrentState.CurrentMode == ShowMode.Default) {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ResetSideBarAutoHideTimer, false);
                }
            }
            else if (FocusState.Type == FocusType.Contents) {
                if (CurrentState.CurrentMode == ShowMode.AutoHide || CurrentState.CurrentMode == ShowMode.SideBarOnly) {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ToggleSideBar, false);
                }
                else {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ChangeSideBarMode, new ViewEventArgs("HideSideBar", null));
                }
            }
        }

        /// <summary>
        /// Hook called on each key-down before the playback-key check; the base version does
        /// nothing.
        /// </summary>
        protected virtual bool ProcessKeyEvent(object source, View.KeyEventArgs e) {
            return false;
        }

        /// <summary>
        /// Handles key-down only. A device name that starts with "Smart" marks the input as RCU3,
        /// and any other name marks it as RCU1. The method returns false in every case, so the key
        /// is never marked consumed here.
        /// </summary>
        protected bool OnKeyEvent(object source, View.KeyEventArgs e) {

            if (e.Key.State == Key.StateType.Down) {
                if (e.Key.DeviceName.StartsWith("Smart"))
                {
                    KeyChecker.GetInstance().LastInputRemoteType = RemoteType.RCU3;
                }
                else
                {
                    KeyChecker.GetInstance().LastInputRemoteType = RemoteType.RCU1;
                }

                ProcessKeyEvent(source, e);
                // Playback keys ask the system popup app to show an "unavailable" notice.
                // Exceptions thrown by the launch are logged and not rethrown.
                if (PlayBackKeyManager.GetInstance().IsPlayBackKey(e.Key.KeyPressedName))
                {
                    try
                    {
                        AppControl appControl = new AppControl();
                        appControl.ApplicationId = "org.tizen.alert-syspopup";
                        appControl.ExtraData.Add("type", "unavailable");
                        AppControl.SendLaunchRequestAsync(appControl, null);
                    }
                    catch (Exception e2)
                    {
                        FSLogger.ErrorC("%s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e2.Message);
                    }
                }

                FSLogger.DebugC("Remote type for %s1 is %s2. Key: %s3", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e.Key.DeviceName, KeyChecker.GetInstance().LastInputRemoteType.GetEnumName(), e.Key.KeyPressedName);

            }
            return false;
        }

        internal TileViewModel GetTileViewModelByComponent(Component component) {
            return vm.GetTileViewModel(LastFocusGroupIndex, LastFocusItemIndex);
        }

        internal TileViewModel GetTileViewModel(int groupIndex, int itemIndex) {
            return vm.GetTileViewModel(groupIndex, itemIndex);
        }

        /// <summary>
        /// The observer is removed first, so model callbacks stop before the list is unbound and
        /// disposed in the two queued steps.
        /// </summary>
        public override void OnDestroy() {
            base.OnDestroy();

            vm.RemoveObserver(this);
            FSEventManager.Send((FSEventManager.Object o) => {
                baseList.ControlBridge(false);
                baseList.DestroyListVisibilityTracker();
                baseList.KeyEvent -= OnKeyEvent;
                baseList.ListEvent -= OnListEvent;
                baseList.ItemClickEvent -= OnItemClickEvent;
            });

            // Disposal runs after the unbind step, and the bridge's handler is detached before it
            // is cleared and released.
            FSEventManager.Send((FSEventManager.Object o) => {
                FSLogger.DebugC("Destroy List");
                EraseUtil.DisposeAndEraseComponent(ref baseList);
                if (bridge != null)
                {
                    bridge.ShowFocusedItemMenu -= this.BridgeShowFocusedItemMenu;
                    this.bridge.Clear();
                    this.bridge = null;
                }
            });
        }

        /// <summary>
        /// Needs a non-null bridge. The new attribute object replaces the old one, and the bridge
        /// receives it right away.
        /// </summary>
        internal void UpdateTileViewAttribute(float focusedScale, float selectedScale, int itemHeight) {
            tileAttr = new TileViewAttribute(focusedScale, selectedScale, itemHeight);
            bridge.SetTileViewAttribute(tileAttr);
        }

        internal override void ReloadView() {
            // Refreshes the list without rebuilding the bridge; DisplayedOnScreen decides how the
            // refresh is done.
            baseList.NotifyDataChanged(DisplayedOnScreen);
        }

        //! @brief Because modified by ResetView, it should refresh layout size.
        //! @param[in]    needDefaultFocus TLayerView requests Default Focus or not. - Default false.
        //! @param[in]    defaultFocus     TDefault Focus Tile - Default null ( use previous focused Tile )
        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null) {

            FSLogger.DebugC("%s1.ResetViews data=%s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tag, TileUtils.Describe(vm.GetDataList()));
            base.ResetViews(needDefaultFocus, defaultFocus);

            IReadOnlyList<IReadOnlyList<TileViewModel>> data = vm.GetDataList();
            IReadOnlyList<TileViewModel> items = vm.GetGroupList();

            // Check focus
            bool temporaryFocus = HasFocus();
            TileViewModel temporaryTileViewModel = null;
            // The focused tile's model is captured before bridge.Reset because indices can shift.
            // For example, with focus at (0,3) and a tile inserted ahead of it, FindChildPosition
            // finds the same tile at (0,4) after the reset.
            if (temporaryFocus == true)
            {
                int previousFocusedGroupIndex, previousFocusedItemIndex;
                baseList.GetFocusedItemIndex(out previousFocusedGroupIndex, out previousFocusedItemIndex);
                // An index of -1 means the list has no focused item, so no focus is restored.
                if (previousFocusedGroupIndex != -1 && previousFocusedItemIndex != -1)
                {
                    temporaryTileViewModel = bridge.GetDataItem(previousFocusedGroupIndex, previousFocusedItemIndex);
                }
                else
                {
                    temporaryFocus = false;
                }
            }

            bridge.Reset(data, items);

            if (temporaryFocus == true)
            {
                ListViewModel.Position currentPosition = vm.FindChildPosition(temporaryTileViewModel?.Tile);

                // If the tile is no longer in the model, the position is null and the previous
                // indices are kept.
                SetLastFocusIndex(currentPosition?.Group ?? LastFocusGroupIndex, currentPosition?.Item ?? LastFocusItemIndex, LastFocusOffset);
                TrySetFocus(SetFocusType.AutoFocus);
            }

            // The list is refreshed after focus is restored, so the refresh uses the updated
            // indices.
            baseList.NotifyDataChanged(DisplayedOnScreen);

            FSLogger.InfoC("%s1.ResetViews done hasFocus: %s2, lastFocusGroupIndex %d1 lastFocusItemIndex %d2", LastFocusGroupIndex, LastFocusItemIndex, 9999999L, 9999999L, 9999999L, tag, temporaryFocus ? "T" : "F");

        }

        /// <summary>
        /// The flag is forwarded to the list as well as the base, so both lay out together.
        /// </summary>
        public override void NeedUpdateLayout(bool enable) {
            FSLogger.DebugC("UpdateLayoutPropagatable = %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, enable ? "T" : "F");
            base.NeedUpdateLayout(enable);
            this.baseList.NeedUpdateLayout = enable;
        }

        /// <summary>
        /// Swapping out clears both focus flags, keeps the list's flag equal to the layer's, and
        /// detaches the background.
        /// </summary>
        internal override void SwapOut() {
            using (new CheckTime(tag + ".LayerView SwapOut")) {
                base.SwapOut();
                Focused = false;
                dummyFocus = false;
                baseList.Focused = Focused;
                layerBg.Unparent();
            }
        }

        internal override void SwapIn() {
            using (new CheckTime(tag + ".LayerView SwapIn")) {
                base.SwapIn();
            }
        }

        public override ListViewModel.Position GetListPosition() {
            return new ListViewModel.Position(LastFocusGroupIndex, LastFocusItemIndex, LastFocusOffset);
        }

        /// <summary>
        /// Returns (0,0,0) when the list is null. Otherwise it returns the list's live focused
        /// indices, which may be -1, always with offset 0.
        /// </summary>
        public ListViewModel.Position GetFocusedComponetIndex() {
            if (baseList == null)
                return new ListViewModel.Position(0, 0, 0);

            int focusedGroupIndex, focusedItemIndex;
            baseList.GetFocusedItemIndex( out focusedGroupIndex, out focusedItemIndex);
            return new ListViewModel.Position(focusedGroupIndex, focusedItemIndex, 0);
        }

        /// <summary>
        /// If the item view is not loaded, for example scrolled off screen, the click is only
        /// logged: the base ItemClick and the loading-text event are skipped too.
        /// </summary>
        protected override void ItemClick(int groupIndex, int itemIndex) {
            TileView tileView = baseList.GetLoadedItemView(groupIndex, itemIndex) as TileView;
            TileViewModel tileVM = GetTileViewModel(groupIndex, itemIndex);
            if (tileView == null) {
                FSLogger.DebugC("%s1.Tile view is null, maybe out of screen!", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tag);
            }
            else {
                // OnSelected returning true (the tile's plug-in took the selection, as in the
                // banner layers) lets the model's click run, but only when a view model exists.
                if (tileView.OnSelected(tileVM)) {
                    FSLogger.DebugC("%s1.Invoke OnSelected event here %d1 %d2", groupIndex, itemIndex, 9999999L, 9999999L, 9999999L, tag);
                    if (tileVM != null) {
                        vm.OnItemClick(groupIndex, itemIndex);
                    }
                }
                else {
                    FSLogger.DebugC("%s1.Invoke OnSelected event in tileview", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tag);
                }
                base.ItemClick(groupIndex, itemIndex);

                // A positive OnSelectLoadingTime on the current element asks for a loading-text
                // change with that time; a missing model or element counts as 0, and no request is
                // sent.
                int loadingTime = tileVM?.CurrentElement?.OnSelectLoadingTime ?? 0;
                if (loadingTime > 0) {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.NeedChangeLoadingText, new ViewEventArgs(tileVM.Tile, loadingTime));
                }
            }
        }

        public override void OnShow(bool withAni = false) {
            base.OnShow(withAni);
            baseList.NotifyDataChanged(true);
        }

        /// <summary>
        /// An insert at (0,0) is always treated as precreation, whatever the caller passed.
        /// </summary>
        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false) {
            FSLogger.DebugC("OnInsertTile tile =%s1 isPrecreation = %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tile?.Tile?.ID, isPrecreation  ? "true" : " false");
            if (groupIndex == 0 && itemIndex == 0) {
                isPrecreation = true;
            }
            bridge.InsertItem(groupIndex, itemIndex, tile, isPrecreation);
            baseList.NotifyDataChanged(DisplayedOnScreen);
        }

        /// <summary>
        /// Group inserts do not change the bridge; only group updates and item changes do.
        /// </summary>
        protected override void OnInsertGroup(int groupIndex, TileViewModel tile) {
            // ignore
        }

        /// <summary>
        /// Group removals do not change the bridge either.
        /// </summary>
        protected override void OnRemoveGroup(int groupIndex) {
            // ignore
        }

        /// <summary>
        /// Passes the new group model to the bridge without refreshing the list.
        /// </summary>
        protected override void OnUpdateGroup(int groupIndex, TileViewModel tile) {
            FSLogger.DebugC("UpdateGroup = index(%d1):%s1", groupIndex, 9999999L, 9999999L, 9999999L, 9999999L, tile?.CurrentElement?.Title);
            bridge.UpdateGroup(groupIndex, tile);
        }

        /// <summary>
        /// The bridge is always updated. In edit mode, the refocus, the morphing check and the list
        /// refresh are all skipped. Outside edit mode, tile must not be null, because tile.Tile is
        /// read.
        /// </summary>
        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile) {
            FSLogger.DebugC("%s1.Update item groupIndex=%d1 itemIndex=%d2", groupIndex, itemIndex, 9999999L, 9999999L, 9999999L, tag);
            // update item at first, then swap item
            bridge.Update(groupIndex, itemIndex, tile, true);

            if (baseList.EditModeEnabled)
            {
                // do nothing
            }
            else
            {
                // If the focused item itself was replaced, focus is set again at the same
                // position. If that fails, focus goes back to the model.
                if (HasFocus() && (LastFocusGroupIndex == groupIndex && LastFocusItemIndex == itemIndex)) {
                    FSLogger.DebugC("SetFocus to lastPosition");
                    if (!TrySetFocus(SetFocusType.AutoFocus)) {
                        vm.InvokeReturnFocus();
                    }
                }

                CheckMorphingCase(tile.Tile);

                baseList.NotifyDataChanged(DisplayedOnScreen);
                FSLogger.DebugC("%s1.Update item done", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tag);
            }
        }

        protected override void OnRemoveItem(int groupIndex, int itemIndex) {
            // Computed only for the log line; the bridge removal does not depend on it.
            bool removingFocused = (groupIndex == LastFocusGroupIndex && itemIndex == LastFocusItemIndex);
            FSLogger.DebugC("groupIndex=%d1, itemIndex=%d2, pregroup=%d3, preitem=%d4, focused=%s1", groupIndex, itemIndex, LastFocusGroupIndex, LastFocusItemIndex, 9999999L, removingFocused ? "T" : "F");

            bridge.Remove(groupIndex, itemIndex, true, ListMotionEnable);
            baseList.NotifyDataChanged(DisplayedOnScreen);
        }

        /// <summary>
        /// Order matters: the list position is reset for InitFocus once the initial state is over,
        /// then the base runs, then the target index is chosen, then list focus is attempted, and
        /// then the index is read back from the list.
        /// </summary>
        internal override bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1) {
            LastFocusToFixedArea = false;

            if (!isInitState && focusType == SetFocusType.InitFocus) {
                baseList.InitListPosition();
            }

            base.TrySetFocus(focusType, preFocusPositionX);

            // An empty model returns false before the list is touched, so dummyFocus stays
            // unchanged.
            if (vm.GetTotalCount() <= 0)
                return false;

            FSLogger.InfoC("%s1.Group : %d1 Index : %d2 withInitFocus : %s2", LastFocusGroupIndex, LastFocusItemIndex, 9999999L, 9999999L, 9999999L, tag, focusType.GetEnumName());
            // AutoFocus keeps the stored last index. Every other type asks the model for its
            // position.
            if (focusType != SetFocusType.AutoFocus)
            {
                ListViewModel.Position ModelPos = vm.GetFocusPosition(focusType);
                SetLastFocusIndex(ModelPos.Group, ModelPos.Item, LastFocusOffset);
            }

            // Closest-item search is used only when the style's focus type is "closest" and the
            // request is not AutoFocus.
            bool isSucceeded = baseList.TrySetFocus(LastFocusGroupIndex, LastFocusItemIndex, preFocusPositionX, (StyleData.FocusType == "closest") && (focusType != SetFocusType.AutoFocus));
            dummyFocus = true;
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusStateChanged, FocusState);

            //Update LastFocusIndex for NList Recycle's Index Update
            int refreshedLastFocusGroupIndex, refreshedLastFocusItemIndex;
            // The list's recycler can renumber the focused item, so the stored index is replaced
            // with the list's current one.
            baseList.GetCurrentLastFocusIndex(out refreshedLastFocusGroupIndex, out refreshedLastFocusItemIndex);
            SetLastFocusIndex(refreshedLastFocusGroupIndex, refreshedLastFocusItemIndex, LastFocusOffset);

            return isSucceeded;
        }

        internal override int GetFocusedItemPositionX() {
            return baseList.GetFocusedItemPositionX(LastFocusGroupIndex, LastFocusItemIndex);
        }

        /// <summary>
        /// True only if the layer is focused, shown and in a focused window, and the focus type
        /// matches the layer type. Contents matches layers whose type does not start with "system",
        /// Container matches "system" layers, and PartialUI matches "partial" layers. A null layer
        /// type counts as not "system" and not "partial".
        /// </summary>
        internal override bool HasFocus() {
            return this.Focused
                && CurrentState.Shown
                && CurrentState.WindowFocused
                && (CurrentState.IsFocused(FocusType.Contents) && !(GetLayerType()?.StartsWith("system") ?? false)
                    || CurrentState.IsFocused(FocusType.Container) && (GetLayerType()?.StartsWith("system") ?? false)
                    || CurrentState.IsFocused(FocusType.PartialUI) && (GetLayerType()?.StartsWith("partial") ?? false));
        }

        public override Component BaseComponent() {
            return baseList;
        }

        public override void SetMorphingWidth() {
            this.baseList.SetMorphingWidth();
        }

        /// <summary>
        /// Uses the list's live focused indices rather than the stored ones, and returns null when
        /// the layer is unfocused or the model has no tile there.
        /// </summary>
        public override Tile GetFocusedTile()
        {
            if (this.Focused)
            {
                int lastFocusGroupIndex, lastFocusItemIndex;
                this.baseList.GetFocusedItemIndex(out lastFocusGroupIndex, out lastFocusItemIndex);
                TileViewModel tileViewModel = this.vm.GetTileViewModel(lastFocusGroupIndex, lastFocusItemIndex);
                return tileViewModel?.Tile;
            }
            return null;
        }

        /// <summary>
        /// !@brief Create FocusedItemMenu when focus button is enter
        /// </summary>
        /// <returns>refresh Last_Select focus tile</returns>
        public virtual bool ShowFocusedItemMenu(bool isMovableMenu) {
            return false;
        }

        /// <summary>
        /// @brief addon apps can remain their own object that has similar uri.
        ///        whem addon apps are changed, nlist doesn't know this change.
        ///        So, This method forces reload widget at the box, to give the chance refresh NUI Views
        /// </summary>
        /// <param name="tile">tile object</param>
        /// <returns>void</returns>
        //! @internal
        private void CheckMorphingCase(Tile tile) {
            // Morphing width is set only when the UI extension's compId equals the tile's own ID
            // and its control is "setMedia". A null tile, a missing extension, or an empty compId
            // or control ends the check early.
            JObject uiExtension = tile?.CurrentElement?.UiExtension;
            if (tile == null || uiExtension == null)
                return;

            string uiExtensionCompId = uiExtension["compId"]?.ToString();
            string uiExtensionControl = uiExtension["control"]?.ToString();
            if (string.IsNullOrEmpty(uiExtensionCompId) || string.IsNullOrEmpty(uiExtensionControl))
                return;

            FSLogger.DebugC("compId: %s1, control: %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, uiExtensionCompId, uiExtensionControl);
            if (uiExtensionCompId == tile.ID && uiExtensionControl == "setMedia")
            {
                SetMorphingWidth();
            }
        }
    }
}
