/*
 * Merges view-database change requests into batched notifications. Callers report each change
 * through RequestDBChangeNotify with an operation type, a parent entity and the changed entity.
 * Requests under the same parent build up in the pending fields. A request for a different parent
 * first sends the pending batch through NotifyDBChanged, which writes the view database and
 * announces the result over IPCProxy. A 500 ms timer is stopped on every request and restarted
 * afterwards, so it elapses only after a quiet spell and then posts a flush through
 * FSEventManager; Init must run first to create the timer and the IPC endpoints.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Timers;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// Singleton that holds one pending batch at a time; the fields below describe that batch and
    /// are replaced whenever a request arrives for a new parent.
    /// </summary>
    class DBNotifier : Singleton<DBNotifier>
    {
        /// <summary>
        /// Operation type of the pending batch; Invalid with a null parent is the initial state,
        /// and Invalid with the sentinel parent means the last batch was flushed.
        /// </summary>
        private DBBPIType notifyBPIType = DBBPIType.Invalid;
        /// <summary>
        /// Parent shared by the pending batch, compared by reference with each request's parent to
        /// decide whether to merge the request or send the batch.
        /// </summary>
        private ImplEntity notifyParentEntity = null;
        /// <summary>
        /// Entity from the latest merged request; while the batch is RemoveItemTree, its UID is
        /// recorded as a removal when the next request arrives.
        /// </summary>
        private ImplEntity notifyEntity = null;
        /// <summary>
        /// Number of non-update requests merged under the current parent; any value above zero
        /// turns a pending UpdateItem into a full subtree rewrite in NotifyDBChanged.
        /// </summary>
        private int notifyUpdateChildCount = 0;
        /// <summary>
        /// Entities changed by UpdateItem requests in the current batch, de-duplicated by entity
        /// ID.
        /// </summary>
        private List<ImplEntity> updateImplEntityList = new List<ImplEntity>();
        /// <summary>
        /// UIDs passed to UpdateViewDB as removals; filled by AddRemoveUIDList and emptied after
        /// each subtree notification.
        /// </summary>
        private List<int> removeUIDList = new List<int>();
        private List<int> removeChildUIDList = new List<int>();
        /// <summary>
        /// Debounce timer, created in InitNotifyTimer rather than in the constructor.
        /// </summary>
        private global::System.Timers.Timer notifyChangeDBTimer = null;
        /// <summary>
        /// Interval in milliseconds.
        /// </summary>
        private int notifyTimerInterval = 500;
        /// <summary>
        /// Sentinel parent compared by reference: a request that names it as the parent is a flush,
        /// and it stays as the pending parent afterwards to mark the idle state.
        /// </summary>
        private ImplEntity flushNotifyEventImplEntity = new ImplEntity() { Parent = null, Children = null, entity = null, UID = 0 };

        /// <summary>
        /// ViewDB instance that performs every database read and write for this class.
        /// </summary>
        private ViewDB viewDBControl = null;


        /// <summary>
        /// Only creates the ViewDB; the timer and IPC endpoints wait for Init.
        /// </summary>
        private DBNotifier()
        {
            viewDBControl = new ViewDB();
        }


        /// <summary>
        /// Builds the timer without starting it; AutoReset is on, so once started it keeps elapsing
        /// until RequestDBChangeNotify stops it. A failure is logged and leaves the field null, and
        /// RequestDBChangeNotify tries again.
        /// </summary>
        private void InitNotifyTimer()
        {
            try
            {
                notifyChangeDBTimer = new global::System.Timers.Timer();
                notifyChangeDBTimer.Interval = notifyTimerInterval;
                notifyChangeDBTimer.Elapsed += new global::System.Timers.ElapsedEventHandler(CbTimerElapsed);
                notifyChangeDBTimer.AutoReset = true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] Failed to initialize notify timer: Interval({%d1})", notifyTimerInterval);
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Must be called before the first notification: it creates the timer and initializes the
        /// IPC stub and proxy that connect this class to the CoBA server.
        /// </summary>
        internal void Init()
        {
            FSLogger.DebugC("");

            InitNotifyTimer();

            //Initialize IPC for callback with CoBA Server
            Singleton<IPCStub>.GetInstance().Initialize();
            Singleton<IPCProxy>.GetInstance().Initialize();
        }

        /// <summary>
        /// Runs the flush posted by the timer. It does nothing in the initial state, where no
        /// request has been queued (Invalid type and null parent); otherwise it flushes through the
        /// DBNotifier carried as the event's userdata.
        /// </summary>
        private void CbNotifyChangeDB(FSEventManager.Object o)
        {
            DBNotifier dbnotifier = o.userdata as DBNotifier;

            FSLogger.InfoC("[Object (%s1)]", s1: o.userdata.GetType().FullName);

            if (notifyBPIType == DBBPIType.Invalid && notifyParentEntity == null)
            {
                FSLogger.InfoC("Idle event - NotifyChangeDB is not called");
                return;
            }

            dbnotifier?.FlushNotifyEvent();
        }

        /// <summary>
        /// Timer callback; it does not flush here but posts CbNotifyChangeDB through
        /// FSEventManager.Send, with this instance as the userdata.
        /// </summary>
        private void CbTimerElapsed(object source, global::System.Timers.ElapsedEventArgs e)
        {
            FSLogger.InfoC("[Object (%s1)]", s1: source.GetType().FullName);

            FSEventManager.Send((FSEventManager.Object o) => CbNotifyChangeDB(o),
                        new FSEventManager.Object(this));
        }


        /// <summary>
        /// Every DB-facing wrapper checks this first; once ViewDB reports itself disabled, they log
        /// and return false or null instead of touching the database.
        /// </summary>
        public bool IsEnableDB()
        {
            bool dbEnable = true;

            if (viewDBControl.IsDBDisable())
            {
                FSLogger.ErrorC("[Exception] Now, DB operations are disabled by SQLiteException");
                dbEnable = false;
            }

            return dbEnable;
        }

        /// <summary>
        /// True for a parentless InsertItems or UpdateItem request. That request is treated as a
        /// change to the root and then goes through the same-parent logic, with null as the parent.
        /// </summary>
        private bool IsRootEntity(ImplEntity parentEntity, DBBPIType requestBPIType)
        {
            return (parentEntity == null && (requestBPIType == DBBPIType.InsertItems ||
                                             requestBPIType == DBBPIType.UpdateItem));
        }

        /// <summary>
        /// True only when a parentless RemoveItemTree request arrives while the pending batch is
        /// also RemoveItemTree, so the removal joins that batch.
        /// </summary>
        private bool IsRemoveEntityTree(ImplEntity parentEntity, DBBPIType requestBPIType)
        {
            return (parentEntity == null &&
                    (notifyBPIType == DBBPIType.RemoveItemTree && requestBPIType == DBBPIType.RemoveItemTree));
        }

        private bool IsSameParent(ImplEntity parentEntity)
        {
            return (notifyParentEntity == parentEntity);
        }

        private bool IsSameBPIType(DBBPIType requestBPIType)
        {
            return (notifyBPIType == requestBPIType);
        }

        /// <summary>
        /// True when the pair is the flush request (Invalid type plus the sentinel), which is also
        /// the idle state left behind after a flush.
        /// </summary>
        private bool IsTimerNotifyParent(DBBPIType bpiType, ImplEntity parentEntity)
        {
            return (bpiType == DBBPIType.Invalid && parentEntity == flushNotifyEventImplEntity);
        }

        /// <summary>
        /// Records a removed entity's UID for the next subtree update. Only RemoveItemTree and a
        /// non-null entity are accepted; anything else is logged as an exception. A UID of -1 marks
        /// an entity never written to the DB, so there is nothing to delete. A parentless entity
        /// goes to removeChildUIDList and any other to removeUIDList. The UID read is
        /// notifyEntity's, which is the same object as removeEntity in the call from
        /// RequestDBChangeNotify.
        /// </summary>
        public void AddRemoveUIDList(DBBPIType removeBPIType, ImplEntity removeEntity)
        {
            try
            {
                if (removeBPIType != DBBPIType.RemoveItemTree)
                {
                    throw new Exception("Invalid BPI Type");
                }

                if (removeEntity == null)
                {
                    throw new Exception("remove entity is null");
                }

                if (removeEntity.UID == -1)
                {
                    FSLogger.InfoC("Remove Entity is not updated to DB yet");
                    return;
                }

                if (removeEntity.Parent == null)
                {
                    removeChildUIDList.Add(notifyEntity.UID);
                    FSLogger.DebugC("Added Removed EntityUID(%d1) List to Child List", notifyEntity.UID);
                }
                else
                {
                    removeUIDList.Add(notifyEntity.UID);
                    FSLogger.DebugC("Added Removed EntityUID(%d1) List to Parent List", notifyEntity.UID);
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] Type(%s1), Parent(UID[%d1], ID[%s2]), Remove Entity(UID[%d2], ID[%s3])",
                                (long)(removeEntity?.Parent?.UID ?? -1),
                                (long)(removeEntity?.UID ?? -1),
                                s1: FSLogger.GetEnumName(removeBPIType),
                                s2: (removeEntity?.Parent?.entity?.ID),
                                s3: (removeEntity?.entity?.ID));
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// True when either removal list has an entry; a null list counts as empty.
        /// </summary>
        public bool HasRemoveUID()
        {
            if ((removeUIDList == null || removeUIDList.Count == 0) &&
                (removeChildUIDList == null || removeChildUIDList.Count == 0))
            {
                FSLogger.DebugC("No Removed UID");
                return false;
            }
            else
            {
                FSLogger.DebugC("Removed Parent ListCount(%d1), Child ListCount(%d2)",
                                (removeUIDList?.Count ?? -1), (long)(removeChildUIDList?.Count ?? -1));
                return true;
            }
        }

        /// <summary>
        /// Empties both removal lists, leaving the list objects in place.
        /// </summary>
        public void ClearRemoveUIDList()
        {
            removeUIDList?.Clear();
            removeChildUIDList?.Clear();
        }

        /// <summary>
        /// Writes the root entity directly, without batching; returns false when the DB is
        /// disabled.
        /// </summary>
        public bool UpdateDBRootEntity(ImplEntity requestCurr)
        {
            if (IsEnableDB())
            {
                return viewDBControl.UpdateRootViewDB(requestCurr);
            }
            else
            {
                FSLogger.ErrorC("[Exception] UpdateDBRootEntity() is not called by DB Disable Exception");
                return false;
            }
        }

        /// <summary>
        /// Submits the sentinel as a new parent with type Invalid. RequestDBChangeNotify then sends
        /// the pending batch and leaves the timer stopped.
        /// </summary>
        internal void FlushNotifyEvent()
        {
            this.RequestDBChangeNotify(DBBPIType.Invalid, flushNotifyEventImplEntity, null);
        }

        internal List<TableEntity> LoadAllCacheData()
        {
            if (IsEnableDB())
            {
                return viewDBControl.LoadAllCacheData();
            }
            else
            {
                FSLogger.ErrorC("[Exception] LoadAllCacheData() is not called by DB Disable Exception");
                return null;
            }
        }


        /// <summary>
        /// Parses with NumberStyles.Any and the invariant culture, so input such as "1,234" gives
        /// 1234. Text that is not an integer in int range makes int.Parse throw, and nothing here
        /// catches it.
        /// </summary>
        internal string GetEntityComponentID(string entityUID)
        {
            return GetEntityComponentID(int.Parse(entityUID, NumberStyles.Any, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns null when the DB is disabled.
        /// </summary>
        internal string GetEntityComponentID(int entityUID)
        {
            if (IsEnableDB())
            {
                return viewDBControl.GetEntityComponentID(entityUID);
            }
            else
            {
                FSLogger.ErrorC("[Exception] GetEntityComponentID() is not called by DB Disable Exception");
                return null;
            }
        }

        /// <summary>
        /// Returns null when the DB is disabled.
        /// </summary>
        internal byte[] GetFunctionUpdateData(ImplEntity functionUpdateEntity)
        {
            if (IsEnableDB())
            {
                return viewDBControl.GetFunctionUpdateData(functionUpdateEntity);
            }
            else
            {
                FSLogger.ErrorC("[Exception] GetFunctionUpdateData() is not called by DB Disable Exception");
                return null;
            }
        }

        /// <summary>
        /// Merges one change into the pending batch or, when the parent differs, sends the batch
        /// and starts a new one. Example: InsertItems(P, A) leaves the batch as InsertItems/P with
        /// count 1. UpdateItem(P, B) keeps parent P, switches the type to UpdateItem and lists B. A
        /// flush then calls NotifyDBChanged(UpdateItem, P, [B], 1), which rewrites P's subtree
        /// because the count is above zero.
        /// </summary>
        internal void RequestDBChangeNotify(DBBPIType requestBPIType, ImplEntity requestParent, ImplEntity requestCurr)
        {
            try
            {
                FSLogger.InfoC("[START] [Notify ChildCount(%d1)] Previous(%s1:%s2) <= Request(%s3:%s4)",
                             notifyUpdateChildCount, s1: FSLogger.GetEnumName(notifyBPIType), s2: notifyParentEntity?.entity?.ID,
                             s3: FSLogger.GetEnumName(requestBPIType), s4: requestParent?.entity?.ID);

                // Recreates the timer when Init was not called or timer creation failed.
                if (notifyChangeDBTimer == null)
                {
                    FSLogger.Exception(new Exception("RequestDBChangeNotify: Notify Change DB Timer instance is null"));
                    InitNotifyTimer();
                }

                // Stopping here and restarting on exit means the timer elapses only after 500 ms
                // with no request; every path except a flush restarts it.
                notifyChangeDBTimer.Stop();

                // The previous request was a tree removal, so its entity's UID is recorded now.
                // This happens before the batch can be sent below, so the UID reaches
                // UpdateViewDB.
                if (notifyBPIType == DBBPIType.RemoveItemTree)
                {
                    AddRemoveUIDList(notifyBPIType, notifyEntity);
                }

                if (requestParent == null)
                {
                    // A parentless insert or update is only logged here, then handled below with
                    // null as the parent.
                    if (IsRootEntity(requestParent, requestBPIType))
                    {
                        FSLogger.DebugC("Root Entity(ID[%s1], ChildCount[%d1])",
                                        (long)(requestCurr.Children?.Count ?? -1), s1: requestCurr.entity.ID);
                    }
                    else if (IsTimerNotifyParent(requestBPIType, requestParent))
                    {
                        FSLogger.DebugC("Notify Timer");
                    }
                    else
                    {
                        if (IsRemoveEntityTree(requestParent, requestBPIType))
                        {
                            // The new removal joins the pending removal batch, and its entity's
                            // UID is recorded on the next request.
                            notifyEntity = requestCurr;
                            notifyUpdateChildCount++;
                            FSLogger.InfoC("[Notify ChildCount(%d1)] RemoveItem Tree: Previous(%s1:%s2) => Request(%s3:%s4)",
                                         notifyUpdateChildCount, s1: FSLogger.GetEnumName(notifyBPIType), s2: notifyParentEntity?.entity?.ID,
                                         s3: FSLogger.GetEnumName(requestBPIType), s4: requestParent?.entity?.ID);
                        }
                        else
                        {
                            FSLogger.ErrorC("[Exception] [Notify ChildCount(%d1)] Invalid Parent Entity: Previous(%s1:%s2) => Request(%s3:%s4)",
                                            notifyUpdateChildCount, s1: FSLogger.GetEnumName(notifyBPIType), s2: notifyParentEntity?.entity?.ID,
                                            s3: FSLogger.GetEnumName(requestBPIType), s4: requestParent?.entity?.ID);
                            FSLogger.Exception(new Exception("RequestDBChangeNotify: Invalid Parent Entity"));
                        }
                        // A parentless request that is neither a root insert/update leaves the
                        // pending parent unchanged and returns early, after restarting the timer.
                        notifyChangeDBTimer?.Start();
                        return;
                    }
                }

                if (IsSameParent(requestParent))
                {
                    if (IsSameBPIType(requestBPIType))
                    {
                        FSLogger.InfoC("Same Parent(%s1) & BPIType(%s2)", s1: requestParent?.entity?.ID, s2: FSLogger.GetEnumName(requestBPIType));

                        // A flush while already flushed changes nothing. A non-sentinel parent
                        // here is logged and replaced by the sentinel, so the timer stays stopped
                        // at the end.
                        if (requestBPIType == DBBPIType.Invalid)
                        {
                            if (requestParent != flushNotifyEventImplEntity)
                            {
                                FSLogger.ErrorC("[Exception] [Notify ChildCount(%d1)] Invalid Parent Entity: Previous(%s1:%s2) => Request(%s3:%s4)",
                                            notifyUpdateChildCount, s1: FSLogger.GetEnumName(notifyBPIType), s2: notifyParentEntity?.entity?.ID,
                                            s3: FSLogger.GetEnumName(requestBPIType), s4: requestParent?.entity?.ID);
                                FSLogger.Exception(new Exception("RequestDBChangeNotify: Invalid Flush Notify Parent Entity"));
                                requestParent = flushNotifyEventImplEntity;
                            }
                        }
                    }
                    else
                    {
                        FSLogger.InfoC("Same Parent(%s1) & Different BPIType(%s2 <=> %s3)",
                                     s1: requestParent?.entity?.ID, s2: FSLogger.GetEnumName(notifyBPIType), s3: FSLogger.GetEnumName(requestBPIType));
                        // Same parent with a new type: the batch takes the newer type, but the
                        // count and update list carry over, so an earlier insert still forces a
                        // subtree rewrite.
                        notifyBPIType = requestBPIType;
                    }

                    notifyEntity = requestCurr;
    
                    if (requestBPIType != DBBPIType.Invalid)
                    {
                        if (requestBPIType == DBBPIType.UpdateItem)
                        {
                            // Each entity ID is listed once per batch; the first entity object
                            // recorded for that ID is the one kept.
                            if (updateImplEntityList.FindIndex(o => o.entity.ID == requestCurr.entity.ID) == -1)
                            {
                                updateImplEntityList.Add(requestCurr);
                                FSLogger.DebugC("[Notify ChildCount(%d1)] Update Entity(%s1) is added to list",
                                                notifyUpdateChildCount, s1: requestCurr.entity.ID);
                            }
                        }
                        else
                        {
                            // Every non-update request under the same parent raises the count.
                            notifyUpdateChildCount++;
                        }
                    }
                }
                else
                {
                    if (IsTimerNotifyParent(notifyBPIType, notifyParentEntity))
                    {
                        // While idle after a flush, an UpdateItem is sent at once as a one-entity
                        // UpdateItem with count 0 instead of opening a new batch.
                        if (requestBPIType == DBBPIType.UpdateItem)
                        { 
                            FSLogger.InfoC("[Idle Event] Request DB Change Notify Directly for UpdateItem: ParentID(%s1), UpdateID(%s2)",
                                           s1: requestParent?.entity?.ID, s2: requestCurr.entity.ID);

                            if (updateImplEntityList.Count > 0)
                            {
                                FSLogger.ErrorC("[Exception] [Notify ChildCount(%d1)] Invalid UpdateList(%d2): Previous(%s1:%s2) => Request(%s3:%s4)",
                                                notifyUpdateChildCount, updateImplEntityList.Count,
                                                s1: FSLogger.GetEnumName(notifyBPIType), s2: notifyParentEntity?.entity?.ID,
                                                s3: FSLogger.GetEnumName(requestBPIType), s4: requestParent?.entity?.ID);
                                FSLogger.Exception(new Exception("RequestDBChangeNotify: Update ImplEntity list is not 0"));

                                updateImplEntityList.Clear();
                            }
                            updateImplEntityList.Add(requestCurr);

                            NotifyDBChanged(requestBPIType, requestParent, updateImplEntityList, 0);
                            updateImplEntityList.Clear();

                            // Putting the idle state back into the request keeps the notifier
                            // idle. The assignments below rewrite the same values, and the final
                            // check leaves the timer stopped.
                            requestBPIType = notifyBPIType;
                            requestParent = notifyParentEntity;
                            requestCurr = notifyEntity;
                        }
                    }
                    else
                    {
                        FSLogger.InfoC("[Notify ChildCount(%d1)] DB Change Notify: Previous(%s1:%s2) <= Request(%s3:%s4)",
                                       notifyUpdateChildCount, s1: FSLogger.GetEnumName(notifyBPIType), s2: notifyParentEntity?.entity?.ID,
                                       s3: FSLogger.GetEnumName(requestBPIType), s4: requestParent?.entity?.ID);
                        // The parent changed, so the finished batch is sent. From the initial
                        // state this is Invalid with a null parent, which NotifyDBChanged skips.
                        NotifyDBChanged(notifyBPIType, notifyParentEntity, updateImplEntityList, notifyUpdateChildCount);
                    }

                    notifyBPIType = requestBPIType;
                    notifyParentEntity = requestParent;
                    notifyEntity = requestCurr;

                    updateImplEntityList.Clear();

                    // A new batch starts with count 0 and the entity listed for an update, or with
                    // count 1 for any other type. A plain insert or removal therefore always
                    // becomes a subtree rewrite.
                    if (requestBPIType == DBBPIType.UpdateItem)
                    {
                        updateImplEntityList.Add(requestCurr);
                        notifyUpdateChildCount = 0;
                    }
                    else
                    {
                        notifyUpdateChildCount = 1;
                    }
                }

                FSLogger.InfoC("[END] [Notify ChildCount(%d1)] Previous(%s1:%s2) <= Request(%s3:%s4)",
                                notifyUpdateChildCount, s1: FSLogger.GetEnumName(notifyBPIType), s2: notifyParentEntity?.entity?.ID,
                                s3: FSLogger.GetEnumName(requestBPIType), s4: requestParent?.entity?.ID);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] [Notify ChildCount(%d1)] Previous(%s1:%s2) <= Request(%s3:%s4)",
                            notifyUpdateChildCount, s1: FSLogger.GetEnumName(notifyBPIType), s2: notifyParentEntity?.entity?.ID,
                            s3: FSLogger.GetEnumName(requestBPIType), s4: requestParent?.entity?.ID);
                FSLogger.Exception(e);
            }

            // No restart after a flush, so the timer stays quiet until the next real request; this
            // check also runs after an exception in the block above.
            if (IsTimerNotifyParent(requestBPIType, requestParent))
            {
                FSLogger.InfoC("Notify Timer does not start");
            }
            else
            {
                notifyChangeDBTimer?.Start();
            }
        }

        /// <summary>
        /// Writes a finished batch to the view DB and announces it over IPC. UpdateItem with count
        /// 0 stays UpdateItem and needs a non-empty update list. UpdateItem with a positive count,
        /// and every other type, becomes DeleteAndInsertItemTree for the whole parent. Thrown
        /// checks and other failures are logged in the catch, and nothing is sent. The parameters
        /// hide the fields of the same names.
        /// </summary>
        private void NotifyDBChanged(DBBPIType notifyBPIType, ImplEntity notifyParentEntity, List<ImplEntity> updateImplEntityList, int notifyChildCount)
        {
            if (IsEnableDB() == false)
            {
                FSLogger.ErrorC("[Exception] NotifyDBChanged() is not called by DB Disable Exception");
                return;
            }

            try
            {
                // -1 is sent as the parent UID when the batch has no parent.
                int uid = (notifyParentEntity != null) ? notifyParentEntity.UID : -1;
                string updateList = viewDBControl.GetUpdateUIDList(updateImplEntityList);

                FSLogger.InfoC("[START] EventType(%s1), ParentUID(%d1), Notify ChildCount(%d2), UpdateList(%s2)",
                               uid, notifyChildCount, s1: FSLogger.GetEnumName(notifyBPIType), s2: updateList);

                // Invalid with a null parent is the empty initial batch and is skipped; Invalid
                // with a parent is treated as an error.
                if (notifyBPIType == DBBPIType.Invalid)
                {
                    if (notifyParentEntity == null)
                    {
                        FSLogger.InfoC("Skip Notify: EventType(%s1), ParentUID(%d1), ChildCount(%d2), UpdateList(%s2)",
                                       uid, notifyChildCount, s1: FSLogger.GetEnumName(notifyBPIType), s2: updateList);
                        return;
                    }
                    else
                    {
                        throw new Exception("Invalid Notify Type");
                    }
                }

                DBBPIType realNotifyBPIType;

                if (notifyBPIType == DBBPIType.UpdateItem)
                {
                    if (notifyChildCount > 0)
                    {
                        realNotifyBPIType = DBBPIType.DeleteAndInsertItemTree;
                    }
                    else
                    {
                        realNotifyBPIType = DBBPIType.UpdateItem;

                        if (updateImplEntityList == null || updateImplEntityList.Count == 0)
                        {
                            throw new Exception("No Update Entity List of UpdateItem Event");
                        }
                    }
                }
                else
                {
                    realNotifyBPIType = DBBPIType.DeleteAndInsertItemTree;
                }
                
                // A subtree rewrite needs a parent, so a parentless batch is dropped, while a
                // parentless UpdateItem goes on with uid -1.
                if (realNotifyBPIType == DBBPIType.DeleteAndInsertItemTree && notifyParentEntity == null)
                {
                    FSLogger.InfoC("Skip Notify: EventType(%s1), ParentUID(%d1), ChildCount(%d2), UpdateList(%s2)",
                                   uid, notifyChildCount, s1: FSLogger.GetEnumName(realNotifyBPIType), s2: updateList);
                    return;
                }

                bool updateSuccess = false;
                List<EntityData> entityDataList = null;
                if (realNotifyBPIType == DBBPIType.DeleteAndInsertItemTree)
                {
                    // Writes the parent's subtree, applying the removals gathered in
                    // removeUIDList, and reads back its entity data only if the write succeeded.
                    updateSuccess = viewDBControl.UpdateViewDB(notifyParentEntity, removeUIDList);
                    if (updateSuccess)
                    {
                        entityDataList = viewDBControl.GetEntityDataList(notifyParentEntity);
                    }

                    // Both removal lists are emptied whether or not the write succeeded, so these
                    // removals are never carried into a later batch.
                    ClearRemoveUIDList();
                }
                else if (realNotifyBPIType == DBBPIType.UpdateItem)
                {
                    // Writes only the listed entities and, on success, reads back their data
                    // alone.
                    updateSuccess = viewDBControl.UpdateViewDBList(updateImplEntityList);
                    if (updateSuccess)
                    {
                        entityDataList = viewDBControl.GetUpdatedEntityDataList(updateImplEntityList);
                    }
                }
                else
                {
                    throw new Exception("Invalid BPI Type");
                }

                // The IPC notification goes out only after a successful write; otherwise only a
                // log line remains.
                if (updateSuccess)
                {
                    IPCProxy.GetInstance().NotifyDBChanged(realNotifyBPIType, uid, updateList, entityDataList);

                    FSLogger.InfoC("[END] EventType(%s1), ParentUID(%d1), ChildCount(%d2), UpdateList(%s2)",
                                   uid, notifyChildCount, s1: FSLogger.GetEnumName(realNotifyBPIType), s2: updateList);
                }
                else
                {
                    FSLogger.InfoC("[END] ViewDB is not updated: EventType(%s1), ParentUID(%d1), ChildCount(%d2), UpdateList(%s2)",
                                   uid, notifyChildCount, s1: FSLogger.GetEnumName(realNotifyBPIType), s2: updateList);
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] Invalid Notify Type: NotifyDBChanged(%s1), ParentUID(%d1), ChildCount(%d2), UpdateList(%s2)",
                                (notifyParentEntity != null) ? notifyParentEntity.UID : -1,
                                notifyChildCount, s1: FSLogger.GetEnumName(notifyBPIType), s2: viewDBControl?.GetUpdateUIDList(updateImplEntityList));
                FSLogger.Exception(e);
            }
        }
    }
}
