/*
 * Keeps the view database in step with in-memory entities. UpdateDBEntity checks an ImplEntity
 * against its stored TableEntity row and writes changed component fields. It then hands element
 * changes to UpdateDBElementList and refreshes the shared EntityCache singleton.
 * UpdateDBEntityChildList decides whether a parent row's stored child entity list string should be
 * replaced. Both methods return true only when they made a write; SQLite exceptions are logged and
 * rethrown, while other exceptions are logged and turned into false.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    internal partial class ViewDB
    {
        /// <summary>
        /// Requires implEntity and updateDBEntity to describe the same row. The result is true if
        /// the component columns or the element list were written. Any non-SQLite failure,
        /// including a null implEntity reaching the UID check, ends in the general catch and
        /// returns false.
        /// </summary>
        private bool UpdateDBEntity(ControlDBHandler handler, ImplEntity implEntity, TableEntity updateDBEntity)
        {
            bool retUpdate = false;
            try
            {
                // A UID of -1 is rejected before any write. The throw lands in the general catch
                // below, so the caller gets false rather than an exception.
                if (implEntity.UID == -1)
                {
                    throw new Exception("Invalid ImplEntity UID");
                }

                // Matching UIDs stop one entity's data from being written into another entity's
                // row.
                if (implEntity.UID != updateDBEntity.UID)
                {
                    FSLogger.ErrorC("[Exception] UID(ImplEntity[%d1] != DB Entity[%d2])", implEntity.UID, updateDBEntity.UID);
                    throw new Exception("Failed to UpdateDBEntity: UID is different(ImplEntity UID != DB Entity UID)");
                }
                FSLogger.InfoC("[START] Entity(UID[%d1], ID[%s1]), Parent(%d2:%s2-%d3)", implEntity.UID,
                    implEntity.Parent?.UID ?? 0, implEntity.Parent?.Children?.Count ?? -1, 9999999L, 9999999L,
                    implEntity.entity.ID, implEntity.Parent?.entity?.ID);

                // 1.  Check to update Related component table 
                // 2-1. Check to update Related element table
                {
                    // Component ID, visibility and the current element index are copied into the
                    // row and saved only when CompareEntity reports a difference. An unchanged
                    // entity causes no write in this step.
                    if (!businessData.CompareEntity(implEntity.entity, updateDBEntity))
                    {
                        updateDBEntity.componentID = implEntity.entity.ID;
                        updateDBEntity.visible     = implEntity.entity.Visible;
                        updateDBEntity.elementIndex = businessData.GetCurrentElementIndex(implEntity.entity);
                        businessData.UpdateEntity(handler, updateDBEntity);
                        retUpdate = true;
                    }
                }

                // Runs whatever the component check found, so a change in either step alone makes
                // the method return true.
                if (UpdateDBElementList(handler, implEntity, updateDBEntity))
                {
                    retUpdate = true;
                }

                // 3. Update of Entity Cache
                {
                    // The cache is refreshed after every successful comparison, even when nothing
                    // was written, so it holds implEntity.entity from here on. The entity is added
                    // if absent and updated otherwise.
                    var cacheEntity = Singleton<EntityCache>.GetInstance().GetEntity(implEntity.UID);
                    if (cacheEntity == null)
                    {
                        FSLogger.InfoC("[UpdateFlag:%s1] EntityCache is empty of Entity: Add Entity(UID[%d1], ID[%s2])",
                            implEntity.UID, 9999999L, 9999999L, 9999999L, 9999999L,
                            retUpdate ? "T" : "F", implEntity.entity.ID);
                        Singleton<EntityCache>.GetInstance().AddEntity(implEntity.UID, implEntity.entity);
                    }
                    else
                    {
                        Singleton<EntityCache>.GetInstance().UpdateEntity(implEntity.UID, implEntity.entity);
                    }
                }
                // Both branches log the same details and differ only in the message text.
                if (!retUpdate)
                {
                    FSLogger.InfoC("[END][Update:%s1] ViewDB NOT Updated - Entity: Entity(UID[%d1], ID[%s2]), Parent(%d2:%s3-%d3)",
                        implEntity.UID, implEntity.Parent?.UID ?? 0, implEntity.Parent?.Children?.Count ?? -1, 9999999L, 9999999L,
                        retUpdate ? "T" : "F", implEntity.entity.ID, implEntity.Parent?.entity?.ID);
                }
                else
                {
                    FSLogger.InfoC("[END][Update:%s1] ViewDB Updated - Entity: Entity(UID[%d1], ID[%s2]), Parent(%d2:%s3-%d3)",
                        implEntity.UID, implEntity.Parent?.UID ?? 0, implEntity.Parent?.Children?.Count ?? -1, 9999999L, 9999999L,
                        retUpdate ? "T" : "F", implEntity.entity.ID, implEntity.Parent?.entity?.ID);
                }
                return retUpdate;
            }
            catch (SQLite.SQLiteException)
            {
                // The null-conditional operators keep the logging itself from throwing when
                // implEntity or its parent links are null.
                FSLogger.ErrorC("[SQLite Exception] Entity(UID[%d1], ID[%s1]), Parent(%d2:%s2-%d3)",
                    implEntity?.UID ?? -1, implEntity?.Parent?.UID ?? 0, implEntity?.Parent?.Children?.Count ?? -1, 9999999L, 9999999L,
                    implEntity?.entity?.ID, implEntity?.Parent?.entity?.ID);
                // Rethrows the SQLite error unchanged, so database failures still reach the caller
                // instead of becoming false.
                throw;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] Entity(UID[%d1], ID[%s1]), Parent(%d2:%s2-%d3)",
                    implEntity?.UID ?? -1, implEntity?.Parent?.UID ?? 0, implEntity?.Parent?.Children?.Count ?? -1, 9999999L, 9999999L,
                    implEntity?.entity?.ID, implEntity?.Parent?.entity?.ID);
                FSLogger.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Reads the parent's stored row by UID and compares its childEntityList with the new
        /// string. The order of the branches below sets the outcome, and the row is written once at
        /// the end only if one of them marked an update.
        /// </summary>
        private bool UpdateDBEntityChildList(ControlDBHandler handler, ImplEntity parentImplEntity, string childEntityList, bool removeEntities = false)
        {
            bool retUpdate = false;
            try
            {
                TableEntity tblParentEntity = businessData.GetEntity(handler, parentImplEntity.UID);
                if (tblParentEntity == null)
                {
                    // A missing parent row goes to the general catch, so the caller gets false.
                    throw new Exception("DB Parent Entity is null");
                }
                FSLogger.InfoC("Parent(UID[%d1], ChildCount[%d2]) ChildList: %s1 <=> %s2", tblParentEntity.UID, parentImplEntity.Children?.Count ?? 0,
                            9999999L, 9999999L, 9999999L, tblParentEntity.childEntityList, childEntityList);

                // Equal strings, including both being null, mean there is nothing to write.
                if (tblParentEntity.childEntityList == childEntityList)
                {
                    FSLogger.InfoC("The child entity list is the same of Parent(UID[%d1], ChildCount[%d2]), Child EntityList(%s1)", tblParentEntity.UID, parentImplEntity.Children?.Count ?? 0,
                        9999999L, 9999999L, 9999999L, childEntityList);
                }
                else if (removeEntities)
                {
                    // removeEntities forces the write before the prefix check. For example, stored
                    // "1,2,3" with new "1,2" is written as "1,2" here but would be kept as "1,2,3"
                    // otherwise.
                    retUpdate = true;
                    FSLogger.InfoC("Removed Entities: Parent(UID[%d1], ChildCount[%d2]), Child EntityList(%s1)", tblParentEntity.UID, parentImplEntity.Children?.Count ?? 0,
                        9999999L, 9999999L, 9999999L, childEntityList);
                }
                else if (childEntityList == null)
                {
                    // A null new list clears the stored list.
                    FSLogger.InfoC("Reset Child Entity List: (%s1) => (%s2), Parent(UID[%d1], ChildCount[%d2])", tblParentEntity.UID, parentImplEntity.Children?.Count ?? 0,
                        9999999L, 9999999L, 9999999L, tblParentEntity.childEntityList, childEntityList);
                    retUpdate = true;
                }
                else if ((tblParentEntity.childEntityList?.StartsWith(childEntityList) ?? false) == true)
                {
                    FSLogger.InfoC("Child List is included. Not update: Parent(UID[%d1], ChildCount[%d2]), Child EntityList(%s1)", tblParentEntity.UID, parentImplEntity.Children?.Count ?? 0,
                        9999999L, 9999999L, 9999999L, childEntityList);
                }
                else
                {
                    FSLogger.InfoC("Update Child Entity List: (%s1) => (%s2), Parent(UID[%d1], ChildCount[%d2])", tblParentEntity.UID, parentImplEntity.Children?.Count ?? 0,
                        9999999L, 9999999L, 9999999L, tblParentEntity.childEntityList, childEntityList);
                    // Any other difference, such as stored "1,2" with new "1,2,3", replaces the
                    // stored list.
                    retUpdate = true;
                }
                if (retUpdate)
                {
                    // This is the only place the row changes, and it is written through the same
                    // handler that was used to read it.
                    tblParentEntity.childEntityList = childEntityList;
                    businessData.UpdateEntity(handler, tblParentEntity);
                }

                return retUpdate;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC("[SQLite Exception] Parent(UID[%d1], ChildCount[%d2]), Child EntityList(%s1)", parentImplEntity?.UID ?? -1,
                    parentImplEntity?.Children?.Count ?? 0, 9999999L, 9999999L, 9999999L, childEntityList);
                // As in UpdateDBEntity, SQLite errors are rethrown, while other exceptions are
                // logged and return false.
                throw;
            }
            catch (Exception)
            {
                FSLogger.ErrorC("[Exception] Parent(UID[%d1], ChildCount[%d2]), Child EntityList(%s1)", parentImplEntity?.UID ?? -1,
                    parentImplEntity?.Children?.Count ?? 0, 9999999L, 9999999L, 9999999L, childEntityList);
                return false;
            }
        }
    }
}
