/*
 * Deletes database elements and menu items, either by index range over a sorted list or all at
 * once for an entity or element. Each method returns true only when it actually issued a delete,
 * and the comments at the assignments tie that result to refreshing the menu UI. SQLite exceptions
 * are logged and rethrown to the caller. Any other exception is logged and swallowed, and the
 * method returns the result reached so far. The debug region walks the entity tree from parent UID
 * 0 and logs entities, then their elements, then menu items, indented by depth.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BusinessData;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    partial class ViewDB
    {
        /// <summary>
        /// delete DB Elements
        /// </summary>
        /// <param name="handler">Database handler to control database(DB)<see cref="Tizen.TV.Service.CoBA.Common.ControlDBHandler"/></param>
        /// <param name="dbEntity">DBEntity to be deleted <see cref="Tizen.TV.Service.CoBA.BPI.TableEntity"/></param>
        /// <param name="dbSortedElementList">DB Element List to be deleted<see cref="Tizen.TV.Service.CoBA.BPI.TableElement"/></param>
        /// <param name="start">Start index</param>
        /// <param name="end">End index</param>
        /// <returns>Result of deleting</returns>
        private bool DeleteRangeDBElements(ControlDBHandler handler, TableEntity dbEntity,
            ref List<TableElement> dbSortedElementList, int start, int end)
        {
            // Stays false when start >= end, so an empty range touches nothing and reports no
            // change.
            bool ret = false;
            try
            {
                // End is exclusive: start 2, end 5 deletes indices 2, 3 and 4 in list order. An
                // index outside the list throws ArgumentOutOfRangeException, which the general
                // catch handles, so earlier deletions in the range stay done.
                for (int i = start; i < end; i++)
                {
                    FSLogger.DebugC("[DeleteRangeDBElements Debug] Index (%d1) / EntityUID(%d2), ElementUID(%d3) / Index (%d4) - (%d5)", i,
                        dbSortedElementList[i].entityUID, dbSortedElementList[i].UID, start, end);
                    // Each element is deleted in its own call, so a failure partway leaves the
                    // earlier indices already removed.
                    businessData.DeleteElement(handler, dbEntity, dbSortedElementList[i], true);
                    ret = true; //// need to update the menu UI, because any elements are changed
                }

                FSLogger.InfoC("[DeleteRangeDBElements Info] Update (%s1) / DB Elements are deleted. Index (%d1) - (%d2)",
                        start,  end, 9999999L, 9999999L, 9999999L, ret ? "TRUE" : "FALSE");
                return ret;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC("[SQLite  Exception] Delete DB Elements: Index (%d1) - (%d2)", start, end);
                // Rethrowing keeps the original stack, and database errors reach the caller
                // instead of being turned into a false result.
                throw;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] Delete DB Elements: Index (%d1) - (%d2)", start, end);
                FSLogger.Exception(e);
                // May return true if some elements were deleted before the failure, so the caller
                // still sees that something changed.
                return ret;
            }
        }

        /// <summary>
        /// delete all MenuItems of an DBEntity
        /// </summary>
        /// <param name="handler">Database handler to control database(DB)<see cref="Tizen.TV.Service.CoBA.Common.ControlDBHandler"/></param>
        /// <param name="entityUID">EntityUID to delete all MenuItems<see cref="Tizen.TV.Service.CoBA.BPI.TableEntity"/></param>
        /// <returns>Result of deleting</returns>
        private bool DeleteAllMenuItemsOfEntity(ControlDBHandler handler, int entityUID)
        {
            bool ret = false;
            try
            {
                // The list is fetched only to count it, and a null list counts as zero, so nothing
                // is deleted and false is returned.
                List<TableMenuItem> dbMenus = businessData.GetMenuItemListOfEntity(handler, entityUID);
                int dbMenuCnt = dbMenus?.Count ?? 0;
                if (dbMenuCnt > 0)
                {
                    FSLogger.InfoC("[DB_DeleteDBMenuItems Info] Deleted MenuItems of EntityUID(%d1) / Count (%d2)", entityUID, dbMenuCnt);
                    // A single call removes every menu item of the entity rather than one delete
                    // per item.
                    businessData.DeleteAllMenuItems(handler, entityUID, true);
                    ret = true;
                }
                else
                {
                    FSLogger.InfoC("[DB_DeleteDBMenuItems Info] There are no MenuItems of EntityUID(%d1)", entityUID);
                }
                return ret;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC("[SQLite  Exception] Failed to delete MenuItems of EntityUID(%d1)", entityUID);
                throw;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] Failed to delete MenuItems of EntityUID(%d1)", entityUID);
                FSLogger.Exception(e);
                return ret;
            }
        }

        /// <summary>
        /// delete all MenuItems of an DBElement
        /// </summary>
        /// <param name="handler">Database handler to control database(DB)<see cref="Tizen.TV.Service.CoBA.Common.ControlDBHandler"/></param>
        /// <param name="dbEntity">DBEntity to be deleted <see cref="Tizen.TV.Service.CoBA.BPI.TableEntity"/></param>
        /// <param name="dbElement">DBElement to be deleted  <see cref="Tizen.TV.Service.CoBA.BPI.TableElement"/></param>
        /// <returns>Result of deleting</returns>
        private bool DeleteAllMenuItemsOfElement(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement)
        {
            try
            {
                // The throw sits inside the try, so it lands in the general catch below, which
                // logs and returns false instead of propagating. The null-conditional "?? -1" in
                // both catch logs exists for this case.
                if (dbElement == null)
                {
                    throw new global::System.Exception("TableElement is null");
                }

                bool ret = false;
                // The lookup uses the element's own entityUID, not dbEntity.UID, while the delete
                // below receives both objects.
                List<TableMenuItem> dbMenus = businessData.GetMenuItemListOfElement(handler, dbElement.entityUID, dbElement.UID);
                int dbMenuCnt = dbMenus?.Count ?? 0;
                if (dbMenuCnt > 0)
                {
                    businessData.DeleteAllMenuItemsOfElement(handler, dbEntity, dbElement, true);
                    ret = true;  //// need to update the menu UI, because MenuItem is changed
                    FSLogger.InfoC("[DB_DeleteDBMenuItems Info] Deleted MenuItems of EntityUID(%d1), ElementUID(%d2), MenuItem Count(%d3)",
                        dbElement.entityUID, dbElement.UID, dbMenuCnt);
                }
                else
                {
                    FSLogger.InfoC("[DB_DeleteDBMenuItems Info] There are no MenuItems of EntityUID(%d1), ElementUID(%d2)", dbElement.entityUID, dbElement.UID);
                }
                FSLogger.InfoC("[DB_DeleteDBMenuItems Info] Deleted MenuItems of EntityUID(%d1), ElementUID(%d2), MenuItem Count(%d3)",
                    dbElement.entityUID, dbElement.UID, dbMenuCnt);
                return ret;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC("[SQLite  Exception] Failed to delete MenuItems of EntityUID(%d1), ElementUID(%d2)", dbElement?.entityUID ?? -1, dbElement?.UID ?? -1);
                throw;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] Failed to delete MenuItems of EntityUID(%d1), ElementUID(%d2)", dbElement?.entityUID ?? -1, dbElement?.UID ?? -1);
                FSLogger.Exception(e);
                // Always false here, even if the bulk delete had run, because ret is scoped inside
                // the try block.
                return false;
            }
        }

        /// <summary>
        /// delete a range of MenuItems of an DBElement
        /// </summary>
        /// <param name="handler">Database handler to control database(DB)<see cref="Tizen.TV.Service.CoBA.Common.ControlDBHandler"/></param>
        /// <param name="dbEntity">DBEntity to be deleted <see cref="Tizen.TV.Service.CoBA.BPI.TableEntity"/></param>
        /// <param name="dbElement">DBElement to be deleted  <see cref="Tizen.TV.Service.CoBA.BPI.TableElement"/></param>
        /// <param name="dbSortedMenuItemList">Sorted MenuItemList of DBElement <see cref="Tizen.TV.Service.CoBA.BPI.TableMenuItem"/></param>
        /// <param name="start">Start index</param>
        /// <param name="end">End index</param>
        /// <returns>Result of deleting</returns>
        private bool DeleteRangeDBMenuItems(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement,
            ref List<TableMenuItem> dbSortedMenuItemList, int start, int end)
        {
            bool ret = false;

            // Unlike DeleteAllMenuItemsOfElement, a null element is handled before the try: it
            // logs an error and returns false without throwing. A null list is reported as count
            // -1.
            if (dbElement == null)
            {
                FSLogger.ErrorC("[Exception] DB Element is null: SortedMenuItemCount(%d1) / Start(%d2) / End(%d3)",
                    dbSortedMenuItemList?.Count ?? -1, start, end);
                FSLogger.Exception(new Exception("DeleteRangeDBMenuItems: DB Element is null"));
                return ret;
            }

            try
            {
                // Same exclusive-end range rule as DeleteRangeDBElements: start 0, end 3 deletes
                // indices 0, 1 and 2.
                for (int i = start; i < end; i++)
                {
                    FSLogger.DebugC("[DB_DeleteDBMenuItems Debug] EntityUID(%d1) / ElementUID(%d2) / MenuItemUID(%d3) / Index (%d4) - (%d5)",
                        dbSortedMenuItemList[i].entityUID, dbSortedMenuItemList[i].elementUID, dbSortedMenuItemList[i].UID, start, end);
                    // Deletion is keyed by the menu item's UID under the given dbElement. The
                    // item's own entityUID and elementUID are only logged, not compared with
                    // dbElement.
                    businessData.DeleteMenuItem(handler, dbEntity, dbElement, dbSortedMenuItemList[i].UID, true);
                    ret = true; //// need to update the menu UI, because any MenuItems are changed
                }

                FSLogger.InfoC("[DB_DeleteDBMenuItems Info] Update (%s1) / DB MenuItems are deleted. Index (%d1) - (%d2)",  start, end, 9999999L, 9999999L, 9999999L, ret ? "TRUE" : "FALSE");
                return ret;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC("[SQLite  Exception] Delete DB MenuItems: Index (%d1) - (%d2)", start, end);
                throw;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] Delete DB MenuItems: Index (%d1) - (%d2)", start, end);
                FSLogger.Exception(e);
                return ret;
            }
        }

        #region: DEBUG
        /// <summary>
        /// Builds the string by repeated concatenation. Space(2, "    ") gives eight spaces, and
        /// num of zero or less gives an empty string.
        /// </summary>
        private string Space(int num , string s)
        {
            String ret = "";
            for (int i = 0; i < num; i++)
            {
                ret += s;
            }
            return ret;
        }

        private void PrintAll(ControlDBHandler handler)
        {
            FSLogger.DebugC("DDD PrintAll BEGIN");
            // Parent UID 0 is used to fetch the top-level entities. A null list ends the dump
            // without the END line.
            List<TableEntity> dbEntities = businessData.GetSiblingEntityListOfParent(handler, 0);

            if (dbEntities == null)
            {
                return;
            }

            foreach (TableEntity entity in dbEntities)
            {
                // Top-level entities start at depth 0, and the depth grows by one per nesting
                // level in PrintEntity_.
                PrintEntity_(handler, entity, 0);
            }

            FSLogger.DebugC("DDD PrintAll END");
        }

        /// <summary>
        /// Logs the entity line, then each of its elements at the same depth, then recurses into
        /// child entities at depth + 1. If the element list is null, it returns before visiting the
        /// children, so that whole subtree is skipped.
        /// </summary>
        private void PrintEntity_(ControlDBHandler handler, TableEntity entity, int depth)
        {
            // Four spaces per depth level, so depth 2 indents by eight spaces.
            String gap = Space(depth, "    ");

            FSLogger.DebugC("DDD %s1 * EntityUID(%d1), EntityID(%s2)", entity.UID, 9999999L, 9999999L, 9999999L, 9999999L, gap, entity.componentID);
            List<TableElement> dbElements = businessData.GetElementListOfEntity(handler, entity.UID);

            if (dbElements == null)
            {
                return;
            }

            foreach (TableElement element in dbElements)
            {
                PrintElement(handler, entity.UID, element, depth);
            }

            List<TableEntity> dbEntities = businessData.GetSiblingEntityListOfParent(handler, entity.UID);

            if (dbEntities == null)
            {
                return;
            }

            foreach (TableEntity e in dbEntities)
            {
                // Recursion ends when an entity has no child entities or a null list comes back.
                PrintEntity_(handler, e, depth + 1);
            }
        }

        private void PrintElement(ControlDBHandler handler, int entityUID, TableElement element, int depth)
        {
            // Elements get the depth indent plus "  - ", which sets them apart from the entity
            // line above.
            String gap = Space(depth, "    ") + "  - ";
            FSLogger.DebugC("DDD %s1  ElementUID(%d1) - UIJson(%s2)", element.UID, 9999999L, 9999999L, 9999999L, 9999999L, gap, element.UIJson);
            // Menu items are fetched by the entityUID passed in from the entity being printed.
            List<TableMenuItem> menuItems = businessData.GetMenuItemListOfElement(handler, entityUID, element.UID);

            if (menuItems == null)
            {
                return;
            }

            foreach (TableMenuItem mi in menuItems)
            {
                PrintMenu___(mi, depth);
                // The element's ID line is logged again after every menu item, so it repeats once
                // per item. An element with no menu items never prints it.
                FSLogger.DebugC("DDD %s1  ElementUID(%d1), EntityUID(%d2) ElementID(%s2)", element.UID, element.entityUID, 9999999L, 9999999L, 9999999L, gap, element.elementID);
            }
        }

        private void PrintMenu___(TableMenuItem menu, int depth)
        {
            // Menu items get the depth indent plus "    . ", indenting them past their element's "
            // - " prefix.
            String gap = Space(depth, "    ") + "    . ";
            FSLogger.DebugC("DDD  %s1 MenuItemUID(%d1) - MenuItemTitle(%s2)", menu.UID, 9999999L, 9999999L, 9999999L, 9999999L, gap, menu.Title);
        }
        #endregion: DEBUG
    }
}
