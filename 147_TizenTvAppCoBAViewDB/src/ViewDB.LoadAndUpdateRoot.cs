/*
 * Builds in-memory view data from the business DB and reconciles the single root entity row. The
 * two loaders read an entity or its sorted siblings, then each entity's sorted elements, then each
 * element's sorted menu items, and go down a level only when the parent row's count is positive.
 * When a level's counts don't match, the loaders zero the counts on the loaded row object and keep
 * going instead of failing. UpdateRootViewDB opens a fresh ControlDBHandler for each attempt,
 * keeps the first DB row that matches the root's ID and deletes the rest, then creates or updates
 * that row. It retries only on SQLiteException.
 */
using System;
using System.Collections.Generic;
using SQLite;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BusinessData;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    partial class ViewDB
    {
        /// <summary>
        /// Returns one entity with its elements and menu items, or null on any failure other than
        /// SQLiteException. A missing entity also returns null, because the exception thrown below
        /// is caught by the general handler.
        /// </summary>
        private EntityData LoadEntityData(ControlDBHandler handler, int UID)
        {
            FSLogger.InfoC($"[START] EntityUID({UID})");
            try
            {
                BPI.TableEntity entity = businessData.GetEntity(handler, UID);
                if (entity == null)
                    throw new Exception("Failed to get entity data from DB");

                // elementDataList starts null and stays null when elementCount is zero or less, or
                // when the element rows don't match the count, so callers must check for null and
                // not only for an empty list.
                EntityData entityData = new EntityData() { entityData = entity, elementDataList = null };
                if (entity.elementCount > 0)
                {
                    List<BPI.TableElement> elementDatas = businessData.GetSortedChildElementList(handler, entity.UID);
                    // For example, elementCount 3 with no rows found leaves elementCount 0,
                    // elementIndex 0 and a null elementDataList on the returned object; the entity
                    // is still returned.
                    if (elementDatas == null || elementDatas.Count == 0)
                    {
                        FSLogger.ErrorC($"[Exception] No Element Data in Current DB of EntityUID({entity.UID})");
                        FSLogger.Exception(new Exception($"LoadEntityData: No Element Data in Current DB"));
                        entity.elementCount = 0;
                        entity.elementIndex = 0;
                        entity.childElementList = null;
                    }
                    else
                    {
                        // An exact count match is required: elementCount 3 with 2 rows found
                        // discards the whole element list rather than keeping the 2 rows.
                        if (entity.elementCount != elementDatas.Count)
                        {
                            FSLogger.ErrorC($"[Exception] Mismatch ElementCount: {entity.elementCount} != {elementDatas.Count}");
                            FSLogger.Exception(new Exception($"LoadEntityData: Mismatch ElementCount"));
                            entity.elementCount = 0;
                            entity.elementIndex = 0;
                            entity.childElementList = null;
                        }
                        else
                        {
                            entityData.elementDataList = new List<ElementData>();
                            foreach (BPI.TableElement element in elementDatas)
                            {
                                ElementData elementData = new ElementData() { elementData = element, menuItemDataList = null };
                                // Menu items are fetched only when menuItemCount is positive, and
                                // unlike elements only a null list counts as failure. An empty or
                                // shorter list is kept without comparing it to menuItemCount.
                                if (element.menuItemCount > 0)
                                {
                                    elementData.menuItemDataList = businessData.GetSortedChildMenuItemList(handler, entity.UID, element.UID);
                                    if (elementData.menuItemDataList == null)
                                    {
                                        FSLogger.ErrorC($"[Exception] Failed to load menuItem datas: EntityUID({entity.UID}), ElementUID({element.UID}), MenuItemCount({element.menuItemCount})");
                                        FSLogger.Exception(new Exception($"LoadEntityData: Failed to load menuItem datas"));
                                        element.menuItemCount = 0;
                                        element.childMenuItemList = null;
                                    }
                                    else
                                    {
                                        FSLogger.DebugC($"MenuItemData of EntityUID({entity.UID}), ElementUID({element.UID}) is added: MenuItem List Count({elementData.menuItemDataList?.Count ?? -1})");
                                    }
                                }
                                // Add element data   
                                entityData.elementDataList.Add(elementData);
                                FSLogger.DebugC($"ElementUID({element.UID}) of EntityUID({entity.UID}) is added: ElementCount({entityData.elementDataList.Count})");
                            }
                        }
                    }
                }

                // An ElementCount of -1 in this log means elementDataList is null, either because
                // the entity has no elements or because its counts were reset above.
                FSLogger.InfoC($"[END] ParentUID({entityData.entityData.parentUID}), EntityUID({entityData.entityData.UID}), ElementCount({entityData.elementDataList?.Count ?? -1})");
                return entityData;

            }
            catch (SQLiteException)
            {
                // SQLite errors are rethrown unchanged so the caller can tell DB failures apart
                // from data problems, which the next handler turns into a null return.
                FSLogger.ErrorC($"[SQLite Exception] EntityUID({UID})");
                throw;
            }
            catch (Exception exception)
            {
                FSLogger.ErrorC($"[Exception] EntityUID({UID})");
                FSLogger.Exception(exception);
                return null;
            }
        }

        /// <summary>
        /// Builds one EntityData for each child of parentUID, in the order
        /// GetSortedSiblingEntityList returns them. It returns null when there are no children and
        /// on any non-SQLite failure, so a non-null result always holds at least one entry.
        /// </summary>
        private List<EntityData> LoadEntityDataList(ControlDBHandler handler, int parentUID)
        {
            try
            {
                FSLogger.InfoC($"[START] ParentUID({parentUID})");
                List<BPI.TableEntity> entityDatas = businessData.GetSortedSiblingEntityList(handler, parentUID);
                if (entityDatas == null || entityDatas.Count == 0)
                {
                    FSLogger.InfoC($"No child entity data list of ParentUID({parentUID})");
                    return null;
                }

                List<EntityData> entityDataList = new List<EntityData>();
                // The per-entity steps match LoadEntityData, but an entity whose element rows
                // don't match is still added to the list with a null elementDataList instead of
                // being skipped.
                foreach (BPI.TableEntity entity in entityDatas)
                {
                    EntityData entityData = new EntityData() { entityData = entity, elementDataList = null };
                    if (entity.elementCount > 0)
                    {
                        List<BPI.TableElement> elementDatas = businessData.GetSortedChildElementList(handler, entity.UID);
                        if ( elementDatas == null || elementDatas.Count == 0 )
                        {
                            FSLogger.ErrorC($"[Exception] No Element Data in DB of EntityUID({entity.UID})");
                            FSLogger.Exception(new Exception($"LoadEntityDataList: No Element Data in current DB"));
                            entity.elementCount = 0;
                            entity.elementIndex = 0;
                            entity.childElementList = null;
                        }
                        else
                        {
                            if ( entity.elementCount != elementDatas.Count )
                            {
                                FSLogger.ErrorC($"[Exception] Mismatch ElementCount: {entity.elementCount} != {elementDatas.Count}");
                                FSLogger.Exception(new Exception($"LoadEntityDataList: Mismatch element count"));
                                entity.elementCount = 0;
                                entity.elementIndex = 0;
                                entity.childElementList = null;
                            }
                            else
                            {
                                entityData.elementDataList = new List<ElementData>();
                                foreach (BPI.TableElement element in elementDatas)
                                {
                                    ElementData elementData = new ElementData() { elementData = element, menuItemDataList = null };
                                    if (element.menuItemCount > 0)
                                    {
                                        elementData.menuItemDataList = businessData.GetSortedChildMenuItemList(handler, entity.UID, element.UID);
                                        if (elementData.menuItemDataList == null)
                                        {
                                            FSLogger.ErrorC($"[Exception] Failed to load menuItem datas: ParentUID({parentUID}), EntityUID({entity.UID}), ElementUID({element.UID}), MenuItemCount({element.menuItemCount})");
                                            FSLogger.Exception(new Exception($"LoadEntityDataList: Failed to load menuItem datas"));
                                            element.menuItemCount = 0;
                                            element.childMenuItemList = null;
                                        }
                                        else
                                        {
                                            FSLogger.DebugC($"MenuItemData of ParentUID({parentUID}), EntityUID({entity.UID}), ElementUID({element.UID}) is added: MenuItem List Count({elementData.menuItemDataList.Count})");
                                        }
                                    }
                                    // Add element data
                                    entityData.elementDataList.Add(elementData);
                                    FSLogger.DebugC($"ElementUID({element.UID}) of ParentUID({parentUID}), EntityUID({entity.UID}) is added: ElementCount({entityData.elementDataList.Count})");
                                }
                            }
                        }                    
                    }

                    entityDataList.Add(entityData);
                    FSLogger.DebugC($"EntityUID({entityData.entityData.UID}) of ParentUID({entityData.entityData.parentUID}) is added: EntityData List Count({entityDataList.Count})");
                }
                FSLogger.InfoC($"[END] ParentUID({parentUID}), EntityDataCount({entityDataList.Count})");
                return entityDataList;
            }
            catch (SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] ParentUID({parentUID})");
                throw;
            }
            catch (Exception exception)
            {
                FSLogger.ErrorC($"[Exception] ParentUID({parentUID})");
                FSLogger.Exception(exception);
                return null;
            }
        }

        /// <summary>
        /// Requires a parentless root with UID -1, meaning it isn't yet bound to a DB row;
        /// otherwise it logs and returns false. On success the root's UID holds the DB row's UID
        /// and the create or update result is returned.
        /// </summary>
        public bool UpdateRootViewDB(ImplEntity rootImplEntity, int retryCount = 5)
        {
            try
            {
                if (rootImplEntity == null || rootImplEntity.Parent != null)
                {
                    throw new Exception("Invalid ChildEntity - Parent Entity is not null");
                }

                // CreateDBEntity is expected to assign the UID when a row is created; the update
                // path assigns it directly from the existing row, and the check after both paths
                // enforces this.
                if (rootImplEntity.UID != -1)
                {
                    throw new Exception("Root ImplEntity UID is invalid");
                }

                FSLogger.InfoC($"[START] Root Entity({rootImplEntity.UID}:{rootImplEntity.entity.ID}-{rootImplEntity.Children?.Count ?? -1})");

                bool result = false;
                
                // With retryCount zero or less the loop never runs and the method returns false
                // without touching the DB.
                for ( int retryIndex = 0; retryIndex < retryCount; retryIndex++ )
                {
                    // result is reset at the start of each attempt, so an attempt that fails with
                    // a SQLiteException never passes on the value from an earlier attempt.
                    result = false;
                    bool retrySleep = false;

                    try
                    {
                        // Each attempt gets its own handler, which the using block disposes even
                        // when an exception leaves the attempt.
                        using (ControlDBHandler handler = new ControlDBHandler())
                        {                        
                            // Rows are matched on the root's entity ID, and a null result is
                            // treated as no rows, which leads to the create path.
                            List<BPI.TableEntity> entities = businessData.GetEntityList(handler, rootImplEntity.entity.ID);
                            if (entities == null)
                            {
                                entities = new List<BPI.TableEntity>();
                            }
                            else
                            {
                                // Remove invalid root entities
                                if (entities.Count > 1)
                                {
                                    // Only the first row in the returned order is kept as the
                                    // root. For example, rows with UIDs 10, 11 and 12 give
                                    // deleteUIDs [11, 12]; those rows are deleted, then
                                    // RemoveRange(1, 2) leaves only row 10 in the list.
                                    int index = 0;
                                    List<int> deleteUIDs = new List<int>();
                                    foreach (BPI.TableEntity entity in entities)
                                    {
                                        if (index > 0)
                                        {   // Invalid Root Entity
                                            FSLogger.ErrorC($"[Index:{index}-Count:{entities.Count}] Delete Invalid Root Entities: Entity({entity.UID}:{entity.componentID})");
                                            deleteUIDs.Add(entity.UID);
                                        }
                                        index++;
                                    }

                                    // Delete
                                    DeleteDBEntities(handler, deleteUIDs);

                                    FSLogger.ErrorC($"[Index:{index}-Count:{entities.Count}] Invalid Root Entities are removed: Range(1 ~ {entities.Count - 1})");
                                    entities.RemoveRange(1, entities.Count - 1);
                                }
                            }

                            // With no existing row, the root is created with a null parent row.
                            if (entities.Count == 0)
                            {
                                // Create root father entity
                                result = CreateDBEntity(handler, rootImplEntity, null);

                                FSLogger.DebugC($"[UpdateFlag({(result == true ? "T" : "F")})] New Root Entity is created: Root Entity({rootImplEntity.UID}:{rootImplEntity.entity.ID})");
                            }
                            else
                            {
                                BPI.TableEntity entityData = entities[0];
                                // The root is bound to the existing row's UID before the update,
                                // so UpdateDBEntity works on that row and the UID check below
                                // passes.
                                rootImplEntity.UID = entityData.UID;

                                // Update root father
                                result = UpdateDBEntity(handler, rootImplEntity, entityData);
                            }

                            // If creation did not assign a UID, this general exception is rethrown
                            // by the inner handler. The outer handler then returns false without
                            // retrying, because only SQLiteException leads to a retry.
                            if (rootImplEntity.UID == -1)
                            {
                                throw new Exception($"DB UID is not created of Root Entity");
                            }

                            // db.Update/db.Delete does not change transactionStatus
                            handler.UpdateTransactionStatus(SQLite3.Result.Done);
                        }
                    }
                    catch (SQLiteException exception)
                    {
                        // Retry is possible only if SQLiteException
                        RetryDBException(exception, retryIndex, retryCount);
                        // retrySleep is set only here, so a successful attempt hands RetrySleep
                        // false, and its result decides whether the loop continues or ends at the
                        // break.
                        retrySleep = true;
                    }
                    catch (Exception exception)
                    {
                        // Retry: No DB Exception
                        FSLogger.ErrorC($"[Exception][Retry({retryIndex + 1} / {retryCount})] {exception.Message}");                        
                        // Unknown Exception
                        throw;
                    }

                    // Retry for SQLiteException
                    if (BusinessDBException.RetrySleep(retrySleep, retryIndex, retryCount) == true)
                        continue;

                    // The loop is left here after a successful attempt or when RetrySleep returns
                    // false. In the second case result is still false, so the method reports that
                    // the view DB was not updated.
                    break;
                }

                if (result == false)
                {
                    // result can be false after a completed attempt when CreateDBEntity or
                    // UpdateDBEntity returns false, and also when the SQLite retries ran out.
                    FSLogger.InfoC($"[END][Update:{(result == true ? "T" : "F")}] ViewDB NOT Updated: Root Entity({rootImplEntity.UID}:{rootImplEntity.entity.ID})");
                }
                else
                {
                    FSLogger.InfoC($"[END][Update:{(result == true ? "T" : "F")}] ViewDB Updated: Root Entity({rootImplEntity.UID}:{rootImplEntity.entity.ID})");
                }
                return result;
            }
            catch (BusinessDBException be)
            {
                // BusinessDBException is handed to HandleDBException and reported as false. This
                // handler must come before the general one, which would otherwise catch it first.
                FSLogger.ErrorC($"[Exception] Parent({rootImplEntity?.UID ?? -1}:{rootImplEntity?.entity?.ID}-{rootImplEntity?.Children?.Count ?? -1})");
                HandleDBException(be);
                return false;
            }
            catch (Exception exception)
            {
                // The null-conditional operators are needed because this handler also catches the
                // invalid-argument case, where rootImplEntity or its entity may be null.
                FSLogger.ErrorC($"[Exception] Parent({rootImplEntity?.UID ?? -1}:{rootImplEntity?.entity?.ID}-{rootImplEntity?.Children?.Count ?? -1})");
                FSLogger.Exception(exception);
                return false;
            }
        }
    }
}
