/*
 * Keeps the stored view database in step with incoming data: it rewrites an element's menu items
 * to match a new list, and deletes entities with everything under them or all the elements of one
 * entity. UpdateDBMenuItemList matches stored and new menu items by position. It trims or extends
 * the stored rows and then writes the resulting UID list and count back onto the element through
 * UpdateMenuItemChildList. Entity deletion gathers every UID to remove first, deletes them from
 * the database, and only then drops them from EntityCache. Each method rethrows SQLiteException to
 * its caller; any other exception is logged and reported as a false result.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using SQLite;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.Tv.App.CoBA.ViewDB
{
    internal partial class ViewDB
    {
        #region UTILITIES
        /// <summary>
        /// Returns true when any menu item row or the element's child list was changed. A null
        /// menuItems is treated like an empty list, and a null dbElement ends in the general catch
        /// with false.
        /// </summary>
        private bool UpdateDBMenuItemList(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, List<MenuItem> menuItems)
        {
            bool isUpdated = false;

            try
            {
                if (dbElement == null)
                {
                    throw new Exception("DB Element is null");
                }

                int dbEntityUID = dbElement.entityUID;
                int dbElementUID = dbElement.UID;
                // Stored items are paired with new ones by index, not by ID, so this list must
                // come back in the same order the element expects. Item i in the database is
                // overwritten with new item i even when their IDs differ.
                List<TableMenuItem> dbMenuItemList = businessData.GetSortedChildMenuItemList(handler, dbEntity, dbElementUID);
                int currentDBMenuItemsCount = dbMenuItemList?.Count ?? 0;
                int newMenuItemsCount = menuItems?.Count ?? 0;
                string menuItemUIDList = null;

                FSLogger.InfoC("[START] EntityUID(%d1), ElementUID(%d2), DB MenuItem Count(%d3) vs. Entity MenuItem Count(%d4)", dbEntityUID, dbElementUID, currentDBMenuItemsCount, newMenuItemsCount);
                // Nothing exists on either side, but the element may still carry a stale count or
                // list; these are reset to 0 and null so they agree with the empty state.
                if (currentDBMenuItemsCount == 0 && newMenuItemsCount == 0)
                {
                    FSLogger.InfoC("There are no menuitems for update: EntityUID(%d1), ElementUID(%d2), DB MenuItem Count(%d3) vs. Entity MenuItem Count(%d4)", dbEntityUID, dbElementUID, currentDBMenuItemsCount, newMenuItemsCount);

                    if (dbElement.menuItemCount != 0 || dbElement.childMenuItemList != null)
                    {
                        FSLogger.ErrorC("[Exception] Invalid Child MenuItem Info: EntityUID(%d1), ElementUID(%d2), MenuItem(Count[%d3], List[%s1])", dbEntityUID, dbElementUID, dbElement.menuItemCount, 9999999, 9999999, dbElement.childMenuItemList);

                        dbElement.menuItemCount = 0;
                        dbElement.childMenuItemList = null;

                        businessData.UpdateElement(handler, dbEntity, dbElement);
                        isUpdated = true;
                    }

                    return isUpdated;
                }

                // With no new items every stored row is removed, menuItemUIDList stays null, and
                // the child-list update below then writes count 0 and a null list.
                if (newMenuItemsCount == 0)
                {
                    if (DeleteAllMenuItemsOfElement(handler, dbEntity, dbElement) == false)
                    {
                        FSLogger.ErrorC("[Exception] Failed to delete unused db menuitems: EntityUID(%d1), ElementUID(%d2) / New Entity MenuItem Count(0), DB MenuItem Count(%d3)", dbEntityUID, dbElementUID, currentDBMenuItemsCount);
                        FSLogger.Exception(new Exception("UpdateDBMenuItemList: Failed to delete unused db menuitems"));
                        // On a failed delete the method returns early without touching the
                        // element's child list.
                        return isUpdated;
                    }

                    isUpdated = true;
                    FSLogger.InfoC("DB MenuItems are deleted of EntityUID(%d1), ElementUID(%d2) / Index: (%d3) - (%d4)", dbEntityUID, dbElementUID, newMenuItemsCount, currentDBMenuItemsCount);
                }
                else
                {
                    // Example: 5 stored and 3 new; the rows from index 3 up to 5 are removed and
                    // the count becomes 3, so the loops below compare indices 0 to 2 and create
                    // nothing.
                    if (currentDBMenuItemsCount > newMenuItemsCount)
                    {
                        // dbMenuItemList is passed by ref, and the comparison loop below reads
                        // only indices under newMenuItemsCount. The leading entries must therefore
                        // still be in place after this call.
                        if (DeleteRangeDBMenuItems(handler, dbEntity, dbElement, ref dbMenuItemList, newMenuItemsCount, currentDBMenuItemsCount) == false)
                        {
                            FSLogger.ErrorC("[Exception] Failed to delete unused db menuitems: EntityUID(%d1), ElementUID(%d2) / Index: (%d3) - (%d4)", dbEntityUID, dbElementUID, newMenuItemsCount, currentDBMenuItemsCount);
                            FSLogger.Exception(new Exception("UpdateDBMenuItemList: Failed to delete unused db menuitems"));
                            return isUpdated;
                        }

                        isUpdated = true;
                        FSLogger.DebugC("MenuItems(DB) are deleted: EntityUID(%d1) / ElementUID(%d2) / Index: (%d3) - (%d4)", dbEntityUID, dbElementUID, newMenuItemsCount, currentDBMenuItemsCount);
                        // Lowering the count here makes minCount and maxCount both equal
                        // newMenuItemsCount, which skips the creation loop.
                        currentDBMenuItemsCount = newMenuItemsCount;
                    }

                    int minCount = Math.Min(currentDBMenuItemsCount, newMenuItemsCount);
                    for (int index = 0; index < minCount; ++index)
                    {
                        TableMenuItem dbMenuItem = dbMenuItemList[index];

                        FSLogger.DebugC("DIFF: DB MenuItem (EntityUID(%d1), ElementUID(%d2), ID: %s1) / Entity Element (EntityUID(%d3), ID: %s2)", dbMenuItem.entityUID, dbMenuItem.elementUID, dbEntityUID, 9999999, 9999999, dbMenuItem.menuItemID, menuItems[index].ID);

                        // Only items whose content differs are written, so an unchanged list
                        // causes no row updates.
                        if (businessData.CompareMenuItem(menuItems[index], dbMenuItem) == false)
                        {
                            businessData.UpdateMenuItem(handler, dbMenuItem, menuItems[index]);
                            isUpdated = true;

                            FSLogger.DebugC("Index (%d1) / Updated DB MenuItem", index);
                        }

                        // Each kept item's UID goes to MakeChildList with the list string by ref,
                        // in index order. The finished string is what gets stored as the element's
                        // childMenuItemList.
                        MakeChildList(dbMenuItem.UID, ref menuItemUIDList);
                    }

                    int maxCount = Math.Max(currentDBMenuItemsCount, newMenuItemsCount);
                    // Example: 2 stored and 4 new; indices 0 and 1 are compared above, and here
                    // rows are created for new items 2 and 3. Their UIDs are added to the list
                    // after the existing ones.
                    for (int index = minCount; index < maxCount; ++index)
                    {
                        int menuItemUID = businessData.CreateMenuItem(handler, dbEntityUID, dbElementUID, menuItems[index]);
                        isUpdated = true;
                        MakeChildList(menuItemUID, ref menuItemUIDList);

                        FSLogger.DebugC("Index (%d1) / New DB MenuItem is created: EntityUID(%d2) / ElementUID(%d3) / MenuItemUID(%d4) / ID (%s1)", index, dbEntityUID, dbElementUID, menuItemUID, 9999999, menuItems[index].ID);
                    }
                }

                // Runs in every non-early path, so the element's count and UID list are set even
                // when no individual row changed.
                if (UpdateMenuItemChildList(handler, dbEntity, dbElement, newMenuItemsCount, menuItemUIDList) == true)
                    isUpdated = true;

                if (isUpdated == false)
                    FSLogger.InfoC("[END][Update:%s1] ViewDB NOT Updated - MenuItemList: EntityUID(%d1), ElementUID(%d2), currentDBMenuItemsCount (%d3) vs. newMenuItemsCount (%d4)", dbEntityUID, dbElementUID, currentDBMenuItemsCount, newMenuItemsCount, 9999999, (isUpdated)? "T" :"F");
                else
                    FSLogger.InfoC("[END][Update:%s1] ViewDB Updated - MenuItemList: EntityUID(%d1), ElementUID(%d2), currentDBMenuItemsCount (%d3) vs. newMenuItemsCount (%d4)", dbEntityUID, dbElementUID, currentDBMenuItemsCount, newMenuItemsCount, 9999999, (isUpdated) ? "T" : "F");

                return isUpdated;
            }
            catch (SQLiteException)
            {
                FSLogger.ErrorC("[SQLite Exception] Element(UID[%d1], ID[%s1]), MenuItem Count(%d2)", dbElement?.UID ?? -1, menuItems?.Count ?? 0, 9999999, 9999999, 9999999, dbElement?.elementID);
                // Database errors propagate so the caller can deal with the failed database work;
                // other errors are logged and turn into false.
                throw;
            }
            catch (Exception exception)
            {
                FSLogger.ErrorC("[Exception] Element(UID[%d1], ID[%s1]), MenuItem Count(%d2)", dbElement?.UID ?? -1, menuItems?.Count ?? 0, 9999999, 9999999, 9999999, dbElement?.elementID);
                FSLogger.Exception(exception);
                return false;
            }
        }

        /// <summary>
        /// Writes menuItemCount and the UID list onto the element only when either differs from
        /// what it already holds. It returns true only when that write happened.
        /// </summary>
        private bool UpdateMenuItemChildList(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, int menuItemCount, string menuItemList)
        {
            try
            {
                bool isUpdated = false;

                if (dbElement == null)
                {
                    throw new Exception("DB Element is null");
                }

                // String == compares by value, and two nulls count as equal, so an element with no
                // items and a null list is left alone.
                if (dbElement.menuItemCount == menuItemCount && dbElement.childMenuItemList == menuItemList)
                {
                    FSLogger.InfoC("The child menuitem list is the same of current ElementUID(%d1) / MenuItemCount(%d2) / MenuItemList(%s1)", dbElement.UID, menuItemCount, 9999999, 9999999, 9999999, menuItemList);
                }
                else
                {
                    FSLogger.InfoC("EntityUID(%d1), ElementUID(%d2): Count(%d3 => %d4), List(%s1 => %s2)", dbElement.entityUID, dbElement.UID, dbElement.menuItemCount, menuItemCount, 9999999, dbElement.childMenuItemList, menuItemList);

                    dbElement.menuItemCount = menuItemCount;
                    dbElement.childMenuItemList = menuItemList;

                    businessData.UpdateElement(handler, dbEntity, dbElement);
                    isUpdated = true;
                }

                return isUpdated;
            }
            catch (SQLiteException)
            {
                FSLogger.ErrorC("[SQLite Exception] Current EntityUID(%d1), ElementUID(%d2), MenuItem(Count[%d3], List[%s1])", dbElement?.entityUID ?? -1, dbElement?.UID ?? -1, menuItemCount, 9999999, 9999999, menuItemList);
                throw;
            }
            catch (Exception exception)
            {
                FSLogger.ErrorC("[Exception] Current EntityUID(%d1), ElementUID(%d2), MenuItem(Count[%d3], List[%s1])", dbElement?.entityUID ?? -1, dbElement?.UID ?? -1, menuItemCount, 9999999, 9999999, menuItemList);
                FSLogger.Exception(exception);
                return false;
            }
        }

        /// <summary>
        /// Removes the entities returned by GetSiblingEntityListOfParent for entityUID together
        /// with their descendants, then the entity itself, from both the database and EntityCache.
        /// It returns true whenever no exception occurs, even if there were no such entities.
        /// </summary>
        private bool DeleteDBEntity(ControlDBHandler handler, int entityUID)
        {
            FSLogger.InfoC("[DeleteDBEntities START] EntityUID(%d1)", entityUID);

            try
            {
                bool isDeleted = false;

                List<TableEntity> childEntityList = businessData.GetSiblingEntityListOfParent(handler, entityUID);
                if (childEntityList?.Count > 0)
                {
                    FSLogger.InfoC("Child Sibling Entity Count (%d1)", childEntityList == null ? 0 : childEntityList.Count);

                    // These entities are removed before the entity itself, so they never outlive
                    // it in the database.
                    if (DeleteDBEntities(handler, childEntityList))
                    {
                        isDeleted = true;
                    }
                }

                businessData.DeleteEntity(handler, entityUID, true);
                // The cache entry is dropped only after the database delete has returned; a
                // throwing delete leaves the cache as it was.
                EntityCache.GetInstance().DeleteEntity(entityUID);
                isDeleted = true;

                FSLogger.InfoC("[DeleteDBEntities END] EntityUID(%d1) is deleted", entityUID);
                return isDeleted;
            }
            catch (SQLiteException)
            {
                FSLogger.ErrorC("[SQLite Exception] Delete Entity: EntityUID(%d1)", entityUID);
                throw;
            }
            catch (Exception exception)
            {
                FSLogger.ErrorC("[Exception] Delete Entity: EntityUID(%d1)", entityUID);
                FSLogger.Exception(exception);
                return false;
            }
        }

        /// <summary>
        /// Converts the entity rows to their UIDs and passes them to the UID overload. A null or
        /// empty list returns false and logs -1 for null.
        /// </summary>
        private bool DeleteDBEntities(ControlDBHandler handler, List<TableEntity> dbEntityList)
        {
            if (dbEntityList == null || dbEntityList.Count == 0)
            {
                FSLogger.InfoC("No DB Entity Datas: Delete UID List Count(%d1)", dbEntityList?.Count ?? -1);
                return false;
            }

            List<int> entityUIDList = new List<int>();
            foreach (TableEntity dbEntity in dbEntityList)
            {
                entityUIDList.Add(dbEntity.UID);
            }

            return DeleteDBEntities(handler, entityUIDList);
        }

        /// <summary>
        /// Builds one list holding each given UID followed by the UIDs GetDBChildEntityUIDList adds
        /// for it, then deletes them all with a single DeleteEntityList call.
        /// </summary>
        private bool DeleteDBEntities(ControlDBHandler handler, List<int> entityUIDList)
        {
            try
            {
                bool isDeleted = false;

                if (entityUIDList == null || entityUIDList.Count == 0)
                {
                    FSLogger.InfoC("No DB Entity Datas: Delete UID List Count(%d1)", entityUIDList?.Count ?? -1);
                    return isDeleted;
                }

                FSLogger.InfoC("[START] Delete UID List Count(%d1)", entityUIDList.Count);

                // The list is passed by ref so GetDBChildEntityUIDList can add each entity's
                // descendants right after it. Example: input [7] with children 8 and 9 gives a
                // list starting 7, 8, 9, depending on the order that method adds them.
                List<int> deleteDBEntities = new List<int>();
                foreach (int entityUID in entityUIDList)
                {
                    deleteDBEntities.Add(entityUID);
                    GetDBChildEntityUIDList(handler, ref deleteDBEntities, entityUID);
                }

                // Because the database delete happens once before any cache removal, a
                // SQLiteException here leaves EntityCache unchanged for the whole batch.
                businessData.DeleteEntityList(handler, deleteDBEntities, false);
                // Update DB Entity Deleted
                foreach (int entityUID in deleteDBEntities)
                {
                    EntityCache.GetInstance().DeleteEntity(entityUID);
                }

                isDeleted = true;

                // The log shows the requested count against the total including descendants. For
                // example, 1 requested UID with 2 children logs 1/3.
                FSLogger.InfoC("[END] Deleted Entities(%d1/%d2): %s1", entityUIDList.Count, deleteDBEntities.Count, 9999999, 9999999, 9999999, GetEntityUIDList(deleteDBEntities));
                return isDeleted;
            }
            catch (SQLiteException)
            {
                FSLogger.ErrorC("[SQLite Exception] Failed to delete Entity List: Count(%d1)", entityUIDList?.Count ?? -1);
                throw;
            }
            catch (Exception exception)
            {
                FSLogger.ErrorC("[Exception] Failed to delete Entity List: Count(%d1)", entityUIDList?.Count ?? -1);
                FSLogger.Exception(exception);
                return false;
            }
        }

        /// <summary>
        /// Deletes every element of the entity in one call when the entity has any. It returns true
        /// only when that delete ran, and false when there were none or a non-database error
        /// occurred.
        /// </summary>
        private bool DeleteDBAllElements(ControlDBHandler handler, TableEntity dbEntity)
        {
            bool isUpdated = false;

            try
            {
                List<TableElement> dbElementList = businessData.GetElementListOfEntity(handler, dbEntity);
                int entityUID = dbEntity.UID;
                // A null element list is counted as zero, so the delete call is skipped rather
                // than run on nothing.
                int elementCount = dbElementList?.Count ?? 0;

                if (elementCount > 0)
                {
                    FSLogger.InfoC("[DB_DeleteDBElements Info] Deleted Elements of EntityUID(%d1) / Count (%d2)", entityUID, elementCount);
                    businessData.DeleteAllElements(handler, dbEntity, true);
                    isUpdated = true;
                }
                else
                {
                    FSLogger.InfoC("[DB_DeleteDBElements Info] There are no Elements of EntityUID(%d1)", entityUID);
                }

                return isUpdated;
            }
            catch (SQLiteException)
            {
                FSLogger.ErrorC("[SQLite Exception] Delete Elements of EntityUID(%d1)", dbEntity?.UID ?? -1);
                throw;
            }
            catch (Exception exception)
            {
                FSLogger.ErrorC("[Exception] Delete Elements of EntityUID(%d1)", dbEntity?.UID ?? -1);
                FSLogger.Exception(exception);
                // isUpdated is set only after DeleteAllElements returns, so this path returns
                // false whenever the delete itself failed.
                return isUpdated;
            }
        }
        #endregion
    }
}
