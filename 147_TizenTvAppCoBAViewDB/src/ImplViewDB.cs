/*
 * Keeps an in-memory tree of ImplEntity nodes that wrap Entity objects, and reports each
 * structural change (add, insert, update, remove, move) to the DBNotifier singleton. AddRootEntity
 * sets the single root held in rootImplEntity. Every other node sits in its parent's ordered
 * Children list, and siblings are told apart by entity ID. Each mutating method first edits the
 * tree, then sets the node's status through UpdateEntityStatus, then asks DBNotifier for a change
 * notification. Public entry points catch exceptions, log them and return null or false, while
 * AddRootEntity and AddChildEntity rethrow to AddItem. RequestMove and SendWithUID forward a
 * node's UID to IPCProxy in a Bundle.
 */
namespace Tizen.Tv.App.CoBA.ViewDB
{
    using global::System;
    using global::System.Collections.Generic;

    using Tizen.Applications;
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;

    /// <summary>
    /// Used through Singleton&lt;ImplViewDB&gt;. Callers hold the returned ImplEntity objects as
    /// opaque Object handles and pass them back as parent, previous or curr.
    /// </summary>
    internal class ImplViewDB : Singleton<ImplViewDB>
    {
        public int mainThreadID { get; private set; }

        /// <summary>
        /// Replaced on each AddRootEntity call, so only the most recent root is referenced here.
        /// Earlier roots stay reachable only through handles callers still hold.
        /// </summary>
        private ImplEntity rootImplEntity = null;

        /// <summary>
        /// Runs Init on the notifier and the cache when the instance is built, before any tree
        /// operation goes through it.
        /// </summary>
        public ImplViewDB()
        {
            Singleton<DBNotifier>.GetInstance().Init();
            Singleton<EntityCache>.GetInstance().Init();
        }

        /// <summary>
        /// A status changes only when the current one is None or Done. Any other pending status is
        /// kept and the request is only logged. For example, None -&gt; New is applied, but a node
        /// still at New that gets an Update request stays New. Exceptions are logged and swallowed,
        /// so callers carry on and still send their notification.
        /// </summary>
        private void UpdateEntityStatus(ImplEntity entity, EntityStatus updateStatus)
        {
            try
            {
                FSLogger.DebugC("Current Status(%s1), Request Status(%s2)", s1: FSLogger.GetEnumName(entity.Status), s2: FSLogger.GetEnumName(updateStatus));
                if (entity.Status == EntityStatus.None || entity.Status == EntityStatus.Done)
                {
                    FSLogger.DebugC("Status Changed (%s1) => (%s2)", s1: FSLogger.GetEnumName(entity.Status), s2: FSLogger.GetEnumName(updateStatus));
                    entity.Status = updateStatus;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Entity(ID[%s1]), Status (%s2) => (%s3)", s1: entity?.entity?.ID, s2: FSLogger.GetEnumName(entity.Status), s3: FSLogger.GetEnumName(updateStatus));
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Returns true when the new entity's ID is free among the parent's children. A null parent
        /// (the root case) and a parent with no children pass at once. A match throws inside the
        /// try, the catch turns it into false, so false means either a duplicate or any other
        /// failure here.
        /// </summary>
        private bool CheckDuplicateEntity(ImplEntity parentImplEntity, Entity entity)
        {
            int findEntityIndex;
            try
            {
                if (parentImplEntity == null /*root*/)
                {
                    FSLogger.InfoC("ParentEntity is null: New EntityID(%s1)", s1: entity.ID);
                    return true;
                }

                if (parentImplEntity.Children == null || parentImplEntity.Children.Count == 0)
                {
                    FSLogger.InfoC("No Child Entity: New EntityID(%s1) <=> Parent(UID[%d1], ID[%s2])", s1: entity?.ID, d1: parentImplEntity.UID, s2: parentImplEntity.entity?.ID);
                    return true;
                }

                // Compares with entity?.ID, so two null IDs count as the same. Example: children
                // with IDs "a","b" and a new "b" give index 1, which throws and yields false.
                findEntityIndex = parentImplEntity.Children.FindIndex(o => o.entity?.ID == entity?.ID);
                if (findEntityIndex >= 0)
                {
                    FSLogger.ErrorC("[Exception] Found Same Entity Index(%d1) => Same EntityID(%s1), EntityUID(%d2)", d1: findEntityIndex, s1: parentImplEntity.Children[findEntityIndex].entity?.ID, d2: parentImplEntity.Children[findEntityIndex].UID);
                    throw new Exception("Found Same Entity: Failed to add or insert entity");
                }
                return true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CheckDuplicateEntity Exception] Parent(UID[%d1], ID[%s1], ChildCount[%d2]), New EntityID(%s2)", d1: parentImplEntity != null ? parentImplEntity.UID : -1, s1: parentImplEntity != null ? parentImplEntity.entity?.ID : null, d2: parentImplEntity?.Children?.Count ?? -1, s2: entity?.ID);
                FSLogger.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// A null parent creates a new root. Any other value is cast to ImplEntity and gets the
        /// entity appended as its last child. A non-null parent that is not an ImplEntity casts to
        /// null, passes the duplicate check as the root case, then fails inside AddChildEntity, and
        /// the catch returns null.
        /// </summary>
        public Object AddItem(Object parent, Entity entity)
        {
            try
            {
                if (entity == null)
                {
                    throw new Exception("Failed to AddItem: Entity is null");
                }
                // The duplicate check runs before the branch, so it covers both the root and the
                // child paths.
                if (CheckDuplicateEntity(parent as ImplEntity, entity) == false)
                {
                    //Duplicate entity
                    return null;
                }

                if (parent == null)
                {
                    FSLogger.InfoC("[AddRootEntity START] No Parent: EntityID(%s1)", s1: entity?.ID);
                    return AddRootEntity(entity);
                }
                else
                {
                    FSLogger.InfoC("[AddChildEntity START] Parent(UID[%d1], ChildCount[%d2]) / EntityID(%s1)", d1: (parent as ImplEntity)?.UID ?? -1, d2: (parent as ImplEntity)?.Children?.Count ?? -1, s1: entity?.ID);
                    return AddChildEntity(parent as ImplEntity, entity);
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[AddItem Exception] EntityID(%s1), Parent(UID[%d1], ChildCount[%d2])", s1: entity?.ID, d1: (parent as ImplEntity)?.UID ?? -1, d2: (parent as ImplEntity)?.Children?.Count ?? -1);
                FSLogger.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// Builds a fresh root and asks DBNotifier.UpdateDBRootEntity whether the root is taken
        /// into the DB. On false the root is marked Done and no notification goes out. On true it
        /// is marked New and an ADD notification is requested with a null parent. Exceptions
        /// propagate to the caller.
        /// </summary>
        public Object AddRootEntity(Entity entity)
        {
            try
            {
                // UID starts at -1, and nothing in this class assigns another value. The log calls
                // also print -1 for a missing node, so -1 in a log can mean either case.
                this.rootImplEntity = new ImplEntity
                {
                    Parent = null,                          /*Parent: none(root)*/
                    Children = new List<ImplEntity>(),      /*Children: none*/
                    entity = entity,
                    UID = -1,
                    Status = EntityStatus.None,
                };
                // Status is None at this point, so either branch's UpdateEntityStatus call takes
                // effect.
                if (Singleton<DBNotifier>.GetInstance().UpdateDBRootEntity(this.rootImplEntity) == false)
                {
                    UpdateEntityStatus(this.rootImplEntity, EntityStatus.Done);
                    FSLogger.DebugC("DB of Root Entity is not updated");
                }
                else
                {
                    UpdateEntityStatus(this.rootImplEntity, EntityStatus.New);
                    Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.ADD, null, this.rootImplEntity);
                }
                FSLogger.InfoC("[AddRootEntity END] New Root Entity is added: Root EntityID(%s1)", s1: entity.ID);
                return this.rootImplEntity;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Appends the new node at the end of the parent's Children, marks it New and requests an
        /// ADD notification naming the parent. parent must be an ImplEntity with a non-null
        /// Children list; otherwise the exception propagates to AddItem.
        /// </summary>
        public Object AddChildEntity(Object parent, Entity entity)
        {
            try
            {
                ImplEntity parentImplEntity = parent as ImplEntity;
                ImplEntity newImplEntity = new ImplEntity
                {
                    Parent = parentImplEntity,
                    Children = new List<ImplEntity>(),
                    entity = entity,
                    UID = -1,
                    Status = EntityStatus.None,
                };

                // The child is linked before the notification is requested, so the parent's list
                // already holds it at that point.
                parentImplEntity.Children.Add(newImplEntity);
                UpdateEntityStatus(newImplEntity, EntityStatus.New);
                Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.ADD, parentImplEntity, newImplEntity);

                FSLogger.InfoC("[AddChildEntity END] New Child Entity is added: EntityID(%s1) => Parent(UID[%d1], ID[%s2], ChildCount[%d2])", s1: entity.ID, d1: parentImplEntity.UID, s2: parentImplEntity.entity?.ID, d2: parentImplEntity.Children.Count);
                return newImplEntity;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Places the new child right after previous, matched by entity ID, or at index 0 when
        /// previous is not an ImplEntity. Example: children [a,b,c] with previous b gives index
        /// 1+1=2 and [a,b,new,c]. A null previous gives [new,a,b,c]. Any failure returns null, and
        /// a failure after the Insert leaves the node in the list.
        /// </summary>
        public Object InsertItem(Object parent, Object previous, Entity entity)
        {
            try
            {
                if (entity == null)
                {
                    throw new Exception("Failed to InsertItem: Entity is null");
                }

                ImplEntity parentImplEntity = parent as ImplEntity;
                // Unlike AddItem, a missing parent is rejected, so InsertItem can never create a
                // root.
                if (parentImplEntity == null)
                {
                    throw new Exception("Failed to InsertItem: ParentEntity is null");
                }

                FSLogger.InfoC("[InsertItem START] EntityID(%s1) => Parent(UID[%d1], ID[%s2], ChildCount[%d2]) / Previous(UID[%d3], ID[%s3])",
                    s1: entity.ID, d1: parentImplEntity.UID, s2: parentImplEntity.entity?.ID, d2: parentImplEntity.Children?.Count ?? -1, d3: (previous as ImplEntity)?.UID ?? -1, s3: (previous as ImplEntity)?.entity?.ID);

                if (CheckDuplicateEntity(parentImplEntity, entity) == false)
                {
                    //Duplicate entity
                    return null;
                }

                // Stays 0 when previous is null or not an ImplEntity, which puts the new node
                // first.
                int findEntityIndex = 0;
                if (previous is ImplEntity)
                {
                    // previous is found by entity ID rather than by reference. A previous that is
                    // not among this parent's children throws before anything is changed.
                    findEntityIndex = parentImplEntity.Children.FindIndex(o => o.entity?.ID == (previous as ImplEntity).entity?.ID);
                    if (findEntityIndex == -1)
                    {
                        throw new Exception("Not found previous entity index: Failed to insert entity");
                    }

                    // Moves past previous so the new node lands right after it.
                    findEntityIndex++;
                }

                ImplEntity newImplEntity = new ImplEntity
                {
                    Parent = parentImplEntity,
                    Children = new List<ImplEntity>(),
                    entity = entity,
                    UID = -1,
                    Status = EntityStatus.None
                };

                parentImplEntity.Children.Insert(findEntityIndex, newImplEntity);
                FSLogger.DebugC("InsertPos(%d1), ChildCount(%d2)", findEntityIndex, parentImplEntity.Children?.Count ?? -1);

                UpdateEntityStatus(newImplEntity, EntityStatus.New);
                // The notification kind is INSERT rather than ADD, which keeps positional inserts
                // apart from appends.
                Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.INSERT, parentImplEntity, newImplEntity);

                FSLogger.InfoC("[InsertItem END] New Entity(UID[%d1], ID[%s1]) is inserted of Parent(UID[%d2], ID[%s2]), Previous(UID[%d3], ID[%s3])",
                    d1: newImplEntity.UID, s1: entity.ID, d2: parentImplEntity.UID, s2: parentImplEntity.entity?.ID, d3: (previous as ImplEntity)?.UID ?? -1, s3: (previous as ImplEntity)?.entity?.ID);

                return newImplEntity;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[InsertItem Exception] New EntityID(%s1), Parent(UID[%d1], ID[%s2], ChildCount[%d2]), Previous(UID[%d3], ID[%s3])",
                    s1: entity?.ID, d1: (parent as ImplEntity)?.UID ?? -1, s2: (parent as ImplEntity)?.entity?.ID, d2: (parent as ImplEntity)?.Children?.Count ?? -1, d3: (previous as ImplEntity)?.UID ?? -1, s3: (previous as ImplEntity)?.entity?.ID);
                FSLogger.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// Needs curr to be an ImplEntity whose stored entity has the same ID as the given entity.
        /// The stored Entity reference is not replaced. The method only marks the node Update and
        /// requests an UPDATE notification naming the parent, which is null for the root. Any
        /// thrown check, including a null stored entity, ends in false.
        /// </summary>
        public bool UpdateItem(Object curr, Entity entity)
        {
            try
            {
                if (entity == null)
                {
                    throw new Exception("Failed to UpdateItem: Entity is null");
                }
                ImplEntity updateImplEntity = curr as ImplEntity;
                if (updateImplEntity == null)
                {
                    throw new Exception("Failed to UpdateItem: UpdateEntity is null");
                }
                // IDs must match; a mismatched handle and entity are refused before any status
                // change.
                if (updateImplEntity.entity.ID != entity.ID)
                {
                    throw new Exception("EntityID is different: ImplEntity != ComponentEntity");
                }

                ImplEntity parentImplEntity = updateImplEntity.Parent;

                FSLogger.InfoC("[UpdateItem START] Update EntityID(%s1) => Entity(UID[%d1], ID[%s2]), Parent(UID[%d2], ID[%s3], ChildCount[%d3])",
                    s1: entity.ID, d1: updateImplEntity.UID, s2: updateImplEntity.entity?.ID, d2: parentImplEntity?.UID ?? -1, s3: parentImplEntity?.entity?.ID, d3: parentImplEntity?.Children?.Count ?? -1);

                // A stored entity that is not Equals to the given one is only logged, and
                // processing goes on.
                if (updateImplEntity.entity.Equals(entity) == false)
                {
                    FSLogger.Exception(new Exception("UpdateItem: Object Error, Entity is different"));
                }

                // Under the UpdateEntityStatus rule, a node still at New or Move keeps that
                // status, but the UPDATE notification is requested anyway.
                UpdateEntityStatus(updateImplEntity, EntityStatus.Update);
                Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.UPDATE, parentImplEntity, updateImplEntity);

                FSLogger.InfoC("[UpdateItem END] EntityID(%s1) is updated: Entity(UID[%d1], ID[%s2]), Parent(UID[%d2], ID[%s3], ChildCount[%d3])",
                    s1: entity.ID, d1: updateImplEntity.UID, s2: updateImplEntity.entity?.ID, d2: parentImplEntity?.UID ?? -1, s3: parentImplEntity?.entity?.ID, d3: parentImplEntity?.Children?.Count ?? -1);
                return true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[UpdateItem Exception] EntityID(%s1) => Entity(UID[%d1], ID[%s2]) / Parent(UID[%d2], ID[%s3], ChildCount[%d3])",
                    s1: entity?.ID, d1: (curr as ImplEntity)?.UID ?? -1, s2: (curr as ImplEntity)?.entity?.ID, d2: (curr as ImplEntity)?.Parent?.UID ?? -1, s3: (curr as ImplEntity)?.Parent?.entity?.ID, d3: (curr as ImplEntity)?.Parent?.Children?.Count ?? -1);
                FSLogger.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Unlinks the node from its parent, clears Parent on its direct children, marks it Remove
        /// and requests a REMOVE notification naming the former parent. A root (null Parent) skips
        /// the unlink. A node missing from its parent's list is only logged, and the removal
        /// carries on.
        /// </summary>
        public bool RemoveItem(Object curr)
        {
            try
            {
                ImplEntity removeImplEntity = curr as ImplEntity;
                if (removeImplEntity == null)
                {
                    throw new Exception("Failed to RemoveItem: RemoveEntity is null");
                }

                ImplEntity parentImplEntity = removeImplEntity.Parent;

                FSLogger.InfoC("[RemoveItem START] Remove Entity(UID[%d1], ID[%s1]), Parent(UID[%d2], ID[%s2], ChildCount[%d3])",
                    d1: removeImplEntity.UID, s1: removeImplEntity.entity?.ID, d2: parentImplEntity?.UID ?? -1, s2: parentImplEntity?.entity?.ID, d3: parentImplEntity?.Children?.Count ?? -1);

                //Remove from Parent Entity(UID)
                if (parentImplEntity != null)
                {
                    if (parentImplEntity.Children == null || parentImplEntity.Children.Count == 0)
                    {
                        FSLogger.Exception(new Exception("RemoveItem: There are no child impl entity"));
                    }
                    else
                    {
                        // The ID lookup only confirms presence. List.Remove then matches the node
                        // itself using the list's default equality for ImplEntity.
                        int findEntityIndex = parentImplEntity.Children.FindIndex(o => o.entity?.ID == removeImplEntity.entity?.ID);
                        if (findEntityIndex == -1)
                        {
                            FSLogger.Exception(new Exception("RemoveItem: Not found remove entity index"));
                        }
                        else
                        {
                            parentImplEntity.Children.Remove(removeImplEntity);
                        }
                    }
                }

                // The removed node keeps its Children list, and its children stay in it with
                // Parent set to null. Deeper descendants keep their links. A null Children list
                // makes the foreach throw after the unlink, so the method returns false and sends
                // no notification.
                List<ImplEntity> childImplEntityList = removeImplEntity?.Children;
                foreach (var childEntity in childImplEntityList)
                {
                    childEntity.Parent = null;
                }

                UpdateEntityStatus(removeImplEntity, EntityStatus.Remove);
                // parentImplEntity was captured before the unlink, so the notification still names
                // the former parent.
                Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.REMOVE, parentImplEntity, removeImplEntity);

                FSLogger.InfoC("[RemoveItem END] Entity(UID[%d1], ID[%s1]) is removed: Parent(UID[%d2], ID[%s2], ChildCount[%d3])",
                    d1: removeImplEntity.UID, s1: removeImplEntity.entity?.ID, d2: parentImplEntity?.UID ?? -1, s2: parentImplEntity?.entity?.ID, d3: parentImplEntity?.Children?.Count ?? -1);
                return true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[RemoveItem Exception] Remove Entity(UID[%d1], ID[%s1]), Parent(UID[%d2], ID[%s2], ChildCount[%d3])",
                    d1: (curr as ImplEntity)?.UID ?? -1, s1: (curr as ImplEntity)?.entity?.ID, d2: (curr as ImplEntity)?.Parent?.UID ?? -1, s2: (curr as ImplEntity)?.Parent?.entity?.ID, d3: (curr as ImplEntity)?.Parent?.Children?.Count ?? -1);
                FSLogger.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Reorders a node among its current parent's children. curr must already be a child of
        /// parent, found by ID. The node is taken out, then put back right after previous, or at
        /// index 0 when previous is null. The previous index is looked up after the removal, which
        /// keeps the arithmetic right in both directions.
        /// </summary>
        public bool MoveItem(Object parent, Object previous, Object curr)
        {
            try
            {
                ImplEntity currentImplEntity = curr as ImplEntity;
                ImplEntity parentImplEntity = parent as ImplEntity;
                ImplEntity previousImplEntity = previous as ImplEntity;

                // Moving between parents is not handled here; only the given parent's list is
                // searched and changed.
                if (parentImplEntity == null || currentImplEntity == null)
                {
                    throw new Exception("Failed to MoveItem: Move Entity, Parent Entity are null");
                }
                if (parentImplEntity.Children == null || parentImplEntity.Children.Count == 0)
                {
                    throw new Exception("Failed to MoveItem: No Child Entities of Current Parent");
                }

                FSLogger.InfoC("[MoveItem START] Parent(UID[%d1], ID[%s1], ChildCount[%d2]), Previsou(UID[%d3], ID[%s2]), Current(UID[%d4], ID[%s3])",
                    d1: parentImplEntity.UID, s1: parentImplEntity.entity.ID, d2: parentImplEntity.Children.Count, d3: previousImplEntity?.UID ?? -1, s2: previousImplEntity?.entity?.ID, d4: currentImplEntity.UID, s3: currentImplEntity.entity.ID);

                int currentIndex = parentImplEntity.Children.FindIndex(o => o.entity.ID == currentImplEntity.entity.ID);
                if (currentIndex == -1)
                {
                    throw new Exception("Failed to MoveItem: Not found move entity index");
                }

                // The stored child reference is what gets reinserted, so the node object itself
                // does not change.
                var currentChild = parentImplEntity.Children[currentIndex];

                //remove current entity from parent
                parentImplEntity.Children.RemoveAt(currentIndex);

                int previousIndex = 0;
                if (previousImplEntity != null)
                {
                    // Example: [a,b,c,d], move d after a. Removing index 3 gives [a,b,c], a is at
                    // 0, insert at 1 gives [a,d,b,c]. Example: move a after c. Removing gives
                    // [b,c,d], c is at 1, insert at 2 gives [b,c,a,d].
                    previousIndex = parentImplEntity.Children.FindIndex(o => o.entity.ID == previousImplEntity.entity.ID);
                    if (previousIndex == -1)
                    {
                        // Puts the node back at its old index before throwing, so a failed lookup
                        // leaves the order as it was.
                        parentImplEntity.Children.Insert(currentIndex, currentChild);
                        FSLogger.ErrorC("[Exception] Not found previous entity index: Current(UID[%d1], ID[%s1], Index[%d2]), Previous(UID[%d3], ID[%s2])",
                            d1: currentImplEntity.UID, s1: currentImplEntity.entity.ID, d2: currentIndex, d3: previousImplEntity.UID, s2: previousImplEntity.entity.ID);
                        throw new Exception("Failed to MoveItem: Not found previous entity index");
                    }
                    previousIndex++;
                }
                parentImplEntity.Children.Insert(previousIndex, currentChild);
                FSLogger.InfoC("ChildCount(%d1), prev index(%d2), curr index(%d3)", parentImplEntity.Children.Count, previousIndex, currentIndex);

                // Both nodes are marked Move under the None/Done rule, but only the moved node is
                // passed to the notifier.
                if (previousImplEntity != null)
                {
                    UpdateEntityStatus(previousImplEntity, EntityStatus.Move);
                }
                UpdateEntityStatus(currentImplEntity, EntityStatus.Move);
                Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.MOVE, parentImplEntity, currentImplEntity);

                FSLogger.InfoC("[MoveItem END] Entity(UID[%d1], ID[%s1]) is moved after Previous(UID[%d2], ID[%s2]): Parent(UID[%d3], ID[%s3], ChildCount[%d4])",
                    d1: currentImplEntity.UID, s1: currentImplEntity.entity.ID, d2: previousImplEntity?.UID ?? -1, s2: previousImplEntity?.entity?.ID, d3: parentImplEntity.UID, s3: parentImplEntity.entity.ID, d4: parentImplEntity.Children.Count);
                return true;
            }
            catch(Exception e)
            {
                FSLogger.ErrorC("[MoveItem Exception] Parent(UID[%d1], ID[%s1], ChildCount[%d2]), Previous(UID[%d3], ID[%s2]), Current(UID[%d4], ID[%s3])",
                    d1: (parent as ImplEntity)?.UID ?? -1, s1: (parent as ImplEntity)?.entity?.ID, d2: (parent as ImplEntity)?.Children?.Count ?? -1, d3: (previous as ImplEntity)?.UID ?? -1, s2: (previous as ImplEntity)?.entity?.ID, d4: (curr as ImplEntity)?.UID ?? -1, s3: (curr as ImplEntity)?.entity?.ID);
                FSLogger.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Returns false only when obj is not an ImplEntity. Once past that check it returns true
        /// even if building or sending the Bundle throws, since that exception is only logged.
        /// </summary>
        public bool RequestMove(Object obj, bool timeout)
        {
            if (obj == null || (obj as ImplEntity) == null)
            {
                FSLogger.Exception(new Exception("RequestMove: Failed to RequestMove, obj is null"));
                return false;
            }

            // Pending notifications are flushed before the IPC request is sent, so that flush work
            // happens ahead of the move request.
            Singleton<DBNotifier>.GetInstance().FlushNotifyEvent();

            // This may still be -1, the value every node starts with here.
            int uid = (obj as ImplEntity).UID;

            using (Bundle extraData = new Bundle())
            {
                try
                {
                    extraData.AddItem("UID", uid.ToString());
                    // bool.ToString gives "True" or "False", which is the string the receiver gets
                    // under TIMEOUT.
                    extraData.AddItem("TIMEOUT", timeout.ToString());

                    Singleton<IPCProxy>.GetInstance().Send("RequestMove", extraData);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
            return true;
        }

        /// <summary>
        /// Sends any command name with only the node's UID. Unlike RequestMove, it does not flush
        /// notifications first, and it returns false when the send throws. The Bundle is disposed
        /// on both paths by the using block.
        /// </summary>
        public bool SendWithUID(string command, Object obj)
        {
            if (obj == null || (obj as ImplEntity) == null)
            {
                FSLogger.ErrorC("[SendWithUID Exception] Failed %s1: obj is null", s1: command);
                return false;
            }

            ImplEntity implEntity = (obj as ImplEntity);
            int uid = implEntity.UID;
            FSLogger.DebugC("command : %s1, UID : %d1", s1: command, d1: uid);
            using (Bundle extraData = new Bundle())
            {
                try
                {
                    extraData.AddItem("UID", uid.ToString());

                    Singleton<IPCProxy>.GetInstance().Send(command, extraData);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    return false;
                }
            }
            return true;
        }
    }
}
