/*
 * Writes a source's menu items and child entities into the view database and keeps each parent
 * row's list of child UIDs in step with them. For menu items, one row is inserted per item, the
 * new UIDs are gathered with MakeChildList, and the gathered list and count can be written back
 * onto the element row. For entities, each in-memory child is matched to an existing DB row by
 * component ID and is then created or updated. The parent's child UID list is then rewritten, and
 * rows no longer matched are deleted. SQLite errors are logged and rethrown, while any other
 * exception is logged and becomes a false or -1 result.
 */
using Tizen.Applications;
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    internal partial class ViewDB
    {
        /// <summary>
        /// Returns true if at least one menu item row was created or the element's child list was
        /// rewritten. Both UIDs must be set, because -1 on either one is rejected before anything
        /// is written.
        /// </summary>
        private bool CreateDBMenuItems(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, Element element, bool updateMenuItemList)
        {
            try
            {
                if (dbElement.entityUID == -1 || dbElement.UID == -1)
                {
                    throw new Exception("Failed to CreateDBMenuItems: Invalid UID");
                }

                FSLogger.InfoC("[START] EntityUID(%d1), Element(UID[%d2], ID[%s1], Count[%d3])", dbElement.entityUID, dbElement.UID, element.Menu?.Count ?? 0, 9999999L, 9999999L, dbElement.elementID);

                bool isUpdated = false;

                int createdCount = 0;
                int itemCountInJson = element.Menu?.Count ?? 0;
                // A null or empty Menu is handled here. If the element row still records items,
                // its child list is cleared to count 0 and a null list, and the result of that
                // clear is returned. Otherwise nothing is written and false is returned.
                if (itemCountInJson == 0)
                {
                    if ((dbElement.menuItemCount != 0) || ((dbElement.childMenuItemList?.Length > 0)))
                    {
                      FSLogger.ErrorC("[Exception] Invalid MenuItem Info: MenuItem(Count[%d1], LIst[%s1]), EntityUID(%d2), Element(UID[%d3], ID[%s2])", dbElement.menuItemCount, dbElement.entityUID, dbElement.UID, 9999999L, 9999999L, dbElement.childMenuItemList, dbElement.elementID);
                        FSLogger.Exception(new Exception("CreateDBMenuItems: Invalid MenuItem Info"));
                        isUpdated = UpdateMenuItemChildList(handler, dbEntity, dbElement, 0, null);
                    }

                    return isUpdated;
                }

                // childMenuItemList grows through MakeChildList by ref, so the order of UIDs in it
                // follows the order of element.Menu.
                string childMenuItemList = string.Empty;
                createdCount = 0;
                foreach (MenuItem menuItem in element.Menu)
                {
                    int itemDbUid = CreateDBMenuItem(handler, menuItem, dbElement);
                    // A failed item is skipped: it is neither counted nor added to the list, so
                    // the stored count matches the stored list rather than the JSON. For example,
                    // with three items and a failure on the second, createdCount ends at 2 and the
                    // list holds two UIDs.
                    if (itemDbUid == -1)
                    {
                        FSLogger.ErrorC("[Exception] Failed to create DB MenuItem(%d1 / %d2)", createdCount, element.Menu.Count);
                        continue;
                    }
                    MakeChildList(itemDbUid, ref childMenuItemList);
                    createdCount++;

                    if (!isUpdated)
                    {
                        isUpdated = true;
                    }

                    FSLogger.DebugC("DB MenuItem is created: EntityUID(%d1), ElementUID(%d2), MenuItem(Order[%d3], UID[%d4], List[%s1])", dbElement.entityUID, dbElement.UID, createdCount, itemDbUid, 9999999L, childMenuItemList);
                }

                // When updateMenuItemList is false, the gathered list and count are only logged,
                // and the element row keeps its previous child list.
                if (updateMenuItemList)
                {
                    // A successful list update marks the call as updated even if every item insert
                    // failed. In that case the element is rewritten with count 0 and an empty
                    // list.
                    string result = UpdateMenuItemChildList(handler, dbEntity, dbElement, createdCount, childMenuItemList) ? "T" : "F";
                    if (result == "T")
                    {
                        isUpdated = true;
                        FSLogger.DebugC("Child MenuItem List is updated: EntityUID(%d1), Element(UID[%d2], ID[%s1]), MenuItem(Count[%d3], List[%s2])", dbElement.entityUID, dbElement.UID, createdCount, 9999999L, 9999999L, dbElement.elementID, childMenuItemList);
                    }
                }

                FSLogger.InfoC("[END][Update:%s1] EntityUID(%d1), Element(UID[%d2], ID[%s2]), MenuItem(Count[%d3], List[%s3])", dbElement.entityUID, dbElement.UID, createdCount, 9999999L, 9999999L, isUpdated ? "T" : "F", dbElement.elementID, childMenuItemList);
                return isUpdated;
            }
            catch (SQLiteException)
            {
                FSLogger.ErrorC("[SQLite Exception] Invalid UID: EntityUID(%d1), Element(UID[%d2], ID[%s1])", dbElement?.entityUID ?? -1, dbElement?.UID ?? -1, 9999999L, 9999999L, 9999999L, dbElement?.elementID);
                throw;
            }
            catch (Exception exception)
            {
                FSLogger.ErrorC("[Exception] Invalid UID: EntityUID(%d1), Element(UID[%d2], ID[%s1])", dbElement?.entityUID ?? -1, dbElement?.UID ?? -1, 9999999L, 9999999L, 9999999L, dbElement?.elementID);
                FSLogger.Exception(exception);
                return false;
            }
        }

        /// <summary>
        /// Inserts a single menu item under the element's entity and element UIDs through
        /// businessData and returns the new row UID. A non-SQLite failure returns -1, which
        /// CreateDBMenuItems treats as a skipped item.
        /// </summary>
        private int CreateDBMenuItem(ControlDBHandler handler, MenuItem menuItem, TableElement dbElement)
        {
            try
            {
                if(dbElement.entityUID == -1 || dbElement.UID == -1)
                {
                    throw new Exception("Failed to CreateDBMenuItem: Invalid UID");
                }

                int createdItemUid = businessData.CreateMenuItem(handler, dbElement.entityUID, dbElement.UID, menuItem);

                return createdItemUid;
            }
            catch (SQLiteException)
            {
                FSLogger.ErrorC("[SQLite Exception] EntityUID(%d1), Element(UID[%d2], ID[%s1]), MenuItemID(%s2)", dbElement?.entityUID ?? -1, dbElement?.UID ?? -1, 9999999L, 9999999L, 9999999L, dbElement.elementID, menuItem?.ID);
                throw;
            }
            catch (Exception exception)
            {
                FSLogger.ErrorC("[Exception] EntityUID(%d1), Element(UID[%d2], ID[%s1]), MenuItemID(%s2)", dbElement?.entityUID ?? -1, dbElement?.UID ?? -1, 9999999L, 9999999L, 9999999L, dbElement.elementID, menuItem?.ID);
                FSLogger.Exception(exception);
                return -1;
            }
        }

        /// <summary>
        /// Reconciles the DB rows of a parent's children with parentEntity.Children and returns
        /// true if any row or the parent's child list changed. removeEntities is only passed on to
        /// UpdateDBEntityChildList.
        /// </summary>
        private bool UpdateDBEntityList(ControlDBHandler handler, ImplEntity parentEntity, List<TableEntity> dbEntityList, bool removeEntities = false)
        {
            try
            {
                FSLogger.InfoC("[START] Parent(%d1:%s1-%d2), DB Data Count(%d3)", parentEntity.UID, parentEntity.Children?.Count ?? 0, dbEntityList?.Count ?? 0, 9999999L, 9999999L, parentEntity.entity.ID);

                bool isUpdated = false;
                string childEntityUidList = null;
                int dbEntityCount = 0;
                // With no DB rows to compare against, nothing is created or updated and false is
                // returned at once.
                if ((dbEntityList == null) || (dbEntityList.Count == 0))
                {
                    FSLogger.ErrorC("[Exception] DB Entity List is empty");
                    return isUpdated;
                }
                else if ((parentEntity.Children == null) || (parentEntity.Children.Count == 0))
                {
                    FSLogger.ErrorC("[Exception] No Child Impl Entities: Parent(%d1:%s1), DB Data Count(%d2)", parentEntity.UID, dbEntityList.Count, 9999999L, 9999999L, 9999999L, parentEntity.entity.ID);
                }
                else
                {
                    int dbEntityIndex = -1;
                    foreach (ImplEntity implEntity in parentEntity.Children)
                    {
                        // FindIndex yields the first row whose componentID equals the child's ID,
                        // so when rows share an ID only the first of them is reused.
                        dbEntityIndex = dbEntityList.FindIndex(o =>
                                    o.componentID == implEntity.entity.ID);
                        if (dbEntityIndex == -1)
                        {
                            FSLogger.DebugC("[%d1/%d2/%d3] No DB Entity Data: Create New EntityID(%s1)", dbEntityCount, dbEntityList.Count, parentEntity.Children.Count, 9999999L, 9999999L, implEntity.entity.ID);
                            if (CreateDBEntity(handler, implEntity, parentEntity))
                            {
                                isUpdated = true;
                            }
                            FSLogger.DebugC("[%d1/%d2/%d3] UID(%d4) is updated: ComponentID(%s1)", dbEntityCount, dbEntityList.Count, parentEntity.Children.Count, implEntity.UID, 9999999L, implEntity.entity.ID);
                        }
                        else
                        {
                            FSLogger.DebugC("[%d1/%d2/%d3] Same ComponentID(%s1): Reuse Index(%d4)", dbEntityCount, dbEntityList.Count, parentEntity.Children.Count, dbEntityIndex, 9999999L, dbEntityList[dbEntityIndex].componentID);
                            // The DB row's UID is adopted only when the in-memory entity has none
                            // yet, so an already assigned UID is kept even if it differs from the
                            // row.
                            if(implEntity.UID == -1)
                            {
                                implEntity.UID = dbEntityList[dbEntityIndex].UID;
                            }
                            if (UpdateDBEntity(handler, implEntity, dbEntityList[dbEntityIndex]))
                            {
                                isUpdated = true;
                            }
                            FSLogger.DebugC("[%d1/%d2/%d3] UID(%d4) is updated: ComponentID(%s1)", dbEntityCount, dbEntityList.Count, parentEntity.Children.Count, implEntity.UID, 9999999L, dbEntityList[dbEntityIndex].componentID);
                        }
                        // The child list is built in the order of parentEntity.Children, so the
                        // stored list reflects the current in-memory order.
                        MakeChildList(implEntity.UID, ref childEntityUidList);
                        dbEntityCount++;
                    }

                    // Stale rows are deleted only after the parent's child list has been rewritten
                    // successfully. If that rewrite fails, isUpdated keeps only what the create
                    // and update steps set.
                    if (UpdateDBEntityChildList(handler, parentEntity, childEntityUidList, removeEntities))
                    {
                        // The copy keeps the caller's list intact. Each child removes at most one
                        // matching row, so whatever remains has a componentID absent from the
                        // children or is a duplicate. For example, rows A, B, C with children A,
                        // C, D: D is created, the list becomes A, C, D, and row B is deleted.
                        List<TableEntity> removedList = new List<TableEntity>(dbEntityList);
                        foreach (ImplEntity implEntity in parentEntity.Children)
                        {
                            int removeIndex = removedList.FindIndex(o => o.componentID == implEntity.entity.ID);

                            if (removeIndex != -1)
                            {
                                removedList.RemoveAt(removeIndex);
                            }
                        }
                        if (removedList?.Count > 0)
                        {
                            DeleteDBEntities(handler, removedList);
                            FSLogger.InfoC("The order of entity child list is changed. Changed order datas(%d1) are deleted: Parent(%d2:%s1-%d3)", removedList.Count, parentEntity.UID, parentEntity.Children.Count, 9999999L, 9999999L, parentEntity.entity.ID);
                        }

                        // Set whenever the child list rewrite succeeds, whether or not any rows
                        // were deleted.
                        isUpdated = true;
                    }
                }

                if (!isUpdated)
                {
                    FSLogger.InfoC("[END][Update:%s1] ViewDB NOT Updated - EntityList: Parent(%d1:%s2-%d2), DB Data Count(%d3), ChildEntityList(%s3)",
                        parentEntity.UID, parentEntity.Children?.Count ?? 0, dbEntityList?.Count ?? 0, 9999999L, 9999999L, isUpdated ? "T" : "F", parentEntity.entity.ID, childEntityUidList);
                }
                else
                {
                    FSLogger.InfoC("[END][Update:%s1] ViewDB Updated - EntityList: Parent(%d1:%s2-%d2), DB Data Count(%d3), ChildEntityList(%s3)",
                        parentEntity.UID, parentEntity.Children?.Count ?? 0, dbEntityList?.Count ?? 0, 9999999L, 9999999L, isUpdated ? "T" : "F", parentEntity.entity.ID, childEntityUidList);
                }
                return isUpdated;
            }
            catch (SQLiteException)
            {
                FSLogger.ErrorC("[SQLite Exception] Parent(%d1:%s1-%d2), DB Data Count(%d3)", parentEntity?.UID ?? -1, parentEntity?.Children?.Count ?? 0, dbEntityList?.Count ?? 0, 9999999L, 9999999L, parentEntity?.entity?.ID);
                throw;
            }
            catch (Exception exception)
            {
                FSLogger.ErrorC("[Exception] Parent(%d1:%s1-%d2), DB Data Count(%d3)", parentEntity?.UID ?? -1, parentEntity?.Children?.Count ?? 0, dbEntityList?.Count ?? 0, 9999999L, 9999999L, parentEntity?.entity?.ID);
                FSLogger.Exception(exception);
                return false;
            }
        }

    }
}
