/*
 * Adapts grouped data to a FLUX grid, where each group is a list of item objects. The grid asks
 * this bridge for counts, view types and sizes, creates card views through OnCreateItemView, and
 * fills them by calling back the bind action set by the owning grid. Index checks make
 * out-of-range lookups return null or zero, and skip binding instead of throwing. ResetData swaps
 * the data and tells the grid to rebuild.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Handed to the bind action, pairing the reusable card view with the position whose data it
    /// must now show.
    /// </summary>
    public class CardGridItemBindData
    {
        public Component Card { get; set; }
        public int GroupIndex { get; set; }
        public int ItemIndex { get; set; }

        public CardGridItemBindData(Component card, int groupIndex, int itemIndex)
        {
            Card = card;
            GroupIndex = groupIndex;
            ItemIndex = itemIndex;
        }
    }

    public class CardGridVBridge : Tizen.TV.FLUX.Component.Bridge
    {
        private List<List<object>> mDatas;
        /// <summary>
        /// The grid class this bridge serves; view creation and sizing branch on it.
        /// </summary>
        private readonly Type type;
        private Action<CardGridItemBindData> itemBindAction;
        private Action<object> itemFocusGainedAction;
        private Action<object> itemFocusLostAction;

        public CardGridVBridge(List<List<object>> datas, Type type)
        {
            mDatas = datas;
            this.type = type;
        }

        /// <summary>
        /// Wraps a flat list as the single group 0.
        /// </summary>
        public CardGridVBridge(List<object> datas, Type type)
        {
            mDatas = new List<List<object>>();
            mDatas.Add(datas);
            this.type = type;
        }

        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            // The item view type is chosen by the data's class: FolderGridVItemData gets
            // "FolderCard", and anything else gets the base view type.
            if (mDatas[groupIndex][itemIndex] is FolderGridVItemData)
            {
                return "FolderCard";
            }
            else
            {
                return base.GetItemViewType(groupIndex, itemIndex);
            }
        }

        public override Component OnCreateItemView(string viewType)
        {
            // viewType is not consulted here; only a FolderGridV owner gets a FolderCard, and any
            // other owner type throws.
            if (type == typeof(FolderGridV))
            {
                ArtLog.E("FolderCard");
                var card = new FolderCard();
                return card;
            }
            else
            {
                throw new Exception($"not support type! {type}");
            }
        }

        public void SetItemBindAction(Action<CardGridItemBindData> action)
        {
            itemBindAction = action;
        }

        public void SetItemFocusGainedAction(Action<object> action)
        {
            itemFocusGainedAction = action;
        }

        public void SetItemFocusLostAction(Action<object> action)
        {
            itemFocusLostAction = action;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return;
            }
            itemBindAction?.Invoke(new CardGridItemBindData(itemView, groupIndex, itemIndex));
        }

        public override void OnDestroyItemView(Component tile)
        {
            if (tile != null)
            {
                tile.Dispose();
            }
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            if (type != typeof(FolderGridV))
            {
                ArtLog.E($"not define type: {type}. need to check!");
            }
            // Every item gets a 42 by 60 unit size, whatever its position or state; other grid
            // types are only logged.
            return new UnitSize(42, 60);
        }

        public override void OnViewAttachedToWindow(Component itemView)
        {
            ArtLog.I($"+++++++++++++++++++itemView: " + itemView?.Name);
        }

        public override void OnViewDetachedFromWindow(Component itemView)
        {
            ArtLog.I($"------------------itemView: " + itemView?.Name);
        }

        public override int GetGroupCount()
        {
            return mDatas.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return 0;
            }

            return mDatas[groupIndex].Count;
        }

        public object GetItemData(int groupIndex, int itemIndex)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                ArtLog.E($"invalid index error! groupIndex({groupIndex}), itemIndex({itemIndex})");
                return null;
            }
            else
            {
                return mDatas[groupIndex][itemIndex];
            }
        }

        /// <summary>
        /// ClearData empties the old outer list and each inner list in place before the new data is
        /// taken, so lists given earlier must not be reused by their owner.
        /// </summary>
        public void ResetData(List<List<object>> datas)
        {
            ClearData(false);
            mDatas = datas;
            NotifyDataReset();
        }

        /// <summary>
        /// After clearing, exactly one group remains: the given list. NotifyDataReset is called
        /// here rather than by ClearData, so the grid is told once, after the new data is in place.
        /// </summary>
        public void ResetData(List<object> datas)
        {
            ClearData(false);
            mDatas.Add(datas);
            NotifyDataReset();
        }

        protected bool IsValidGroupIndex(int groupIndex)
        {
            if (groupIndex >= 0 && groupIndex < mDatas.Count)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Valid when the group exists and 0 &lt;= itemIndex &lt; that group's count; with one
        /// group of 3 items, (0,2) passes while (0,3) or (1,0) fails.
        /// </summary>
        protected bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            if (IsValidGroupIndex(groupIndex) && itemIndex >= 0 && itemIndex < mDatas[groupIndex].Count)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void ClearData(bool notify)
        {
            for (int i = 0; i < mDatas.Count; i++)
            {
                mDatas[i].Clear();
            }
            mDatas.Clear();

            if (notify)
            {
                NotifyDataReset();
            }
        }
    }
}
