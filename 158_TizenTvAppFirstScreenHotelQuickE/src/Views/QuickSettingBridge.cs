/*
 * Holds the quick-setting items as a list of groups and serves them to the FLUX list, creating an
 * icon view for each item and binding it to its data. Both the constructor and ResetData wrap a
 * single list as group 0, and that inner list is the caller's own object, so edits made here
 * change it too. Each mutating method changes the data first and then sends the matching Notify
 * call, which tells the list what to redraw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Model;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Resource;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Views
{
    /// <summary>
    /// Bridge that supplies the quick setting items to the accelerator list
    /// </summary>
    internal class QuickSettingBridge : Bridge
    {
        /// <summary>
        /// The outer list holds groups and each inner list holds that group's items, indexed as
        /// [group][item].
        /// </summary>
        private List<List<QuickSettingItemData>> lstData;

        public QuickSettingBridge(List<QuickSettingItemData> datas)
        {
            this.lstData = new List<List<QuickSettingItemData>>() { datas };
        }

        #region "Implement"
        public override int GetGroupCount()
        {
            return this.lstData.Count;
        }

        /// <summary>
        /// An invalid group index throws from the List indexer rather than returning 0.
        /// </summary>
        public override int GetItemCount(int iGroupIndex)
        {
            return this.lstData[iGroupIndex].Count;
        }

        /// <summary>
        /// Data is bound only to a QuickSettingIconView, but the view is made focusable either way.
        /// </summary>
        public override void OnBindItemView(Component itemView, int iGroupIndex, int iItemIndex)
        {
            Logger.Debug($"Item View: {itemView} Group Index: {iGroupIndex}, Item Index: {iItemIndex}");

            var view = itemView as QuickSettingIconView;
            if (view != null)
            {
                view.BindData(this.lstData[iGroupIndex][iItemIndex]);
            }

            itemView.Focusable = true;
        }

        /// <summary>
        /// The view type is ignored: every item gets a new QuickSettingIconView.
        /// </summary>
        public override Component OnCreateItemView(string strViewType)
        {
            return new QuickSettingIconView();
        }

        /// <summary>
        /// Disposes views the list releases; a null view is only logged.
        /// </summary>
        public override void OnDestroyItemView(Component itemView)
        {
            Logger.Debug($"OnDestroyViewHolder... viewID: {itemView?.ID}");

            if (itemView != null)
            {
                itemView.Dispose();
            }
        }
        #endregion

        public QuickSettingItemData GetData(int iGroupIndex, int iItemIndex)
        {
            return this.lstData[iGroupIndex][iItemIndex];
        }

        public override string GetTitleText(int iGroupIndex)
        {
            return ResourceSettingHelper.Text("TV_SID_EDEN_QUICK_SETTINGS");
        }

        /// <summary>
        /// Group 0 shows a divider after every item except the last; with 5 items, indices 0 to 3
        /// return true and 4 returns false. Other groups have none.
        /// </summary>
        public override bool IsNeedItemDivider(int iGroupIndex, int iItemIndex)
        {
            return (iGroupIndex == 0) ? (iItemIndex < this.lstData[iGroupIndex].Count - 1) : false;
        }

        public void InsertData(int iGroupIndex, int iItemIndex, QuickSettingItemData data)
        {
            this.lstData[iGroupIndex].Insert(iItemIndex, data);

            this.NotifyDataInserted(iGroupIndex, iItemIndex, 1);
        }

        /// <summary>
        /// An out-of-range item index is ignored with no notification.
        /// </summary>
        public void UpdateData(int iGroupIndex, int iItemIndex, QuickSettingItemData data)
        {
            if (iItemIndex < 0 || iItemIndex >= this.GetItemCount(iGroupIndex))
            {
                return;
            }

            this.lstData[iGroupIndex][iItemIndex] = data;

            this.NotifyDataChanged(iGroupIndex, iItemIndex, 1);
        }

        /// <summary>
        /// Indexes are not checked, so invalid ones throw from List. The item is removed before it
        /// is reinserted, so iToIndex counts positions after removal; for example, [A,B,C] moving 0
        /// to 1 gives [B,A,C].
        /// </summary>
        public void MoveData(int iGroupIndex, int iFromIndex, int iToIndex)
        {
            var oTempData = this.lstData[iGroupIndex][iFromIndex];
            this.lstData[iGroupIndex].RemoveAt(iFromIndex);
            this.lstData[iGroupIndex].Insert(iToIndex, oTempData);

            this.NotifyDataMoved(iGroupIndex, iFromIndex, iToIndex);
        }

        /// <summary>
        /// The call is ignored when the range runs past the group. For example, with 5 items, start
        /// 3 and count 3 gives 6 &gt; 5, so nothing is removed or notified.
        /// </summary>
        public void RemoveData(int iGroupIndex, int iFromIndex, int iRemoveCount)
        {
            if (iFromIndex < 0 || (iFromIndex + iRemoveCount) > this.GetItemCount(iGroupIndex))
            {
                return;
            }

            this.lstData[iGroupIndex].RemoveRange(iFromIndex, iRemoveCount);

            this.NotifyDataRemoved(iGroupIndex, iFromIndex, iRemoveCount);
        }

        /// <summary>
        /// Empties the old outer list, then a fresh one wraps datas as the only group, and the list
        /// is told to reload everything.
        /// </summary>
        public void ResetData(List<QuickSettingItemData> datas)
        {
            // Clear Old Data
            this.lstData.Clear();
            // And Insert New Data
            this.lstData = new List<List<QuickSettingItemData>>() { datas };
            this.NotifyDataReset();
        }

        /// <summary>
        /// Every item reports 28 by 28 units, whatever its position or state.
        /// </summary>
        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            return new UnitSize(28, 28);
        }
    }
}
