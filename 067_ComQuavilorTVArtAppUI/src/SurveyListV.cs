/*
 * Shows survey options as single-line text tiles where any number may be checked. SetChecked flips
 * one option's Check flag and asks the bridge to update that row, and GetCheckedItem collects the
 * Survey of every checked option in list order. Binding copies OptionName and Check onto each tile
 * and keeps the focused scale at 1, so focus does not enlarge the tile.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.Constants;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;
using Tizen.TV.Service.SourceList;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class SurveyListV : ListVBase
    {
        public SurveyListV(DataManagement.Category categoryInfo, List<object> list, string title = "")
            : base(categoryInfo, list, title)
        {
            Padding = new Extents(3, 3, 3, 0);
            UnitSize = new UnitSize(115, 60);
            bridge = new ListBridge(categoryInfo, list, typeof(SurveyListV), title);
            ThemeBackgroundColorChip = "CC_Basic105";
            SetBridge(bridge);
            AutoFocusEnabled = false;
            SetItemBindAction();
            SetItemFocusGainedAction();
            SetItemFocusLostAction();
        }

        public override void OnItemBindAction(ListBridge.ItemBindData data)
        {
            int itemIndex = data.ItemIndex;
            TextTileSingleLine itemview = data.ItemView as TextTileSingleLine;
            ArtLog.E($"OnItemBindAction. index : {itemIndex} datalist size : {dataList.Count}");
            SurveyListVItemData itemData = dataList[itemIndex] as SurveyListVItemData;
            if (itemview != null)
            {
                itemview.MainText = itemData?.Survey?.OptionName;
                // A row of another type or without data shows as unchecked.
                itemview.Checked = itemData?.Check ?? false;
                itemview.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1f,1f,1f));
            }
        }

        public override void OnItemFocusGainedAction(object itemView)
        {
            (itemView as ImageTileBottom)?.RaiseToTop();
        }

        public override void OnItemFocusLostAction(object itemView)
        {
        }

        /// <summary>
        /// Unlike CouponListV this toggle has no exclusivity: calling it twice on the same index
        /// restores the original state.
        /// </summary>
        public void SetChecked(int groupIndex, int itemIndex)
        {
            SurveyListVItemData item = dataList[itemIndex] as SurveyListVItemData;
            if (item != null)
            {
                item.Check = !item.Check;
                bridge.UpdateItem(groupIndex, itemIndex);
            }
        }

        public void GetCheckedItem(out List<DataManagement.Survey> list, int groupIndex = 0)
        {
            // A new list is built on each call, so an empty result means nothing is checked.
            list = new List<DataManagement.Survey>();
            foreach (var item in dataList)
            {
                SurveyListVItemData data = item as SurveyListVItemData;
                if (data != null && data.Check)
                {
                    list.Add(data.Survey);
                }
            }
        }
    }
}
