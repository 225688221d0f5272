/*
 * Reads entity records from a SQLite-backed business store for the view layer and packs them into
 * lists, strings or serialized bytes. Each public load method runs its query in a retry loop that
 * opens a fresh ControlDBHandler per attempt and marks its transaction Done once the query
 * returns. On a SQLiteException it calls RetryDBException, which may recreate a missing table, and
 * then asks BusinessDBException.RetrySleep whether to try again. A BusinessDBException that
 * escapes the loop goes to HandleDBException, which can set the dbDisable flag read through
 * IsDBDisable; other failures are logged and the method returns null. Small helpers join UIDs into
 * underscore lists such as "3_7_12" for logging and position lookups.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.System;
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    internal partial class ViewDB
    {
        /// <summary>
        /// The single store behind every query here. The constructor creates it, and
        /// RetryDBException also uses it to create tables.
        /// </summary>
        private IBusinessData businessData = null;
        /// <summary>
        /// Becomes true only in HandleDBException, when the exception reports that the database
        /// must be disabled. Nothing in this class sets it back to false.
        /// </summary>
        private bool dbDisable = false;

        public ViewDB()
        {
            businessData = new SQLiteBusinessDB(false);
        }

        /// <summary>
        /// Logs the exception's result code and message, then lets the exception itself decide
        /// through its out flag whether database access must stop.
        /// </summary>
        private void HandleDBException(in BusinessDBException dbex)
        {
            FSLogger.ErrorC("[Exception] %s1(%s2)", s1: FSLogger.GetEnumName(dbex.Result), s2: dbex.Message);
            bool disable;
            dbex.HandleDBException(out disable);
            if (disable)
            {
                // Once set, the flag stays set, so every later IsDBDisable call returns true.
                dbDisable = true;
                FSLogger.ErrorC("[Exception] DB Disable Flag(%s1) is Set. All DB Operations will be disabled",
                    s1: dbDisable ? "T" : "F");
            }
        }

        /// <summary>
        /// Runs the shared per-attempt SQLite error handling with the attempt index and the limit.
        /// If the error is an invalid-table error, it also creates that table so the next attempt
        /// can find it.
        /// </summary>
        private void RetryDBException(in SQLite.SQLiteException dbex, in int i, in int retryCount)
        {
            BusinessDBException.RetryDBException(in dbex, in i, in retryCount);
            if (BusinessDBException.IsInvalidTableException(dbex.Result, dbex.Message))
            {
                FSLogger.ErrorC("[Exception] Start try to create table(%d1 / %d2): %s1", d1: i, d2: retryCount, s1: dbex.Message);
                // The table to create is taken from the exception message, not from the query that
                // failed.
                businessData.CreateTables(BusinessDBException.GetTableName(dbex.Message));
            }
        }

        public bool IsDBDisable()
        {
            return dbDisable;
        }

        /// <summary>
        /// Returns the position just past uid inside the underscore list. For example, if GetIndex
        /// reports 2 for uid 17 in "3_17_5", the result is 2 + 2 = 4, which points at the "_" after
        /// 17. A missing uid is logged and returns -1 unchanged.
        /// </summary>
        public int GetNextPositionIndex(string list, int uid)
        {
            string uidStr = uid.ToString();
            var index = businessData.GetIndex(list, uidStr);
            if (index == -1)
            {
                FSLogger.ErrorC("[Exception] Can not find position index of EntityUID(%s1) from List (%s2)",
                    s1: uidStr, s2: list);
                FSLogger.Exception(new Exception("Can not find next position index"));
                return index;
            }
            return index + uidStr.Length;
        }

        /// <summary>
        /// Appends UID to an underscore-joined list held by the caller. Starting from null, 5 gives
        /// "5", and then 9 gives "5_9".
        /// </summary>
        public void MakeChildList(int UID, ref string childList)
        {
            if (childList == null || childList.Length == 0)
            {
                // In C#, concatenating a null string treats it as empty, so a null list becomes
                // just the UID with no leading separator.
                childList = childList + UID.ToString();
            }
            else
            {
                childList = childList + "_" + UID.ToString();
            }
        }

        public bool IsUIDExist(string uidList, int uid)
        {
            return businessData.IsUIDExist(uidList, uid);
        }

        /// <summary>
        /// A null or empty input returns null, not an empty string. The input [4, 8, 15] gives
        /// "4_8_15".
        /// </summary>
        public string GetEntityUIDList(List<int> entityUIDList)
        {
            if (entityUIDList == null || entityUIDList.Count == 0)
            {
                return null;
            }

            string childList = null;
            foreach (var childUID in entityUIDList)
            {
                MakeChildList(childUID, ref childList);
            }

            return childList;
        }

        /// <summary>
        /// Joins the UIDs of the given entities in list order through MakeChildList. An empty list
        /// leaves childList null, so the result is null.
        /// </summary>
        public string GetUpdateUIDList(List<ImplEntity> updateEntityList)
        {
            string childList = null;
            foreach (var updateEntity in updateEntityList)
            {
                MakeChildList(updateEntity.UID, ref childList);
            }

            return childList;
        }

        /// <summary>
        /// Joins the entity IDs rather than UIDs. An entity whose entity member is null adds
        /// nothing at its position.
        /// </summary>
        public string GetUpdateIDList(List<ImplEntity> updateEntityList)
        {
            string childList = null;
            foreach (var updateEntity in updateEntityList)
            {
                if (childList == null || childList.Length == 0)
                {
                    // Concatenating two nulls gives "", so a leading entity with a null ID leaves
                    // the list empty and the next entity still takes this branch. Null IDs later
                    // in the list produce double separators, for example "a__b".
                    childList += updateEntity.entity?.ID;
                    continue;
                }

                childList = childList + "_" + updateEntity.entity?.ID;
            }

            return childList;
        }

        /// <summary>
        /// Walks the tree depth first. It appends each child's UID and recurses into any child
        /// whose childEntityList is non-empty, so parents come before their descendants. The caller
        /// must pass a non-null list.
        /// </summary>
        private void GetDBChildEntityUIDList(ControlDBHandler handler, ref List<int> entityUIDList, int entityUID)
        {
            try
            {
                var entityList = businessData.GetSiblingEntityListOfParent(handler, entityUID);
                if (entityList == null || entityList.Count == 0)
                {
                    FSLogger.InfoC("No DB Child Entities of EntityUID(%d1): List Count(%d2)",
                        d1: entityUID, d2: entityUIDList?.Count ?? -1);
                    return;
                }

                foreach (var entity in entityList)
                {
                    entityUIDList.Add(entity.UID);

                    if (!String.IsNullOrEmpty(entity.childEntityList))
                    {
                        GetDBChildEntityUIDList(handler, ref entityUIDList, entity.UID);
                    }
                }
                FSLogger.DebugC("Child Entity List of EntityUID(%d1): List Count(%d2)",
                    d1: entityUID, d2: entityUIDList?.Count ?? -1);
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC("[SQLite Exception] Failed to get Child Entity UID List of EntityUID(%d1): List Count(%d2)",
                    d1: entityUID, d2: entityUIDList?.Count ?? -1);
                // SQLite errors are rethrown so an enclosing retry loop can see them. Any other
                // exception is logged and swallowed, which leaves whatever UIDs were already
                // collected.
                throw;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[SQLite] Failed to get Child Entity UID List of EntityUID(%d1): List Count(%d2)",
                    d1: entityUID, d2: entityUIDList?.Count ?? -1);
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// True only for a non-null entity with at least one element.
        /// </summary>
        private bool HasElements(Entity entity)
        {
            if (entity == null || entity.Elements == null || entity.Elements.Length == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only for a non-null element whose Menu holds at least one item.
        /// </summary>
        private bool HasMenuItems(Element element)
        {
            if (element == null || element.Menu == null || element.Menu.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Load all entity cache data from DB, during initializing.
        /// </summary>
        /// <param name="retryCount">
        /// If there is a problem with the DB status, retry Count.
        /// There may be cases where the DB state is normal but may indicate an error due to topics such as tasks.
        /// </param>
        /// <returns>
        /// List type TableEntity. List of Table Entity for DB Entity Cache. If Load fails, it returns null.
        /// </returns>
        public List<TableEntity> LoadAllCacheData(int retryCount = 5)
        {
            try
            {
                // The query object is built once and reused by every attempt. Only the handler is
                // recreated on each pass.
                ControlDB<TableEntity> controlDB = new ControlDB<TableEntity>(false, false);
                List<TableEntity> loadAllList = null;

                // If retryCount is zero or negative, the loop never runs and the method returns
                // null.
                for (int i = 0; i < retryCount; i++)
                {
                    // Empties any list kept from an earlier pass, so running out of retries
                    // returns no stale rows.
                    loadAllList?.Clear();
                    bool retry = false;
                    try
                    {
                        using (ControlDBHandler handler = new ControlDBHandler())
                        {
                            loadAllList = controlDB.ExecuteQuery(handler, controlDB.GetQueryString());
                            // Reached only if the query returned. An exception skips this, and the
                            // handler is disposed without being marked Done.
                            handler.UpdateTransactionStatus(SQLite.SQLite3.Result.Done);
                        }

                        FSLogger.InfoC("[EntityCache Init Info] Initialize entity cache from DB: Entity DB Count (%d1)",
                        d1: loadAllList?.Count ?? 0);
                    }
                    catch (SQLite.SQLiteException e)
                    {
                        RetryDBException(in e, in i, in retryCount);
                        // Only SQLite errors mark the attempt as retryable. The loop then depends
                        // on RetrySleep's answer.
                        retry = true;
                    }
                    catch (Exception ex)
                    {
                        FSLogger.ErrorC("[Exception][Retry(%d1 / %d2)] %s1", d1: i + 1, d2: retryCount, s1: ex.Message);
                        // Other exceptions end the loop at once. The outer catch logs them again
                        // and returns null.
                        throw;
                    }
                    
                    // Continues with the next attempt only when RetrySleep returns true. Any false
                    // answer, including after a successful attempt, leaves the loop.
                    if (BusinessDBException.RetrySleep(in retry, in i, in retryCount))
                    {
                        continue;
                    }
                    break;
                }
                // This can be null or empty if every attempt failed with a retryable SQLite error.
                return loadAllList;
            }
            catch (BusinessDBException dbException)
            {
                // A BusinessDBException raised anywhere in the retry loop ends all attempts and
                // may disable the database for later calls.
                HandleDBException(in dbException);
                return null;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return null;
            }
        }

        /// <summary>
        /// Load component ID from entity
        /// </summary>
        /// <param name="entityUID">EntityUID</param>
        /// <param name="retryCount">
        /// If there is a problem with the DB status, retry Count.
        /// There may be cases where the DB state is normal but may indicate an error due to topics such as tasks.
        /// </param>
        /// <returns>
        /// string. Component ID of input entityUID from DB. If load fails, it returns null.
        /// </returns>
        public string GetEntityComponentID(int entityUID, int retryCount = 5)
        {
            try
            {
                TableEntity entity = null;

                // The same retry pattern as LoadAllCacheData, but it runs one GetEntity lookup per
                // attempt.
                for (int i = 0; i < retryCount; i++)
                {
                    bool retry = false;
                    try
                    {
                        using (ControlDBHandler handler = new ControlDBHandler())
                        {
                            entity = businessData.GetEntity(handler, entityUID);
                            handler.UpdateTransactionStatus(SQLite.SQLite3.Result.Done);
                        }
                    }
                    catch (SQLite.SQLiteException e)
                    {
                        RetryDBException(in e, in i, in retryCount);
                        retry = true;
                    }
                    catch (Exception ex)
                    {
                        FSLogger.ErrorC("[Exception][Retry(%d1 / %d2)] %s1", d1: i + 1, d2: retryCount, s1: ex.Message);
                        throw;
                    }

                    if (BusinessDBException.RetrySleep(in retry, in i, in retryCount))
                    {
                        continue;
                    }
                    break;
                }

                // Returns null both when no entity is found and when attempts ran out, so callers
                // cannot tell the two apart.
                return entity?.componentID;
            }
            catch (BusinessDBException dbException)
            {
                // Logs the UID first so the exception record can be tied to the entity that was
                // asked for.
                FSLogger.ErrorC("[Exception] EntityUID(%d1)", d1: entityUID);
                HandleDBException(in dbException);
                return null;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] EntityUID(%d1)", d1: entityUID);
                FSLogger.Exception(e);
                return null;
            }
        }

        public byte[] GetFunctionUpdateData(ImplEntity functionUpdateEntity, int retryCount = 5)
        {
            try
            {
                // A null entity throws here, and the general catch below turns that into a logged
                // null return.
                if (functionUpdateEntity == null)
                {
                    throw new Exception("Function Update Entity is null");
                }

                List<EntityData> entityList = new List<EntityData>();
                for (int i = 0; i < retryCount; i++)
                {
                    // Each attempt starts from an empty list, so the result holds at most one
                    // EntityData.
                    entityList.Clear();

                    bool retry = false;
                    try
                    {
                        EntityData entityData = null;
                        using (ControlDBHandler handler = new ControlDBHandler())
                        {
                            entityData = LoadEntityData(handler, functionUpdateEntity.UID);
                            handler.UpdateTransactionStatus(SQLite.SQLite3.Result.Done);
                        }

                        if (entityData == null)
                        {
                            // A missing EntityData is treated as a non-SQLite failure. It is
                            // rethrown without a retry, and the method returns null.
                            throw new Exception("Failed to get EntityData for Function Update Entity");
                        }

                        entityList.Add(entityData);
                    }
                    catch (SQLite.SQLiteException e)
                    {
                        RetryDBException(in e, in i, in retryCount);
                        retry = true;
                    }
                    catch (Exception ex)
                    {
                        FSLogger.ErrorC("[Exception][Retry(%d1 / %d2)] %s1", d1: i + 1, d2: retryCount, s1: ex.Message);
                        throw;
                    }

                    if (BusinessDBException.RetrySleep(in retry, in i, in retryCount))
                    {
                        continue;
                    }
                    break;
                }

                //Convert to Byte Array
                var serializedArray = Singleton<IPCProxy>.GetInstance().SerializeEntityList(entityList);
                // If every attempt hit a SQLite error, entityList is still empty here, and the
                // empty list is the one that gets serialized.
                if (serializedArray == null)
                {
                    throw new Exception("Failed to get Serialized EntityData");
                }

                return serializedArray;
            }
            catch (BusinessDBException dbException)
            {
                // The null checks are needed because this catch also runs after the null-argument
                // throw at the top of the method.
                FSLogger.ErrorC("[Exception] Entity(UID[%d1], ID[%s1])",
                    d1: functionUpdateEntity != null ? functionUpdateEntity.UID : -1,
                    s1: functionUpdateEntity != null ? functionUpdateEntity.entity?.ID : null);
                HandleDBException(in dbException);
                return null;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] Entity(UID[%d1], ID[%s1])",
                    d1: functionUpdateEntity != null ? functionUpdateEntity.UID : -1,
                    s1: functionUpdateEntity != null ? functionUpdateEntity.entity?.ID : null);
                FSLogger.Exception(e);
                return null;
            }
        }

        public List<EntityData> GetEntityDataList(ImplEntity notifyParentEntity, int retryCount = 5)
        {
            try
            {
                if (notifyParentEntity == null)
                {
                    throw new Exception("Notify Parent ImplEntity is null");
                }

                // Logs the parent's UID, ID and in-memory child count before the database read, so
                // the START and END lines can be compared.
                FSLogger.InfoC("[START] Parent(UID[%d1], ID[%s1], ChildCount[%d2])",
                    d1: notifyParentEntity.UID, s1: notifyParentEntity.entity.ID, d2: notifyParentEntity.Children?.Count ?? 0);

                List<EntityData> entityList = null;
                for (int i = 0; i < retryCount; i++)
                {
                    entityList?.Clear();

                    bool retry = false;
                    try
                    {
                        using (ControlDBHandler handler = new ControlDBHandler())
                        {
                            // Loads the EntityData list for the parent's UID on this attempt's
                            // handler, replacing any list from an earlier pass.
                            entityList = LoadEntityDataList(handler, notifyParentEntity.UID);
                            handler.UpdateTransactionStatus(SQLite.SQLite3.Result.Done);
                        }
                    }
                    catch (SQLite.SQLiteException e)
                    {
                        RetryDBException(in e, in i, in retryCount);
                        retry = true;
                    }
                    catch (Exception ex)
                    {
                        FSLogger.ErrorC("[Exception][Retry(%d1 / %d2)] %s1", d1: i + 1, d2: retryCount, s1: ex.Message);
                        throw;
                    }

                    if (BusinessDBException.RetrySleep(in retry, in i, in retryCount))
                    {
                        continue;
                    }
                    break;
                }

                // In this log, -1 means the list is null, which happens when every attempt failed
                // with a retryable SQLite error.
                FSLogger.InfoC("[END] Parent(UID[%d1], ID[%s1], ChildCount[%d2]), EntityData List Count(%d3)",
                    d1: notifyParentEntity.UID, s1: notifyParentEntity.entity.ID, d2: notifyParentEntity.Children?.Count ?? 0, d3: (entityList?.Count ?? -1));

                return entityList;
            }
            catch (BusinessDBException dbException)
            {
                FSLogger.ErrorC("[Exception] Parent(UID[%d1], ID[%s1])",
                    d1: notifyParentEntity != null ? notifyParentEntity.UID : -1,
                    s1: notifyParentEntity != null ? notifyParentEntity.entity?.ID : null);
                HandleDBException(in dbException);
                return null;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] Parent(UID[%d1], ID[%s1])",
                    d1: notifyParentEntity != null ? notifyParentEntity.UID : -1,
                    s1: notifyParentEntity != null ? notifyParentEntity.entity?.ID : null);
                FSLogger.Exception(e);
                return null;
            }
        }

        public List<EntityData> GetUpdatedEntityDataList(List<ImplEntity> updateImplEntityList, int retryCount = 5)
        {
            try
            {
                // Only a null list is rejected. An empty list skips every database read and
                // returns an empty result.
                if (updateImplEntityList == null)
                {
                    throw new Exception("Updated ImplEntity List is empty");
                }

                FSLogger.InfoC("[START] Updated ImplEntity List Count(%d1)", d1: updateImplEntityList.Count);

                List<EntityData> dataList = new List<EntityData>();
                string updateSet = null;
                for (int i = 0; i < retryCount; i++)
                {
                    // Both the result list and the UID log string are reset, so a retried pass
                    // rebuilds them from scratch instead of duplicating entries.
                    dataList.Clear();
                    updateSet = null;

                    bool retry = false;
                    try
                    {
                        using (ControlDBHandler handler = new ControlDBHandler())
                        {
                            foreach (var updateEntity in updateImplEntityList)
                            {
                                var entity = LoadEntityData(handler, updateEntity.UID);
                                // An entity that cannot be loaded is logged and skipped without
                                // triggering a retry, so the result can be shorter than the input.
                                if (entity == null)
                                {
                                    FSLogger.ErrorC("[Exception] Failed to load Updated EntityData: EntityUID(%d1)", d1: updateEntity.UID);
                                    FSLogger.Exception(new Exception("Failed to load Updated EntityData"));
                                    continue;
                                }

                                dataList.Add(entity);
                                // The UID list records only the entities that loaded, for the END
                                // log line.
                                MakeChildList(updateEntity.UID, ref updateSet);
                            }
                            // Marks the transaction Done only after every entity in the input has
                            // been processed.
                            handler.UpdateTransactionStatus(SQLite.SQLite3.Result.Done);
                        }
                    }
                    catch (SQLite.SQLiteException e)
                    {
                        RetryDBException(in e, in i, in retryCount);
                        retry = true;
                    }
                    catch (Exception ex)
                    {
                        FSLogger.ErrorC("[Exception][Retry(%d1 / %d2)] %s1", d1: i + 1, d2: retryCount, s1: ex.Message);
                        throw;
                    }

                    if (BusinessDBException.RetrySleep(in retry, in i, in retryCount))
                    {
                        continue;
                    }
                    break;
                }

                FSLogger.InfoC("[END] Updated ImplEntity(Count[%d1], List[%s1])", d1: updateImplEntityList.Count, s1: updateSet);

                // Items keep the input order, except for the entities that were skipped.
                return dataList;
            }
            catch (BusinessDBException dbException)
            {
                // Logs the input size, or -1 for a null list, before handling the exception and
                // returning null.
                FSLogger.ErrorC("[Exception] Updated ImplEntity List Count(%d1)",
                    d1: updateImplEntityList?.Count ?? -1);
                HandleDBException(in dbException);
                return null;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[Exception] Updated ImplEntity List Count(%d1)",
                    d1: updateImplEntityList?.Count ?? -1);
                FSLogger.Exception(e);
                return null;
            }
        }
    }
}
