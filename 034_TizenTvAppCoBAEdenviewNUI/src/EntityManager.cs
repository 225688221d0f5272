/*
 * Builds an in-memory tree of entities from presentation records keyed by UID and turns that tree
 * into view-model tiles through PageModelManager. Records are loaded into presentationDataBaseDic.
 * CreateAllEntity then walks each record's underscore-separated child UID list depth first,
 * reusing, replacing or adding entities and registering them per path and UID.
 * CreateChildrenViewModel walks the finished tree: children judged sync get tiles at once, and the
 * rest wait in HIGH, MID and LOW queues. A page focus event or a one-shot timer starts a repeating
 * 100 ms timer that drains those queues in short slices and yields to pending key input.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Page = Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// CCDB Controller에서 DB를 어떻게 사용할지에 대한 Class
    /// 1. CCDB에서 Preseantation DataBase를 기준으로 Entity를 Hierachy구조로 구성.
    /// EntityManager는 Entity Tree 관리와 Entity Tree의 정보와 CCDB의 Preseantation DataBase를 기준으로 ViewModel 생성을 담당
    /// ViewModel의 속성 변경은 CCDB에서 받은 갱신 정보에서 Persentation DataBase가 갱신 된 후 수행한다.
    /// </summary>
    public class EntityManager : Singleton<EntityManager>
    {
        //ContorlDBHandler Path별 관리, Key : Path(string), InstanceIndex(int), Value : Entity
        private Dictionary<string, Dictionary<int, Entity>> uidEntityMap = new Dictionary<string, Dictionary<int, Entity>>();
        //Parent별 Child 관리, Key : Parent Entity(Entity), Value : Children Entity List(List<Entity>)
        private Dictionary<Entity, List<Entity>> entityChildrenMap = new Dictionary<Entity, List<Entity>>();
        /// <summary>
        /// Category entities keyed by ID, filled only through UpdateCategoryEntityMap. Removals
        /// from the tree do not touch this dictionary.
        /// </summary>
        private Dictionary<string, Entity> categoryEntityDic = new Dictionary<string, Entity>();
        //Root(HomeScreen) Entity
        public Entity RootEntity { get; set; } = null;
        //중간에 추가되는 Entity를 관리하기 위해 addViewModelDic과 별개로 관리
        private List<Entity> syncAddEntityList = new List<Entity>();

        /// <summary>
        /// Raw presentation records keyed by UID; CreateAllEntity reads each record's child UID
        /// list from here. Dictionary.Add throws on a repeated UID, so ClearPresentationDataBase
        /// must run before a fresh load.
        /// </summary>
        private Dictionary<int, PresentationDataBase> presentationDataBaseDic = new Dictionary<int, PresentationDataBase>();
        //VM 생성 우선 순위에 따른 ViewModel 생성 관리
        private Dictionary<VMPrioirty, Queue<AddValue>> addViewModelDic = new Dictionary<VMPrioirty, Queue<AddValue>>();
        //Sync로 처리되는 Tile 개수
        private static readonly int SYNC_TILE_RANGE = 3;
        /// <summary>
        /// Number of leading depth-4 children queued as MID rather than LOW in the AOT walk;
        /// SYNC_TILE_RANGE plays the same role at depths 3 and 4 in the normal walk.
        /// </summary>
        private static readonly int SYNC_TILE_RANGE_AOT = 6;
        /// <summary>
        /// Set once StartVMLoading finds queued work and starts draining it; while true, focus
        /// events and the loading timer tick do nothing. CreateChildrenViewModel resets it.
        /// </summary>
        private bool pageLoadingCompleted = false;
        /// <summary>
        /// Records that the first focus event has already armed the loading timer, so a later event
        /// starts loading at once.
        /// </summary>
        private bool defaultViewFocusGained = false;
        /// <summary>
        /// One-shot delay before queued view models are created; its tick returns false, so it
        /// fires once per Start.
        /// </summary>
        private Timer loadingVMTimer = null;
        /// <summary>
        /// Repeating 100 ms timer that keeps calling CreateViewModel while that method reports
        /// unfinished work.
        /// </summary>
        private Timer createVMTimer = null;
        private PageModelManager pageModel = null;

        public EntityManager()
        {
            // Any focus change of the page may start deferred view-model loading; the finalizer
            // removes this handler and the callback below.
            Page.CurrentState.FocusChanged += PageLoadingCompleted;
            pageModel = Singleton<PageModelManager>.GetInstance();
            // Lets PageModelManager look up an entity's children through this tree instead of
            // keeping its own copy.
            pageModel.GetEntityChildren = GetChildren;
        }

        ~EntityManager()
        {
            Page.CurrentState.FocusChanged -= PageLoadingCompleted;
            pageModel.GetEntityChildren = null;
        }

        //ContorlDB Path 별로 Entity를 Reload 해야 하므로 Entity별 UniqueID 초기화
        public bool UpdateCategoryEntityMap(string ID, Entity entity)
        {
            // Returns true only when the stored entity changes, either for a new ID or for a
            // different entity under an existing ID. Registering the same pair again returns
            // false, and a blank ID or null entity is logged and rejected.
            if (String.IsNullOrWhiteSpace(ID) || entity == null)
            {
                FSLogger.Exception(new Exception("ID or Entity is null"));
                return false;
            }
            if (categoryEntityDic.ContainsKey(ID))
            {
                if (entity == categoryEntityDic[ID])
                {
                    return false;
                }
                else
                {
                    categoryEntityDic[ID] = entity;
                    return true;
                }
            }
            else
            {
                categoryEntityDic.Add(ID, entity);
                return true;
            }
        }

        public Tile GetCategoryTile(string ID)
        {
            // Searches only the root's direct children by ID, not categoryEntityDic, and returns
            // null when the match has no tile yet.
            if (RootEntity != null && entityChildrenMap.ContainsKey(RootEntity))
            {
                List<Entity> tempList = entityChildrenMap[RootEntity];
                foreach (Entity entity in tempList)
                {
                    if (entity.ID == ID)
                    {
                        return GetTile(entity);
                    }
                }
            }
            return null;
        }

        public Entity GetCategoryEntity(string ID)
        {
            if (!String.IsNullOrWhiteSpace(ID) && categoryEntityDic.ContainsKey(ID))
            {
                return categoryEntityDic[ID];
            }
            return null;
        }

        public Entity GetEntity(string path, int UID)
        {
            // Both the path map and the UID must exist. CreateEntityMap has to run for a path
            // before anything registered under that path can be found.
            if (uidEntityMap.ContainsKey(path) && uidEntityMap[path].ContainsKey(UID))
            {
                return uidEntityMap[path]
                    .GetOrDefault(UID);
            }

            return null;
        }

        public void TryNotifyDataChanged(Entity entity)
        {
            // Entities with no tile yet are skipped, so notifying before the view model exists
            // does nothing.
            var tile = GetTile(entity);
            if (tile != null)
            {
                pageModel.TryNotifyDataChanged(tile);
            }
        }

        public void SetRoot()
        {
            Tile tile;
            // Re-sends the root tile to FullViewModel; does nothing until AddEntity has created
            // the root and its tile.
            if (RootEntity != null && (tile = GetTile(RootEntity)) != null)
            {
                FSLogger.InfoC("SetRoot");
                Singleton.Resolve<FullViewModel>()?.SetRoot(tile);
            }
        }

        /// <summary>
        /// Drains only the HIGH queue synchronously and creates each tile without per-item
        /// notification. A parent is notified once the next item belongs to a different parent, so
        /// consecutive siblings share one notification. MID and LOW items stay for the timer.
        /// </summary>
        public void SyncHighPriorityViewModel()
        {
            Entity preParentEntity = null;
            while (true)
            {
                if (!UnLoadedViewModelList(VMPrioirty.HIGH))
                {
                    break;
                }
                if (!GetAddValue(VMPrioirty.HIGH, out AddValue addValue))
                {
                    break;
                }
                if (addValue == null)
                {
                    break;
                }
                AddViewModel(addValue.ParentEntity, addValue.CurrentEntity, false);
                if (preParentEntity != null)
                {
                    if (addValue.ParentEntity != preParentEntity)
                    {
                        TryNotifyDataChanged(preParentEntity);
                    }
                }
                FSLogger.DebugC("%s1", s1: addValue?.CurrentEntity?.ID);
                preParentEntity = addValue.ParentEntity;
            }
        }

        /// <summary>
        /// Logs the children of a category found in categoryEntityDic and returns that category
        /// entity. Returns null when the ID is absent or maps to null.
        /// </summary>
        public Entity PrintCategoryChildren(string cateogryID)
        {
            Entity entity;
            if (cateogryID != null && categoryEntityDic.ContainsKey(cateogryID) && (entity = categoryEntityDic[cateogryID]) != null)
            {
                List<Entity> tempList = GetChildren(entity);
                for (int i = 0; i < (tempList != null ? tempList.Count : 0); i++)
                {
                    FSLogger.InfoC("ChildList[%d1] - %s1", i, s1: tempList[i]?.ID);
                }

                return entity;
            }
            return null;
        }

        public void PrintChildren(Tile tile)
        {
            if (tile?.ViewPluginEntity != null)
            {
                List<Entity> tempList = GetChildren(tile.ViewPluginEntity);
                // Only lists with more than five children are logged; smaller lists produce no
                // output.
                if (tempList?.Count > 5)
                {
                    for (int i = 0; i < tempList.Count; i++)
                    {
                        FSLogger.InfoC("ChildList[%d1] - %s1", i, s1: tempList[i]?.ID);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live list stored in the map, not a copy, so changes made by the caller alter
        /// the tree. Returns null for an entity with no entry.
        /// </summary>
        public List<Entity> GetChildren(Entity entity)
        {
            if (entityChildrenMap.ContainsKey(entity))
            {
                return entityChildrenMap[entity];
            }
            return null;
        }

        /// <summary>
        /// Removes every child of parentEntity together with its subtree, tiles and UID entries,
        /// but keeps the parent's entry as an empty list.
        /// </summary>
        public void RemoveChildrenMap(string path, Entity parentEntity)
        {
            List<Entity> tempList = GetChildren(parentEntity);
            if (tempList?.Count > 0)
            {
                List<Entity> removeChild = new List<Entity>();
                // Iterates over a copy because RemoveItem removes each child from the live list;
                // indexing the live list directly would skip entries as the list shrinks.
                removeChild = tempList.ToList();
                for (int i = 0; i < removeChild.Count; i++)
                {
                    RemoveItem(path, parentEntity, removeChild[i], false);
                }
                tempList.Clear();
                removeChild.Clear();
                // tempList is the same list object already stored in the map, so this store leaves
                // the parent mapped to an empty list.
                UpdateEntityMap(parentEntity, tempList);
            }
        }

        /// <summary>
        /// Matches the first map key whose ID equals parentID and returns a copy of its children,
        /// or an empty list when nothing matches, so callers can enumerate while the tree changes.
        /// </summary>
        public List<Entity> GetChildren(string parentID)
        {
            List<Entity> children = entityChildrenMap.FirstOrDefault(x => x.Key.ID == parentID).Value;
            //AND. invalid exception 회피
            return children != null ? new List<Entity>(children) : new List<Entity>();
        }

        /// <summary>
        /// Must run before entities are registered for a path, because UpdateUIDEntityMap ignores
        /// unknown paths. An existing map for the path is kept, not reset.
        /// </summary>
        public void CreateEntityMap(string path)
        {
            if (!uidEntityMap.ContainsKey(path))
            {
                uidEntityMap[path] = new Dictionary<int, Entity>();
            }
        }

        public void UpdateUIDEntityMap(string path, int UID, Entity entity)
        {
            // Unknown paths are ignored without a log.
            if (uidEntityMap.ContainsKey(path))
            {
                FSLogger.InfoC("[%s1], [%d1], [%s2]", s1: path, d1: UID, s2: entity?.ClassID);
                if (uidEntityMap[path].ContainsKey(UID))
                {
                    // An existing UID is rebound to the new entity, even if another UID also holds
                    // that entity.
                    uidEntityMap[path][UID] = entity;
                }
                else
                {
                    // For a new UID, any UID already holding this entity is dropped first.
                    // Example: {5: A} with A registered under 9 gives {9: A}.
                    if (uidEntityMap[path].ContainsValue(entity))
                    {
                        var key = uidEntityMap[path].FirstOrDefault(X => X.Value == entity).Key;
                        uidEntityMap[path].Remove(key);
                    }

                    uidEntityMap[path].Add(UID, entity);
                }
            }
        }

        public void ClearPresentationDataBase()
        {
            presentationDataBaseDic.Clear();
        }

        /// <summary>
        /// Null records are ignored; adding the same UID twice throws from Dictionary.Add.
        /// </summary>
        public void AddPresentationDataBase(int UID, PresentationDataBase childData)
        {
            if (childData != null)
            {
                presentationDataBaseDic.Add(UID, childData);
            }
        }

        /// <summary>
        /// Builds the subtree below parentUID from the loaded records. Example: childEntityList
        /// "12_15_x" yields UIDs 12 and 15; "x" fails to parse and is skipped, and UIDs without a
        /// record are skipped too. The whole level is created and stored before recursing into each
        /// child.
        /// </summary>
        public void CreateAllEntity(ControlDBHandler handler, Entity parentEntity, int parentUID)
        {
            if (presentationDataBaseDic.ContainsKey(parentUID))
            {
                String children = presentationDataBaseDic[parentUID].childEntityList;
                String[] items = children?.Split('_');
                // Split returns at least one element for any non-null string, so this early return
                // happens only when childEntityList is null.
                if ((items != null ? items.Length : 0) <= 0)
                {
                    return;
                }
                List<Entity> childList = new List<Entity>();
                Dictionary<Entity, int> childUIDList = new Dictionary<Entity, int>();
                foreach (String item in items)
                {
                    int uid;
                    if (!int.TryParse(item, NumberStyles.Any, CultureInfo.InvariantCulture, out uid))
                    {
                        continue;
                    }
                    if (presentationDataBaseDic.ContainsKey(uid))
                    {
                        PresentationDataBase childData = presentationDataBaseDic[uid];
                        if (childData == null)
                        {
                            FSLogger.ErrorC("[CreateAllEntity Exception] No Child Data: ParentUID(%d1)", uid);
                            continue;
                        }
                        // Entities are resolved under CCDB.PATH, reusing an existing entity for
                        // this UID or component when one is found.
                        Entity child = CreateEntity(CCDB.PATH, parentEntity, childData);
                        if (child != null)
                        {
                            childList.Add(child);
                            childUIDList.Add(child, uid);
                        }
                        else
                        {
                            FSLogger.ErrorC("[CreateAllEntity Exception] Can't Create Entity[UID:%d1", uid);
                        }
                    }
                }
                // Takes effect only if the parent already has an entry in entityChildrenMap;
                // otherwise UpdateEntityMap leaves the map unchanged.
                UpdateEntityMap(parentEntity, childList);
                if (childList.Count > 0)
                {
                    for (int i = 0; i < childList.Count; i++)
                    {
                        // childUIDList carries each child's UID, so the recursion reads that
                        // child's own record.
                        CreateAllEntity(handler, childList[i], childUIDList[childList[i]]);
                    }
                }
                childUIDList.Clear();
            }
        }

        /// <summary>
        /// Linear scan over every child list. Returns the first parent whose list contains the
        /// entity, or null for the root or an unattached entity.
        /// </summary>
        private Entity GetParent(Entity entity)
        {
            foreach (KeyValuePair<Entity, List<Entity>> pair in entityChildrenMap)
            {
                if (pair.Value.Contains(entity))
                {
                    return pair.Key;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks for ID among the children of the first map key whose ClassID equals parentID. The
        /// first child with a matching ID decides the result: it is returned only while still
        /// registered under path in uidEntityMap, and otherwise null is returned without checking
        /// later siblings.
        /// </summary>
        public Entity GetEntity(string path, string ID, string parentID)
        {
            if (string.IsNullOrWhiteSpace(ID))
            {
                FSLogger.Exception(new Exception("ID is null"));
                return null;
            }

            var childrenList = entityChildrenMap.FirstOrDefault(x => x.Key.ClassID == parentID).Value;
            for (int i = 0; i < (childrenList?.Count ?? 0); i++)
            {
                if (childrenList[i].ID == ID)
                {
                    if (path != null && uidEntityMap.ContainsKey(path))
                    {
                        if (uidEntityMap[path].ContainsValue(childrenList[i]))
                        {
                            return childrenList[i];
                        }
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Tiles live in PageModelManager; a null entity yields null without querying it.
        /// </summary>
        internal Tile GetTile(Entity entity)
        {
            if (entity != null)
            {
                return pageModel.GetTile(entity);
            }
            return null;
        }

        /// <summary>
        /// Sync children get their tile at once and are recorded in syncAddEntityList, which
        /// UpdateEntityChildren later consults. Other children wait in the queue for their
        /// priority.
        /// </summary>
        private void SetPrioirtyViewModel(Entity parent, Entity curr, bool sync, VMPrioirty prioirty)
        {
            if (sync)
            {
                AddSyncCreateEntitiyList(curr);
                AddViewModel(parent, curr, false);
            }
            else
            {
                AddViewModelDic(parent, curr, prioirty);
            }
        }

        /// <summary>
        /// Queues are created on demand, and items within one priority come out first-in first-out.
        /// </summary>
        private void AddViewModelDic(Entity parent, Entity curr, VMPrioirty prioirty)
        {
            if (!addViewModelDic.ContainsKey(prioirty))
            {
                addViewModelDic.Add(prioirty, new Queue<EntityManager.AddValue>());
            }
            addViewModelDic[prioirty].Enqueue(new AddValue(parent, curr, false));
        }

        /// <summary>
        /// One deferred tile creation: the parent whose tile it attaches to and the entity to show.
        /// Items queued by AddViewModelDic always carry TryNotify false.
        /// </summary>
        public class AddValue
        {
            public Entity ParentEntity { get; set; }
            public Entity CurrentEntity { get; set; }
            public bool TryNotify { get; set; } = false;
         
            public AddValue(Entity parent, Entity curr, bool tryNotify)
            {
                ParentEntity = parent;
                CurrentEntity = curr;
                TryNotify = tryNotify;
            }
        }

        /// <summary>
        /// Handles FocusChanged. The first event only restarts the one-shot loadingVMTimer, and a
        /// later event before loading has begun starts loading at once. Each call stops the timer
        /// first, so an early event restarts the full delay.
        /// </summary>
        public void PageLoadingCompleted()
        {
            // AOT App Start 방식으로 인해 Home Focus Load 보단 Focus Start 기준으로 ViewMode Loading 수행
            FSLogger.ErrorC("PageLoadingCompleted");
            if (pageLoadingCompleted == false)
            {
                loadingVMTimer?.Stop();
                if (defaultViewFocusGained == false)
                {
                    defaultViewFocusGained = true;
                    loadingVMTimer?.Start();
                }
                else
                {
                    StartVMLoading();
                }
            }
        }

        /// <summary>
        /// True while any priority queue still holds items; a queue that was never created counts
        /// as empty.
        /// </summary>
        public bool CheckAllUnLoadedViewModel()
        {
            if (UnLoadedViewModelList(VMPrioirty.HIGH) || UnLoadedViewModelList(VMPrioirty.LOW) || UnLoadedViewModelList(VMPrioirty.MID))
            {
                FSLogger.InfoC("Has UnLoadedViewModelList");
                return true;
            }
            else
            {
                FSLogger.InfoC("No UnLoadedViewModelList");
                return false;
            }
        }

        //Page Load가 완료 된 이 후 호출 된다.
        public void StartVMLoading()
        {
            // Loading is marked as started only when work exists, so a call with empty queues
            // leaves later focus events free to trigger it. createVMTimer is non-null here because
            // items are queued only by RequestCreateViewModel, which runs after
            // CreateChildrenViewModel creates the timers.
            if (CheckAllUnLoadedViewModel())
            {
                FSLogger.InfoC("StartViewModelLoading");
                pageLoadingCompleted = true;
                createVMTimer.Start();
            }
        }

        /// <summary>
        /// Depth-first walk that decides, for every descendant of parent, whether its tile is
        /// created now or queued and at which priority. Each call starts from the default sync
        /// range and MID priority. The sync and priority values computed for one child carry over
        /// to the next sibling unless the depth rule overwrites them, and forcedSync makes every
        /// descendant sync.
        /// </summary>
        private void RequestCreateViewModel(Entity parent, int depth, bool sync, bool forcedSync = false, bool menuChild = false, bool aotCategory = false)
        {
            if (entityChildrenMap.ContainsKey(parent))
            {
                int nextDepth = depth + 1;
                VMPrioirty prioirty = VMPrioirty.MID;
                List<Entity> childList = entityChildrenMap[parent];
                int syncRange = GUIDef.DEFAULT_SYNC_RANGE;
                bool childSync = sync;

                // aotCategory selects the alternative depth rules used for the first-screen or
                // CNMediaPage parent.
                if (aotCategory)
                {
                    GetCurentItemSyncRangeAOT(parent, depth, sync, ref syncRange);
                }
                else
                {
                    GetCurentItemSyncRange(parent, depth, sync, ref syncRange);
                }

                for (int i = 0; i < (childList?.Count ?? 0); i++)
                {
                    if (aotCategory)
                    {
                        GetChildSyncAndPrioirtyAOT(childList, i, depth, ref syncRange, ref childSync, ref prioirty);
                    }
                    else
                    {
                        GetChildSyncAndPrioirty(childList, i, depth, ref syncRange, ref childSync, ref prioirty);
                    }

                    // menuChild forces HIGH priority for the whole subtree below the system tile's
                    // children, whatever the depth rules decided.
                    if (menuChild)
                    {
                        prioirty = VMPrioirty.HIGH;
                    }
                    SetPrioirtyViewModel(parent, childList[i], childSync || forcedSync, prioirty);
                    // Runs after the child's own request, so the first child of the system tile
                    // keeps its computed sync flag. Its subtree and later siblings become menu
                    // children, and childSync drops to false unless a depth rule recomputes it.
                    if (parent?.ID == GUIDef.SYSTEM_TILE_ID)
                    {
                        childSync = false;
                        menuChild = true;
                    }
                    FSLogger.InfoC("Requset_Child [%s1], nextdepth:[%d1], childSync [%s2], forcedSync:[%s3]",
                                    s1: childList[i]?.ID, d1: nextDepth, s2: childSync ? "true" : "false", s3: forcedSync ? "true" : "false");
                    // The child recurses with its own sync decision, so the children of a queued
                    // entity start as queued unless a depth rule turns them sync.
                    RequestCreateViewModel(childList[i], nextDepth, childSync || forcedSync, forcedSync, menuChild, aotCategory);
                }
            }
        }

        /// <summary>
        /// Refreshes syncRange from the parent's UIJson extension.sync_range at depth 1, and at
        /// depth 3 when the parent is sync. At depth 1, a missing value or one equal to the default
        /// becomes 3, so three top-level children are sync by default. Parsing has no guard, so
        /// UIJson must hold a JSON object at these depths.
        /// </summary>
        private void GetCurentItemSyncRange(Entity curParent, int depth, bool sync, ref int syncRange)
        {
            if (depth == 1
                || (sync && depth == 3))
            {
                JObject jObject = JObject.Parse(curParent?.CurrentElement?.UIJson);
                CategoryRootExtension category = jObject["extension"]?.ToObject<CategoryRootExtension>();
                syncRange = category?.sync_range ?? GUIDef.DEFAULT_SYNC_RANGE;
                if (depth == 1)
                {
                    if (syncRange == GUIDef.DEFAULT_SYNC_RANGE)
                    {
                        syncRange = 3;
                    }
                }
                FSLogger.InfoC("[syncRange_Updated] ParentID [%s1], SyncRange [%d1]", s1: curParent?.ID, d1: syncRange);
            }
        }

        /// <summary>
        /// Same as GetCurentItemSyncRange, except that sync parents are refreshed at depth 2
        /// instead of 3.
        /// </summary>
        private void GetCurentItemSyncRangeAOT(Entity curParent, int depth, bool sync, ref int syncRange)
        {
            if (depth == 1
                || (sync && depth == 2))
            {
                JObject jObject = JObject.Parse(curParent?.CurrentElement?.UIJson);
                CategoryRootExtension category = jObject["extension"]?.ToObject<CategoryRootExtension>();
                syncRange = category?.sync_range ?? GUIDef.DEFAULT_SYNC_RANGE;
                if (depth == 1)
                {
                    if (syncRange == GUIDef.DEFAULT_SYNC_RANGE)
                    {
                        syncRange = 3;
                    }
                }
                FSLogger.InfoC("[syncRange_Updated] ParentID [%s1], SyncRange [%d1]", s1: curParent?.ID, d1: syncRange);
            }
        }

        /// <summary>
        /// At depth 1, the first syncRange children are sync: range 3 makes indices 0 to 2 sync and
        /// queues index 3 onward. At depth 3, when a range was set, each invisible child widens the
        /// range by one before the test, so hidden children do not use up the budget. There the
        /// first SYNC_TILE_RANGE children get MID and later ones LOW. Depth 4 sets priority only,
        /// and other depths change nothing.
        /// </summary>
        private void GetChildSyncAndPrioirty(List<Entity> childLIst, int childIndex, int depth, ref int syncRange, ref bool childSync, ref VMPrioirty prioirty)
        {
            switch (depth)
            {
                case 1:
                    childSync = (childIndex < syncRange);
                    break;
                case 3:
                    if (syncRange != GUIDef.DEFAULT_SYNC_RANGE)
                    {
                        if (!childLIst[childIndex].Visible)
                        {
                            syncRange++;
                        }
                        // Example with range 2: invisible child 0 raises it to 3, so children 0, 1
                        // and 2 are sync and child 3 is not.
                        childSync = childIndex < syncRange;
                    }
                    prioirty = SYNC_TILE_RANGE > childIndex ? VMPrioirty.MID : VMPrioirty.LOW;
                    break;
                case 4:
                    prioirty = SYNC_TILE_RANGE > childIndex ? VMPrioirty.MID : VMPrioirty.LOW;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// AOT rules: depth 1 has no case, so its children keep the inherited sync flag. Depths 2
        /// and 4 apply the same invisible-child widening. Depth 2 always queues at MID, while depth
        /// 4 uses MID for the first SYNC_TILE_RANGE_AOT children and LOW after them.
        /// </summary>
        private void GetChildSyncAndPrioirtyAOT(List<Entity> childLIst, int childIndex, int depth, ref int syncRange, ref bool childSync, ref VMPrioirty prioirty)
        {
            switch (depth)
            {
                case 2:
                    if (syncRange != GUIDef.DEFAULT_SYNC_RANGE)
                    {
                        if (!childLIst[childIndex].Visible)
                        {
                            syncRange++;
                        }
                        childSync = childIndex < syncRange;
                    }
                    prioirty = VMPrioirty.MID;
                    break;
                case 4:
                    if (syncRange != GUIDef.DEFAULT_SYNC_RANGE)
                    {
                        if (!childLIst[childIndex].Visible)
                        {
                            syncRange++;
                        }
                        childSync = childIndex < syncRange;
                    }
                    prioirty = SYNC_TILE_RANGE_AOT > childIndex ? VMPrioirty.MID : VMPrioirty.LOW;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Keeps each entity once; the list is cleared when a new walk starts and when queued
        /// loading finishes.
        /// </summary>
        private void AddSyncCreateEntitiyList(Entity curr)
        {
            if (curr != null && !syncAddEntityList.Contains(curr))
            {
                syncAddEntityList.Add(curr);
            }
        }

        /// <summary>
        /// Resolves the entity for one record, first by UID under path and then by component ID
        /// among the parent's children. A match of the same class is rebound to the UID and
        /// refreshed, while one of a different class is removed with its subtree and replaced. No
        /// tile is created or refreshed here, though a replacement removes the old tile.
        /// </summary>
        public Entity CreateEntity(string path, Entity parentEntity, PresentationDataBase childData)
        {
            if (childData != null && !string.IsNullOrWhiteSpace(path))
            {
                var child = GetEntity(path, childData.UID);
                // The fallback lookup needs both a component ID and a parent ID, so a record with
                // no parent depends on the UID lookup alone.
                if (child == null
                    && !string.IsNullOrWhiteSpace(childData.componentID)
                    && !string.IsNullOrWhiteSpace(parentEntity?.ID)
                    )
                {
                    child = GetEntity(path, childData.componentID, parentEntity.ID);
                }

                if (child == null)
                {
                    child = AddEntity(path, parentEntity, childData, false);
                    FSLogger.InfoC("AddItem [%d1][%s1]", childData.UID, s1: child?.ID ?? "comp=null");
                }
                else
                {
                    if (childData.GetClassID() == child.ClassID)
                    {
                        UpdateUIDEntityMap(path, childData.UID, child);
                        UpdateItem(child, childData, false);
                    }
                    else
                    {
                        RemoveItem(path, parentEntity, child, false);
                        FSLogger.ErrorC("[Remove -> Add] Current(%s1) != New(%s2). UID[%d1]",
                                        s1: child.ID, s2: childData.componentID, d1: childData.UID);
                        child = AddEntity(path, parentEntity, childData, false);
                    }
                    FSLogger.InfoC("UpdateItem [%d1][%s1]", childData.UID, s1: child?.ID ?? "comp=null");
                }
                return child;
            }
            return null;
        }

        /// <summary>
        /// Reconciles one parent's children with a new record list. Records are matched or created
        /// in order, old children missing from the result are removed, and the resulting order
        /// becomes the parent's child list. A null or empty record list removes all children.
        /// </summary>
        public void UpdateEntityChildren(string path, Entity parentEntity, List<PresentationDataBase> childDataList, bool syncVM = false)
        {
            List<Entity> childEntList = new List<Entity>();

            if (childDataList == null || childDataList.Count == 0)
            {
                FSLogger.ErrorC("[UpdateEntityChild] No Child PresentationDataBase");
                // Removal here always uses CCDB.PATH, whatever path was passed.
                RemoveChildrenMap(CCDB.PATH, parentEntity);
            }
            else
            {
                for (int i = 0; i < childDataList.Count; i++)
                {
                    Entity child = CreateEntity(path, parentEntity, childDataList[i]);
                    if (child != null)
                    {
                        childEntList.Add(child);
                    }
                }

                List<Entity> oldChild = GetChildren(parentEntity);
                if (oldChild != null)
                {
                    // Compares by reference: any old child that CreateEntity did not return again
                    // is removed.
                    List<Entity> removeChildList = new List<Entity>(oldChild);
                    for (int i = 0; i < (childEntList?.Count ?? 0); i++)
                    {
                        if (removeChildList.Contains(childEntList[i]))
                        {
                            removeChildList.Remove(childEntList[i]);
                        }
                    }

                    foreach (Entity removeEntity in removeChildList)
                    {
                        FSLogger.InfoC("RemoveItem [%s1]", s1: removeEntity?.ID);

                        RemoveItem(CCDB.PATH, parentEntity, removeEntity, false);
                    }
                }
            }

            // The new list is stored only when the parent already has an entry. Tiles are then
            // reconciled only if syncVM is set.
            UpdateEntityMap(parentEntity, childEntList);
            if (syncVM)
            {
                bool isSbPage = CCDB.PATH?.Contains(GUIDef.SIDEBAR_PROCESS) ?? false;
                // needToForceTryNotify is true only when every queue is empty; syncAddEntity says
                // whether parentEntity got its tile synchronously in the last walk.
                bool needToForceTryNotify = syncVM && !CheckAllUnLoadedViewModel();
                bool syncAddEntity = syncAddEntityList.Contains(parentEntity);
                pageModel.UpdateViewModelChildren(parentEntity, isSbPage, needToForceTryNotify, syncAddEntity);
            }
        }

        /// <summary>
        /// Starts a fresh view-model walk below parent. MID and LOW queues are emptied while HIGH
        /// items survive, state from the previous walk is reset, and children are requested with
        /// sync true at the given depth.
        /// </summary>
        public void CreateChildrenViewModel(Entity parent, int depth = 1, bool forcedSync = false)
        {
            if (parent == null)
            {
                FSLogger.DebugC("ParentID : null");
            }
            else
            {
                FSLogger.DebugC("ParentID : %s1", s1: parent.ID);
                CreateUnLoadedViewModelList(VMPrioirty.HIGH);
                CreateUnLoadedViewModelList(VMPrioirty.LOW);
                CreateUnLoadedViewModelList(VMPrioirty.MID);

                pageModel.ClearUpdateParentEntity();
                syncAddEntityList.Clear();
                pageLoadingCompleted = false;
                defaultViewFocusGained = false;

                if (loadingVMTimer == null)
                {
                    // Created once and reused, with a delay of 2500 ms on low and mid performance
                    // models and 1500 ms otherwise.
                    loadingVMTimer = new Timer((uint)((GUIDef.LOW_PERF_MODEL || GUIDef.MID_PERF_MODEL) ? 2500 : 1500));
                    loadingVMTimer.Tick += delegate
                    {
                        if (pageLoadingCompleted == false)
                        {
                            StartVMLoading();
                        }

                        // Returning false makes the timer fire once per Start.
                        return false;
                    };
                }

                if (createVMTimer == null)
                {
                    createVMTimer = new Timer(100);
                    createVMTimer.Tick += delegate
                    {
                        // Returning true keeps the timer repeating every 100 ms until
                        // CreateViewModel reports that every queue is empty.
                        if (CreateViewModel())
                        {
                            return true;
                        }

                        return false;
                    };
                }
                // Stops pending ticks from the previous walk before new items are requested.
                createVMTimer.Stop();
                loadingVMTimer.Stop();
                if (depth == 1)
                {
                    // A depth-1 walk shortens the delay to 1500 or 1200 ms; because the timer is
                    // reused, that Interval stays in effect for later walks.
                    loadingVMTimer.Interval = (uint)((GUIDef.LOW_PERF_MODEL || GUIDef.MID_PERF_MODEL) ? 1500 : 1200);
                }

                bool cnMediaPage = false;
                // On Android TV the first screen and CNMediaPage parents use the AOT depth rules.
                if (GUIDef.ANDROID_TV_FLAG)
                {
                    var tile = GetTile(parent);
                    if (tile != null)
                    {
                        FSLogger.InfoC("CreateChildrenViewModel[%s1] [%s2] ", s1: tile?.CurrentElement?.Type, s2: tile.ID);
                        if (tile?.ID == "s/firstscreen" || tile?.CurrentElement?.Type == "CNMediaPage")
                        {
                            cnMediaPage = true;
                        }
                    }
                }
                FSLogger.InfoC("CreateChildrenViewModel[%s1]-depth[%d1]-cnMediaPage[%s2]", s1: parent?.ID, d1: depth, s2: cnMediaPage ? "true" : "false");
                RequestCreateViewModel(parent, depth, true, forcedSync, false, cnMediaPage);
            }
        }

        private bool UnLoadedViewModelList(VMPrioirty prioirty)
        {
            if (addViewModelDic.ContainsKey(prioirty) && addViewModelDic[prioirty].Count > 0)
            {
                return true;
            }
            return false;
        }

        private void ClearUnLoadedViewModelList(VMPrioirty prioirty)
        {
            if (addViewModelDic.ContainsKey(prioirty))
            {
                addViewModelDic[prioirty].Clear();
            }
        }

        /// <summary>
        /// Ensures the queue exists. For a new walk, MID and LOW are emptied but HIGH items are
        /// kept.
        /// </summary>
        private void CreateUnLoadedViewModelList(VMPrioirty prioirty)
        {
            if (!addViewModelDic.ContainsKey(prioirty))
            {
                addViewModelDic.Add(prioirty, new Queue<EntityManager.AddValue>());
            }
            if (prioirty != VMPrioirty.HIGH)
            {
                ClearUnLoadedViewModelList(prioirty);
            }
        }

        /// <summary>
        /// addValue is null whenever false is returned; the chained calls in CreateViewModel rely
        /// on this.
        /// </summary>
        private bool GetAddValue(VMPrioirty prioirty, out AddValue addValue)
        {
            addValue = null;

            if (UnLoadedViewModelList(prioirty))
            {
               
                addValue = addViewModelDic[prioirty].Dequeue();
                return true;
            }
            return false;
        }

        /// <summary>
        /// One timer slice, dequeuing HIGH, then MID, then LOW. Tiles are created until the queues
        /// are empty, a key event is pending while the window is focused, or the time budget runs
        /// out. Returns true while work remains; the final slice starts PageModelManager updates
        /// and clears the sync list.
        /// </summary>
        private bool CreateViewModel()
        {
            long startT = FSLogger.CurrentTime();
            Entity preParentEntity = null;

            bool isKeyNotArrived = true;
            FSLogger.InfoC("CreateViewModel Start");
            while (true)
            {
                /// Info. ViewModel이 전부 로드 되었는지 판단
                /// 1. TimeOut
                /// 2. 전부 로드 되었을 시 true
                /// 3. CNKeyChecker를 사용하여 처리되지 않은 KeyEvent 판단
                ///    true==처리되지 않은 KeyEvent가 있음
                if (!CheckAllUnLoadedViewModel())
                {
                    FSLogger.InfoC("[error]CheckAllUnLoadedViewModel == false.");
                    break;
                }
                if (CurrentState.WindowFocused)
                {
                    // Yielding while key events are pending keeps input responsive; the timer
                    // retries 100 ms later.
                    isKeyNotArrived = KeyChecker.GetInstance().CheckNotArrivedKeyEvent();
                    if (isKeyNotArrived)
                    {
                        FSLogger.InfoC("Break CreateViewModel. CheckNotArrivedKeyEvent");
                        break;
                    }
                }

                AddValue addItem;
                if (!GetAddValue(VMPrioirty.HIGH, out addItem)
                    && !GetAddValue(VMPrioirty.MID, out addItem)
                    && !GetAddValue(VMPrioirty.LOW, out addItem))
                {
                    break;
                }

                if (addItem == null)
                {
                    FSLogger.InfoC("[error] addItem == null");
                    break;
                }
                AddViewModel(addItem.ParentEntity, addItem.CurrentEntity, false);
                // A parent is notified once the next item has a different parent, so a run of
                // siblings produces one notification.
                if (preParentEntity != null)
                {
                    if (addItem.ParentEntity != preParentEntity)
                    {
                        TryNotifyDataChanged(preParentEntity);
                    }
                }
                preParentEntity = addItem.ParentEntity;
                //Time을 체크해서 Tizen Input Deactivate가 아니여도 처리되도록
                if (FSLogger.CurrentTime() - startT > 100 * 1000)
                {
                    // The current parent is notified before yielding so that its children created
                    // so far appear.
                    TryNotifyDataChanged(preParentEntity);
                    FSLogger.InfoC("Break CreateViewModel. 100ms over");
                    break;
                }
            }
            // true tells createVMTimer to tick again.
            if (CheckAllUnLoadedViewModel())
            {
                return true;
            }

            FSLogger.ErrorC("Done - CreateViewModel");
            pageModel.StartUpdateViewModel();
            syncAddEntityList.Clear();
            if (preParentEntity != null)
            {
                TryNotifyDataChanged(preParentEntity);
            }

            return false;
        }

        /// <summary>
        /// Entities without a tile are skipped.
        /// </summary>
        private void RemoveViewModel(Entity parent, Entity entity, bool tryNotify = true)
        {
            if (GetTile(entity) != null)
            {
                pageModel.RemoveItem(parent, entity, tryNotify);
            }
        }

        /// <summary>
        /// A non-root entity needs its parent's tile first; otherwise the request is dropped with a
        /// log, so parents must be added before their children. An entity that already has a tile
        /// is left as is. After adding, PageModelManager receives the parent's current child list
        /// from entityChildrenMap.
        /// </summary>
        internal void AddViewModel(Entity parent, Entity entity, bool tryNotify = true)
        {
            if (entity?.ID != GUIDef.ROOT_ID)
            {
                if (GetTile(parent) == null)
                {
                    FSLogger.InfoC("[error] AddedViewModel [%s1] - [%s2]", s1: parent?.ID, s2: entity?.ID);
                    return;
                }
            }
            if (GetTile(entity) == null)
            {
                pageModel.AddItem(parent, entity, tryNotify);
                if (parent != null)
                {
                    if (entityChildrenMap.ContainsKey(parent))
                    {
                        pageModel.UpdateTileMap(parent, GetChildren(parent));
                    }
                }
            }
            else
            {
                FSLogger.InfoC("Already AddedViewModel [%s1] - [%s2]", s1: parent?.ID, s2: entity?.ID);
            }
        }

        private void UpdateViewModel(Entity entity, bool tryNotify)
        {
            if (GetTile(entity) != null)
            {
                pageModel.UpdateItem(entity, tryNotify);
            }
        }

        /// <summary>
        /// Creates a CompCSFS for the record's class and instance IDs under the parent and fills it
        /// from the record. The parent passes through an as-cast, so a parent that is not a
        /// Component arrives as null.
        /// </summary>
        private Entity CreateComponent(Entity parent, PresentationDataBase data)
        {
            CompCSFS comp = new CompCSFS(parent as Tizen.TV.Service.CoBA.Core.Component, data.GetClassID(), data.GetInstanceID());
            comp.Update(data);
            return comp;
        }

        /// <summary>
        /// Update된 Data를 기준으로 Entity와 ViewModel을 추가한다.
        /// </summary>
        /// <param name = "path" > CCDB Path </param>
        /// <param name = "parent" ></ param >
        /// <param name = "data" ></ param >
        /// <param name = "syncVM" ></ param >
        public Entity AddEntity(string path, Entity parent, PresentationDataBase data, bool syncVM)
        {
            // Only a root record is accepted without a parent.
            if (data == null || path == null)
            {
                return null;
            }
            if (parent == null && data.componentID != GUIDef.ROOT_ID)
            {
                return null;
            }
            int uid = data.UID;
            var entity = CreateComponent(parent, data);
            // The entity is registered under its UID before the tree is touched, so it can be
            // found by UID even if a later step returns early.
            UpdateUIDEntityMap(path, uid, entity);
            if (entity == null)
            {
                FSLogger.ErrorC("Error: parameter entity is null!");
                return null;
            }
            else if (parent == null)
            {
                FSLogger.InfoC("AddEntity %s1, parent = null, force = %s2", s1: entity.ID, s2: syncVM ? "TRUE" : "FALSE");
            }
            else
            {
                FSLogger.InfoC("AddEntity %s1, parent = %s2, force = %s3", s1: entity.ID, s2: parent.ID, s3: syncVM ? "TRUE" : "FALSE");
            }
            Tile tile = null;
            // The root becomes RootEntity and always gets its tile immediately, whatever syncVM
            // says. It is set as FullViewModel's root, supplies the app title, and is never placed
            // in any child list.
            if (parent == null && (entity?.ID == GUIDef.ROOT_ID))
            {
                RootEntity = entity;
                AddViewModel(parent, entity, syncVM);
                tile = GetTile(entity);
                if (tile == null)
                {
                    FSLogger.Exception(new Exception("FisrtScreen is null"));
                    return null;
                }

                Singleton.Resolve<FullViewModel>()?.SetRoot(tile);
                Page.CurrentState.APP_TITLE = tile.CurrentElement?.Title;
                return entity;
            }
            // A non-root entity is always appended to its parent's list; only syncVM creates its
            // tile now.
            if (syncVM)
            {
                AddEntityChildrenMap(parent, entity);
                AddViewModel(parent, entity, syncVM);
            }
            else
            {
                AddEntityChildrenMap(parent, entity);
            }
            return entity;
        }

        /// <summary>
        /// Appends without a duplicate check and creates the list on first use.
        /// </summary>
        internal void AddEntityChildrenMap(Entity parent, Entity comp)
        {
            if (!entityChildrenMap.ContainsKey(parent))
            {
                entityChildrenMap[parent] = new List<Entity>();
            }

            entityChildrenMap[parent].Add(comp);
        }

        /// <summary>
        /// needToUpdateEntity refreshes a CompCSFS from data, and other entity types are left
        /// untouched. The tile is refreshed only when syncVM is set and a tile exists.
        /// </summary>
        public void UpdateItem(Entity entity, PresentationDataBase data, bool syncVM, bool needToUpdateEntity = true, bool tryNotify = true)
        {
            if (entity == null)
            {
                FSLogger.DebugC("Error: parameter entity is null!");
            }
            else
            {
                if (needToUpdateEntity)
                {
                    (entity as CompCSFS)?.Update(data);
                }
                if (syncVM)
                {
                    UpdateViewModel(entity, tryNotify);
                }
            }
        }

        /// <summary>
        /// A null list is ignored, and a parent with no entry is not added, so this can only
        /// replace an existing child list.
        /// </summary>
        public void UpdateEntityMap(Entity entity, List<Entity> childList)
        {
            if (childList == null)
            {
                return; //Create Child를 수행하지 않도록
            }
            if (entityChildrenMap.ContainsKey(entity))
            {
                entityChildrenMap[entity] = childList;
            }
        }

        /// <summary>
        /// Removes the view models of preCategoryParent's child tiles without notification, working
        /// on a copy of the tile list. The entity tree and UID maps stay unchanged.
        /// </summary>
        public void DestroyAllChildrenVM(Tile preCategoryParent)
        {
            List<Tile> childTileList = new List<Tile>(pageModel.GetChildren(preCategoryParent));
            for (int i = 0; i < (childTileList?.Count ?? 0); i++)
            {
                Entity entity = pageModel.GetEntity(childTileList[i]);
                if (entity != null)
                {
                    FSLogger.DebugC("RemoveItem %s1", s1: childTileList[i].ID);
                    pageModel.RemoveItem(null, entity, false);
                }
            }
        }

        /// <summary>
        /// Removal order is the tile first, then the whole subtree below removeItem, and then
        /// removeItem from its parent's list. Its own UID entry and OnExit are handled only if it
        /// was in that list. parentItem must have an entry in entityChildrenMap, because the
        /// indexer throws KeyNotFoundException otherwise.
        /// </summary>
        public void RemoveItem(string path, Entity parentItem, Entity removeItem, bool tryNotify)
        {
            if (removeItem == null)
            {
                FSLogger.DebugC("removeItem is null");
            }
            else if (parentItem == null)
            {
                FSLogger.DebugC("parentItem is null");
            }
            else
            {
                FSLogger.DebugC("RemoveItem parentItem = : %s1, %s2", s1: parentItem.ID, s2: removeItem.ID);
                RemoveViewModel(parentItem, removeItem, tryNotify);
                RemoveChild(path, removeItem);
                if (parentItem != null)
                {
                    List<Entity> ItemList = entityChildrenMap[parentItem];
                    if (ItemList.Remove(removeItem))
                    {
                        OnExitComponent(path, removeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Depth first: each descendant's own children go first, then that descendant's entry and
        /// UID mapping are removed and OnExit is called. The parent's own entry is dropped last.
        /// </summary>
        private void RemoveChild(string path, Entity parent)
        {
            if (parent != null && entityChildrenMap.ContainsKey(parent))
            {
                foreach (Entity child in entityChildrenMap[parent])
                {
                    RemoveChild(path, child);
                    entityChildrenMap.Remove(child);
                    OnExitComponent(path, child);
                }
                entityChildrenMap.Remove(parent);
            }
        }

        /// <summary>
        /// Finds the UID mapped to removeItem by scanning the values, calls OnExit for CompCSFS
        /// entities and drops the mapping. Entities not registered under path are left alone.
        /// </summary>
        private void OnExitComponent(string path, Entity removeItem)
        {
            if (!String.IsNullOrWhiteSpace(path) && uidEntityMap.ContainsKey(path) && uidEntityMap[path].ContainsValue(removeItem))
            {
                var ind = uidEntityMap[path].FirstOrDefault(X => X.Value == removeItem).Key;
                if (uidEntityMap[path].GetOrDefault(ind) is CompCSFS entity)
                {
                    entity.OnExit();
                }
                uidEntityMap[path].Remove(ind);
                FSLogger.DebugC("RemoveItem : %d1 -> %s1", ind, s1: removeItem.ID);
            }
        }

        /// <summary>
        /// Declared LOW, MID, HIGH, but CreateViewModel dequeues HIGH first and LOW last.
        /// </summary>
        private enum VMPrioirty
        {
            LOW,
            MID,
            HIGH
        }
    }
}
