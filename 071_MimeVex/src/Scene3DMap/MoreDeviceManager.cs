/*
 * Keeps one DeviceMorePopup per room id for devices that are not placed on the map. Adding an
 * unplaced device creates its room's popup on demand and adds the item. Removing a device searches
 * every popup, and the popup that held it is disposed and dropped once it is empty, with its room
 * id reported to the caller. Focus is tracked through one shared MorePopupState that SetFocus
 * hands to the chosen popup. Reset and Dispose release no popups.
 */
using System;
using System.Collections.Generic;
using ZenlaLix.Common;
using Tizen.Applications;
using Tizen.TV.FLUX.Component;
using ZenlaLix.MapData;
using MimeVex.Scene3DMap.MapComponent;

namespace MimeVex.Scene3DMap
{
    class MoreDeviceManager : IDisposable
    {
        /// <summary>
        /// This context is passed to every popup this manager creates.
        /// </summary>
        private readonly TizenSynchronizationContext context;
        private bool disposedValue;
        /// <summary>
        /// A single state object is shared by all popups. SetFocus stores the room id in it, and
        /// IsThereFocusedPopup reads its flag.
        /// </summary>
        private MorePopupState popupState = new MorePopupState();
        /// <summary>
        /// The dictionary is keyed by room id, so each room has at most one popup.
        /// </summary>
        private Dictionary<string, DeviceMorePopup> moreDevicePopups = new Dictionary<string, DeviceMorePopup>();

        public MoreDeviceManager(TizenSynchronizationContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Entries are dropped without calling Dispose on the popups.
        /// </summary>
        public void Reset()
        {
            this.moreDevicePopups.Clear();
        }

        /**
        Return true if the popup is focused.
        And set the focused roomId to the parameter.
        */
        public bool IsThereFocusedPopup(out string roomId)
        {
            // The room id is returned even when the flag is false, so it may be left over from an
            // earlier SetFocus.
            roomId = popupState.RoomId;
            return popupState.IsFocused();
        }

        public bool IsThereFocusedPopup()
        {
            return popupState.IsFocused();
        }

        private string GetRoomId(DeviceGeometry device)
        {
            return device.RoomId;
        }
        /**
        Set more popup focused
        */
        public void SetFocus(string roomId)
        {
            Logger.InfoTag(Scene3DOption.LogTag, "Try to SetFocus for " + roomId);
            // For an unknown room, nothing changes and the stored room id stays as it was.
            if (this.moreDevicePopups.TryGetValue(roomId, out DeviceMorePopup popup))
            {
                Logger.InfoTag(Scene3DOption.LogTag, "SetFocus for " + roomId);
                this.popupState.RoomId = roomId;
                popup.SetFocus(popupState);
            }
        }

        public bool IsPopupCreated(DeviceGeometry device)
        {
            string roomId = GetRoomId(device);
            Logger.DebugTag(Scene3DOption.LogTag, string.Format("Check Contains Key for {0}: {1}",
                roomId, this.moreDevicePopups.ContainsKey(roomId)));

            return this.moreDevicePopups.ContainsKey(roomId);
        }

        public Component CreatePopup(string roomId)
        {
            // This is a get-or-create step: a second call for the same room returns the same
            // popup's view.
            if (!this.moreDevicePopups.TryGetValue(roomId, out DeviceMorePopup popup))
            {
                popup = new DeviceMorePopup(this.context);
                Logger.InfoTag(Scene3DOption.LogTag, "popup is newly created.");
                this.moreDevicePopups.Add(roomId, popup);
            }
            else
            {
                Logger.InfoTag(Scene3DOption.LogTag, "popup is existed.");
            }

            return popup.GetMoreDevicePopup();
        }

        public void ClosePopup(string roomId)
        {
            if (this.moreDevicePopups.TryGetValue(roomId, out DeviceMorePopup popup))
            {
                // The popup stays in the dictionary after closing, so it can be reopened with its
                // items.
                popup?.CloseMoreDevicePopup();
            }
        }

        public void AddDevice(DeviceGeometry device)
        {
            Logger.DebugTag(Scene3DOption.LogTag, string.Format("Add Device into More Popup: {0}, Room: {1}. Placed: {2} ",
                device.Name, device.RoomId, device.Placed));

            // Placed devices are ignored because only unplaced ones belong in a popup.
            if (device.Placed == false)
            {
                var roomId = GetRoomId(device);
                if (!this.moreDevicePopups.TryGetValue(roomId, out DeviceMorePopup popup))
                {
                    popup = new DeviceMorePopup(this.context);
                    this.moreDevicePopups.Add(roomId, popup);
                }
                popup.AddMoreDeviceItem(device);
            }
        }

        public bool RemoveDevice(DeviceGeometry device, out string removedRoomId)
        {
            Logger.DebugTag(Scene3DOption.LogTag, string.Format("Remove Device from More Popup: {0}, Room: {1}. Placed: {2} ",
                device.Name, device.RoomId, device.Placed));

            removedRoomId = string.Empty;

            // Removing an entry inside this foreach is possible only because the method returns
            // right after, before the enumerator advances again.
            foreach (var roomPair in this.moreDevicePopups)
            {
                if (roomPair.Value.RemoveMoreDeviceItem(device))
                {
                    Logger.DebugTag(Scene3DOption.LogTag, string.Format("Remove Device from More Popup: Remained Item: {0}",
                        roomPair.Value.GetItemCount()));

                    // For example, a popup with one item drops to 0, so it is disposed, its key
                    // removed and removedRoomId set. A popup with two items drops to 1 and stays,
                    // which still returns true but leaves removedRoomId empty.
                    if (roomPair.Value.GetItemCount() <= 0)
                    {
                        roomPair.Value.Dispose();
                        this.moreDevicePopups.Remove(roomPair.Key);
                        removedRoomId = roomPair.Key;
                    }
                    return true;
                }
            }
            return false;
        }

        public bool UpdateDeviceStatus(DeviceGeometry device)
        {
            Logger.DebugTag(Scene3DOption.LogTag, string.Format("Update Device Status in More Popup: {0}, Room: {1}. Placed: {2} ",
                device.Name, device.RoomId, device.Placed));

           // Placed devices return false without logging, and unplaced devices without a popup log
           // an error.
           if (device.Placed == false)
            {
                var roomId = GetRoomId(device);
                if (this.moreDevicePopups.TryGetValue(roomId, out DeviceMorePopup popup))
                {
                    popup.UpdateMoreDeviceStatus(device);
                    return true;
                }
                else
                {
                    Logger.ErrorTag(Scene3DOption.LogTag, "There is no " + device.DeviceId + " : " + device.Name + " in MoreDevicePopups");
                }
            }
            return false;
        }

        public bool UpdateDeviceIcon(DeviceGeometry device)
        {
            Logger.DebugTag(Scene3DOption.LogTag, string.Format("Update Device Icon in More Popup: {0}, Room: {1}. Placed: {2} ",
                device.Name, device.RoomId, device.Placed));

            if (device.Placed == false)
            {
                var roomId = GetRoomId(device);

                if (this.moreDevicePopups.TryGetValue(roomId, out DeviceMorePopup popup))
                {
                    popup.UpdateMoreDeviceItemIcon(device);
                    return true;
                }
                else
                {
                    Logger.ErrorTag(Scene3DOption.LogTag, "There is no " + device.DeviceId + " : " + device.Name + " in MoreDevicePopups");
                }
            }

            return false;
        }


        /// <summary>
        /// This only sets the flag, so repeated calls do nothing and no popup is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
