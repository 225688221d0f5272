/*
 * Shows a banner layer with a title line above two side-by-side table layouts, each a grid of 52
 * rows by 51 columns. Tiles of group 0 go into the left table and tiles of every later group go
 * into the right one, placed by fixed cell tables chosen by the group's Type string. All created
 * tiles are also kept in one flat list, ordered group by group and item by item, and a tile's slot
 * in that list is computed from the view model's per-group counts. Focus, arrow-key movement,
 * touch, tap and selection all work through an index into that flat list. CreateLayerView builds
 * the layout tree first, ResetViews and the insert, update and remove callbacks fill and change
 * the tiles, and OnDestroy takes everything down.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class ThumbnailBannerLayerView : LayerView
    {
        /// <summary>
        /// Returned by GetLayerType as this layer's type key.
        /// </summary>
        public static readonly string TYPE = "thumbnailbanner";

        private Layout bannerRootLayout = null;
        private TextBox bannerNameText = null;
        private Layout layout1_1 = null;
        private Layout layout1_1_1 = null;
        private Layout leftLayout = null;
        private Layout rightLayout = null;
        /// <summary>
        /// Filled with each group's Type during ResetViews; inside this class it is only read for
        /// logging in OnUpdateItem, which indexes it by group and so expects ResetViews to have run
        /// first.
        /// </summary>
        private List<string> groupLayoutTypes = new List<string>();
        /// <summary>
        /// Flat list of created tiles in group-then-item order; LastFocusItemIndex is used as an
        /// index into this list, not as a per-group item index.
        /// </summary>
        private List<BannerTileViewData> tileViewList = new List<BannerTileViewData>();
        /// <summary>
        /// While true, the next Tile_FocusGained speaks the longer list description, which includes
        /// the banner title and the total item count. It is set back to true on banner focus loss,
        /// SwapOut and a reset while focused.
        /// </summary>
        private bool isFirst = true;
        /// <summary>
        /// One attribute instance is shared by every tile this layer creates.
        /// </summary>
        TileViewAttribute tileViewAttribute = new TileViewAttribute(1.08f, 1.08f, 120);
        /// <summary>
        /// Created lazily by the first plugin tile and shared by all plugin tiles; DisposeItems
        /// disposes it and sets it back to null.
        /// </summary>
        private TapGestureDetector tapGestureDetector;

        public ThumbnailBannerLayerView(MultiLayerViewModel vm) : base(vm)
        {
            // Prefix used in this class's log messages.
            tag = "ThumbnailBannerLayerView";
        }

        /// <summary>
        /// Factory that ignores the description and always returns a new banner layer bound to the
        /// given view model.
        /// </summary>
        public static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC("Alloc");
            return new ThumbnailBannerLayerView(vm);
        }

        /// <summary>
        /// Builds the tree layerBg → bannerRootLayout → {title text, horizontal row → {leftLayout,
        /// rightLayout}}. Only bannerRootLayout takes focus and key events, so the tiles never hold
        /// focus themselves and are highlighted through Tile_FocusGained instead.
        /// </summary>
        protected override void CreateLayerView()
        {
            using (new CheckTime("Create ContentLayerBannerView"))
            {
                base.CreateLayerView();
                // The base class may already have created layerBg; a new one is made only when it
                // did not.
                if (layerBg == null)
                {
                    layerBg = new Layout(LayoutTypes.LAYOUT_ABSOLUTE)
                    {
                        Name = "layerBg"
                    };
                    layerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                    layerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_SPEC;
                    layerBg.LayoutParam.Padding.Left = 0;
                    layerBg.LayoutParam.Padding.Right = 0;
                    layerBg.LayoutParam.Padding.Top = 0;
                    layerBg.LayoutParam.Padding.Bottom = 0;
                    layerBg.LayoutParam.ItemGap = 0;
                }
                parentLayout.Add(layerBg);

                bannerRootLayout = new Layout(LayoutTypes.LAYOUT_ABSOLUTE)
                {
                    Name = "BannerComponent",
                    Focusable = true
                };
                bannerRootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                bannerRootLayout.LayoutParam.ItemGap = 0;
                bannerRootLayout.LayoutParam.Padding.Top = 5;
                bannerRootLayout.LayoutParam.Padding.Left = 10;
                bannerRootLayout.LayoutParam.Padding.Right = 10;

                // Single-line title at the top of the banner; its text is set once StyleData has
                // been loaded.
                bannerNameText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "bannerNameText",
                    UnitSize = new UnitSize(102, 6),
                    HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                    VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                    TextWeight = "QuavilorOneUI_500",
                    PointSize = Constant.T28,
                    OverflowOption = 3
                };

                bannerRootLayout.Add(bannerNameText);

                // Horizontal row that puts the two tile tables next to each other, 4 units apart.
                layout1_1_1 = new Layout(LayoutTypes.LAYOUT_HORIZONTAL)
                { Name = "layout1_1_1" };
                layout1_1_1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                layout1_1_1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
                layout1_1_1.LayoutParam.ItemGap = 4;
                layout1_1_1.LayoutParam.Padding.Top = 3;
                bannerRootLayout.Add(layout1_1_1);

                // Group 0 tiles. Its 102×104 unit size equals a tile that spans all 51 columns and
                // 52 rows, because CreateBannerTile sizes a tile at 2 units per cell.
                leftLayout = new Layout(LayoutTypes.LAYOUT_TABLE)
                { Name = "leftLayout",
                    UnitSize = new UnitSize(102,104)
                };
                leftLayout.LayoutParam.ItemGap = 0;
                layout1_1_1.Add(leftLayout);
                // The placement tables leave two empty rows or columns between tiles as a gutter;
                // for example, a tile on rows 0–33 is followed by one that starts at row 36.
                leftLayout.LayoutParam.TableLayoutInfo.RowCount = 52;
                leftLayout.LayoutParam.TableLayoutInfo.ColumnCount = 51;

                // Tiles of every group after group 0, on the same 52×51 grid.
                rightLayout = new Layout(LayoutTypes.LAYOUT_TABLE)
                { Name = "rightLayout",
                    UnitSize = new UnitSize(102,104)
                };
                rightLayout.LayoutParam.ItemGap = 0;
                layout1_1_1.Add(rightLayout);
                rightLayout.LayoutParam.TableLayoutInfo.RowCount = 52;
                rightLayout.LayoutParam.TableLayoutInfo.ColumnCount = 51;

                layerBg.Add(bannerRootLayout);
                bannerRootLayout.FocusGained += OnBannerFocusGained;
                bannerRootLayout.FocusLost += OnBannerFocusLost;
                bannerRootLayout.KeyEvent += OnBannerKeyEvent;

                // Must run before the title and height are read below, since both come from
                // StyleData.
                UpdateLayerStyleData();

                // A blank or whitespace title falls back to a fixed default text.
                bannerNameText.Text = String.IsNullOrWhiteSpace(StyleData.TitleData.Title) ? "Recommended Content" : StyleData.TitleData.Title;
                FSLogger.DebugC(" StyleData.LayerHeight  : %d1 bannerNameText.Text : $s1", StyleData.LayerHeight, bannerNameText.Text);
                // The layer height is applied to both the background and the root, and the layouts
                // are then updated from the inside out so the parent measures the new height.
                int height = StyleData.LayerHeight;
                layerBg.UnitSizeHeight = height;
                bannerRootLayout.UnitSizeHeight = height;
                bannerRootLayout.UpdateLayout();
                layerBg.UpdateLayout();
                parentLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Handles taps on plugin tiles, which are the only tiles attached to the detector. Only
        /// taps whose source is the screen are handled; the tile is found in the flat list by
        /// reference and then selected.
        /// </summary>
        private void TapGestureDetectorDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            if (e.View is ViewPluginWrapper view && e.TapGesture?.SourceData == Gesture.SourceDataType.Screen)
            {
                BannerTileViewData data = tileViewList.Find(x => x.TileView == view);
                if (data != null)
                {
                    ItemClick(data);
                }
            }
        }

        /// <summary>
        /// Picks the tile that arrow-key focus moves to, or -1 when there is none. It takes the
        /// focused tile's centre relative to parentLayout and moves a probe point past the edge in
        /// the key's direction by half the tile's size plus 5. For example, a 68×68 tile at (0,0)
        /// has its centre at (34,34), and Right moves the probe to X = 34+34+5 = 73. Any other tile
        /// that strictly contains the probe is returned at once. Otherwise the method falls back to
        /// tiles lined up with the focused one. LastFocusItemIndex must be a valid index into
        /// tileViewList.
        /// </summary>
        private int GetNextFocusIndex(string direction)
        {
            UnitPosition focusedItemPosition = tileViewList[LastFocusItemIndex].TileView.GetRelativePosition(parentLayout);
            UnitSize currentItemSize = tileViewList[LastFocusItemIndex].TileView.UnitSize;
            // Integer division, so odd sizes round the half down.
            int currentItemX = focusedItemPosition.X + currentItemSize.Width / 2;
            int currentItemY = focusedItemPosition.Y + currentItemSize.Height / 2;
            // Any direction other than the four names leaves the probe at the centre and matches
            // neither fallback branch, so the result is -1 unless another tile overlaps the
            // centre.
            switch (direction)
            {
                case "Right":
                    currentItemX += currentItemSize.Width / 2 + 5;
                    break;

                case "Left":
                    currentItemX -= currentItemSize.Width / 2 + 5;
                    break;

                case "Up":
                    currentItemY -= currentItemSize.Height / 2 + 5;
                    break;

                case "Down":
                    currentItemY += currentItemSize.Height / 2 + 5;
                    break;
            }

            FSLogger.DebugC("Direction :[%s1] >> CheckPoint X :%d1, Y :%d2", currentItemX, currentItemY, direction);

            List<FocusCheckItem> focusCheckLIst = new List<FocusCheckItem>();
            // The focused tile is added as a candidate too, so its place in the sorted list can be
            // found later.
            focusCheckLIst.Add(new FocusCheckItem(LastFocusItemIndex, focusedItemPosition.X, focusedItemPosition.Y));

            for (int i = 0; i < tileViewList.Count; i++)
            {
                if (i == LastFocusItemIndex)
                    continue;

                UnitPosition position = tileViewList[i].TileView.GetRelativePosition(parentLayout);
                UnitSize itemSize = tileViewList[i].TileView.UnitSize;
                FSLogger.DebugC("Item[%d1], UnitPosition X: %d2  Y: %d3  W: %d4 H: %d5", i, position.X, position.Y, itemSize.Width, itemSize.Height);
                // Strict comparisons: a probe lying exactly on another tile's edge does not count
                // as inside it.
                if (currentItemX > position.X && currentItemX < (position.X + itemSize.Width)
                    && currentItemY > position.Y && currentItemY < (position.Y + itemSize.Height))
                {
                    focusCheckLIst.Clear();
                    return i;
                }

                // For vertical moves, a candidate must share exactly the focused tile's left edge
                // or its right edge.
                if ((direction == "Down" || direction == "Up")
                    && (focusedItemPosition.X == position.X || (focusedItemPosition.X + currentItemSize.Width) == (position.X + itemSize.Width)))
                {
                    FSLogger.DebugC("Item[%d1]  Up/Down condition!", i);
                    focusCheckLIst.Add(new FocusCheckItem(i, position.X, position.Y));
                }

                // For horizontal moves, a candidate must share exactly the focused tile's top edge
                // or its bottom edge.
                if ((direction == "Left" || direction == "Right")
                    && (focusedItemPosition.Y == position.Y || ((focusedItemPosition.Y + currentItemSize.Height) == (position.Y + itemSize.Height))))
                {
                    FSLogger.DebugC("Item[%d1]  Left/Right condition!", i);
                    focusCheckLIst.Add(new FocusCheckItem(i, position.X, position.Y));
                }
            }

            int nextFocusIndex = -1;
            if (direction == "Down" || direction == "Up")
            {
                // Candidates are sorted by Y, and the one just after (Down) or just before (Up)
                // the focused tile is chosen; at either end the index leaves the list and the
                // result stays -1.
                focusCheckLIst.Sort((data1, data2) => (data1.ItemPostionY.CompareTo(data2.ItemPostionY)));

                int localindex = focusCheckLIst.FindIndex(o => o.ItemIndex == LastFocusItemIndex);
                localindex += direction == "Down" ? 1 : -1;
                if (localindex >= 0 && localindex < focusCheckLIst.Count)
                {
                    nextFocusIndex = focusCheckLIst[localindex].ItemIndex;
                }
            }

            if (direction == "Left" || direction == "Right")
            {
                // The same selection by X: Right takes the next candidate and Left the previous
                // one.
                focusCheckLIst.Sort((data1, data2) => (data1.ItemPostionX.CompareTo(data2.ItemPostionX)));

                int localindex = focusCheckLIst.FindIndex(o => o.ItemIndex == LastFocusItemIndex);
                localindex += direction == "Right" ? 1 : -1;
                if (localindex >= 0 && localindex < focusCheckLIst.Count)
                {
                    nextFocusIndex = focusCheckLIst[localindex].ItemIndex;
                }
            }
            focusCheckLIst.Clear();
            return nextFocusIndex;
        }

        /// <summary>
        /// Handles key-down only. An arrow key with no target returns false, leaving the key
        /// unconsumed; a move is consumed. Return and KP_Enter select the focused tile but still
        /// return false.
        /// </summary>
        private bool OnBannerKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.InfoC("keyname = %s1", e.Key.KeyPressedName);
                int nextIndex;
                switch (e.Key.KeyPressedName)
                {
                    case "Right":
                    case "Left":
                    case "Up":
                    case "Down":
                        nextIndex = GetNextFocusIndex(e.Key.KeyPressedName);
                        if (nextIndex == -1)
                            return false;
                        // The old tile must be unfocused before SetLastFocusIndex changes the
                        // index it is read from.
                        Tile_FocusLost(tileViewList[LastFocusItemIndex]);
                        SetLastFocusIndex(LastFocusGroupIndex, nextIndex, LastFocusOffset);
                        Tile_FocusGained(tileViewList[LastFocusItemIndex]);
                        return true;

                    case "Return":
                    case "KP_Enter":
                        // Selects the tile at LastFocusItemIndex without a bounds check, so the
                        // index must be valid here.
                        ItemClick(tileViewList[LastFocusItemIndex]);
                        break;
                }
            }
            return false;
        }

        private void OnBannerFocusGained(object sender, EventArgs eventArgs)
        {
            FSLogger.ErrorC("ThumbnailBannerLayerView  OnFocusGained");
            // The count check skips the highlight when the list is empty or the index lies past
            // its end.
            if (LastFocusItemIndex < tileViewList.Count)
                Tile_FocusGained(tileViewList[LastFocusItemIndex]);
        }

        private void OnBannerFocusLost(object sender, EventArgs eventArgs)
        {
            FSLogger.ErrorC("ThumbnailBannerLayerView  OnFocusLost");
            if (LastFocusItemIndex < tileViewList.Count)
                Tile_FocusLost(tileViewList[LastFocusItemIndex]);
            // The next time the banner gains focus, the longer announcement with the title is
            // spoken.
            isFirst = true;
        }

        /// <summary>
        /// Reapplies the style height to the background and the root after the base relayout, then
        /// updates the parent layout.
        /// </summary>
        internal override void OnRelayout()
        {
            base.OnRelayout();
            FSLogger.DebugC("++ StyleData.LayerHeight  : %d1", StyleData.LayerHeight);
            int height = StyleData.LayerHeight;
            layerBg.UnitSizeHeight = height;
            bannerRootLayout.UnitSizeHeight = height;
            parentLayout.UpdateLayout();
            FSLogger.DebugC("++ parentLayout Height  : %d1", parentLayout.UnitSizeHeight);
        }

        /// <summary>
        /// Removes the observer and key and focus handlers before any view is disposed, then
        /// disposes the tiles and the layouts from the inside out, ending with bannerRootLayout,
        /// before the base teardown.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.DebugC("OnDestroy");
            vm.RemoveObserver(this);
            bannerRootLayout.FocusGained -= OnBannerFocusGained;
            bannerRootLayout.FocusLost -= OnBannerFocusLost;
            bannerRootLayout.KeyEvent -= OnBannerKeyEvent;
            DisposeItems();

            EraseUtil.DisposeAndEraseComponent(ref bannerNameText);
            EraseUtil.DisposeAndEraseLayout(ref rightLayout);
            EraseUtil.DisposeAndEraseLayout(ref leftLayout);
            EraseUtil.DisposeAndEraseLayout(ref layout1_1_1);
            EraseUtil.DisposeAndEraseLayout(ref layout1_1);
            EraseUtil.DisposeAndEraseLayout(ref bannerRootLayout);
            base.OnDestroy();
        }

        /// <summary>
        /// Unhooks and disposes every tile, disposes the shared tap detector and empties the flat
        /// list; the focus index is left as it is.
        /// </summary>
        private void DisposeItems()
        {
            foreach (BannerTileViewData data in tileViewList)
            {
                data.TileView.TouchEvent -= ItemTouchEvent;
                data.TileView.DisposeItem();
            }

            tapGestureDetector?.Dispose();
            tapGestureDetector = null;

            tileViewList.Clear();
        }

        /// <summary>
        /// Updates the tile already at this group/item's flat position, or creates a new one. A new
        /// tile is always appended, so calls must arrive in group-then-item order for the list to
        /// match the positions GetBannerListCount computes.
        /// </summary>
        private void UpdateBannerList(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.DebugC("UpdateBannerList groupIndex = %d1, itemIndex = %d2 tile Type : %s1", groupIndex, itemIndex, tile.Type);
            BannerTileViewData data = GetBannerTileViewData(groupIndex, itemIndex);

            //Cell exist
            if (data != null)
            {
                FSLogger.DebugC("Update BannerView");
                UpdateBannerTile(groupIndex, itemIndex, tile);
            }
            //Cell does no exist
            else
            {
                FSLogger.DebugC("Create BannerView");
                CreateBannerTile(groupIndex, itemIndex, tile);
            }
            bannerRootLayout.UpdateLayout();
            layerBg.UpdateLayout();
            parentLayout.UpdateLayout();
        }

        /// <summary>
        /// Unfocuses the current tile and resets the focus position to 0. If the banner holds
        /// focus, it highlights the first tile again with the full announcement.
        /// </summary>
        internal override void ResetLayerList()
        {
            base.ResetLayerList();
            // A bounds check skips the focus events when the banner holds no tiles.
            if (LastFocusItemIndex < tileViewList.Count)
                Tile_FocusLost(tileViewList[LastFocusItemIndex]);
            SetLastFocusIndex(0, 0, 0);

            if (bannerRootLayout.HasFocus())
            {
                isFirst = true;
                if (LastFocusItemIndex < tileViewList.Count)
                    Tile_FocusGained(tileViewList[LastFocusItemIndex]);
            }
            FSLogger.DebugC("%s1.ResetLayerList >>>> ScrollTo", tag);
        }

        /// <summary>
        /// Rebuilds the tiles from the view model. All tiles are disposed only when there are no
        /// groups or no data, while existing slots are updated in place or re-created by type. It
        /// loops over groups by groupList.Count and indexes the data list with the same index, so
        /// the data list needs at least as many entries as there are groups. Null tiles are
        /// skipped.
        /// </summary>
        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            FSLogger.DebugC("%s1.ResetViews data = %s2", tag, TileUtils.Describe(vm.GetDataList()));
            base.ResetViews(needDefaultFocus, defaultFocus);

            IReadOnlyList<IReadOnlyList<TileViewModel>> tileViews = vm.GetDataList();
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
            groupLayoutTypes.Clear();
            if (groupList.Count == 0 || tileViews.Count == 0)
            {
                FSLogger.ErrorC("%s1.ResetViews Reset PRE ITEMS", tag);
                DisposeItems();
            }
            // Focus moves back to the first position of the flat list; the group index and offset
            // are kept.
            SetLastFocusIndex(LastFocusGroupIndex, 0, LastFocusOffset);
            for (int groupIndex = 0; groupIndex < groupList.Count; groupIndex++)
            {
                groupLayoutTypes.Add(groupList[groupIndex].Type);
                for (int itemIndex = 0; itemIndex < tileViews[groupIndex].Count; itemIndex++)
                {
                    TileViewModel tile = tileViews[groupIndex][itemIndex];
                    if (tile != null)
                        UpdateBannerList(groupIndex, itemIndex, tile);
                }
            }

            SetLayerProperty(vm.GetRoot());
            bannerRootLayout.UpdateLayout();
            FSLogger.DebugC("%s1.ResetViews done lastFocusGroupIndex %d1 lastFocusItemIndex %d2", tag, LastFocusGroupIndex, LastFocusItemIndex);
        }

        /*Destroy banner list of one cell of one group*/
        private int DestroyBannerTile(int groupindex, int itemIndex)
        {
            // Disposes the tile at this group/item's flat position and removes it from the list.
            // It returns that position so a replacement can be put back in the same slot, or -1
            // when nothing is there.
            BannerTileViewData tileviewdata = GetBannerTileViewData(groupindex, itemIndex);
            if (tileviewdata != null)
            {
                tileviewdata.TileView.Dispose();
                tileviewdata.TileView = null;
                int count = GetBannerListCount(groupindex, itemIndex);
                FSLogger.DebugC("%s1.DestroyBannerTile  Remove AT : %d1", tag, count);
                tileViewList.RemoveAt(count);
                return count;
            }
            return -1;
        }

        /// <summary>
        /// Flat position = the item counts of all earlier groups, taken from the view model, plus
        /// itemIndex. For example, with 4 items in group 0, group 1 item 2 maps to 4+2 = 6. The
        /// loop also stops before the last group, so a groupindex beyond the group count still sums
        /// only the groups before the last one.
        /// </summary>
        private int GetBannerListCount(int groupindex, int itemIndex)
        {
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
            IReadOnlyList<IReadOnlyList<TileViewModel>> gridBoundData = vm.GetDataList();

            int bannerCount = 0;
            for (int i = 0; i < groupindex && i < groupList.Count - 1; ++i)
            {
                bannerCount += gridBoundData[i].Count;
            }
            bannerCount += itemIndex;
            return bannerCount;
        }

        /// <summary>
        /// Cell placements for TypeA_A: a 34×34 tile at the top left, a 34-row by 15-column tile to
        /// its right from column 36, and two 16-row tiles from row 36, 16 and 33 columns wide. Any
        /// other item index returns false and leaves the values unchanged.
        /// </summary>
        private bool GetLayoutA_A_Params(int itemIndex, ref int rowIndex, ref int columnIndex, ref int rowSpan, ref int columnSpan)
        {
            bool ret = true;
            switch (itemIndex)
            {
                case 0:
                    rowIndex = 0;
                    columnIndex = 0;
                    rowSpan = 34;
                    columnSpan = 34;
                    break;

                case 1:
                    rowIndex = 0;
                    columnIndex = 36;
                    rowSpan = 34;
                    columnSpan = 15;
                    break;

                case 2:
                    rowIndex = 36;
                    columnIndex = 0;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;

                case 3:
                    rowIndex = 36;
                    columnIndex = 18;
                    rowSpan = 16;
                    columnSpan = 33;
                    break;

                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Cell placements for TypeA_B: a full-height tile 33 columns wide on the left, then on the
        /// right from column 35 a 16×16 tile on top and a 34-row tile below it from row 18.
        /// </summary>
        private bool GetLayoutA_B_Params(int itemIndex, ref int rowIndex, ref int columnIndex, ref int rowSpan, ref int columnSpan)
        {
            bool ret = true;
            switch (itemIndex)
            {
                case 0:
                    rowIndex = 0;
                    columnIndex = 0;
                    rowSpan = 52;
                    columnSpan = 33;
                    break;

                case 1:
                    rowIndex = 0;
                    columnIndex = 35;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;

                case 2:
                    rowIndex = 18;
                    columnIndex = 35;
                    rowSpan = 34;
                    columnSpan = 16;
                    break;

                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Cell placements for TypeB_A: a full-height tile 33 columns wide on the left and three
        /// 16×16 tiles stacked on the right from column 35, at rows 0, 18 and 36.
        /// </summary>
        private bool GetLayoutB_A_Params(int itemIndex, ref int rowIndex, ref int columnIndex, ref int rowSpan, ref int columnSpan)
        {
            bool ret = true;
            switch (itemIndex)
            {
                case 0:
                    rowIndex = 0;
                    columnIndex = 0;
                    rowSpan = 52;
                    columnSpan = 33;
                    break;

                case 1:
                    rowIndex = 0;
                    columnIndex = 35;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;

                case 2:
                    rowIndex = 18;
                    columnIndex = 35;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;

                case 3:
                    rowIndex = 36;
                    columnIndex = 35;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;

                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Cell placements for TypeB_B: a 34-row tile across all 51 columns, then below it from row
        /// 36 a tile 33 columns wide and a 16×16 tile at column 35.
        /// </summary>
        private bool GetLayoutB_B_Params(int itemIndex, ref int rowIndex, ref int columnIndex, ref int rowSpan, ref int columnSpan)
        {
            bool ret = true;
            switch (itemIndex)
            {
                case 0:
                    rowIndex = 0;
                    columnIndex = 0;
                    rowSpan = 34;
                    columnSpan = 51;
                    break;

                case 1:
                    rowIndex = 36;
                    columnIndex = 0;
                    rowSpan = 16;
                    columnSpan = 33;
                    break;

                case 2:
                    rowIndex = 36;
                    columnIndex = 35;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;

                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Cell placements for TypeC_A; the values match those of TypeB_B.
        /// </summary>
        private bool GetLayoutC_A_Params(int itemIndex, ref int rowIndex, ref int columnIndex, ref int rowSpan, ref int columnSpan)
        {
            bool ret = true;
            switch (itemIndex)
            {
                case 0:
                    rowIndex = 0;
                    columnIndex = 0;
                    rowSpan = 34;
                    columnSpan = 51;
                    break;

                case 1:
                    rowIndex = 36;
                    columnIndex = 0;
                    rowSpan = 16;
                    columnSpan = 33;
                    break;

                case 2:
                    rowIndex = 36;
                    columnIndex = 35;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;

                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Cell placements for TypeC_B: two 16-row tiles on top, 16 and 33 columns wide, then a
        /// 34-row tile across all 51 columns from row 18.
        /// </summary>
        private bool GetLayoutC_B_Params(int itemIndex, ref int rowIndex, ref int columnIndex, ref int rowSpan, ref int columnSpan)
        {
            bool ret = true;
            switch (itemIndex)
            {
                case 0:
                    rowIndex = 0;
                    columnIndex = 0;
                    rowSpan = 16;
                    columnSpan = 16;
                    break;

                case 1:
                    rowIndex = 0;
                    columnIndex = 18;
                    rowSpan = 16;
                    columnSpan = 33;
                    break;

                case 2:
                    rowIndex = 18;
                    columnIndex = 0;
                    rowSpan = 34;
                    columnSpan = 51;
                    break;

                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Looks up the group's Type in the view model and fills the cell placement from the
        /// matching table. The defaults set here are replaced by the table values; an unknown type
        /// or an item index the table does not list returns false. groupIndex must be within the
        /// view model's group list.
        /// </summary>
        private bool GetTableLayoutParams(int groupIndex, int itemIndex, out int rowIndex, out int columnIndex, out int rowSpan, out int columnSpan)
        {
            rowIndex = 0;
            columnIndex = itemIndex;
            rowSpan = 1;
            columnSpan = 1;
            bool ret = true;

            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
            string type = groupList[groupIndex].Type;

            switch (type)
            {
                case "TypeA_A":
                    ret = GetLayoutA_A_Params(itemIndex, ref rowIndex, ref columnIndex, ref rowSpan, ref columnSpan);
                    break;

                case "TypeA_B":
                    ret = GetLayoutA_B_Params(itemIndex, ref rowIndex, ref columnIndex, ref rowSpan, ref columnSpan);
                    break;

                case "TypeB_A":
                    ret = GetLayoutB_A_Params(itemIndex, ref rowIndex, ref columnIndex, ref rowSpan, ref columnSpan);
                    break;

                case "TypeB_B":
                    ret =GetLayoutB_B_Params(itemIndex, ref rowIndex, ref columnIndex, ref rowSpan, ref columnSpan);
                    break;

                case "TypeC_A":
                    ret = GetLayoutC_A_Params(itemIndex, ref rowIndex, ref columnIndex, ref rowSpan, ref columnSpan);
                    break;

                case "TypeC_B":
                    ret = GetLayoutC_B_Params(itemIndex, ref rowIndex, ref columnIndex, ref rowSpan, ref columnSpan);
                    break;

                default:
                    ret = false;
                    break;
            }
            return ret;
        }
        /// <summary>
        /// Creates a tile view, places it in its group's table and stores it in the flat list. It
        /// appends, or inserts at insertIndex when one is given, which UpdateBannerTile uses to
        /// rebuild a tile in its old slot.
        /// </summary>
        private void CreateBannerTile(int groupIndex, int itemIndex, TileViewModel tile, int insertIndex = -1)
        {
            FSLogger.DebugC("CreateBannerTile groupIndex = %d1, itemIndex = %d2 tile %s1", groupIndex, itemIndex, tile.Tile?.ID);
            // For any group after the first, only items 0–2 are created, so a fourth placement
            // (TypeA_A, TypeB_A) only takes effect in group 0.
            if ((groupIndex > 0) && (itemIndex > 2))
                return;

            int rowIndex, columnIndex, rowSpan, columnSpan;
            bool valid = GetTableLayoutParams(groupIndex, itemIndex, out rowIndex, out columnIndex, out rowSpan, out columnSpan);
            if (!valid)
            {
                FSLogger.ErrorC("CreateBannerTile groupIndex = %d1, itemIndex = %d2 DATA NOT MATCHED!", groupIndex, itemIndex);
                return;
            }

            TileView itemTileView = null;
            // Types the plugin manager verifies get a plugin wrapper that can be tapped and
            // touched; all other types get an empty tile with no input handlers.
            if (Singleton<ViewPluginManager>.GetInstance().Verification(tile.Type))
            {
                FSLogger.DebugC("Create ViewType  %s1", tile.Type);
                itemTileView = new ViewPluginWrapper(tileViewAttribute);

                ///Create gesture detector for tile item onclick event
                if (tapGestureDetector == null)
                {
                    tapGestureDetector = new TapGestureDetector();
                    tapGestureDetector.Detected += TapGestureDetectorDetected;
                }
                tapGestureDetector?.Attach(itemTileView);

                itemTileView.TouchEvent += ItemTouchEvent;
            }
            else
            {
                FSLogger.DebugC("Create ViewType  EMPTY");
                itemTileView = new EmptyTileView(tileViewAttribute);
            }
            itemTileView.Attribute = tileViewAttribute;
            itemTileView.TileType = tile.Type;
            itemTileView.BindData(tile);
            itemTileView.LayoutParam.TableLayoutItemInfo.RowIndex = rowIndex;
            itemTileView.LayoutParam.TableLayoutItemInfo.ColumnIndex = columnIndex;
            itemTileView.LayoutParam.TableLayoutItemInfo.RowSpan = rowSpan;
            itemTileView.LayoutParam.TableLayoutItemInfo.ColumnSpan = columnSpan;

            // Every group other than 0 goes into the right table.
            if (groupIndex == 0)
                leftLayout.Add(itemTileView);
            else
                rightLayout.Add(itemTileView);

            // Two units per grid cell, width from columns and height from rows; for example,
            // TypeA_B item 0 (33 columns, 52 rows) becomes 66×104.
            UnitSize size = new UnitSize(2 * columnSpan, 2 * rowSpan);

            // Only the first child that is an image tile or a layout gets the same size; the loop
            // stops at that match.
            foreach (View itemView in itemTileView.Children)
            {
                if (itemView is ImageTileBase imageTileView)
                {
                    imageTileView.UnitSize = size;
                    imageTileView.UpdateLayout();
                    break;
                }
                else if (itemView is Layout tbaLayout)
                {
                    tbaLayout.UnitSize = size;
                    tbaLayout.UpdateLayout();
                    break;
                }
            }

            itemTileView.UnitSize = size;

            BannerTileViewData data = new BannerTileViewData(groupIndex, itemIndex, itemTileView, tile);

            if (insertIndex != -1)
            {
                FSLogger.DebugC("%s1.CreateBannerTile G: %d1 I: %d2 Add AT : %d3", tag, groupIndex, itemIndex, insertIndex);
                tileViewList.Insert(insertIndex, data);
            }
            else
            {
                FSLogger.DebugC("%s1.CreateBannerTile G: %d1 I: %d2 Add AT : %d3", tag, groupIndex, itemIndex, tileViewList.Count);
                tileViewList.Insert(tileViewList.Count, data);
            }
        }

        /// <summary>
        /// A primary-button press on a plugin tile moves the highlight to that tile without
        /// selecting it. It returns false, leaving the touch unconsumed.
        /// </summary>
        private bool ItemTouchEvent(object source, View.TouchEventArgs e)
        {
            FSLogger.InfoC("ItemTouchEvent");
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    if (source is ViewPluginWrapper view)
                    {
                        BannerTileViewData data = tileViewList.Find(x => x.TileView == view);
                        if (data != null)
                        {
                            int index = tileViewList.IndexOf(data);
                            // The old tile is unfocused before the index changes; this reads
                            // tileViewList at LastFocusItemIndex, so that index must be valid
                            // here.
                            Tile_FocusLost(tileViewList[LastFocusItemIndex]);
                            SetLastFocusIndex(LastFocusGroupIndex, index, LastFocusOffset);
                            Tile_FocusGained(data);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Resets the announcement flag and detaches the background, taking the whole banner tree
        /// off screen.
        /// </summary>
        internal override void SwapOut()
        {
            using (new CheckTime("ContentLayerView SwapOut"))
            {
                base.SwapOut();
                isFirst = true;
                layerBg.Unparent();
            }
        }

        /// <summary>
        /// Keeps the saved focus position if it still points into the flat list; otherwise it
        /// resets to the first tile.
        /// </summary>
        internal override void SwapIn()
        {
            using (new CheckTime("ContentLayerView SwapIn"))
            {
                base.SwapIn();
                if (tileViewList.Count > LastFocusItemIndex)
                {
                    return;
                }
                SetLastFocusIndex(LastFocusGroupIndex, 0, LastFocusOffset);
            }
        }

        public override ListViewModel.Position GetListPosition()
        {
            return new ListViewModel.Position(LastFocusGroupIndex, LastFocusItemIndex, LastFocusOffset);
        }

        /// <summary>
        /// Passes the insert to the base class and then appends the new tile to the end of the flat
        /// list.
        /// </summary>
        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
            FSLogger.DebugC("%s1.OnInsertTile %d1, %d2", tag, groupIndex, itemIndex);
            base.OnInsertTile(groupIndex, itemIndex, tile);
            CreateBannerTile(groupIndex, itemIndex, tile);
            bannerRootLayout.UpdateLayout();
        }

        public override void SetLayerProperty(Tile parentTile)
        {
            base.SetLayerProperty(parentTile);
        }

        /// <summary>
        /// Returns whatever tile sits at the flat position computed for this group/item, or null
        /// past the end. It does not check that the entry belongs to that group/item;
        /// UpdateBannerTile does.
        /// </summary>
        private BannerTileViewData GetBannerTileViewData(int groupIndex, int itemIndex)
        {
            int bannerindex = GetBannerListCount(groupIndex, itemIndex);
            FSLogger.DebugC("BannerCount = %d1, tileViewList.Count = %d2", bannerindex, tileViewList.Count);
            if (bannerindex < tileViewList.Count)
                return tileViewList[bannerindex];
            return null;
        }

        /// <summary>
        /// If the stored tile belongs to a different group or item, or has a different type, it is
        /// destroyed and re-created in the same flat slot. Otherwise the new data is bound in
        /// place.
        /// </summary>
        private void UpdateBannerTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            BannerTileViewData data = GetBannerTileViewData(groupIndex, itemIndex);
            if (data == null)
            {
                return;
            }

            if (data.GroupIndex != groupIndex || data.ItemIndex != itemIndex ||
                    data.TileViewModel?.Type != tile.Type)
            {
                /*
                 * It's different just rebind, it will cause issue
                 * Just remove the old one, then create new one
                 */
                FSLogger.DebugC("Re-create BannerView  PreType : %s1  CurType : %s2", data.TileViewModel?.Type, tile.Type);
                int index = DestroyBannerTile(groupIndex, itemIndex);
                CreateBannerTile(groupIndex, itemIndex, tile, index);
                bannerRootLayout.UpdateLayout();
            }
            else
            {
                FSLogger.DebugC("Update BannerView");
                TileView itemTileView = data.TileView;
                if (itemTileView != null)
                {
                    // The size from the table span is saved before BindData and written back
                    // afterwards, so the tile and its first image child keep that size.
                    UnitSize size = itemTileView.UnitSize;
                    itemTileView.BindData(tile);

                        foreach (View itemView in itemTileView.Children)
                        {
                            if (itemView is ImageTileBase imageTileView)
                            {
                                imageTileView.UnitSize = size;
                                imageTileView.UpdateLayout();
                                break;
                            }
                        }

                    itemTileView.UnitSize = size;
                    itemTileView.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Updates the tile, then re-highlights the focused tile when the banner holds focus,
        /// because an update can replace the view at that position.
        /// </summary>
        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.DebugC("%s1.OnUpdateItem %d1, %d2", tag, groupIndex, itemIndex);
            base.OnUpdateItem(groupIndex, itemIndex, tile);
            IReadOnlyList<TileViewModel> groupList = vm.GetGroupList();
            FSLogger.DebugC("%s1.OnUpdateItem GroupType %s2 / %s3", tag, groupList[groupIndex].Type, groupLayoutTypes[groupIndex]);

            UpdateBannerTile(groupIndex, itemIndex, tile);
            if (bannerRootLayout.HasFocus())
            {
                Tile_FocusGained(tileViewList[LastFocusItemIndex]);
            }
        }

        /// <summary>
        /// Removes the tile at the item's flat position; later tiles shift down by one slot.
        /// </summary>
        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            FSLogger.DebugC("%s1.OnRemoveItem %d1, %d2", tag, groupIndex, itemIndex);
            base.OnRemoveItem(groupIndex, itemIndex);

            DestroyBannerTile(groupIndex, itemIndex);
            bannerRootLayout.UpdateLayout();
        }

        /// <summary>
        /// Fails when the layer is not built and succeeds at once if the banner already holds
        /// focus. Otherwise focus goes to the root layout only when at least one tile exists, and a
        /// focus-changed event is sent. preFocusPositionX is not used.
        /// </summary>
        internal override bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1)
        {
            FSLogger.DebugC(" TrySetFocus");
            if (bannerRootLayout == null)
                return false;

            if (bannerRootLayout.HasFocus())
                return true;

            if (tileViewList.Count > 0)
            {
                FocusManager.Instance.SetCurrentFocusView(bannerRootLayout);
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.VIEW_FOCUS_CHANGED, new FocusState(FocusType.Inner));
                return true;
            }
            return false;
        }

        internal override string GetLayerType()
        {
            return TYPE;
        }

        /// <summary>
        /// Always -1; this layer does not report a focused X position.
        /// </summary>
        internal override int GetFocusedItemPositionX()
        {
            return -1;
        }

        public override Component BaseComponent()
        {
            return null;
        }

        internal override bool HasFocus()
        {
            return bannerRootLayout?.HasFocus() ?? false;
        }

        /// <summary>
        /// Looks the tile up in the view model using the last focused group and item indexes.
        /// </summary>
        public override Tile GetFocusedTile()
        {
            return vm.GetTileViewModel(LastFocusGroupIndex,
                LastFocusItemIndex)?.Tile;
        }

        /// <summary>
        /// Removes the highlight and fires the tile's unfocused event, using the current view-model
        /// entry for the stored group/item; nothing happens if that entry is gone.
        /// </summary>
        private void Tile_FocusLost(BannerTileViewData data)
        {
            TileViewModel itemData = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);
            if (itemData != null)
            {
                FSLogger.InfoC("tile=%s1", itemData.Tile?.ID);
                data.TileView.OnUnfocused(itemData);
                itemData.Tile?.InvokeUnfocused();
            }
        }

        /// <summary>
        /// Highlights the tile with a text-to-speech string and fires its focused event. The first
        /// focus after entry speaks the list description with the total count and the title, and
        /// clears the flag.
        /// </summary>
        private void Tile_FocusGained(BannerTileViewData data)
        {
            TileViewModel itemData = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);
            if (itemData != null)
            {
                FSLogger.InfoC("tile=%s1", itemData.Tile?.ID);
                if (isFirst)
                {
                    int listItemTotalCount = vm.GetTotalCount();
                    var currentPosition = new TTSItemPosition(false, listItemTotalCount, 0, 0, 0);
                    data.TileView.OnFocused(itemData, MakeTTS.MakeTtsString(itemData, TtsPlayer.Mode.ListDescription,
                            currentPosition, bannerNameText?.Text));
                    isFirst = false;
                }
                else
                {
                    data.TileView.OnFocused(itemData, MakeTTS.MakeTtsString(itemData));
                }

                // Brings the table that holds this tile above the other one in drawing order.
                if (data.GroupIndex == 0)
                    leftLayout?.RaiseToTop();
                else
                    rightLayout?.RaiseToTop();

                itemData.Tile?.InvokeFocused();
            }
        }
        /// <summary>
        /// Asks the tile to handle the selection; when it returns true, the view model's click
        /// handler runs instead. A positive on-select loading time then shows a loading overlay for
        /// that time in both cases.
        /// </summary>
        private void ItemClick(BannerTileViewData data)
        {
            TileViewModel itemData = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);
            if (itemData == null || data.TileView == null)
            {
                FSLogger.DebugC("Tile view is null, maybe out of screen!");
                return;
            }

            if (data.TileView.OnSelected(itemData))
            {
                FSLogger.DebugC("Invoke OnSelected event here");
                vm.OnItemClick(data.GroupIndex, data.ItemIndex);
            }
            else
            {
                FSLogger.DebugC("Invoke OnSelected event in tileview");
            }
            int onSelectLoadingTime = itemData?.CurrentElement?.OnSelectLoadingTime ?? 0;
            if (onSelectLoadingTime > 0)
            {
                //SendViewEvent with loading overlay
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.VIEW_SHOW_LOADING, new ViewEventArgs(itemData.Tile, onSelectLoadingTime));
            }
        }
    }
}
