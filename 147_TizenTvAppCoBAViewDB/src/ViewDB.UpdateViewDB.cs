/*
 * Writes in-memory entity trees into the CoBA view database. UpdateViewDB syncs one parent's
 * children: it first deletes the rows listed as removed, then clears every stored child of a
 * childless parent, updates existing child rows, or creates them through CreateDBEntityList.
 * UpdateViewDBList updates the stored row of each listed entity, found by its UID. Both public
 * methods do their work in a fresh ControlDBHandler on each attempt and retry on SQLiteException
 * for as long as BusinessDBException.RetrySleep allows. Any exception that reaches their outer
 * catch blocks becomes a false return.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// Manage CoBA View DB.
    /// </summary>
    internal partial class ViewDB
    {
        /// <summary>
        /// Update DB List in ViewDB.
        /// </summary>
        public bool UpdateViewDB(ImplEntity parentEntity, List<int> removedEntityList, int retryCount = 5)
        {
            // Returns true only when a step of the final pass reported a change. Deleting removed
            // entities alone does not set it; it only sets the flag passed to the later child-list
            // update.
            bool isChanged = false;

            try
            {
                // A UID of -1 marks a parent that is not stored yet. The thrown Exception is
                // caught by the outer generic catch below, so the caller gets false instead of an
                // exception.
                if (parentEntity.UID == -1)
                {
                    throw new Exception("Invalid Parent ImplEntity UID: Failed to update ViewDB");
                }

                string outPutMsg = "[START] Update DB Child Entities of Parent(%d1:%s1-%d2)";
                FSLogger.InfoC(outPutMsg, d1: parentEntity.UID, s1: parentEntity.entity.ID, d2: parentEntity.Children?.Count ?? -1);

                bool isDBUpdated = false;
                bool isChildListUpdate = false;

                // Each pass opens its own handler, and a SQLiteException ends that pass.
                // RetrySleep then decides whether another pass runs. With a retryCount of 0 no
                // pass runs and the method returns false.
                for (int retryIndex = 0; retryIndex < retryCount; retryIndex++)
                {
                    // Both flags are reset on every pass, so a failed pass's partial results never
                    // reach the result reported by a later pass.
                    isDBUpdated = false;
                    isChildListUpdate = false;
                    bool isExceptionCatched = false;
                    try
                    {
                        // The using block disposes the handler on every exit, including the early
                        // return for a childless parent and any exception thrown mid-pass.
                        using (ControlDBHandler dbHandler = new ControlDBHandler())
                        {
                            // The null-conditional comparison is false for a null list, so both a
                            // null list and an empty one skip deletion.
                            if (removedEntityList?.Count > 0)
                            {
                                // A successful deletion is remembered in isChildListUpdate and
                                // forwarded as the last argument to UpdateDBEntityChildList or
                                // UpdateDBEntityList.
                                if (DeleteDBEntities(dbHandler, removedEntityList))
                                {
                                    isChildListUpdate = true;
                                }
                                FSLogger.InfoC("[Update:%s1] Removed EntityUID List: %s2", 
                                                s1: (isChildListUpdate) ? "T" : "F", s2: GetEntityUIDList(removedEntityList));
                            }

                            // For a parent with no children, every row still stored under this
                            // parent UID is deleted and the parent's child list is set from null.
                            // The DB then matches the empty in-memory list.
                            if (parentEntity.Children == null || parentEntity.Children.Count == 0)
                            {
                                outPutMsg = "[Remove Flag(%s1)] No Child ImplEntity List of Parent(UID[%d1], ID[%s2])";
                                FSLogger.InfoC(outPutMsg, d1: parentEntity.UID, s1: (isChildListUpdate) ? "T" : "F", s2: parentEntity.entity.ID);

                                var entityList = businessData.GetSiblingEntityListOfParent(dbHandler, parentEntity.UID);
                                if (entityList?.Count > 0)
                                {
                                    if (DeleteDBEntities(dbHandler, entityList))
                                    {
                                        outPutMsg = "[Remove Flag(%s1)] Delete Dummy DB Datas of Parent(UID[%d1], ID[%s2])";
                                        FSLogger.InfoC(outPutMsg, d1: parentEntity.UID, s1: (isChildListUpdate) ? "T" : "F", s2: parentEntity.entity.ID);
                                        isDBUpdated = true;
                                    }
                                }

                                // Runs whether or not any rows were deleted, so the child list is
                                // updated even when no sibling rows existed.
                                if (UpdateDBEntityChildList(dbHandler, parentEntity, null, isChildListUpdate))
                                {
                                    isDBUpdated = true;
                                }

                                // The transaction status is set only after every step of this
                                // branch ran without throwing. The return then leaves the retry
                                // loop and skips the END log below.
                                dbHandler.UpdateTransactionStatus(SQLite.SQLite3.Result.Done);

                                return isDBUpdated;
                            }

                            // With children present, the stored rows choose the path: existing
                            // rows are updated against the in-memory children, and when there are
                            // none the children are inserted for the first time.
                            var sibilingEntityList = businessData.GetSiblingEntityListOfParent(dbHandler, parentEntity.UID);
                            if(sibilingEntityList?.Count > 0)
                            {
                                FSLogger.DebugC("Exist DB datas(%d1) of Parent(%d2:%s1-%d3) Child List", 
                                                    d1: sibilingEntityList.Count, d2: parentEntity.UID, s1: parentEntity.entity.ID, d3: parentEntity.Children?.Count ?? -1);

                                if (UpdateDBEntityList(dbHandler, parentEntity, sibilingEntityList, isChildListUpdate))
                                {
                                    isDBUpdated = true;
                                }
                            }
                            else
                            {
                                FSLogger.DebugC("No DB datas of Parent(%d1:%s1-%d2) Child List", d1: parentEntity.UID, s1: parentEntity.entity.ID, d2: parentEntity.Children?.Count ?? -1);

                                if (CreateDBEntityList(dbHandler, parentEntity))
                                {
                                    isDBUpdated = true;
                                }
                            }

                            // Reached only when every step above finished without an exception; a
                            // thrown exception skips it.
                            dbHandler.UpdateTransactionStatus(SQLite.SQLite3.Result.Done);
                        }
                    }
                    catch (SQLite.SQLiteException dbEx)
                    {
                        // Only SQLite errors are retried. RetryDBException handles the error for
                        // this pass, and isExceptionCatched is passed to RetrySleep below.
                        RetryDBException(dbEx, retryIndex, retryCount);
                        isExceptionCatched = true;
                    }
                    catch (Exception ex)
                    {
                        // Any other exception is logged with the 1-based attempt number, for
                        // example "Retry(1 / 5)" on the first pass. It is then rethrown to the
                        // outer catch blocks, which end the method with false.
                        FSLogger.ErrorC("[Exception][Retry(%d1 / %d2)] %s1", d1: retryIndex + 1, d2: retryCount, s1: ex.Message);
                        throw;
                    }

                    // The loop continues only when RetrySleep returns true, given whether this
                    // pass failed and its position among the passes.
                    if (BusinessDBException.RetrySleep(isExceptionCatched, retryIndex, retryCount))
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }

                // The END log reads parentEntity.Children again, and isDBUpdated here reflects
                // only the final pass.
                if(!isDBUpdated)
                {
                    outPutMsg = "[END][Update:%s1] ViewDB NOT Updated - Entity ChildList: Child EntityList(%s2), Parent(%d1:%s3-%d2)";
                    FSLogger.InfoC(outPutMsg, s1: (isDBUpdated) ? "T" : "F", s2: GetUpdateUIDList(parentEntity.Children), d1: parentEntity.UID, s3: parentEntity.entity.ID, d2: parentEntity.Children.Count);
                }
                else
                {
                    outPutMsg = "[END][Update:%s1] ViewDB Updated - Entity ChildList: Child EntityList(%s2), Parent(%d1:%s3-%d2)";
                    FSLogger.InfoC(outPutMsg, s1: (isDBUpdated) ? "T" : "F", s2: GetUpdateUIDList(parentEntity.Children), d1: parentEntity.UID, s3: parentEntity.entity.ID, d2: parentEntity.Children.Count);
                }

                return isDBUpdated;
            }
            catch(BusinessDBException dbEx)
            {
                // This method never throws BusinessDBException itself, so one arriving here came
                // from a called helper. HandleDBException processes it before false is returned.
                FSLogger.ErrorC("[Exception] Parent(%d1:%s1-%d2)", d1: (parentEntity != null) ? parentEntity.UID : -1, 
                                                                        s1: parentEntity?.entity?.ID, d2: parentEntity?.Children?.Count ?? -1);
                HandleDBException(dbEx);
                return false;
            }
            catch (Exception ex)
            {
                // A null parentEntity lands here through the NullReferenceException raised at the
                // UID check, which is why the log arguments are null-guarded.
                FSLogger.ErrorC("[Exception] Parent(%d1:%s1-%d2)", d1: (parentEntity != null) ? parentEntity.UID : -1, 
                                                                        s1: parentEntity?.entity?.ID, d2: parentEntity?.Children?.Count ?? -1);

                FSLogger.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// Updates the stored row of each item, looked up by its UID. Returns true if at least one
        /// UpdateDBEntity call in the final pass reported a change.
        /// </summary>
        public bool UpdateViewDBList(List<ImplEntity> updateEntityList, int retryCount = 5)
        {
            try
            {
                FSLogger.InfoC("[START] Update DB Entities by UpdateEntityList(%d1)", updateEntityList?.Count ?? 0);

                // Null or empty input is rejected before any handler opens, and the false result
                // is logged as an error.
                if (updateEntityList == null || updateEntityList.Count == 0)
                {
                    FSLogger.ErrorC("Update Entity List is empty");
                    return false;
                }

                bool isDBUpdated = false;

                // Uses the same retry shape as UpdateViewDB: a fresh handler per pass, SQLite
                // errors retried via RetrySleep, and other errors rethrown to the outer catches.
                for (int retryIndex = 0; retryIndex < retryCount; retryIndex++)
                {
                    isDBUpdated = false;
                    bool isExceptionCatched = false;
                    try
                    {
                        using (ControlDBHandler dbHandler = new ControlDBHandler())
                        {
                            // entityCount is the item's position in the list and also advances on
                            // skipped items, so the logged "[i / n]" always matches the index.
                            int entityCount = 0;
                            foreach (var item in updateEntityList)
                            {
                                // An item with UID -1 was never stored. It is logged, an exception
                                // object is handed to FSLogger.Exception without being thrown, and
                                // the loop moves on so one bad item doesn't block the rest.
                                if (item.UID == -1)
                                {
                                    FSLogger.ErrorC("[Exception] [%d1 / %d2] Invalid UID: Entity([%d3], [%s1]), Parent([%d4], [%s2])", 
                                                        d1: entityCount, d2: updateEntityList.Count,
                                                        d3: item.UID, s1: item.entity?.ID, d4: item.Parent?.UID ?? -1, s2: item.Parent?.entity?.ID);
                                    FSLogger.Exception(new Exception("UpdateViewDBList: UID is not updated for UpdateItem Entity"));
                                    entityCount++;
                                    continue;
                                }

                                // Items whose UID has no stored row are skipped as well; only a
                                // loaded row is handed to UpdateDBEntity along with the item.
                                var dbEntity = businessData.GetEntity(dbHandler, item.UID);
                                if (dbEntity == null)
                                {
                                    FSLogger.ErrorC("[Exception] [%d1 / %d2] Failed to load DB Entity: Entity([%d3], [%s1]), Parent([%d4], [%s2])", 
                                                        d1: entityCount, d2: updateEntityList.Count,
                                                        d3: item.UID, s1: item.entity?.ID, d4: item.Parent?.UID ?? -1, s2: item.Parent?.entity?.ID);
                                    entityCount++;
                                    continue;
                                }

                                if (UpdateDBEntity(dbHandler, item, dbEntity))
                                {
                                    isDBUpdated = true;
                                }
                                // The logged flag is the running isDBUpdated. Once any earlier
                                // item changed, it reads T even if this item changed nothing.
                                FSLogger.DebugC("[%d1 / %d2][Update:%s1] DB Entity is updated", d1: entityCount, d2: updateEntityList.Count, s1: (isDBUpdated) ? "T" : "F");
                                entityCount++;
                            }

                            // Skipped items do not prevent this; the status is set after the loop
                            // whenever no exception occurred.
                            dbHandler.UpdateTransactionStatus(SQLite.SQLite3.Result.Done);
                        }
                    }
                    catch (SQLite.SQLiteException dbEx)
                    {
                        RetryDBException(dbEx, retryIndex, retryCount);
                        isExceptionCatched = true;
                    }
                    catch (Exception ex)
                    {
                        FSLogger.ErrorC("[Exception][Retry(%d1 / %d2)] %s1", d1: retryIndex + 1, d2: retryCount, s1: ex.Message);
                        throw;
                    }

                    if (BusinessDBException.RetrySleep(isExceptionCatched, retryIndex, retryCount))
                    {
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }

                // As in UpdateViewDB, only the final pass's isDBUpdated is reported. Both branches
                // list the UIDs of the whole input list, not only the changed ones.
                if (!isDBUpdated)
                {
                    FSLogger.InfoC("[END][Update:%s1] ViewDB NOT Updated - UpdateEntityList: EntityCount(%d1), DB Entities(%s2)", 
                                                                    d1: updateEntityList.Count, s1: (isDBUpdated) ? "T" : "F", s2: GetUpdateUIDList(updateEntityList));
                }
                else
                {
                    FSLogger.InfoC("[END][Update:%s1] ViewDB Updated - UpdateEntityList: EntityCount(%d1), Updated DB Entities(%s2)", 
                                                                    d1: updateEntityList.Count, s1: (isDBUpdated) ? "T" : "F", s2: GetUpdateUIDList(updateEntityList));
                }

                return isDBUpdated;
            }
            catch(BusinessDBException dbEx)
            {
                // A BusinessDBException from a helper goes to HandleDBException before false is
                // returned.
                FSLogger.ErrorC("[Exception] Failed UpdateViewDBList(%d1)", updateEntityList?.Count ?? -1);
                HandleDBException(dbEx);
                return false;
            }
            catch (Exception ex)
            {
                // Every other exception, including the ones rethrown from the retry loop, is
                // logged and turned into false.
                FSLogger.ErrorC("[Exception] Failed UpdateViewDBList(%d1)", updateEntityList?.Count ?? -1);
                FSLogger.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// Create DB Child Entity List based on parentImplEntity.Children. 
        /// </summary>
        /// <param name="parentImplEntity">The parent Entity of which child list should be saved in DB.</param>
        /// <returns>bool: succeeds or not.</returns>
        private bool CreateDBEntityList(ControlDBHandler handler, ImplEntity parentImplEntity)
        {
            // Runs inside UpdateViewDB's pass, using its handler. Returns true only when the
            // parent's child-list update succeeds, however many children were created.
            bool isDBUpdated = false;

            try
            {
                if (parentImplEntity == null || parentImplEntity.UID == -1)
                {
                    throw new Exception("Invalid Parent ImplEntity UID");
                }

                FSLogger.InfoC("[START] Parent(UID[%d1], ID[%s1], ChildCount[%d2])", d1: parentImplEntity.UID, s1: parentImplEntity.entity.ID, d2: parentImplEntity.Children?.Count ?? 0);

                isDBUpdated = false;

                // An empty child list is logged as an error and returns false without touching the
                // parent's child list. UpdateViewDB only calls here when children are present.
                if (parentImplEntity.Children == null || parentImplEntity.Children.Count == 0)
                {
                    FSLogger.ErrorC("[Exception] No Child ImplEntity List of Parent(%d1:%s1-%d2)", d1: parentImplEntity.UID, s1: parentImplEntity.entity.ID, d2: parentImplEntity.Children?.Count ?? 0);
                    return isDBUpdated;
                }

                // entityCount counts only the children created so far. In the failure log it is
                // the number of earlier successes, not the failing child's position.
                int entityCount = 0;
                string childList = null;
                foreach (var item in parentImplEntity.Children)
                {
                    // A failed child is skipped and left out of childList, so the list names only
                    // created rows. For example, children A, B and C with B failing give a list
                    // built from the UIDs of A and C.
                    if (!CreateDBEntity(handler, item, parentImplEntity))
                    {
                        FSLogger.ErrorC("[Exception] Failed to create DB Entity(%d1 / %d2)", entityCount, parentImplEntity.Children.Count);
                        continue;
                    }
                    // childList starts as null and is extended by reference for each created
                    // child.
                    MakeChildList(item.UID, ref childList);
                    entityCount++;
                    FSLogger.DebugC("DB Entity is created: Entity(Order[%d1], UID[%d2], List[%s1])", d1: entityCount, d2: item.UID, s1: childList);
                }

                // Passes false as the last argument, where UpdateViewDB forwards its deletion
                // flag. If no child was created, childList is still null here, the same value
                // UpdateViewDB passes for a childless parent.
                if (UpdateDBEntityChildList(handler, parentImplEntity, childList, false))
                {
                    isDBUpdated = true;
                    FSLogger.InfoC("Child Entity List is updated: ParentUID(%d1), Entity(Count[%d2], List[%s1])", d1: parentImplEntity.UID, d2: entityCount, s1: childList);
                }

                FSLogger.InfoC("[END] Parent(UID[%d1], ID[%s1], ChildCount[%d2]), Entity(Count[%d3], List[%s2])",
                                d1: parentImplEntity.UID, s1: parentImplEntity.entity.ID, d2: parentImplEntity.Children?.Count ?? 0, 
                                d3: entityCount, s2: childList);

                return isDBUpdated;
            }
            catch(SQLite.SQLiteException)
            {
                // A SQLiteException is logged and rethrown, so the caller's retry loop sees it and
                // may run the whole pass again. Other errors end with false, which leaves the
                // caller's isDBUpdated unset for this step.
                FSLogger.ErrorC("[SQLite Exception] Parent(UID[%d1], ID[%s1], ChildCount[%d2])", 
                                    d1: (parentImplEntity != null) ? parentImplEntity.UID : -1, s1: parentImplEntity?.entity?.ID, d2: parentImplEntity?.Children?.Count ?? 0);
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[Exception] Parent(UID[%d1], ID[%s1], ChildCount[%d2])", 
                                    d1: (parentImplEntity != null) ? parentImplEntity.UID : -1, s1: parentImplEntity?.entity?.ID, d2: parentImplEntity?.Children?.Count ?? 0);
                FSLogger.Exception(ex);
                return false;
            }
        }
    }
}
