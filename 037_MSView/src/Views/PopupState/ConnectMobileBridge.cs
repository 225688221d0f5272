/*
 * Supplies a grouped list of discovered mobile devices to a list component through the Bridge
 * callbacks. Devices live in a list of groups, and it starts with exactly one empty group. AddData
 * matches an incoming device by unique id: a match updates its name and address, and anything else
 * is appended, with a change or add notification sent either way so the list refreshes. The list
 * component then asks for group and item counts, builds tiles in OnCreateItemView, fills each tile
 * with the device name in OnBindItemView and disposes it in OnDestroyItemView. ResetData goes back
 * to a single empty group.
 */
using System.Collections.Generic;
using System;
using Tizen;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace MSView.Views.PopupState
{
    /// <summary>
    /// One device entry: name and address can be rewritten in place, while the unique id is fixed
    /// at construction and is the only field used to recognise the same device again.
    /// </summary>
    public class DeviceListItemData
    {
        private string name;
        private string address;
        private string deviceID;

        public DeviceListItemData(string deviceName, string deviceAddress, string deviceUniqueId)
        {
            name = deviceName;
            address = deviceAddress;
            deviceID = deviceUniqueId;
        }
        public string Name
        {
            set
            {
                name = value;
            }
            get
            {
                return name;
            }
        }
        public string Address
        {
            set
            {
                address = value;
            }
            get
            {
                return address;
            }
        }
        public string UniqueId
        {
            get
            {
                return deviceID;
            }
        }
    }

    public class ConnectMobileBridge : Bridge
    {
        /// <summary>
        /// Outer index is the group, inner index is the item; no method here checks bounds, so
        /// callers must pass a groupIndex below GetGroupCount().
        /// </summary>
        private List<List<DeviceListItemData>> mobileDeviceList;

        /// <summary>
        /// Size of every item in units, returned by GetItemSize for all groups, indexes and states
        /// alike.
        /// </summary>
        private const int TEXT_TILE_SINGLE_LINE_WIDTH = 49;
        private const int TEXT_TILE_SINGLE_LINE_HEIGHT = 10;

        public ConnectMobileBridge() : base()
        {
            mobileDeviceList = new List<List<DeviceListItemData>>() { new List<DeviceListItemData>() };
        }

        /// <summary>
        /// Linear scan of one group for an entry with the same unique id; on a match it overwrites
        /// a changed address or name, reports item i as changed and returns true, otherwise false.
        /// </summary>
        private bool CheckDeviceList(int groupIndex, string mobileDeviceName, string mobileDeviceAddress, string deviceUniqueId)
        {
            for (int i = 0; i < mobileDeviceList[groupIndex].Count; ++i)
            {
                if(mobileDeviceList[groupIndex][i].UniqueId == deviceUniqueId)
                {
                    if(mobileDeviceList[groupIndex][i].Address != mobileDeviceAddress)
                    {
                        FSLogger.Error("Modile address is changed from " + mobileDeviceList[groupIndex][i].Address + " to " + mobileDeviceAddress);
                        mobileDeviceList[groupIndex][i].Address = mobileDeviceAddress;
                    }
                    if(mobileDeviceList[groupIndex][i].Name != mobileDeviceName)
                    {
                        FSLogger.Error("Modile name is changed from " + mobileDeviceList[groupIndex][i].Name + " to " + mobileDeviceName);
                        mobileDeviceList[groupIndex][i].Name = mobileDeviceName;
                    }
                    // Sent even when neither field changed, so a device announced again is still
                    // rebound.
                    NotifyDataChanged(groupIndex, i, 1);
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Re-adding a known id never creates a duplicate; adding id "A" as "Phone" and then as
        /// "Phone2" leaves one item named "Phone2".
        /// </summary>
        public void AddData(int groupIndex, string mobileDeviceName, string mobileDeviceAddress, string deviceUniqueId)
        {
            FSLogger.Error("AddData : " + mobileDeviceName);
            if(CheckDeviceList(groupIndex, mobileDeviceName, mobileDeviceAddress, deviceUniqueId))
            {
                FSLogger.Error("It is currently in the list.");
                return;
            }

            mobileDeviceList[groupIndex].Add(new DeviceListItemData(mobileDeviceName, mobileDeviceAddress, deviceUniqueId));
            // The new item is appended, so the add is reported as one item at the end of the
            // group.
            NotifyDataAdded(groupIndex, 1);
        }

        /// <summary>
        /// Replaces the groups with one new empty group rather than zero, so group 0 stays valid
        /// for AddData after a reset.
        /// </summary>
        public void ResetData()
        {
            mobileDeviceList.Clear();
            mobileDeviceList = new List<List<DeviceListItemData>>() { new List<DeviceListItemData>() };

            NotifyDataReset();
        }

        /// <summary>
        /// viewType only reaches the log; every item gets the same tile, with a PNG image on Tizen
        /// Lite and SVG otherwise, and SubText1 hidden so only the main text shows.
        /// </summary>
        public override Component OnCreateItemView(string viewType)
        {
            //Set TextTile template
            TextTileSingleLine tile = new TextTileSingleLine("C_TextTileSingleLine_02", true);
            tile.Name = "Item";
            tile.Focusable = true;
            tile.UnitSizeHeight = 9;
            tile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fit;
            tile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            tile.MainImageResourceURL = ResourceUtility.GetResourcePath(
                "com.quavilor.tv.multiscreen", "multiview_img_preset_mobile" +
                (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
            TextBox subText1 = tile.GetElement("SubText1") as TextBox;
            if (subText1 != null)
            {
                subText1.Hide();
            }
            //Set component area padding
            tile.ComponentAreaUnitSize = new UnitSize(4, 4);

            //Tile will be released OnDestroyViewHolder. You don't need to release it.
            FSLogger.Info($"OnCreateViewHolder... viewType: {viewType} viewID: {tile?.ID}");

            return tile;
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            return new UnitSize(TEXT_TILE_SINGLE_LINE_WIDTH, TEXT_TILE_SINGLE_LINE_HEIGHT);
        }

        /// <summary>
        /// Only the device name is shown; if itemView is not a TextTileSingleLine it is left
        /// unchanged.
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.Info($"OnBindItemView... groupIndex: {groupIndex}, itemIndex: {itemIndex}");

            //You can edit itemView and editted itemView will affect to created item.
            DeviceListItemData deviceIndex = mobileDeviceList[groupIndex][itemIndex];
            TextTileSingleLine tile = itemView as TextTileSingleLine;
            if (tile != null)
            {
                tile.MainText = deviceIndex.Name;
            }
        }

        public override void OnDestroyItemView(Component tile)
        {
            Log.Fatal("TV.FLUX.Example", $"OnDestroyViewHolder... viewID: {tile?.ID}");

            //Tile will be released OnDestroyViewHolder
            if (tile != null)
            {
                tile.Dispose();
            }
        }

        public override int GetGroupCount()
        {
            return mobileDeviceList.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            return mobileDeviceList[groupIndex].Count;
        }

        /// <summary>
        /// Titles appear only when there are two or more groups, e.g. group 1 is titled "Group1";
        /// with a single group the title is null.
        /// </summary>
        public override string GetTitleText(int groupIndex)
        {
            if(mobileDeviceList.Count <= 1)
            {
                return null;
            }
            return "Group" + groupIndex.ToString();
        }

        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            //Use Divider Tile
            return true;
        }

        public override bool IsNeedGroupDivider(int groupIndex)
        {
            return false;
        }

        /// <summary>
        /// Returns the stored object itself, so changing its Name or Address edits the list without
        /// any change notification.
        /// </summary>
        public DeviceListItemData GetDeviceListItemData(int groupIndex, int itemIndex)
        {
            return mobileDeviceList[groupIndex][itemIndex];
        }

    }
}
