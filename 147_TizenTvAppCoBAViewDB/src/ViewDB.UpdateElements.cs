/*
 * Brings the stored element rows of one entity in line with the element array of its current
 * in-memory entity, then refreshes the entity row's element count and child element list.
 * UpdateDBElementList loads the stored children in sorted order and removes surplus rows. It then
 * updates the rows that pair up by index and creates rows for the extra incoming elements, passing
 * each kept or new UID to MakeChildList. The built list goes to UpdateElementChildList, which
 * saves the entity row only when its count or list changed. Both methods report through their bool
 * result whether anything was written.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SQLite;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Debug = Tizen.TV.Service.CoBA.Common.FSLogger;
using System.Text.Json;
using Tizen.TV.Service.CoBA.BusinessData;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    internal partial class ViewDB
    {
       #region private method for update
        /// <summary>
        /// Returns true when any row was written. Elements are paired purely by position: stored
        /// row i is matched with incoming element i, so the order from GetSortedChildElementList
        /// decides the pairing. Example: 5 stored and 3 incoming deletes indexes 3 to 5, updates
        /// indexes 0 to 2 and creates none. 2 stored and 4 incoming updates indexes 0 and 1 and
        /// creates indexes 2 and 3.
        /// </summary>
        private bool UpdateDBElementList(ControlDBHandler handler, ImplEntity implEntity, TableEntity dbEntity)
        {
            try
            {
                bool retVal = false;
                int entityUID = implEntity.UID;
                Element[] elementList = implEntity.entity.Elements;
                List<TableElement> dbElementList = businessData.GetSortedChildElementList(handler, dbEntity);
                // A null stored list or a null incoming array both count as zero elements from
                // here on.
                int dbElementCount = dbElementList?.Count ?? 0;
                int entityElementCount = elementList?.Length ?? 0;

                string childElementList = null;

                FSLogger.InfoC("[START] EntityUID(%d1), DB Element Count(%d2) vs. Entity Element Count(%d3)", entityUID, dbElementCount, entityElementCount);

                // With nothing on either side, only the entity row's cached child info is checked.
                // A leftover count or list is cleared and saved so the row matches an empty child
                // set.
                if (dbElementCount == 0 && entityElementCount == 0)
                {
                    FSLogger.InfoC("There are no elements for update: EntityUID(%d1), DB Element Count(%d2) vs. Entity Element Count(%d3)", entityUID, dbElementCount, entityElementCount);
                    if (dbEntity.elementCount != 0 || dbEntity.childElementList != null)
                    {
                        FSLogger.ErrorC("[Exception] Invalid Child Element Info: EntityUID(%d1), Element(Count[%d2], List[%s1])", entityUID, dbEntity.elementCount, 9999999L, 9999999L, 9999999L, dbEntity.childElementList);
                        dbEntity.elementCount = 0;
                        dbEntity.menuItemCount = 0;
                        dbEntity.childElementList = null;
                        dbEntity.childMenuItemList = null;
                        businessData.UpdateEntity(handler, dbEntity);
                        retVal = true;
                    }
                    return retVal;
                }

                // Every incoming element is gone, so all stored children are removed. No child
                // list is rebuilt on this path.
                if (entityElementCount == 0)
                {
                    if (!DeleteDBAllElements(handler, dbEntity))
                    {
                        FSLogger.ErrorC("[Exception] Failed to delete unused db elements: EntityUID(%d1) / New Entity Element Count(0), DB Element Count(%d2)", entityUID, dbElementCount);
                        FSLogger.Exception(new Exception("UpdateDBElementList: Failed to delete unused db elements"));
                        return retVal;
                    }
                    retVal = true;
                    FSLogger.InfoC("All DB Elements of EntityUID(%d1) are deleted / Delete Count (%d2)", entityUID, dbElementCount);
                }
                else
                {
                    if (dbElementCount > entityElementCount)
                    {
                        // Removes stored rows from index entityElementCount up to dbElementCount.
                        // The list is passed by ref so it can shrink to match.
                        if (!DeleteRangeDBElements(handler, dbEntity, ref dbElementList, entityElementCount, dbElementCount))
                        {
                            FSLogger.ErrorC("[Exception] Failed to delete unused db elements: EntityUID(%d1) / Index: (%d2) - (%d3)", entityUID, entityElementCount, dbElementCount);
                            FSLogger.Exception(new Exception("UpdateDBElementList: Failed to delete unused db elements"));
                            return retVal;
                        }
                        retVal = true;
                        FSLogger.InfoC("[DB_UpdateDBElements Info] DB Elements of EntityUID(%d1) are deleted / Index: (%d2) - (%d3)", entityUID, entityElementCount, dbElementCount);
                        // After trimming the two counts are equal, so the creation loop below runs
                        // no steps, and the end log reports the trimmed count.
                        dbElementCount = entityElementCount;
                    }

                    // Rows present on both sides are compared and updated in place.
                    int commonCount = Math.Min(entityElementCount, dbElementCount);
                    for (int i = 0; i < commonCount; ++i)
                    {
                        TableElement dbElement = dbElementList[i];
                        FSLogger.DebugC("[DB_UpdateDBElements Debug] DIFF: DB Element (EntityUID(%d1), EntityID(%s1) / Entity Element (EntityUID(%d2), EntityID(%s2)", dbElement.entityUID, entityUID, 9999999L, 9999999L, 9999999L, dbElement.elementID, elementList[i].ElementID);

                        // Element content is rewritten only when CompareElement reports a
                        // difference. Menu items are reconciled separately, whatever that result
                        // was.
                        if (!businessData.CompareElement(elementList[i], dbElement))
                        {
                            businessData.UpdateElement(handler, dbEntity, dbElement, elementList[i]);
                            retVal = true;
                            FSLogger.DebugC("Index (%d1) / Updated DB Element", i);
                        }

                        if (UpdateDBMenuItemList(handler, dbEntity, dbElement, elementList[i].Menu))
                        {
                            retVal = true;
                            FSLogger.DebugC("Index (%d1) / Updated DB MenuItems of Current Element (%s1 / %d2)", i, dbElement.UID, 9999999L, 9999999L, 9999999L, dbElement.elementID);
                        }

                        // A UID of zero is never passed to the child list.
                        if (dbElement.UID != 0)
                        {
                            MakeChildList(dbElement.UID, ref childElementList);
                        }
                    }
                    // Here this equals entityElementCount, because dbElementCount was lowered to
                    // it when larger. The loop therefore covers only incoming elements that have
                    // no stored row.
                    int loopCount = Math.Max(entityElementCount, dbElementCount);
                    for (int i = commonCount; i < loopCount; ++i)
                    {
                        int uid = CreateDBElement(handler, implEntity, dbEntity, elementList[i]);
                        // -1 marks a failed creation. That element is skipped and left out of the
                        // child list, but the loop goes on with the rest.
                        if (uid == -1)
                        {
                            FSLogger.ErrorC("[Exception]");
                            continue;
                        }
                        FSLogger.DebugC("Index (%d1) / New DB Element is created: EntityUID(%d2) / ElementUID(%d3) / ElementID(%s1) / Element Focusable (%s2)", i, entityUID, uid, 9999999L, 9999999L, elementList[i].ElementID, elementList[i].Focusable ? "TRUE" : "FALSE");
                        FSLogger.DebugC("Index (%d1) / New DB Element is created: UIJson (%s1)", i, 9999999L, 9999999L, 9999999L, 9999999L, elementList[i]?.UIJson);
                        retVal = true;

                        if (uid != 0)
                        {
                            MakeChildList(uid, ref childElementList);
                        }
                    }

                    // The count stored is the incoming element count even if some creations
                    // failed. The list is what MakeChildList built from the kept and new UIDs in
                    // index order.
                    if (UpdateElementChildList(handler, dbEntity, entityElementCount, childElementList))
                    {
                        retVal = true;
                    }
                }

                if (!retVal)
                {
                    FSLogger.InfoC("[END][Update:%s1] ViewDB NOT Updated - ElementList: EntityUID(%d1), DB Element Count(%d2) vs. Entity Element Count(%d3)", entityUID, dbElementCount, entityElementCount, 9999999L, 9999999L, retVal ? "T" : "F");
                }
                else
                {
                    FSLogger.InfoC("[END][Update:%s1] ViewDB Updated - ElementList: EntityUID(%d1), DB Element Count(%d2) vs. Entity Element Count(%d3)", entityUID, dbElementCount, entityElementCount, 9999999L, 9999999L, retVal ? "T" : "F");
                }

                return retVal;
            }
            catch (SQLiteException)
            {
                // Database errors are logged and rethrown so the caller sees them. The
                // null-conditionals keep this log line from throwing when implEntity or its parts
                // are null.
                FSLogger.ErrorC("[SQLite Exception] EntityUID(%d1) / Entity Element Count(%d2)", implEntity?.UID ?? -1, implEntity?.entity?.Elements?.Length ?? -1);
                throw;
            }
            catch (Exception e)
            {
                // Any other failure is logged and reported as false, the same result as "nothing
                // updated".
                FSLogger.ErrorC("[Exception] EntityUID(%d1) / Entity Element Count(%d2)", implEntity?.UID ?? -1, implEntity?.entity?.Elements?.Length ?? -1);
                FSLogger.Exception(e);
                return false;
            }
        }
        /// <summary>
        /// Syncs the entity row's elementCount and childElementList with the given values and
        /// returns whether either changed. The row is saved through UpdateEntity only on a change.
        /// A null entity raises a general exception that the handler below turns into false rather
        /// than letting it propagate.
        /// </summary>
        private bool UpdateElementChildList(ControlDBHandler handler, TableEntity dbCurrentEntity, int elementCount, string elementList)
        {
            try
            {
                bool retVal = false;

                if (dbCurrentEntity == null)
                {
                    throw new Exception("DB Entity is null");
                }

                if (dbCurrentEntity.elementCount != elementCount)
                {
                    dbCurrentEntity.elementCount = elementCount;
                    retVal = true;
                }

                // String inequality in C# compares contents, so an identically built list counts
                // as unchanged. Null against a non-null list counts as a change.
                if (dbCurrentEntity.childElementList != elementList)
                {
                    dbCurrentEntity.childElementList = elementList;
                    retVal = true;
                }

                if (!retVal)
                {
                    FSLogger.InfoC("The child element list is the same of EntityUID(%d1), Element(Count[%d2], List[%s1])", dbCurrentEntity.UID, elementCount, 9999999L, 9999999L, 9999999L, elementList);
                }
                else
                {
                    FSLogger.InfoC("EntityUID(%d1), Count(%d2 => %d3), List(%s1 => %s2)", dbCurrentEntity.UID, dbCurrentEntity.elementCount, elementCount, 9999999L, 9999999L, dbCurrentEntity.childElementList, elementList);
                    // Both fields were already assigned above, so this one save writes them
                    // together.
                    businessData.UpdateEntity(handler, dbCurrentEntity);
                }

                return retVal;
            }
            catch (SQLiteException)
            {
                // SQLite errors are rethrown to UpdateDBElementList, which logs and rethrows them
                // as well.
                FSLogger.ErrorC("[SQLite Exception] EntityUID(%d1), ElementCount(%d2), ElementList(%s1)", dbCurrentEntity?.UID ?? -1, elementCount, 9999999L, 9999999L, 9999999L, elementList);
                throw;
            }
            catch (Exception e)
            {
                // Other exceptions, including the null-entity case, end here and yield false.
                FSLogger.ErrorC("[Exception] EntityUID(%d1), ElementCount(%d2), ElementList(%s1)", dbCurrentEntity?.UID ?? -1, elementCount, 9999999L, 9999999L, 9999999L, elementList);
                FSLogger.Exception(e);
                return false;
            }
        }
        #endregion
    }
}
