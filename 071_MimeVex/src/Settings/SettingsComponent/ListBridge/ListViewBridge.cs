/*
 * Supplies grouped settings data to a FLUX list. Each group is a room title in rooms plus a list
 * of devices, scenes or favorites at the same index in datas. The list asks for group and item
 * counts and a view type per item, creates a card per view type, then binds each card to its item;
 * the list type decides whether favorite or notification cards are used. Lookup methods scan every
 * group for a device or scene id, edit the data, then call the matching Notify method so the list
 * refreshes only what changed. Group count comes from rooms while item access goes through datas,
 * so the two lists must stay the same length and order.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using MimeVex.Settings.Utility;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using SmartThingsAppResources.TextResources;
using ZenlaLix.Enum;
using ZenlaLix.Enum.Things;
using MimeVex.Settings.SettingsComponent.CustomCard;
using System;

namespace MimeVex.Settings.SettingsComponent.ListBridge
{
    internal class ListViewBridge : Bridge
    {
        /// <summary>
        /// Groups of items, indexed in step with rooms. The first constructor keeps the caller's
        /// list itself, so changes made here are seen by the caller.
        /// </summary>
        private List<List<object>> datas;
        /// <summary>
        /// Group titles. GetGroupCount returns their count, so no group is shown until SetGroupList
        /// or AddGroup fills this list.
        /// </summary>
        readonly List<Room> rooms = new List<Room>();
        readonly SettingsConstant.SettingsListType listType = SettingsConstant.SettingsListType.Default;
        public ListViewBridge(List<List<object>> datas, SettingsConstant.SettingsListType enType)
        {
            listType = enType;
            this.datas = datas;
        }
        /// <summary>
        /// Wraps a flat list as a single group; a matching room must still be added for that group
        /// to be counted.
        /// </summary>
        public ListViewBridge(List<object> datas, SettingsConstant.SettingsListType enType)
        {
            listType = enType;
            this.datas = new List<List<object>> { datas };
        }

        /// <summary>
        /// Picks a card type from the item's runtime type: a CCTV Device gives CameraCard, any
        /// other Device DeviceCard, Scene SceneCard and Favorite FavoriteCard. Anything else falls
        /// back to DeviceCard.
        /// </summary>
        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            var data = datas[groupIndex][itemIndex];

            if (data is Device)
            {
                Device dev = data as Device;
                return dev is Device && dev.DeviceType == DeviceType.CCTV ? SettingsConstant.SettingsCardType.CameraCard.ToString() : SettingsConstant.SettingsCardType.DeviceCard.ToString();
            }
            if (data is Scene)
            {
                return SettingsConstant.SettingsCardType.SceneCard.ToString();
            }
            if(data is Favorite)
            {
                return SettingsConstant.SettingsCardType.FavoriteCard.ToString();
            }
            return SettingsConstant.SettingsCardType.DeviceCard.ToString();
        }

        /// <summary>
        /// Empties rooms and groups without sending NotifyDataReset, unlike the public ClearData.
        /// </summary>
        public void Clear()
        {
            ClearData(false);
            datas.Clear();
        }

        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            return true;
        }
        public override void GetItemDividerProperty(int groupIndex, int itemIndex, Dictionary<string, object> propertyMap)
        {
            base.GetItemDividerProperty(groupIndex, itemIndex, propertyMap);
            // Sets the divider's UnitSizeWidth entry to 0 on top of the entries the base class
            // filled in.
            propertyMap.Add("UnitSizeWidth", 0);
        }

        /// <summary>
        /// The view type is used only in Notification mode, to choose a camera or device card.
        /// Default and Favorite always build a FavoriteCard, and any other list type returns null.
        /// </summary>
        public override Component OnCreateItemView(string viewType)
        {
            Logger.Info($" Card type is {listType}");
            switch (listType)
            {
                case SettingsConstant.SettingsListType.Default:
                case SettingsConstant.SettingsListType.Favorite:
                    return new FavoriteCard();
                case SettingsConstant.SettingsListType.Notification:
                    if (viewType.Equals(SettingsConstant.SettingsCardType.CameraCard.ToString()))
                    {
                        return new NotiPushCameraCard();
                    }
                    return new NotiPushDeviceCard();
                default:
                    break;
            }

            return null;
        }

        public void SetGroupList(List<Room> rooms)
        {
            // A null list adds nothing. Rooms without a name get the no-room title, and the passed
            // room object itself is renamed.
            rooms?.ForEach(room =>
            {
                Logger.Info("Room Name is " + room.Name);
                if (room.Name.IsNullOrEmpty())
                {
                    room.Name = Resources.TV_SID_ST_CCDEC_NO_ROOM_ASSIGNED_DEVICES;
                }
                this.rooms.Add(room);
            });

            // AddGroup relies on this last entry and inserts new rooms before it in Default mode.
            if (listType == SettingsConstant.SettingsListType.Default)
            {
                //add automation group at last
                this.rooms.Add(new Room(Resources.WDS_SAC_TMBODY_AUTOMATIONS, Resources.WDS_SAC_TMBODY_AUTOMATIONS));
            }

        }

        /// <summary>
        /// Out-of-range indexes are skipped. A card of an unexpected type becomes null under the as
        /// cast and is left unbound.
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return;
            }

            // Binding is matched on list type. Default and Favorite both build FavoriteCard.
            switch (listType)
            {
                case SettingsConstant.SettingsListType.Default:
                case SettingsConstant.SettingsListType.Favorite:
                    (itemView as MimeVex.Settings.SettingsComponent.CustomCard.FavoriteCard)?.OnBindItemData(datas[groupIndex][itemIndex]);
                    break;
                case SettingsConstant.SettingsListType.Notification:
                    // Uses the same CCTV test as GetItemViewType, so the cast matches the card
                    // OnCreateItemView built for this item.
                    if (datas[groupIndex][itemIndex] is Device && (datas[groupIndex][itemIndex] as Device)?.DeviceType == DeviceType.CCTV)
                    {
                        (itemView as MimeVex.Settings.SettingsComponent.CustomCard.NotiPushCameraCard)?.OnBindItemData(datas[groupIndex][itemIndex]);
                    }
                    else
                    {
                        (itemView as MimeVex.Settings.SettingsComponent.CustomCard.NotiPushDeviceCard)?.OnBindItemData(datas[groupIndex][itemIndex]);
                    }
                    break;
            };
        }
        public override void OnDestroyItemView(Component tile)
        {
            if (tile != null)
            {
                tile.Dispose();
            }
        }

        public override int GetGroupCount()
        {
            if (rooms == null) return 0;
            return rooms.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            // Returns 0 for a group outside rooms. This also makes IsValidItemIndex reject every
            // item index in that group.
            if (!IsValidGroupIndex(groupIndex))
            {
                return 0;
            }

            return datas[groupIndex].Count;
        }

        public override void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
            // Titles are added only when at least one room exists. groupIndex indexes rooms
            // directly and relies on the list asking only for counted groups.
            if (rooms?.Count >= 1)
            {
                propertyMap.Add("Text", rooms[groupIndex].Name);
                propertyMap.Add("UnitSizeHeight", MimeVex.Settings.Style.SettingsListTitle.UnitSizeHeight);
                propertyMap.Add("PointSize", MimeVex.Settings.Style.SettingsListTitle.PointSize);
                propertyMap.Add("ThemeTextColorChip", MimeVex.Settings.Style.SettingsListTitle.ThemeTextColorChip);
                propertyMap.Add("TextWeight", MimeVex.Settings.Style.SettingsListTitle.TextWeight);
            }
        }

        public override bool IsNeedGroupDivider(int groupIndex)
        {
            return GroupDividerEnabled;
        }


        protected bool IsValidGroupIndex(int groupIndex)
        {
            if (groupIndex >= 0 && groupIndex < GetGroupCount())
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Valid means an existing item: itemIndex must be below the current count, so an index
        /// equal to the count, or any index in an empty group, fails.
        /// </summary>
        protected bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            if (itemIndex >= 0 && itemIndex < GetItemCount(groupIndex))
            {
                return true;
            }

            return false;
        }

        internal bool GroupDividerEnabled { get; set; }

        internal object GetData(int groupIndex, int itemIndex)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return null;
            }

            return datas[groupIndex][itemIndex];
        }

        /// <summary>
        /// Appends at the end of a valid group and reports one added item; an invalid group index
        /// drops the item silently.
        /// </summary>
        internal void AddData(int groupIndex, object data)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return;
            }

            datas[groupIndex].Add(data);

            NotifyDataAdded(groupIndex, 1);
        }

        internal void AddData(int groupIndex, List<object> datas)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return;
            }

            this.datas[groupIndex].AddRange(datas);

            NotifyDataAdded(groupIndex, datas.Count);
        }

        /// <summary>
        /// Can only insert before an existing item, because the index must already be valid.
        /// Inserting into an empty group or at the end does nothing.
        /// </summary>
        internal void InsertData(int groupIndex, int itemIndex, object data)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return;
            }

            datas[groupIndex].Insert(itemIndex, data);

            NotifyDataInserted(groupIndex, itemIndex, true);
        }

        internal void UpdateData(int groupIndex, int itemIndex, object newData)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return;
            }

            datas[groupIndex][itemIndex] = newData;

            NotifyDataChanged(groupIndex, itemIndex);
        }

        /// <summary>
        /// Refreshes an item whose object was changed in place, without replacing it.
        /// </summary>
        public void UpdateData(int groupIndex, int itemIndex)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return;
            }

            NotifyDataChanged(groupIndex, itemIndex);
        }



        private bool IsDeviceCard(int i, int j) => GetItemViewType(i, j) == SettingsConstant.SettingsCardType.DeviceCard.ToString();

        private bool IsCameraCard(int i, int j) => GetItemViewType(i, j) == SettingsConstant.SettingsCardType.CameraCard.ToString();

        private bool IsSceneCard(int i, int j) => GetItemViewType(i, j) == SettingsConstant.SettingsCardType.SceneCard.ToString();

        /// <summary>
        /// True when the item is a device or camera card with that DeviceId, or a scene card with
        /// that SceneId. Favorite items never match by this test.
        /// </summary>
        private bool IsDeviceIdEqualsObjectId(string id, int i, int j)
        {
            return ((IsDeviceCard(i, j) || IsCameraCard(i, j)) && id == (datas[i][j] as Device)?.DeviceId) ||
                    ((IsSceneCard(i, j)) && id == (datas[i][j] as Scene)?.SceneId);
        }

        public bool IsObjectPresent(string id)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                for (int j = 0; j < datas[i].Count; j++)
                {
                    if (IsDeviceIdEqualsObjectId(id, i, j)) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first match in group-then-item order. When nothing matches, both outputs are
        /// -1 and the result is false.
        /// </summary>
        public bool GetObjectGroupItemIdx(string id, out int groupItem, out int itemIdx)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                for (int j = 0; j < datas[i].Count; j++)
                {
                    if (IsDeviceIdEqualsObjectId(id, i, j))
                    {
                        groupItem = i;
                        itemIdx = j;
                        return true;
                    }
                }
            }
            groupItem = -1;
            itemIdx = -1;
            return false;
        }

        public bool AddGroup(Room room)
        {
            // Duplicates are found with Room.Equals, while RemoveGroup matches by RoomId.
            int idx = rooms.FindIndex(room.Equals);
            if (idx == -1)
            {
                // In Default mode the room goes before the last entry, which SetGroupList made the
                // automations room. Example: rooms A, B, Automations gives index 2, so the new
                // room sits between B and Automations. An empty item list is inserted at the same
                // index to keep datas aligned.
                var index = listType == SettingsConstant.SettingsListType.Default ? rooms.Count - 1 : rooms.Count;
                rooms.Insert(index, room);
                datas.Insert(index, new List<object>());
                NotifyGroupAdded();
                return true;
            }
            return false;
        }

        public bool UpdateGroup(Room room)
        {
            int idx = rooms.FindIndex(room.Equals);
            if (idx != -1)
            {
                rooms[idx] = room;
                NotifyTitleChanged(idx);
                return true;
            }
            return false;
        }

        public bool RemoveGroup(Room room)
        {
            for (int i = 0; i < rooms.Count; i++)
            {
                if (rooms[i].RoomId.Equals(room.RoomId))
                {
                    // The item count is read before removal so the list is told how many rows went
                    // with the group.
                    int itemCount = datas[i].Count;
                    rooms.RemoveAt(i);
                    datas.RemoveAt(i);
                    NotifyDataRemoved(i, 0, itemCount);
                    return true;
                }
            }
            return false;
        }

        public bool AddObject(string groupId, object device)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                // Group indexes come from datas but ids come from rooms, which relies on both
                // lists being aligned. Only the first group with that RoomId receives the item.
                if (rooms?[i]?.RoomId == groupId)
                {
                    AddData(i, device);
                    return true;
                }
            }
            return false;
        }

        public bool UpdateObject(string id, object device)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                for (int j = 0; j < datas[i].Count; j++)
                {
                    if (IsDeviceIdEqualsObjectId(id, i, j))
                    {
                        Logger.Error("Updating Scene Group and item " + i + " " + j);
                        // Replaces the stored object outright; matching uses the old object's id.
                        datas[i][j] = device;
                        NotifyDataChanged(i, j);
                        return true;
                    }
                }
            }
            return false;
        }

        public bool RemoveObject(string id)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                for (int j = 0; j < datas[i].Count; j++)
                {
                    if (IsDeviceIdEqualsObjectId(id, i, j))
                    {
                        Logger.Error("Deleting Group and item " + i + " " + j);
                        // Only the first item with that id is removed, even if the same device
                        // appears in more than one room.
                        RemoveData(i, j, 1);
                        return true;
                    }
                }
            }
            return false;
        }

        public bool UpdateDeviceIcon(DeviceIcon icon)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                for (int j = 0; j < datas[i].Count; j++)
                {
                    if (datas[i][j] is Device dev)
                    {
                        // Mutates the stored Device in place and stops at the first device with
                        // that DeviceId.
                        if (dev is Device && dev.DeviceId == icon.DeviceId)
                        {
                            Logger.Error("Updating Device Group and item " + i + " " + j);
                            dev.IconInfo = icon;
                            NotifyDataChanged(i, j);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool UpdateSceneIcon(SceneIcon icon)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                for (int j = 0; j < datas[i].Count; j++)
                {
                    if (datas[i][j] is Scene scene)
                    {
                        // The match is on the scene's current icon id, not on the scene id, and
                        // only the first such scene is updated.
                        if (scene is Scene && scene.SceneIcon.IconId == icon.IconId)
                        {
                            Logger.Error("Updating Scene Group and item " + i + " " + j);
                            scene.SceneIcon = icon;
                            NotifyDataChanged(i, j);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool UpdateFavourite(Favorite favorite)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                for (int j = 0; j < datas[i].Count; j++)
                {
                    // The member id is read as a DeviceId or SceneId depending on the favorite's
                    // type. The data itself is not replaced; only the matching row is redrawn.
                    string fav1 = favorite.FavoriteType == FavoriteType.Device ? (favorite.Member as Device)?.DeviceId : (favorite.Member as Scene)?.SceneId;
                    string fav2 = (IsDeviceCard(i, j)) || (IsCameraCard(i, j)) ? (datas[i][j] as Device)?.DeviceId : (datas[i][j] as Scene)?.SceneId;
                    if (fav1 == fav2)
                    {
                        NotifyDataChanged(i, j);
                        return true;
                    }
                }
            }
            return false;
        }

        public void UpdatePushNotifications(object list)
        {

            List<string> monitoredDevices = list as List<string>;

            // A list that isn't a List<string>, or is empty, changes nothing. Unlike the other
            // update methods, every matching device is refreshed, not just the first.
            if (!monitoredDevices.IsNullOrEmpty())
            {
                for (int i = 0; i < datas.Count; i++)
                {
                    for (int j = 0; j < datas[i].Count; j++)
                    {
                        Device devdata = datas[i][j] as Device;
                        if (-1 != monitoredDevices.FindIndex((item) => item == devdata.DeviceId))
                        {
                            Logger.Error("Updating Group and item " + i + " " + j);
                            NotifyDataChanged(i, j);
                        }
                    }
                }
            }
        }

        internal void RemoveData(int groupIndex, int fromIndex, int removeNum)
        {
            // The start must be an existing item and the range must end within the group. Example:
            // with 5 items, start 3 and count 2 ends at 5 and is removed; count 3 would end at 6,
            // so nothing happens.
            if (!IsValidItemIndex(groupIndex, fromIndex) ||
                (fromIndex + removeNum) > GetItemCount(groupIndex))
            {
                return;
            }

            datas[groupIndex].RemoveRange(fromIndex, removeNum);

            NotifyDataRemoved(groupIndex, fromIndex, removeNum);
        }


        public void ClearData()
        {
            ClearData(true);
        }

        /// <summary>
        /// rooms is cleared even when datas is null. The reset notification is sent only after both
        /// are emptied, and only when notify is true.
        /// </summary>
        private void ClearData(bool notify = true)
        {
            rooms.Clear();
            if (datas == null)
            {
                return;
            }

            for (int i = 0; i < datas.Count; i++)
            {
                datas[i].Clear();
            }
            datas.Clear();

            if (notify)
            {
                NotifyDataReset();
            }
        }

    }
}
