/*
 * Keeps the ordered list of setting-layer entities that the view shows and relays entity
 * notifications to them. OnStart appends parsed EntityData for IDs under the setting or hotel
 * setting layers. OnUpdate re-parses an entry in place and raises content or visibility events by
 * comparing it with the LastTimeItem snapshot. OnMoveItem reorders the list. Handlers attached in
 * the constructor forward show, hide, focus, unfocus, select and move notifications only while the
 * setting view is active, wrapped in the EntityObserver precondition and postcondition calls, and
 * OnEnd detaches them.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.VRView.NUI {
    class EntityMgr {
        /// <summary>
        /// Maps an entity ID to the entity and its parent, as registered by OnCreateDictionary.
        /// OnEntityMove reads the parent from here, so a move for an unregistered entity is
        /// dropped.
        /// </summary>
        private Dictionary<string, EntityParentInfo> dictionary = new Dictionary<string, EntityParentInfo>();
        /// <summary>
        /// Holds the entity itself, not an ID. It is set on every focus notification in the setting
        /// view, even when the precondition check then skips the dispatch.
        /// </summary>
        public Entity FocusedEntityId { get; set; } = null;

        private string selectedItemId = null;
        private bool isSelectedItem = false;

        private int itemCount {get;set;} = 0;

        /// <summary>
        /// Static, so every EntityMgr object shares it and it outlives a replacement of Instance.
        /// Its order is the display order and includes hidden entries, while positions coming from
        /// the view count only visible ones.
        /// </summary>
        private static List<EntityData> entityDataList = new List<EntityData>();
        private static EntityMgr instance = null;
        /// <summary>
        /// Each construction subscribes its own handlers to EventMgr, so OnEnd must be called on
        /// the same object to detach them.
        /// </summary>
        public EntityMgr() {
            EventMgr.Instance.EntityShowHandlerEvent+=OnEntityShow;
            EventMgr.Instance.EntityHideHandlerEvent+=OnEntityHide;
            EventMgr.Instance.EntityFocusedHandlerEvent+=OnEntityFocus;
            EventMgr.Instance.EntityUnFocusedHandlerEvent+=OnEntityUnFocus;
            EventMgr.Instance.EntitySelectedHandlerEvent+=OnEntitySelected;
            EventMgr.Instance.EntityMoveHandlerEvent+=OnEntityMove;
        }

        private void PlayMoveComplete()
        {
            // The move is announced only when text-to-speech is on. The string is looked up by key
            // in the resource culture.
            if (!EnviromentCheck.IsTtsOn())
            {
                return;
            }
            var tts_text = VirtualRemoteTextResources.Resources.ResourceManager.GetString(
                    "TV_SID_EDEN_MOVE_COMPLETED",
                    VirtualRemoteTextResources.Resources.Culture
                    );
            TTSHelper.Instance.PlayVoiceGuide(tts_text);

        }

        /// <summary>
        /// from and to are positions counted over visible entries. The entity must have been
        /// registered through OnCreateDictionary with an Entity parent, and that parent receives
        /// raw list indices.
        /// </summary>
        private void OnEntityMove(Entity entity, int from, int to)
        {
            if(ViewTypes.viewType != ViewTypes.ViewType.E_VIEW_SETTING) return;
            if(entity == null || entity?.ID == null)
            {
                CommLogger.Error("[MOVE]: entity is error!");
                return;
            }

            var info = OnGetInfo(entity);
            if(info == null)
            {
                CommLogger.Error("[MOVE]: Info get null!");
                return;
            }

            var parent = info.parent as Entity;
            if(parent == null || parent?.ID == null)
            {
                CommLogger.Error("[MOVE]: parent is error!");
                return;
            }

            // The source maps to its visible entry, and so does the target on a rightward move (to
            // > from). On a leftward move the target stops at the first hidden entry at that
            // visible position. Example: with [A, hidden B, C], to = 1 gives 2 when moving right
            // and 1 when moving left.
            int ori_from = findIndex(from);
            int ori_to = findIndex(to, to > from ? true : false);

            // -1 means the position lies past the last visible entry.
            if(ori_from == -1 || ori_to == -1)
            {
                CommLogger.Error($"Error index: {ori_from}, {ori_to}, dont move!");
                return;
            }

            // The voice guide is played before OnMove is called, and under IsLightHome OnMove is
            // handed to FSEventManager rather than called here.
            PlayMoveComplete();

            // Under IsLightHome the call goes through FSEventManager.Send with low priority
            // instead of being made directly. The show, focus, unfocus and select handlers use the
            // same split.
            if (FSSystemProperty.IsLightHome) {
                FSEventManager.Send(o=> {
                        CommLogger.Error($"[MOVE]: {parent?.ID}, {entity.ID}, Entity.Move({from}, {to}, {ori_from}, {ori_to})");
                        parent?.OnMove(ori_from, ori_to);
                        }, null, FSEventManager.Priority.Low, "OnEntityMove");
            } else {
                CommLogger.Error($"[MOVE]: {entity.ID}, Entity.Move({from}, {to}, {ori_from}, {ori_to})");
                parent?.OnMove(ori_from, ori_to);
            }
        }

        /// <summary>
        /// Shares the pattern of the other handlers: it is ignored outside the setting view and
        /// skipped when CheckPreCondition returns true. Otherwise it dispatches to the entity and
        /// then calls SetPostCondition with the current element.
        /// </summary>
        private void OnEntityShow(Entity entity) {
            if(ViewTypes.viewType != ViewTypes.ViewType.E_VIEW_SETTING) return;
            CommLogger.Error("Entity.Show");
            if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.NotifyEntityShow, entity?.CurrentElement)) {
                return;
            }
            if (FSSystemProperty.IsLightHome) {
                FSEventManager.Send(o => { entity?.OnShow(); }, null, FSEventManager.Priority.Low, "OnEntityShow");
            } else {
                entity?.OnShow();
            }
            Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.NotifyEntityShow, entity?.CurrentElement);
        }
        private void OnEntityHide(Entity entity) {
            if(ViewTypes.viewType != ViewTypes.ViewType.E_VIEW_SETTING) return;
            CommLogger.Error("Entity.Show");
            if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.NotifyEntityHide, entity?.CurrentElement)) {
                return;
            }
            // Hide always calls OnHide directly, without the IsLightHome branch the other handlers
            // use.
            entity?.OnHide();
            Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.NotifyEntityHide, entity?.CurrentElement);
        }
        private void OnEntityFocus(Entity entity) {
            if(ViewTypes.viewType != ViewTypes.ViewType.E_VIEW_SETTING) return;
            FocusedEntityId = entity;
            CommLogger.Error($"Entity.Focused {FocusedEntityId}");
            if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.NotifyEntityFocused, entity?.CurrentElement)) {
                return;
            }
            if (FSSystemProperty.IsLightHome) {
                FSEventManager.Send(o => { entity?.OnFocused(entity?.CurrentElement); }, null, FSEventManager.Priority.Low, "OnEntityFocus");
            } else {
                entity?.OnFocused(entity?.CurrentElement);
            }
            Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.NotifyEntityFocused, entity?.CurrentElement);
        }
        private void OnEntityUnFocus(Entity entity) {
            if(ViewTypes.viewType != ViewTypes.ViewType.E_VIEW_SETTING) return;
            CommLogger.Error("Entity.Unfocused");
            if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.NotifyEntityUnfocused, entity?.CurrentElement)) {
                return;
            }
            if (FSSystemProperty.IsLightHome) {
                FSEventManager.Send(o => { entity?.OnUnfocused(entity?.CurrentElement); }, null, FSEventManager.Priority.Low, "OnEntityUnFocus");
            } else {
                entity?.OnUnfocused(entity?.CurrentElement);
            }
            Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.NotifyEntityUnfocused, entity?.CurrentElement);
        }

        private void OnEntitySelected(Entity entity) {
            CommLogger.Error($"{ViewTypes.viewType}");

            if(ViewTypes.viewType != ViewTypes.ViewType.E_VIEW_SETTING) return;

            // The selected ID and flag are recorded before the precondition and element checks, so
            // they change even when no OnSelected call follows.
            selectedItemId = entity.ID;
            isSelectedItem = true;

            CommLogger.Error("Entity.Selected: " + selectedItemId);
            if (Singleton<EntityObserver>.GetInstance().CheckPreCondition(EntityEventType.NotifyEntitySelected, entity?.CurrentElement)) {
                CommLogger.Error("Error return!!");
                return;
            }

            // An entity without a current element gets no OnSelected call and no postcondition.
            if (entity?.CurrentElement == null) {
                return;
            }
            CommLogger.Error("Entity.CurrentElement.Selected: " + entity?.CurrentElement?.UIJson);
            if (FSSystemProperty.IsLightHome) {
                FSEventManager.Send(o => { entity?.OnSelected(entity?.CurrentElement); }, null, FSEventManager.Priority.Low, "OnEntitySelected");
            } else {
                entity?.OnSelected(entity?.CurrentElement);
            }
            Singleton<EntityObserver>.GetInstance().SetPostCondition(EntityEventType.NotifyEntitySelected, entity?.CurrentElement);
        }

        /// <summary>
        /// Returns null for a missing entity or current element. It also returns null when the
        /// current element's UIJson is an empty string or contains the Config type marker. A null
        /// UIJson still parses.
        /// </summary>
        private EntityData ParseEntity(Entity entity) {
            if (entity == null || entity.CurrentElement == null) {
                CommLogger.Error("Current Element or entity is null!!");
                return null;
            }
            if (entity.CurrentElement.UIJson != null && (entity.CurrentElement.UIJson.Contains("\"type\": \"Config\"") || entity.CurrentElement.UIJson == "")) {
                CommLogger.Error("Current Element have nothing in UiJson!!");
                return null;
            }
            EntityData entityData = new EntityData();
            entityData.entity = entity;
            entityData.currentData = new UIData();
            // currentData is parsed from CurrentElement itself, and the result of that parse is
            // not checked.
            EntityParse.ParseElment(entity.CurrentElement, ref entityData.currentData);
            entityData.UiDataList = new List<UIData>();

            for (int i = 0; i < entity.Elements.Length; ++i) {
                UIData uiData = new UIData();
                // Elements that fail to parse are left out of UiDataList.
                if(!EntityParse.ParseElment(entity.Elements[i], ref uiData)) {
                   continue; 
                };
                entityData.UiDataList.Add(uiData);
                // currentIndex is the position in entity.Elements, not in UiDataList, and the two
                // differ once an earlier element fails to parse. Example: if element 0 fails and
                // element 2 is current, currentIndex is 2 but its UIData sits at list index 1.
                if (entity.Elements[i] == entity.CurrentElement) {
                    entityData.currentIndex = i;
                }
            }

            return entityData;
        }

        /// <summary>
        /// Creates the shared instance on first read. Assigning replaces it, but entityDataList
        /// stays the same because it is static.
        /// </summary>
        public static EntityMgr Instance {
            get {
                if (instance == null) {
                    instance = new EntityMgr();
                }
                return instance;
            }
            set {
                instance = value;
            }
        }

        /// <summary>
        /// Returns the static list itself, so changes made through it reach every user of the list.
        /// </summary>
        public List<EntityData> EntityDataList {
            get {
                return entityDataList;
            }
        }

        /// <summary>
        /// Registers the entity under its ID only the first time. For an ID already present the
        /// stored pair is kept, and a new EntityParentInfo with unset fields is returned. Returns
        /// null when the entity or its ID is null.
        /// </summary>
        public EntityParentInfo OnCreateDictionary(Entity entity, object parent) {
            if (entity == null || entity.ID == null) {
                CommLogger.Error("Entity is null!");
                return null;
            }

            EntityParentInfo entityParentInfo = new EntityParentInfo();
            if (!dictionary.ContainsKey(entity.ID)) {
                entityParentInfo.entity = entity;
                entityParentInfo.parent = parent;
                dictionary.Add(entity.ID, entityParentInfo);
            }
            return entityParentInfo;
        }

        /// <summary>
        /// Returns the stored pair for the entity's ID. Returns null when the entity or ID is null,
        /// nothing is registered yet, or the ID is unknown.
        /// </summary>
        public EntityParentInfo OnGetInfo(Entity entity) {
            if (entity == null || entity.ID == null) {
                CommLogger.Error("Entity is null!");
                return null;
            }
            if (dictionary.Count == 0) {
                CommLogger.Error("dictionary is error!");
                return null;
            }

            if (dictionary.ContainsKey(entity.ID)) {
                return dictionary[entity.ID];
            }

            CommLogger.Error("Not contains the key " + entity.ID + "!");
            return null;
        }

        /// <summary>
        /// Only IDs containing one of the two setting-layer prefixes are tracked. For them
        /// LastTimeItem.OnSet is called with an empty UiJson, zero elements and a true flag, even
        /// when parsing fails and nothing is added to the list.
        /// </summary>
        public void OnStart(Entity entity) {
            CommLogger.Error("===================================== START " +  entity.ID + "====================================");
            if ((entity?.ID.Contains("s/setting.layer.") == true)
                    || (entity?.ID.Contains("s/hotel.setting.layer.") ?? false)) {
                EntityData entityData = ParseEntity(entity);

                if (entityData != null) {
                    CommLogger.Error($"[VISIBLE]: Added Item {entity.ID}, {entity.Visible}");
                    entityDataList.Add(entityData);
                    CommLogger.Error($"{entityDataList.Count}");
                    EventMgr.Instance.OnUpdateSettingListEvent(entityData);
                }
                LastTimeItem.Instance.OnSet(entity.ID, "", entity.Visible, 0, true);
            }
        }

        /// <summary>
        /// Counts the visible entries before the match, which gives the entity's position in the
        /// visible order; the matched entry need not be visible itself. Example: with [A visible, B
        /// hidden, C visible, D], D gives 2. Returns -1 for a null entity, a null ID or an ID not
        /// in the list.
        /// </summary>
        public int GetIndexFromOriginalList(Entity entity) {
            if (entity == null || entity.ID == null) {
                CommLogger.Error("Null entity!");
                return -1;
            }
            int cur_index = 0;
            for (int i = 0; i < entityDataList?.Count; ++i) {
                if (entityDataList[i].entity.ID == entity.ID) {
                    return cur_index;
                }
                if (entityDataList[i].entity.Visible) {
                    cur_index++;
                }
            }
            return -1;
        }

        /// <summary>
        /// Only the first entry with the entity's ID is refreshed, and the loop stops there even
        /// when re-parsing fails.
        /// </summary>
        public void OnUpdate(Entity entity) {
            if (entityDataList == null) {
                return;
            }

            if (entity?.ID.Contains("s/setting.layer.") == true
                    || (entity?.ID.Contains("s/hotel.setting.layer.") ?? false)) {
                for (int i = 0; i < entityDataList.Count; ++i) {
                    if (entityDataList[i] != null && entityDataList[i]?.entity?.ID == entity.ID) {
                        EntityData entityData = ParseEntity(entity);
                        // Fields are copied into the existing EntityData, so any holder of that
                        // object sees the new data. The freshly parsed object also carries the
                        // list index, and it is the one the events receive.
                        if (entityData != null) {
                            entityData.currentEntityIndex = i;
                            entityDataList[i].currentEntityIndex = i;
                            entityDataList[i].currentIndex = entityData.currentIndex;
                            entityDataList[i].entity = entity;
                            entityDataList[i].currentData = entityData.currentData;
                            entityDataList[i].UiDataList = entityData.UiDataList;

                            var lastItem = LastTimeItem.Instance.OnGet(entity.ID);
                            if (lastItem != null) {
                                CommLogger.Error($"[VISIBLE]: LastItem Added: {lastItem.isAdd}");
                                // A content update is raised when the current element's UIJson or
                                // the element count differs from the stored values.
                                if (!(lastItem.UiJson == entity.CurrentElement.UIJson
                                            && (lastItem.ElementsCount == entity.Elements.Length))) {
                                    EventMgr.Instance.OnEntityUpdateEvent(entityData);
                                    CommLogger.Error($"[VISIBLE]: UpdateItem: update! {entity.ID}");
                                }
                                if (lastItem.Visible != entity.Visible) {
                                    // The flag passed is the old visibility. It is true when the
                                    // entity became hidden (logged as REMOVE) and false when it
                                    // became visible (logged as ADD).
                                    if (lastItem.Visible) {
                                        CommLogger.Error($"[VISIBLE]: REMOVE {entityData.entity.ID}");
                                        EventMgr.Instance.OnEntityUpdateVisibleHandlerEvent(entityData, true);
                                    } else {
                                        CommLogger.Error($"[VISIBLE]: ADD {entityData.entity.ID}");
                                        EventMgr.Instance.OnEntityUpdateVisibleHandlerEvent(entityData, false);
                                    }
                                    CommLogger.Error($"[VISIBLE]:UpdateItem: update Visible! {entity.ID} : {entity.Visible}");
                                } else {
                                    CommLogger.Error($"[VISIBLE]: UpdateItem: don't need update Visible! {entity.ID}");
                                }
                            } else {
                                // With no stored snapshot, an update is always raised.
                                EventMgr.Instance.OnEntityUpdateEvent(entityData);
                                CommLogger.Error($"[VISIBLE]: UpdateItem: update! {entity.ID}");
                            }
                            // Stores the snapshot that the next OnUpdate compares against.
                            LastTimeItem.Instance.OnSet(entity.ID, entity.CurrentElement.UIJson, entity.Visible, entity.Elements.Length, false);
                        }

                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Maps a position counted over visible entries to its raw index in entityDataList. An
        /// out-of-range position returns 0, and -1 comes back when there are fewer visible entries
        /// than the position needs. Entries whose entity is null count as visible, because a null
        /// Visible does not equal false.
        /// </summary>
        private int findIndex(int index, bool isRight = true) {
            int curr_index = 0;
            if(index < 0 || index >= entityDataList?.Count) {
                CommLogger.Error("Index Error, Please check setting list!");
                return 0;
            }
            for (int i = 0; i < entityDataList?.Count; i++) {
                if (entityDataList[i]?.entity?.Visible == false) {
                    // When isRight is false, a hidden entry reached while the count equals the
                    // position is returned. A leftward target therefore lands before the hidden
                    // entries that come ahead of that visible item.
                    if(!isRight && curr_index == index) {
                        return i;
                    }
                    continue;
                }
                if (curr_index == index) {
                    return i;
                }
                curr_index ++;
            }
            return -1;
        }

        /// <summary>
        /// Returns the raw index of the first entry whose entity ID matches, or -1 for a null
        /// entity or no match.
        /// </summary>
        private int findIndex(Entity entity) {
            int index = -1;
            if(entity != null) {
                for(int i = 0; i < entityDataList?.Count; ++i) {
                    if(entityDataList[i]?.entity?.ID == entity?.ID) {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }

        private void PrintEDList() {
            CommLogger.Info("[MOVEITEM]: ------------------------------------------");
            for(int i = 0; i < EntityDataList.Count; ++i) {
                var info = EntityDataList[i];
                CommLogger.Info($"[MOVEITEM]: {i}: {info.entity.ID}, {info.entity.Visible}");
            }
            CommLogger.Info("[MOVEITEM]: ------------------------------------------");

        }

        /// <summary>
        /// Moves current so that it directly follows previous in the list. A null or unknown
        /// previous gives -1, so current goes to the front. parent is only checked for null and
        /// logged.
        /// </summary>
        public void OnMoveItem(Entity parent, Entity current, Entity previous) {
            CommLogger.Error("[MOVEITEM]: OnMoveItem: " + parent?.ID + ", " + current?.ID + ", " + previous?.ID);
            if(parent == null || current == null) {
                CommLogger.Error("[MOVEITEM]: error!");
                return;
            }


            int cur = findIndex(current);
            int pre = findIndex(previous);

            if(cur == -1) {
                CommLogger.Error("[MOVEITEM]: Wrong index!");
                return;
            }
            // The move event is raised before the same-index check, so it fires even when the list
            // is left unchanged.
            EventMgr.Instance.OnMoveEntityEvent(current, previous);

            if(pre == cur) {
                CommLogger.Error($"[MOVEITEM]: Wrong index! {pre}, {cur}");
                return;
            }

            CommLogger.Error($"[MOVEITEM]: Pre: {pre}, Cur: {cur}");

            PrintEDList();

            // Inserts the same object first and then removes the old slot. Example: with [A, B, C,
            // D], current D (3) and previous A (0), inserting at 1 gives [A, D, B, C, D]. Because
            // cur > pre, the old D has shifted to 4 and is removed, giving [A, D, B, C].
            EntityDataList.Insert(pre + 1, EntityDataList[cur]);
            CommLogger.Error($"[MOVEITEM]: Insert {cur} at: {pre + 1}");
            if(cur > pre)
            {
                var info = EntityDataList[cur + 1];
                CommLogger.Error($"[MOVEITEM]: Remove at: {cur + 1}, {info.entity.ID}");
                EntityDataList.RemoveAt(cur + 1);
            }
            else
            {
                // When current sat before previous, the insert landed behind it, so the old entry
                // is still at cur. Example: with current A (0) and previous C (2), inserting at 3
                // gives [A, B, C, A, D], and removing index 0 gives [B, C, A, D].
                var info = EntityDataList[cur];
                CommLogger.Error($"[MOVEITEM]: Remove at: {cur}, {info.entity.ID}");

                EntityDataList.RemoveAt(cur);
            }

            PrintEDList();
        }

        /// <summary>
        /// Detaches the six handlers. It leaves the dictionary and the static list as they are.
        /// </summary>
        public void OnEnd() {
            EventMgr.Instance.EntityShowHandlerEvent-=OnEntityShow;
            EventMgr.Instance.EntityHideHandlerEvent-=OnEntityHide;
            EventMgr.Instance.EntityFocusedHandlerEvent-=OnEntityFocus;
            EventMgr.Instance.EntityUnFocusedHandlerEvent-=OnEntityUnFocus;
            EventMgr.Instance.EntitySelectedHandlerEvent-=OnEntitySelected;
            EventMgr.Instance.EntityMoveHandlerEvent-=OnEntityMove;
        }
    }
}
