using Tizen.TV.FLUX.Component;
using Tizen.NUI;
#if TIZEN_4
#else
using Tizen.NUI.BaseComponents;
#endif
using View = Tizen.NUI.BaseComponents.View;
using Windows = Tizen.TV.FLUX.Component;
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class TopFullBannerLayerView : LayerView
    {
        public static readonly string TYPE = "topfullbanner";

        private FullBanner banner = null;
        private List<BannerTileViewData> tileViewList = new List<BannerTileViewData>();
        private bool isFirst = true;

        private TileViewAttribute tileViewAttribute = new TileViewAttribute(1, 1, (int)(Tile.Flags.IGNORE_PARENT_FOCUS | Tile.Flags.REQUEST_FOCUS_USE_POSITION_HISTORY));

        public TopFullBannerLayerView(MultiLayerViewModel vm) : base(vm)
        {
            tag = "TopFullBannerLayerView";
        }

        public new static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC("Alloc");

            LayerView result = new TopFullBannerLayerView(vm);

            return result;
        }

        protected override void CreateLayerView()
        {
            using (CheckTime ct = new CheckTime("Create ContentLayerBannerView"))
            {
                base.CreateLayerView();                

                layerBg = new Layout(LayoutTypes.VBox) { Name = "layerBg" };
                layerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                layerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fit;

                layerBg.LayoutParam.Padding.Left = 0;
                layerBg.LayoutParam.Padding.Right = 0;
                layerBg.LayoutParam.Padding.Top = 0;
                layerBg.LayoutParam.Padding.Bottom = 0;
                layerBg.LayoutParam.ItemGap = 0;

                parentLayout.Add(layerBg);

                banner = new FullBanner(false, "P_FullBanner_01") { Name = "BannerComponent", Focusable = true };
                banner.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;

                layerBg.Add(banner);

                banner.KeyEvent += OnKeyEvent;
                banner.FocusChangedEvent += OnBannerFocusChangedEvent;
                banner.FocusGained += OnBannerFocusGained;
                banner.FocusLost += OnBannerFocusLost;

                banner.ArrowEnabled = false;

                // style-data update. layer info update.
                UpdateLayerStyleData();

                // reset tileViewAttribute
                tileViewAttribute.ViewHeight = StyleData.ContentHeight;

                banner.UnitSizeHeight = StyleData.LayerHeight;
                banner.UpdateLayout();

                // set size to LayerView
                layerBg.UpdateLayout();

                parentLayout.UpdateLayout();
            }
        }

        /// Focus
        private void OnBannerFocusGained(object sender, EventArgs eventArgs)
        {
            if (LastFocusItemIndex < tileViewList.Count)
            {
                LayerFocusGained();
                Tile_FocusGained(tileViewList[LastFocusItemIndex]);
            }
        }

        private void OnBannerFocusLost(object sender, EventArgs eventArgs)
        {
            if (LastFocusItemIndex < tileViewList.Count)
            {
                Tile_FocusLost(tileViewList[LastFocusItemIndex]);
            }

            isFirst = true;
        }

        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            // true : event handled, event will not be propagated further
            // false : event not handled, event will be propagated further
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.InfoC("keyname = %s1", e.Key.KeyPressedName);

                switch (e.Key.KeyPressedName)
                {
                    case "Return":
                    case "KP_Enter":
                    {
                        var index = (int)banner.FocusedItemIndex;

                        if (tileViewList.Count > index && index >= 0)
                        {
                            ItemClick(tileViewList[index]);
                        }
                        else
                        {
                            FSLogger.ErrorC("Index Error. tileViewList.Count : %d1, index : %d2 ", tileViewList.Count, index);
                        }
                    }
                    break;
                }
            }

            return false;
        }

        private void ItemClick(BannerTileViewData data)
        {
            TileViewModel v = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);

            if (data.TileView == null)
            {
                FSLogger.DebugC("Tile view is null, maybe out of screen!");

                return;
            }

            if (data.TileView.OnSelected(v))
            {
                FSLogger.DebugC("Invoke OnSelected event here");

                vm.OnItemClick(data.GroupIndex, data.ItemIndex);
            }
            else
            {
                FSLogger.DebugC("Invoke OnSelected event in tileview");
            }

            // SendLoadingEvent when a select loading time is set
            int selectLoadingTime = v?.CurrentElement?.OnSelectLoadingTime ?? 0;
            if (selectLoadingTime > 0)
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.OnSelectDone, new ViewEventArgs(v.Tile, selectLoadingTime));
            }
        }

        private void OnBannerFocusChangedEvent(object sender, int focusItemIndex)
        {
            FSLogger.DebugC(" focusItemIndex = %d1", focusItemIndex);

            if (LastFocusItemIndex == focusItemIndex)
                return;

            // clear previous focus
            if (LastFocusItemIndex < tileViewList.Count)
            {
                // if banner is focused before, drop to prev focus
                if (banner.HasFocus())
                {
                    Tile_FocusLost(tileViewList[LastFocusItemIndex]);
                }

                if (DisplayedOnScreen)
                {
                    TileViewModel prevTileViewModel = vm.GetTileViewModel(tileViewList[LastFocusItemIndex].GroupIndex, tileViewList[LastFocusItemIndex].ItemIndex);
                    TileVisibilityChanged(prevTileViewModel?.Tile, false);
                }
            }

            // apply new focus
            SetLastFocusIndex(LastFocusGroupIndex, focusItemIndex, LastFocusOffset);

            if (LastFocusItemIndex < tileViewList.Count)
            {
                // apply new focus if focus has been rolled before
                if (banner.HasFocus())
                {
                    Tile_FocusGained(tileViewList[LastFocusItemIndex]);
                }

                if (DisplayedOnScreen)
                {
                    TileViewModel newTileViewModel = vm.GetTileViewModel(tileViewList[LastFocusItemIndex].GroupIndex, tileViewList[LastFocusItemIndex].ItemIndex);
                    TileVisibilityChanged(newTileViewModel?.Tile, true);
                }
            }
        }

        private void TileVisibilityChanged(Tile tile, bool tileVisible)
        {
            if (tileVisible)
            {
                FSLogger.DebugC("Content Tile.Show: %s1 (%s2)", tile?.ID, tile?.CurrentElement?.Title);

                tile?.InvokeShow();
            }
            else
            {
                FSLogger.DebugC("Content Tile.Hide: %s1 (%s2)", tile?.ID, tile?.CurrentElement?.Title);

                tile?.InvokeHide();
            }
        }

        internal override void OnRelayout()
        {
            base.OnRelayout();

            // reset tileViewAttribute
            tileViewAttribute.ViewHeight = StyleData.ContentHeight;

            banner.UnitSizeHeight = StyleData.LayerHeight;

            foreach (BannerTileViewData data in tileViewList)
            {
                TileView item = data.TileView;
                if (item != null)
                {
                    item.Attribute = tileViewAttribute;
                    item.BindData(data.TileViewModel);
                }
            }

            banner.UpdateLayout();
        }

        internal TileViewModel GetTileViewModel(int groupIndex, int itemIndex)
        {
            return vm.GetTileViewModel(groupIndex, itemIndex);
        }

        public override void OnDestroy()
        {
            FSLogger.DebugC("OnDestroy");

            vm.RemoveObserver(this);

            banner.KeyEvent -= OnKeyEvent;
            banner.FocusChangedEvent -= OnBannerFocusChangedEvent;
            banner.FocusGained -= OnBannerFocusGained;
            banner.FocusLost -= OnBannerFocusLost;

            DisposeItems();

            EraseUtil.DisposeAndEraseComponent(ref banner);

            base.OnDestroy();
        }

        private void DisposeItems()
        {
            foreach (BannerTileViewData data in tileViewList)
            {
                banner.RemoveItem(data.TileView);
                data.TileView.DisposeItem();
            }

            tileViewList.Clear();
        }

        /// Contents List
        private void UpdateBannerList(int groupIndex, int itemIndex, TileViewModel tile)
        {
            BannerTileViewData bannerTileViewData = GetBannerTileViewData(groupIndex, itemIndex);

            if (bannerTileViewData != null)
            {
                FSLogger.DebugC("Update BannerView");

                UpdateBannerTile(groupIndex, itemIndex, tile);
            }
            else
            {
                FSLogger.DebugC("Create BannerView");

                CreateBannerTile(groupIndex, itemIndex, tile);
            }
        }

        /// OverrideFunc
        internal override void ResetLayerList()
        {
            base.ResetLayerList();

            SetLastFocusIndex(0, 0, 0);

            FSLogger.DebugC("%s1.ScrollTo", tag);
            banner.FocusedItemIndex = 0;
        }

        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            FSLogger.DebugC("%s1.ResetViews data=%s2", tag, TileUtils.Describe(vm.GetDataList()));

            base.ResetViews(needDefaultFocus, defaultFocus);

            IReadOnlyList<IReadOnlyList<TileViewModel>> dataList = vm.GetDataList();
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();


            // keep lastFocusIndex
            SetLastFocusIndex(LastFocusGroupIndex, 0, LastFocusOffset);


            for (int i = 0; i < groupList.Count; i++)
            {
                for (int j = 0; j < dataList[i].Count; j++)
                {
                    TileViewModel item = dataList[i][j];
                    if (item != null)
                    {
                        UpdateBannerList(i, j, item);
                    }
                }
            }

            int totalCount = GetBannerDataListIndex(groupList.Count, 0);
            while (tileViewList.Count > totalCount)
            {
                BannerTileViewData surplus = tileViewList[tileViewList.Count - 1];
                banner.RemoveItem(surplus.TileView);

                ViewPluginWrapper surplusView = surplus.TileView as ViewPluginWrapper;
                if (surplusView?.GetButton() != null)
                {
                    surplusView.Execute -= ButtonExecute;
                }

                surplus.TileView?.Dispose();
                tileViewList.RemoveAt(tileViewList.Count - 1);
            }

            SetLayerProperty(vm.GetRoot());

            banner.UpdateLayout();

            FSLogger.DebugC("%s1.ResetViews done lastFocusGroupIndex %d1 lastFocusItemIndex %d2", tag, LastFocusGroupIndex, LastFocusItemIndex);
        }

        private void DestroyBannerTile(int groupindex, int itemIndex)
        {
            BannerTileViewData data = GetBannerTileViewData(groupindex, itemIndex);

            if (data != null)
            {
                banner.RemoveItem(data.TileView);

                ViewPluginWrapper view = data.TileView as ViewPluginWrapper;

                if (view?.GetButton() != null)
                {
                    view.Execute -= ButtonExecute;
                }

                data.TileView.Dispose();
                data.TileView = null;

                var dataListIndex = GetBannerDataListIndex(groupindex, itemIndex);
                tileViewList.RemoveAt(dataListIndex);

                ShiftBannerItemIndex(dataListIndex, groupindex, itemIndex + 1, -1);
            }
        }

        private void ShiftBannerItemIndex(int startIndex, int groupIndex, int fromItemIndex, int delta)
        {
            for (int k = startIndex; k < tileViewList.Count; k++)
            {
                BannerTileViewData d = tileViewList[k];
                if (d.GroupIndex == groupIndex && d.ItemIndex >= fromItemIndex)
                {
                    tileViewList[k] = new BannerTileViewData(d.GroupIndex, d.ItemIndex + delta, d.TileView, d.TileViewModel);
                }
            }
        }

        private int GetBannerDataListIndex(int groupindex, int itemIndex)
        {
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
            IReadOnlyList<IReadOnlyList<TileViewModel>> dataList = vm.GetDataList();

            var dataListIndex = 0;
            for (int i = 0; i < groupindex; i++)
            {
                dataListIndex += dataList[i].Count;
            }

            dataListIndex += itemIndex;

            return dataListIndex;
        }

        private void CreateBannerTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            TileView tileView = null;

            if(ViewPluginManager.GetInstance().Verification(tile.Type))
            {
                FSLogger.DebugC("Create View");
                tileView = new ViewPluginWrapper(tileViewAttribute);
            }
            else
            {
                tileView = new EmptyTileView(tileViewAttribute);
            }

            tileView.Attribute = tileViewAttribute;
            tileView.TileType = tile.Type;

            tileView.BindData(tile);

            ViewPluginWrapper vpr = tileView as ViewPluginWrapper;
            if (vpr?.GetButton() != null)
            {
                vpr.Execute += ButtonExecute;
            }

            var dataListIndex = GetBannerDataListIndex(groupIndex, itemIndex);

            banner.InsertItem(dataListIndex, tileView);
            BannerTileViewData bannerData = new BannerTileViewData(groupIndex, itemIndex, tileView, tile);

            tileViewList.Insert(dataListIndex, bannerData);

            ShiftBannerItemIndex(dataListIndex + 1, groupIndex, itemIndex, 1);

            FSLogger.DebugC("CreateBannerTile groupIndex = %d1, itemIndex = %d2, tile = %s1, InsertIndex = %d3", groupIndex, itemIndex, tile.Tile?.ID, dataListIndex);
        }

        private void ButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            var index = (int)banner.FocusedItemIndex;

            if (tileViewList.Count > index && index >= 0)
            {
                ItemClick(tileViewList[index]);
            }
            else
            {
                FSLogger.ErrorC("Index Error. tileViewList.Count : %d1, index : %d2 ", tileViewList.Count, index);
            }
        }

        internal override void SwapOut()
        {
            using (new CheckTime("ContentLayerView SwapOut"))
            {
                base.SwapOut();

                isFirst = true;

                // Parent of banner
                layerBg.Unparent();
            }
        }

        internal override bool NotifyVisibilityChange(Tile tile, bool visible)
        {
            if (base.NotifyVisibilityChange(tile, visible))
            {
                if (tileViewList.Count > LastFocusItemIndex)
                {
                    TileViewModel tileViewModel = vm.GetTileViewModel(tileViewList[LastFocusItemIndex].GroupIndex, tileViewList[LastFocusItemIndex].ItemIndex);
                    TileVisibilityChanged(tileViewModel?.Tile, DisplayedOnScreen);
                }

                return true;
            }

            return false;
        }

        internal override void SwapIn()
        {
            using (new CheckTime("ContentLayerView SwapIn"))
            {
                base.SwapIn();

                // focus on same position
                if (tileViewList.Count > LastFocusItemIndex)
                {
                    banner.FocusedItemIndex = (uint) LastFocusItemIndex;
                }
                else
                {
                    // lastly focused banner was removed in background
                    SetLastFocusIndex(LastFocusGroupIndex, 0, LastFocusOffset);
                }
            }
        }

        public override ListViewModel.Position GetListPosition()
        {
            return new ListViewModel.Position(LastFocusGroupIndex, LastFocusItemIndex, LastFocusOffset);
        }

        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
            FSLogger.DebugC("%s1.OnInsertTile %d1, %d2", tag, groupIndex, itemIndex);

            base.OnInsertTile(groupIndex, itemIndex, tile);

            CreateBannerTile(groupIndex, itemIndex, tile);
            banner.UpdateLayout();
        }


        public override void SetLayerProperty(Tile parentTile)
        {
            base.SetLayerProperty(parentTile);
        }

        private BannerTileViewData GetBannerTileViewData(int groupIndex, int itemIndex)
        {
            var dataListIndex = GetBannerDataListIndex(groupIndex, itemIndex);

            FSLogger.DebugC("BannerIndex = %d1, tileViewList.Count = %d2", dataListIndex, tileViewList.Count);

            if (dataListIndex < tileViewList.Count)
                return tileViewList[dataListIndex];

            return null;
        }

        private void UpdateBannerTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            BannerTileViewData data = GetBannerTileViewData(groupIndex, itemIndex);

            if (data == null)
                return;

            if (data.GroupIndex != groupIndex || data.ItemIndex != itemIndex || data.TileViewModel?.Type != tile.Type)
            {
                FSLogger.DebugC("Re-create BannerView");

                DestroyBannerTile(groupIndex, itemIndex);
                CreateBannerTile(groupIndex, itemIndex, tile);
                banner.UpdateLayout();
            }
            else
            {
                FSLogger.DebugC("Update BannerView");

                // TileView re-binding
                if (data.TileView != null)
                {
                    data.TileView.BindData(tile);
                    data.TileView.UpdateLayout();
                }
            }
        }

        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.DebugC("%s1.OnUpdateItem %d1, %d2", tag, groupIndex, itemIndex);

            base.OnUpdateItem(groupIndex, itemIndex, tile);

            UpdateBannerTile(groupIndex, itemIndex, tile);
        }

        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            FSLogger.DebugC("%s1.OnRemoveItem %d1, %d2", tag, groupIndex, itemIndex);

            base.OnRemoveItem(groupIndex, itemIndex);

            DestroyBannerTile(groupIndex, itemIndex);
            banner.UpdateLayout();
        }

        internal override bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1)
        {
            FSLogger.DebugC(" TrySetFocus");

            if (banner == null)
                return false;

            if (banner.HasFocus())
            {
                return true;
            }
            else if (tileViewList.Count > 0)
            {
                FocusManager.Instance.SetCurrentFocusView(banner);
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.LayerGainFocus, new FocusState(FocusType.Banner));

                return true;
            }

            return false;
        }

        internal override string GetLayerType()
        {
            return TYPE;
        }

        internal override int GetFocusedItemPositionX()
        {
            return -1;
        }

        public override Windows.Component BaseComponent()
        {
            return banner;
        }

        internal override bool HasFocus()
        {
            return banner?.HasFocus() ?? false;
        }

        public override Tile GetFocusedTile()
        {
            return vm.GetTileViewModel(LastFocusGroupIndex, LastFocusItemIndex)?.Tile;
        }

        private void Tile_FocusLost(BannerTileViewData data)
        {
            TileViewModel v = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);

            if (v != null)
            {
                FSLogger.InfoC("tile=%s1", v.Tile?.ID);

                data.TileView.OnUnfocused(v);
                v.Tile?.InvokeUnfocused();
            }
        }

        private void Tile_FocusGained(BannerTileViewData data)
        {
            TileViewModel v = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);

            if (v != null)
            {
                FSLogger.InfoC("tile=%s1", v.Tile?.ID);

                if (isFirst)
                {
                    int count = vm.GetTotalCount();

                    if (count == 1)
                    {
                        // Focus on the Tile
                        // Last focus
                        data.TileView.OnFocused(v, MakeTTS.MakeTtsString(v, TtsPlayer.Mode.SYSTEM_TTS_MODE_WITHOUTQUEUE));
                    }
                    else
                    {
                        // Focus on the TileView
                        TTSItemPosition pos = new TTSItemPosition(false, count, 0, 0, 0);

                        data.TileView.OnFocused(v, MakeTTS.MakeTtsString(v, TtsPlayer.Mode.SYSTEM_TTS_MODE_QUEUE, pos));
                    }

                    isFirst = false;
                }
                else
                {
                    data.TileView.OnFocused(v, MakeTTS.MakeTtsString(v, TtsPlayer.Mode.SYSTEM_TTS_MODE_WITHOUTQUEUE));
                }

                v.Tile?.InvokeFocused();
            }
        }
    }
}
