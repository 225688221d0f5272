/*
 * Adapts lists of device models into the tiles of a grouped list: the list calls OnCreateItemView
 * to build a single-line text tile and OnBindItemView to fill it from the MCDeviceModel at a group
 * and item position, while GetGroupCount and GetItemCount size it from the nested mDatas lists.
 * The required size passed to the flat-list constructor is held in totalSize and checked against
 * each device's scaled available space, so a device that cannot hold it is shown disabled.
 * ResetData swaps in a new single group and keeps that size.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using System.Collections.Generic;
using Tizen.TV.System;

namespace Tizen.TV.Service.MyContents
{
    public class DeviceListBridge : Bridge
    {
        /// <summary>
        /// Size a device must offer for its tile to stay enabled; it stays 0 when the grouped
        /// constructor is used.
        /// </summary>
        long totalSize;

        /// <summary>
        /// The outer list holds groups and each inner list holds the items of one group; an entry
        /// that is not an MCDeviceModel is skipped when binding.
        /// </summary>
        List<List<object>> mDatas = null;
        public DeviceListBridge(List<List<object>> datas)
        {
            mDatas = datas;
        }

        public DeviceListBridge(List<object> lists,long selectSize)
        {
            MCLogger.E("selectSize = "+selectSize);
            mDatas = new List<List<object>>() { lists };
            totalSize = selectSize;
        }

        /// <summary>
        /// Replaces every group with the given list as the only group and leaves totalSize
        /// unchanged, then signals the reset through NotifyDataReset.
        /// </summary>
        public void ResetData(List<object> lists)
        {
            MCLogger.E("");
            mDatas = new List<List<object>>() { lists };
            NotifyDataReset(true);
        }

        public override Component OnCreateItemView(string viewType)
        {
            TextTileSingleLine item = new TextTileSingleLine("C_TextTileSingleLine_03", true);
            item.WidthResizePolicy = ResizePolicyType.FillToParent;
            item.UnitSizeHeight = MCOSDDefines.POPUP_RIGHT_ITEM_HEIGHT;
            item.Focusable = true;
            return item;
        }
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            MCLogger.E("groupIndex = " + groupIndex + ", itemIndex = " + itemIndex);

            if (itemView == null)
            {
                MCLogger.E("itemView is null, return");
                return;
            }

            // Reads the item from the group that is passed; the constructors that take a flat
            // list build just one group.
            object data = mDatas[groupIndex][itemIndex];
            MCDeviceModel device = data as MCDeviceModel;
            if (device == null)
            {
                MCLogger.E("device is null, return");
                return;
            }

            TextTileSingleLine textItemView = itemView as TextTileSingleLine;
            if (textItemView == null)
            {
                MCLogger.E("textItemView is null, return");
                return;
            }
            textItemView.Name = "DeviceListItem " + itemIndex;

            View mainImage = textItemView.GetElement("MainImage") as View;
            // The tile's main image element is hidden when the tile has one; the null-conditional
            // call skips it when it does not.
            mainImage?.Hide();

            textItemView.MainText = device.DisplayName;
            textItemView.SubText1 = MCUtility.GetInstance().ConvertSizeToText(device.AvailableSize * 1024) + " "
                                       + TextResources.TextResources.Resources.COM_TV_SID_AVAILABLE_UPPER;
            MCLogger.E("list item obj.MainText: " + textItemView.MainText);
            MCLogger.E("list item device available size obj.SubText1: " + textItemView.SubText1);

            // Both the sub text and this check use AvailableSize times 1024: AvailableSize 500
            // gives 512000, so totalSize 600000 disables the tile and 400000 enables it, and equal
            // values stay enabled.
            if (totalSize > device.AvailableSize * 1024)
            {
                textItemView.Disabled = true;
                MCLogger.E("select size is larger then available size, state is disabled");
            }
            else
            {
                textItemView.Disabled = false;
                MCLogger.E("select size is in available size, state is enable");
            }
            
           
            MCLogger.E("end");
        }

        public override int GetGroupCount()
        {
            return mDatas.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            return mDatas[groupIndex].Count;
        }

        public object GetData(int groupIndex, int itemIndex)
        {
            MCLogger.E("groupIndex = " + groupIndex + ", itemIndex = " + itemIndex);
            // Returns null for a negative group or item index; otherwise it returns the stored
            // object without casting it.
            if (groupIndex < 0 || itemIndex < 0)
            {
                MCLogger.E("invalid index");
                return null;
            }
            object data = mDatas[groupIndex][itemIndex];

            return data;
        }

        public override void OnDestroyItemView(Component tile)
        {
            if (tile != null)
            {
                tile.Dispose();
                tile = null;
            }
        }
    }//End class DeviceListBridge
}
