/*
 * Feeds a grid with a single group of items: the constructor sorts the given list in place and
 * wraps that same list as group 0. Each cell is created as an SSOImageTileBottom. Binding hands
 * the item at the group and item index, the cell and the focus callback to the supplied bind
 * action.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFramework.FluxApi;

using static CSAccount.Common_Util.Common_Data;

namespace CSAccount.Common_Util.Widget
{
    public class MyAccountGridVBridge<T> : Bridge
    {
        protected List<List<T>> mDatas = new List<List<T>>();
        protected ActionHandler.FocusHandler focusSetFunc;

        private BinderAction bindeItemAction;
        /// <summary>
        /// A null list leaves the grid with no groups. Sorting uses the default comparer for T, so
        /// T must be comparable or Sort throws.
        /// </summary>
        public MyAccountGridVBridge(List<T> iconInfos, ActionHandler.FocusHandler func, BinderAction bindAction)
        {
            SSOLogger.Start();
            if(iconInfos != null)
            {
                iconInfos.Sort();
                mDatas = new List<List<T>>
                {
                    iconInfos
                };
            }
            
            this.bindeItemAction = bindAction;
            this.focusSetFunc = func;
            SSOLogger.End();
        }

        /// <summary>
        /// Empties the data without notifying the grid of the reset. Because group 0 is the
        /// caller's own list, that list is emptied too.
        /// </summary>
        public void Clear()
        {
            ClearData(false);
        }

        /// <summary>
        /// Every cell reports 31 by 31 units, whatever the index or state.
        /// </summary>
        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            return new UnitSize(31, 31);
        }
        public override Component OnCreateItemView(string viewType)
        {
            return new SSOImageTileBottom(new ImageTileUnitSize(29, 25, 15, 15, 4, 4), SSOImageTile.TILEBOTTOM6, 8);
        }
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            SSOLogger.Start();
            if (itemView is SSOImageTileBottom v)
            {
                T model = mDatas[groupIndex][itemIndex];
                bindeItemAction?.Invoke(model, v, focusSetFunc);
            }
            SSOLogger.End();
        }

        public override void OnDestroyItemView(Component itemView)
        {
            if (itemView is SSOImageTileBottom v)
            {
                v.Dispose();
            }
        }
        public override int GetGroupCount()
        {
            if (mDatas == null)
            {
                return 0;
            }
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
        /// <summary>
        /// True only for 0 up to the group count minus one. With null data the count is 0, so every
        /// index is rejected.
        /// </summary>
        protected bool IsValidGroupIndex(int groupIndex)
        {
            if (0 <= groupIndex && groupIndex < GetGroupCount())
            {
                return true;
            }
            return false;
        }
        private void ClearData(bool notify)
        {
            if (this.mDatas == null)
            {
                return;
            }
            for (int i = 0; i < mDatas.Count; i++)
            {
                mDatas[i].Clear();
            }
            this.mDatas.Clear();

            if(notify)
                NotifyDataReset();
        }
    }


}
