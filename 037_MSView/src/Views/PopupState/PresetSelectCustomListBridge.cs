/*
 * Supplies one group of same-sized channel tiles to the preset popup's list, one per entry in the
 * current channel list. On each bind it copies one channel's title, number, name and icon onto the
 * tile. It also keeps a selected index, so a tile that is bound again shows or hides the current
 * mark to match. The popup updates that index through SetSelectedIndex after a click and replaces
 * the rows through UpdateBridge.
 */
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace MSView.Views.PopupState
{
    /// <summary>
    /// Bridge for PresetChannelSelectPopup list
    /// </summary>
    class PresetSelectCustomListBridge : Bridge
    {
        /// <summary>
        /// Starts empty, so the list shows no items until UpdateBridge supplies rows.
        /// </summary>
        List<PresetSelectChannelData> chDatas;

        const int PRESET_SELECT_CUSTOM_LIST_ITEM_WIDTH = 63;
        const int PRESET_SELECT_CUSTOM_LIST_ITEM_HEIGHT = 16;

        /// <summary>
        /// -1 means no channel is selected, so OnBindItemView hides the mark on every tile until
        /// the popup stores a real index.
        /// </summary>
        int SelectedIndex = -1;

        public PresetSelectCustomListBridge()
        {
            chDatas = new List<PresetSelectChannelData>();
        }

        public override int GetGroupCount()
        {
            return 1;
        }

        public override int GetItemCount(int groupIndex)
        {
            return chDatas.Count;
        }

        /// <summary>
        /// Every item gets the same size, whatever its group, index or state.
        /// </summary>
        public override Tizen.TV.FLUX.UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            Tizen.TV.FLUX.UnitSize itemSize = new Tizen.TV.FLUX.UnitSize(
                PRESET_SELECT_CUSTOM_LIST_ITEM_WIDTH,
                PRESET_SELECT_CUSTOM_LIST_ITEM_HEIGHT);

            return itemSize;
        }

        /// <summary>
        /// itemIndex must be a valid index into chDatas. The mark is set in both directions because
        /// the tile keeps its mark from its last bind; a tile that showed it for index 2 and is
        /// bound to index 5 would keep it otherwise.
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.Info(string.Format("OnBindItemView [itemIndex:{0}] [Channel:{1}] {2}", itemIndex, chDatas[itemIndex].ChannelNumber, chDatas[itemIndex].IconUrl));
            PresetSelectCustomListItem item = itemView as PresetSelectCustomListItem;
            if (item != null)
            {
                item.Name = "Item:" + itemIndex.ToString();
                item.MainText = chDatas[itemIndex].ProgramTitle;
                item.SubText1 = chDatas[itemIndex].ChannelNumber;
                item.SubText2 = chDatas[itemIndex].ChannelName;
                item.MakeIcon(chDatas[itemIndex].IconUrl);
                item.Focusable = true;
                if (SelectedIndex == itemIndex) item.ShowCurrentMark();
                else item.HideCurrentMark();
                item.UpdateLayout();
            }
            else
            {
                FSLogger.Error("something wrong");
            }
        }

        public override Component OnCreateItemView(string viewType)
        {
            FSLogger.Info("OnCreateViewHolder... viewType: " + viewType);
            // Every viewType yields the same tile class, which OnBindItemView casts to; any other
            // component would fall into its error branch.
            return new PresetSelectCustomListItem();
        }

        public override void OnDestroyItemView(Component itemView)
        {
            FSLogger.Info(string.Format("OnDestroyViewHolder... viewID: {0}", (itemView as View)?.ID));
            if (itemView != null)
            {
                itemView.Dispose();
            }
        }

        /// <summary>
        /// Stores the caller's list itself, not a copy, and leaves SelectedIndex unchanged;
        /// NotifyDataReset makes the list rebind from the new rows.
        /// </summary>
        public void UpdateBridge(List<PresetSelectChannelData> list)
        {
            chDatas = list;
            NotifyDataReset();
        }

        public PresetSelectChannelData GetChannelDataAt(int index)
        {
            return chDatas[index];
        }

        /// <summary>
        /// Only records the index; marks on tiles already shown are switched by the popup's
        /// ChangeSelectedIndex.
        /// </summary>
        public void SetSelectedIndex(int index) { SelectedIndex = index; }
        public int GetSelectedIndex() { return SelectedIndex; }

    }
}
