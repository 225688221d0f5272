/*
 * Builds a horizontal strip with a row of delete-screen tiles, a divider and an add list, and
 * moves key focus across them. UpdateAddDeleteScreenList rebuilds the strip from the delete and
 * add data held by the AddScreenButtonControl singleton and resizes it; the focus and key handlers
 * read the tile list it fills. currentIndex is the shared cursor: a value below the tile count
 * selects a delete tile, and a value equal to the count stands for the add list, whose own focused
 * column then drives speech and selection. isFirstEnter marks the first announcement after
 * HideView.
 */
using System;
using System.Collections.Generic;
using MSView.Utils;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using MSView.Controls.AddView;
using MSView.Controls.Voice;
using MSView.Controls.Common;
using MultiScreen.Views;

namespace MSView.Views.AddView
{
    internal class AddDeleteScreenListView : Layout
    {
        /// <summary>
        /// Delete tiles in display order; while currentIndex is below Count it indexes this list.
        /// </summary>
        private List<AddDeleteScreenView> deleteViewList = null;
        private ImageBox divider = null;

        /// <summary>
        /// Ranges from 0 to deleteViewList.Count, where the top value means the add list holds
        /// focus; GetDefaultIndex sets it to -1 when there are no tiles.
        /// </summary>
        private int currentIndex = 0;
        /// <summary>
        /// True until PlayTTS has announced once; HideView sets it back so the next entry is
        /// announced as a first entry.
        /// </summary>
        private bool isFirstEnter = true;

        private ListH addViewList = null;
        /// <summary>
        /// Holds the add list's items as a single row, so its item count and selection are read by
        /// column at row 0.
        /// </summary>
        private AddViewListBridge addViewListBridge = null;

        private Layout deleteViewListLayout = null;
        private Layout addViewListLayout = null;

        /// <summary>
        /// Callbacks are registered last because RegisterCallback subscribes to addViewList, which
        /// CreateUI creates.
        /// </summary>
        public AddDeleteScreenListView() : base(LayoutTypes.HORIZONTAL)
        {
            CreateUI();
            UpdateLayout();
            RegisterCallback();
        }

        private void CreateBaseLayout()
        {
            Name = nameof(AddDeleteScreenListView);
            // Starting size only; UpdateListWidth recomputes both child widths and this width each
            // time the strip is refreshed.
            UnitSize = new UnitSize(79, 15);
            LayoutParam.Padding.Left = 4;
            LayoutParam.Align = Aligns.HorizontalCenter;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Passive;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.Passive;
            Focusable = true;

            UpdateBackgroundImage(Singleton<AccessibilityManager>.GetInstance().IsHighContrast());

            deleteViewListLayout = new Layout((LayoutTypes.HORIZONTAL));
            deleteViewListLayout.Name = nameof(deleteViewListLayout);
            deleteViewListLayout.UnitSize = new UnitSize(23, 9);
            deleteViewListLayout.LayoutParam.ItemGap = 3;
            deleteViewListLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Passive;
            deleteViewListLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Passive;

            addViewListLayout = new Layout((LayoutTypes.HORIZONTAL));
            addViewListLayout.Name = nameof(addViewListLayout);
            addViewListLayout.UnitSize = new UnitSize(53, 9);
            addViewListLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Passive;
            addViewListLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Passive;
        }

        /// <summary>
        /// Children are added left to right as delete tiles, divider, add list; addViewList sits
        /// inside its own layout so that layout's width can limit it.
        /// </summary>
        private void AddLayout()
        {
            Add(deleteViewListLayout);
            Add(divider);
            Add(addViewListLayout);
            addViewListLayout.Add(addViewList);
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (deleteViewList != null)
            {
                deleteViewList.Clear();
                deleteViewList = null;
            }

            // UnregisterCallback still needs addViewList, so it runs before the base disposal.
            EraseUtil.DisposeAndErase(ref divider);
            UnregisterCallback();

            base.Dispose(type);
        }

        private void RegisterCallback()
        {
            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;
            KeyEvent += OnKeyEvent;
            addViewList.KeyEvent += OnListKeyEvent;
        }

        private void UnregisterCallback()
        {
            FSLogger.Info("UnregisterCallback");
            FocusGained -= OnFocusGained;
            FocusLost -= OnFocusLost;
            KeyEvent -= OnKeyEvent;
            addViewList.KeyEvent -= OnListKeyEvent;
        }

        private void CreateUI()
        {
            CreateBaseLayout();
            CreateAddDeleteViewList();
            CreateDivider();

            AddLayout();
        }

        private void CreateAddDeleteViewList()
        {
            deleteViewList = new List<AddDeleteScreenView>();

            addViewList = new ListH("P_ListH_01");
            addViewList.Name = "addViewList";

            addViewList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            addViewList.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;

            addViewList.Focusable = true;
            addViewList.ClippingOffset = new Extents(0, 0, 300, 300);
            addViewList.Padding = new Extents(3, 3, 0, 0);
            addViewList.ColumnGap = 3;
            addViewList.AutoFocusEnabled = true;
            addViewList.BounceBackEnabled = false;
            addViewList.MouseArrowEnabled = false;

            addViewListBridge = new AddViewListBridge();

            // The scroll bar and both edge shadows of the list are hidden, leaving only its items
            // visible.
            addViewList.GetElement("ScrollBar")?.Hide();
            addViewList.GetElement("ScrollShadowLeft").Opacity = 0.0f;
            addViewList.GetElement("ScrollShadowRight").Opacity = 0.0f;
            addViewList.SetBridge(addViewListBridge);
        }

        public void UpdateAddDeleteScreenList()
        {
            // Old tiles are removed first, the delete tiles are built before UpdateAddScreenList
            // checks IsOneScreen, and UpdateListWidth runs last because it needs both the tile
            // count and the bridge count that ResetData sets.
            DeletePreviousViewList();

            UpdateDeleteScreenList();
            UpdateAddScreenList();
            UpdateListWidth();

            UpdateLayout();
        }

        public void HideView()
        {
            isFirstEnter = true;
        }

        private void DeletePreviousViewList()
        {
            if (deleteViewList != null)
            {
                // Each tile is detached from its layout and disposed before the list is emptied,
                // so no stale tile stays on screen.
                foreach (var item in deleteViewList)
                {
                    deleteViewListLayout.Remove(item);
                    item.Dispose();
                }
            }

            deleteViewList?.Clear();
        }

        /// <summary>
        /// Speaks the item under currentIndex: a delete tile speaks itself, while the add list slot
        /// speaks the column the list has focused. A negative index, which GetDefaultIndex returns
        /// when there are no tiles, only logs.
        /// </summary>
        private void PlayTTS()
        {
            if (currentIndex < 0)
            {
                FSLogger.Error($"Something is wrong..");
                return;
            }

            if (currentIndex < deleteViewList.Count)
            {
                deleteViewList[currentIndex].PlayTTS(isFirstEnter);
            }
            else
            {
                addViewList.GetFocusedItemIndex(out var rowIndex, out var columnIndex);
                addViewListBridge.PlayTTS(columnIndex, isFirstEnter);
            }
            isFirstEnter = false;
        }

        /// <summary>
        /// Chooses where focus lands on entry. With no tiles it returns -1; with tiles but no add
        /// data it returns 0, the first tile; otherwise it returns the tile count, the add list
        /// slot. For example 2 tiles and 3 add items give 2, while 2 tiles and no add items give 0.
        /// </summary>
        private int GetDefaultIndex()
        {
            if (deleteViewList.Count == 0)
            {
                FSLogger.Error($"Something is wrong.. There is no item");
                return -1;
            }

            var addViewCount = Singleton<AddScreenButtonControl>.GetInstance().GetAddViewContentData()?.Count ?? 0;
            var deleteViewCount = deleteViewList.Count;

            if (addViewCount == 0)
            {
                return 0;
            }
            else
            {
                return deleteViewCount;
            }
        }

        /// <summary>
        /// Reacts on key release to Left and Right inside the add list: the column then focused is
        /// announced, and the auto hide timer of the add view button is restarted.
        /// </summary>
        private bool OnListKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Up)
            {
                return false;
            }

            switch (e.Key.KeyPressedName)
            {
                case "Left":
                case "Right":
                    Singleton<AddScreenButtonControl>.GetInstance().ResetAddViewButtonTimer();
                    PlayTTS();
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Handles key presses on the strip. Up and Back return false so the key goes on to other
        /// handlers, Left and Right move currentIndex, and Return selects the current tile or, at
        /// the add list slot, the add list's focused column through the bridge.
        /// </summary>
        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down)
            {
                return false;
            }

            switch (e.Key.KeyPressedName)
            {
                case "Up":
                case "XF86Back":
                    return false;
                case "Left":
                case "Right":
                    MoveFocus(e.Key.KeyPressedName);
                    return true;
                case "Return":
                    // Any index outside the tile range, including -1, falls through to the add
                    // list.
                    if (0 <= currentIndex && currentIndex < deleteViewList.Count)
                    {
                        OnKeyEnter(deleteViewList[currentIndex]);
                    }
                    else
                    {
                        addViewList.GetFocusedItemIndex(out int rowIndex, out int columnIndex);
                        addViewListBridge.OnSelected(columnIndex);
                    }
                    return true;
            }

            return false;
        }

        private void OnKeyEnter(AddDeleteScreenView view)
        {
            FSLogger.Error("OnKeyEnter " + view.Name);
            view.OnItemSelected();
        }

        /// <summary>
        /// Steps currentIndex by one, with Left and Right swapped for right-to-left layouts. The
        /// button timer is reset on every press, even when the cursor does not move.
        /// </summary>
        private void MoveFocus(string keyPressedName)
        {
            bool isMoveFocus = false;
            // && binds tighter than ||, so this reads (not one screen and index > 0) or (one
            // screen and index > 1), and with a single tile the cursor cannot go below 1. Moving
            // next is allowed up to the add list slot, so with 2 tiles the cursor runs 0, 1, 2.
            bool isCanFocusMoveToPrevious = !IsOneScreen() && currentIndex > 0 || IsOneScreen() && currentIndex > 1;
            bool isCanFocusMoveToNext = currentIndex < deleteViewList.Count;

            switch (keyPressedName)
            {
                case "Left":
                    if (SystemProperty.Instance.UIDirection == UIDirection.RightToLeft)
                    {
                        if (isCanFocusMoveToNext)
                        {
                            currentIndex++;
                            isMoveFocus = true;
                        }
                    }
                    else
                    {
                        if (isCanFocusMoveToPrevious)
                        {
                            currentIndex--;
                            isMoveFocus = true;
                        }
                    }
                    break;
                case "Right":
                    if (SystemProperty.Instance.UIDirection == UIDirection.RightToLeft)
                    {
                        if (isCanFocusMoveToPrevious)
                        {
                            currentIndex--;
                            isMoveFocus = true;
                        }
                    }
                    else
                    {
                        if (isCanFocusMoveToNext)
                        {
                            currentIndex++;
                            isMoveFocus = true;
                        }
                    }
                    break;
            }

            Singleton<AddScreenButtonControl>.GetInstance().ResetAddViewButtonTimer();

            if (!isMoveFocus)
            {
                return;
            }

            SetCurrentFocus();
            PlayTTS();
        }

        /// <summary>
        /// Gives real focus to the item at currentIndex; values below 0 or past the add list slot
        /// only log.
        /// </summary>
        private void SetCurrentFocus()
        {
            FSLogger.Error($"SetCurrentFocus {currentIndex}");

            if (currentIndex < 0 || currentIndex > deleteViewList.Count)
            {
                FSLogger.Error($"Something is wrong..");
                return;
            }

            // At the add list slot with no add items, the cursor steps back to the last tile and
            // focus stays where it was, so the following PlayTTS speaks that tile; otherwise the
            // first add item is focused.
            if (currentIndex == deleteViewList.Count)
            {
                if (addViewListBridge.GetItemCount(0) == 0)
                {
                    currentIndex--;
                    return;
                }

                addViewList.SetFocusTo(0, 0);
                return;
            }
            
            var view = deleteViewList[currentIndex];
            Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(view);
            view.SetFocus();
        }

        /// <summary>
        /// Each time the strip gains focus the cursor resets to GetDefaultIndex, focus moves to
        /// that item when tiles exist, and the item is announced.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            FSLogger.Error("List OnFocusGained");

            currentIndex = GetDefaultIndex();
            if (deleteViewList != null && deleteViewList.Count > 0)
            {
                SetCurrentFocus();
            }
            PlayTTS();
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            FSLogger.Error("List OnFocusLost");
        }

        /// <summary>
        /// Sizes the two child layouts and the strip at 12 units per item. With 2 tiles and 3 add
        /// items the tile layout is 24 wide, the add layout is 12*3+3 = 39, capped at 127 - 24 -
        /// dividerW, and the strip is 39 + 24 + dividerW wide. With no add items the tile layout
        /// becomes 24 - 3 = 21 and the add layout 0.
        /// </summary>
        private void UpdateListWidth()
        {
            var addViewListItemCount = addViewListBridge.GetItemCount(0);
            deleteViewListLayout.UnitSize.Width = 12 * deleteViewList.Count;
            if (addViewListItemCount == 0)
            {
                deleteViewListLayout.UnitSize.Width -= 3;
            }

            // With a single tile the tile layout takes no width at all.
            if (IsOneScreen())
            {
                deleteViewListLayout.UnitSize.Width = 0;
            }

            var dividerW = ViewDefine.CATEGORY_DIVIDER_VIEW_W + 8;
            // The add layout only gets what is left of 127 units after the tiles and the divider.
            var maxAddViewWidth = 127 - deleteViewListLayout.UnitSize.Width - dividerW;
            addViewListLayout.UnitSize.Width = Math.Min(12 * addViewListItemCount + (addViewListItemCount > 0 ? 3 : 0), maxAddViewWidth);

            addViewListLayout.UpdateLayout();
            deleteViewListLayout.UpdateLayout();

            UnitSize.Width = addViewListLayout.UnitSize.Width + deleteViewListLayout.UnitSize.Width + dividerW;
        }

        /// <summary>
        /// True when exactly one delete tile exists; it reads the tile list, so its answer depends
        /// on when in an update it is called.
        /// </summary>
        public bool IsOneScreen()
        {
            FSLogger.Error($"IsOneScreen {deleteViewList.Count == 1}");
            return deleteViewList.Count == 1;
        }

        /// <summary>
        /// Builds one tile per delete entry; entries with no icon path are skipped, so the tile
        /// count can be smaller than the data count.
        /// </summary>
        private void UpdateDeleteScreenList()
        {
            List<DeleteViewData> deleteViewDataList = Singleton<AddScreenButtonControl>.GetInstance().GetDeleteViewData();
            if (deleteViewDataList == null || deleteViewDataList.Count == 0)
            {
                FSLogger.Error($"deleteViewList There is no item to delete");
                return;
            }

            if (IsOneScreen())
            {
                return;
            }

            foreach (var data in deleteViewDataList)
            {
                if (string.IsNullOrEmpty(data.IconPath))
                {
                    continue;
                }

                var view = new AddDeleteScreenView();
                view.SetData(data);
                deleteViewList.Add(view);
                deleteViewListLayout.Add(view);
            }
        }

        /// <summary>
        /// The divider and the 3 unit gap after the tiles show only when add data exists and the
        /// tile count is not one. The data is passed to the bridge as one row even when it is null.
        /// </summary>
        private void UpdateAddScreenList()
        {
            var addViewDataList = Singleton<AddScreenButtonControl>.GetInstance().GetAddViewContentData();
            if (addViewDataList != null && addViewDataList.Count != 0 && !IsOneScreen())
            {
                deleteViewListLayout.LayoutParam.Padding.Right = 3;
                divider.Show();
            }
            else
            {
                deleteViewListLayout.LayoutParam.Padding.Right = 0;
                divider.Hide();
            }

            addViewListBridge.ResetData(new List<List<AddViewData>>() { addViewDataList });
        }

        private void CreateDivider()
        {
            divider = new ImageBox("C_ImageBox_01");
            divider.Name = "Divider";
            divider.UnitSize = new UnitSize(ViewDefine.CATEGORY_DIVIDER_VIEW_W, ViewDefine.CATEGORY_DIVIDER_VIEW_H);

            UpdateDividerResource(Singleton<AccessibilityManager>.GetInstance().IsHighContrast());
        }

        /// <summary>
        /// Picks the high contrast or normal divider, as PNG on Tizen Lite and SVG otherwise, and
        /// assigns the URL only when the path changes.
        /// </summary>
        private void UpdateDividerResource(bool isHighContrast)
        {
            var resource = isHighContrast ? "contextual_menu/multiview_img_contextual_divider_highcontrast" : "contextual_menu/multiview_img_contextual_divider";
            var path = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", resource + (FSSystemProperty.IsTizenLite ? ".png":".svg"));
            if (divider.ResourceUrl != path)
            {
                divider.ResourceUrl = path;
            }
        }

        /// <summary>
        /// Selects a nine-patch background in 4K or normal resolution and in high contrast or
        /// normal style, and sets it only when the path changes.
        /// </summary>
        private void UpdateBackgroundImage(bool isHighContrast)
        {
            string resource;
            if (ResourceUtility.IsHighDimension)
            {
                resource = isHighContrast ? "adddelete_view/4k/multiview_img_bg_adddelete_highcontrast.9.png" : "adddelete_view/4k/multiview_img_bg_adddelete.9.png";
            }
            else
            {
                resource = isHighContrast ? "adddelete_view/multiview_img_bg_adddelete_highcontrast.9.png" : "adddelete_view/multiview_img_bg_adddelete.9.png";
            }

            if (BackgroundImage != ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", resource))
            {
                BackgroundImage = ResourceUtility.GetResourcePath("com.quavilor.tv.multiscreen", resource);
            }
        }
    }
}
