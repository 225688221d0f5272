/*
 * Keeps one LayerView for each group of a multi-group page. Each view is built by a type manager
 * from the layer type in the group tile's UI extension, attached to the background layout at the
 * group's index, and stored in a dictionary keyed by the group's layer view model. LoadLayer walks
 * the whole group list, building or re-parenting each layer, then destroys views whose models are
 * no longer present; OnInsertGroup does the same for a single appended group. CurrentTileCount and
 * currentLayerTile track the focused group, and focus, move, menu, long-press and media-control
 * requests are routed to that group's view. ControlLayer broadcasts page-level commands to every
 * listed view, and Destroy releases the listeners taken in the constructor.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
// using Tizen.TV.Service.CoBA.Model; -- nothing of it is used; no part declares the namespace
using Tizen.TV.Service.ViewPlugin.Common;
using Command = Tizen.TV.Service.ViewPlugin.Page.Command;

using Tizen.TV.Service.CoBA.Core;
using Component = Tizen.TV.FLUX.Component.Component;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Implements IChangeValue so the constructor can register it for "media_control" value
    /// changes, which are handled at the bottom of the class.
    /// </summary>
    internal class LayerController: IChangeValue
    {
        /// <summary>
        /// Index into the group list of the group treated as focused; LoadLayer and TrySetFocus
        /// clamp it to the list bounds before using it.
        /// </summary>
        public int CurrentTileCount { get; set; } = 0;
        /// <summary>
        /// Supplies the group list, a layer view model per group tile, the default focus index and
        /// the sync range used when building layers.
        /// </summary>
        private MultiViewModel vm;
        private LayerTypeManager layerTypeManager;
        /// <summary>
        /// Gets or sets an Action to execute when Layer is set to focus.
        /// </summary>
        public Action FocusToPage { get; set; }
        /// <summary>
        /// Live views keyed by their model; a view enters here only after it has been attached to a
        /// background layout, so every entry has subscribed events that DestroyLayer must remove.
        /// </summary>
        private Dictionary<MultiLayerViewModel, LayerView> layerViewDic = new Dictionary<MultiLayerViewModel, LayerView>();
        /// <summary>
        /// Models from the last completed load in group order; ControlLayer iterates this list, so
        /// a view in the dictionary but not in this list receives no broadcast commands.
        /// </summary>
        private List<MultiLayerViewModel> layerViewModelList = new List<MultiLayerViewModel>();
        private BaseBackground layerBackground = null;
        private Tile currentLayerTile = null;
        private Layout rootLayout = null;
        private BaseScrollView scrollView = null;
        /// <summary>
        /// Horizontal position of the focused item saved by SetPrePosition and handed to the view's
        /// TrySetFocus; -1 means no saved position, and FocusedToSideBar and OnReset restore it.
        /// </summary>
        private int positionX = -1;
        private Description description = new Description();
        /// <summary>
        /// Last dim state from a SetDim command; it is reapplied to each newly created view and to
        /// the background on every UpdateLayerBackground call.
        /// </summary>
        private bool currentDimStatus = false;

        /// <summary>
        /// Gets or sets a value indicating whether To update when first tile updated on the SCROLLView.
        /// </summary>
        public bool CreatedUsingTimer { get; set; } = true;


        /// <summary>
        /// Registers with the Vdb singleton and the repeat-key manager; Destroy removes both
        /// registrations, and without that call the controller stays referenced by them.
        /// </summary>
        public LayerController(MultiViewModel vm)
        {
            this.vm = vm;
            layerTypeManager = new LayerTypeManager();

            Vdb.GetInstance().RegisterListener("media_control", this);
            RepeatKeyManager.Instance.RepeatKeyEvent += OnRepeatKeyEvent;
        }

        public BaseBackground GetBackground() { return layerBackground; }

        /// <summary>
        /// The null-conditional chain means a null tile, a missing element or extension, or a blank
        /// layer_type all fall back to the configured default type.
        /// </summary>
        internal string GetLayerType(Tile tile)
        {
            LayerDetail detail = tile?.CurrentElement?.UiExtension?.ToObject<LayerDetail>();

            if (!string.IsNullOrWhiteSpace(detail?.layer_type))
                return detail?.layer_type;

            return VPGUIConfig.DEFAULT_LAYER_TYPE;
        }

        /// <summary>
        /// Builds or refreshes the view for the group at index tileCount. The model is added to the
        /// caller's list before any early return, so the list always gains one entry per call even
        /// when view creation fails.
        /// </summary>
        private void UpdateLayer(Tile tile, int tileCount, ref List<MultiLayerViewModel> list)
        {
            using(CheckTime checkTime = new CheckTime("UpdateLayer"))
            {
                FSLogger.InfoC("LoadLayer ID :%s1 Count: %d1", tileCount, tile.ID);

                vm.SetParentTile(tile, null, tileCount);
                MultiLayerViewModel layerViewModel = vm.GetLayerViewModel(tile);
                string layerType = GetLayerType(tile);
                LayerView layerView = layerViewDic.GetOrDefault(layerViewModel);
                list?.Add(layerViewModel);

                // A changed layer type cannot be reused: the old view is destroyed (the ref call
                // nulls layerView) and removed, so the creation branch below builds a view of the
                // new type.
                if (layerView != null && layerView.GetLayerType() != layerType)
                {
                    FSLogger.DebugC("currentLayerType:%s1 != layerType:%s2", layerView.GetLayerType(), layerType);
                    DestroyLayer(ref layerView);
                    layerViewDic.Remove(layerViewModel);
                }

                // Layout slot for this group's index; when it is null a newly created view is
                // neither attached nor stored, and an existing view is re-parented without being
                // reset.
                Layout currentLayout = layerBackground.GetBackgroundLayer(tileCount);
                Layout backgroundLayer = layerBackground.GetBackgroundLayer(tileCount - 1);

                if (layerView == null)
                {
                    FSLogger.InfoC("Layerview == null, CreateLayer[%d1]", tileCount);
                    // Gives the model this controller's ReturnFocus so the view can hand focus
                    // back and let the controller search other groups.
                    layerViewModel.SetReturnFocus(ReturnFocus);
                    layerView = layerTypeManager.Instance(layerType, layerViewModel, description);

                    if (layerView == null)
                    {
                        FSLogger.Exception(new Exception("Layerview is null, please check layertype : " + layerType));
                        return;
                    }

                    if (currentLayout != null)
                    {
                        // The type-change branch above removes stale entries, so a key still
                        // present here means the same model was already registered; the call is
                        // logged and abandoned rather than throwing on Add.
                        if (layerViewDic.ContainsKey(layerViewModel))
                        {
                            FSLogger.Exception(new Exception("Exception " + tile?.ID + ", " + layerViewModel?.GetRoot()?.ID));
                            return;
                        }

                        layerViewDic.Add(layerViewModel, layerView);
                        layerView.CreateViews(currentLayout);
                        // These three subscriptions are exactly the ones DestroyLayer removes;
                        // adding another here needs a matching removal there.
                        layerView.ParentUpdateLayout += ScrollViewUpdateLayout;
                        layerView.UpdateBackgroundOffset += layerBackground.UpdateBackgroundScrollType;
                        layerView.FocusGained += UpdateFocusIndexByTouch;
                        layerView.UpdateParent(currentLayout, tileCount);
                        layerView.SetDim(currentDimStatus);
                        layerView.SetLayerProperty(tile);
                        // Only groups with an index from 0 up to the sync range are synced and
                        // bridged at creation; for example, with a sync range of 2, groups 0 and 1
                        // are bridged and group 2 is not.
                        layerView.SyncRow = (tileCount >= 0 && tileCount < vm.GetSyncRange());
                        if (tileCount >= 0 && tileCount < vm.GetSyncRange())
                        {
                            layerView.ControlBridge(true);
                        }
                        layerView.ResetViews(true);
                        layerView.SwapIn();
                    }
                }
                else
                {
                    // The view remembers the index it was last attached at, so a difference means
                    // the group has moved within the list.
                    bool changeParent = (layerView.GetLayerCount() != tileCount);

                    // When the view holding key focus is about to move to another slot while the
                    // window is focused, focus is first handed to the page through FocusToPage.
                    if (changeParent && CurrentState.IsFocused(FocusType.KEY) && layerView.HasFocus() && CurrentState.WindowFocused)
                    {
                        FSLogger.InfoC("Set Focus to page. count : %d1", tileCount);
                        FocusToPage?.Invoke();
                    }
                    layerView.UpdateParent(currentLayout, tileCount);
                    layerView.SetLayerProperty(tile);
                    layerView.SyncRow = (tileCount >= 0 && tileCount < vm.GetSyncRange());
                    // Views are reset and swapped back in only when the index actually changed; a
                    // property-only update leaves their content as it is.
                    if (currentLayout != null && changeParent)
                    {
                        layerView.ResetViews(true);
                        layerView.SwapIn();
                    }
                }
            }
        }

        /// <summary>
        /// Raised by a view's FocusGained event; negative indexes are ignored, and otherwise both
        /// the index and the focused group tile follow the touch.
        /// </summary>
        internal void UpdateFocusIndexByTouch(int index)
        {
            if (index >= 0)
            {
                CurrentTileCount = index;
                currentLayerTile = GetCurrentTile(CurrentTileCount);
            }
        }

        /// <summary>
        /// Searches for a focusable group: first forward from the current index to the end, then
        /// backward toward 0. For example, with four groups and a start of 2 it tries 2, 3, 1 and
        /// then 0. If none accepts focus, a ReturnToLeftPanel view event is sent, and
        /// CurrentTileCount keeps the last index tried.
        /// </summary>
        private void ReturnFocus()
        {
            int startIndex = CurrentTileCount;
            var groupList = vm.GetGroupList();

            for (int index = startIndex; index < vm.GetGroupList().Count; index++)
            {
                CurrentTileCount = index;

                if (TrySetFocus())
                {
                    FSLogger.InfoC("Return to %d1 layer", CurrentTileCount);
                    return;
                }
            }

            for (int index = 0; index < startIndex; index++)
            {
                // Walks backward from the group just below the start; with startIndex 3 the loop
                // yields 2, 1 and 0.
                CurrentTileCount = startIndex - index - 1;

                if (TrySetFocus())
                {
                    FSLogger.InfoC("Return to %d1 layer", CurrentTileCount);
                    return;
                }
            }

            FSLogger.InfoC("This page is not focusable");
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ReturnToLeftPanel);
        }

        /// <summary>
        /// Must run before LoadLayer or OnInsertGroup, because UpdateLayer and
        /// UpdateLayerBackground dereference layerBackground without a null check.
        /// </summary>
        public void SetLayerController(Layout rootLayout, BaseScrollView scrollView, BaseBackground layerBackground)
        {
            this.rootLayout = rootLayout;
            this.scrollView = scrollView;
            this.layerBackground = layerBackground;
        }

        /// <summary>
        /// Views reporting a layer count of -1 are skipped, the same condition OnUpdateGroup uses
        /// before touching a view.
        /// </summary>
        public void ControlBridge(TileViewModel tile, bool bind)
        {
            if (tile?.Tile != null)
            {
                LayerView layerView = GetLayerView(tile.Tile);
                if (layerView != null && layerView.GetLayerCount() != -1)
                {
                    layerView.ControlBridge(bind);
                }
            }
        }

        /// <summary>
        /// Remove unlinked LayerView
        /// </summary>
        private void RemoveUnusedLayerViewModel(ref List<MultiLayerViewModel> newList)
        {
            // Strips every model that is still in use from the previous list, leaving only the
            // models that dropped out of the new load.
            for (int i = 0; i < newList.Count; i++)
            {
                if (layerViewModelList.Contains(newList[i]))
                {
                    layerViewModelList.Remove(newList[i]);
                }
            }

            for (int i = 0; i < layerViewModelList.Count; i++)
            {
                LayerView layerView = layerViewDic.GetOrDefault(layerViewModelList[i]);
                if (layerView != null)
                {
                    FSLogger.InfoC("RemoveUnusedLayerViewModel %s1", layerView.GetRootTile()?.ID);
                    // Each dropped view is reported hidden, its page view model is removed, and
                    // only then is it destroyed and unregistered.
                    NotifyVisibilityChange(layerView, layerView.GetRootTile(), false);
                    vm.RemovePageViewModel(layerView.GetRootTile());
                    DestroyLayer(ref layerView);
                    layerViewDic.Remove(layerViewModelList[i]);
                }
            }
        }

        /// <summary>
        /// Update a layer action when tile of group updated.
        /// </summary>
        public void OnUpdateGroup(int groupIndex, TileViewModel tile)
        {
            if (tile?.Tile != null)
            {
                LayerView layerView = GetLayerView(tile.Tile);
                if (layerView != null && layerView.GetLayerCount() != -1)
                {
                    layerView.SetLayerProperty(tile.Tile);
                }
            }
        }
        /// <summary>
        /// Create a new layer action when group inserted.
        /// </summary>
        public bool OnInsertGroup(int groupIndex, TileViewModel tile)
        {
            using(CheckTime checkTime = new CheckTime($"OnInsertGroup G : {groupIndex}, T : {vm.GetGroupList().Count}, ID : {tile.Tile}"))
            {
                // Only the append case is handled: with five groups, index 4 is an append and a
                // layer is built, while an insert at any other index returns false and builds
                // nothing.
                if (vm.GetGroupList().Count - 1 == groupIndex)//Append Layer Case
                {
                    UpdateLayerBackground();
                    List<MultiLayerViewModel> tmpList = new List<MultiLayerViewModel>();
                    UpdateLayer(tile.Tile, groupIndex, ref tmpList);
                    // UpdateLayer always adds exactly one model to the empty list, so element 0 is
                    // this group's model.
                    if (!layerViewModelList.Contains(tmpList[0]))
                    {
                        layerViewModelList.Add(tmpList[0]);
                    }
                    return true;
                }
                return false;
            }
        }

        public void OnRemoveGroup(int groupIndex, TileViewModel tile) { }

        /// <summary>
        /// Update all Layout of ScrollView.
        /// </summary>
        public void ScrollViewUpdateLayout(bool withAni)
        {
            // Brackets the scroll view's layout pass with NeedUpdateLayout false and then true to
            // every listed view.
            using(var checkTime = new CheckTime("ScrollView UpdateLayout"))
            {
                ControlLayer(Command.NeedUpdateLayout, new CommandArgs(false));

                // Only an OffsetScrollView offers the animated layout path; any other scroll view
                // always updates without animation.
                if (scrollView is OffsetScrollView offset)
                {
                    if (withAni)
                    {
                        offset.GetScrollView().UpdateLayoutWithAnimation();
                    }
                    else
                    {
                        offset.GetScrollView().UpdateLayout();
                    }
                }
                else
                    scrollView?.GetScrollView()?.UpdateLayout();

                ControlLayer(Command.NeedUpdateLayout, new CommandArgs(true));
            }
        }

        public void UpdateLayerBackground()
        {
            layerBackground.UpdateLayerBackground(vm.GetGroupList(), currentDimStatus);
        }

        /// <summary>
        /// Load appended layer to scrolview.
        /// </summary>
        public bool LoadLayer(bool usingInitCount, bool skip = true)
        {
            long startTime = FSLogger.CurrentTime();

            UpdateLayerBackground();

            // Clamps the focus index into the list: with three groups and a count of 5 it becomes
            // 2, and an empty list forces 0.
            CurrentTileCount = usingInitCount ? InitialLayerCount() : CurrentTileCount;
            int count = vm.GetGroupList().Count;

            if (count == 0)
            {
                CurrentTileCount = 0;
            }
            else if (CurrentTileCount > count - 1)
            {
                CurrentTileCount = count - 1;
            }

            FSLogger.InfoC("LoadLayer focusedLayer : %d1/%d2", CurrentTileCount, count);

            List<MultiLayerViewModel> tmpList = new List<MultiLayerViewModel>();
            for (int i = 0; i < count; i++)
            {
                Tile tile = GetCurrentTile(i);
                if (tile != null)
                {
                    UpdateLayer(tile, i, ref tmpList);

                    // FSLogger.CurrentTime values are compared against 5000000, which is marked as
                    // five seconds; the check runs only after a non-null group has been processed.
                    if (skip && (FSLogger.CurrentTime() - startTime) > 5000000) // 5sec
                    {
                        FSLogger.ErrorC("[Skip] duration = %d1", FSLogger.CurrentTime() - startTime);
                        tmpList.Clear();
                        return false;
                    }
                }
            }

            // Runs before the list is replaced, because it needs the previous list to find the
            // models that dropped out.
            RemoveUnusedLayerViewModel(ref tmpList);

            layerViewModelList.Clear();
            for (int i = 0; i < tmpList.Count; i++)
            {
                layerViewModelList.Add(tmpList[i]);
            }
            tmpList.Clear();

            return true;
        }

        /// <summary>
        /// Focus to SideBar.
        /// </summary>
        public void FocusedToSideBar()
        {
            positionX = -1;
        }
        /// <summary>
        /// Get current Tile.
        /// </summary>
        public Tile GetCurrentTile(int count)
        {
            // Returns null both for an index outside the list and for a group entry with no tile.
            var groupList = vm.GetGroupList();

            if (groupList.Count <= count || count < 0)
            {
                return null;
            }

            Tile tile = groupList[count]?.Tile;
            if (tile == null)
            {
                return null;
            }
            return tile;
        }

        /// <summary>
        /// Reset layer configuration of scrollview.
        /// </summary>
        public void OnReset()
        {
            // Asks every registered view to reset its layer list and clears the saved horizontal
            // position; views stay attached.
            FSLogger.DebugC("Reset LayerCount %d1", layerViewModelList.Count);
            positionX = -1;

            foreach (LayerView view in layerViewDic.Values)
            {
                if (view != null)
                {
                    view.ResetLayerList();
                }
            }
        }
        /// <summary>
        /// Resolves the focused group's view through its model and asks that view for its own
        /// focused tile; returns null when there is no focused group or no view.
        /// </summary>
        internal Tile GetFocusedTile()
        {
            if (currentLayerTile == null)
            {
                return null;
            }
            else
            {
                MultiLayerViewModel model = vm.GetLayerViewModel(currentLayerTile);
                LayerView view = layerViewDic.GetOrDefault(model);
                if (view != null)
                {
                    return view.GetFocusedTile();
                }
            }

            return null;
        }
        /// <summary>
        /// Distribute event to each layer of scrollview.
        /// </summary>
        public void ControlLayer(Command command, CommandArgs commandArgs = null)
        {
            // Sends a page-level command to each view in layerViewModelList, looked up through the
            // dictionary; models without a view are passed over.
            FSLogger.DebugC("%s1, layerViewModelList = %d1", command.GetEnumName(), layerViewModelList.Count);

            // For SetDim, the state is stored, the background is dimmed and the layout is
            // refreshed before the loop below passes the same value to each view.
            if (Command.SetDim == command)
            {
                // Missing arguments or a null param1 count as not dimmed.
                currentDimStatus = (bool)(commandArgs?.param1 ?? false);
                layerBackground.SetDim(currentDimStatus);
                ScrollViewUpdateLayout(false);
            }

            for (int i = 0; i < layerViewModelList.Count; i++)
            {
                LayerView currentView = layerViewDic.GetOrDefault(layerViewModelList[i]);

                if (currentView != null)
                {
                    switch (command)
                    {
                        case Command.UnSubscribeKeyEvent:
                            // LayerView does not need to do. This is for layout change
                            break;
                        case Command.OnShow:
                            currentView.OnShow();
                            break;
                        case Command.OnHide:
                            using(new CheckTime(currentView.GetRootTile()?.ID + " layer"))
                            {
                                currentView.OnHide();
                                NotifyVisibilityChange(currentView, currentView.GetRootTile(), false);
                            }
                            break;
                        case Command.OnRelayout:
                            currentView.OnRelayout();
                            break;
                        case Command.OnReloadLayer:
                            currentView.ReloadView();
                            break;
                        case Command.OnHideAfterAnimation:
                            currentView.OnHideAfterAnimation();
                            break;
                        case Command.OnEnlargeChanged:
                            currentView.OnEnlargeChanged();
                            break;
                        case Command.OnHighContrastChanged:
                            currentView.OnHighContrastChanged();
                            break;
                        case Command.CheckVisibility:
                            // A view is reported visible only when the caller passes true and the
                            // view's base component is on screen inside rootLayout.
                            NotifyVisibilityChange(currentView, currentView.GetRootTile(), (bool)(commandArgs?.param1 ?? false) && LayerOnScreen(currentView.BaseComponent()));
                            break;
                        case Command.Destroy:
                            currentView.OnHide();
                            NotifyVisibilityChange(currentView, currentView.GetRootTile(), false);
                            break;
                        case Command.PaddingChanged:
                            currentView.PaddingChanged();
                            break;
                        case Command.SetDim:
                            currentView.SetDim((bool)(commandArgs?.param1 ?? false));
                            break;
                        // Without arguments the command is ignored; param1 is cast to bool and
                        // must hold one.
                        case Command.NeedUpdateLayout:
                            if (commandArgs != null)
                            {
                                currentView.NeedUpdateLayout((bool)commandArgs.param1);
                            }
                            break;
                        case Command.Stop:
                            currentView.Stop();
                            break;
                        case Command.Start:
                            currentView.Start();
                            break;
                        case Command.ScrollStarted:
                            currentView.ScrollStarted();
                            break;
                        case Command.ScrollFinished:
                            currentView.ScrollFinished();
                            break;
                        case Command.UnbindingInvisibleLayer:
                            // Only views not displayed on screen are unbound; visible views keep
                            // their bridge.
                            if (!currentView.DisplayedOnScreen)
                            {
                                currentView.ControlBridge(false);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Set layer Postion of current layer.
        /// </summary>
        public void SetPrePosition()
        {
            // Stores the focused item's horizontal position from the focused group's view, or -1
            // when that view is missing.
            if (currentLayerTile != null)
            {
                positionX = GetLayerView(currentLayerTile)?.GetFocusedItemPositionX() ?? -1;
            }
        }

        /// <summary>
        /// Also writes the default focus index into CurrentTileCount, so callers that assign its
        /// result store the same value twice.
        /// </summary>
        public int InitialLayerCount()
        {
            CurrentTileCount = vm.GetDefaultFocusIndex();
            return CurrentTileCount;
        }

        private LayerView GetLayerView(Tile tile)
        {
            return layerViewDic.GetOrDefault(vm.GetLayerViewModel(tile));
        }

        /// <summary>
        /// Re-locates the focused group tile after the list changed; when it is no longer a group,
        /// the index is kept and false is returned.
        /// </summary>
        public bool ResetCurrentTileCount()
        {
            if (currentLayerTile == null)
            {
                return false;
            }

            var index = vm.FindGroupIndex(currentLayerTile);
            CurrentTileCount = index == -1 ? CurrentTileCount : index;

            return index == -1 ? false : true;
        }

        private bool LayerOnScreen(Component component)
        {
            if (rootLayout != null && component != null)
            {
                // Without a root layout or a component, a layer is never treated as on screen.
                return component.IsOnScreen(rootLayout);
            }

            return false;
        }

        /// <summary>
        /// Rebuilds all layers from the default focus index with the time limit on, then resets
        /// each view's layer list.
        /// </summary>
        internal void LowMemory()
        {
            LoadLayer(true, true);
            OnReset();
        }
        /// <summary>
        /// Unsubscribes before SwapOut and OnDestroy, then nulls the caller's variable through the
        /// ref parameter; the dictionary entry is left for the caller to remove.
        /// </summary>
        private void DestroyLayer(ref LayerView layerView)
        {
            if (layerView != null)
            {
                layerView.ParentUpdateLayout -= ScrollViewUpdateLayout;
                if (layerBackground != null)
                {
                    layerView.UpdateBackgroundOffset -= layerBackground.UpdateBackgroundScrollType;
                }
                layerView.FocusGained -= UpdateFocusIndexByTouch;
                layerView.SwapOut();
                layerView.OnDestroy();
                layerView = null;
            }
        }
        /// <summary>
        /// Clears each model before destroying its view, then empties both the dictionary and the
        /// ordered model list.
        /// </summary>
        public void DestroyLayerList()
        {
            foreach (KeyValuePair<MultiLayerViewModel, LayerView> viewDic in layerViewDic)
            {
                if(viewDic.Key != null)
                    viewDic.Key.Clear();

                LayerView view = viewDic.Value;
                DestroyLayer(ref view);
            }
            layerViewDic.Clear();

            for (int i = 0; i < layerViewModelList.Count; i++)
            {
                LayerView layerView = layerViewDic.GetOrDefault(layerViewModelList[i]);
                if (layerView != null)
                {
                    DestroyLayer(ref layerView);
                }
            }
            layerViewModelList.Clear();
        }

        /// <summary>
        /// LongPressed only sets the shared flag; LongPressEnd acts only when that flag is set,
        /// clearing it and telling the focused group's view.
        /// </summary>
        private void OnRepeatKeyEvent(object sender, RepeatKeyManager.RepeatKeyEventArgs repeatKeyEventArgs)
        {
            string keyName = RepeatKeyManager.Instance.KeyPressedName;
            switch (repeatKeyEventArgs.EventType)
            {
                case RepeatKeyManager.EventType.LongPressed:
                    CurrentState.LongPressed = true;
                    break;
                case RepeatKeyManager.EventType.LongPressEnd:
                    if (CurrentState.LongPressed)
                    {
                        CurrentState.LongPressed = false;
                        GetLayerView(currentLayerTile)?.LongPressEnd();
                    }
                    break;
            }
        }

        /// <summary>
        /// Undoes the constructor's registrations first, then destroys the type manager, all
        /// layers, the background and the shared description, nulling the fields it owns.
        /// </summary>
        public void Destroy()
        {
            Vdb.GetInstance().UnregisterListener("media_control", this);
            RepeatKeyManager.Instance.RepeatKeyEvent -= OnRepeatKeyEvent;
            layerTypeManager?.Destroy();
            layerTypeManager = null;
            DestroyLayerList();
            layerBackground?.Destroy();
            layerBackground = null;
            description.Destroy();
            description = null;
        }

        /// <summary>
        /// Move focus to current Layer.
        /// </summary>
        public void MoveFocusLayer(bool usingInitCount = false)
        {
            CurrentTileCount = usingInitCount ? InitialLayerCount() : CurrentTileCount;
            currentLayerTile = GetCurrentTile(CurrentTileCount);

            FSLogger.InfoC("layer tile : %s1 count : %d1", currentLayerTile?.ID, CurrentTileCount);

            if (currentLayerTile != null)
            {
                ScrollViewUpdateLayout(false);
            }
        }

        /// <summary>
        /// Set focus to new layer.
        /// </summary>
        public bool TrySetFocus(Tile focusTile, out bool focusToGroup)
        {
            FSLogger.DebugC("focusTile = %s1", focusTile?.ID);
            focusToGroup = false;
            int groupIndex = vm.FindGroupIndex(focusTile);

            if (groupIndex >= 0)
            {
                CurrentTileCount = groupIndex;
                focusToGroup = true;
                return true;
            }

            groupIndex = vm.FindTileGroupCount(focusTile);
            if (groupIndex >= 0)
            {
                CurrentTileCount = groupIndex;
                MoveFocusLayer();

                if (currentLayerTile != null)
                {
                    FSLogger.DebugC("Focused Layer %s1", currentLayerTile.ID);
                    return GetLayerView(currentLayerTile)?.SetFocus(false, focusTile) ?? false;
                }
            }

            return false;
        }

        /// <summary>
        /// Set focus to new Layer.
        /// </summary>
        public bool TrySetFocus(SetFocusType focusType = SetFocusType.AutoFocus)
        {
            FSLogger.InfoC("SetFocusType = %s1", focusType.GetEnumName());
            var groupList = vm.GetGroupList();

            // With zero or one group the index is forced to 0; otherwise an index past the end
            // moves to the last group.
            if (groupList.Count <= 1)
            {
                CurrentTileCount = 0;
            }
            else if (groupList.Count <= CurrentTileCount)
            {
                CurrentTileCount = groupList.Count - 1;
            }
            MoveFocusLayer();

            if (currentLayerTile != null)
            {
                var view = GetLayerView(currentLayerTile);

                if (view != null)
                {
                    // A view still in its initial state turns an automatic request into an
                    // initial-focus request.
                    if (focusType == SetFocusType.AutoFocus && view.GetInitState())
                    {
                        focusType = SetFocusType.InitFocus;
                    }

                    if (view.TrySetFocus(focusType, positionX))
                    {
                        CreatedUsingTimer = false;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Tries views in dictionary order, skipping those with a negative layer count; the first
        /// one that starts move mode supplies the new focus index.
        /// </summary>
        public bool TrySetFocusMovingTile(int focusedLayerCount)
        {
            LayerView view = null;
            foreach (KeyValuePair<MultiLayerViewModel, LayerView> viewDic in layerViewDic)
            {
                if (viewDic.Value.GetLayerCount() >= 0 && (view = viewDic.Value) != null)
                {
                    if (view.TryStartMoveMode(focusedLayerCount))
                    {
                        CurrentTileCount = view.GetLayerCount();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// When the view accepts a hide notification for a tile with an ID, its list position is
        /// logged.
        /// </summary>
        private void NotifyVisibilityChange(LayerView layer, Tile tile, bool visible)
        {
            if (layer.NotifyVisibilityChange(tile, visible) && !string.IsNullOrEmpty(tile?.ID) && !visible)
            {
                ListViewModel.Position position = layer.GetListPosition();
                FSLogger.DebugC("%s1's Position :  Group[%d1] Item[%d2] Offset[%d3]", tile.ID, position.Group, position.Item, position.Offset);
            }
        }


        /// <summary>
        /// Any non-key focus re-arms CreatedUsingTimer; the transition is then passed on to the
        /// focused group's view.
        /// </summary>
        public void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            if (newFocus.Type != FocusType.KEY)
            {
                CreatedUsingTimer = true;
            }

            if (currentLayerTile != null)
            {
                var view = GetLayerView(currentLayerTile);
                if (view != null)
                {
                    view.OnFocusTransition(oldFocus, newFocus, animate);
                }
            }
        }

        /// <summary>
        /// Like RequestMenu and CancelMoveMode below, this forwards to the focused group's view and
        /// returns false when there is no focused group or view.
        /// </summary>
        public bool RequestMove(Tile tile, bool timeout = false)
        {
            FSLogger.DebugC("%s1", currentLayerTile?.ID);
            if (currentLayerTile != null)
            {
                var view = GetLayerView(currentLayerTile);
                if (view != null)
                {
                    return view.RequestMove(tile, timeout);
                }
            }
            return false;
        }

        public bool RequestMenu(Tile tile)
        {
            FSLogger.InfoC("layer tile : %s1", currentLayerTile?.ID);
            if (currentLayerTile != null)
            {
                var view = GetLayerView(currentLayerTile);
                if (view != null)
                {
                    return view.RequestMenu(tile);
                }
            }
            return false;
        }


        public bool CancelMoveMode()
        {
            if (currentLayerTile != null)
            {
                var view = GetLayerView(currentLayerTile);
                if (view != null)
                {
                    return view.CancelMoveMode();
                }
            }
            return false;
        }

        #region VDB

        /// <summary>
        /// Only the string-keyed overload below reacts; the typed-key overloads do nothing.
        /// </summary>
        public void OnChangeValue(Vdb.StringKey key, string value) { }
        public void OnChangeValue(Vdb.IntegerKey key, Int32 value) { }
        /// <summary>
        /// Expects a string dictionary with "compId" and "control" entries; only a "setMedia"
        /// control reaches the focused group's view, and it triggers SetMorphingWidth.
        /// </summary>
        public void OnChangeValue(string key, object value)
        {
            if (key == "media_control")
            {
                if (currentLayerTile == null) return;

                MultiLayerViewModel model = vm.GetLayerViewModel(currentLayerTile);
                LayerView view = layerViewDic.GetOrDefault(model);

                if (view != null && value is Dictionary<string, string> dic)
                {
                    dic.TryGetValue("compId", out string compId);
                    dic.TryGetValue("control", out string control);
                    FSLogger.InfoC("compId: %s1, control: %s2", compId, control);

                    if (control == "setMedia")
                    {
                        view.SetMorphingWidth();
                    }
                }
            }
        }
        #endregion
    }
}
