/*
 * Connects IPC notifications and view requests to the entity model. It resolves a sending process
 * and a UID string to an Entity, rebuilds tiles from the DB or from pushed EntityData, adds and
 * removes children, and forwards page, move, menu and focus requests to the view layer. Every
 * lookup goes through EntityFromUID, which waits for background DB loading and then switches the
 * shared CCDB.PATH to the sender's DB, so later DB reads in the same call go to that process's
 * file. The root tile belongs to the sidebar DB, and other processes' updates to it are skipped or
 * reduced to a UID remap. The file also holds the app-ID and root-ID fallbacks derived from tile
 * IDs, the bulk tile creation used while loading, and the DB file header check.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.BPI;
using System.IO;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    partial class PresentationData : Singleton<PresentationData>, IReceived
    {
        /// <summary>
        /// Picks the app whose DB backs a tile. It uses bp_id from the current element's UI
        /// extension when present and otherwise guesses from the tile ID. The substring tests run
        /// in the order media, game, art, so an ID containing both "media" and "art" maps to the
        /// media app. An ID with none of them, or a null tile, maps to the sidebar process.
        /// </summary>
        public string GetAppID(Tile tile)
        {
            // If bp_id doesn't exist in the TV, just return sidebar id
            CategoryRootExtension root = tile?.CurrentElement?.UiExtension?.ToObject<CategoryRootExtension>();
            if (string.IsNullOrWhiteSpace(root?.bp_id))
            {
                if (tile?.ID?.Contains("media") == true)
                {
                    return "com.quavilor.tv.home.media";
                }
                else if (tile?.ID?.Contains("game") == true)
                {
                    return "com.quavilor.tv.home.game";
                }
                else if (tile?.ID?.Contains("art") == true)
                {
                    return "com.quavilor.tv.home.art";
                }
                else
                {
                    return GUIDef.SIDEBAR_PROCESS;
                }
            }
            return root.bp_id;
        }
        /// <summary>
        /// Uses the same rule as the Tile overload, but reads the current element's UIJson text.
        /// JObject.Parse throws on null or malformed JSON and nothing here catches it, so callers
        /// run it inside their own try blocks. Unlike the Tile overload, a missing bp_id is also
        /// logged as an error.
        /// </summary>
        string GetAppID(Entity entity)
        {
            JObject jObject = JObject.Parse(entity?.CurrentElement?.UIJson);
            CategoryRootExtension root = jObject["extension"]?.ToObject<CategoryRootExtension>();
            if (string.IsNullOrWhiteSpace(root?.bp_id))
            {
                FSLogger.ErrorC("bp_id is null", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetAppID", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 724);
                if (entity?.ID?.Contains("media") == true)
                {
                    return "com.quavilor.tv.home.media";
                }
                else if (entity?.ID?.Contains("game") == true)
                {
                    return "com.quavilor.tv.home.game";
                }
                else if (entity?.ID?.Contains("art") == true)
                {
                    return "com.quavilor.tv.home.art";
                }
                else
                {
                    return GUIDef.SIDEBAR_PROCESS;
                }
            }
            return root.bp_id;
        }
        /// <summary>
        /// Returns the page root to open for a tile. It uses root_id from the UI extension when
        /// present, otherwise a category path chosen by the same ordered media, game, art substring
        /// tests, and finally the tile ID itself. A null tile yields null.
        /// </summary>
        public string GetRootID(Tile tile)
        {
            // If root_id doesn't exist in the TV, load media tab
            CategoryRootExtension root = tile?.CurrentElement?.UiExtension?.ToObject<CategoryRootExtension>();
            if (string.IsNullOrWhiteSpace(root?.root_id))
            {
                FSLogger.ErrorC("root_id is null", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "GetRootID", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 750);
                if (tile?.ID?.Contains("media") == true)
                {
                    return "d/media.category";
                }
                else if (tile?.ID?.Contains("game") == true)
                {
                    return "d/game.category";
                }
                else if (tile?.ID?.Contains("art") == true)
                {
                    return "d/art.category";
                }
                else
                {
                    return tile?.ID;
                }
            }
            return root.root_id;
        }

        /// <summary>
        /// Resolves a notification's UID string to an Entity in the entity map of the sender's DB.
        /// Returns null for blank input, an unknown DB, an unparsable UID or a UID without an
        /// entity. UID stays 0 unless the string parsed. As a side effect CCDB.PATH is switched to
        /// the sender's DB before parsing, even when the lookup then fails.
        /// </summary>
        Entity EntityFromUID(string process, string strUID, out int UID)
        {
            UID = 0;
            if (string.IsNullOrWhiteSpace(process) || string.IsNullOrWhiteSpace(strUID))
            {
                FSLogger.ErrorC("process = %s1, strUID = %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, process, strUID, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "EntityFromUID", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 776);
                return null;
            }

            string dbPath = GetDBPath(process);
            // businessDB gains entries only in CreateDBControl during DBLoading, so notifications
            // from an app whose DB was never loaded are dropped here.
            if (!businessDB.ContainsKey(dbPath))
            {
                FSLogger.ErrorC("DB does not exist. Path : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, dbPath, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "EntityFromUID", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 782);
                return null;
            }

            // dbLoadingThread could be running. we need to wait for that to be complete to search from entitymap.
            // Since dbLoadingThread is only created once, we can ignore condition check.
            dbLoadingThread?.Join();

            // sync db & entitiesmap for entities from dbPath.
            CCDB.PATH = dbPath;

            // NumberStyles.Any with the invariant culture accepts group separators and surrounding
            // whitespace, so " 1,000 " parses as 1000. Text that does not fit an int fails, and
            // the method returns null.
            if (!int.TryParse(strUID, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture, out UID))
            {
                return null;
            }

            Entity assignedEntity = entityManager.GetEntity(CCDB.PATH, UID);
            if (assignedEntity != null)
            {
                return assignedEntity;
            }

            return null;
        }

        /// <summary>
        /// Re-reads one tile from the sender's DB and pushes it into the existing CompCSFS. A
        /// failure re-enters the whole method with the count raised by one and no pause; the guard
        /// inside the try stops once the count exceeds 5, so at most six attempts are made.
        /// </summary>
        void UpdateItem(string process, string strUID, int retryCount = 0)
        {
            using (new CheckTime("UpdateItem, " + process + "'s " + strUID, "UpdateItem", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 802))
            {
                int UID;
                // The as-cast makes entities that are not CompCSFS and failed lookups both fall
                // through without any update.
                CompCSFS compCSFS = EntityFromUID(process, strUID, out UID) as CompCSFS;
                if (compCSFS != null)
                {
                    // Skip root tile update of non-sidebar - Root Tile should be updated in sidebar DB, While the load data, set root before create itemView(Focus)
                    if (compCSFS.ID == GUIDef.ROOT_ID && process != GUIDef.SIDEBAR_PROCESS)
                    {
                        return;
                    }

                    try
                    {
                        if (retryCount > 5)
                        {
                            FSLogger.ErrorC("Fail UpdateItem", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "UpdateItem", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 814);
                            return;
                        }
                        // Each attempt opens a fresh handler, and the using block disposes it even
                        // when the read throws and the method retries.
                        using (ControlDBHandler handler = new ControlDBHandler()) //Opens a new connection to DB with the specific control Table
                        {
                            // Reads the row for the parsed UID from the DB that EntityFromUID just
                            // selected. A missing row makes GetTileData return null, and then
                            // nothing is updated.
                            PresentationDataBase dbData = GetTileData(handler, businessDB[CCDB.PATH].GetEntity(handler, UID));
                            if (dbData != null)
                            {
                                entityManager.UpdateItem(compCSFS, dbData, true, true, true);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("ErrorDB.retryCount = %d1 , %s1", retryCount, 9999999L, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "UpdateItem", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 829);
                        UpdateItem(process, strUID, ++retryCount);
                    }
                }
            }
        }

        /// <summary>
        /// Handles OnSelectedDone: passes the resolved CompCSFS to the entity manager with null
        /// data and a different flag set from UpdateItem. Like UpdateItem, it skips the root tile
        /// when the sender is not the sidebar.
        /// </summary>
        void SelectedDoneItem(string process, string strUID)
        {
            using (new CheckTime("SelectedDoneItem, " + process + "'s " + strUID, "SelectedDoneItem", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 838))
            {
                int UID;
                CompCSFS compCSFS = EntityFromUID(process, strUID, out UID) as CompCSFS;
                if (compCSFS != null)
                {
                    // Skip root tile update of non-sidebar
                    if (compCSFS.ID == GUIDef.ROOT_ID && process != GUIDef.SIDEBAR_PROCESS)
                    {
                        return;
                    }
                    entityManager.UpdateItem(compCSFS, null, true, false, true);
                }
            }
        }

        /// <summary>
        /// Applies an UPDATE_ITEM notification using the EntityData that came with it, so no DB
        /// read is made. Entries are handled in list order. Afterwards the parent named by
        /// parentUID is notified once, so that its view model can pick up changes, additions and
        /// removals.
        /// </summary>
        void UpdateItem(string process, string parentUID, List<EntityData> entityDataList)
        {
            if (entityDataList == null)
            {
                return;
            }
            for (int i = 0; i < entityDataList.Count; ++i)
            {
                // A null entityData makes the lifted comparison false. Such entries, and negative
                // UIDs, are logged and skipped without stopping the loop.
                if (entityDataList[i].entityData?.UID >= 0)
                {
                    using (new CheckTime(string.Format("UpdateItem, {0}'s {1}", process, entityDataList[i].entityData.UID), "UpdateItem", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 861))
                    {
                        int UID;
                        // Each entry is resolved on its own, which joins the loading thread again
                        // and sets CCDB.PATH to the same sender DB every time.
                        CompCSFS compCSFS = EntityFromUID(process, entityDataList[i].entityData.UID.ToString(), out UID) as CompCSFS;
                        if (compCSFS != null)
                        {
                            // Skip root tile update of non-sidebar - Root Tile should be updated in sidebar DB, While the load data, set root before create itemView(Focus)
                            if (compCSFS.ID == GUIDef.ROOT_ID && process != GUIDef.SIDEBAR_PROCESS)
                            {
                                continue;
                            }
                            try
                            {
                                PresentationDataBase dbData = GetTileData(entityDataList[i]);
                                if (dbData != null)
                                {
                                    entityManager.UpdateItem(compCSFS, dbData, true, true, false);
                                }
                            }
                            catch (Exception e)
                            {
                                FSLogger.ErrorC("ErrorDB.retryCount = %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "UpdateItem", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 880);
                                // An exception while applying one entry ends the whole method, so
                                // the remaining entries and the parent notification are skipped.
                                return;
                            }
                        }
                    }
                }
                else
                {
                    FSLogger.ErrorC("entityData.entityData is null or invalid UID", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "UpdateItem", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 888);
                }
            }

            int parentEntityUID;
            // Update parent for processing VM update & add / remove
            CompCSFS parent = EntityFromUID(process, parentUID, out parentEntityUID) as CompCSFS;
            // When the parent cannot be resolved, for example because parentUID is blank, the
            // children have still been updated but no parent notification is sent.
            if (parent != null)
            {
                entityManager.TryNotifyDataChanged(parent);
            }
        }

        /// <summary>
        /// Handles the UpdateAll that apps send while ResetManager reports a reset; outside a reset
        /// it does nothing. Each sender is recorded in resetProcessList. The order in which the
        /// sidebar and the default-focus app report decides when the reset ends. Trace: the sidebar
        /// reports, DBChanged reloads the root, finds the default-focus app not yet listed, sets
        /// skipSwitchPage and returns. When that app reports later, this method sends
        /// BACK_TO_ROOT_PAGE and, because the sidebar is already listed, calls ClearReset.
        /// </summary>
        void UpdateAll(string process, string strUID)
        {
            using (new CheckTime("UpdateAll, " + process + "'s " + strUID, "UpdateAll", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 900))
            {
                if (!isReset)
                {
                    return;
                }
                resetProcessList.Add(process);
                // A sidebar report reloads everything: its DB is integrity-checked, the root tree
                // is rebuilt through DBChanged, and DoReset then asks every visible category app
                // to start.
                if (process == GUIDef.SIDEBAR_PROCESS)
                {
                    FSLogger.DebugC("DBChanged - %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, process, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "UpdateAll", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 909);
                    string dbPath = CheckDBPath(GUIDef.SIDEBAR_PROCESS);
                    DBChanged(GUIDef.SIDEBAR_PROCESS, GUIDef.ROOT_ID);
                    DoReset();
                    return;
                }
                // Only the app behind the default-focus category can finish a reset from here;
                // reports from other apps are just recorded.
                Tile tile = entityManager.GetCategoryTile(sidebarDefaultFocus);
                if (tile != null && process == GetAppID(tile))
                {
                    if (skipSwitchPage)
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.BACK_TO_ROOT_PAGE, sidebarDefaultFocus);
                    }
                    if (resetProcessList.Contains(GUIDef.SIDEBAR_PROCESS))
                    {
                        ClearReset();
                    }
                }
            }
        }

        /// <summary>
        /// Applies a child-list notification. It resolves the parent in the sender's DB, replaces
        /// the parent's children with the received EntityData, and then notifies the parent.
        /// Exceptions, including one from GetAppID while it parses UIJson, are logged and the
        /// notification is dropped.
        /// </summary>
        void UpdateChild(string process, string strUID, List<EntityData> childEntityDataList)
        {
            using (new CheckTime("UpdateChild, " + process + "'s " + strUID, "UpdateChild", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 933))
            {
                int parentUID;
                var parentEntity = EntityFromUID(process, strUID, out parentUID);
                if (parentEntity != null)
                {
                    try
                    {
                        #region Root Tile Update
                        // Skip root tile update of non-sidebar - sidebar send root child update, the process (not sidebar) discard update while doing reset.
                        if (parentEntity.ID == GUIDef.ROOT_ID && process != GUIDef.SIDEBAR_PROCESS)
                        {
                            // A non-sidebar app only maps the UID of the first child in its own DB
                            // onto the category entity that the sidebar DB already created, and
                            // then refreshes the root. Apart from that, the children it sent are
                            // ignored.
                            if (childEntityDataList != null && childEntityDataList.Count > 0)
                            {
                                var category = entityManager.GetEntity(CCDB.PATH, childEntityDataList[0].entityData.componentID, GUIDef.ROOT_ID);
                                if (category != null)
                                {
                                    entityManager.UpdateUIDEntityMap(CCDB.PATH, childEntityDataList[0].entityData.UID, category);
                                    entityManager.TryNotifyDataChanged(rootEntity);
                                    FSLogger.DebugC("Updated Category of ParentUID(%d1) only: %s1", parentUID, 9999999L, 9999999L, 9999999L, 9999999L, process, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "UpdateChild", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 948);
                                }
                            }
                            return;
                        }
                        #endregion Root Tile Update

                        // Should sync VM? (is UIFW created category item? it should be synced)
                        bool syncVM = false;
                        // syncVM is true for the sidebar and for the app that owns
                        // currentCategoryEntity, which is set by DBChanged or by the default-focus
                        // preload.
                        if (process == GUIDef.SIDEBAR_PROCESS || (currentCategoryEntity != null && GetAppID(currentCategoryEntity) == process))
                        {
                            syncVM = true;
                        }
                        AddandRemoveChild(parentEntity, parentUID, syncVM, childEntityDataList);
                        entityManager.TryNotifyDataChanged(parentEntity);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("ErrorDB.retryCount = %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "UpdateChild", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 965);
                    }
                }
            }
        }

        #region RequestedFunction
        /// <summary>
        /// Sends BACK_TO_ROOT_PAGE for the resolved entity. An entity with an empty ID is rejected
        /// before any event is sent, and an unresolved UID does nothing at all.
        /// </summary>
        void RequestLoadPage(string process, string strUID)
        {
            int UID;
            Entity entity = EntityFromUID(process, strUID, out UID);
            if (entity != null)
            {
                FSLogger.DebugC("target : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, entity.ID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "RequestLoadPage", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 975);
                if (string.IsNullOrEmpty(entity.ID))
                {
                    FSLogger.ErrorC("EntityID is NUll", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "RequestLoadPage", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 978);
                    return;
                }

                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.BACK_TO_ROOT_PAGE, new ViewEventArgs(entity.ID, true));
                // Once the page asked for is the current one, the program is told so, under the names
                // that its core's listeners wait for (LauncherManagerBase, AddToHomeManager).
                if (Singleton.Resolve<FullViewModel>()?.GetCurrentTile()?.ID == entity.ID)
                {
                    IPCManager.GetInstance().NotifyBPIEvent(nameof(BPIEvent.REQUEST_LOAD_RESP), process);
                    IPCManager.GetInstance().NotifyBPIEvent(nameof(BPIEvent.LOADED), process);
                }
            }
        }

        void RequestMove(string process, string strUID, string strTimeout)
        {
            int UID;
            Entity entity = EntityFromUID(process, strUID, out UID);
            if (entity != null)
            {
                // Only the exact string "True" turns the timeout on; "true", null or any other
                // text gives false.
                bool timeout = strTimeout == "True" ? true : false;
                FSLogger.DebugC("target : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, entity.ID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "RequestMove", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 990);
                // The ViewController is resolved at call time, and the request is dropped when
                // none is registered.
                Singleton.Resolve<ViewController>()?.RequestMove(entity, timeout);
            }
        }

        /// <summary>
        /// Forwards a menu request for the resolved entity. Nothing happens when the UID does not
        /// resolve or no ViewController is registered.
        /// </summary>
        void RequestMenu(string process, string strUID)
        {
            int UID;
            Entity entity = EntityFromUID(process, strUID, out UID);
            if (entity != null)
            {
                FSLogger.DebugC("target : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, entity.ID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "RequestMenu", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 999);
                Singleton.Resolve<ViewController>()?.RequestMenu(entity);
            }
        }

        void SetFocus(string process, string strUID)
        {
            int UID;
            Entity entity = EntityFromUID(process, strUID, out UID);
            if (entity != null)
            {
                FSLogger.DebugC("target : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, entity.ID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "SetFocus", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1008);
                // Focus is set on the Tile that the entity manager holds for the entity, not on
                // the Entity itself.
                Singleton.Resolve<ViewController>()?.SetFocus(entityManager.GetTile(entity));
            }
        }
        #endregion RequestedFunction

        /// <summary>
        /// Builds the whole entity tree below one parent in two passes. First every entity row of
        /// the current DB is converted to tile data and staged in the entity manager by UID; then
        /// CreateAllEntity is called with the parent's UID. The staging area is cleared before and
        /// after, so data from a DB loaded earlier is not mixed in and nothing stays cached
        /// afterwards.
        /// </summary>
        void CreateAll(ControlDBHandler handler, Entity parentEntity, PresentationDataBase parentTileData)
        {
            using (new CheckTime(string.Format("[Load Data ({0})] CreateAllImpl: UID({1}) / EntityID({2})", CCDB.PATH, parentTileData?.UID, parentTileData?.componentID), "CreateAll", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1015))
            {
                if (parentEntity == null && parentTileData == null)
                {
                    FSLogger.Exception(new Exception("cateogryRoot is null"), "CreateAll", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1019);
                    return;
                }
                // A parent without child entities needs no tree. parentEntity alone is not enough,
                // because the tile data supplies the UID the tree starts from.
                if (parentTileData == null || string.IsNullOrEmpty(parentTileData.childEntityList))
                {
                    return;
                }

                List<TableEntity> dbEntities = GetAllEntityListFromDB(handler);
                entityManager.ClearPresentationDataBase();
                using (new CheckTime("Read DB", "CreateAll", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1031))
                {
                    // Rows that fail to convert are left out of the staging area instead of
                    // aborting the load.
                    if (dbEntities?.Count > 0)
                    {
                        for (int i = 0; i < dbEntities.Count; ++i)
                        {
                            PresentationDataBase dbData = GetTileData(handler, dbEntities[i]);
                            if (dbData != null)
                            {
                                entityManager.AddPresentationDataBase(dbEntities[i].UID, dbData);
                            }
                        }
                    }
                }

                using (new CheckTime("Create Entity", "CreateAll", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1046))
                {
                    entityManager.CreateAllEntity(handler, parentEntity, parentTileData.UID);
                }

                entityManager.ClearPresentationDataBase();
                dbEntities?.Clear();
            }
        }

        /// <summary>
        /// Reads extension.default_focus from the root's current element and stores it as
        /// sidebarDefaultFocus. An empty or missing value keeps the previous one, which starts as
        /// GUIDef.MEDIA_TILE_ID. Malformed JSON throws out of here into DBLoading's retry.
        /// </summary>
        void UpdateSideBarDefaultFocus(Entity entity)
        {
            if (entity.CurrentElement?.UIJson == null)
            {
                FSLogger.ErrorC("UIJson is null", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "UpdateSideBarDefaultFocus", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1059);
                return;
            }
            JToken jsonObject = JObject.Parse(entity.CurrentElement.UIJson);
            string focus = jsonObject["extension"]?["default_focus"]?.ToString() ?? "";

            if (!string.IsNullOrEmpty(focus))
            {
                FSLogger.InfoC("Set defaultFocus: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, focus, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "UpdateSideBarDefaultFocus", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1066);
                sidebarDefaultFocus = focus;
            }
        }

        /// <summary>
        /// Converts each received child to tile data and hands the list to UpdateEntityChildren for
        /// the parent in the current DB. Children that fail to convert are left out. A null or
        /// empty input still leads to UpdateEntityChildren, with an empty list. A child whose
        /// entityData is null throws in the log call, and the outer catch abandons the whole
        /// update.
        /// </summary>
        void AddandRemoveChild(Entity parentEntity, int parentUID, bool syncVM, List<EntityData> entityDataList)
        {
            try
            {
                if (parentEntity == null)
                {
                    FSLogger.ErrorC("[AddandRemoveChild Exception] parentEntity is null: ParentUID(%d1)", parentUID, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "AddandRemoveChild", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1077);
                    return;
                }

                FSLogger.InfoC("[AddandRemoveChild] ParentUID(%d1) / ParentEntityID(%s1)", parentUID, 9999999L, 9999999L, 9999999L, 9999999L, parentEntity.ID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "AddandRemoveChild", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1080);

                var child = new List<PresentationDataBase>();
                if (entityDataList == null || entityDataList.Count == 0)
                {
                    FSLogger.ErrorC("[AddandRemoveChild Info] No Child Entities of ParentUID(%d1)", parentUID, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "AddandRemoveChild", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1084);
                }
                else
                {
                    for (int i = 0; i < entityDataList.Count; i++)
                    {
                        FSLogger.InfoC("parent[%d3]'s ChildList[%d1] - [%d2][%s1]", i, entityDataList[i].entityData.UID, entityDataList[i].entityData.parentUID, 9999999L, 9999999L, entityDataList[i].entityData.componentID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "AddandRemoveChild", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1090);
                        PresentationDataBase presentationData = GetTileData(entityDataList[i]);
                        if (presentationData == null)
                        {
                            FSLogger.ErrorC("[AddandRemoveChild Exception] No Child Data: ParentUID(%d1)", parentUID, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "AddandRemoveChild", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1094);
                            continue;
                        }
                        child.Add(presentationData);
                    }
                }

                entityManager.UpdateEntityChildren(CCDB.PATH, parentEntity, child, syncVM);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Fail AddandRemoveChild %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "AddandRemoveChild", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1105);
                return;
            }
        }

        /// <summary>
        /// Reports whether path names a readable file that starts with the SQLite header. A missing
        /// file, a file shorter than 16 bytes, a header mismatch and any I/O exception all give
        /// false.
        /// </summary>
        public bool CheckDBFile(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    return false;
                }
                byte[] buf = new byte[16];
                FSLogger.InfoC("CehckDBHeaader - 4", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CheckDBFile", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1119);
                using (FileStream fs = File.OpenRead(path))
                {
                    long length = fs.Length;
                    if (length < 16)
                    {
                        return false;
                    }
                    fs.Read(buf, 0, 16);
                    FSLogger.InfoC("CehckDBHeaader - 5", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CheckDBFile", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1128);
                    if (IsDBHeader(buf))
                    {
                        return true;
                    }
                }
            }
            catch (DirectoryNotFoundException e)
            {
                FSLogger.Error(e, "CheckDBFile", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1138);
            }
            catch (FileNotFoundException e)
            {
                FSLogger.Error(e, "CheckDBFile", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1142);
            }
            catch (Exception e)
            {
                FSLogger.Error(e, "CheckDBFile", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 1146);
            }
            return false;
        }

        /// <summary>
        /// Compares the buffer with the well-known SQLite format header text. Positions 6 and 13 to
        /// 15 are not compared, and the buffer needs at least 13 bytes.
        /// </summary>
        private bool IsDBHeader(byte[] buf)
        {
            return (buf[0] == 'S') &&
                        (buf[1] == 'Q') &&
                        (buf[2] == 'L') &&
                        (buf[3] == 'i') &&
                        (buf[4] == 't') &&
                        (buf[5] == 'e') &&
                        (buf[7] == 'f') &&
                        (buf[8] == 'o') &&
                        (buf[9] == 'r') &&
                        (buf[10] == 'm') &&
                        (buf[11] == 'a') &&
                        (buf[12] == 't');
        }

        /// <summary>
        /// True only for one fixed component ID: the recent tile that gets the one-time cold-boot
        /// handling in the element builders.
        /// </summary>
        private bool IsRecentTile(string id)
        {
            if (id == null)
            {
                return false;
            }
            return id == "s/livetv.recent_pig@Recent";
        }

        public void PrintEntityChildren(Tile tile)
        {
            entityManager.PrintChildren(tile);
        }
    } // - class PresentationData
}
