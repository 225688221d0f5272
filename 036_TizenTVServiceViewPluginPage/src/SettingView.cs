/*
 * Drives a settings page whose content is a single preview list placed inside a
 * PartialUIBackground. Start registers as an observer of the SystemMultiLayerViewModel and builds
 * its models, and CreateViews makes the background and hooks key handling. Model events through
 * OnNotify, as well as OnShow and ResetView, all lead to LoadPage, which rebuilds or reuses the
 * preview list for the first group's tile and then relayouts the background.
 * currentPreviewListView and currentFocusedTile are the shared state: the list is created lazily,
 * destroyed when the focused tile changes, and torn down with the background in OnDestroy. Show,
 * hide, focus, rotation and accessibility changes are forwarded to that list when it exists.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.ResourceValue;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class SettingView : PageViewBase
    {
        protected SystemMultiLayerViewModel vm;

        /// <summary>
        /// Instance number taken from the static counter: the first SettingView gets 0 and the next
        /// gets 1, so LogTag reads "[SettingView_0]", "[SettingView_1]" and so on.
        /// </summary>
        readonly internal int Serial = lastSerial++;
        protected string LogTag;
        static int lastSerial = 0;

        private PartialUIBackground backgroundView = null;
        protected Layout rootLayout;
        /// <summary>
        /// Guards OnShow and OnHide so each does its full work once per show/hide transition.
        /// </summary>
        private bool onShow = false;

        /// <summary>
        /// Preview list currently placed in the background's preview layout; null until
        /// SwapSystemList creates one, and null again after it is destroyed.
        /// </summary>
        private LayerView currentPreviewListView;
        /// <summary>
        /// Tile the preview list was built for; it is compared with the view-model's preview tile
        /// to decide whether the list must be rebuilt.
        /// </summary>
        private Tile currentFocusedTile = null;

        private MultiLayerViewModel currentMultiLayerViewModel;

        /// <summary>
        /// Fallback that GetLayerType returns for any layer type other than "systemeditlist".
        /// </summary>
        private readonly string defaultlayerType = "partialuilist";
        private LayerTypeManager layerTypeManager;

        public SettingView(SystemMultiLayerViewModel vm)
        {
            LogTag = $"[SettingView_{Serial}]";
            FSLogger.DebugC("%s1.ctor", LogTag);
            this.vm = vm;
            layerTypeManager = new LayerTypeManager();
        }

        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.DebugC("%s1.OnNotify: %s2 %s3 %s4 %s5", LogTag, args.ToString(), FSLogger.GetEnumName(args.Type), args?.Parent?.Tile?.ID, args?.Tile?.Tile?.ID);
            // Load, tile-count, refresh and multi-layer load events all rebuild through LoadPage;
            // header updates and every other type do nothing here.
            switch (args.Type)
            {
                case PageEventArgs.PageEventType.LOAD_PAGE:
                case PageEventArgs.PageEventType.TILE_COUNT_CHANGE:
                case PageEventArgs.PageEventType.REFRESH:
                case PageEventArgs.PageEventType.MULTI_LAYER_LOAD_PAGE:
                    LoadPage();
                    break;
                case PageEventArgs.PageEventType.UPDATE_TOP_HEADER:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Dereferences backgroundView, so CreateViews must have run and OnDestroy's callback must
        /// not yet have cleared it. The list is updated before the background relayouts.
        /// </summary>
        internal void LoadPage()
        {
            UpdatePreviewList(false);
            backgroundView.UpdateLayout();
        }
        
#region event-handlers
        /// <summary>
        /// Consumes key-down presses of Up and Down by returning true, so they go no further than
        /// the background layout; any other key, or a key-up, returns false and is left to other
        /// handlers.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                FSLogger.DebugC("Key : %s1", e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                    case "Down":
                        return true;
                }
            }
            return false;
        }

#endregion event-handlers



        private void CheckVisibility(bool visible)
        {
            // Passes the preview tile and its visibility to the list; with no list it does
            // nothing.
            currentPreviewListView?.NotifyVisibilityChange(vm.GetTile(SystemLayerType.preview), visible);
        }

        /// <summary>
        /// Takes the first group's tile as the tile to show; with a null or empty group list, or a
        /// first group without a tile, nothing changes. withTimer only appears in the timing label.
        /// </summary>
        private void UpdatePreviewList(bool withTimer = false)
        {
            var groups = vm.GetGroupList();
            if (groups != null && groups.Count > 0 && groups[0].Tile != null)
            {
                currentFocusedTile = groups[0].Tile;
                using (new CheckTime($"UpdatePreviewList. withTimer = {withTimer}, focusedTile = {currentFocusedTile?.ID}"))
                {
                    SwapSystemList();
                }
            }
        }

        private void FocusedToSystem()
        {
            FSLogger.DebugC("%s1.ContentView.FocusedToSystem", LogTag);
        }

        private void SwapSystemList()
        {
            // Three cases decide the work. If the focused tile differs from the preview tile, the
            // old list is hidden, destroyed and rebuilt. If it is the same tile but no list exists
            // yet, a list is created. Otherwise (no focused tile, or same tile with a list) the
            // focused tile is synced to the preview tile and the existing list is kept.
            Tile newTile = vm.GetTile(SystemLayerType.preview);
            if (currentFocusedTile != null && newTile != currentFocusedTile)
            {
                currentPreviewListView?.NotifyVisibilityChange(newTile, false);
                currentPreviewListView?.OnDestroy();
                currentPreviewListView = null;
            }
            else if (currentFocusedTile != null && currentPreviewListView == null)
            {

            }
            else
            {
                currentFocusedTile = newTile;
                return;
            }

            // Makes the focused tile the view-model's preview tile before the list view-model is
            // fetched.
            vm.SetPreviewTile(currentFocusedTile, false);
            MultiLayerViewModel listVM = vm.GetViewModel(SystemLayerType.preview) as MultiLayerViewModel;
            if (listVM != null)
            { // check creation
                if (currentPreviewListView == null)
                {
                    FSLogger.DebugC("Create View");
                    // A new list is always created as "partialuilist" with style
                    // "partialuilist01"; its views attach to the background's preview layout,
                    // which then relayouts.
                    var lv = layerTypeManager.Instance("partialuilist", listVM);

                    if (lv != null)
                    {
                        lv.ForcedLayerStyle = "partialuilist01";
                        lv.ForcedUrgent = true;
                        this.currentMultiLayerViewModel = listVM;
                        this.currentPreviewListView = lv;
                        this.currentPreviewListView.CreateViews(this.backgroundView.GetLayout(SystemLayerType.preview));
                        this.currentPreviewListView.SyncRow = true;
                        this.currentPreviewListView.ResetViews();
                        this.backgroundView.GetLayout(SystemLayerType.preview).UpdateLayout();
                    }
                }

                // Runs for both a new and a reused list: clears its layers, reparents it at index
                // 0 of the preview layout, applies the focused tile's properties and swaps it in.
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

            // Visibility follows whether the background layout is currently on screen within
            // rootLayout.
            CheckVisibility(this.backgroundView.GetBgLayout().IsOnScreen(this.rootLayout));
        }

        internal string GetLayerType(Tile tile)
        {
            // Reads layer_type from the tile's UI extension. Only "systemeditlist" is passed
            // through; a null tile, a missing or blank value, or any other value such as
            // "partialuilist02" yields "partialuilist".
            LayerDetail layerDetail = tile?.CurrentElement?.UiExtension?.ToObject<LayerDetail>();
            if (!String.IsNullOrWhiteSpace(layerDetail?.layer_type))
            {
                if (layerDetail.layer_type == "systemeditlist")
                {
                    return layerDetail.layer_type;
                }
            }
            return defaultlayerType;
        }

        private void ClearPreviewListData(bool withCurrentPage = true)
        {
            FSLogger.InfoC("ClearPreviewList. withCurrentPage = %s1", withCurrentPage ? "T" : "F");
            // The current list is destroyed before its reference is dropped. With
            // withCurrentPage true, the model data is cleared for the current page too.
            if (!withCurrentPage && currentPreviewListView != null && currentFocusedTile != null)
            {
                currentPreviewListView.OnDestroy();
                currentPreviewListView = null;
                vm.ClearPreviewModelData(withCurrentPage);
            }
            else
            {
                // When withCurrentPage is false but there is no list or no focused tile, this
                // branch still clears the model data including the current page.
                currentPreviewListView?.OnDestroy();
                currentPreviewListView = null;
                vm.ClearPreviewModelData(true);
            }
        }

#region ViewAction Methods

        public override void CreateViews(Object parent)
        {
            // rootLayout is kept for the later on-screen checks; a parent that is not a Layout
            // stops here, before any background exists.
            this.rootLayout = parent as Layout;

            // Necessary Parent Layout
            if (this.rootLayout == null)
            {
                FSLogger.ErrorC("parent is null!");
                return;
            }

            // Sets the global menu colour chip from the root tile's UI extension, falling back to
            // "CC_BG4100" when the value is missing or blank; this is shared configuration, not
            // per-instance state.
            var bgElement = vm.GetRoot()?.CurrentElement?.UiExtension?.ToObject<PartialBackgroundExtension>();
            if (!String.IsNullOrWhiteSpace(bgElement?.menu_colorchip))
            {
                VPGUIConfig.MENU_COLORCHIP = bgElement?.menu_colorchip;
            }
            else
            {
                VPGUIConfig.MENU_COLORCHIP = "CC_BG4100";
            }

            backgroundView = new PartialUIBackground(this.rootLayout);
            this.backgroundView.GetBgLayout().KeyEvent += OnKeyEvent;
        }
        public override void OnShow(bool withAni)
        {
            FSLogger.InfoC("%s1.OnShow, withAni = %s2", LogTag, withAni ? "T" : "F");
            // A second OnShow without an OnHide in between returns at once.
            if (onShow == true)
            {
                return;
            }
            onShow = true;

            LoadPage();

            // for canvas
            if (backgroundView.NeedToUpdateSize())
            {
                // Runs the full rotation path when the background reports a size change, before
                // the list and the background are shown.
                OnAngleChanged();
            }

            currentPreviewListView?.OnShow(false);

            backgroundView.OnShow();
            CheckVisibility(this.backgroundView.GetBgLayout().IsOnScreen(this.rootLayout));
            // Page-loading completion is signalled only after the list and background are shown
            // and visibility is set.
            CurrentState.PageLoadingCompletedInvoke();
        }

        public override void OnHide()
        {
            FSLogger.InfoC("%s1.OnHide currMode:%s2 pauseWshow:%s3", LogTag, FSLogger.GetEnumName(CurrentState.CurrentMode), CurrentState.PausedWithShow ? "T" : "F");

            // Even when the page is already hidden, the list's layers are still reset.
            if (onShow == false)
            {
                currentPreviewListView?.ResetLayerList();
                return;
            }
            onShow = false;

            currentPreviewListView?.OnHide();

            currentPreviewListView?.ResetLayerList();
            backgroundView.OnHide();

            // Marks the preview tile hidden regardless of screen state.
            CheckVisibility(false);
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

        public override void OnDestroy()
        {
            FSLogger.DebugC("%s1.OnDestroy", LogTag);
            // The view-model is torn down and detached at once. Clearing the list data and
            // destroying the background are handed to FSEventManager.Send as a callback, so
            // backgroundView is null once that callback has run.
            vm.RemoveViewModel();
            vm.OnDestroy();
            vm.RemoveObserver(this);
            FSEventManager.Send((t) =>
            {
                ClearPreviewListData(true);
                backgroundView.OnDestroy();
                backgroundView = null;
            }, null);
        }

        public override void Start()
        {
            // Pairs with Stop and OnDestroy, which remove this observer again.
            vm.AddObserver(this);
            vm.Reset();
            vm.CreateViewModel();
        }

        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FSLogger.DebugC("oldFocus = %s1, newFocus =%s2", FSLogger.GetEnumName(oldFocus.Type), FSLogger.GetEnumName(newFocus.Type));
            currentPreviewListView?.OnFocusTransition(oldFocus, newFocus, animate);
        }

        public override void Stop(bool keepVM)
        {
            vm.RemoveObserver(this);
        }

        private bool TrySetFocus(SystemLayerType layerType, bool defaultFocus, Tile tile = null)
        {
            bool result = false;
            // defaultFocus true asks the list for its initial focus, and false asks for its first
            // item; a given tile is focused directly instead. Only the preview layer is handled;
            // other layers, or a missing list, give false.
            SetFocusType type = defaultFocus ? SetFocusType.InitFocus : SetFocusType.FirstItem;
            switch (layerType)
            {
                case SystemLayerType.preview:
                    if (tile != null)
                    {
                        result = currentPreviewListView?.SetFocus(false, tile, false) ?? false;
                    }
                    else
                    {
                        result = currentPreviewListView?.TrySetFocus(type) ?? false;
                    }
                    break;
                default:
                    break;
            }
            return result;
        }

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

            // When FindGroupIndex returns 0 or more, the preview list gets its initial focus and
            // true is returned whatever the list reports.
            var tileCount = vm.FindGroupIndex(focusTile);
            FSLogger.DebugC("tileCount = %d1", tileCount);
            if (tileCount >= 0)
            {
                FSLogger.DebugC("Tile Count %d1", tileCount);
                TrySetFocus(SystemLayerType.preview, defaultFocus: true);
                return true;
            }

            // Otherwise FindTileGroupCount must fall within the group list: with 3 groups, a value
            // of 0 to 2 focuses focusTile in the list, while 3 or -1 returns false.
            tileCount = vm.FindTileGroupCount(focusTile);
            var groups = vm.GetGroupList();
            FSLogger.DebugC("tileCount = %d1, groups = %d2", tileCount, groups.Count);
            if (tileCount >= 0 && tileCount < groups.Count)
            {
                TrySetFocus(SystemLayerType.preview, defaultFocus: false, tile: focusTile);
                return true;
            }
            return false;
        }
        // PageViewModelObserver Methods
        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            FSLogger.DebugC("SetFocus");
            // Focus moves only while the window has focus and the page is shown; otherwise false.
            // A null tile means default focus on the preview list.
            if (CurrentState.WindowFocused && CurrentState.Shown)
            {
                // GNB Hide
                Vdb.GetInstance().SetCustomKey("vs_hide", true);

                if (curr != null)
                { // Tile to be focused
                    return TrySetFocus(curr);
                }
                else
                { // First tab loaded
                    return TrySetFocus(SystemLayerType.preview, defaultFocus);
                }
            }
            return false;
        }

        private void OnAngleChanged()
        {
            // Resets the shared window size first, then relayouts the background and then the
            // list.
            VPGUIConfig.ResetWindowSize();
            backgroundView.OnAngleChanged();
            OnRelayout();
        }

        private void OnRelayout()
        {
            currentPreviewListView?.OnRelayout();
        }

        public override void OnStateChanged(string state, Object param1, Object param2 = null)
        {
            switch (state)
            {
                case "OnAngleChanged":
                    // Rotation is handled only when param1 is a UnitSize. High contrast and
                    // enlarge changes only relayout the list.
                    UnitSize size = param1 as UnitSize;
                    if (size != null)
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
            }
        }
#endregion ViewAction Methods
    }  // class SettingView
}  // namespace Tizen.TV.Service.ViewPlugin.Page
