/*
 * Mirrors the shared EntityMap's left-tile entity data into nine per-layer lists and re-raises its
 * add, update, remove and move notifications as this class's events. Init subscribes to the map's
 * events. Each handler keeps only LeftTile data, chooses a list by the parent entity's ID, and
 * raises an event only when IsShouldUpdate accepts the grandparent ID; moves are the exception and
 * notify without that check. GetItemList later joins those lists, in a fixed order, into the item
 * list for a category. Dispose must be called to detach from the map, since the finalizer path
 * leaves the subscriptions in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.ScreenOnScreen.AppData.RecentApps;
using MSView.Models;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using MSView.Models.CoBAComponent;
using Newtonsoft.Json.Linq;

namespace MSView.Controls.ContextualMenu
{
    class ContentEntityDataListManager : IDisposable
    {
        /// <summary>
        /// Each list holds the left-tile EntityData of one parent layer ID, kept in arrival or
        /// moved order; AddLeftTileData, RemoveLeftTileData and MoveLeftTileData pick the list with
        /// the same ID switch, so a new layer must be added to all three.
        /// </summary>
        public List<EntityData> lefttile0;
        public List<EntityData> lefttile0_1;
        public List<EntityData> lefttile1;
        public List<EntityData> lefttile1_1;
        public List<EntityData> lefttile1_2;
        public List<EntityData> lefttile2;
        public List<EntityData> lefttile3;
        public List<EntityData> lefttile4;
        public List<EntityData> lefttile5;
        /// <summary>
        /// Set by UpdateLeftTileData to the InstanceID of the last updated source-layer entity
        /// whose UI JSON marks it as the current source; it keeps its value when later updates
        /// don't mark any source as current.
        /// </summary>
        public string CurrentTvViewerInstanceId { get; set; } = string.Empty;

        public delegate void OnEntityData(EntityData ed);
        public event OnEntityData OnAddItemData;
        public event OnEntityData OnUpdateItemData;
        public event OnEntityData OnRemoveItemData;
        public event OnEntityData OnMoveEntityData;

        /// <summary>
        /// Carries the position inside the combined "s/mvcontents@Left" list that GetItemList
        /// builds, so a listener can insert the item without rebuilding the list.
        /// </summary>
        public delegate void OnInsertEntityData(EntityData ed, int index);
        public event OnInsertEntityData OnInsertItemData;

        /// <summary>
        /// Holds the singleton map only while subscribed; Dispose sets it to null so a second
        /// Dispose does not unsubscribe twice.
        /// </summary>
        EntityMap emap = null;
        public ContentEntityDataListManager()
        {
            Init();
        }

        ~ContentEntityDataListManager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            FSLogger.Error("Dispose");
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path detaches the handlers; a finalizer call with false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
            {
                if (emap != null)
                {
                    emap.OnAddEntityData -= OnAddEntityDataEvent;
                    emap.OnUpdateEntityData -= OnUpdateEntityDataEvent;
                    emap.OnRemoveEntityData -= OnRemoveEntityDataEvent;
                    emap.OnMoveEntityData -= OnMoveEntityDataEvent;
                    emap = null;
                }
            }
        }

        /// <summary>
        /// The lists are created before subscribing, so a map event raised right after subscription
        /// always finds them.
        /// </summary>
        void Init()
        {
            FSLogger.Info("Init START");
            lefttile0 = new List<EntityData>();
            lefttile0_1 = new List<EntityData>();
            lefttile1 = new List<EntityData>();
            lefttile1_1 = new List<EntityData>();
            lefttile1_2 = new List<EntityData>();
            lefttile2 = new List<EntityData>();
            lefttile3 = new List<EntityData>();
            lefttile4 = new List<EntityData>();
            lefttile5 = new List<EntityData>();

            emap = Singleton<EntityMap>.GetInstance();
            emap.OnAddEntityData += OnAddEntityDataEvent;
            emap.OnUpdateEntityData += OnUpdateEntityDataEvent;
            emap.OnRemoveEntityData += OnRemoveEntityDataEvent;
            emap.OnMoveEntityData += OnMoveEntityDataEvent;

            FSLogger.Info("Init END");
        }

        /// <summary>
        /// Logs each list's entries with that list's count, so an empty list writes nothing.
        /// </summary>
        void DumpList()
        {
            foreach (var item in lefttile0)
            {
                FSLogger.Info($"lefttile0 : {item.Entity.ID} {lefttile0.Count}");
            }

            foreach (var item in lefttile0_1)
            {
                FSLogger.Info($"lefttile0_1 : {item.Entity.ID} {lefttile0_1.Count}");
            }

            foreach (var item in lefttile1)
            {
                FSLogger.Info($"lefttile1 : {item.Entity.ID} {lefttile1.Count}");
            }

            foreach (var item in lefttile1_1)
            {
                FSLogger.Info($"lefttile1_1 : {item.Entity.ID} {lefttile1_1.Count}");
            }

            foreach (var item in lefttile1_2)
            {
                FSLogger.Info($"lefttile1_2 : {item.Entity.ID} {lefttile1_2.Count}");
            }

            foreach (var item in lefttile2)
            {
                FSLogger.Info($"lefttile2 : {item.Entity.ID} {lefttile2.Count}");
            }

            foreach (var item in lefttile3)
            {
                FSLogger.Info($"lefttile3 : {item.Entity.ID} {lefttile3.Count}");
            }

            foreach (var item in lefttile4)
            {
                FSLogger.Info($"lefttile4 : {item.Entity.ID} {lefttile4.Count}");
            }

            foreach (var item in lefttile5)
            {
                FSLogger.Info($"lefttile5 : {item.Entity.ID} {lefttile5.Count}");
            }
        }

        void OnAddEntityDataEvent(EntityData ed)
        {
            switch (ed.Type)
            {
                case EntityDataType.LeftTile:
                    AddLeftTileData(ed);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The newEntity argument is not used; the update reads the entity already held in ed.
        /// </summary>
        void OnUpdateEntityDataEvent(EntityData ed, Entity newEntity)
        {
            switch (ed.Type)
            {
                case EntityDataType.LeftTile:
                    UpdateLeftTileData(ed);
                    break;
                default:
                    break;
            }
        }

        void OnRemoveEntityDataEvent(EntityData ed)
        {
            switch (ed.Type)
            {
                case EntityDataType.LeftTile:
                    RemoveLeftTileData(ed);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The parent argument is not used; the log line reads current's parent and grandparent
        /// entity IDs, so both must be set.
        /// </summary>
        void OnMoveEntityDataEvent(EntityData parent, EntityData previous, EntityData current)
        {
            FSLogger.Info("MoveEntity : " + current.Parent.Entity.ID + ", " + current.Parent.Parent.Entity.ID + ", " + current.Type.ToString());
            switch (current.Type)
            {
                case EntityDataType.LeftTile:
                    MoveLeftTileData(previous, current);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Data whose parent ID matches no case is neither stored nor announced.
        /// </summary>
        void AddLeftTileData(EntityData ed)
        {
            FSLogger.Info("AddLeftTileData " + ed.Parent.Entity.ID);
            // Only the four lists placed first in GetItemList's combined list get an index; the
            // others are announced with OnAddItemData and no position.
            bool bind = false;
            int insertionIndex = 0;
            // The index counts all lists placed before this one in GetItemList's order, then
            // subtracts one for the just-added item. Example: lefttile0 has 2 items and
            // lefttile0_1 now has 3, so a new lefttile0_1 item gets index 2 + 3 - 1 = 4.
            switch (ed.Parent.Entity.ID)
            {
                case "s/source.layer@noapp+tvplus+msLayer":
                    lefttile0.Add(ed);
                    insertionIndex = lefttile0.Count - 1;
                    bind = true;
                    break;
                case "s/mvcontents.layer@Left":
                    lefttile0_1.Add(ed);
                    insertionIndex = lefttile0.Count + lefttile0_1.Count - 1;
                    bind = true;
                    break;
                case "s/mvmobile.layer@Left":
                    lefttile1_1.Add(ed);
                    insertionIndex = lefttile0.Count + lefttile0_1.Count + lefttile1_1.Count - 1;
                    bind = true;
                    break;
                case "s/usbcam.layer":
                    lefttile1_2.Add(ed);
                    insertionIndex = lefttile0.Count + lefttile0_1.Count + lefttile1_1.Count + lefttile1_2.Count - 1;
                    bind = true;
                    break;
                case "d/smartthings.layer@oic.d.camera":
                    lefttile1.Add(ed);
                    break;
                case "s/mvscreensize.layer":
                    lefttile2.Add(ed);
                    break;
                case "s/mvpictureinpicutre.layer":
                    lefttile3.Add(ed);
                    break;
                case "s/mvsound.layer@Left":
                    lefttile4.Add(ed);
                    break;
                case "s/mvcontents.layer@graphic":
                    lefttile5.Add(ed);
                    break;
                default:
                    return;
            }

            // The item is stored even when the grandparent ID fails this check; only the event is
            // skipped.
            if (IsShouldUpdate(ed.Parent.Parent.Entity.ID))
            {
                if (bind)
                {
                    OnInsertItemData?.Invoke(ed, insertionIndex);
                }
                else
                {
                    OnAddItemData?.Invoke(ed);
                }
            }
        }

        /// <summary>
        /// Matches the grandparent entity ID against a fixed set of four IDs; any other ID,
        /// including an empty string, returns false.
        /// </summary>
        bool IsShouldUpdate(string id)
        {
            return id == "s/mvcontents@Left" || id == "s/mviotcamera@Left" || id == "s/mvcontents.layer@graphic" || id == "s/mvmobile.layer@Left";
        }

        /// <summary>
        /// Membership in the lists is not changed here; the same EntityData object already sits in
        /// its list, so listeners only need to be told it changed.
        /// </summary>
        void UpdateLeftTileData(EntityData ed)
        {
            FSLogger.Info("UpdateLeftTileData " + ed.Entity.ID);
            switch (ed.Entity.ClassID)
            {
                case "s/source.layer.tv":
                case "s/source.layer.hdmi":
                case "s/source.layer.av":
                case "s/source.layer.comp":
                    // Only the TV, HDMI, AV and component source classes are checked. The UI JSON
                    // must parse and hold an "extension" object.
                    if (ed.Entity.CurrentElement != null)
                    {
                        JObject uiJson = JObject.Parse(ed.Entity.CurrentElement.UIJson);
                        string current_source = uiJson["extension"]["current_source"]?.ToString();
                        // Newtonsoft renders a JSON boolean true as "True", so this accepts either
                        // that boolean or the literal string "True".
                        if (current_source == "True")
                        {
                            CurrentTvViewerInstanceId = ed.Entity.InstanceID;
                        }
                    }
                    break;
            }
            if (IsShouldUpdate(ed.Parent.Parent.Entity.ID))
            {
                OnUpdateItemData?.Invoke(ed);
            }
        }

        /// <summary>
        /// List.Remove compares by reference unless EntityData overrides Equals, and does nothing
        /// when the item is absent; the event is still raised in that case if the grandparent ID
        /// passes.
        /// </summary>
        void RemoveLeftTileData(EntityData ed)
        {
            FSLogger.Info("RemoveLeftTileData " + ed.Entity.ID);
            switch (ed.Parent.Entity.ID)
            {
                case "s/source.layer@noapp+tvplus+msLayer":
                    lefttile0.Remove(ed);
                    break;
                case "s/mvcontents.layer@Left":
                    lefttile0_1.Remove(ed);
                    break;
                case "s/mvmobile.layer@Left":
                    lefttile1_1.Remove(ed);
                    break;
                case "s/usbcam.layer":
                    lefttile1_2.Remove(ed);
                    break;
                case "d/smartthings.layer@oic.d.camera":
                    lefttile1.Remove(ed);
                    break;
                case "s/mvscreensize.layer":
                    lefttile2.Remove(ed);
                    break;
                case "s/mvpictureinpicutre.layer":
                    lefttile3.Remove(ed);
                    break;
                case "s/mvsound.layer@Left":
                    lefttile4.Remove(ed);
                    break;
                case "s/mvcontents.layer@graphic":
                    lefttile5.Remove(ed);
                    break;
                default:
                    return;
            }

            if (IsShouldUpdate(ed.Parent.Parent.Entity.ID))
            {
                OnRemoveItemData?.Invoke(ed);
            }
        }

        /// <summary>
        /// Repositions current inside one list: it is taken out, then put at the end when previous
        /// is null, or directly after previous otherwise.
        /// </summary>
        void SetTileData(List<EntityData> EntityDataList, EntityData previous, EntityData current)
        {
            // If current is not in the list the move is ignored, so an unknown item is never added
            // here.
            if (EntityDataList.Remove(current))
            {
                if (previous == null)
                {
                    FSLogger.Info("Move to the End " + current.Entity.ID);
                    EntityDataList.Add(current);
                }
                else
                {
                    FSLogger.Info("Move " + current.Entity.ID + " back to " + previous.Entity.ID);
                    // IndexOf runs after the removal, so indices are already shifted. Example:
                    // list [A, B, C], current A, previous C: after removal [B, C], C is at 1, and
                    // A goes to 2, giving [B, C, A]. If previous is not in the list, IndexOf
                    // returns -1 and current goes to index 0.
                    EntityDataList.Insert(EntityDataList.IndexOf(previous) + 1, current);
                }
            }
        }

        /// <summary>
        /// The OnMoveEntityData event fires for every matched layer except
        /// "s/mvcontents.layer@graphic", and it fires even when SetTileData did not find current.
        /// </summary>
        void MoveLeftTileData(EntityData previous, EntityData current)
        {
            bool notify = false;
            FSLogger.Info("MoveLeftTileData");
            switch (current.Parent.Entity.ID)
            {
                case "s/source.layer@noapp+tvplus+msLayer":
                    SetTileData(lefttile0, previous, current);
                    notify = true;
                    break;
                case "s/mvcontents.layer@Left":
                    SetTileData(lefttile0_1, previous, current);
                    notify = true;
                    break;
                case "s/mvmobile.layer@Left":
                    SetTileData(lefttile1_1, previous, current);
                    notify = true;
                    break;
                case "s/usbcam.layer":
                    SetTileData(lefttile1_2, previous, current);
                    notify = true;
                    break;
                case "d/smartthings.layer@oic.d.camera":
                    SetTileData(lefttile1, previous, current);
                    notify = true;
                    break;
                case "s/mvscreensize.layer":
                    SetTileData(lefttile2, previous, current);
                    notify = true;
                    break;
                case "s/mvpictureinpicutre.layer":
                    SetTileData(lefttile3, previous, current);
                    notify = true;
                    break;
                case "s/mvsound.layer@Left":
                    SetTileData(lefttile4, previous, current);
                    notify = true;
                    break;
                case "s/mvcontents.layer@graphic":
                    // This case leaves notify false, so listeners are not told about moves in
                    // lefttile5.
                    SetTileData(lefttile5, previous, current);
                    break;
                default:
                    break;
            }
            if (notify)
            {
                OnMoveEntityData?.Invoke(current);
            }
        }

        /// <summary>
        /// Always returns a new list, empty for an unknown category, holding the same EntityData
        /// objects as the internal lists.
        /// </summary>
        public void GetItemList(string categoryID, out List<EntityData> list)
        {
            list = new List<EntityData>();
            switch (categoryID)
            {
                case "s/mvcontents@Left":
                    // Reordering replaces the lefttile0_1 field itself, so the new order persists
                    // for later adds and moves.
                    ReorderMVContentsList(ref lefttile0_1);

                    // This concatenation order is the one the insertion indices in AddLeftTileData
                    // count against; lefttile1 follows the four indexed lists, so its items get no
                    // index.
                    list.AddRange(lefttile0);
                    list.AddRange(lefttile0_1);
                    list.AddRange(lefttile1_1);
                    list.AddRange(lefttile1_2);
                    list.AddRange(lefttile1);

                    // lefttile5 appears both here and on its own under the "graphic" category.
                    list.AddRange(lefttile5);
                    break;

                case "s/mvscreensize@Left":
                    list.AddRange(lefttile2);
                    break;
                case "s/mvpictureinpicture@Left":
                    list.AddRange(lefttile3);
                    break;
                case "s/mvsound@Left":
                    list.AddRange(lefttile4);
                    break;
                case "graphic":
                    list.AddRange(lefttile5);
                    break;
            }
        }

        /// <summary>
        /// Orders the list by each item's InstanceID position in the reference list from
        /// RecentAppsManager. Items missing from that list sort last. If the manager returns false
        /// or null, or anything throws, the list is left as it was.
        /// </summary>
        private void ReorderMVContentsList(ref List<EntityData> dataList)
        {
            FSLogger.Info("ReorderMVContentsList");
            try
            {
                if (Singleton<RecentAppsManager>.GetInstance().GetOrderingReferenceList(out List<string> refList))
                {
                    if (refList != null)
                    {
                        refList.ForEach(item => FSLogger.Info("refList : " + item));
                        // OrderBy is stable, so unknown items keep their relative order at the
                        // end. Example: refList [B, A] and list [A, C, B] become [B, A, C],
                        // because C gets int.MaxValue.
                        dataList = dataList.OrderBy(data =>
                        {
                            int index = refList.IndexOf(data.Entity.InstanceID);
                            return index == -1 ? int.MaxValue : index;
                        }).ToList();
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is only logged, so GetItemList goes on with the unreordered list.
                FSLogger.Error("Exception: " + e.Message);
            }
        }
    }
}
