/*
 * Supplies a grouped list component with rows that each show one title string. The bridge keeps
 * lists of ListItemData per group. Each add, insert, remove, update or reset first changes that
 * backing data and then notifies the base Bridge, so the component rereads counts and rows. The
 * component calls OnCreateItemView to build a tile, OnBindItemView to write a title into it, and
 * OnDestroyItemView to dispose it.
 */
using System;
using System.Collections.Generic;
using CSAccount.Common_Util;
using Tizen.TV.FLUX.Component;

namespace TermsAndPPPage.Models
{
    /// <summary>
    /// Holds one row title, set once in the constructor and read-only afterwards.
    /// </summary>
    public class ListItemData
    {
        private readonly string str;
        public ListItemData(string title)
        {
            str = title;
        }
        public string TitleString
        {
            get { return str; }
        }
    }

    public class ObjectCheckerUtil
    {

        /// <summary>
        /// Returns its argument unchanged so it can wrap an expression inline, and throws a plain
        /// Exception when the argument is null.
        /// </summary>
        public static T CheckElementNull<T>(T obj)
        {
            if (obj == null)
            {
                throw new Exception("Compoenent object is null");
            }
            return obj;
        }
    }

    public class ListVBridge : Bridge
    {
        /// <summary>
        /// The outer list holds the groups and each inner list holds the rows of one group. Every
        /// groupIndex indexes the outer list, so a group that does not exist throws from the list
        /// indexer. The first constructor keeps the caller's outer list by reference, so later
        /// changes here are visible to that caller.
        /// </summary>
        private readonly List<List<ListItemData>> mDatas;

        internal bool ItemDividerEnabled { get; set; }
        internal bool LastItemDividerEnabled { get; set; }

        public ListVBridge(List<List<ListItemData>> datas)
        {
            ItemDividerEnabled = true;
            LastItemDividerEnabled = true;
            mDatas = datas;
        }

        /// <summary>
        /// Wraps a single flat list as group 0.
        /// </summary>
        public ListVBridge(List<ListItemData> datas)
        {
            ItemDividerEnabled = true;
            LastItemDividerEnabled = true;
            mDatas = new List<List<ListItemData>>() { datas };
        }

        public void AddData(int groupIndex, ListItemData data)
        {
            mDatas[groupIndex].Add(data);
            base.NotifyDataAdded(groupIndex, 1);
        }

        public void AddData(int groupIndex, List<ListItemData> datas)
        {
            mDatas[groupIndex].AddRange(datas);
            base.NotifyDataAdded(groupIndex, datas.Count);
        }

        public void InsertData(int groupIndex, int toIndex, ListItemData data)
        {
            mDatas[groupIndex].Insert(toIndex, data);
            base.NotifyDataInserted(groupIndex, toIndex, 1);
        }

        /// <summary>
        /// With 5 rows, fromIndex 3 and removeNum 2 passes because 3 + 2 = 5, while removeNum 3
        /// returns silently and sends no notification.
        /// </summary>
        public void RemoveData(int groupIndex, int fromIndex, int removeNum)
        {
            if ((fromIndex < 0) || (fromIndex + removeNum > GetItemCount(groupIndex)))
            {
                return;
            }

            mDatas[groupIndex].RemoveRange(fromIndex, removeNum);
            base.NotifyDataRemoved(groupIndex, fromIndex, removeNum);
        }

        /// <summary>
        /// An index outside 0 to count - 1 is ignored without notifying, so the view keeps its
        /// current row.
        /// </summary>
        public void UpdateData(int groupIndex, int index, ListItemData data)
        {
            if ((index < 0) || (index >= GetItemCount(groupIndex)))
            {
                return;
            }

            mDatas[groupIndex][index] = data;
            base.NotifyDataChanged(groupIndex, index, 1);
        }

        /// <summary>
        /// Drops every existing group and leaves exactly one group, the given list, followed by a
        /// full reset notification.
        /// </summary>
        public void ResetData(List<ListItemData> datas)
        {
            mDatas.Clear();
            mDatas.Add(datas);
            base.NotifyDataReset();
        }

        /// <summary>
        /// Any item index below the group's row count gets a divider, so every existing row,
        /// including the last, has one.
        /// </summary>
        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            if (itemIndex < GetItemCount(groupIndex))
            {
                return true;
            }
            return false;
        }

        internal bool GroupDividerEnabled { get; set; }

        /// <summary>
        /// The viewType is only logged, so every row uses the same tile kind. The sub-text and
        /// image elements are hidden when found, which leaves only the main text visible.
        /// </summary>
        public override Component OnCreateItemView(string viewType)
        {
            SSOLogger.Info("OnCreateViewHolder... viewType: " + viewType);

            TextTileSingleLine itemComp = new TextTileSingleLine("C_TextTileSingleLine_02");
            itemComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;

            var subText1 = itemComp.GetElement("SubText1") as Component;
            if (subText1 != null)
            {
                subText1.Hide();
            }
            var mainImage = itemComp.GetElement("MainImage") as Component;
            if (mainImage != null)
            {
                mainImage.Hide();
            }

            itemComp.Focusable = true;
            return itemComp;
        }

        /// <summary>
        /// Reads the row by group and item index. A view that is not a TextTileSingleLine is left
        /// untouched.
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            SSOLogger.Info(string.Format("OnBindItemView... groupIndex: {0}, itemIndex: {1}", groupIndex, itemIndex));

            var data = mDatas[groupIndex][itemIndex];

            TextTileSingleLine comp = itemView as TextTileSingleLine;
            if (comp != null)
            {
                ObjectCheckerUtil.CheckElementNull(comp);
                comp.MainText = data.TitleString;
                comp.UnitSizeHeight = 10;
            }
        }

        /// <summary>
        /// The null-conditional calls let a null tile be logged without an ID and skipped instead
        /// of disposed.
        /// </summary>
        public override void OnDestroyItemView(Component tile)
        {
            SSOLogger.Info("OnDestroyViewHolder... viewID:" + tile?.ID);
            tile?.Dispose();
        }

        public override int GetItemCount(int groupIndex)
        {
            return mDatas[groupIndex].Count;
        }

        /// <summary>
        /// The component is told there is exactly one group, so it asks only for group 0.
        /// </summary>
        public override int GetGroupCount()
        {
            return 1;
        }
    }
}
