/*
 * Binds tile view models to tile views for an N-list home layer. It picks a view class for each
 * item type, wires the focus handlers on bind and unwires them on unbind, and builds group titles
 * and dividers from the layer's style data. On focus gain it builds a TTS string, with position
 * details when the layer reports a focused index, and records the tile in lastFocusedTile. It then
 * updates playback-key grabbing and window and TV state according to the layer that owns the
 * focused tile. TTS mode selection clears a per-group first-focus flag, so the first app or
 * channel tile focused in a group gets the longer announcement.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.System;
using static Tizen.TV.Service.ViewPlugin.Page.ListViewModel;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class NListHomeBridge : NextHomeBindBridge<TileViewModel, TileView>
    {
        public int Index { get; set; } = -1;
        protected TileViewAttribute tileViewAttribute = null;
        /// <summary>
        /// Key returned by GetItemType for every type accepted by ViewPluginManager, and mapped
        /// back to ViewPluginWrapper in CreateViewForType.
        /// </summary>
        readonly string VPTileViewType = "VPTileViewType";

        /// <summary>
        /// Set on focus gain and cleared on every focus loss; used as a fallback when the losing
        /// view has no tvm, and read by the recent-app checks.
        /// </summary>
        TileViewModel lastFocusedTile = null;

        readonly NListBaseLayerView layerView = null;
        private bool firstFocus = true;
        /// <summary>
        /// Static, so it is shared by every bridge; it goes from 0 to 1 on the first focus gain and
        /// is never reset here.
        /// </summary>
        private static int firstFocusAfterColdboot = 0;

        internal event global::System.Action LayerVisibilityChanged;
        internal event global::System.Action ShowFocusedItemMenu;
        internal event Action<bool> VisibilityChanged;

        private UnitSize expectedItemSize = new UnitSize(0, 0);

        /// <summary>
        /// Setting true also resets the per-group first-focus flags, so the next focus in each
        /// group announces again; setting false only stores the value.
        /// </summary>
        internal bool FirstFocus
        {
            get => firstFocus;
            set {
                firstFocus = value;
                if (value)
                {
                    ResetFirstFocusOnGroup();
                }
            }
        }

        public NListHomeBridge(NListBaseLayerView layerView, IReadOnlyList<IReadOnlyList<TileViewModel>> viewData, IReadOnlyList<TileViewModel> groupList) : base(viewData, groupList)
        {
            this.layerView = layerView;
        }

        public void Dispose()
        {

        }

        internal void SetTileViewAttribute(TileViewAttribute attribute)
        {
            this.tileViewAttribute = attribute;
        }

        /// <summary>
        /// Mapping: the plugin key gives ViewPluginWrapper, "MultiTileView" gives MultiTileView,
        /// and any other type gives EmptyTileView. Every view is created non-focusable with the
        /// default focus and select motions turned off.
        /// </summary>
        protected override TileView CreateViewForType(string type)
        {
            using (CheckTime helper = new CheckTime("CreateView", "CreateViewForType"))
            {
                TileView view = null;
                FSLogger.DebugC("CreateViewForType = %s1", s1: type);
                if (type == VPTileViewType)
                {
                    view = new ViewPluginWrapper(tileViewAttribute);
                }
                else if (type == "MultiTileView")
                {
                    view = new MultiTileView(tileViewAttribute);
                }
                else
                {
                    view = new EmptyTileView(tileViewAttribute);
                }
                view.TileType = type;
                view.DefaultFocusMotionEnabled = false;
                view.DefaultSelectMotionEnabled = false;
                view.Focusable = false;
                return view;
            }
        }
        protected override string GetItemType(TileViewModel data)
        {
            // Null data is treated as type "Undefined" before the plugin check, so all
            // plugin-backed types share one view type for recycling.
            string type = data?.Type ?? "Undefined";
            if (Singleton<ViewPluginManager>.GetInstance().Verification(type))
            {
                return VPTileViewType;
            }
            return type;
        }
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            TileViewModel data = GetDataItem(groupIndex, itemIndex);
            string type = GetItemType(data);
            FSLogger.DebugC("(%d1, %d2 => type: %s1)", d1: groupIndex, d2: itemIndex, s1: type);
            return type;
        }

        /// <summary>
        /// A sender that is not a TileViewWrapper only clears lastFocusedTile; otherwise the tile
        /// is unfocused using the view's tvm, or lastFocusedTile when tvm is null.
        /// </summary>
        protected override void Tile_FocusLost(object sender, EventArgs e)
        {
            TileViewWrapper view = sender as TileViewWrapper;
            if (view == null)
            {
                lastFocusedTile = null;
                return;
            }
            FSLogger.CheckTimeC("focus lost START");
            TileViewModel tvm = view.tvm ?? lastFocusedTile;
            if (tvm != null)
            {
                FSLogger.ErrorC("tile=%s1", s1: tvm.Tile?.ID);
                TileViewUnFocused(view, tvm);
            }
            lastFocusedTile = null;
        }


        /// <summary>
        /// With withPosition the announcement includes the group title and position. The group
        /// index is used as the first-focus key only when titles are per group; otherwise key 0 is
        /// used for the whole layer.
        /// </summary>
        public void TileViewFocused(TileView tileview, int groupIndex, int itemIndex, TileViewModel tile, bool withPosition = false)
        {
            if (withPosition)
            {
                GetGroupTitle(groupIndex, out string title, out string subtitle);
                TtsPlayer.Mode ttsMode = GetTtsModeFromType(layerView.StyleData.TitleData.Type == "group" ? groupIndex : 0, tile);
                FSLogger.InfoC("mode=%s1, tile=%s2", s1: FSLogger.GetEnumName(ttsMode), s2: tile.Tile?.ID);
                TTSItemPosition position;
                // Group titles, except in systemeditlist, announce the index within the group plus
                // that group's visible count. Other layers announce an index flattened across
                // groups and pass 0 as the count.
                if (layerView.StyleData.TitleData.Type == "group" && layerView.GetLayerType() != "systemeditlist")
                    position = new TTSItemPosition(true, layerView.GetTotalChildCount(), groupIndex, itemIndex, layerView.GetVisibleChildCount(groupIndex));
                else
                    position = new TTSItemPosition(false, layerView.GetTotalChildCount(), groupIndex, GetStaticItemIndex(groupIndex, itemIndex), 0);
                // Dynamic lists take the subtitle from the root tile's current element, falling
                // back to " ".
                if (layerView.GetLayerType() == "dynamiclist")
                {
                    subtitle = layerView.GetRootTile()?.CurrentElement?.Subtitle ?? " ";
                }
                tileview.OnFocused(tile, MakeTTS.MakeTtsString(tile, ttsMode, position, title, subtitle, layerView is PartialUINListLayerView));
            }
            else
            {
                TtsPlayer.Mode ttsMode = GetTtsModeFromType(0, tile);
                FSLogger.InfoC("tile=%s1, mode=%s2", s1: tile.Tile?.ID, s2: FSLogger.GetEnumName(ttsMode));
                tileview.OnFocused(tile, MakeTTS.MakeTtsString(tile, ttsMode, null, null, null, layerView is PartialUINListLayerView));
            }
            // The tile model is notified only after the view has handled the focus and received
            // its TTS string.
            tile.Tile?.InvokeFocused(); // TU_Focus
        }

        /// <summary>
        /// Flattens a position by adding the visible counts of all earlier groups. Example: visible
        /// counts 4 and 3 in groups 0 and 1, so group 2 item 1 gives 4 + 3 + 1 = 8.
        /// </summary>
        private int GetStaticItemIndex(int groupIndex, int itemIndex)
        {
            int staticItemIndex = 0;
            for (int i = 0; i < groupIndex; i++)
            {
                staticItemIndex += layerView.GetVisibleChildCount(i);
            }
            return itemIndex + staticItemIndex;
        }

        public void TileViewUnFocused(TileView tileview, TileViewModel tile)
        {
            // The view is unfocused before the tile model is notified, in the reverse order of
            // TileViewFocused.
            tileview.OnUnfocused(tile, false);
            tile.Tile?.InvokeUnfocused(); // TU_UnFocus
        }

        protected override void Tile_FocusGained(object sender, EventArgs e)
        {
            TileViewWrapper view = sender as TileViewWrapper;
            if (view == null) return;
            // Raised to the top so the scaled focused tile draws above its neighbours; the dummy
            // resource is switched off for the live view.
            view.RaiseToTop();
            view.UpdateDummyResource(false);
            TileViewModel tvm = view.tvm;
            if (tvm != null)
            {
                var pos = layerView.GetFocusedComponetIndex();
                // With no focused index from the layer, group and item fall back to 0 and
                // withPosition is false, so only the plain TTS string is built.
                TileViewFocused(view, pos?.Group ?? 0, pos?.Item ?? 0, tvm, pos != null);
                lastFocusedTile = tvm;

                // The ancestor is found from CurrentState.FocusedTile, not from tvm; if none is
                // found, the key grab and window hint state are left unchanged.
                Tile parentTile = NewPageModel.GetInstance().GetParent(CurrentState.FocusedTile, 2); // layerview and group
                if (parentTile != null)
                {
                    FSLogger.ErrorC("Layer: %s1, Tile: %s2[%s3]", s1: parentTile.ID, s2: tvm.Tile?.ID, s3: tvm.Type);
                    UpdateGrabKeyList(IsSystemLayer(parentTile.ID));
                    UpdateWindowHintTvsState(parentTile);
                }
            }
            FSLogger.CheckTimeC("focus gained END");
            // Runs even when the view has no tvm.
            SetVconfForItemClickAppControl();
        }

        private void SetVconfForItemClickAppControl()
        {
            // The static flag limits the vconf write to the first focus gain among all bridges in
            // the process.
            if (firstFocusAfterColdboot == 0)
            {
                firstFocusAfterColdboot = 1;
                FSLogger.InfoC("Set memory/eden/first_focus_after_coldboot[%d1]", d1: firstFocusAfterColdboot);
                Tizen.TV.System.Vconf.SetInt("memory/eden/first_focus_after_coldboot", firstFocusAfterColdboot);
            }
        }

        private void UpdateGrabKeyList(bool isSystemLayer = false)
        {
            // lastFocusedTile was just set to the focused tile, so the check applies to the
            // current tile. Playback keys are grabbed for the recent-app tile or system layers and
            // released elsewhere.
            if (IsRecentAppTileFocused(lastFocusedTile) || isSystemLayer)
            {
                PlayBackKeyManager.GetInstance().GrabPlaybackKeyList();
            }
            else
            {
                PlayBackKeyManager.GetInstance().UnGrabPlaybackKeyList();
            }
        }
        /// <summary>
        /// On an OnNow layer, focusing the recent-app tile sets the hint to "0". Any other tile
        /// there connects to video when power is Normal, or when it is Standby and the window has
        /// focus. On other layers the autoplay type is set to RESTART, and the hint is set to "0"
        /// unless the layer is a system layer.
        /// </summary>
        private void UpdateWindowHintTvsState(Tile parentTile)
        {
            if (IsOnNowLayer(parentTile.ID))
            {
                bool recentAppTileFocused = IsRecentAppTileFocused(lastFocusedTile);
                FSLogger.InfoC("IsOnNowLayer, ShownWithRecentApp: %s1, isRecentAppTileFocused: %s2", s1: FSLogger.GetEnumName(CurrentState.ShownWithRecentApp), s2: recentAppTileFocused ? "T" : "F");
                if (recentAppTileFocused)
                {
                    CurrentState.WindowHintTvsState = "0";
                }
                else
                {
                    FSPowerManager powerManager = new FSPowerManager();
                    FSPowerManager.State powerState = powerManager.PowerState();
                    if (powerState == FSPowerManager.State.Normal || (powerState == FSPowerManager.State.Standby && CurrentState.WindowFocused))
                    {
                        Singleton<TVServiceController>.GetInstance().ConnectToVideo(true, true);
                    }
                }
            }
            else
            {
                CurrentState.AutoPlayTimeForTV = CurrentState.AutoPlayType.RESTART;
                if (IsSystemLayer(parentTile.ID) == false)
                {
                    CurrentState.WindowHintTvsState = "0";
                }
            }
        }

        private bool IsOnNowLayer(string id)
        {
            return id == "s/livetv.row@OnNow" ||
                    id == "d/dhcategory@WelrolorCategory_GROUP_ID_ONNOW" ||
                    id == "d/dhcategory@WelrolorCategory_GROUP_ID_LIVETV_SETUP"; // OnNow List or ML Layer
        }

        private bool IsSystemLayer(string id)
        {
            return id == "d/menu.category" || id == "s/source" || id == "s/setting"; // SOURCE or SETUP
        }
        /// <summary>
        /// Both conditions must hold; because &amp;&amp; short-circuits, the tile is examined only
        /// when recent-app support is enabled.
        /// </summary>
        private bool IsRecentAppTileFocused(TileViewModel tile)
        {
            return CurrentState.ShownWithRecentApp != RecentAppSupportType.NotSupport &&
                tile.Tile?.ID == "s/livetv.recent_pig@Recent";
        }
        /// <summary>
        /// groupCount is used as the group key for the first-focus flag. App-icon types get
        /// WITH_LAYER on the group's first focus and clear the flag. Video-preview types give the
        /// recent tile RECENT_APP_INFO without touching the flag. Ad, button and setup types never
        /// read or clear it.
        /// </summary>
        public TtsPlayer.Mode GetTtsModeFromType(int groupCount, TileViewModel tile)
        {
            TtsPlayer.Mode ttsMode = TtsPlayer.Mode.TTS_MODE_TU_INFO;
            switch (tile.Type)
            {
                case "TopBannerImageView":
                case "TopBannerSetupView":
                case "TopBannerVideoView":
                case "AdTopBannerView":
                    ttsMode = TtsPlayer.Mode.TTS_MODE_AD_INFO;
                    break;
                case "HomeVideoPreview":
                case "VirtualScreenView":
                    ttsMode = tile.Tile?.ID == "s/livetv.recent_pig@Recent" ? TtsPlayer.Mode.TTS_MODE_RECENT_APP_INFO : GetDefaultTtsMode(groupCount);
                    break;
                case "ButtonPreview":
                    ttsMode = TtsPlayer.Mode.TTS_MODE_BTN_INFO;
                    break;
                case "AdsLauncher":
                case "Content":
                case "HomeEditView":
                case "IconTitleLauncher":
                case "SourceLauncherIcon":
                case "WebAppLauncher":
                case "SourceLauncherMovable":
                case "HomeMenuView":
                    ttsMode = GetFirstFocusOnGroup(groupCount) ? TtsPlayer.Mode.TTS_MODE_APP_ICON_WITH_LAYER : TtsPlayer.Mode.TTS_MODE_APP_ICON;
                    SetFirstFocusOnGroup(groupCount, false);
                    break;
                case "SetupPreview":
                case "PreferenceSetupView":
                case "OnNowSetupView":
                case "MVSetupPreview":
                    ttsMode = TtsPlayer.Mode.TTS_MODE_SETUP_WITH_STATE;
                    break;
                default:
                    ttsMode = GetDefaultTtsMode(groupCount);
                    break;
            }
            return ttsMode;
        }

        /// <summary>
        /// Dynamic lists use CATEGORY_INFO on the group's first focus, then
        /// CHANNEL_INFO_WITHOUT_TITLE. Other layers use CHANNEL_INFO, then TU_INFO. The flag is
        /// cleared on either path.
        /// </summary>
        private TtsPlayer.Mode GetDefaultTtsMode(int groupCount)
        {
            TtsPlayer.Mode ttsMode = TtsPlayer.Mode.TTS_MODE_TU_INFO;
            if (layerView.GetLayerType() == "dynamiclist")
            {
                ttsMode = GetFirstFocusOnGroup(groupCount) ? TtsPlayer.Mode.TTS_MODE_CATEGORY_INFO : TtsPlayer.Mode.TTS_MODE_CHANNEL_INFO_WITHOUT_TITLE;
            }
            else
            {
                ttsMode = GetFirstFocusOnGroup(groupCount) ? TtsPlayer.Mode.TTS_MODE_CHANNEL_INFO : TtsPlayer.Mode.TTS_MODE_TU_INFO;
            }
            SetFirstFocusOnGroup(groupCount, false);
            return ttsMode;
        }
        public override void OnUnBindItemView(string itemViewType, Component itemView)
        {
            FSLogger.InfoC("UnBindData %s1", s1: itemViewType);
            base.OnUnBindItemView(itemViewType, itemView);
            TileViewWrapper wrapper = itemView as TileViewWrapper;
            if (wrapper != null)
            {
                // With the local recycler the wrapper is switched back to its dummy resource, and
                // the size callback is dropped so a recycled view does not report sizes for its
                // old item.
                if (ListInfo.UseLocalRecycler)
                {
                    wrapper.UpdateDummyResource(true);
                }
                wrapper.WrapperSizeChanged = null;
            }

            if (itemView != null)
            {
                // Removes the handlers added in BindData; without this a rebound view would raise
                // focus events twice.
                itemView.FocusGained -= Tile_FocusGained;
                itemView.FocusLost -= Tile_FocusLost;
            }
        }
        //Group Divider
        public override void GetGroupDividerProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            base.GetGroupDividerProperty(groupIndex, propertyMap);
            // Layer types starting with "system" get a fixed divider height of 18; other layers
            // use the content height.
            if ((layerView.GetLayerType()?.StartsWith("system")) == true)
            {
                propertyMap.Add("UnitSizeHeight", 18);
            }
            else
            {
                propertyMap.Add("UnitSizeHeight", layerView.StyleData.ContentHeight);
            }
        }
        /// <summary>
        /// Passed to each title as a delegate, so titles read the layer's focus at the time they
        /// need it rather than at creation.
        /// </summary>
        private bool HasFocus() => layerView?.Focused ?? false;

        // Title
        public override Component OnCreateGroupTitle(string titleType)
        {
            FSLogger.DebugC("OnCreateGroupTitle = %s1", s1: titleType);
            CustomGroupTitle title = new CustomGroupTitle(HasFocus, layerView?.StyleData?.TitleData?.Type == "layerwithsub", layerView?.StyleData?.TitleData?.ShowAttribute);
            return title;
        }
        public override void OnDestroyGroupTitle(Component titleView)
        {
            base.OnDestroyGroupTitle(titleView);
            // Only CustomGroupTitle instances are destroyed and disposed; other components are
            // left to the base call.
            if (titleView as CustomGroupTitle is CustomGroupTitle component)
            {
                component.OnDestroy();
                component.Dispose();
                component = null;
            }
        }
        public override void OnBindGroupTitle(Component titleView, int groupIndex)
        {
            GetGroupTitle(groupIndex, out string title, out string subtitle);
            FSLogger.DebugC("GetOnBindGroupTitle groupIndex %d1, %s1 ,%s2", d1: groupIndex, s1: title, s2: subtitle);
            if (titleView as CustomGroupTitle is CustomGroupTitle groupTitle)
            {
                groupTitle.UpdateText(title, subtitle, layerView.StyleData);
            }
        }

        /// <summary>
        /// Title defaults to " " and subtitle to null. "group" uses the group element's title, or "
        /// " when it is empty. "layer" and dynamic lists use the layer title, and "layerwithsub"
        /// adds the layer subtitle. Any other type keeps the defaults.
        /// </summary>
        private void GetGroupTitle(int groupIndex, out string title, out string subtitle)
        {
            var groupItem = GetGroupItem(groupIndex);
            title = " ";
            subtitle = null;
            if (layerView.StyleData.TitleData.Type == "group")
            {
                if (string.IsNullOrEmpty(groupItem?.CurrentElement?.Title))
                    title = " ";
                else
                    title = groupItem.CurrentElement.Title;
            }
            else if (layerView.StyleData.TitleData.Type == "layer" || layerView.GetLayerType() == "dynamiclist")
            {
                title = layerView.StyleData.TitleData.Title;
            }
            else if (layerView.StyleData.TitleData.Type == "layerwithsub")
            {
                title = layerView.StyleData.TitleData.Title;
                subtitle = layerView.StyleData.SubtitleData.Title;
            }
        }

        public override void DisposeItem(TileView view)
        {
            view.DisposeItem();
            view = null;
        }

        /// <summary>
        /// Asserts the index is not the last group, then shows a divider only when the next group
        /// has a tile. Example: with 3 groups, index 1 checks group 2.
        /// </summary>
        public bool IsGroupDividerVisible(int groupIndex)
        {
            FSLogger.Assert(groupIndex != GetGroupCount() - 1, 
                $"Error group index, it's the last group!");
            return GetGroupItem(groupIndex + 1)?.Tile != null;
        }

        internal void OnVisibilityChanged(bool isVisible)
        {
            FSLogger.DebugC("background visibility changed to %s1", s1: isVisible ? "T" : "F");
            VisibilityChanged?.Invoke(isVisible);
        }

        internal void OnLayerVisibilityChanged()
        {
            FSLogger.DebugC("OnLayerVisibilityChanged");
            LayerVisibilityChanged?.Invoke();
        }

        protected override void BindData(TileView view, TileViewModel data)
        {
            // Falls back to a default attribute built from the VPGUIConfig scales and content
            // height when none was set through SetTileViewAttribute.
            view.Attribute = tileViewAttribute ?? new TileViewAttribute(VPGUIConfig.DEFAULT_FOCUSED_SCALE, VPGUIConfig.DEFAULT_SELECTED_SCALE, VPGUIConfig.DEFAULT_CONTENT_HEIGHT);
            view.FocusGained += Tile_FocusGained;
            view.FocusLost += Tile_FocusLost;
            FSLogger.DebugC("BindData %s1", s1: data?.Type);
            // Only TileViewWrapper views receive the data, the size and menu callbacks, and the
            // dummy-resource update; other views get only the attribute and focus handlers.
            TileViewWrapper wrapper = view as TileViewWrapper;
            if (wrapper != null)
            {
                wrapper.NListMode = true;
                if (SizeChanged != null)
                {
                    wrapper.WrapperSizeChanged = this.SizeChanged;
                }
                wrapper.ShowMenuByExcute = this.ShowMenu;
                view.BindData(data);
                // The real resource is loaded only while the layer is on screen; otherwise the
                // wrapper keeps its dummy resource.
                if (this.layerView.DisplayedOnScreen)
                {
                    wrapper.UpdateDummyResource(false);
                }
            }
        }

        /// <summary>
        /// Forwards a menu request from a wrapper to ShowFocusedItemMenu subscribers; nothing
        /// happens when there are none.
        /// </summary>
        private void ShowMenu()
        {
            FSLogger.InfoC("");
            ShowFocusedItemMenu?.Invoke();
        }

        /// <summary>
        /// A single size is shared by every item, and ExpectedItemUnitSize returns it for any
        /// index.
        /// </summary>
        public void UpdateExpectedSize(int width, int height)
        {
            expectedItemSize.Height = height;
            expectedItemSize.Width = width;
        }

        public override int GetExpectedWidth(int groupIndex, int itemIndex)
        {
            // The width comes from the layer's style in units converted to pixels, so it is the
            // same for every group and item.
            return DisplayMetrics.Instance.UnitToPixel(this.layerView.StyleData.ExpectedWidth);
        }

        public override UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            return expectedItemSize;
        }
    }
}
