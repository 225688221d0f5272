/*
 * Keeps a grouped list of discovered devices for a list view and keeps a placeholder row in step
 * with a device search. While scanning, a SEARCHING entry is kept as the last row of a group, and
 * found devices are inserted just before it. When the search ends, that entry is swapped for an
 * invisible EMPTY entry. Each change to the lists is followed by a Notify call so the view redraws
 * the affected rows. The network type of an entry doubles as its view type, which chooses the mini
 * card style that is created and how it is bound.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.Utility;
using MimeVex.STComponent.CustomCard;
using ZenlaLix.Common;
using ComponentType = ZenlaLix.Enum.ComponentType;

namespace MimeVex.STComponent.Popups
{
    class FoundDeviceListBridge : Bridge
    {
        /// <summary>
        /// The outer list holds the groups and each inner list holds the rows of one group. The
        /// reference passed to the constructor is kept, so edits made here show in the caller's
        /// list and the reverse.
        /// </summary>
        private readonly List<List<DeviceInfo>> devices;

        /// <summary>
        /// The constructor always replaces this initial value with its title argument.
        /// </summary>
        private readonly string groupTitle = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_HEADER_AVAILABLE_DEVICES;

        public FoundDeviceListBridge(List<List<DeviceInfo>> deviceList, string title)
        {
            devices = deviceList;
            groupTitle = title;
        }

        public void AddDataBeforeSearching(int groupIndex, DeviceInfo deviceInfo, bool motionEnabled=true)
        {
            Logger.Start();
            Logger.Info($"device : {deviceInfo.Device}");
            // Inserts only into a group that already has at least one row. A device whose DeviceId
            // is already in the group is ignored, so repeated discovery reports do not create
            // duplicate rows.
            if (GetGroupCount() > 0 && GetItemCount(groupIndex) > 0 && (devices[groupIndex].FindIndex((DeviceInfo device) => device.DeviceId == deviceInfo.DeviceId) == -1))
            {
                // Inserts before the last row, which is taken to be the searching placeholder. For
                // [A, B, SEARCHING] the count is 3, so the new device goes to index 2, giving [A,
                // B, X, SEARCHING].
                devices[groupIndex].Insert(GetItemCount(groupIndex) - 1, deviceInfo);
                // In that example the count is 4 after the insert, so 4 - 2 = 2 is the new
                // device's index.
                NotifyDataInserted(groupIndex, GetItemCount(groupIndex) - 2, motionEnabled); // -1 for the searching item and -1 for zero index
            }

        }
        /// <summary>
        /// Works only on group 0. Example: [A, SEARCHING] gives pos 1, and EMPTY goes in at 1,
        /// giving [A, EMPTY, SEARCHING]. pos then becomes 2, the placeholder there is removed, and
        /// the result is [A, EMPTY] followed by a full reset.
        /// </summary>
        public void AddEmptyAndRemoveSearching()
        {
            Logger.Start();
            int groupIndex = 0;
            if (GetGroupCount() > 0 && GetItemCount(groupIndex) > 0)
            {
                int pos = GetItemCount(groupIndex) - 1; //index of searching
                devices[groupIndex].Insert(pos, new DeviceInfo { DeviceId = "EMPTY", NetworkType = DeviceInfo.DeviceNetworkType.EMPTY, Device = null });
                pos++; // index after insertion

                // If the last item was not the placeholder, the EMPTY item is taken out again and
                // no reset is sent.
                if (pos >= 0 && devices[groupIndex][pos].NetworkType != DeviceInfo.DeviceNetworkType.SEARCHING)
                {
                    Logger.Info("This is Not Searching");
                    // pos - 1 is where EMPTY was inserted, so removing it restores the list as it
                    // was.
                    devices[groupIndex].RemoveAt(pos - 1);
                    return;
                }

                devices[groupIndex].RemoveAt(pos);

                NotifyDataReset();
            }
        }

        public void RemoveAllData(int groupIndex)
        {
            Logger.Start();
            if (GetGroupCount() > 0 && GetItemCount(groupIndex) > 0)
            {
                // Keeps SEARCHING rows and drops every other row, so a running search still shows
                // its placeholder.
                devices[groupIndex].RemoveAll((DeviceInfo info) => info.NetworkType != DeviceInfo.DeviceNetworkType.SEARCHING);
                NotifyDataReset();
            }

        }

        public void AddSearching(int groupIndex)
        {
            Logger.Start();

            int getPosition = GetItemCount(groupIndex) - 1;

            // A negative position means the group is empty. The check is skipped and the
            // placeholder becomes the only row.
            if (0 <= getPosition)
            {
                if (devices[groupIndex][getPosition].NetworkType == DeviceInfo.DeviceNetworkType.SEARCHING)
                {
                    // A placeholder already at the end is not added a second time.
                    return;
                }
            }
            // Inserting at the current count appends at the end, which keeps the placeholder last.
            devices[groupIndex].Insert(GetItemCount(groupIndex), new DeviceInfo
            {
                NetworkType = DeviceInfo.DeviceNetworkType.SEARCHING
            });
            NotifyDataAdded(groupIndex, 1);
        }

        public void RemoveSearching(int groupIndex)
        {
            int getPosition = GetItemCount(groupIndex) - 1;

            // Nothing is removed from an empty group, or when the last row is a real device or an
            // EMPTY row. Only a trailing placeholder is taken out.
            if (0 <= getPosition)
            {
                if (devices[groupIndex][getPosition].NetworkType != DeviceInfo.DeviceNetworkType.SEARCHING)
                {
                    return;
                }
            }
            else
            {
                return;
            }
            devices[groupIndex].RemoveAt(getPosition);
            NotifyDataRemoved(groupIndex, itemIndex: getPosition, count: 1);
        }
        public override int GetGroupCount()
        {
            return devices.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            return devices[groupIndex].Count;
        }

        public DeviceInfo GetItem(int groupIndex, int itemIndex)
        {
            return devices[groupIndex][itemIndex];
        }
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            if (itemView is STDeviceMiniCard card)
            {
                // Device content is bound only for cards not flagged as searching. The opacity
                // step below still applies to every card.
                if (!card.IsSearching)
                {
                    string animationIconSource = devices[groupIndex][itemIndex].IconInfo?.Icons?.AnimationIcon ?? string.Empty;
                    card.DeviceName = devices[groupIndex][itemIndex].DeviceName;
                    card.SubDeviceType = devices[groupIndex][itemIndex].SubDeviceType;
                    // Zigbee rows show no hint text, and every other type shows the select-to-add
                    // prompt.
                    if (DeviceInfo.DeviceNetworkType.ZIGBEE == devices[groupIndex][itemIndex].NetworkType)
                        card.Description = "";
                    else
                        card.Description = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCFEB_SELELCT_TO_ADD;

                    // Without a sub type, the card uses the animation icon from the device's icon
                    // info, or an empty path when any link in that chain is null. With a sub type,
                    // the card resolves its own icon.
                    if (string.IsNullOrEmpty(card.SubDeviceType))
                        card.IconPath = animationIconSource;
                    else
                        card.UpdateIconPathWithSubType();

                    //ADD IR Badge
                    if (DeviceInfo.DeviceNetworkType.IR == devices[groupIndex][itemIndex].NetworkType)
                    {
                        // A 4 by 4 unit badge pinned to the bottom-left corner of the card's
                        // animation icon marks IR devices.
                        var irBadgeImage = new ImageBox
                        {
                            ResourceUrl = GlobalImageResourceManager.GetImageResourcePath("st_device_badge_ir_light.svg"),
                            UnitSizeWidth = 4,
                            UnitSizeHeight = 4,
                            ParentOrigin = PivotPoint.BottomLeft,
                            PivotPoint = PivotPoint.BottomLeft,
                            PositionUsesPivotPoint = true
                        };

                        card.AnimationIcon.Add(irBadgeImage);

                        if (irBadgeImage != null)
                        {
                            irBadgeImage.Show();
                        }
                    }
                }
                // EMPTY rows stay in the list as an invisible slot.
                if (devices[groupIndex][itemIndex].NetworkType == DeviceInfo.DeviceNetworkType.EMPTY)
                {
                    card.Opacity = 0;
                }

                card.UpdateLayout();
            }
        }

        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            // The enum name, such as "SEARCHING" or "EMPTY", is the view type that
            // OnCreateItemView receives.
            return devices[groupIndex][itemIndex].NetworkType.ToString();
        }

        public override Component OnCreateItemView(string viewType)
        {
            Logger.Start();
            Logger.Info($"viewType [{viewType}]");
            // Placeholder rows use the Device2 mini card style, and real devices use the Device1
            // style.
            if (viewType == DeviceInfo.DeviceNetworkType.SEARCHING.ToString() || viewType == DeviceInfo.DeviceNetworkType.EMPTY.ToString())
                return new STDeviceMiniCard(ComponentType.C_STMiniCard_Device2.ToString());

            else
                return new STDeviceMiniCard(ComponentType.C_STMiniCard_Device1.ToString());
        }

        public override void OnDestroyItemView(Component itemView)
        {
        }

        public override void OnBindGroupTitle(Component titleView, int groupIndex)
        {
            if (titleView is TextBox text)
            {
                // Every group shows the same title.
                text.Text = groupTitle;
            }
        }

        public override Component OnCreateGroupTitle(string titleType)
        {
            Logger.Start();
            TextBox text = new TextBox("C_TextBoxSingleLine_01")
            {
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T28,
                TextWeight = "QuavilorOneUI_500",
                UnitSize = new UnitSize(41, 6)
            };
            text.ThemeColor["TextColor"].ColorChip = "CC_Basic170";

            return text;
        }
    }
}
