/*
 * Converts stored tile data into the PresentationDataBase and PresentationElement objects that the
 * entity manager uses. It reads from two sources: EntityData lists that arrive already
 * deserialized from another process, and rows read through a ControlDBHandler from the business DB
 * that CCDB.PATH selects. Each GetTileData copies the entity's identity fields and then asks the
 * matching GetPresentationElements for the elements; the DB flavour also fetches menu items per
 * element. The raw DB readers at the end wrap single businessDB calls in a retry loop that sleeps
 * GUIDef.RETRY_SLEEP_TIME between attempts and returns null after six failed tries. All of them
 * depend on CCDB.PATH already naming a key that CreateDBControl has put into businessDB.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.BusinessData;
using System.Threading;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    partial class PresentationData : Singleton<PresentationData>, IReceived
    {
        // 여러 프로세스에서 동시에 호출된다.
        PresentationDataBase GetTileData(EntityData entityData)
        {
            // Builds a tile only from the EntityData it is given, with no DB access, so it can
            // apply updates pushed by other processes. Every exception, including the null check
            // below, is logged and turned into a null return; UpdateItem and AddandRemoveChild
            // treat null as "skip this entity".
            try
            {
                // Both the wrapper and its TableEntity are required, because every identity field
                // below is read from the inner entity.
                if (entityData == null || entityData.entityData == null) { throw new Exception("EntityData is null"); }

                FSLogger.InfoC("[GetTileData START] Get TileData with Element, MenuItem of ParentUID(%d1), EntityUID(%d2), ElementCount(%d3)", entityData.entityData.parentUID, entityData.entityData.UID, entityData.elementDataList?.Count ?? -1, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetTileData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 23);
                TableEntity tableEntity = entityData.entityData;
                // Identity fields are copied before any element is converted, so a usable tile
                // exists even when the elements are empty or broken. childEntityList and
                // childElementList are carried over exactly as they are stored on the entity.
                PresentationDataBase tile = new PresentationDataBase()
                {
                    componentID = tableEntity.componentID,
                    parentUID = tableEntity.parentUID,
                    childEntityList = tableEntity.childEntityList,
                    childElementList = tableEntity.childElementList,
                    Visible = tableEntity.visible,
                    UID = tableEntity.UID
                };

                // An entity without elements is a valid result, not an error: the tile is returned
                // with Elements left unset.
                if (entityData.elementDataList == null || entityData.elementDataList.Count == 0)
                {
                    FSLogger.InfoC("[GetTileData Info] No element data: ParentUID(%d1), EntityUID(%d2), EntityID(%s1)", tableEntity.parentUID, tableEntity.UID, 9999999L, 9999999L, 9999999L, tableEntity.componentID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetTileData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 39);
                    return tile;
                }

                // Element conversion reports failure by returning null, not by throwing.
                var elements = GetPresentationElements(entityData);
                if (elements == null)
                {
                    // On failure the source entity is reset to a no-element state so that later
                    // reads of the same EntityData see counters that match the empty result. The
                    // tile built above keeps the childElementList value it copied before this
                    // reset.
                    FSLogger.Exception(new Exception(string.Format("Failed to convert presentation elements: ElementCount({0})", entityData.elementDataList.Count)), "GetTileData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 46);
                    entityData.entityData.elementCount = 0;
                    entityData.entityData.elementIndex = 0;
                    entityData.entityData.childElementList = null;
                }

                // Elements may be null here, and it is handed on that way: consumers get a tile
                // with identity fields but no element data.
                tile.Elements = elements;
                FSLogger.InfoC("[GetTileData END] TileData is converted: ParentUID(%d1), EntityUID(%d2), EntityID(%s1), ElementCount(%d3)", entityData.entityData.parentUID, entityData.entityData.UID, tile.Elements?.Count ?? -1, 9999999L, 9999999L, entityData.entityData.componentID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetTileData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 53);
                return tile;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[GetTileData Exception] ParentUID(%d1), EntityUID(%d2), EntityID(%s1)", entityData?.entityData?.parentUID ?? -1, entityData?.entityData?.UID ?? -1, 9999999L, 9999999L, 9999999L, entityData?.entityData?.componentID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetTileData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 58);
                FSLogger.Exception(e, "GetTileData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 59);
                return null;
            }
        }

        /// <summary>
        /// Turns the element and menu item lists carried in EntityData into PresentationElements in
        /// list order. Before converting, it overwrites the stored counters wherever they disagree
        /// with the lists that actually arrived. Returns null on any exception so that GetTileData
        /// can fall back to an element-less tile.
        /// </summary>
        List<PresentationElement> GetPresentationElements(EntityData entityData)
        {
            try
            {
                // The same guard as in GetTileData; it is repeated because the catch below expects
                // to be able to read entityData for its log line.
                if (entityData == null || entityData.entityData == null) { throw new Exception("EntityData is null"); }

                FSLogger.InfoC("[GetPresentationElements START] Get ElementData List of ParentUID(%d1), EntityUID(%d2)", entityData.entityData.parentUID, entityData.entityData.UID, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 73);
                TableEntity entity = entityData.entityData;

                const string strElementList = "ElementDataList";

                List<ElementData> elements = entityData.elementDataList;
                // Unlike GetTileData, this method treats an empty or missing list as a failure,
                // and the failure ends in a null return.
                if (elements == null || elements.Count == 0) { throw new Exception("ElementData List is empty"); }
                // The received list wins over the stored counter. For example, a stored
                // elementCount of 3 with 2 received elements becomes 2.
                if (entityData.entityData.elementCount != elements.Count)
                {
                    FSLogger.Exception(new Exception(string.Format("Element Count({0}) != {1} Count({2}). Element Count is reset as({3})", entityData.entityData.elementCount, strElementList, elements.Count, elements.Count)), "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 85);
                    entityData.entityData.elementCount = elements.Count;
                }

                // An index past the end is reset to the first element so that one element can
                // still be marked current. For example, index 2 with 2 elements becomes 0.
                // Negative values pass this check unchanged.
                if (entityData.entityData.elementIndex >= elements.Count)
                {
                    FSLogger.Exception(new Exception(string.Format("Element Index({0}) is invalid. Index Reset({1}): {2} Count({3})", entityData.entityData.elementIndex, entityData.entityData.elementIndex, strElementList, elements.Count)), "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 91);
                    entityData.entityData.elementIndex = 0;
                }

                List<PresentationElement> presentElements = new List<PresentationElement>();
                // The index is captured after the repair above, so every comparison in the loop
                // uses the corrected value.
                int currentElementIndex = entityData.entityData.elementIndex;
                FSLogger.DebugC("[GetPresentationElements] ElementList Count(%d1), Current ElementIndex(%d2)", entityData.elementDataList.Count, entityData.entityData.elementIndex, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 99);

                int elementIndex = 0;
                foreach (var elementData in elements)
                {
                    // Element 0 takes its UIJson from the entity row and every later element from
                    // its own element row, so the first ElementData's UIJson is never read.
                    PresentationElement presenter = null;
                    if (elementIndex == 0) // The first element is stored as a root
                    {
                        presenter = new PresentationElement()
                        {
                            UIJson = entity.UIJson,
                            Menu = null
                        };
                    }
                    else
                    {
                        presenter = new PresentationElement()
                        {
                            UIJson = elementData.elementData.UIJson,
                            Menu = null
                        };
                    }

                    // [SCSVTUF17-3573] Add in recent history by entering first element index as current
                    if (isColdBootRecent && IsRecentTile(entity.componentID))
                    {
                        // While the shared cold-boot flag is still set, a recent tile marks its
                        // second element as current instead of using the stored index, and then
                        // clears the flag so this happens only once. Elements before it are marked
                        // not current. After the flag is cleared, later elements in the same loop
                        // fall back to the stored-index comparison. A list with a single element
                        // never reaches position 1, so the flag stays set for the next recent
                        // tile.
                        if (elementIndex == 1)
                        {
                            presenter.IsCurrentElement = true;
                            isColdBootRecent = false;
                        }
                        else
                        {
                            presenter.IsCurrentElement = false;
                        }
                    }
                    else
                    {
                        // Normal case: only the element whose position equals the stored index is
                        // current. For example, index 1 in a list of three marks only the middle
                        // one.
                        presenter.IsCurrentElement = (currentElementIndex == elementIndex);
                    }

                    // menuItemCount is kept consistent with what arrived. A missing list forces
                    // the count to 0, and a list of a different size overwrites the count with its
                    // length, e.g. a stored 4 with 3 received items becomes 3.
                    if (elementData.menuItemDataList == null)
                    {
                        if (elementData.elementData.menuItemCount != 0)
                        {
                            FSLogger.Exception(new Exception(string.Format("MenuItem Count({0}) But, MenuItemDataList is NULL. MenuItem Count Reset({1})", elementData.elementData.menuItemCount, elementData.elementData.menuItemCount)), "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 142);
                            elementData.elementData.menuItemCount = 0;
                        }
                    }
                    else
                    {
                        if (elementData.elementData.menuItemCount != elementData.menuItemDataList.Count)
                        {
                            FSLogger.Exception(new Exception(string.Format("MenuItem Count({0}) != MenuItemDataList Count({1}). MenuItem Count is reset as({2})", elementData.elementData.menuItemCount, elementData.menuItemDataList.Count, elementData.menuItemDataList.Count)), "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 150);
                            elementData.elementData.menuItemCount = elementData.menuItemDataList.Count;
                        }
                        // Menu stays null for an empty list. Otherwise each stored menu item is
                        // wrapped in a PresentationMenuItem, keeping the list order.
                        if (elementData.menuItemDataList.Count > 0)
                        {
                            presenter.Menu = elementData.menuItemDataList.ConvertAll(x => new PresentationMenuItem(x));
                            FSLogger.DebugC("[GetPresentationElements] Index(%d1): ElementUID(%d2), ElementCount(%d3), MenuItemCount(%d4)", elementIndex, elementData.elementData.UID, elements.Count, presenter.Menu.Count, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 157);
                        }
                    }
                    presentElements.Add(presenter);
                    FSLogger.DebugC("[GetPresentationElements] Index(%d1): ElementCount(%d2), ElementUID(%d3) of EntityUID(%d4)", elementIndex, presentElements.Count, elementData.elementData.UID, entityData.entityData.UID, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 162);
                    ++elementIndex;
                }

                FSLogger.InfoC("[GetPresentationElements END] ElementData is converted: ParentUID(%d1), EntityUID(%d2), ElementCount(%d3), ElementIndex(%d4)", entityData.entityData.parentUID, entityData.entityData.UID, entityData.elementDataList.Count, currentElementIndex, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 167);
                return presentElements;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[GetTileData Exception] ParentUID(%d1), EntityUID(%d2), EntityID(%s1)", entityData?.entityData?.parentUID ?? -1, entityData?.entityData?.UID ?? -1, 9999999L, 9999999L, 9999999L, entityData?.entityData?.componentID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 172);
                FSLogger.Exception(e, "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 173);
                return null;
            }
        }

        /// <summary>
        /// Builds the same tile shape as the EntityData overload, but reads elements and menu items
        /// from the DB through the given handler. It is used when a DB is loaded and when a single
        /// item is refreshed. Elements are read through businessDB[CCDB.PATH], so CCDB.PATH must
        /// already name the DB that dbEntity came from.
        /// </summary>
        PresentationDataBase GetTileData(ControlDBHandler handler, TableEntity dbEntity)
        {
            try
            {
                // A null row is thrown here so that the catch logs it and returns null; callers
                // such as CreateAll then leave the row out.
                if (dbEntity == null) { throw new Exception("[GetTileData Exception] Invalid DB Entity"); }

                PresentationDataBase tile = new PresentationDataBase()
                {
                    componentID = dbEntity.componentID,
                    parentUID = dbEntity.parentUID,
                    childEntityList = dbEntity.childEntityList,
                    childElementList = dbEntity.childElementList,
                    Visible = dbEntity.visible,
                    UID = dbEntity.UID
                };

                // Here the stored elementCount decides whether elements exist, because nothing has
                // been fetched yet. A count of 0 returns the identity-only tile without a DB read.
                if (dbEntity.elementCount == 0)
                {
                    FSLogger.InfoC("[GetTileData Info] No element data: ParentUID(%d1), EntityUID(%d2), EntityID(%s1)", dbEntity.parentUID, dbEntity.UID, 9999999L, 9999999L, 9999999L, dbEntity.componentID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetTileData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 199);
                    return tile;
                }

                // On failure only the TableEntity object in memory is reset to no elements;
                // nothing here writes that back to the DB. The tile keeps the childElementList it
                // copied before the reset.
                tile.Elements = GetPresentationElements(handler, dbEntity);
                if (tile.Elements == null)
                {
                    FSLogger.Exception(new Exception(string.Format("Failed to convert presentation elements: ElementCount({0})", dbEntity.elementCount)), "GetTileData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 206);
                    dbEntity.elementCount = 0;
                    dbEntity.elementIndex = 0;
                    dbEntity.childElementList = null;
                }
                FSLogger.InfoC("[GetTileData END] TileData is converted: ParentUID(%d1), EntityUID(%d2), EntityID(%s1), ElementCount(%d3)", dbEntity.parentUID, dbEntity.UID, tile.Elements?.Count ?? -1, 9999999L, 9999999L, dbEntity.componentID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetTileData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 212);

                return tile;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[GetTileData Exception] ParentUID(%d1), EntityUID(%d2), EntityID(%s1)", dbEntity?.parentUID ?? -1, dbEntity?.UID ?? -1, 9999999L, 9999999L, 9999999L, dbEntity?.componentID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetTileData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 217);
                FSLogger.Exception(e, "GetTileData", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 218);
                return null;
            }
        }
        /// <summary>
        /// Reads the elements of one entity row. The retry count is passed down through recursive
        /// calls: any exception sleeps GUIDef.RETRY_SLEEP_TIME and starts again with the count
        /// raised by one, and the guard returns null once the count exceeds 5. At most six attempts
        /// are made, with counts 0 to 5.
        /// </summary>
        List<PresentationElement> GetPresentationElements(ControlDBHandler handler, TableEntity dbEntity, int retryCount = 0)
        {
            try
            {
                if (retryCount > 5)
                {
                    FSLogger.Exception(new Exception(string.Format("[GetPresentationElements Exception] Failed to get element list: EntityUID({0}) / RetryCount({1})", dbEntity?.UID, retryCount)), "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 229);
                    return null;
                }
                // This check comes after the retry guard, so a null row is reported at once and is
                // not retried.
                if (dbEntity == null)
                {
                    FSLogger.Exception(new Exception(string.Format("[GetPresentationElements Exception] DB Entity is null: EntityUID({0}) / RetryCount({1})", dbEntity?.UID, retryCount)), "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 235);
                    return null;
                }

                List<PresentationElement> presentElements = new List<PresentationElement>();
                // A single-element entity keeps its only element's UIJson and menu count on the
                // entity row itself. No element query is made, that element is always current, and
                // its menu items are requested with element UID 0.
                if (dbEntity.elementCount == 1)
                {
                    PresentationElement presenter = new PresentationElement()
                    {
                        UIJson = dbEntity.UIJson,
                        IsCurrentElement = true,
                        Menu = null

                    };
                    if (dbEntity.menuItemCount > 0)
                    {
                        presenter.Menu = GetPresentationMenuItems(handler, dbEntity, dbEntity.menuItemCount, 0);
                    }
                    presentElements.Add(presenter);
                }
                else
                {
                    int currentElementIndex = dbEntity.elementIndex;
                    // With more than one element, the elements are read as the sorted child list
                    // of the entity UID. The list order becomes the element order, and
                    // currentElementIndex is compared against positions in it.
                    List<TableElement> elements = businessDB[CCDB.PATH].GetSortedChildElementList(handler, dbEntity.UID);

                    // An empty or missing list is logged but returns an empty, non-null list, so
                    // GetTileData does not take its reset path in this case.
                    if (elements == null || elements.Count == 0)
                    {
                        FSLogger.ErrorC("[GetPresentationElements Exception] Invalid element list: EntityUID(%d1) / ElementCount(%d2) / ElementList(%s1)", dbEntity.UID, dbEntity.elementCount, 9999999L, 9999999L, 9999999L, dbEntity.childElementList, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 261);
                        return presentElements;
                    }

                    int elementIndex = 0;
                    foreach (var element in elements)
                    {
                        PresentationElement presenter = new PresentationElement()
                        {
                            UIJson = element.UIJson,
                            Menu = null
                        };

                        // [SCSVTUF17-3573] Add in recent history by entering first element index as current
                        if (isColdBootRecent && IsRecentTile(dbEntity.componentID))
                        {
                            // The same one-time recent-tile rule as in the EntityData path. The
                            // flag is shared, so whichever path meets a qualifying recent tile
                            // first uses it up for both.
                            if (elementIndex == 1)
                            {
                                presenter.IsCurrentElement = true;
                                isColdBootRecent = false;
                            }
                            else
                            {
                                presenter.IsCurrentElement = false;
                            }
                        }
                        else
                        {
                            // When the stored index is out of range, no element is marked current
                            // here, because this path does not repair the index.
                            presenter.IsCurrentElement = (currentElementIndex == elementIndex);
                        }

                        // Menu items are fetched per element, keyed by the entity UID and the
                        // element's own UID, and only when the element row reports that it has
                        // any.
                        if (element.menuItemCount > 0)
                        {
                            presenter.Menu = GetPresentationMenuItems(handler, dbEntity, element.menuItemCount, element.UID);
                        }
                        presentElements.Add(presenter);

                        ++elementIndex;
                    }
                }
                return presentElements;
            }
            catch (Exception e)
            {
                // Any exception in the query or in the loop restarts the whole method, so elements
                // built so far are discarded and the list is read again.
                FSLogger.InfoC("[GetPresentationElements Info] Retry get tile data(%s1): EntityUID(%d1) / RetryCount(%d2)", dbEntity?.UID ?? -1, retryCount, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetPresentationElements", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 304);
                Thread.Sleep(GUIDef.RETRY_SLEEP_TIME);
                return GetPresentationElements(handler, dbEntity, ++retryCount);
            }
        }

        /// <summary>
        /// Reads the menu items of one element and wraps them, with the same six-attempt retry as
        /// GetPresentationElements. Returns null both for a count of 0 and when the DB returns no
        /// list, so callers leave Menu null in either case.
        /// </summary>
        List<PresentationMenuItem> GetPresentationMenuItems(ControlDBHandler handler, TableEntity dbEntity, int menuItemCount, int elementUID, int retryCount = 0)
        {
            try
            {
                if (retryCount > 5)
                {
                    FSLogger.Exception(new Exception(string.Format("[GetPresentationMenuItems Exception] Failed to get menuitem list: EntityUID({0}) / ElementUID({1}) / RetryCount({2})", dbEntity?.UID, elementUID, retryCount)), "GetPresentationMenuItems", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 316);
                    return null;
                }
                if (dbEntity == null)
                {
                    FSLogger.Exception(new Exception(string.Format("[GetPresentationElements Exception] DB Entity or DB Element is null: EntityUID({0}) / ElementUID({1}) / RetryCount({2})", dbEntity?.UID, elementUID, retryCount)), "GetPresentationMenuItems", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 322);
                    return null;
                }
                if (menuItemCount == 0)
                {
                    FSLogger.InfoC("[GetPresentationMenuItem Info] No MenuItem data: EntityUID(%d1) / ElementUID(%d2) / RetryCount(%d3)", dbEntity?.UID ?? -1, elementUID, retryCount, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetPresentationMenuItems", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 328);
                    return null;
                }

                // The sorted list is requested by both entity UID and element UID; the
                // single-element path passes 0 as the element UID. ConvertAll keeps the DB order.
                List<PresentationMenuItem> menuItems = businessDB[CCDB.PATH].GetSortedChildMenuItemList(handler, dbEntity.UID, elementUID)?.ConvertAll(x => new PresentationMenuItem(x));
                return menuItems;
            }
            catch (Exception e)
            {
                FSLogger.InfoC("[GetPresentationMenuItem Info] Retry get menuitem data(%s1): EntityUID(%d1) / ElementUID(%d2) / RetryCount(%d3)", dbEntity?.UID ?? -1, elementUID, retryCount, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetPresentationMenuItems", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 337);
                Thread.Sleep(GUIDef.RETRY_SLEEP_TIME);
                return GetPresentationMenuItems(handler, dbEntity, menuItemCount, elementUID, ++retryCount);
            }
        }

        /// <summary>
        /// Returns the children of one parent UID in the order the business DB sorts them;
        /// PrintCategoryChildren uses it. Exceptions sleep and recurse, and the seventh call, with
        /// count 6, returns null.
        /// </summary>
        List<TableEntity> GetEntityListFromDB(ControlDBHandler handler, int parentEntityUID, int retryCount = 0)
        {
            try
            {
                if (retryCount > 5)
                {
                    FSLogger.Exception(new Exception(string.Format("[GetEntityListFromDB Exception] Fail to get entity datas: ParentUID({0}) / RetryCount({1})", parentEntityUID, retryCount)), "GetEntityListFromDB", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 349);
                    return null;
                }
                // The DB object is looked up by CCDB.PATH on every attempt. If that key was never
                // created, the Dictionary indexer throws, every retry fails the same way, and the
                // method ends with null.
                return businessDB[CCDB.PATH].GetSortedSiblingEntityList(handler, parentEntityUID);
            }
            catch (Exception e)
            {
                FSLogger.InfoC("[GetEntityListFromDB Info] Retry get entity datas(%s1): ParentUID(%d1) / RetryCount(%d2)", parentEntityUID, retryCount, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetEntityListFromDB", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 357);
                Thread.Sleep(GUIDef.RETRY_SLEEP_TIME);
                return GetEntityListFromDB(handler, parentEntityUID, ++retryCount);
            }
        }
        /// <summary>
        /// Reads every entity row of the current DB. CreateAll uses it to stage tile data for all
        /// entities before it builds the entity tree. Returns null after six failed attempts.
        /// </summary>
        List<TableEntity> GetAllEntityListFromDB(ControlDBHandler handler, int retryCount = 0)
        {
            try
            {
                if (retryCount > 5)
                {
                    FSLogger.Exception(new Exception(string.Format("[GetEntityListFromDB Exception] Fail to get entity datas: RetryCount({0})", retryCount)), "GetAllEntityListFromDB", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 369);
                    return null;
                }
                return businessDB[CCDB.PATH].GetEntityList(handler);
            }
            catch (Exception e)
            {
                FSLogger.InfoC("[GetEntityListFromDB Info] Retry get entity datas(%s1): RetryCount(%d1)", retryCount, 9999999L, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetAllEntityListFromDB", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 377);
                Thread.Sleep(GUIDef.RETRY_SLEEP_TIME);
                return GetAllEntityListFromDB(handler, ++retryCount);
            }
        }

        /// <summary>
        /// Reads every element row of the current DB, with the same sleep-and-retry behaviour and
        /// the same null result when it gives up.
        /// </summary>
        List<TableElement> GetAllElementListFromDB(ControlDBHandler handler, int retryCount = 0)
        {
            try
            {
                if (retryCount > 5)
                {
                    FSLogger.Exception(new Exception(string.Format("[GetAllElementListFromDB Exception] Fail to get entity datas: RetryCount({0})", retryCount)), "GetAllElementListFromDB", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 390);
                    return null;
                }
                return businessDB[CCDB.PATH].GetElementList(handler);
            }
            catch (Exception e)
            {
                FSLogger.InfoC("[GetAllElementListFromDB Info] Retry get entity datas(%s1): RetryCount(%d1)", retryCount, 9999999L, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetAllElementListFromDB", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 398);
                Thread.Sleep(GUIDef.RETRY_SLEEP_TIME);
                return GetAllElementListFromDB(handler, ++retryCount);
            }
        }

        /// <summary>
        /// Reads every menu item row of the current DB, retrying in the same way as the readers
        /// above.
        /// </summary>
        List<TableMenuItem> GetAllMenuItemList(ControlDBHandler handler, int retryCount = 0)
        {
            try
            {
                if (retryCount > 5)
                {
                    FSLogger.Exception(new Exception(string.Format("[GetAllMenuItemList Exception] Fail to get entity datas: RetryCount({0})", retryCount)), "GetAllMenuItemList", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 410);
                    return null;
                }
                return businessDB[CCDB.PATH].GetMenuItemList(handler);
            }
            catch (Exception e)
            {
                FSLogger.InfoC("[GetAllMenuItemList Info] Retry get entity datas(%s1): RetryCount(%d1)", retryCount, 9999999L, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetAllMenuItemList", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 418);
                Thread.Sleep(GUIDef.RETRY_SLEEP_TIME);
                return GetAllMenuItemList(handler, ++retryCount);
            }
        }

        /// <summary>
        /// Reads the menu items that belong to one entity UID, retrying in the same way as the
        /// readers above.
        /// </summary>
        List<TableMenuItem> GetMenuItemsFromDB(ControlDBHandler handler, int entityUID, int retryCount = 0)
        {
            try
            {
                if (retryCount > 5)
                {
                    FSLogger.Exception(new Exception(string.Format("[GetMenuItemsFromDB Exception] Fail to get menuitems: EntityUID({0}) / RetryCount({1})", entityUID, retryCount)), "GetMenuItemsFromDB", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 431);
                    return null;
                }
                return businessDB[CCDB.PATH].GetMenuItemListOfEntity(handler, entityUID);
            }
            catch (Exception e)
            {
                FSLogger.InfoC("[GetMenuItemsFromDB Info] Retry get menuitem data(%s1): EntityUID(%d1) / RetryCount(%d2)", entityUID, retryCount, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetMenuItemsFromDB", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.DB.cs", 439);
                Thread.Sleep(GUIDef.RETRY_SLEEP_TIME);
                return GetMenuItemsFromDB(handler, entityUID, ++retryCount);
            }
        }
    } // - class PresentationData
}
