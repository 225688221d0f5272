/*
 * Keeps an in-memory tree of entities, each wrapped in an EntityData that points to its parent.
 * Each added node is sorted into a side (left or right) and a depth (tab, layer or tile) by
 * reading the type its parent already has. AddEntity and InsertEntity wrap the entity, classify it
 * through m_AddEntityDataToMap and then raise OnAddEntityData. UpdateEntity, RemoveEntity and
 * MoveEntity change the wrapper or the per-depth lists and raise their matching events. Because a
 * node's type comes from its parent's type, parents must be added before their children. The root
 * and side-root references and the six lists are shared state on the EntityMap instance.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;


namespace MSView.Models.CoBAComponent
{
    public class EntityData
    {
        /// <summary>
        /// Link to the enclosing node. Null marks the tree root, and m_AddEntityDataToMap reads the
        /// parent's Type to classify this node.
        /// </summary>
        public EntityData Parent;

        public Entity Entity;
        /// <summary>
        /// Assigned by EntityMap on add or move. It is left untouched when no rule matches, so
        /// children of such a node fall through the same way.
        /// </summary>
        public EntityDataType Type;
        public EntityData(EntityData p, Entity e)
        {
            Parent = p;
            Entity = e;
        }
    }

    public class EntityMap : Singleton<EntityMap>
    {
        //data가 더해졌을 때 raise되는 이벤트
        public event OnEntityData OnAddEntityData;
        //data가 바뀌었을 때 raise되는 이벤트
        public event onUpdateEntityData OnUpdateEntityData;
        //data가 삭제되었을때 raise되는 이벤트
        public event OnEntityData OnRemoveEntityData;
        //data가 이동했을 때 raise되는 이벤트
        public event onMoveEntityData OnMoveEntityData;

        /// <summary>
        /// Raised inside the classification step when a node becomes a left or right tab, with
        /// "Left" or "Right" as the side. It therefore fires before OnAddEntityData for the same
        /// node.
        /// </summary>
        public event OnTabItem OnAddTabItem;

        /// <summary>
        /// The last node added with no parent; a later parentless add replaces it.
        /// </summary>
        public EntityData Root { get; private set; } = null;
        /// <summary>
        /// Set for any node with a parent whose ID is exactly "s/system.layer", whatever that
        /// parent is. Its direct children become left tabs; RightRoot works the same way with
        /// "s/app.layer".
        /// </summary>
        public EntityData LeftRoot { get; private set; } = null;
        public EntityData RightRoot { get; private set; } = null;


        /// <summary>
        /// Per-side, per-depth lists, filled in add order by m_AddEntityDataToMap and emptied entry
        /// by entry by RemoveEntity and MoveEntity. Root and the two side roots are never put in
        /// them.
        /// </summary>
        public List<EntityData> LeftTab = null;
        public List<EntityData> RightTab = null;
        public List<EntityData> LeftLayer = null;
        public List<EntityData> RightLayer = null;
        public List<EntityData> LeftTile = null;
        public List<EntityData> RightTile = null;

        public delegate void OnEntityData(EntityData ed);
        public delegate void OnTabItem(EntityData ed, string side);
        public delegate void onUpdateEntityData(EntityData ed, Entity newEntity);
        public delegate void onMoveEntityData(EntityData parent, EntityData previous, EntityData current);

        /// <summary>
        /// Builds the six empty lists up front, so the add, remove and dump paths never see a null
        /// list.
        /// </summary>
        private EntityMap()
        {
            m_Init();
        }

        void m_Init()
        {
            using (CheckTime checkTime = new CheckTime("m_Init", nameof(m_Init)))
            {
                LeftTab = new List<EntityData>();
                RightTab = new List<EntityData>();
                LeftLayer = new List<EntityData>();
                RightLayer = new List<EntityData>();
                LeftTile = new List<EntityData>();
                RightTile = new List<EntityData>();
            }
        }

        /// <summary>
        /// Classifies one node and files it, with checks in a fixed order. A node with no parent
        /// becomes Root. Otherwise the two fixed side-root IDs win over the parent's type.
        /// Otherwise the type moves one step down from the parent's: LeftRoot gives LeftTab,
        /// LeftTab gives LeftLayer, LeftLayer gives LeftTile. A node under a tile, under Root with
        /// another ID, or under any unclassified node matches nothing and joins no list.
        /// </summary>
        void m_AddEntityDataToMap(EntityData ed)
        {
            FSLogger.Error("m_AddEntityDataToMap " + ed.Entity.ID);
            try
            {
                EntityDataType type = EntityDataType.Invalid;
                if (ed.Parent == null)
                {
                    type = EntityDataType.Root;
                    ed.Type = type;
                    Root = ed;
                }
                else if (ed.Entity.ID == "s/system.layer")
                {
                    type = EntityDataType.LeftRoot;
                    ed.Type = type;
                    LeftRoot = ed;
                }
                else if (ed.Entity.ID == "s/app.layer")
                {
                    type = EntityDataType.RightRoot;
                    ed.Type = type;
                    RightRoot = ed;
                }
                else
                {
                    // Example: a node whose parent is the RightRoot becomes RightTab, is appended
                    // to RightTab and raises OnAddTabItem with "Right".
                    switch (ed.Parent.Type)
                    {
                        case EntityDataType.LeftRoot:
                            type = EntityDataType.LeftTab;
                            ed.Type = type;
                            LeftTab.Add(ed);
                            OnAddTabItem?.Invoke(ed, "Left");
                            break;
                        case EntityDataType.RightRoot:
                            type = EntityDataType.RightTab;
                            ed.Type = type;
                            RightTab.Add(ed);
                            OnAddTabItem?.Invoke(ed, "Right");
                            break;
                        case EntityDataType.LeftTab:
                            type = EntityDataType.LeftLayer;
                            ed.Type = type;
                            LeftLayer.Add(ed);
                            break;
                        case EntityDataType.RightTab:
                            type = EntityDataType.RightLayer;
                            ed.Type = type;
                            RightLayer.Add(ed);
                            break;
                        case EntityDataType.LeftLayer:
                            type = EntityDataType.LeftTile;
                            ed.Type = type;
                            LeftTile.Add(ed);
                            break;
                        case EntityDataType.RightLayer:
                            type = EntityDataType.RightTile;
                            ed.Type = type;
                            RightTile.Add(ed);
                            break;
                        default:
                            break;
                    }

                }
            }
            catch (Exception e)
            {
                // Any exception while classifying, such as a wrapper with no Entity, is logged and
                // swallowed. AddEntity then still raises OnAddEntityData and returns the wrapper.
                FSLogger.Info("Fail to Add EntityDataToMap err = " + e.Message);
            }
        }

        /// <summary>
        /// Writes Root, both side roots and every list entry to the log; each list line also
        /// carries that list's current count.
        /// </summary>
        void m_DumpEntityMap()
        {
            FSLogger.Error("Root      : " + Root.Entity.ID);
            FSLogger.Error("LeftRoot  : " + LeftRoot?.Entity.ID);
            FSLogger.Error("RightRoot : " + RightRoot?.Entity.ID);
            foreach (EntityData ed in LeftTab)
            {
                FSLogger.Error(string.Format("lefttab : {0} {1}", ed.Entity.ID, LeftTab.Count));
            }
            foreach (EntityData ed in RightTab)
            {
                FSLogger.Error(string.Format("righttab : {0} {1}", ed.Entity.ID, RightTab.Count));
            }
            foreach (EntityData ed in LeftLayer)
            {
                FSLogger.Error(string.Format("leftlayer: {0} {1}", ed.Entity.ID, LeftLayer.Count));
            }
            foreach (EntityData ed in RightLayer)
            {
                FSLogger.Error(string.Format("rightlayer: {0} {1}", ed.Entity.ID, RightLayer.Count));
            }
            foreach (EntityData ed in LeftTile)
            {
                FSLogger.Error(string.Format("lefttile : {0} {1}", ed.Entity.ID, LeftTile.Count));
            }
            foreach (EntityData ed in RightTile)
            {
                FSLogger.Error(string.Format("righttile : {0} {1}", ed.Entity.ID, RightTile.Count));
            }
        }

        /// <summary>
        /// 엔티티 삽입
        /// </summary>
        /// <param name="entityData">삽입을 원하는 기준 엔티티 데이터</param>
        /// <param name="entity">삽입 할 엔티티</param>
        /// <returns>추가된 엔티티 데이터</returns>
        public EntityData InsertEntity(EntityData entityData, Entity entity)
        {
            // Logs and forwards both arguments to AddEntity unchanged. The first argument is
            // treated as the new node's parent, and no order among siblings is applied. entity
            // must not be null, since its ID is read here.
            FSLogger.Error("InsertEntity parent.entity.ID:" + entityData?.Entity.ID + " entity.ID:" + entity.ID + " classID:" + entity.ClassID + " instanceID:" + entity.InstanceID);
            return AddEntity(entityData, entity);
        }

        /// <summary>
        /// 엔티티 추가
        /// </summary>
        /// <param name="entityData">삽입을 원하는 기준 엔티티 데이터</param>
        /// <param name="entity">삽입 할 엔티티</param>
        /// <returns>추가된 엔티티 데이터</returns>
        public EntityData AddEntity(EntityData entityData, Entity entity)
        {
            // entity must not be null, because its fields are read in this log line before
            // anything is built. A null entityData is allowed and yields a parentless node that
            // becomes Root.
            FSLogger.Info("AddEntity parent.entity.ID:" + entityData?.Entity.ID + " entity.ID:" + entity.ID + " classID:" + entity.ClassID + " instanceID:" + entity.InstanceID);
            EntityData newEntity;
            using (CheckTime checktime = new CheckTime("AddEntity", nameof(AddEntity)))
            {
                newEntity = new EntityData(entityData, entity);
                // Classification runs before OnAddEntityData, so handlers already see the final
                // Type and list membership.
                m_AddEntityDataToMap(newEntity);
                OnAddEntityData?.Invoke(newEntity);
            }
                
            // The wrapper is returned even when no rule matched and it sits in no list.
            return newEntity;
        }

        /// <summary>
        /// 엔티티 업데이트
        /// </summary>
        /// <param name="entityData">업데이트 할 엔티티의 데이터</param>
        /// <param name="entity">entityData에 입력할 엔티티</param>
        public bool UpdateEntity(EntityData entityData, Entity entity)
        {
            if (entityData == null)
            {
                FSLogger.Error("entityData is null");
                return false;
            }
            FSLogger.Info("UpdateEntity parent.entity.ID:" + entityData.Entity.ID + " entity.ID:" + entityData.Entity.ID + " classID:" + entityData.Entity.ClassID + " instanceID:" + entityData.Entity.InstanceID);
            using (CheckTime checktime = new CheckTime("UpdateEntity", nameof(UpdateEntity)))
            {
                // An Invalid node is left as is; any other type gets the new entity and raises
                // OnUpdateEntityData. Type is not recomputed, so giving a node a side-root ID here
                // does not move it.
                switch (entityData.Type)
                {
                    case EntityDataType.Invalid:
                        FSLogger.Info("it's invalid entity");
                        break;
                    default:
                        entityData.Entity = entity;
                        OnUpdateEntityData?.Invoke(entityData, entity);
                        break;
                }
            }
            // Every path of this method returns false.
            return false;
        }

        /// <summary>
        /// 엔티티 삭제 
        /// </summary>
        /// <param name="entityData">삭제 할 엔티티 데이터</param>
        public bool RemoveEntity(EntityData entityData)
        {
            if (entityData == null)
            {
                FSLogger.Error("entityData is null");
                return false;
            }

            FSLogger.Info("RemoveEntity parent.entity.ID:" + entityData.Entity.ID + " entity.ID:" + entityData.Entity.ID + " classID:" + entityData.Entity.ClassID + " instanceID:" + entityData.Entity.InstanceID);
            using (CheckTime checktime = new CheckTime("RemoveEntity", nameof(RemoveEntity)))
            {
                // Only the six tab, layer and tile types are removed from their list. Root, the
                // side roots and any other type log and return false without raising
                // OnRemoveEntityData. Children of the removed node are not touched and stay in
                // their lists.
                switch (entityData.Type)
                {
                    case EntityDataType.LeftTab:
                        LeftTab.Remove(entityData);
                        break;
                    case EntityDataType.RightTab:
                        RightTab.Remove(entityData);
                        break;
                    case EntityDataType.LeftLayer:
                        LeftLayer.Remove(entityData);
                        break;
                    case EntityDataType.RightLayer:
                        RightLayer.Remove(entityData);
                        break;
                    case EntityDataType.LeftTile:
                        LeftTile.Remove(entityData);
                        break;
                    case EntityDataType.RightTile:
                        RightTile.Remove(entityData);
                        break;
                    default:
                        {
                            FSLogger.Error("Invalid !!!!!!!!!!!!!!!!!!!");
                            return false;
                        }
                }
                OnRemoveEntityData?.Invoke(entityData);
            }
            // Returns false after a removal as well.
            return false;
        }

        /// <summary>
        /// Entity 특정 위치 이동
        /// </summary>
        /// <param name="parent">이동 시킬 곳의 owner entity</param>
        /// <param name="previous">이동 시킬 곳의 이전 entity</param>
        /// <param name="current">이동 할 entity</param>
        public bool MoveEntity(EntityData parent, EntityData previous, EntityData current)
        {
            // A move needs a destination given by parent, by previous, or by both when previous is
            // already a child of parent. current must exist and have a parent.
            if (parent == null && previous == null)
            {
                FSLogger.Error("Parent and Previous entityDatas are both null");
                return false;
            }
            if (current == null)
            {
                FSLogger.Error("Current entityData is null");
                return false;
            }
            if (parent != null && previous != null && previous.Parent != parent)
            {
                FSLogger.Error("Cannot find previous parent");
                return false;
            }
            if (current.Parent == null)
            {
                FSLogger.Error("Cannot find current parent");
                return false;
            }
            FSLogger.Info("MoveEntity parent.entity.ID:" + parent?.Entity.ID + " previous.entity.ID:" + previous?.Entity.ID + " current.entity.ID:" + current?.Entity.ID);
            // The event fires before the map changes, so handlers still see current's old Parent
            // and Type.
            OnMoveEntityData?.Invoke(parent, previous, current);
            // When parent is null, the destination is previous's parent; the checks above ensure
            // at least one of the two is set.
            EntityData newParent = parent ?? previous.Parent;
            // A move within the same parent only raises the event, since list order is not
            // tracked. Otherwise the node leaves every list, is relinked and reset to Invalid so a
            // non-matching new parent cannot leave a stale type, then is classified again. For
            // example, a tile moved from a LeftLayer to a RightLayer ends in RightTile, while its
            // children keep their old types.
            if (newParent != null && newParent != current.Parent)
            {
                m_RemoveEntityDataFromMap(current);
                current.Parent = newParent;
                current.Type = EntityDataType.Invalid;
                m_AddEntityDataToMap(current);
            }
            // Returns false on every path.
            return false;
        }

        /// <summary>
        /// Removes the node from all six lists without looking at its Type; List.Remove drops the
        /// first match and does nothing when the node is absent. Root and the side-root references
        /// are not cleared.
        /// </summary>
        private void m_RemoveEntityDataFromMap(EntityData ed)
        {
            LeftTab.Remove(ed);
            RightTab.Remove(ed);
            LeftLayer.Remove(ed);
            RightLayer.Remove(ed);
            LeftTile.Remove(ed);
            RightTile.Remove(ed);
        }
    }
}
