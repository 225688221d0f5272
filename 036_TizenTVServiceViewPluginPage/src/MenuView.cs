/*
 * Drives a system menu page made of a top-menu list and a preview list, both created through a
 * layer-type manager inside a partial background. CreateViews must run before OnShow or LoadPage,
 * because both use the background it builds; Start registers the view as observer and builds the
 * view model. Model notifications and the CurrentFocusTile state reload the page, which swaps in a
 * preview list cached per view model. Outside system launcher mode, Up and Down keys move focus
 * between the two lists, and OnDestroy tears down the lists and background on a low-priority
 * event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.System;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class MenuView : PageViewBase
    {
        /// <summary>
        /// Each new instance takes the current value of the shared counter and then increments it,
        /// so the first instance gets 0 and the second gets 1; the value only feeds LogTag.
        /// </summary>
        internal readonly int Serial = lastSerial++;

        private static int lastSerial = 0;

        /// <summary>
        /// Cache of preview list views keyed by the view model they display; SwapSystemList reuses
        /// an entry instead of building a new view, and ClearPreviewListData destroys entries.
        /// </summary>
        private Dictionary<MultiLayerViewModel, LayerView> previewListViewDic = new Dictionary<MultiLayerViewModel, LayerView>();

        protected SystemMultiLayerViewModel vm;

        protected Layout rootLayout;
        private PartialBackground backgroundView = null;
        protected string LogTag;

        private bool onShow = false;

        /// <summary>
        /// Layer that last accepted focus through TrySetFocus; none means no focus has been placed
        /// yet, which makes SetFocus choose the preview list and turn on the show interval.
        /// </summary>
        private SystemLayerType focusedLayer = SystemLayerType.none;

        /// <summary>
        /// Preview list currently swapped in, or null after a tile change or a full clear; when
        /// SwapSystemList sets it, it is always a value held in previewListViewDic.
        /// </summary>
        private LayerView currentPreviewListView = null;
        private LayerView topMenuListView = null;

        /// <summary>
        /// Passed to vm.SetPreviewTile; true only when SetFocus was last called without a tile
        /// while no layer held focus.
        /// </summary>
        private bool usingShowInterval = false;

        /// <summary>
        /// Tile whose preview list should be shown; it is set from the CurrentFocusTile state, and
        /// while it is null UpdatePreviewList does nothing.
        /// </summary>
        private Tile currentFocusedTile = null;
        /// <summary>
        /// Fallback layer type for tiles that ask for nothing else; it also selects the forced
        /// style systemlist01 for newly built preview lists.
        /// </summary>
        private readonly string defaultlayerType = "systemlist";
        private LayerTypeManager layerTypeManager;

        public MenuView(SystemMultiLayerViewModel vm)
        {
            LogTag = string.Format("[Menuview_{0}]", Serial);
            FSLogger.DebugC("%s1.ctor", LogTag);
            this.vm = vm;

            layerTypeManager = new LayerTypeManager();
        }

        /// <summary>
        /// Reloads the page for these four event types and ignores all others.
        /// </summary>
        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.DebugC("%s1.OnNotify: %s2 %s3 %s4 %s5", LogTag, args.ToString(), FSLogger.GetEnumName(args.Type), args.Parent?.Tile?.ID, args.Tile?.Tile?.ID);

            switch (args.Type)
            {
                case PageEventArgs.PageEventType.Changed:
                case PageEventArgs.PageEventType.AddLayer:
                case PageEventArgs.PageEventType.DeleteLayer:
                case PageEventArgs.PageEventType.LauncherChanged:
                    LoadPage();
                    break;
            }
        }

        /// <summary>
        /// Builds or refreshes the top menu only outside system launcher mode, then syncs the
        /// preview list and relays out the background; backgroundView must already exist.
        /// </summary>
        internal void LoadPage()
        {
            if (!IsSystemLauncherMode())
            {
                CreateTopMenuList();
            }

            UpdatePreviewList();
            backgroundView.UpdateLayout();
        }

        #region Key Event
        /// <summary>
        /// Subscribed to the background layout in CreateViews. Only key-down of Up and Down is
        /// handled; other keys and all key-up events return false so they pass on.
        /// </summary>
        private bool OnKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.DebugC("Key : %s1", e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                    case "Down":
                        return KeyProcessing(e.Key.KeyPressedName);
                }
            }

            return false;
        }

        /// <summary>
        /// Consumes Up and Down in every case, even when focus does not move. System launcher mode
        /// blocks movement, Up moves focus from preview to top menu, Down moves it from top menu to
        /// preview, and other combinations do nothing. Auto focus is used, and focusedLayer changes
        /// only if the target list accepts focus.
        /// </summary>
        private bool KeyProcessing(string key)
        {
            if (IsSystemLauncherMode())
            {
                return true;
            }

            switch (focusedLayer)
            {
                case SystemLayerType.preview:
                    if (key == "Up")
                    {
                        TrySetFocus(SystemLayerType.topmenu, false);
                    }
                    break;
                case SystemLayerType.topmenu:
                    if (key == "Down")
                    {
                        TrySetFocus(SystemLayerType.preview, false);
                    }
                    break;
            }

            return true;
        }

        private bool IsSystemLauncherMode()
        {
            return CurrentState.CurrentMode == ShowMode.SystemLauncherMode;
        }

        #endregion

        /// <summary>
        /// The top tile is read before SetTopMenuTile so that a change can be detected afterwards.
        /// The first call creates the list in the topmenu layout with the systemtopmenu style.
        /// Later calls only re-parent and swap it in when the top tile differs, so an unchanged
        /// tile costs nothing. If the view model is not a MultiLayerViewModel or the manager
        /// returns null, topMenuListView stays null and the next call tries again.
        /// </summary>
        private void CreateTopMenuList()
        {
            var prevTopTile = vm.GetTile(SystemLayerType.topmenu);

            vm.SetTopMenuTile();

            if (topMenuListView == null)
            {
                if (vm.GetViewModel(SystemLayerType.topmenu) is MultiLayerViewModel layer)
                {
                    topMenuListView = layerTypeManager.Instance("systemcommonlist", layer, null);
                    if (topMenuListView != null)
                    {
                        topMenuListView.ForcedLayerStyle = "systemtopmenu";
                        topMenuListView.CreateViews(backgroundView.GetLayout(SystemLayerType.topmenu));
                        topMenuListView.UpdateParent(backgroundView.GetLayout(SystemLayerType.topmenu), 0);
                        topMenuListView.SetLayerProperty(vm.GetViewModel(SystemLayerType.topmenu).GetRoot());
                        topMenuListView.ResetViews();
                    }
                }
            }
            else if (prevTopTile != vm.GetTile(SystemLayerType.topmenu))
            {
                topMenuListView.UpdateParent(backgroundView.GetLayout(SystemLayerType.topmenu), 0);
                topMenuListView.SetLayerProperty(vm.GetViewModel(SystemLayerType.topmenu).GetRoot());
                topMenuListView.SwapIn();
            }
        }

        /// <summary>
        /// Sends the same visibility flag to both lists along with the tile each one shows; either
        /// list may be absent.
        /// </summary>
        private void CheckVisibility(bool visible)
        {
            currentPreviewListView?.NotifyVisibilityChange(vm.GetTile(SystemLayerType.preview), visible);
            topMenuListView?.NotifyVisibilityChange(vm.GetTile(SystemLayerType.topmenu), visible);
        }

        private void LauncherItemClicked(int groupIndex, int itemIndex)
        {
            TrySetFocus(SystemLayerType.preview, true);
        }

        /// <summary>
        /// The withTimer argument only appears in the text given to the CheckTime scope that wraps
        /// the swap.
        /// </summary>
        private void UpdatePreviewList(bool withTimer = false)
        {
            if (currentFocusedTile == null)
            {
                return;
            }

            using (new CheckTime($"UpdatePreviewList. withTimer = {withTimer}, focusedTile = {currentFocusedTile?.ID}, showInterval= {usingShowInterval}"))
            {
                SwapSystemList();
            }
        }

        private void FocusedToSystem()
        {
            FSLogger.DebugC("%s1.ContentView.FocusedToSystem", LogTag);
        }

        /// <summary>
        /// Compares the tile the model currently holds for preview with currentFocusedTile. If they
        /// differ, the old list is reset, marked hidden and swapped out, and a list for
        /// currentFocusedTile is brought in. If they match and a list is already shown, it returns
        /// early. If they match but no list is shown, as on first load or after a clear, it falls
        /// through and shows one.
        /// </summary>
        private void SwapSystemList()
        {
            Tile changedTile = vm.GetTile(SystemLayerType.preview);
            if (currentFocusedTile != null && changedTile != currentFocusedTile)
            {
                currentPreviewListView?.ResetLayerList();

                currentPreviewListView?.NotifyVisibilityChange(changedTile, false);
                currentPreviewListView?.SwapOut();
                currentPreviewListView = null;
            }
            else if (currentFocusedTile == null || currentPreviewListView != null)
            {
                currentFocusedTile = changedTile;
                return;
            }

            // The model is pointed at currentFocusedTile before the preview view model is read
            // below, and that view model selects the cached list view.
            vm.SetPreviewTile(currentFocusedTile, usingShowInterval);

            if (vm.GetViewModel(SystemLayerType.preview) is MultiLayerViewModel listVM)
            {
                currentPreviewListView = previewListViewDic.GetOrDefault(listVM);

                // On a cache miss the list type comes from the tile, and systemeditlist lists get
                // no forced style. The new view is cached under its view model before its views
                // are built in the preview layout.
                if (currentPreviewListView == null)
                {
                    FSLogger.DebugC("Create View");

                    string layerType = GetLayerType(currentFocusedTile);
                    var layer = layerTypeManager.Instance(layerType, listVM, null);
                    if (layer != null)
                    {
                        layer.ForcedLayerStyle = layerType == defaultlayerType ? "systemlist01" : string.Empty;
                        layer.ForcedUrgent = true;
                        previewListViewDic.Add(listVM, layer);
                        currentPreviewListView = layer;
                        currentPreviewListView.CreateViews(backgroundView.GetLayout(SystemLayerType.preview));
                        currentPreviewListView.SyncRow = true;
                        currentPreviewListView.ResetViews();
                        ((ComponentBase)backgroundView.GetLayout(SystemLayerType.preview))?.UpdateLayout();
                    }
                }

                // New and cached lists alike are reset, re-parented to the preview layout, bound
                // to the tile and swapped in, so a cached list is refreshed for the tile each time
                // it returns.
                if (currentPreviewListView != null)
                {
                    currentPreviewListView.ResetLayerList();
                    currentPreviewListView.UpdateParent(backgroundView.GetLayout(SystemLayerType.preview), 0);
                    currentPreviewListView.SetLayerProperty(currentFocusedTile);
                    currentPreviewListView.SwapIn();
                }
            }
            else
            {
                FSLogger.ErrorC("listVM is null");
                return;
            }

            // The visibility reported to both lists follows whether the background layout is on
            // screen within rootLayout.
            CheckVisibility(backgroundView.GetBgLayout().IsOnScreen(rootLayout));
        }



        /// <summary>
        /// Reads the tile's UI extension as LayerDetail and honours only systemeditlist; a null
        /// tile, a missing extension, a blank type or any other value yields systemlist.
        /// </summary>
        internal string GetLayerType(Tile tile)
        {
            var detail = tile?.CurrentElement?.UiExtension?.ToObject<LayerDetail>();
            if (!string.IsNullOrWhiteSpace(detail?.layer_type))
            {
                if (detail.layer_type == "systemeditlist")
                {
                    return detail.layer_type;
                }
            }

            //default layer
            return defaultlayerType;
        }

        /// <summary>
        /// With withCurrentPage false and a list currently shown, every cached list except the
        /// current one is cleared and destroyed, and the model is asked to clear with false.
        /// Removal happens in a second loop because the dictionary cannot change while it is being
        /// enumerated. In every other case, including the default true, all cached lists are
        /// destroyed, the current reference is dropped and the model clears with true.
        /// </summary>
        private void ClearPreviewListData(bool withCurrentPage = true)
        {
            FSLogger.InfoC("ClearPreviewList. withCurrentPage = %s1", withCurrentPage ? "T" : "F");

            if (!withCurrentPage && currentPreviewListView != null && currentFocusedTile != null)
            {
                List<MultiLayerViewModel> removeDic = new List<MultiLayerViewModel>();
                foreach (var item in previewListViewDic)
                {
                    if (item.Value != currentPreviewListView)
                    {
                        removeDic.Add(item.Key);
                        item.Key.Clear();
                        item.Value.OnDestroy();
                    }
                }

                foreach (var item in removeDic)
                {
                    previewListViewDic.Remove(item);
                }

                removeDic.Clear();
                vm.ClearPreviewModelData(withCurrentPage);
            }
            else
            {
                currentPreviewListView = null;

                foreach (var item in previewListViewDic)
                {
                    item.Key.Clear();
                    item.Value.OnDestroy();
                }

                previewListViewDic.Clear();

                vm.ClearPreviewModelData(true);
            }
        }

        #region IPageViewBase interface
        /// <summary>
        /// Only a Layout parent is accepted; anything else logs and returns, leaving backgroundView
        /// null. The menu colour chip comes from the root tile's extension, or CC_BG4100 when it is
        /// blank. It is written to the shared VPGUIConfig before the background is built.
        /// </summary>
        public override void CreateViews(object parent)
        {
            rootLayout = parent as Layout;
            if (rootLayout == null)
            {
                FSLogger.ErrorC("parent is null!");
                return;
            }

            var config = vm.GetRoot()?.CurrentElement?.UiExtension?.ToObject<PartialBackgroundExtension>();
            if (!string.IsNullOrWhiteSpace(config?.menu_colorchip))
            {
                VPGUIConfig.MENU_COLORCHIP = config.menu_colorchip;
            }
            else
            {
                VPGUIConfig.MENU_COLORCHIP = "CC_BG4100";
            }

            backgroundView = new PartialBackground(rootLayout);

            backgroundView.GetBgLayout().KeyEvent += OnKeyEvent;
        }

        /// <summary>
        /// A second OnShow without an OnHide in between returns at once. The page is loaded before
        /// the background size is checked, and a pending size change is applied through
        /// OnAngleChanged. In system launcher mode the top menu is hidden rather than shown, and
        /// page-loading completion is signalled last.
        /// </summary>
        public override void OnShow(bool withAni)
        {
            FSLogger.InfoC("%s1.OnShow, withAni = %s2", LogTag, withAni ? "T" : "F");
            if (onShow)
            {
                return;
            }

            onShow = true;

            LoadPage();

            if (backgroundView.NeedToUpdateSize())
            {
                OnAngleChanged();
            }

            if (!IsSystemLauncherMode())
            {
                topMenuListView?.OnShow();
            }
            else
            {
                topMenuListView?.OnHide();
            }
            // If System Launcher Mode was paused, show animation should not be played.
            currentPreviewListView?.OnShow();
            backgroundView.OnShow();
            CheckVisibility(backgroundView.GetBgLayout().IsOnScreen(rootLayout));

            CurrentState.PageLoadingCompletedInvoke();
        }

        /// <summary>
        /// If the page was not showing, only the launcher-mode reset runs. Otherwise the lists and
        /// background are hidden and visibility false is reported before that same reset.
        /// </summary>
        public override void OnHide()
        {
            FSLogger.InfoC("%s1.OnHide currMode:%s2 pauseWshow:%s3", LogTag, FSLogger.GetEnumName(CurrentState.CurrentMode), CurrentState.PausedWithShow?"T":"F");
            if (!onShow)
            {
                DestroyPreviewList();
                return;
            }

            onShow = false;
            currentPreviewListView?.OnHide();
            topMenuListView?.OnHide();
            backgroundView.OnHide();
            CheckVisibility(false);
            DestroyPreviewList();
        }

        /// <summary>
        /// Clears the focused layer, so the next SetFocus starts again on the preview list, and
        /// resets the top menu and every cached preview list.
        /// </summary>
        private void InitState()
        {
            focusedLayer = SystemLayerType.none;

            topMenuListView?.ResetLayerList();

            foreach (var item in previewListViewDic)
            {
                item.Value.ResetLayerList();
            }
        }

        /// <summary>
        /// Acts only in LauncherMode, where it resets focus and list state through InitState; in
        /// every other mode it does nothing.
        /// </summary>
        private void DestroyPreviewList()
        {
            switch (CurrentState.CurrentMode)
            {
                case ShowMode.LauncherMode:
                    InitState();
                    break;
            }
        }

        public override Tile GetFocusedTile()
        {
            return null;
        }

        internal void ResetView(bool withAnimation)
        {
            FSLogger.DebugC("");
            LoadPage();
        }

        /// <summary>
        /// The model is torn down and the observer removed at once, while the lists and background
        /// are destroyed later on a low-priority event. After that event, backgroundView is null.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.DebugC("%s1.OnDestroy", LogTag);
            vm.RemoveViewModel();
            vm.OnDestroy();
            vm.RemoveObserver(this);

            FSEventManager.Send((FSEventManager.Object o) =>
            {
                ClearPreviewListData();
                topMenuListView?.OnDestroy();
                topMenuListView = null;
                backgroundView.OnDestroy();
                backgroundView = null;
            }, null, FSEventManager.Priority.Low);
        }

        /// <summary>
        /// Pairs with Stop and OnDestroy, which both remove this observer.
        /// </summary>
        public override void Start()
        {
            vm.AddObserver(this);
            vm.Reset();
            vm.CreateViewModel();
        }

        /// <summary>
        /// Only the preview list receives focus transitions; the top menu does not.
        /// </summary>
        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FSLogger.DebugC("oldFocus = %s1, newFocus =%s2", FSLogger.GetEnumName(oldFocus.Type), FSLogger.GetEnumName(newFocus.Type));
            currentPreviewListView?.OnFocusTransition(oldFocus, newFocus, animate);
        }

        /// <summary>
        /// Delegates to the current preview list and returns false when no list is shown;
        /// CancelMoveMode below follows the same rule.
        /// </summary>
        public override bool RequestMenu(Tile tile)
        {
            FSLogger.InfoC("layer tile : %s1", currentPreviewListView?.GetRootTile()?.ID);
            if (currentPreviewListView != null)
            {
                return currentPreviewListView.RequestMenu(tile);
            }
            return false;
        }

        public override bool CancelMoveMode()
        {
            FSLogger.InfoC("layer tile : %s1", currentPreviewListView?.GetRootTile()?.ID);
            if (currentPreviewListView != null)
            {
                return currentPreviewListView.CancelMoveMode();
            }
            return false;
        }

        public override void Stop(bool keepVM)
        {
            vm.RemoveObserver(this);
        }

        /// <summary>
        /// When defaultFocus is true, initial focus is requested; when it is false, auto focus is
        /// used. A given tile is focused directly in the preview list, and otherwise each list
        /// picks its own target. focusedLayer changes only on success, and any other layer type or
        /// a missing list returns false.
        /// </summary>
        private bool TrySetFocus(SystemLayerType layerType, bool defaultFocus, Tile tile = null)
        {
            bool result = false;
            SetFocusType type = defaultFocus ? SetFocusType.InitFocus : SetFocusType.AutoFocus;

            switch (layerType)
            {
                case SystemLayerType.preview:
                    if (tile != null)
                    {
                        result = currentPreviewListView?.SetFocus(false, tile, false) ?? false;
                    }
                    else
                    {
                        result = currentPreviewListView?.TrySetFocus(type, -1) ?? false;
                    }
                    break;
                case SystemLayerType.topmenu:
                    result = topMenuListView?.TrySetFocus(type, -1) ?? false;
                    break;
            }

            if (result)
            {
                focusedLayer = layerType;
            }

            return result;
        }

        /// <summary>
        /// First looks up the tile as a group: a non-negative index gives initial focus to the
        /// preview list. Otherwise it asks which group holds the tile, and an index inside the
        /// group list focuses that exact tile. Both paths return true whether or not the preview
        /// list accepted focus, and a tile found in neither way returns false.
        /// </summary>
        private bool TrySetFocus(Tile focusTile)
        {
            if (focusTile == null)
            {
                FSLogger.DebugC("focusTile = null");
            }
            else
            {
                FSLogger.DebugC("focusTile = %s1", focusTile.ID);
            }

            var result = vm.FindGroupIndex(focusTile);
            FSLogger.DebugC("tileCount = %d1", result);
            if (result >= 0)
            {
                FSLogger.DebugC("Tile Count %d1", result);
                TrySetFocus(SystemLayerType.preview, true);
                return true;
            }

            result = vm.FindTileGroupCount(focusTile);
            var groups = vm.GetGroupList();
            FSLogger.DebugC("tileCount = %d1, groups = %d2", result, groups.Count);
            if (result >= 0 && result < groups.Count)
            {
                TrySetFocus(SystemLayerType.preview, false, focusTile);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Works only while the window is focused and the page is shown; otherwise it returns
        /// false. The show interval applies only to the first focus without a tile. For example,
        /// SetFocus(true, null, ...) with no focused layer sets usingShowInterval to true and gives
        /// initial focus to the preview list, while later calls without a tile return focus to the
        /// last focused layer.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            FSLogger.DebugC("SetFocus");
            if (CurrentState.WindowFocused && CurrentState.Shown)
            {
                Singleton<Vdb>.GetInstance().SetCustomKey("vs_hide", true);
                usingShowInterval = curr == null && focusedLayer == SystemLayerType.none;

                if (curr != null)
                {
                    return TrySetFocus(curr);
                }
                else
                {
                    if (focusedLayer == SystemLayerType.none)
                    {
                        return TrySetFocus(SystemLayerType.preview, defaultFocus);
                    }
                    else
                    {
                        return TrySetFocus(focusedLayer, defaultFocus);
                    }
                }
            }

            return false;
        }
        #endregion

        #region Angle changed
        /// <summary>
        /// The window size is reset first, and the background handles the angle change both before
        /// and after the lists relay out.
        /// </summary>
        private void OnAngleChanged()
        {
            VPGUIConfig.ResetWindowSize();
            backgroundView.OnAngleChanged();

            OnRelayout();

            backgroundView.OnAngleChanged();
        }

        private void OnRelayout()
        {
            topMenuListView?.OnRelayout();

            foreach (var item in previewListViewDic)
            {
                item.Value.OnRelayout();
            }
        }

        #endregion

        #region Board Widget Listener
        /// <summary>
        /// An angle change is applied only when param1 is a UnitSize, and a partial change only
        /// when param1 is a bool, which sets background transparency. CurrentFocusTile accepts any
        /// param1; a non-Tile value becomes null, and UpdatePreviewList then does nothing.
        /// </summary>
        public override void OnStateChanged(string state, object param1, object param2 = null)
        {
            switch (state)
            {
                case "OnAngleChanged":
                    if (param1 is UnitSize)
                    {
                        FSLogger.InfoC("OnAngleChanged");
                        OnAngleChanged();
                    }
                    break;
                case "OnHighContrastChanged":
                    OnRelayout();
                    break;

                case "OnEnlargeChanged":
                    OnRelayout();
                    break;

                case "OnPartialChanged":
                    if (param1 is bool)
                    {
                        var backgroundType = (bool)param1;
                        backgroundView.SetTransparent(backgroundType);
                    }
                    break;
                case "InitState":
                    topMenuListView?.ResetLayerList();
                    break;

                case "CurrentFocusTile":
                    currentFocusedTile = param1 as Tile;
                    UpdatePreviewList();
                    break;
            }
        }
        #endregion
    }
}
