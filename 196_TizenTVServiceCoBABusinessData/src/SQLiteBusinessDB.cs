/*
 * Stores a tree of entities, their elements and each element's menu items in SQLite tables,
 * reaching each table through a ControlDB<T> wrapper that can also keep an in-memory cache. The
 * first element of an entity is its default element with UID 0: it has no TableElement row and
 * lives in columns of the entity row, and every create, get, update and delete path routes on that
 * UID. Parents keep their children as underscore-separated UID strings such as "3_17_5", edited by
 * GetIndex, InsertUIDToList and RemoveUIDFromList and handed to the sorted reads, next to counts
 * that the create and delete methods raise and lower. The constructor checks the database file
 * first and may delete an oversized one before the wrappers open it. Deletes remove menu items
 * before elements and elements before entities.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BusinessData
{

    /// <summary>
    /// Class for SQLite Business DB interface
    /// </summary>
    /// 
    /// <since_tizen> 5.5 </since_tizen>
    public class SQLiteBusinessDB : IBusinessData
    {
        /// <summary>
        /// UID that marks the default element. That element is stored in the entity row's
        /// elementID, UIJson, elementFocusable, menuItemCount and childMenuItemList columns rather
        /// than in the element table, so any element, menu item list or lookup with this UID is
        /// sent to the entity row instead.
        /// </summary>
        private const int DEFAULT_ELEMENT_UID = 0;
        /// <summary>
        /// One wrapper per table. The constructor builds all three with the same cache flag and
        /// table-creation flag, and LoadAllCache and ClearAllCache switch all three together.
        /// </summary>
        private ControlDB<TableEntity> controlDBEntity = null;
        private ControlDB<TableElement> controlDBElement = null;
        private ControlDB<TableMenuItem> controlDBMenuItem = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        public SQLiteBusinessDB(bool bCache = false)
        {
            FSLogger.InfoC("[START][Cache(%s1)] %s2", s1: bCache ? "T" : "F", s2: CCDB.PATH);

            // The file check runs before any wrapper is built because it may delete an oversized
            // database. Its result forces the wrappers to create their tables when the file is
            // missing, empty, was just deleted, or could not be inspected.
            bool bIsCreateTable = CheckDBFile();

            // CheckTime measures opening each table; each Check call marks the end of one
            // wrapper's setup, and leaving the using block ends the measurement after the third.
            using (CheckTime checkTime = new CheckTime("DBInitialize"))
            {
                controlDBEntity = new ControlDB<TableEntity>(bCache, bIsCreateTable);
                checkTime.Check("STEP");
                controlDBElement = new ControlDB<TableElement>(bCache, bIsCreateTable);
                checkTime.Check("STEP");
                controlDBMenuItem = new ControlDB<TableMenuItem>(bCache, bIsCreateTable);
            }

            // Logs the cache flag, whether table creation was forced, and the database path once
            // all three wrappers exist.
            FSLogger.InfoC("[END][Cache(%s1)] Force CreateTable(%s2) => %s3", s1: bCache ? "T" : "F", s2: bIsCreateTable ? "T" : "F", s3: CCDB.PATH);
        }

        /// <summary>
        /// Calls the static CreateTable of each table type in entity, element, menu item order; the
        /// instance wrappers held in the fields are not used or changed.
        /// </summary>
        private void CreateAllTables()
        {
            ControlDB<TableEntity>.CreateTable();
            ControlDB<TableElement>.CreateTable();
            ControlDB<TableMenuItem>.CreateTable();
            FSLogger.InfoC("All DB Tables are created");
        }

        /// <summary>
        /// Create DB table
        /// </summary>
        /// 
        /// <since_tizen> 6.5 </since_tizen>
        /// 
        /// <param name="tableName">Table name - TableEntity / TableElement /TableMenuItem</param>
        /// 
        public void CreateTables(string tableName)
        {
            // create all table
            if (string.IsNullOrEmpty(tableName))
            {
                CreateAllTables();
            }
            else
            {
                // Names are matched case-sensitively with string.Equals, so only the three exact
                // type names pick a single table. Any other name, such as "tableentity", falls
                // through to the last branch and creates all three tables instead of failing.
                FSLogger.InfoC("DB Table Name(%s1): %s2", s1: tableName, s2: CCDB.PATH);

                if (tableName.Equals("TableEntity"))
                {
                    ControlDB<TableEntity>.CreateTable();
                }
                else if (tableName.Equals("TableElement"))
                {
                    ControlDB<TableElement>.CreateTable();
                }
                else if (tableName.Equals("TableMenuItem"))
                {
                    ControlDB<TableMenuItem>.CreateTable();
                }
                else
                {
                    CreateAllTables();
                }
            }
        }

        /// <summary>
        /// Returns true when the tables must be created: the file is missing or zero bytes long, it
        /// was over its size limit and has been deleted, or any step threw. The limit is 20 MB in
        /// release mode; in develop mode it is 20 MB on Android TV and 5 MB elsewhere. A 6 MB file
        /// in develop mode on a device that is not Android TV is therefore deleted and true is
        /// returned, while a file within its limit returns false and is left in place.
        /// </summary>
        private bool CheckDBFile()
        {
            try
            {
                FileInfo info = new FileInfo(CCDB.PATH);
                // A zero-length file is treated like a missing one, so no size check and no
                // deletion happen for it.
                if (!info.Exists || info.Length == 0)
                {
                    FSLogger.InfoC("DB does not exist: need to create all tables(%s1)", s1: CCDB.PATH);
                    return true;
                }

                bool bReset = false;
                if (FSSystemProperty.IsDevelopMode)
                {
                    // { Android TV < 20Mb , Red Pine, Mobile < 5Mb }
                    if (FSSystemProperty.IsAndroidTV && info.Length > 20 * 1024 * 1024)
                    {
                        bReset = true;
                        FSLogger.ErrorC("AoT Develop Mode(%d1 MB > %d2 MB): %s1", info.Length, 20 * 1024 * 1024, s1: CCDB.PATH);
                    }

                    if (!FSSystemProperty.IsAndroidTV && info.Length > 5 * 1024 * 1024)
                    {
                        bReset = true;
                        FSLogger.ErrorC("Develop Mode(%d1 MB > %d2 MB): %s1", info.Length, 5 * 1024 * 1024, s1: CCDB.PATH);
                    }
                }
                else
                {
                    // Currently Android TV, Red Pine and Mobile have same size limitation by release mode.
                    if (info.Length > 20 * 1024 * 1024)
                    {
                        bReset = true;
                        FSLogger.ErrorC("Release Mode(%d1 MB > %d2 MB): %s1", info.Length, 20 * 1024 * 1024, s1: CCDB.PATH);
                    }
                }

                // The limit was exceeded, so the exception is reported and both files are deleted
                // before the constructor builds the wrappers; the true result then makes the
                // wrappers create their tables again.
                if (bReset)
                {
                    FSLogger.ErrorC("[Exception] [Developmode(%s1)] The DB file size(%d1) is over Max Size(%d2)",
                        info.Length,
                        FSSystemProperty.IsDevelopMode ? 5 * 1024 * 1024 : 20 * 1024 * 1024,
                        s1: FSSystemProperty.IsDevelopMode ? "T" : "F");
                    FSLogger.Exception(new Exception("The DB file size is over Max Size"));
                    RemoveDBFiles();
                }

                // Reached with false when the file exists and is within its limit, so the existing
                // tables are reused.
                FSLogger.InfoC("Finish check DB File: Reset Flag(%s1)", s1: bReset ? "T" : "F");
                return bReset;
            }
            catch (Exception ex)
            {
                // Any failure while reading the file or deleting it is logged and reported as
                // needing table creation.
                FSLogger.Exception(ex);
                return true;
            }
        }

        /// <summary>
        /// Deletes the database file and a journal file under the shared trusted path. File.Delete
        /// does nothing for a file that does not exist, so a missing journal is not an error.
        /// </summary>
        private void RemoveDBFiles()
        {
            string strJournel = DB.PATH_SHARED_TRUSTED + "/sqlite.db-journal";
            File.Delete(CCDB.PATH);
            File.Delete(strJournel);
            FSLogger.ErrorC("Delete DB Files: %s1, %s2", s1: CCDB.PATH, s2: strJournel);
        }

        /// <summary>
        /// Compares two element lists position by position on UID only. A null or empty list on
        /// either side is logged as an error and gives false, so two empty lists are not equal;
        /// lists of different length give false, and lists with the same UIDs in another order,
        /// such as 1,2 against 2,1, give false as well.
        /// </summary>
        private bool CompareTableElementList(List<TableElement> first, List<TableElement> second)
        {
            if (first == null || first.Count == 0)
            {
                FSLogger.ErrorC("[Exception] Invalid First TableElementList(%d1)", first?.Count ?? -1);
                FSLogger.Exception(new Exception("Invalid First TableElementList"));
                return false;
            }
            if (second == null || second.Count == 0)
            {
                FSLogger.ErrorC("[Exception] Invalid Second TableElementList(%d1)", second?.Count ?? -1);
                FSLogger.Exception(new Exception("Invalid Second TableElementList"));
                return false;
            }

            if (first.Count != second.Count)
            {
                FSLogger.InfoC("Count is different: First(%d1), Second(%d2)", first.Count, second.Count);
                return false;
            }

            for (int index = 0; index < first.Count; index++)
            {
                if (first[index].UID != second[index].UID)
                {
                    FSLogger.InfoC("UID is different: Index(%d1), FirstUID(%d2), SecondUID(%d3)", index, first[index].UID, second[index].UID);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check uid exist or not from uid list
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="uidList">array of uid string</param>
        /// <param name="uid">uid for check</param>
        /// 
        public bool IsUIDExist(string uidList, int uid)
        {
            // Matches whole pieces of the underscore-separated list, not substrings: for "3_17_5",
            // uid 17 gives true and uid 1 gives false. A null list gives false, and an empty list
            // splits into a single empty piece that matches no number.
            if (uidList == null)
            {
                FSLogger.InfoC("UID List is NULL: %d1", uid);
                return false;
            }

            string[] list = uidList.Split('_');

            return Array.Exists(list, item => item == uid.ToString());
        }

        /// <summary>
        /// Get index (position) of uidList from uidList
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="uidList">array of uid string</param>
        /// <param name="uid">uid for search</param>
        /// 
        public int GetIndex(string uidList, string uid)
        {
            // Returns a character offset into uidList, not the position of the piece, because
            // InsertUIDToList and RemoveUIDFromList edit the string at that offset. A null list or
            // a missing uid gives -1, and the first piece gives 0.
            if (uidList == null)
            {
                FSLogger.InfoC("UID List is NULL: %s1", s1: uid);
                return -1;
            }

            string[] list = uidList.Split('_');
            int iIndex = Array.FindIndex(list, item => item == uid);
            if (iIndex == -1)
            {
                FSLogger.InfoC("Can not find UID from List: %s1", s1: uid);
                return iIndex;
            }

            // Each earlier piece adds its length plus one for its separator. For "3_17_5" and uid
            // "5", FindIndex gives piece 2 and the result is (1+1)+(2+1) = 5, the offset of "5".
            int iResult = 0;
            for (int index = 0; index < iIndex; index++)
            {
                iResult += list[index].Length + 1;
            }

            return iResult;
        }

        /// <summary>
        /// Insert the uid to uid list for create
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="insertList">uid list for update</param>
        /// <param name="insertIndex">position for insert uid</param>
        /// <param name="insertUID">uid for insert</param>
        /// 
        public string InsertUIDToList(string insertList, int insertIndex, int insertUID)
        {
            // insertIndex is a character offset such as GetIndex returns, and only -1 is rejected
            // here; an offset past the end of the string makes string.Insert throw
            // ArgumentOutOfRangeException.
            if (insertList == null || insertIndex == -1 || insertUID == -1)
            {
                FSLogger.ErrorC("[Exception] Insert List(%s1), Insert Index(%d1), Insert UID(%d2)", insertIndex, insertUID, s1: insertList);
                FSLogger.Exception(new Exception("Failed to insert uid to list: invalid parameters"));
                return null;
            }

            string uidInsert;
            // At offset 0 the separator goes after the new UID, elsewhere before it. For "3_7" and
            // UID 9: offset 0 gives "9_3_7", offset 1 (just after "3") gives "3_9_7", and offset 3
            // (the end) gives "3_7_9".
            if (insertIndex == 0)
            {
                uidInsert = insertUID + "_";
            }
            else
            {
                uidInsert = "_" + insertUID;
            }

            FSLogger.DebugC("[InsertUIDtoList Debug] Insert List(%s1), Insert Index(%d1), Insert UID(%d2), Insert String(%s2)", insertIndex, insertUID, s1: insertList, s2: uidInsert);
           
            return insertList.Insert(insertIndex, uidInsert);
        }

        /// <summary>
        /// Remove the uid from uid list
        /// </summary>
        /// 
        /// <param name="removeList">uid list for update</param>
        /// <param name="removeUID">uid for remove</param>
        /// 
        public string RemoveUIDFromList(string removeList, int removeUID)
        {
            // Returns null when the list is null, the UID is -1, or the UID is not in the list; a
            // caller that assigns the result to a stored list stores that null.
            if (removeList == null || removeUID == -1)
            {
                FSLogger.ErrorC("[Exception] Remove List(%s1), EntityUID(%d1)", removeUID, s1: removeList);
                FSLogger.Exception(new Exception("Failed to remove uid from list: invalid parameters"));
                return null;
            }

            string uid = removeUID.ToString();
            int index = GetIndex(removeList, uid);
            if (index == -1)
            {
                FSLogger.ErrorC("[Exception] Can not find position index of EntityUID(%s1) from List(%s2)", s1: uid, s2: removeList);
                FSLogger.Exception(new Exception("Failed to remove uid from list: Can not find position index"));
                return null;
            }

            string removeString;
            // A piece in the middle or at the end is removed together with the separator before
            // it, which is why index moves back one; the first piece is removed alone and the
            // separator left after it is stripped below. For "3_17_5", removing 17 takes "_17"
            // from offset 1 and leaves "3_5", and removing 3 leaves "_17_5", which becomes "17_5".
            if (index == 0)
            {
                removeString = uid;
            }
            else
            {
                removeString = "_" + uid;
                index--;
            }

            string result = removeList.Remove(index, removeString.Length);
            // Removing the only piece, as in "4", leaves an empty string, which is returned as is
            // rather than as null.
            if (result?.Length > 0 && result[0] == '_')
            {
                result = result.Substring(1);
            }

            FSLogger.DebugC("[RemoveUIDFromList Debug] Before(%s1), After(%s2), EntityUID(%d1)", removeUID, s1: removeList, s2: result);

            return result;
        }

        /// <summary>
        /// Load all data of db file to control db interface
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        public void LoadAllCache(ControlDBHandler handler)
        {
            // Turns on caching in each wrapper, entity first, then element, then menu item, all
            // with the same handler. GetElementListJoinedByTable later checks only the entity
            // wrapper's cache state to choose how it joins.
            using (new CheckTime("[SQLite BusinessDB CheckTime] LoadAllCache"))
            {
                // Enable cache and load all data to control interface
                controlDBEntity.EnableCache(handler);
                controlDBElement.EnableCache(handler);
                controlDBMenuItem.EnableCache(handler);
            }
        }

        /// <summary>
        /// Turns off caching in all three wrappers, in the same order LoadAllCache turned it on.
        /// </summary>
        public void ClearAllCache()
        {
            using (new CheckTime("[SQLite BusinessDB CheckTime] ClearAllCache"))
            {
                // Clear cache in control interface
                controlDBEntity.DisableCache();
                controlDBElement.DisableCache();
                controlDBMenuItem.DisableCache();
            }
        }

        /// <summary>
        /// Get index position of entity.CurrentElement
        /// </summary>
        /// 
        /// <param name="entity">current entity</param>
        /// 
        public int GetCurrentElementIndex(Entity entity)
        {
            // Returns the position of the first slot in Elements that equals CurrentElement under
            // ==. A null entity, null Elements and no match all give 0, the same value as a match
            // in the first slot, so callers cannot tell these cases apart.
            if (entity == null)
            {
                FSLogger.Exception(new Exception("Failed to get current element index: entity is null"));
                return 0;
            }

            if (entity.Elements == null)
            {
                FSLogger.ErrorC("Elements is null: %s1", s1: entity.ID);
                return 0;
            }

            for (int elementIndex = 0; elementIndex < entity.Elements.Length; elementIndex++)
            {
                if (entity.Elements[elementIndex] == entity.CurrentElement)
                {
                    return elementIndex;
                }
            }

            return 0;
        }

        /// <summary>
        /// Checks an in-memory entity against its stored row on ID, visibility and current element
        /// position, stopping at and logging the first difference. string.Compare is
        /// culture-sensitive and treats two nulls as equal. Child entities, elements and menu items
        /// are not part of the comparison.
        /// </summary>
        public bool CompareEntity(Entity sour, TableEntity dest)
        {
            if (sour == null || dest == null)
            {
                FSLogger.ErrorC("[Exception] Entity(sour) or TableEntity(dest) is null: sour.ID(%s1) / dest.componentID(%s2)", s1: sour?.ID, s2: dest?.componentID);
                FSLogger.Exception(new Exception("Entity(sour) or TableEntity(dest) is null"));
                return false;
            }

            if (string.Compare(sour.ID, dest.componentID) != 0)
            {
                FSLogger.ErrorC("DIFF Entity: sour.ID:%s1 != dest.componentID:%s2", s1: sour.ID, s2: dest.componentID);
                return false;
            }

            if (sour.Visible != dest.visible)
            {
                FSLogger.ErrorC("DIFF Entity: sour.Visible:%s1 != dest.visible:%s2", s1: sour.Visible ? "T" : "F", s2: dest.visible ? "T" : "F");
                return false;
            }

            // CreateEntityData stored elementIndex from this same method, so a change of
            // CurrentElement since the row was written shows up as a difference here.
            int index = GetCurrentElementIndex(sour);
            if (index != dest.elementIndex)
            {
                FSLogger.ErrorC("DIFF Entity: index:%d1 != dest.elementIdx:%d2", index, dest.elementIndex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares element ID, UI JSON and focusable flag in that order, stopping at the first
        /// difference. Menu item counts and lists are not compared, and both UI JSON strings are
        /// logged on separate lines when they differ.
        /// </summary>
        public bool CompareElement(Element sour, TableElement dest)
        {
            if (sour == null || dest == null)
            {
                FSLogger.ErrorC("[Exception] Element(sour) or TableElement(dest) is null: sour.ElementID(%s1) / dest.elementID(%s2)", s1: sour?.ElementID, s2: dest?.elementID);
                FSLogger.Exception(new Exception("Element(sour) or TableElement(dest) is null"));
                return false;
            }

            if (string.Compare(sour.ElementID, dest.elementID) != 0)
            {
                FSLogger.ErrorC("DIFF Element: sour.ElementID:%s1 != dest.elementID:%s2", s1: sour.ElementID, s2: dest.elementID);
                return false;
            }

            if (string.Compare(sour.UIJson, dest.UIJson) != 0)
            {
                FSLogger.ErrorC("DIFF Element: sour.UIJson:%s1", s1: sour.UIJson);
                FSLogger.ErrorC("DIFF Element: dest.UIJson:%s1", s1: dest.UIJson);
                return false;
            }

            if (sour.Focusable != dest.elementFocusable)
            {
                FSLogger.ErrorC("DIFF Element: sour.Focusable:%s1 != dest.focusable:%s2", s1: sour.Focusable ? "T" : "F", s2: dest.elementFocusable ? "T" : "F");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares the seven fields that CreateMenuItemData and UpdateMenuItem copy from a
        /// MenuItem: ID, title type, title, title image, enable, visible and voice type. The owning
        /// entity and element UIDs are not compared, and enum values are logged by name through
        /// FSLogger.GetEnumName.
        /// </summary>
        public bool CompareMenuItem(MenuItem sour, TableMenuItem dest)
        {
            if (sour == null || dest == null)
            {
                FSLogger.ErrorC("[Exception] MenuItem(sour) or TableMenuItem(dest) is null: sour.ID(%s1) / dest.menuItemID(%s2)", s1: sour?.ID, s2: dest?.menuItemID);
                FSLogger.Exception(new Exception("MenuItem(sour) or TableMenuItem(dest) is null"));
                return false;
            }

            if (string.Compare(sour.ID, dest.menuItemID) != 0)
            {
                FSLogger.ErrorC("DIFF MenuItem: sour.ID:%s1 != dest.menuItemID:%s2", s1: sour.ID, s2: dest.menuItemID);
                return false;
            }

            if (sour.TitleType != dest.TitleType)
            {
                FSLogger.ErrorC("DIFF MenuItem: sour.TitleType:%s1 != dest.TitleType:%s2", s1: FSLogger.GetEnumName(sour.TitleType), s2: FSLogger.GetEnumName(dest.TitleType));
                return false;
            }

            if (string.Compare(sour.Title, dest.Title) != 0)
            {
                FSLogger.ErrorC("DIFF MenuItem: sour.Title:%s1 != dest.Title:%s2", s1: sour.Title, s2: dest.Title);
                return false;
            }

            if (string.Compare(sour.TitleImage, dest.TitleImage) != 0)
            {
                FSLogger.ErrorC("DIFF MenuItem: sour.TitleImage:%s1 != dest.TitleImage:%s2", s1: sour.TitleImage, s2: dest.TitleImage);
                return false;
            }

            if (sour.Enable != dest.enable)
            {
                FSLogger.ErrorC("DIFF MenuItem: sour.Enable:%s1 != dest.enable:%s2", s1: sour.Enable ? "T" : "F", s2: dest.enable ? "T" : "F");
                return false;
            }

            if (sour.Visible != dest.visible)
            {
                FSLogger.ErrorC("DIFF MenuItem: sour.Visible:%s1 != dest.visible:%s2", s1: sour.Visible ? "T" : "F", s2: dest.visible ? "T" : "F");
                return false;
            }

            if (sour.VoiceType != dest.VoiceType)
            {
                FSLogger.ErrorC("DIFF MenuItem: sour.VoiceType:%s1 != dest.VoiceType:%s2", s1: FSLogger.GetEnumName(sour.VoiceType), s2: FSLogger.GetEnumName(dest.VoiceType));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Create new entity data to alloc new memory
        /// </summary>
        /// 
        /// <since_tizen> 6.5 </since_tizen>
        /// 
        /// <param name="parentUID">uid of parent entitydata</param>
        /// <param name="entity">new entity ITF</param>
        /// 
        public TableEntity CreateEntityData(ControlDBHandler handler, int parentUID, Entity entity)
        {
            if (entity == null)
            {
                FSLogger.ErrorC("[Exception] entity is null: ParentUID(%d1), ID(%s1)", parentUID, s1: entity?.ID);
                FSLogger.Exception(new Exception("Failed to create EntityData: entity is null"));
                return null;
            }

            // The new row starts with no elements: elementCount 0 and every default-element column
            // empty, so the first CreateElementData call on it fills the default element.
            // elementIndex is still taken from CurrentElement's position in the runtime entity,
            // and the parent's childEntityList is not changed here.
            var newEntity = new TableEntity
            {
                componentID = entity.ID,
                parentUID = parentUID,
                visible = entity.Visible,
                childEntityList = null,
                childElementList = null,
                elementCount = 0,
                elementIndex = GetCurrentElementIndex(entity),
                elementID = null,
                UIJson = null,
                elementFocusable = false,
                menuItemCount = 0,
                childMenuItemList = null,
            };

            // Only a null result counts as failure. The method returns the object itself, and
            // CreateEntity reads the UID from that object rather than from this value.
            int? uid = controlDBEntity.Alloc(handler, newEntity);
            if (uid == null)
            {
                FSLogger.ErrorC("[Exception] Failed to alloc entity data: ParentUID(%d1), ID(%s1)", parentUID, s1: entity?.ID);
                FSLogger.Exception(new Exception("Failed to alloc entity data"));
                return null;
            }
            return newEntity;
        }

        /// <summary>
        /// Returns the new entity's UID, or -1 when the entity was null or allocation failed.
        /// </summary>
        public int CreateEntity(ControlDBHandler handler, int parentUID, Entity entity)
        {
            TableEntity dbEntity = CreateEntityData(handler, parentUID, entity);
            if (dbEntity == null)
            {
                FSLogger.ErrorC("[Exception] Failed to create new db entity: ParentUID(%d1), ID(%s1)", parentUID, s1: entity?.ID);
                FSLogger.Exception(new Exception("Failed to create new db entity"));
                return -1;
            }

            return dbEntity.UID;
        }

        /// <summary>
        /// Update entity data
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="updateEntity">tableentity for update</param>
        /// 
        public void UpdateEntity(ControlDBHandler handler, TableEntity updateEntity)
        {
            // Writes the whole row through the entity wrapper; a null row is logged and ignored.
            if (updateEntity == null)
            {
                FSLogger.Exception(new Exception("[UpdateEntity Exception] Failed to update entity: TableEntity is null"));
                return;
            }

            controlDBEntity.Update(handler, updateEntity);
        }

        /// <summary>
        /// Takes entityDataID out of its parent's childEntityList and saves the parent. It reads
        /// the child row to find parentUID, so it must run before that row is deleted. A missing
        /// child row, a parentUID of 0 or less, a missing parent row, or a parent with a null list
        /// leaves everything unchanged.
        /// </summary>
        private void RemoveEntityChildList(ControlDBHandler handler, int entityDataID)
        {
            TableEntity cEntity = GetEntity(handler, entityDataID);
            if (cEntity?.parentUID > 0)
            {
                TableEntity pEntity = GetEntity(handler, cEntity.parentUID);
                if (pEntity?.childEntityList != null)
                {
                    pEntity.childEntityList = RemoveUIDFromList(pEntity.childEntityList, entityDataID);
                    UpdateEntity(handler, pEntity);
                }
            }
        }

        /// <summary>
        /// Delete entity
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="entityDataID">uid of tableentity</param>
        /// 
        public void DeleteEntity(ControlDBHandler handler, int entityDataID, bool updateChildEntityList = false)
        {
            // update parent's child entity list
            if (updateChildEntityList)
            {
                // Runs before the deletes below because it needs the entity row they remove.
                RemoveEntityChildList(handler, entityDataID);
            }

            // Menu items and elements are deleted by their entityUID column, then the entity row
            // itself. Only rows that belong to this entity are removed; entities named in its
            // childEntityList are not deleted here.
            controlDBMenuItem.Delete(handler, "entityUID", entityDataID);
            controlDBElement.Delete(handler, "entityUID", entityDataID);
            controlDBEntity.Delete(handler, entityDataID);
        }

        /// <summary>
        /// Delete entity list
        /// </summary>
        /// 
        /// <since_tizen> 6.5 </since_tizen>
        /// 
        /// <param name="entityUIDList">uid list of tableentity</param>
        /// 
        public void DeleteEntityList(ControlDBHandler handler, List<int> entityUIDList, bool updateChildEntityList = false)
        {
            // A null or empty list is logged and nothing is deleted.
            if (entityUIDList == null || entityUIDList.Count == 0)
            {
                FSLogger.ErrorC("Entity UID List is empty", entityUIDList?.Count ?? -1, s1: updateChildEntityList ? "T" : "F");
                return;
            }

            // The UIDs are joined with ", " for the DeleteList calls, so [4, 9, 12] becomes "4, 9,
            // 12"; this differs from the underscore-separated lists stored in rows.
            string entityUIDString = null;
            foreach (int uid in entityUIDList)
            {
                if (entityUIDString == null)
                {
                    entityUIDString = uid.ToString();
                }
                else
                {
                    entityUIDString += string.Format(", {0}", uid);
                }

                // update parent's child entity list
                if (updateChildEntityList)
                {
                    // Each parent list is updated inside the loop while every row still exists;
                    // the three batch deletes run only after the loop.
                    RemoveEntityChildList(handler, uid);
                }
            }

            FSLogger.DebugC("Entity List(%s1)", s1: entityUIDString);
            controlDBMenuItem.DeleteList(handler, "entityUID", entityUIDString);
            controlDBElement.DeleteList(handler, "entityUID", entityUIDString);
            // Entity rows go last and are matched on UID, while menu items and elements are
            // matched on entityUID.
            controlDBEntity.DeleteList(handler, "UID", entityUIDString);
        }

        /// <summary>
        /// Get entity data
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="entityDataID">uid of tableentity</param>
        /// 
        public TableEntity GetEntity(ControlDBHandler handler, int entityDataID)
        {
            // Returns what the entity wrapper returns for this UID; methods in this class treat
            // null as a missing entity.
            return controlDBEntity.Get(handler, entityDataID);
        }

        /// <summary>
        /// Get all entity list
        /// </summary>
        /// 
        /// <since_tizen> 6.5 </since_tizen>
        /// 
        public List<TableEntity> GetEntityList(ControlDBHandler handler)
        {
            // Calls List with an empty column name and 0, the same form used for the whole-table
            // reads of elements and menu items.
            return controlDBEntity.List(handler, string.Empty, 0);
        }

        /// <summary>
        /// Get entity list by component id
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="entityDataID">component id of tableentity</param>
        /// 
        public List<TableEntity> GetEntityList(ControlDBHandler handler, string entityDataID)
        {
            // The parameter holds a component ID, not a UID, and every row whose componentID
            // matches is returned.
            return controlDBEntity.List(handler, "componentID", entityDataID);
        }

        /// <summary>
        /// Get entity list that has the parent uid
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="parentDataID">uid of parent tableentity</param>
        /// 
        public List<TableEntity> GetSiblingEntityListOfParent(ControlDBHandler handler, int parentDataID)
        {
            // Returns the entities whose parentUID column equals parentDataID, in the order the
            // wrapper lists them; the sorted variants below use the parent's childEntityList
            // instead.
            return controlDBEntity.List(handler, "parentUID", parentDataID);
        }

        /// <summary>
        /// Get uid list of sibling entity
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="parentDataID">uid of parent tableentity</param>
        /// 
        public string GetSiblingEntityList(ControlDBHandler handler, int parentDataID)
        {
            // Reads childEntityList from the parent row, the same lookup GetChildEntityList makes;
            // null when the row is missing or holds no list.
            TableEntity dbEntity = GetEntity(handler, parentDataID);
            return dbEntity?.childEntityList;
        }

        /// <summary>
        /// Get uid list of child entity
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="entityDataID">uid of tableentity</param>
        /// 
        public string GetChildEntityList(ControlDBHandler handler, int entityDataID)
        {
            TableEntity dbEntity = GetEntity(handler, entityDataID);
            return dbEntity?.childEntityList;
        }

        /// <summary>
        /// Get sorted uid list of sibling entity
        /// </summary>
        /// 
        /// <since_tizen> 6.5 </since_tizen>
        /// 
        /// <param name="parentDataID">uid of parent tableentity</param>
        /// 
        public List<TableEntity> GetSortedSiblingEntityList(ControlDBHandler handler, int parentDataID)
        {
            // Siblings under a parent are that parent's children, so this delegates directly.
            return GetSortedChildEntityList(handler, parentDataID);
        }

        /// <summary>
        /// Get sorted uid list of child entity
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="entityDataID">uid of parent tableentity</param>
        /// 
        public List<TableEntity> GetSortedChildEntityList(ControlDBHandler handler, int entityDataID)
        {
            // A missing row or null child list gives an empty list without a query; otherwise the
            // rows with this parentUID are requested from SortedList together with the stored UID
            // string.
            string uidList = GetChildEntityList(handler, entityDataID);
            if (uidList == null)
            {
                return new List<TableEntity>();
            }

            return controlDBEntity.SortedList(handler, "parentUID", entityDataID, uidList);
        }

        /// <summary>
        /// Get rangesorted uid list of sibling entity
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="start">startindex</param> 
        /// <param name="count">count</param>
        /// <param name="parentDataID">uid of parent tableentity</param>
        /// 
        public List<TableEntity> GetRangeSortedSiblingEntityList(ControlDBHandler handler, int start, int count, int parentDataID)
        {
            // Same delegation as GetSortedSiblingEntityList, with start and count passed through
            // unchanged.
            return GetRangeSortedChildEntityList(handler, start, count, parentDataID);
        }

        /// <summary>
        /// Get rangesorted uid list of child entity
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="start">startindex</param>
        /// <param name="count">count</param>
        /// <param name="entityDataID">uid of parent tableentity</param>
        /// 
        public List<TableEntity> GetRangeSortedChildEntityList(ControlDBHandler handler, int start, int count, int entityDataID)
        {
            // Unlike GetSortedChildEntityList, no parentUID filter is passed: RangeSortedList gets
            // only start, count and the stored UID string. A missing row or null list gives an
            // empty list.
            string strList = GetChildEntityList(handler, entityDataID);
            if (strList == null)
            {
                return new List<TableEntity>();
            }

            return controlDBEntity.RangeSortedList(handler, start, count, strList);
        }

        /// <summary>
        /// Create new element data to alloc new memory
        /// </summary>
        /// 
        /// <since_tizen> 6.5 </since_tizen>
        /// 
        /// <param name="dbEntity">tableentity </param>
        /// <param name="element">runtime element</param>
        /// 
        public TableElement CreateElementData(ControlDBHandler handler, TableEntity dbEntity, Element element)
        {
            // A null element is checked first and logged with the entity UID if there is one; a
            // null entity is checked next. Both return null, which CreateElement turns into -1.
            if (element == null)
            {
                FSLogger.ErrorC("[Exception] element is null: EntityUID(%d1)", dbEntity?.UID ?? -1);
                FSLogger.Exception(new Exception("Failed to create ElementData: element is null"));
                return null;
            }

            if (dbEntity == null)
            {
                FSLogger.ErrorC("[Exception] entity is null: EntityUID(%d1), ElementID(%s1)", dbEntity?.UID ?? -1, s1: element.ElementID);
                FSLogger.Exception(new Exception("Failed to create ElementData: entity is null"));
                return null;
            }

            int uid = dbEntity.UID;
            TableElement newElement;

            // The first element of an entity becomes its default element: its fields are written
            // into the entity row and no element row is allocated, so the returned object has UID
            // 0. Later elements get rows of their own. The first call on a new entity raises
            // elementCount from 0 to 1 and returns UID 0; the second allocates a row and raises it
            // to 2.
            if (dbEntity.elementCount == 0)
            {
                dbEntity.elementID = element.ElementID;
                dbEntity.UIJson = element.UIJson;
                dbEntity.elementFocusable = element.Focusable;
                // A new default element starts with no menu items, which clears any list left in
                // the entity row.
                dbEntity.menuItemCount = 0;
                dbEntity.childMenuItemList = null;

                newElement = GetDefaultElement(dbEntity);
            }
            else
            {
                newElement = new TableElement
                {
                    entityUID = uid,
                    elementID = element.ElementID,
                    UIJson = element.UIJson,
                    elementFocusable = element.Focusable,
                    menuItemCount = 0,
                    childMenuItemList = null,
                };

                // The UID from Alloc is stored on the object so that CreateElement can return it.
                newElement.UID = controlDBElement.Alloc(handler, newElement);
            }

            // The count is raised and the entity saved in both branches, so the caller's dbEntity
            // object shows the new count too. childElementList is not extended here.
            dbEntity.elementCount++;
            controlDBEntity.Update(handler, dbEntity);

            return newElement;
        }

        /// <summary>
        /// Returns the new element's UID; 0 is a valid result meaning the default element, and -1
        /// signals failure.
        /// </summary>
        public int CreateElement(ControlDBHandler handler, TableEntity dbEntity, Element element)
        {
            TableElement dbElement = CreateElementData(handler, dbEntity, element);
            if (dbElement == null)
            {
                FSLogger.ErrorC("[Exception] Failed to create new db element: EntityUID(%d1), ElementID(%s1)", dbEntity?.UID ?? -1, s1: element?.ElementID);
                FSLogger.Exception(new Exception("Failed to create new db element"));
                return -1;
            }

            return dbElement.UID;
        }

        /// <summary>
        /// Update element data
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="updateElement">tableelement</param>
        /// 
        public void UpdateElement(ControlDBHandler handler, TableElement updateElement)
        {
            if (updateElement == null)
            {
                FSLogger.Exception(new Exception("[UpdateElement Exception] Failed to update element: TableElement is null"));
                return;
            }

            // A default element has no row of its own, so its fields, including menu item count
            // and list, are copied into the entity row fetched fresh here. A caller already
            // holding that entity object should use the overload that takes it, so that the object
            // it holds carries the same values.
            if (updateElement.UID == DEFAULT_ELEMENT_UID)
            {
                // update entity data
                TableEntity cEntity = GetEntity(handler, updateElement.entityUID);
                if (cEntity == null)
                {
                    FSLogger.ErrorC("[Exception] entity is null: EntityUID(%d1), ElementUID(%d2), ElementID(%s1)", updateElement.entityUID, DEFAULT_ELEMENT_UID, s1: updateElement.elementID);
                    FSLogger.Exception(new Exception("[UpdateElement Exception] entity is null"));
                    return;
                }

                cEntity.elementID = updateElement.elementID;
                cEntity.UIJson = updateElement.UIJson;
                cEntity.elementFocusable = updateElement.elementFocusable;
                cEntity.menuItemCount = updateElement.menuItemCount;
                cEntity.childMenuItemList = updateElement.childMenuItemList;
                controlDBEntity.Update(handler, cEntity);
            }
            else
            {
                // Any other element is written to its own row in the element table.
                controlDBElement.Update(handler, updateElement);
            }
        }

        /// <summary>
        /// Same routing as the overload above, but a default element's fields go into the passed
        /// entity object instead of a fetched one. That object must be the element's owning entity;
        /// its UID is not checked against entityUID here.
        /// </summary>
        public void UpdateElement(ControlDBHandler handler, TableEntity updateEntity, TableElement updateElement)
        {
            if (updateElement == null)
            {
                FSLogger.Exception(new Exception("[UpdateElement Exception] Failed to update element: TableElement is null"));
                return;
            }

            if (updateElement.UID == DEFAULT_ELEMENT_UID)
            {
                // update entity data
                if (updateEntity == null)
                {
                    FSLogger.ErrorC("[Exception] entity is null: EntityUID(%d1), ElementUID(%d2), ElementID(%s1)", updateElement.entityUID, DEFAULT_ELEMENT_UID, s1: updateElement.elementID);
                    FSLogger.Exception(new Exception("[UpdateElement Exception] update entity is null"));
                    return;
                }

                updateEntity.elementID = updateElement.elementID;
                updateEntity.UIJson = updateElement.UIJson;
                updateEntity.elementFocusable = updateElement.elementFocusable;
                updateEntity.menuItemCount = updateElement.menuItemCount;
                updateEntity.childMenuItemList = updateElement.childMenuItemList;

                controlDBEntity.Update(handler, updateEntity);
            }
            else
            {
                controlDBElement.Update(handler, updateElement);
            }
        }

        /// <summary>
        /// Copies the ID, UI JSON and focusable flag from the runtime element into the stored one
        /// and saves it through the routing overload; menu item count and list are left as they
        /// are.
        /// </summary>
        public void UpdateElement(ControlDBHandler handler, TableElement updateElement, Element newElement)
        {
            if (updateElement == null || newElement == null)
            {
                FSLogger.ErrorC("[Exception] Failed to update element: TableElementID(%s1), ElementID(%s2)", s1: updateElement?.elementID, s2: newElement?.ElementID);
                FSLogger.Exception(new Exception("[UpdateElement Exception] Failed to update element: TableElement or Element is null"));
                return;
            }

            updateElement.elementID = newElement.ElementID;
            updateElement.UIJson = newElement.UIJson;
            updateElement.elementFocusable = newElement.Focusable;

            UpdateElement(handler, updateElement);
        }

        /// <summary>
        /// Same copy as the overload above, then saved through the overload that writes a default
        /// element into the given entity.
        /// </summary>
        public void UpdateElement(ControlDBHandler handler, TableEntity updateEntity, TableElement updateElement, Element newElement)
        {
            if (updateElement == null || newElement == null)
            {
                FSLogger.ErrorC("[Exception] Failed to update element: TableElementID(%s1), ElementID(%s2)", s1: updateElement?.elementID, s2: newElement?.ElementID);
                FSLogger.Exception(new Exception("[UpdateElement Exception] Failed to update element: TableElement or Element is null"));
                return;
            }

            updateElement.elementID = newElement.ElementID;
            updateElement.UIJson = newElement.UIJson;
            updateElement.elementFocusable = newElement.Focusable;

            UpdateElement(handler, updateEntity, updateElement);
        }

        /// <summary>
        /// Delete element
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="entityDataID">uid of entitydata</param>
        /// <param name="dbElement">tableelement</param>
        /// <param name="updateElementList">whether update element list(default is true)</param>
        /// 
        public void DeleteElement(ControlDBHandler handler, int entityDataID, TableElement dbElement, bool updateElementList = true)
        {
            // Checks the element, looks up the owning entity row by UID and hands both to the
            // entity-based overload, which does the work.
            if (dbElement == null)
            {
                FSLogger.ErrorC("[Exception] DBElement is null: EntityUID(%d1), UpdateElementList(%s1)", entityDataID, s1: updateElementList ? "T" : "F");
                FSLogger.Exception(new Exception("[DeleteElement Exception] DBElement is null"));
                return;
            }

            TableEntity dbEntity = GetEntity(handler, entityDataID);
            if (dbEntity == null)
            {
                FSLogger.ErrorC("[Exception] DBEntity is null: EntityUID(%d1), ElementUID(%d2), UpdateElementList(%s1)", entityDataID, dbElement.UID, s1: updateElementList ? "T" : "F");
                FSLogger.Exception(new Exception("[DeleteElement Exception] DBEntity is null"));
                return;
            }

            DeleteElement(handler, dbEntity, dbElement, updateElementList);
        }

        /// <summary>
        /// Removes an element's menu items and then the element; with updateElementList it also
        /// lowers elementCount and takes the UID out of childElementList. Deleting the default
        /// element only empties its columns in the entity row, and no other element moves into its
        /// place.
        /// </summary>
        public void DeleteElement(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, bool updateElementList = true)
        {
            if (dbEntity == null)
            {
                FSLogger.ErrorC("[Exception] DBEntity is null: ElementUID(%d1), UpdateElementList(%s1)", dbElement?.UID ?? -1, s1: updateElementList ? "T" : "F");
                FSLogger.Exception(new Exception("[DeleteElement Exception] DBEntity is null"));
                return;
            }

            int entityDataID = dbEntity.UID;

            if (dbElement == null)
            {
                FSLogger.ErrorC("[Exception] DBElement is null: EntityUID(%d1), UpdateElementList(%s1)", entityDataID, s1: updateElementList ? "T" : "F");
                FSLogger.Exception(new Exception("[DeleteElement Exception] DBElement is null"));
                return;
            }

            // delete all menu items of element
            DeleteAllMenuItemsOfElement(handler, dbEntity, dbElement, false);

            // The menu items were removed just above with updateMenuItemList false, so the
            // element's menu fields were not written separately; for the default element they are
            // cleared here together with its other columns.
            if (dbElement.UID == DEFAULT_ELEMENT_UID)
            {
                dbEntity.elementID = null;
                dbEntity.UIJson = null;
                dbEntity.elementFocusable = false;
                dbEntity.menuItemCount = 0;
                dbEntity.childMenuItemList = null;

                // Without updateElementList this is the only write of the cleared columns; with
                // it, the single Update at the end saves them together with the new count.
                if (!updateElementList)
                {
                    controlDBEntity.Update(handler, dbEntity);
                }
            }
            else
            {
                // With updateElementList false for a row-backed element, the entity row is not
                // written, so its count and child list still name the deleted row.
                controlDBElement.Delete(handler, dbElement.UID);
            }

            if (updateElementList)
            {
                dbEntity.elementCount--;
                // A count that would drop below 0, for example when deleting from an entity
                // already at 0, is logged and clamped to 0.
                if (dbEntity.elementCount < 0)
                {
                    FSLogger.ErrorC("[Exception] Invalid ElementCount(%d1), EntityUID(%d2), ElementUID(%d3), UpdateElementList(%s1)", dbEntity.elementCount, entityDataID, dbElement.UID, s1: updateElementList ? "T" : "F");
                    FSLogger.Exception(new Exception("[DeleteElement Exception] Invalid Element Count"));
                    dbEntity.elementCount = 0;
                }

                // The default element is never in childElementList, so only row-backed elements
                // are removed from it.
                if (dbElement.UID != DEFAULT_ELEMENT_UID)
                {
                    dbEntity.childElementList = RemoveUIDFromList(dbEntity.childElementList, dbElement.UID);
                }
                controlDBEntity.Update(handler, dbEntity);
            }
        }

        /// <summary>
        /// Delete all elements of entity
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="entityDataID">uid of entitydata</param>
        /// 
        public void DeleteAllElements(ControlDBHandler handler, int entityDataID, bool updateElementList = true)
        {
            // Looks up the entity row by UID and delegates; a missing row is logged and nothing is
            // deleted.
            TableEntity dbEntity = GetEntity(handler, entityDataID);
            if (dbEntity == null)
            {
                FSLogger.ErrorC("[Exception] DBEntity is null: EntityUID(%d1), UpdateElementList(%s1)", entityDataID, s1: updateElementList ? "T" : "F");
                FSLogger.Exception(new Exception("[DeleteAllElements Exception] DBEntity is null"));
                return;
            }

            DeleteAllElements(handler, dbEntity, updateElementList);
        }

        /// <summary>
        /// Deletes every menu item and element row of the entity, empties the default element's
        /// columns and saves the entity once. With updateElementList the count, current index and
        /// child list are reset as well; without it they keep their old values.
        /// </summary>
        public void DeleteAllElements(ControlDBHandler handler, TableEntity dbEntity, bool updateElementList = true)
        {
            if (dbEntity == null)
            {
                FSLogger.ErrorC("[Exception] DBEntity is null: UpdateElementList(%s1)", s1: updateElementList ? "T" : "F");
                FSLogger.Exception(new Exception("[DeleteAllElements Exception] DBEntity is null"));
                return;
            }

            // delete all menu item
            DeleteAllMenuItems(handler, dbEntity, false);

            // delete all element except default element (UID = 0)
            controlDBElement.Delete(handler, "entityUID", dbEntity.UID);

            dbEntity.elementID = null;
            dbEntity.UIJson = null;
            dbEntity.elementFocusable = false;
            dbEntity.menuItemCount = 0;
            dbEntity.childMenuItemList = null;

            if (updateElementList)
            {
                dbEntity.elementCount = 0;
                dbEntity.elementIndex = 0;
                dbEntity.childElementList = null;
            }

            controlDBEntity.Update(handler, dbEntity);
        }

        /// <summary>
        /// Get element data
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="entityDataID">uid of entitydata</param>
        /// <param name="elementDataID">uid of tableelement</param> 
        /// 
        public TableElement GetElement(ControlDBHandler handler, int entityDataID, int elementDataID)
        {
            // UID 0 builds a default element from the entity row; any other UID is looked up
            // directly in the element table, and entityDataID is then not used.
            if (elementDataID == DEFAULT_ELEMENT_UID)
            {
                return GetDefaultElement(controlDBEntity.Get(handler, entityDataID));
            }
            else
            {
                return controlDBElement.Get(handler, elementDataID);
            }
        }

        /// <summary>
        /// Same as the overload above but builds the default element from the passed entity object
        /// without a lookup.
        /// </summary>
        public TableElement GetElement(ControlDBHandler handler, TableEntity dbEntity, int elementDataID)
        {
            if (elementDataID == DEFAULT_ELEMENT_UID)
            {
                return GetDefaultElement(dbEntity);
            }
            else
            {
                return controlDBElement.Get(handler, elementDataID);
            }
        }

        /// <summary>
        /// Builds a new TableElement with UID 0 from the entity's default-element columns. Changes
        /// to it reach the entity only when it is passed to UpdateElement, DeleteMenuItem or a
        /// similar method that routes UID 0 back to the entity row. dbEntity must not be null, as
        /// it is dereferenced without a check.
        /// </summary>
        public TableElement GetDefaultElement(TableEntity dbEntity)
        {
            TableElement tableElement = new TableElement
            {
                entityUID = dbEntity.UID,
                elementID = dbEntity.elementID,
                UIJson = dbEntity.UIJson,
                elementFocusable = dbEntity.elementFocusable,
                menuItemCount = dbEntity.menuItemCount,
                childMenuItemList = dbEntity.childMenuItemList,
                UID = DEFAULT_ELEMENT_UID,
            };

            return tableElement;
        }

        /// <summary>
        /// Get all element list
        /// </summary>
        /// 
        /// <since_tizen> 6.5 </since_tizen>
        /// 
        public List<TableElement> GetElementList(ControlDBHandler handler)
        {
            return controlDBElement.List(handler, string.Empty, 0);
        }

        /// <summary>
        /// Get element list of entity
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="entityDataID">uid of entitydata</param>
        /// 
        public List<TableElement> GetElementListOfEntity(ControlDBHandler handler, int entityDataID)
        {
            // Looks up the entity row by UID and delegates; a missing row gives an empty list.
            TableEntity dbEntity = GetEntity(handler, entityDataID);
            if (dbEntity == null)
            {
                FSLogger.ErrorC("[Exception] DBEntity is null: EntityUID(%d1)", entityDataID);
                FSLogger.Exception(new Exception("[GetElementListOfEntity Exception] DBEntity is null"));
                return new List<TableElement>();
            }

            return GetElementListOfEntity(handler, dbEntity);
        }

        /// <summary>
        /// Returns the default element first and then the element rows in the order the wrapper
        /// lists them. The stored count must equal the row count plus one: with elementCount 3 and
        /// two rows both rows are appended, but with one row the mismatch is logged and only the
        /// default element is returned.
        /// </summary>
        public List<TableElement> GetElementListOfEntity(ControlDBHandler handler, TableEntity dbEntity)
        {
            List<TableElement> list = new List<TableElement>();
            if (dbEntity == null)
            {
                FSLogger.Exception(new Exception("[GetElementListOfEntity Exception] DBEntity is null"));
                return list;
            }

            int entityDataID = dbEntity.UID;
            // elementCount 0 means the entity has no default element either, so the list stays
            // empty.
            if (dbEntity.elementCount == 0)
            {
                FSLogger.InfoC("[GetElementListOfEntity Info] There is no elements of EntityUID(%d1)", entityDataID);
                return list;
            }

            // get default element
            list.Add(GetDefaultElement(dbEntity));

            if (dbEntity.elementCount > 1)
            {
                // get child element list
                List<TableElement> childList = controlDBElement.List(handler, "entityUID", entityDataID);
                if (childList == null || (dbEntity.elementCount != (childList.Count + 1)))
                {
                    FSLogger.ErrorC("[Exception] EntityUID(%d1): ElementCount(%d2) != ListCount(%d3)", entityDataID, dbEntity.elementCount, childList?.Count + 1 ?? -1);
                    FSLogger.Exception(new Exception("[GetElementListOfEntity Exception] Element List is invalid or list count is not matched"));
                    return list;
                }

                // join default element and child element to return list
                list.AddRange(childList);
            }

            return list;
        }

        /// <summary>
        /// Returns the entity's stored element UID string, which names only row-backed elements;
        /// null for a missing entity.
        /// </summary>
        internal string GetChildElementList(ControlDBHandler handler, int entityDataID)
        {
            TableEntity dbEntity = GetEntity(handler, entityDataID);
            return dbEntity?.childElementList;
        }

        /// <summary>
        /// Get sorted child element list
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="entityDataID">uid of entitydata</param>
        /// 
        public List<TableElement> GetSortedChildElementList(ControlDBHandler handler, int entityDataID)
        {
            TableEntity dbEntity = GetEntity(handler, entityDataID);
            if (dbEntity == null)
            {
                FSLogger.ErrorC("[GetSortedChildElementList Exception] DB Entity is null: EntityUID(%d1)", entityDataID);
                return new List<TableElement>();
            }

            return GetSortedChildElementList(handler, dbEntity);
        }

        /// <summary>
        /// Like GetElementListOfEntity, but the rows come from SortedList with the stored
        /// childElementList and no count check is made. elementCount 0 gives an empty list, and a
        /// null child list with elementCount above 1 gives only the default element.
        /// </summary>
        public List<TableElement> GetSortedChildElementList(ControlDBHandler handler, TableEntity dbEntity)
        {
            List<TableElement> list = new List<TableElement>();
            if (dbEntity == null)
            {
                FSLogger.ErrorC("[GetSortedChildElementList Exception] DB Entity is null");
                return list;
            }
            int entityDataID = dbEntity.UID;

            if (dbEntity.elementCount == 0)
            {
                return list;
            }

            // default element
            list.Add(GetDefaultElement(dbEntity));

            if (dbEntity.elementCount > 1)
            {
                if (dbEntity.childElementList == null)
                {
                    FSLogger.ErrorC("[GetSortedChildElementList Exception] Child Element List is null: Element Count(%d1), EntityUID(%d2)", dbEntity.elementCount, entityDataID);
                    return list;
                }

                // get child element list
                list.AddRange(controlDBElement.SortedList(handler, "entityUID", entityDataID, dbEntity.childElementList));
            }

            return list;
        }

        /// <summary>
        /// Get element list of sibling entities
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="entityDataID">uid of parent entitydata</param>
        /// 
        public List<TableElement> GetElementListJoinedByTable(ControlDBHandler handler, int entityDataID)
        {
            // Returns a default element for each child of entityDataID, in the order the children
            // are listed and even for children whose elementCount is 0, followed by the joined
            // element rows.
            List<TableElement> list = new List<TableElement>();

            List<TableEntity> entityList = GetSiblingEntityListOfParent(handler, entityDataID);
            // A parent with no children, or a null list from the wrapper, is logged and gives an
            // empty list.
            if (entityList == null || entityList.Count == 0)
            {
                FSLogger.ErrorC("[GetElementListJoinedByTable Error] EntityID(%d1)", entityDataID);
                return list;
            }

            string entityUIDList = null;
            foreach (TableEntity iTableEntity in entityList)
            {
                // These default elements are added to list, and the JoinList result is appended
                // after them.
                list.Add(GetDefaultElement(iTableEntity));

                if (entityUIDList == null)
                {
                    // entityUIDList starts as null, and appending a string to null yields just
                    // that string, so children 4, 9 and 12 give "4_9_12".
                    entityUIDList += iTableEntity.UID.ToString();
                }
                else
                {
                    entityUIDList += "_" + iTableEntity.UID.ToString();
                }
            }

            List<TableElement> joinedList;
            // Only the entity wrapper's cache state chooses the join: with a cache, the element
            // wrapper joins on the child UID string; without one, it joins against TableEntity on
            // parentUID.
            if (controlDBEntity.HasCache())
            {
                joinedList = controlDBElement.JoinList(handler, entityUIDList);
            }
            else
            {
                joinedList = controlDBElement.JoinList(handler, "TableEntity", "parentUID", entityDataID);
            }

            // A null join result leaves just the default elements.
            if (joinedList != null)
            {
                list.AddRange(joinedList);
            }

            return list;
        }

        /// <summary>
        /// Create new menuitem data to alloc new memory
        /// </summary>
        /// 
        /// <since_tizen> 6.5 </since_tizen>
        /// 
        /// <param name="entityDataID">uid of entitydata</param>
        /// <param name="elementDataID">uid of tableelement</param>
        /// <param name="menuItem">runtime menuitem</param>
        /// 
        public TableMenuItem CreateMenuItemData(ControlDBHandler handler, int entityDataID, int elementDataID, MenuItem menuItem)
        {
            // Allocates a menu item row keyed by entity and element UID; the element's
            // menuItemCount and childMenuItemList are not updated here. For a default element
            // elementDataID is 0, so entityUID is what separates its rows from other entities'
            // default-element items.
            if (menuItem == null)
            {
                FSLogger.ErrorC("[Exception] Failed to create new menuitem data: EntityUID(%d1), ElementUID(%d2)", entityDataID, elementDataID);
                FSLogger.Exception(new Exception("[CreateMenuItemData Exception] Failed to create new menuitem data"));
                return null;
            }

            var newMenuItem = new TableMenuItem
            {
                entityUID = entityDataID,
                elementUID = elementDataID,
                menuItemID = menuItem.ID,
                TitleType = menuItem.TitleType,
                Title = menuItem.Title,
                TitleImage = menuItem.TitleImage,
                enable = menuItem.Enable,
                visible = menuItem.Visible,
                VoiceType = menuItem.VoiceType,
            };

            // Only a null result counts as failure; the object itself is returned, and
            // CreateMenuItem reads its UID.
            int? uid = controlDBMenuItem.Alloc(handler, newMenuItem);
            if (uid == null)
            {
                FSLogger.ErrorC("[Exception] Failed to alloc menuitem data: EntityUID(%d1), ElementUID(%d2)", entityDataID, elementDataID);
                FSLogger.Exception(new Exception("[CreateMenuItemData Exception] Failed to alloc menuitem data"));
                return null;
            }

            return newMenuItem;
        }

        /// <summary>
        /// Returns the new menu item's UID, or -1 when the item was null or allocation failed.
        /// </summary>
        public int CreateMenuItem(ControlDBHandler handler, int entityDataID, int elementDataID, MenuItem menuItem)
        {
            TableMenuItem dbMenuItem = CreateMenuItemData(handler, entityDataID, elementDataID, menuItem);
            if (dbMenuItem == null)
            {
                FSLogger.ErrorC("[Exception] Failed to create new menuitem: EntityUID(%d1), ElementUID(%d2)", entityDataID, elementDataID);
                FSLogger.Exception(new Exception("[CreateMenuItem Exception] Failed to create new menuitem"));
                return -1;
            }

            return dbMenuItem.UID;
        }

        /// <summary>
        /// Update menu item data
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="updateMenuItem">tablemenuitem</param>
        /// 
        public void UpdateMenuItem(ControlDBHandler handler, TableMenuItem updateMenuItem)
        {
            // Menu items always have their own rows, so unlike elements no routing to the entity
            // row is needed.
            if (updateMenuItem == null)
            {
                FSLogger.Exception(new Exception("[UpdateMenuItem Exception] Failed to update menuitem: TableMenuItem is null"));
                return;
            }

            controlDBMenuItem.Update(handler, updateMenuItem);
        }

        public void UpdateMenuItem(ControlDBHandler handler, TableMenuItem updateMenuItem, MenuItem newMenuItem)
        {
            if (updateMenuItem == null || newMenuItem == null)
            {
                FSLogger.ErrorC("[Exception] Failed to update menuitem: TableMenuItemID(%s1), MenuItem(%s2)", s1: updateMenuItem?.menuItemID, s2: newMenuItem?.ID);
                FSLogger.Exception(new Exception("[UpdateMenuItem Exception] Failed to update menuitem: TableMenuItem or MenuItem is null"));
                return;
            }

            // Copies the seven fields that CompareMenuItem checks; entityUID and elementUID stay
            // unchanged, so an item cannot be moved to another element this way.
            updateMenuItem.menuItemID = newMenuItem.ID;
            updateMenuItem.TitleType = newMenuItem.TitleType;
            updateMenuItem.Title = newMenuItem.Title;
            updateMenuItem.TitleImage = newMenuItem.TitleImage;
            updateMenuItem.enable = newMenuItem.Enable;
            updateMenuItem.visible = newMenuItem.Visible;
            updateMenuItem.VoiceType = newMenuItem.VoiceType;

            UpdateMenuItem(handler, updateMenuItem);
        }

        /// <summary>
        /// Remove menuitem and update dbelement data
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="dbElement">tableelement</param>
        /// <param name="menuItemDataID">uid of tablemenuitem based on dbelement</param> 
        /// 
        public void DeleteMenuItem(ControlDBHandler handler, TableElement dbElement, int menuItemDataID, bool updateMenuItemList = true)
        {
            if (dbElement == null)
            {
                FSLogger.ErrorC("[Exception] DBElement is null: MenuItemUID(%d1), UpdateMenuItemList(%s1)", menuItemDataID, s1: updateMenuItemList ? "T" : "F");
                FSLogger.Exception(new Exception("[DeleteMenuItem Exception] DBElement is null"));
                return;
            }

            // The row is deleted first and stays deleted even when the element's bookkeeping below
            // is skipped.
            controlDBMenuItem.Delete(handler, menuItemDataID);

            if (updateMenuItemList)
            {
                // An element that already records no menu items is left unchanged, so deleting a
                // stray row does not push its count or list any further.
                if (dbElement.menuItemCount == 0 && (dbElement.childMenuItemList == null || dbElement.childMenuItemList.Length == 0))
                {
                    FSLogger.InfoC("[DeleteMenuItem Info] No MenuItems: EntityUID(%d1), ElementUID(%d2), MenuItemUID(%d3), UpdateMenuItemList(%s1)", dbElement.entityUID, dbElement.UID, menuItemDataID, s1: updateMenuItemList ? "T" : "F");
                    return;
                }

                // The count is lowered and clamped at 0, the UID is removed from the list, and the
                // element is saved, which for UID 0 means the entity row fetched fresh by
                // UpdateElement. For menuItemCount 2 and list "11_12", deleting 12 leaves count 1
                // and list "11".
                dbElement.menuItemCount--;
                if (dbElement.menuItemCount < 0)
                {
                    dbElement.menuItemCount = 0;
                }
                dbElement.childMenuItemList = RemoveUIDFromList(dbElement.childMenuItemList, menuItemDataID);
                UpdateElement(handler, dbElement);
            }
        }

        /// <summary>
        /// Remove menuitem and update dbelement data(if updatemenuitemlist is true, update element)
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="dbEntity">tableentity</param>
        /// <param name="dbElement">tableelement</param>
        /// <param name="menuItemDataID">uid of tablemenuitem based on dbelement</param>
        /// 
        public void DeleteMenuItem(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, int menuItemDataID, bool updateMenuItemList = true)
        {
            // Same steps as the overload above, but a default element is saved into the passed
            // dbEntity instead of a freshly fetched row, which keeps that object in step with what
            // is written.
            if (dbElement == null)
            {
                FSLogger.ErrorC("[Exception] DBElement is null: MenuItemUID(%d1), UpdateMenuItemList(%s1)", menuItemDataID, s1: updateMenuItemList ? "T" : "F");
                FSLogger.Exception(new Exception("[DeleteMenuItem Exception] DBElement is null"));
                return;
            }

            controlDBMenuItem.Delete(handler, menuItemDataID);

            if (updateMenuItemList)
            {
                if (dbElement.menuItemCount == 0 && (dbElement.childMenuItemList == null || dbElement.childMenuItemList.Length == 0))
                {
                    FSLogger.InfoC("[DeleteMenuItem Info] No MenuItems: EntityUID(%d1), ElementUID(%d2), MenuItemUID(%d3), UpdateMenuItemList(%s1)", dbElement.entityUID, dbElement.UID, menuItemDataID, s1: updateMenuItemList ? "T" : "F");
                    return;
                }

                dbElement.menuItemCount--;
                if (dbElement.menuItemCount < 0)
                {
                    dbElement.menuItemCount = 0;
                }
                dbElement.childMenuItemList = RemoveUIDFromList(dbElement.childMenuItemList, menuItemDataID);
                UpdateElement(handler, dbEntity, dbElement);
            }
        }

        /// <summary>
        /// Delete all menu items that have same entity and element uid
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="dbElement">tableelement</param>
        /// 
        public void DeleteAllMenuItemsOfElement(ControlDBHandler handler, TableElement dbElement, bool updateMenuItemList = true)
        {
            if (dbElement == null)
            {
                FSLogger.ErrorC("[Exception] DB Element is null: UpdateMenuItemList(%s1)", s1: updateMenuItemList ? "T" : "F");
                FSLogger.Exception(new Exception("[DeleteAllMenuItemsOfElement Exception] DBElement is null"));
                return;
            }

            // When the element records no menu items, the table is still queried and any rows
            // found are deleted one by one; each of those DeleteMenuItem calls meets its own
            // no-items check, so the element itself is not rewritten.
            if (dbElement.menuItemCount == 0 && (dbElement.childMenuItemList == null || dbElement.childMenuItemList.Length == 0))
            {
                FSLogger.InfoC("[DeleteAllMenuItemsOfElement Info] No MenuItems: EntityUID(%d1), ElementUID(%d2), UpdateMenuItemList(%s1)", dbElement.entityUID, dbElement.UID, s1: updateMenuItemList ? "T" : "F");

                // Debugging
                List<TableMenuItem> menuItemList = GetMenuItemListOfElement(handler, dbElement.entityUID, dbElement.UID);
                if (menuItemList != null && menuItemList.Count != 0)
                {
                    FSLogger.ErrorC("[Exception] MenuItemDB(Count: %d1) Error: EntityUID(%d2), ElementUID(%d3), UpdateMenuItemList(%s1)", menuItemList.Count, dbElement.entityUID, dbElement.UID, s1: updateMenuItemList ? "T" : "F");
                    FSLogger.Exception(new Exception("[DeleteAllMenuItemsOfElement Exception] MenuItemDB Error: MenuItem List count is not 0"));
                    foreach (TableMenuItem iMenuItem in menuItemList)
                    {
                        DeleteMenuItem(handler, dbElement, iMenuItem.UID);
                    }
                }
                // End Debugging
            }
            else
            {
                // Menu items of every entity's default element share elementUID 0, as the filter
                // in GetMenuItemListOfElement shows, so a delete on that column would reach other
                // entities; the default element's items are deleted one UID at a time from its own
                // list instead.
                if (dbElement.UID == DEFAULT_ELEMENT_UID)
                {
                    if (dbElement.childMenuItemList != null)
                    {
                        string[] listTable = dbElement.childMenuItemList.Split('_');
                        // A count that differs from the number of pieces is only logged; every
                        // listed UID is still deleted.
                        if (dbElement.menuItemCount != listTable.Count())
                        {
                            FSLogger.ErrorC("[Exception] ChildMenuItemList(%s1): DBMenuItemCount(%d1) != DBMenuItemListCount(%d2), EntityUID(%d3), ElementUID(%d4), UpdateMenuItemList(%s2)",
                                dbElement.menuItemCount, listTable.Count(), dbElement.entityUID, dbElement.UID, s1: dbElement.childMenuItemList, s2: updateMenuItemList ? "T" : "F");
                            FSLogger.Exception(new Exception("[DeleteAllMenuItemsOfElement Exception] MenuItem Count Info is invalid"));
                        }

                        foreach (string menuItemUID in listTable)
                        {
                            // updateMenuItemList false keeps each call from rewriting the element;
                            // its count and list are reset once below.
                            DeleteMenuItem(handler, dbElement, Convert.ToInt32(menuItemUID), false);
                        }
                    }
                }
                else
                {
                    // A row-backed element's UID is unique, so deleting on the elementUID column
                    // removes exactly its items.
                    controlDBMenuItem.Delete(handler, "elementUID", dbElement.UID);
                }

                // Without updateMenuItemList the element keeps its old count and list;
                // DeleteElement passes false and then clears or deletes the element itself.
                if (updateMenuItemList)
                {
                    dbElement.menuItemCount = 0;
                    dbElement.childMenuItemList = null;
                    UpdateElement(handler, dbElement);
                }
            }
        }

        /// <summary>
        /// Same logic as the overload above, except that every save of a default element, including
        /// the stray-row cleanup, goes into the passed dbEntity instead of a freshly fetched row.
        /// </summary>
        public void DeleteAllMenuItemsOfElement(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, bool updateMenuItemList = true)
        {
            if (dbElement == null)
            {
                FSLogger.ErrorC("[Exception] DB Element is null: UpdateMenuItemList(%s1)", s1: updateMenuItemList ? "T" : "F");
                FSLogger.Exception(new Exception("[DeleteAllMenuItemsOfElement Exception] DBElement is null"));
                return;
            }

            if (dbElement.menuItemCount == 0 && (dbElement.childMenuItemList == null || dbElement.childMenuItemList.Length == 0))
            {
                FSLogger.InfoC("[DeleteAllMenuItemsOfElement Info] No MenuItems: EntityUID(%d1), ElementUID(%d2), UpdateMenuItemList(%s1)", dbElement.entityUID, dbElement.UID, s1: updateMenuItemList ? "T" : "F");

                // Debugging
                List<TableMenuItem> menuItemList = GetMenuItemListOfElement(handler, dbElement.entityUID, dbElement.UID);
                if (menuItemList != null && menuItemList.Count != 0)
                {
                    FSLogger.ErrorC("[Exception] MenuItemDB(Count: %d1) Error: EntityUID(%d2), ElementUID(%d3), UpdateMenuItemList(%s1)", menuItemList.Count, dbElement.entityUID, dbElement.UID, s1: updateMenuItemList ? "T" : "F");
                    FSLogger.Exception(new Exception("[DeleteAllMenuItemsOfElement Exception] MenuItemDB Error: MenuItem List count is not 0"));
                    foreach (TableMenuItem iMenuItem in menuItemList)
                    {
                        DeleteMenuItem(handler, dbEntity, dbElement, iMenuItem.UID);
                    }
                }
                // End Debugging
            }
            else
            {
                if (dbElement.UID == DEFAULT_ELEMENT_UID)
                {
                    if (dbElement.childMenuItemList != null)
                    {
                        string[] listTable = dbElement.childMenuItemList.Split('_');
                        if (dbElement.menuItemCount != listTable.Count())
                        {
                            FSLogger.ErrorC("[Exception] ChildMenuItemList(%s1): DBMenuItemCount(%d1) != DBMenuItemListCount(%d2), EntityUID(%d3), ElementUID(%d4), UpdateMenuItemList(%s2)",
                                dbElement.menuItemCount, listTable.Count(), dbElement.entityUID, dbElement.UID, s1: dbElement.childMenuItemList, s2: updateMenuItemList ? "T" : "F");
                            FSLogger.Exception(new Exception("[DeleteAllMenuItemsOfElement Exception] MenuItem Count Info is invalid"));
                        }

                        foreach (string menuItemUID in listTable)
                        {
                            DeleteMenuItem(handler, dbEntity, dbElement, Convert.ToInt32(menuItemUID), false);
                        }
                    }
                }
                else
                {
                    controlDBMenuItem.Delete(handler, "elementUID", dbElement.UID);
                }

                if (updateMenuItemList)
                {
                    dbElement.menuItemCount = 0;
                    dbElement.childMenuItemList = null;
                    UpdateElement(handler, dbEntity, dbElement);
                }
            }
        }

        /// <summary>
        /// Delete all menu items of entity
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="entityDataID">uid of entitydata</param>
        /// 
        public void DeleteAllMenuItems(ControlDBHandler handler, int entityDataID, bool updateMenuItemList = true)
        {
            // Deleting by entityUID removes the default element's items and the items of every
            // row-backed element in one call.
            controlDBMenuItem.Delete(handler, "entityUID", entityDataID);

            // With updateMenuItemList each element, the default one included, is reset and saved;
            // the default one goes through UpdateElement, which fetches and writes the entity row
            // itself.
            if (updateMenuItemList)
            {
                List<TableElement> elementList = GetElementListOfEntity(handler, entityDataID);
                foreach (TableElement iTableElement in elementList)
                {
                    iTableElement.menuItemCount = 0;
                    iTableElement.childMenuItemList = null;
                    UpdateElement(handler, iTableElement);
                }
            }
        }

        public void DeleteAllMenuItems(ControlDBHandler handler, TableEntity dbEntity, bool updateMenuItemList = true)
        {
            if (dbEntity == null)
            {
                FSLogger.ErrorC("[Exception] DBEntityis null: %s1", s1: updateMenuItemList ? "T" : "F");
                FSLogger.Exception(new Exception("[DeleteAllMenuItems Exception] DBEntity is null"));
                return;
            }

            // Same single delete by entityUID as the overload above.
            controlDBMenuItem.Delete(handler, "entityUID", dbEntity.UID);

            if (updateMenuItemList)
            {
                List<TableElement> list = GetElementListOfEntity(handler, dbEntity);
                foreach (TableElement iTableElement in list)
                {
                    // For the default element the passed dbEntity is reset too, because
                    // UpdateElement(handler, element) writes into an entity it fetches itself;
                    // this keeps the caller's object in line with what was written.
                    if (iTableElement.UID == DEFAULT_ELEMENT_UID)
                    {
                        dbEntity.menuItemCount = 0;
                        dbEntity.childMenuItemList = null;
                        iTableElement.menuItemCount = 0;
                        iTableElement.childMenuItemList = null;
                    }
                    else
                    {
                        iTableElement.menuItemCount = 0;
                        iTableElement.childMenuItemList = null;
                    }
                    UpdateElement(handler, iTableElement);
                }
            }
        }

        /// <summary>
        /// Get menu item data
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="menuitemDataID">uid of tablemenuitem</param>
        /// 
        public TableMenuItem GetMenuItem(ControlDBHandler handler, int menuitemDataID)
        {
            // Looks up by menu item UID alone; no entity or element check is made.
            return controlDBMenuItem.Get(handler, menuitemDataID);
        }

        /// <summary>
        /// Get all menu item list
        /// </summary>
        /// 
        /// <since_tizen> 6.5 </since_tizen>
        /// 
        public List<TableMenuItem> GetMenuItemList(ControlDBHandler handler)
        {
            return controlDBMenuItem.List(handler, string.Empty, 0);
        }

        /// <summary>
        /// Get menu item list of element
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="entityDataID">uid of entitydata</param>
        /// <param name="elementDataID">uid of parent tableelement</param>
        /// 
        public List<TableMenuItem> GetMenuItemListOfElement(ControlDBHandler handler, int entityDataID, int elementDataID)
        {
            List<TableMenuItem> list = controlDBMenuItem.List(handler, "elementUID", elementDataID);
            // Menu items of all default elements carry elementUID 0, so for that UID the result is
            // narrowed to this entity; other element UIDs are unique and need no filter. A null
            // list from the wrapper stays null.
            if (elementDataID == DEFAULT_ELEMENT_UID)
            {
               // default element return menuitem that has same parent entity uid (filtering)
               return list?.Where(x => x.entityUID == entityDataID).ToList();
            }
            return list;
        }

        /// <summary>
        /// Get menu item list of entity
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="entityDataID">uid of entitydata</param>
        /// 
        public List<TableMenuItem> GetMenuItemListOfEntity(ControlDBHandler handler, int entityDataID)
        {
            // Returns the items of every element of the entity, the default one included, in the
            // order the wrapper lists them.
            return controlDBMenuItem.List(handler, "entityUID", entityDataID);
        }

        internal string GetChildMenuItemList(ControlDBHandler handler, TableEntity dbEntity, int elementDataID)
        {
            // The default element's list lives in the entity row and other elements' lists in
            // their own rows; a null entity or missing element gives null.
            if (elementDataID == DEFAULT_ELEMENT_UID)
            {
                return dbEntity?.childMenuItemList;
            }

            TableElement dbElement = GetElement(handler, dbEntity, elementDataID);

            return dbElement?.childMenuItemList;
        }

        internal string GetChildMenuItemList(ControlDBHandler handler, int entityDataID, int elementDataID)
        {
            // Same as the overload above, but the entity or element is looked up by UID.
            if (elementDataID == DEFAULT_ELEMENT_UID)
            {
                TableEntity dbEntity = GetEntity(handler, entityDataID);
                return dbEntity?.childMenuItemList;
            }

            TableElement dbElement = GetElement(handler, entityDataID, elementDataID);

            return dbElement?.childMenuItemList;
        }

        /// <summary>
        /// Get sorted menu item list of element
        /// </summary>
        /// 
        /// <since_tizen> 5.5 </since_tizen>
        /// 
        /// <param name="dbEntity">tableentity</param>
        /// <param name="elementDataID">uid of parent tableelement</param>
        /// 
        public List<TableMenuItem> GetSortedChildMenuItemList(ControlDBHandler handler, TableEntity dbEntity, int elementDataID)
        {
            // A null or empty list gives an empty result without a query; otherwise the element's
            // items are requested from SortedList with the elementUID filter and the stored UID
            // string.
            string menuItemListOfElement = GetChildMenuItemList(handler, dbEntity, elementDataID);
            if (menuItemListOfElement == null || menuItemListOfElement.Length == 0)
            {
                return new List<TableMenuItem>();
            }

            return controlDBMenuItem.SortedList(handler, "elementUID", elementDataID, menuItemListOfElement);
        }

        public List<TableMenuItem> GetSortedChildMenuItemList(ControlDBHandler handler, int entityDataID, int elementDataID)
        {
            // Same as the overload above, finding the stored list by entity UID instead of an
            // entity object.
            string menuItemListOfElement = GetChildMenuItemList(handler, entityDataID, elementDataID);
            if (menuItemListOfElement == null || menuItemListOfElement.Length == 0)
            {
                return new List<TableMenuItem>();
            }

            return controlDBMenuItem.SortedList(handler, "elementUID", elementDataID, menuItemListOfElement);
        }
    }
}
