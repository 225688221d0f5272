/*
 * Feeds a list component with a single group of mobile devices, each made of a display name, an
 * address and a unique id. AddData matches devices by UniqueId. An existing entry is updated in
 * place and reported as changed, and an unknown device is appended and reported as added.
 * ResetData empties the list and reports a reset. Each row is a TextTileSingleLine with a mobile
 * icon, and the entry at its index fills the tile's text and name.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace MultiViewSetupApp
{
    /// <summary>
    /// Name and Address can change when a device is seen again. UniqueId is fixed at construction
    /// because it is the key used to find duplicates.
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
            get { return name; }
            set { name = value; }
        }
        public string Address
        {
            get { return address; }
            set { address = value; }
        }

        public string UniqueId
        {
            get { return deviceID; }
        }
    }

    // Mobile device select popup list
    class MobileSelectListBridge : Bridge
    {
        private List<DeviceListItemData> mobileDeviceList;
        /// <summary>
        /// GetItemSize returns this size for every row, whatever its index or state.
        /// </summary>
        private const int TEXT_TILE_SINGLE_LINE_WIDTH = 49;
        private const int TEXT_TILE_SINGLE_LINE_HEIGHT = 10;

        public MobileSelectListBridge()
        {
            mobileDeviceList = new List<DeviceListItemData>();
        }

        /// <summary>
        /// With only one group, groupIndex is ignored and every notification targets group 0.
        /// </summary>
        public override int GetGroupCount()
        {
            return 1;
        }

        public override int GetItemCount(int groupIndex)
        {
            return mobileDeviceList.Count;
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex, string state)
        {
            return new UnitSize(TEXT_TILE_SINGLE_LINE_WIDTH, TEXT_TILE_SINGLE_LINE_HEIGHT);
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.Error(string.Format("OnBindItemView... groupIndex: {0}, itemIndex: {1}", groupIndex, itemIndex));
            // itemIndex indexes the list directly, so an index outside the list throws
            // ArgumentOutOfRangeException.
            DeviceListItemData data = mobileDeviceList[itemIndex];
            // Item views of any other component type are left unbound.
            if (itemView is TextTileSingleLine tile)
            {
                // The tile's Name holds the device's unique id, so a tile can be traced back to
                // its entry, while the visible text shows the device name.
                tile.Name = data.UniqueId;
                tile.MainText = data.Name;
            }
        }

        public override Component OnCreateItemView(string viewType)
        {
            FSLogger.Error("OnCreateViewHolder..");
            TextTileSingleLine textTile = new TextTileSingleLine("C_TextTileSingleLine_02", true) { Focusable = true, UnitSizeHeight = 9 };
            textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UNIT_SIZE;
            textTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UNIT_HEIGHT;
            // The icon uses a .png file on Tizen Lite and a .svg file everywhere else.
            textTile.MainImageResourceURL = ResourceUtility.GetResourcePath(MMOConfig.MULTIVIEW_APPID,
                MMOConfig.MOBILE_ICON + (FSSystemProperty.IsTizenLite ? ".png" : ".svg"));
            // The null-conditional skips hiding when the template has no SubText1 element.
            textTile.GetElement("SubText1")?.Hide();
            return textTile;
        }

        public override void OnDestroyItemView(Component itemView)
        {
            FSLogger.Error(string.Format("OnDestroyViewHolder... viewID: {0}", itemView?.ID));
            if (itemView != null)
            {
                itemView.Dispose();
            }
        }

        /// <summary>
        /// Scans the whole list for a matching UniqueId, overwrites any changed address or name,
        /// and returns true. For example, if id "X" sits at index 2 and arrives with a new address,
        /// that address replaces the old one, NotifyDataChanged is raised for index 2, and nothing
        /// is appended.
        /// </summary>
        private bool CheckDeviceList(string mobileDeviceName, string mobileDeviceAddress, string deviceUniqueId)
        {
            for (int i = 0; i < mobileDeviceList.Count; i++)
            {
                if (mobileDeviceList[i].UniqueId == deviceUniqueId)
                {
                    if (mobileDeviceList[i].Address != mobileDeviceAddress)
                    {
                        FSLogger.Error("Modile address is changed from " + mobileDeviceList[i].Address + " to " + mobileDeviceAddress);
                        mobileDeviceList[i].Address = mobileDeviceAddress;
                    }
                    if (mobileDeviceList[i].Name != mobileDeviceName)
                    {
                        FSLogger.Error("Modile name is changed from " + mobileDeviceList[i].Name + " to " + mobileDeviceName);
                        mobileDeviceList[i].Name = mobileDeviceName;
                    }
                    // A change is reported even when neither the name nor the address differed, so
                    // the row is rebound on every repeat sighting.
                    NotifyDataChanged(0, i, 1);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps the list free of duplicate UniqueIds. Only a device not found by CheckDeviceList
        /// is added.
        /// </summary>
        public void AddData(string mobileDeviceName, string mobileDeviceAddress, string deviceUniqueId)
        {
            if (CheckDeviceList(mobileDeviceName, mobileDeviceAddress, deviceUniqueId) == true)
            {
                FSLogger.Error(mobileDeviceName + " is currently in the list.");
            }
            else
            {
                FSLogger.Error("AddData : " + mobileDeviceName + " " + mobileDeviceAddress + " " + deviceUniqueId);
                mobileDeviceList.Add(new DeviceListItemData(mobileDeviceName, mobileDeviceAddress, deviceUniqueId));
                // The new device always goes to the end of the list, so existing rows keep their
                // indexes.
                NotifyDataAdded(0, 1);
            }
        }

        /// <summary>
        /// Clears every device and reports a full reset, so the list view drops all the rows it has
        /// bound.
        /// </summary>
        public void ResetData()
        {
            mobileDeviceList.Clear();
            NotifyDataReset();
        }
    }
}
