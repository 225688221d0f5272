/*
 * Shows a vertical strip of alphabet cards whose entries come from allAlphabetList, while
 * artistAlphabetList decides which of them are enabled. The constructor fixes the layout and
 * scrolling behaviour, installs an AlphabetListVBridge and registers OnItemBindAction on it, so
 * each AlphabetCard is filled from the matching AlphabetListVItemData. Callers read the selected
 * position with GetCurrentSelectedIndex and change it through UpdateItem, which edits the item
 * data and asks the bridge to update that one row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;
using Tizen.TV.Service.SourceList;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class AlphabetListV : ListVBase
    {
        /// <summary>
        /// Letters that have artists; a bound entry absent from this list is shown as a disabled
        /// card.
        /// </summary>
        private List<string> artistAlphabetList;

        public AlphabetListV(DataManagement.Category categoryInfo, List<string> artistAlphabetList, List<object> allAlphabetList)
            : base(categoryInfo, allAlphabetList, "")
        {
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;

            RowGap = 0;
            ItemDividerGap = 0;
            PushedBackEnabled = false;
            BounceBackEnabled = false;
            ScrollBarEnable = false;
            Padding = new Extents(0, 0, 0, 0);
            ExpandingClippingArea = new ListBase.ClippingArea()
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(1, 1, 1, 1)
            };

            this.artistAlphabetList = artistAlphabetList;

            // The bridge must be assigned before SetItemBindAction, because that call registers
            // the callback through the bridge field and does nothing while it is null.
            bridge = new AlphabetListVBridge(categoryInfo, allAlphabetList, typeof(AlphabetListV));
            SetBridge(bridge);
            SetItemBindAction();

        }

        public override void OnItemBindAction(ListBridge.ItemBindData data)
        {
            int itemIndex = data.ItemIndex;
            AlphabetCard itemview = data.ItemView as AlphabetCard;
            if (dataList == null || dataList.Count <= itemIndex)
            {
                ArtLog.E($"dataList is null or itemIndex error!:{itemIndex}");
                return;
            }

            AlphabetListVItemData itemData = dataList[itemIndex] as AlphabetListVItemData;
            if (itemData != null && itemview != null)
            {
                ArtLog.E($"OnItemBindAction. index : {itemIndex}, text:{itemData.Alphabet}, datalist size : {dataList.Count}, {artistAlphabetList.Contains(itemData.Alphabet)}");
                // Focused cards scale to 1.2 in X and Y, leaving Z at 1.
                itemview.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.2f, 1.2f, 1f));
                itemview.AlphabetText = itemData.Alphabet;
                // Contains uses the default string equality, an ordinal case-sensitive match, so
                // "a" here does not enable an entry "A".
                if (!artistAlphabetList.Contains(itemData.Alphabet))
                {
                    ArtLog.E("Disabled text:" + itemData.Alphabet);
                    itemview.Disabled = true;
                }

                if (itemData.Selected)
                {
                    ArtLog.E("Selected text:" + itemData.Alphabet);
                    itemview.Selected = true;
                }
                else
                {
                    itemview.Selected = false;
                }
            }
        }

        public void GetCurrentSelectedIndex(out int index)
        {
            // FindIndex yields -1 when no entry is selected; entries that are not
            // AlphabetListVItemData count as unselected.
            index = dataList.FindIndex(x => (x as AlphabetListVItemData)?.Selected ?? false);
        }

        public void UpdateItem(int index, bool selected)
        {
            ArtLog.E($"index: {index}, selected: {selected}");
            // Out-of-range indices are ignored entirely; an in-range entry of another type skips
            // the flag change but is still passed to the bridge for an update.
            if (index >= 0 && index < dataList.Count)
            {
                AlphabetListVItemData item = dataList[index] as AlphabetListVItemData;
                if (item != null)
                {
                    item.Selected = selected;
                }
                (GetBridge() as ListBridge)?.UpdateItem(0, index);
            }
        }
    }
}
