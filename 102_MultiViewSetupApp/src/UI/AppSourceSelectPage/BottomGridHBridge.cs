/*
 * Gives the bottom grid one group of items, taken from the page context's item data list, and
 * creates BottomGridHItem views and binds each index to its data. When the list is shorter than
 * the number of slots that fit the current orientation, the count is padded and the extra slots
 * are bound as disabled dummy tiles. It also answers index queries for the layout: title lookup,
 * the first and next selectable index, and item titles for speech. UpdateOrientation must be
 * called after rotation to reload the list and recompute the padding.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace MultiViewSetupApp.UI.AppSourceSelectPage
{
    internal class BottomGridHBridge : Bridge
    {
        private List<ItemData> itemDatas;
        /// <summary>
        /// Minimum number of slots reported to the grid. GetMaxItemsInScreen recomputes it every
        /// time the list is reloaded.
        /// </summary>
        private int maxItemCount = 0;

        public BottomGridHBridge()
        {
            FSLogger.Error("BodyAppSouceGridHBridge");
            UpdateItemDataList();
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            return new UnitSize(19, 25);
        }

        public override int GetGroupCount()
        {
            return 1;
        }

        /// <summary>
        /// Returns the larger of the real item count and maxItemCount. For example, 3 items in
        /// landscape give 10 slots, and indexes 3 to 9 become dummies.
        /// </summary>
        public override int GetItemCount(int groupIndex)
        {
            if (itemDatas.Count < maxItemCount)
            {
                return maxItemCount;
            }

            return itemDatas.Count;
        }

        public int GetItemDataCount()
        {
            return itemDatas.Count;
        }

        public void UpdateOrientation()
        {
            UpdateItemDataList();

            NotifyDataReset();
        }

        private void UpdateItemDataList()
        {
            itemDatas = Singleton<AppSourceSelectPageContext>.GetInstance().GetItemDataList();
            maxItemCount = GetMaxItemsInScreen();
        }

        /// <summary>
        /// Repeats the unit widths set in BodyBottomGridLayout.UpdateGridLayout, so the two must
        /// change together.
        /// </summary>
        private int GetCurrentWidth()
        {
            if(Singleton<AutoRotationControl>.GetInstance().GetRotationState() == RotationState.Portrait)
            {
                return 119;
            }

            return 219;
        }

        private void PrintLog()
        {
            itemDatas.ForEach(item => FSLogger.Error(item.title ?? ""));
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.Error($"OnBindItemView[{groupIndex}][{itemIndex}] -  {itemView.Name}");

            var item = itemView as BottomGridHItem;
            if (item != null)
            {
                // Indexes past the real list are padding slots. They get a plain background, no
                // image and no info icon, and cannot be focused.
                if (itemIndex >= itemDatas.Count)
                {
                    item.Name = "Dummy";
                    item.ThemeBackgroundColorChip = "CC_Basic230";
                    item.MainImageResourceURL = null;
                    item.InfoTrayResourceURLList = null;
                    item.Disabled = true;
                    item.Focusable = false;

                    FSLogger.Error("dummy");
                }
                else
                {
                    item.itemData = this.itemDatas[itemIndex];
                    item.SetTitle();
                    item.Name = $"Item{itemIndex}-{itemDatas[itemIndex].title}";

                    item.MainImageResourceURL = itemDatas[itemIndex].focused_icon;
                    

                    // Unselectable items stay visible but are disabled and skipped by focus.
                    if (itemDatas[itemIndex].Selectable == false)
                    {
                        FSLogger.Error($"itemDatas[itemIndex] {itemDatas[itemIndex]} is Selected.");
                        item.Disabled = true;
                        item.Focusable = false;
                    }
                    else
                    {
                        item.Disabled = false;
                        item.Focusable = true;
                    }

                    // Selected items show a check icon in the info tray. The null branch makes
                    // sure a view bound again does not keep an old icon.
                    if (itemDatas[itemIndex].Selected == true)
                    {
                        List<string> infoList = new List<string>();
                        infoList.Add(ResourceUtility.GetCommonResourcePath("i_icon_info_check"));
                        item.InfoTrayResourceURLList = infoList;
                    }
                    else
                    {
                        item.InfoTrayResourceURLList = null;
                    }

                    FSLogger.Error("item.Title:" + item.itemData.title);
                }

                item.UpdateLayout();
            }
            else
            {
                FSLogger.Error("something wrong");
            }
        }

        public override Component OnCreateItemView(string viewType)
        {
            FSLogger.Error("OnCreateItemView - viewType : " + viewType);

            return new BottomGridHItem();
        }

        public override void OnDestroyItemView(Component itemView)
        {
            FSLogger.Error("OnDestroyItemView - " + itemView.Name);

            var item = itemView as BottomGridHItem;
            if (item != null)
            {
                item.Dispose();
            }
        }

        /// <summary>
        /// Looks for the first selectable item from index to the end, then wraps to the start. For
        /// example, with items 0 to 4 where only 1 is selectable, GetNextIndex(3) checks 3 and 4,
        /// then 0 and 1, and returns 1. Returns 0 if no item is selectable.
        /// </summary>
        public int GetNextIndex(int index)
        {
            for (int i = index; i < itemDatas.Count; i++)
            {
                if (itemDatas[i].Selectable == true)
                {
                    return i;
                }
            }

            for(int i = 0; i < index; i++)
            {
                if (itemDatas[i].Selectable == true)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns 0 both when item 0 is the first selectable one and when no item is selectable.
        /// </summary>
        public int GetFirstIndex()
        {
            for (int i = 0; i < itemDatas.Count; i++)
            {
                if (itemDatas[i].Selectable == true)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns an empty string for indexes past the real list, which includes the dummy slots.
        /// </summary>
        public string GetItemName(int currentIndex)
        {
            if (itemDatas.Count > currentIndex)
            {
                return itemDatas[currentIndex].title;
            }
            return "";
        }

        /// <summary>
        /// A title that matches no item falls back to the first selectable item.
        /// </summary>
        public int GetItemIndex(string title)
        {
            var index = itemDatas.FindIndex(item => item.title == title);

            if (index == -1)
            {
                index = GetFirstIndex();
            }

            return index;
        }

        /// <summary>
        /// Subtracts 10 from the width and divides by 20 with integer division: 219 gives 209 / 20
        /// = 10 slots, and 119 gives 109 / 20 = 5.
        /// </summary>
        private int GetMaxItemsInScreen()
        {
            int gridWidth = GetCurrentWidth();
            int result = (gridWidth - 10) / 20;

            FSLogger.Error($"GridWidth[{gridWidth}] : MaxItemCount = {result}");

            return result;
        }
    }
}
