/*
 * Adapts a list of ArtGridItem objects to a FLUX grid as a single group. The grid asks this bridge
 * for the item count and the fixed size, creates an ArtGridItemView per request, binds each tile
 * to the item at an index, and disposes tiles it destroys. The list is held by reference, so it is
 * shared with the code that supplied it. The public CRUD methods that change the list do so first
 * and then call the matching Notify method for group 0, so the grid re-reads and rebinds only the
 * affected indexes. The checkbox helpers change per-item flags that OnBindItemView later copies
 * into a tile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ArtDataManagement = Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class ArtGridBridge : Bridge
    {
        /// <summary>
        /// Every index the grid asks about is an index into this list; ResetData swaps in another
        /// list object.
        /// </summary>
        List<ArtGridItem> data;

        /// <summary>
        /// GetGroupCount returns 1, so every notification targets this one group.
        /// </summary>
        const int GroupIndex = 0;

        public override Component OnCreateItemView(string viewType)
        {
            // Any viewType gets the same kind of tile; the string is only logged.
            ArtLog.I("OnCreateViewHolder... viewType: " + viewType);
            return new ArtGridItemView();
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            // An out-of-range index leaves the tile as it was instead of throwing.
            if (!IsValidItemIndex(itemIndex))
            {
                return;
            }

            ArtGridItem item = data[itemIndex];
            // Only ArtGridItemView tiles are filled; other components are left untouched.
            if (itemView is ArtGridItemView view)
            {
                view.OnBindItemView(item, itemIndex);
            }
        }

        public override void OnDestroyItemView(Component tile)
        {
            ArtLog.I($"OnDestroyViewHolder... viewID: {tile?.ID}");
            // A null tile is only logged; any other tile is disposed, which for ArtGridItemView
            // also clears its focus stroke.
            if (tile != null)
            {
                tile.Dispose();
            }
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            // Every item has the same size regardless of group, index or state.
            return GUIDefines.GridItemSize;
        }

        public override void OnViewAttachedToWindow(Component itemView)
        {
            ArtLog.I("+++++++++++++++++++itemView: " + itemView?.Name);
        }

        public override void OnViewDetachedFromWindow(Component itemView)
        {
            ArtLog.I("------------------itemView: " + itemView?.Name);
        }

        #region Databinding

        public override int GetGroupCount()
        {
            return 1;
        }

        public override int GetItemCount(int groupIndex)
        {
            return data.Count;
        }

        #endregion Databinding

        #region CRUD

        public ArtGridBridge(List<ArtGridItem> data)
        {
            this.data = data;
        }

        protected bool IsValidItemIndex(int itemIndex)
        {
            // The valid range is 0 to Count - 1, so the -1 that FindIndex gives for no match fails
            // here and callers use this as their found check.
            return itemIndex >= 0 && itemIndex < data.Count;
        }

        public ArtGridItem GetItem(int itemIndex)
        {
            if (!IsValidItemIndex(itemIndex))
            {
                ArtLog.E($"invalid index error! itemIndex({itemIndex})");
                return null;
            }
            return data[itemIndex];
        }

        //Create
        public void InsertItemIndex(int itemIndex, ArtGridItem item)
        {
            // List.Insert accepts 0 to Count, where Count appends. The notification follows the
            // change so the grid reads the new item.
            data.Insert(itemIndex, item);
            NotifyDataInserted(GroupIndex, itemIndex, 1);
        }

        public void AddData(ArtGridItem data)
        {
            this.data.Add(data);
            NotifyDataAdded(GroupIndex, 1);
        }

        public void AddData(List<ArtGridItem> datas)
        {
            data.AddRange(datas);
            // Appended items go to the end, so only their count is passed.
            NotifyDataAdded(GroupIndex, datas.Count);
        }

        //Delete
        public void RemoveItem(string contentID)
        {
            // Only the first item with a matching ContentID is removed; an unknown ID gives -1 and
            // the method returns with no change.
            int itemIndex = data.FindIndex(x => x.ContentID == contentID);
            if (!IsValidItemIndex(itemIndex) || itemIndex + 1 > GetItemCount(0))
            {
                return;
            }
            data.RemoveRange(itemIndex, 1);
            NotifyDataRemoved(GroupIndex, itemIndex, 1);
        }

        public void RemoveData(int fromIndex, int removeNum)
        {
            // The range must start inside the list and end at or before Count: with 10 items,
            // fromIndex 8 and removeNum 2 pass, while removeNum 3 returns without change.
            if (!IsValidItemIndex(fromIndex) || (fromIndex + removeNum) > GetItemCount(0))
            {
                return;
            }
            data.RemoveRange(fromIndex, removeNum);
            NotifyDataRemoved(GroupIndex, fromIndex, removeNum);
        }

        public bool RemoveCheckedItems()
        {
            bool isDeleted = false;

            // The search restarts from the front after each removal because later items shift down
            // by one, and each removal is notified at its index at that moment. Example: with five
            // items checked at 1 and 3, the notifications are at 1 and then at 2.
            int itemIndex = data.FindIndex(x => x.Checked);
            while (itemIndex != -1)
            {
                ArtLog.E($"itemIndex: {itemIndex}");
                data.RemoveAt(itemIndex);
                NotifyDataRemoved(GroupIndex, itemIndex, 1);

                isDeleted = true;
                itemIndex = data.FindIndex(x => x.Checked);
            }

            return isDeleted; // for update the position to focus
        }

        //Update
        public void UpdateItem(int itemIndex, ArtGridItem item)
        {
            if (!IsValidItemIndex(itemIndex))
            {
                return;
            }
            // The slot is replaced whole, and only that index is rebound.
            data[itemIndex] = item;
            NotifyDataChanged(GroupIndex, itemIndex, 1);
        }

        public bool GetItemIndex(ArtGridItem item, out int itemIndex)
        {
            // The match is by ContentID, not by reference, so a different ArtGridItem with the
            // same ID is found; itemIndex is -1 when nothing matches.
            itemIndex = data.FindIndex(x => x.ContentID == item.ContentID);
            return IsValidItemIndex(itemIndex);
        }

        // [Workaround] Clear, Reset data
        public void ClearData()
        {
            ClearData(true);
        }

        private void ClearData(bool notify)
        {
            // The list is emptied in place, so any other holder of the same list object sees it
            // empty too.
            data.Clear();
            if (notify)
            {
                NotifyDataReset();
            }
        }

        public void ResetData(List<ArtGridItem> data)
        {
            // The old list is emptied without a notification, then the new list is swapped in and
            // a single reset is sent, so the grid refreshes once against the new data.
            ClearData(false);
            this.data = data;
            NotifyDataReset();
        }

        #endregion  CRUD

        public void SetCheckBoxVisibility(bool CheckBoxVisibility)
        {
            // Each index gets its own change notification.
            for (int i = 0; i < GetItemCount(0); i++)
            {
                data[i].CheckBoxVisibility = CheckBoxVisibility;
                ArtLog.I($"item index: {i}, CheckBoxVisibility:{data[i].CheckBoxVisibility},Checked:{data[i].Checked} ");
                NotifyDataChanged(GroupIndex, i, 1);
            }
        }

        public void SetChecked(int itemIndex)
        {
            ArtLog.I($"item index : {itemIndex}");
            ArtGridItem item = data[itemIndex];
            // Toggling happens only while the checkbox is shown; otherwise Checked stays as it was
            // and nothing is notified.
            if (item != null && item.CheckBoxVisibility)
            {
                item.Checked = !item.Checked;
                NotifyDataChanged(GroupIndex, itemIndex, 1);
            }
        }

        public void GetCheckedContent(out List<string> list)
        {
            // IDs come back in list order, and the result is an empty list, not null, when nothing
            // is checked.
            list = data.FindAll(x => x.Checked).Select(x => x.ContentID).ToList();
        }

        public void SetDisableNotSlidableContent(bool value)
        {
            ArtLog.I($"SetDisableAmbientContent {value}");
            // Only items whose content exists and does not support slideshow change; the grid is
            // not notified here, and tiles pick up Disabled when they are next bound.
            foreach (ArtGridItem item in data)
            {
                var info = item.ContentInfo;
                if (info != null && !info.IsSupportSlideshow())
                {
                    item.Disabled = value;
                }
            }
        }

        internal void SetAllChecked(bool isChecked)
        {
            // Sets every item's flag regardless of CheckBoxVisibility, unlike SetChecked.
            foreach (ArtGridItem item in data)
            {
                item.Checked = isChecked;
            }
        }

        /// <summary>
        /// Get thumbnail image URL or Path of the delivered content.
        /// </summary>
        string GetThumbnailUrl(Com.Quavilor.TV.ArtApp.DataManagement.Content content)
        {
            // Null content gives an empty string. Error and loading types use bundled images,
            // other content uses its small thumbnail path once DownloadManager reports it
            // downloaded, and anything else gets the default image.
            if (content == null)
            {
                ArtLog.E("content is null.");
                return string.Empty;
            }

            ArtLog.I($"ContentType: {content.ContentType}");

            if (content.ContentType == Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine.ContentType.PIXNET_N_PHOTO_ERROR)
            {
                return UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_photo_error.webp");
            }
            else if (content.ContentType == Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine.ContentType.PIXNET_N_PHOTO_LOADING)
            {
                return UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_photo_loading.webp");
            }

            if (!Com.Quavilor.TV.ArtApp.DataManagement.DownloadManager.Instance.CheckDownloaded(content.SmallThumbnailUrl, content.SmallThumbnailPath, content.PreInstalled))
            {
                return UIUtil.GetResourcePath("gridview/lifestyle_gridview_img_default.webp");
            }

            return content.SmallThumbnailPath;
        }
    }
}
