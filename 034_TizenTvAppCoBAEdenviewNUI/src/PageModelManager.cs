/*
 * Keeps the page's tiles in step with their entities by passing tile lookup, add, update and
 * notify calls to the shared NewPageModel instance, with logging around them.
 * UpdateViewModelChildren either rebuilds a parent's child tiles at once or queues the parent.
 * Queued parents are worked through by a NUI timer that fires every 10 ms. On each tick, sidebar
 * parents are drained first, then other parents are handled one at a time until 100 ms of the tick
 * is used or a key event is still waiting. The child entities come from the GetEntityChildren
 * delegate, which callers must set.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using NUIFSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using System.Linq;

namespace Tizen.Tv.App.CoBA.Edenview.NUI {
    class PageModelManager : Tizen.TV.Service.CoBA.Common.Singleton<PageModelManager>
    {
        /// <summary>
        /// Taken once, when the singleton is built, so every call below goes to that same page
        /// model.
        /// </summary>
        private NewPageModel pageModel = NewPageModel.GetInstance();

        public Tile GetTile(Entity entity) {
            return pageModel.GetTile(entity);
        }

        public IReadOnlyList<Tile> GetChildren(Tile tile) {
            return pageModel.GetChildren(tile);
        }

        public void RemoveItem(Entity parent, Entity entity, bool tryNotify) {
            NUIFSLogger.Info("RemoveViewModel [%s]", entity?.ID);
            pageModel.RemoveItem(parent, entity, tryNotify);
        }

        /// <summary>
        /// A null result means the tile could not be created; the error is only logged, so callers
        /// must check for null.
        /// </summary>
        public Tile AddItem(Entity parent, Entity entity, bool tryNotify) {
            NUIFSLogger.Info("AddViewModel [%s] - [%s]", parent?.ID, entity?.ID);
            Tile tile = pageModel.AddItem(parent, entity, tryNotify);

            if (tile == null)
            {
                NUIFSLogger.Error("Tile is null. Fail to addViewModel");
            }
            return tile;
        }

        public void UpdateItem(Entity entity, bool tryNotify) {
            NUIFSLogger.Info("UpdateViewModel [%s]", entity?.ID);
            pageModel.UpdateItem(entity, tryNotify);
        }

        public Entity GetEntity(Tile tile) {
            return pageModel.GetEntity(tile);
        }

        public void TryNotifyDataChanged(Tile tile) {
            pageModel.TryNotifyDataChanged(tile);
        }
        /// <summary>
        /// Each parent is queued at most once. Sidebar parents wait in the first queue and are
        /// always handled before anything in the second queue.
        /// </summary>
        public Queue<Entity> syncUpdateParentEntity = new Queue<Entity>();
        public Queue<Entity> asyncUpdateParentEntity = new Queue<Entity>();

        /// <summary>
        /// Only the async queue is emptied; sidebar parents that are already queued stay pending.
        /// </summary>
        public void ClearUpdateParentEntity()
        {
            asyncUpdateParentEntity.Clear();
        }
        public delegate List<Entity> GetEntityChildList(Entity parent);
        /// <summary>
        /// When this is unset, each parent is rebuilt with an empty child list, and UpdateTileMap
        /// is then given no tiles.
        /// </summary>
        public GetEntityChildList GetEntityChildren = null;
        public void UpdateViewModelChildren(Entity parentEntity, bool isSidebar, bool sync, bool forcedSync = false)
        {
            if (parentEntity == null)
            {
                NUIFSLogger.Error("ParentEntity is null");
                return;
            }

            // The update runs at once only when nothing is queued, or when forcedSync is set; this
            // path passes tryNotify false, so no change notification is raised. For example,
            // sync=true while three parents are queued puts this parent at the back of a queue, so
            // it is not handled ahead of them.
            if ((sync && (!CheckUnLoaedViewModel())) || forcedSync)
            {
                UpateViewModelChildren(parentEntity, false);
            }
            else
            {
                if (isSidebar)
                {
                    if (!syncUpdateParentEntity.Contains(parentEntity))
                    {
                        syncUpdateParentEntity.Enqueue(parentEntity);
                    }
                }
                else
                {
                    if (!asyncUpdateParentEntity.Contains(parentEntity))
                    {
                        asyncUpdateParentEntity.Enqueue(parentEntity);
                    }
                }

                // An async request only queues the parent. It is handled on a timer tick that is
                // already running, or after some later StartUpdateViewModel call.
                if (sync)
                {
                    StartUpdateViewModel();
                }
            }
        }
        Tizen.NUI.Timer createVMTimer = null;

        bool CheckUnLoaedViewModel()
        {
            if (syncUpdateParentEntity.Count == 0 && asyncUpdateParentEntity.Count == 0)
            {
                return false;
            }
            else
                return true;
        }
        /// <summary>
        /// Does nothing when both queues are empty. The timer is created lazily, only once, and
        /// Stop followed by Start restarts its 10 ms interval.
        /// </summary>
        public void StartUpdateViewModel()
        {
            if (!CheckUnLoaedViewModel())
            {
                return;
            }

            if (createVMTimer == null)
            {
                const uint intervalTime = 10;
                createVMTimer = new Tizen.NUI.Timer(intervalTime);
                // The NUI timer keeps firing while this handler returns true and stops when it
                // returns false, which happens once both queues are empty.
                createVMTimer.Tick += (object source, Tizen.NUI.Timer.TickEventArgs e) =>
                {
                    if (UpdateViewModelTick())
                        return true;
                    else
                        return false;
                };
            }

            createVMTimer.Stop();
            createVMTimer.Start();
        }
        public bool UpdateViewModelTick()
        {
            const long UpdateUsedTime = 100000;  // 100000 microsec == 100 msec

            long startTime = NUIFSLogger.CurrentTime();

            // UpdateChildren process until 100 millisecond.
            bool doCreate = true;
            NUIFSLogger.Info("UpdateViewModelTick Start");

            while (true)
            {
                if (!CheckUnLoaedViewModel())
                {
                    return false;
                }

                // Sidebar parents skip the time check because of continue, so every one of them is
                // rebuilt within a single tick.
                if (syncUpdateParentEntity.Count > 0)
                {
                    UpateViewModelChildren(syncUpdateParentEntity.Dequeue(), true);
                    continue;
                }

                // check priority
                // 0. highest : update view model by key event
                if (CurrentState.WindowFocused)
                {
                    // When the window has focus and a key event is still waiting, the loop breaks
                    // and returns true. The tick gives way to input and resumes on the next one.
                    doCreate = KeyChecker.GetInstance().CheckNotArrivedKeyEvent();

                    if (doCreate)
                    {
                        NUIFSLogger.Info("Break UpdateViewModelTick. CheckNotArrivedKeyEvent");
                        break;
                    }

                }

                // 1. lower : update view model in recommendation bar, hub page, sub hub page,
                if (asyncUpdateParentEntity.Count > 0)
                {
                    // At most one async parent is rebuilt per pass through the loop, so the time
                    // budget is checked after each one.
                    UpateViewModelChildren(asyncUpdateParentEntity.Dequeue(), true);
                }


                // stop when more than 100 millisecond has been used in this tick
                if (NUIFSLogger.CurrentTime() - startTime > UpdateUsedTime)
                {
                    NUIFSLogger.Info("Break UpdateViewModelTick. 100ms over");
                    break;
                }
            }

            // Continue to next tick
            return true;
        }

        /// <summary>
        /// For each child, an existing tile is updated and a missing one is added under the parent;
        /// children whose add fails are left out. The ordered list then replaces the parent's tile
        /// map, and the parent is notified once at the end, because the per-child calls pass false.
        /// </summary>
        private void UpateViewModelChildren(Entity parentEntity, bool tryNotify)
        {
            NUIFSLogger.Info("parent[%s]", parentEntity?.ID);
            Tile parent = GetTile(parentEntity);
            if (parent != null)
            {
                NUIFSLogger.Info("start - parentID[%s]", parent?.ID);

                List<Tile> childList = new List<Tile>();

                var childEntityList = GetEntityChildren?.Invoke(parentEntity) ?? new List<Entity>();

                for (int i = 0; i < childEntityList.Count; ++i)
                {
                    NUIFSLogger.Info("[%d]child - [%s]", i, childEntityList[i]?.ID);

                    var tile = GetTile(childEntityList[i]);
                    if (tile != null)
                    {
                        UpdateItem(childEntityList[i], false);
                        childList.Add(tile);
                    }
                    else
                    {
                        var newTile = AddItem(parentEntity, childEntityList[i], false);
                        if (newTile != null)
                        {
                            childList.Add(newTile);
                        }
                    }
                }

                pageModel.UpdateTileMap(parent, childList);

                if (tryNotify)
                {
                    TryNotifyDataChanged(parent);
                }
                NUIFSLogger.Info("END - parentID[%s]", parent?.ID);
            }
        }
		
		/// <summary>
		/// Only maps entities that already have tiles. Children without a tile are dropped, nothing
		/// is added or updated, and no notification is raised.
		/// </summary>
		public void UpdateTileMap(Entity parentEntity, List<Entity> childList) {
            if(childList == null) {
                NUIFSLogger.Error("ChildList is null [%s]", parentEntity?.ID);
                return;
            }
            
            Tile parent = GetTile(parentEntity);
            if(parent != null) {
                List<Tile> tileList = new List<Tile> ();

                for (int i = 0; i < childList.Count; ++i) {
                    Tile tile = GetTile(childList [i]);
                    if (tile != null) {
                        tileList.Add (tile);
                    }
                }
            
                pageModel.UpdateTileMap (parent, tileList);
            }
        }
    }
}
