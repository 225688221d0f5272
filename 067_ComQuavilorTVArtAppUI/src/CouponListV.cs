/*
 * Displays coupons as double-line text tiles and keeps at most one coupon checked at a time. The
 * constructor sets the theme colour and padding, creates a plain ListBridge from the same list
 * argument the base class stores as dataList, and registers the bind and focus callbacks.
 * OnItemBindAction copies each CouponListVItemData's title, validity text, Checked and Disabled
 * flags onto its TextTileDoubleLine. SetChecked rewrites those flags and asks the bridge to update
 * the affected rows, and GetCheckedItem returns the chosen entry.
 */
using System.Collections.Generic;
using System.Linq;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.NUI.Components;
using Tizen.NUI.Constants;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;
using Tizen.TV.Service.SourceList;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class CouponListV : ListVBase
    {
        public CouponListV(Category categoryInfo, List<object> list, string title = "")
            : base(categoryInfo, list, title)
        {
            ThemeColor["PlaneColorInternal"].ColorChip = "CC_BG210";
            Padding = new Extents(3, 3, 3, 3);
            // The base class and the bridge are both given the same list argument.
            bridge = new ListBridge(categoryInfo, list, typeof(CouponListV), title);
            SetBridge(bridge);
            AutoFocusEnabled = false;
            SetItemBindAction();
            SetItemFocusGainedAction();
            SetItemFocusLostAction();
        }

        public override void OnItemBindAction(ListBridge.ItemBindData data)
        {
            // Guards against a missing list or missing bind data; each missing part is named in
            // the log.
            if (dataList == null || data == null)
            {
                ArtLog.E($"wrong parameter. " +
                    ((dataList == null) ? ", dataList is null" : "") +
                    ((data == null) ? ", data is null" : ""));
                return;
            }
            // Indexes at or beyond dataList.Count are logged and leave the tile untouched.
            if (data.ItemIndex >= dataList.Count)
            {
                ArtLog.E($"wrong index, data = " + data.ItemIndex.ToString() + "dataList = " + dataList.Count.ToString());
                return;
            }
            int itemIndex = data.ItemIndex;
            TextTileDoubleLine itemview = data.ItemView as TextTileDoubleLine;
            CouponListVItemData itemData = dataList[itemIndex] as CouponListVItemData;
            ArtLog.E($"OnItemBindAction. index : {itemIndex}, Checked : {itemData?.Checked}, Disabled : {itemData?.Disabled}, datalist size : {dataList.Count}");
            if (itemview != null)
            {
                itemview.MainText = itemData?.Title();
                itemview.SubText1 = itemData?.AvailiableDate();
                // A row of another type leaves itemData null, so the tile gets null texts and
                // false flags instead of throwing.
                itemview.Checked = itemData?.Checked ?? false;
                itemview.Disabled = itemData?.Disabled ?? false;
                itemview.UpdateLayout();
            }
        }

        /// <summary>
        /// Raises the focused tile above its siblings in drawing order.
        /// </summary>
        public override void OnItemFocusGainedAction(object itemView)
        {
            (itemView as TextTileDoubleLine)?.RaiseToTop();
        }

        public override void OnItemFocusLostAction(object itemView)
        {
        }

        /// <summary>
        /// Single-choice toggle: picking an item checks it and disables the other rows, and picking
        /// the checked item again clears the choice and enables all rows. With three rows and none
        /// checked, SetChecked(0, 1) checks row 1 and disables rows 0 and 2; SetChecked(0, 2) then
        /// unchecks and disables row 1 and checks and enables row 2; SetChecked(0, 2) again clears
        /// every check and enables all three rows.
        /// </summary>
        public void SetChecked(int groupIndex, int itemIndex)
        {
            // only select one
            // if current item [i] is checked, others must not be checked
            int checkedItemIndex = dataList.FindIndex(x =>
            {
                CouponListVItemData item = x as CouponListVItemData;
                if ((item != null) && item.Checked)
                {
                    return true;
                }
                return false;
            });

            // No row is checked yet, so every row is rewritten and updated, leaving all but
            // itemIndex disabled.
            if (checkedItemIndex < 0) //not exist
            {
                for (int i = 0; i < dataList.Count; i++)
                {
                    CouponListVItemData item = dataList[i] as CouponListVItemData;
                    if (item != null)
                    {
                        if (itemIndex == i)
                        {
                            item.Checked = true;
                            item.Disabled = false;
                        }
                        else
                        {
                            item.Checked = false;
                            item.Disabled = true;
                        }
                        bridge.UpdateItem(groupIndex, i);
                    }
                }
            }
            else if (checkedItemIndex == itemIndex)
            {
                // Picking the checked row again unchecks it and re-enables every row.
                for (int i = 0; i < dataList.Count; i++)
                {
                    CouponListVItemData item = dataList[i] as CouponListVItemData;
                    if (item != null)
                    {
                        item.Checked = false;
                        item.Disabled = false;
                        bridge.UpdateItem(groupIndex, i);
                    }
                }
            }
            else
            {
                // Switching the choice touches only the old and new rows, relying on the other
                // rows having been disabled when the first choice was made.
                CouponListVItemData checkedItem = dataList[checkedItemIndex] as CouponListVItemData;
                if (checkedItem != null)
                {
                    checkedItem.Checked = false;
                    checkedItem.Disabled = true;
                    bridge.UpdateItem(groupIndex, checkedItemIndex);
                }
                CouponListVItemData currItem = dataList[itemIndex] as CouponListVItemData;
                if (currItem != null)
                {
                    currItem.Checked = true;
                    currItem.Disabled = false;
                    bridge.UpdateItem(groupIndex, itemIndex);
                }
            }
        }

        /// <summary>
        /// Returns the first checked entry in list order, or null when none is checked.
        /// </summary>
        public object GetCheckedItem()
        {
            foreach (var item in dataList)
            {
                CouponListVItemData data = item as CouponListVItemData;
                if (data != null && data.Checked)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
