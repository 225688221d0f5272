/*
 * Describes the storage of a view DB: creating its tables and reading, writing, comparing and
 * deleting the rows for entities, their elements and the elements' menu items. Every data call
 * takes a ControlDBHandler to work through. Rows are keyed by integer data IDs. Elements belong to
 * an entity and menu items to an element of an entity, which is why the lower-level calls take the
 * owner's ID or row. Many operations come in pairs, one taking the owner's data ID and one taking
 * its TableEntity or TableElement row.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BPI
{
    /// <summary>
    /// The business data of a view DB: the entities, elements and menu items of the core's tree
    /// as rows of TableEntity, TableElement and TableMenuItem (implemented by
    /// Tizen.TV.Service.CoBA.BusinessData.SQLiteBusinessDB).
    /// </summary>
    public interface IBusinessData
    {
        void CreateTables(string tableName);

        /// <summary>
        /// The UID list arrives as one string, while the UID to look for is an int here and a
        /// string in GetIndex below.
        /// </summary>
        bool IsUIDExist(string uidList, int uid);

        int GetIndex(string uidList, string uid);

        int GetCurrentElementIndex(Entity entity);

        /// <summary>
        /// Each Compare method takes a live core object and a stored row of the matching table and
        /// answers with a bool.
        /// </summary>
        bool CompareEntity(Entity sour, TableEntity dest);

        bool CompareElement(Element sour, TableElement dest);

        bool CompareMenuItem(MenuItem sour, TableMenuItem dest);

        /// <summary>
        /// Returns the new TableEntity row for the entity, created under the parent given by its
        /// data ID.
        /// </summary>
        TableEntity CreateEntityData(ControlDBHandler handler, int parentUID, Entity entity);

        void UpdateEntity(ControlDBHandler handler, TableEntity updateEntity);

        /// <summary>
        /// updateChildEntityList defaults to false here, while the element and menu-item deletions
        /// default their list updates to true, so callers deleting entities must ask for the list
        /// update explicitly.
        /// </summary>
        void DeleteEntity(ControlDBHandler handler, int entityDataID, bool updateChildEntityList = false);

        /// <summary>
        /// Deletes a batch of entities by UID in one call, with the same list-update option as
        /// DeleteEntity.
        /// </summary>
        void DeleteEntityList(ControlDBHandler handler, List<int> entityUIDList, bool updateChildEntityList = false);

        TableEntity GetEntity(ControlDBHandler handler, int entityDataID);

        List<TableEntity> GetEntityList(ControlDBHandler handler);

        /// <summary>
        /// This overload takes the entity data ID as a string, unlike the int IDs used elsewhere.
        /// </summary>
        List<TableEntity> GetEntityList(ControlDBHandler handler, string entityDataID);

        List<TableEntity> GetSiblingEntityListOfParent(ControlDBHandler handler, int parentDataID);

        List<TableEntity> GetSortedSiblingEntityList(ControlDBHandler handler, int parentDataID);

        TableElement CreateElementData(ControlDBHandler handler, TableEntity dbEntity, Element element);

        void UpdateElement(ControlDBHandler handler, TableElement updateElement);

        /// <summary>
        /// The four UpdateElement overloads differ in whether the owning TableEntity row is
        /// supplied and whether a new core Element is passed alongside the stored row.
        /// </summary>
        void UpdateElement(ControlDBHandler handler, TableEntity updateEntity, TableElement updateElement);

        void UpdateElement(ControlDBHandler handler, TableElement updateElement, Element newElement);

        void UpdateElement(ControlDBHandler handler, TableEntity updateEntity, TableElement updateElement, Element newElement);

        void DeleteElement(ControlDBHandler handler, int entityDataID, TableElement dbElement, bool updateElementList = true);

        void DeleteElement(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, bool updateElementList = true);

        void DeleteAllElements(ControlDBHandler handler, int entityDataID, bool updateElementList = true);

        void DeleteAllElements(ControlDBHandler handler, TableEntity dbEntity, bool updateElementList = true);

        List<TableElement> GetElementList(ControlDBHandler handler);

        List<TableElement> GetElementListOfEntity(ControlDBHandler handler, int entityDataID);

        List<TableElement> GetElementListOfEntity(ControlDBHandler handler, TableEntity dbEntity);

        List<TableElement> GetSortedChildElementList(ControlDBHandler handler, int entityDataID);

        List<TableElement> GetSortedChildElementList(ControlDBHandler handler, TableEntity dbEntity);

        /// <summary>
        /// Unlike the entity and element creators, which return the new row, this returns an int
        /// for the created menu item.
        /// </summary>
        int CreateMenuItem(ControlDBHandler handler, int entityDataID, int elementDataID, MenuItem menuItem);

        void UpdateMenuItem(ControlDBHandler handler, TableMenuItem updateMenuItem);

        void UpdateMenuItem(ControlDBHandler handler, TableMenuItem updateMenuItem, MenuItem newMenuItem);

        /// <summary>
        /// A menu item is addressed by its element's row plus the item's data ID; the overload with
        /// a TableEntity also supplies the owning entity's row.
        /// </summary>
        void DeleteMenuItem(ControlDBHandler handler, TableElement dbElement, int menuItemDataID, bool updateMenuItemList = true);

        void DeleteMenuItem(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, int menuItemDataID, bool updateMenuItemList = true);

        void DeleteAllMenuItemsOfElement(ControlDBHandler handler, TableElement dbElement, bool updateMenuItemList = true);

        void DeleteAllMenuItemsOfElement(ControlDBHandler handler, TableEntity dbEntity, TableElement dbElement, bool updateMenuItemList = true);

        /// <summary>
        /// Works on a whole entity by its data ID or row, whereas DeleteAllMenuItemsOfElement above
        /// works on one element.
        /// </summary>
        void DeleteAllMenuItems(ControlDBHandler handler, int entityDataID, bool updateMenuItemList = true);

        void DeleteAllMenuItems(ControlDBHandler handler, TableEntity dbEntity, bool updateMenuItemList = true);

        List<TableMenuItem> GetMenuItemList(ControlDBHandler handler);

        List<TableMenuItem> GetMenuItemListOfElement(ControlDBHandler handler, int entityDataID, int elementDataID);

        List<TableMenuItem> GetMenuItemListOfEntity(ControlDBHandler handler, int entityDataID);

        List<TableMenuItem> GetSortedChildMenuItemList(ControlDBHandler handler, TableEntity dbEntity, int elementDataID);

        List<TableMenuItem> GetSortedChildMenuItemList(ControlDBHandler handler, int entityDataID, int elementDataID);
    }
}
