/*
 * Writes one entity and everything beneath it into the view database. CreateDBEntity inserts the
 * entity row under its parent and stores the returned UID and a Done status on the in-memory
 * ImplEntity. It then registers the entity in the shared EntityCache and hands off to
 * CreateDBElementList. That method inserts each element through CreateDBElement, which in turn
 * inserts the element's menu items, and it writes the gathered element UIDs back to the entity row
 * as a child list. At every level SQLiteException is logged and rethrown, while any other
 * exception is logged and turned into false or -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SQLite;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    internal partial class ViewDB
    {
        #region insert data

        /// <summary>
        /// Returns true once the entity row exists, even if its elements then fail, because element
        /// failures are only logged. It returns false only for non-SQLite exceptions, including the
        /// invalid-parent case below.
        /// </summary>
        private bool CreateDBEntity(ControlDBHandler handler, ImplEntity implEntity, ImplEntity parentImplEntity = null)
        {
            try
            {
                // set parent if null
                if (implEntity.Parent == null)
                {
                    // An explicitly set Parent wins, so parentImplEntity is only a fallback for
                    // entities that arrive without one.
                    implEntity.Parent = parentImplEntity;
                }
                // A parent UID of -1 means the parent row was never inserted. The exception thrown
                // here is caught by the generic handler below, so the caller sees false rather
                // than an exception. With no parent at all, 0 is passed as the parent UID.
                if (implEntity.Parent?.UID == -1)
                {
                    throw new Exception("Invalid Parent ImplEntity");
                }

                FSLogger.InfoC("[START] Parent(%d1:%s1-%d2), Entity(%s2)",
                    implEntity.Parent?.UID ?? 0,
                    implEntity.Parent?.Children?.Count ?? -1,
                    9999999L, 9999999L, 9999999L,
                    implEntity.Parent?.entity?.ID,
                    implEntity.entity?.ID);

                // DB Insert - Entity Data
                TableEntity dbEntity = businessData.CreateEntityData(handler, implEntity.Parent?.UID ?? 0, implEntity.entity);
                // Update DBEntity UID & save
                implEntity.UID = dbEntity.UID;
                // The UID must be assigned before elements are inserted, because
                // CreateDBElementList and CreateDBElement both reject an ImplEntity whose UID is
                // still -1.
                implEntity.Status = EntityStatus.Done;
                // The entity is cached under its new UID before its elements are written, so it
                // stays cached even if element creation fails afterwards.
                Singleton<EntityCache>.GetInstance().AddEntity(implEntity.UID, implEntity.entity);

                if (HasElements(implEntity.entity)) // create if elements exist
                {
                    // A false result here is logged but does not change the return value; the
                    // entity still counts as created.
                    if (!CreateDBElementList(handler, dbEntity, implEntity, true))
                    {
                        FSLogger.ErrorC("[Exception] Elements are not created: Parent(%d1:%s1-%d2), Entity(%d3:%s2), Element Count(%d4)",
                            implEntity.Parent?.UID ?? 0,
                            implEntity.Parent?.Children?.Count ?? -1,
                            dbEntity.UID,
                            implEntity?.entity?.Elements?.Length ?? 0,
                            9999999L,
                            implEntity.Parent?.entity?.ID,
                            dbEntity.componentID);
                    }
                }
                else // not create
                {
                    FSLogger.InfoC("No Elements: EntityUID(%d1), Parent(%d2:%s1-%d3)",
                        dbEntity.UID,
                        implEntity.Parent?.UID ?? 0,
                        implEntity.Parent?.Children?.Count ?? -1,
                        9999999L, 9999999L,
                        implEntity.Parent?.entity?.ID);
                }

                FSLogger.InfoC("[END] DB Entity(%d1:%s1) is created: Parent(%d2:%s2-%d3)",
                    dbEntity.UID,
                    implEntity.Parent?.UID ?? 0,
                    implEntity.Parent?.Children?.Count ?? -1,
                    9999999L, 9999999L,
                    dbEntity.componentID,
                    implEntity.Parent?.entity?.ID);

                return true;
            }
            catch (SQLiteException)
            {
                FSLogger.ErrorC("[SQLite Exception] Parent(%d1:%s1-%d2), ChildEntity(%d3:%s2)",
                    implEntity?.Parent?.UID ?? -1,
                    implEntity?.Parent?.Children?.Count ?? -1,
                    implEntity?.UID ?? -1,
                    9999999L, 9999999L,
                    implEntity?.Parent?.entity?.ID,
                    implEntity?.entity?.ID);
                // SQLite failures are not swallowed here, unlike other exceptions, so they
                // propagate to whoever started the insert.
                throw; // rethrow
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] Parent(%d1:%s1-%d2), ChildEntity(%d3:%s2)",
                    implEntity?.Parent?.UID ?? -1,
                    implEntity?.Parent?.Children?.Count ?? -1,
                    implEntity?.UID ?? -1,
                    9999999L, 9999999L,
                    implEntity?.Parent?.entity?.ID,
                    implEntity?.entity?.ID);
                FSLogger.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Result is true if at least one element was created or the child-list update succeeded.
        /// With updateElementList false, the element count and UID list are built but never written
        /// to the entity row.
        /// </summary>
        private bool CreateDBElementList(ControlDBHandler handler, TableEntity dbEntity, ImplEntity implEntity, bool updateElementList)
        {
            bool ret = false;

            try
            {
                // Guards against being called for an entity whose row was never inserted; the
                // throw is converted to false by the generic catch.
                if (implEntity.UID == -1)
                {
                    FSLogger.ErrorC("[Exception] UID of Entity(UID[-1], ID[%s1]) is not created",
                            9999999L, 9999999L, 9999999L, 9999999L, 9999999L, implEntity.entity.ID);
                    throw new Exception("UID of Entity is not created");
                }

                FSLogger.InfoC("[START] ParentUID(%d1), Entity(UID[%d2], ID[%s1]), Element Count(%d3)",
                            dbEntity.parentUID, dbEntity.UID, implEntity?.entity?.Elements?.Length ?? 0, 9999999L, 9999999L, dbEntity.componentID);

                int index = 0;
                string childElementList = null;

                int elementCount = implEntity.entity.Elements?.Length ?? 0;
                // With no elements, the only work is to repair a stored row that still claims
                // elements. It is reset to count 0 and a null list, and that update's result is
                // returned; if nothing mismatched, the method returns false.
                if (elementCount == 0)
                {
                    FSLogger.InfoC("No child elements: Entity(UID[%d1], ID[%s1])",
                            implEntity.UID, 9999999L, 9999999L, 9999999L, 9999999L, implEntity.entity.ID);
                    if (dbEntity.elementCount != 0 || dbEntity.childElementList?.Length > 0)
                    {
                        FSLogger.ErrorC("[Exception] Element Info is not matched: %d1 <=> %d2, %d3", elementCount, dbEntity.elementCount, dbEntity.childElementList?.Length ?? -1);
                        FSLogger.Exception(new Exception("CreateDBElementList: Element Info is not matched"));
                        ret = UpdateElementChildList(handler, dbEntity, 0, null);
                    }
                    return ret;
                }

                // Each element is inserted independently, so one failure does not stop the rest.
                foreach (var dbElement in implEntity.entity.Elements)
                {
                    int id = CreateDBElement(handler, implEntity, dbEntity, dbElement);
                    // A failed element is skipped without advancing index. The stored count
                    // therefore reflects successes only, so elements returning 5, -1, 7 give a
                    // count of 2.
                    if (id == -1)
                    {
                        FSLogger.ErrorC("[Exception] Failed to create DB Element(%d1 / %d2)", index, implEntity.entity.Elements.Length);
                        continue;
                    }

                    // An id of 0 is still counted in index but is left out of the child list. In
                    // the example above, only 5 and 7 are appended through MakeChildList.
                    if (id != 0)
                    {
                        MakeChildList(id, ref childElementList);
                    }
                    index++;
                    // The first successful element makes the result true, whether or not the later
                    // list update succeeds.
                    if (!ret)
                    {
                        ret = true;
                    }

                    FSLogger.DebugC("DB Element is created: EntityUID(%d1), Element(Order[%d2], UID[%d3], List[%s1])",
                            dbEntity.UID, index, id, 9999999L, 9999999L, childElementList);
                }

                if (updateElementList)
                {
                    // index, the number of successfully created elements, is stored as the
                    // entity's element count along with the accumulated UID list.
                    if (UpdateElementChildList(handler, dbEntity, index, childElementList))
                    {
                        // A successful update also makes the result true, even when every element
                        // failed in the loop.
                        ret = true;
                        FSLogger.InfoC("Child Element List is updated: EntityUID(%d1), Element(Count[%d2], List[%s1])",
                            dbEntity.UID, index, 9999999L, 9999999L, 9999999L, childElementList);
                    }
                }

                FSLogger.InfoC("[END][Update:%s1] ParentUID(%d1), Entity(UID[%d2], ID[%s2]), Element(Count[%d3], List[%s3])",
                            dbEntity.parentUID, dbEntity.UID, index, 9999999L, 9999999L,
                            (ret ? "T" : "F"), dbEntity.componentID, childElementList);
                return ret;
            }
            catch (SQLiteException)
            {
                FSLogger.ErrorC("[SQLite Exception] ParentUID(%d1), Entity(UID[%d2], ID[%s1]), Element Count(%d3)",
                            dbEntity.parentUID, dbEntity.UID, implEntity?.entity?.Elements?.Length ?? 0, 9999999L, 9999999L, dbEntity.componentID);
                // Rethrown so the SQLite failure reaches CreateDBEntity, which logs it and
                // rethrows it in turn.
                throw; // rethrow
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] ParentUID(%d1), Entity(UID[%d2], ID[%s1]), Element Count(%d3)",
                            dbEntity.parentUID, dbEntity.UID, implEntity?.entity?.Elements?.Length ?? 0, 9999999L, 9999999L, dbEntity.componentID);
                FSLogger.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Returns the new element row's UID, or -1 on any non-SQLite failure so
        /// CreateDBElementList can skip the element. Menu item failures are only logged and do not
        /// change the returned UID.
        /// </summary>
        private int CreateDBElement(ControlDBHandler handler, ImplEntity implEntity, TableEntity dbEntity, Element element)
        {
            try
            {
                // Repeats the caller's UID check because the element row needs the entity's UID as
                // its owner.
                if (implEntity.UID == -1)
                {
                    throw new Exception("UID of Entity(UID[-1]) is not created");
                }

                FSLogger.InfoC("[START] Entity(UID[%d1], ID[%s1]), Element(ID[%s1], MenuItem Count[%d2])",
                            implEntity.UID, element.Menu?.Count ?? 0, 9999999L, 9999999L, 9999999L, implEntity.entity.ID, element.ElementID);

                // DB Insert - Element Data
                TableElement dbElement = businessData.CreateElementData(handler, dbEntity, element);

                // MenuItem List
                if (HasMenuItems(element))
                {
                    // The freshly inserted dbElement is passed in so the menu items are attached
                    // to that row; true asks for the row's child list to be updated as well.
                    if (!CreateDBMenuItems(handler, dbEntity, dbElement, element, true))
                    {
                        FSLogger.ErrorC("[Exception] DB MenuItems of EntityUID(%d1), Element(UID[%d2], ID[%s1], MenuItem Count[%d3]) are not created:",
                            dbElement.entityUID, dbElement.UID, element.Menu.Count, 9999999L, 9999999L, dbElement.elementID);
                    }
                }
                else // not create
                {
                    FSLogger.InfoC("No MenuItems: EntityUID(%d1), Element(UID[%d2], ID[%s1])",
                            implEntity.UID, dbElement.UID, 9999999L, 9999999L, 9999999L, dbElement.elementID);
                }

                FSLogger.InfoC("[END] EntityUID(%d1), Element(UID[%d2], ID[%s1]), MenuItem(Count[%d3], List[%s2])",
                                dbElement.entityUID, dbElement.UID, dbElement.menuItemCount, 9999999L, 9999999L, dbElement.elementID, dbElement.childMenuItemList);

                // Only the element UID is returned; the menu item outcome is visible in the log
                // alone.
                return dbElement.UID;
            }
            catch (SQLiteException)
            {
                FSLogger.ErrorC("[SQLite Exception] Entity(UID[%d1], ID[%s1]), Element(ID[%s1], MenuItem Count[%d2])",
                                implEntity?.UID ?? -1, element?.Menu?.Count ?? 0, 9999999L, 9999999L, 9999999L, implEntity?.entity?.ID, element?.ElementID);
                // SQLite errors bypass the -1 convention and propagate up through both callers.
                throw; // rethrow
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] Entity(UID[%d1], ID[%s1]), Element(ID[%s1], MenuItem Count[%d2])",
                                implEntity?.UID ?? -1, element?.Menu?.Count ?? 0, 9999999L, 9999999L, 9999999L, implEntity?.entity?.ID, element?.ElementID);
                FSLogger.Exception(e);
                // -1 is the failure marker that CreateDBElementList checks before counting the
                // element.
                return -1;
            }
        }
        #endregion insert data
    } // class ViewDB
} // namespace Tizen.Tv.App.CoBA.ViewDB
