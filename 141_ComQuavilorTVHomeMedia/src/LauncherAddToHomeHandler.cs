/*
 * Keeps the launcher's live-TV tiles (the RF tuner tile, the TV Plus virtual-service tile, TV key
 * profile tiles and cable-box source tiles) in step with the TV's state. The constructor registers
 * the handler for service-list changes, TV key status, two config keys, reset and a
 * "removed_by_user" service command, and the finalizer undoes those registrations. All tile
 * changes go through one AppListManager. RemovedByUserCache remembers that the user removed the RF
 * tile, and VirtualServiceCache holds the last virtual-service count so that TV Plus is added or
 * removed only when that count moves to or from zero. On reset, an ordered list of source tile ids
 * is built and placed at the front of the reset list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;

using Tizen.Applications;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;

using Core = Tizen.TV.Service.CoBA.Core;
using TvMode = Tizen.TV.Broadcast.TVService.Types.TvMode;
using SOURCEINDEXValue = System.Collections.Generic.Dictionary<string, Tizen.TV.Service.CoBA.Core.Manager.SourceInfo>;

namespace Com.Quavilor.TV.Home.Media
{
    /// <summary>
    /// The private constructor and the Singleton base mean that the first GetInstance call does all
    /// the listener and command registration below.
    /// </summary>
    class LauncherAddToHomeHandler : Singleton<LauncherAddToHomeHandler>, IConfigBoolListener, IConfigIntListener, IServiceListChangedListener, IHandleService, ITVKeyStatusListener, IChangeApp, IReset
    {
        /// <summary>
        /// Handle returned by RegisterCommand; the finalizer passes it back to UnregisterCommand
        /// only when it is non-null.
        /// </summary>
        private object serviceCommand;
        /// <summary>
        /// Every tile check, insert and remove in this class goes through this manager, which is
        /// created with this handler as its argument.
        /// </summary>
        AppListManager alm;

        public static readonly string LIVETV_TV_ID = Core.Component.ComponentID("s/livetv", "RF");
        public static readonly string LIVETV_TVPLUS_ID = Core.Component.ComponentID("s/livetv", "TVPLUS");
        /// <summary>
        /// Ends in "/" so that a profile uuid can be appended to it (as MakeAddToHomeList does) and
        /// cut off again with Substring in OnTVKeyStatusChanged.
        /// </summary>
        public static readonly string LIVETV_TVKEY_ID_PREFIX = Core.Component.ComponentID("s/livetv", "TVKEY/");

        private static readonly string SERVICE_CMD_REMOVED_BY_USER = "removed_by_user";
        /// <summary>
        /// Text registered together with the command name: a ComponentID key whose value is the RF
        /// tile id, the form OnCommand checks for.
        /// </summary>
        private static readonly string SERVICE_CMD_DOXYGEN = "key: ComponentID, value:[" + LIVETV_TV_ID + "]";

        private LauncherAddToHomeHandler()
        {
            serviceCommand = null;

            // Registering here lets OnReset add the source tiles whenever the launcher list is
            // reset.
            HandlerManager.GetInstance().AddResetListener(this);

            TVServiceManager service = Singleton<TVServiceManager>.GetInstance();
            service.RegisterServiceListChangedHandler(this);
            alm = new AppListManager(this);
            Singleton<TVKeyManager>.GetInstance().RegisterEventHandler(this);

            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.FSCFG_WATCHINGTV_TO_ADDTOHOME, this);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.FSCFG_APPLIST_NUMBER_OF_VIRTUAL_SERVICE, this);

            // If the configured virtual-service count differs from the cached one, an event is
            // sent so that OnVirtualServiceEvent adds or removes TV Plus and updates the cache.
            // Example: config 2 with cache 0 adds TV Plus and stores 2. If the config read fails,
            // nothing is sent.
            Int32 configValue;
            if (FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FSCFG_APPLIST_NUMBER_OF_VIRTUAL_SERVICE, out configValue))
            {
                int lastCountFromCache = Singleton<VirtualServiceCache>.GetInstance().GetLastCount();
                if (lastCountFromCache != configValue)
                    FSEventManager.Send<FSEventManager.Object>(OnVirtualServiceEvent, new FSEventManager.Object(this, new object[] { configValue }));
            }

            // Registered last, after all other listeners are in place.
            serviceCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand(SERVICE_CMD_REMOVED_BY_USER, SERVICE_CMD_DOXYGEN, this);
        }

        /// <summary>
        /// Undoes each registration made in the constructor; the command is unregistered only if
        /// registration returned a handle.
        /// </summary>
        ~LauncherAddToHomeHandler()
        {
            if (serviceCommand != null)
            {
                Singleton<ServiceManager>.GetInstance().UnregisterCommand(serviceCommand);
            }

            TVServiceManager service = Singleton<TVServiceManager>.GetInstance();
            service.UnregisterServiceListChangedHandler(this);
            Singleton<TVKeyManager>.GetInstance().UnregisterEventHandler(this);

            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.FSCFG_WATCHINGTV_TO_ADDTOHOME, this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.FSCFG_APPLIST_NUMBER_OF_VIRTUAL_SERVICE, this);

            HandlerManager.GetInstance().RemoveResetListener(this);
        }

        /// <summary>
        /// With RF channels present, the RF tile is added unless it already exists or the user
        /// removed it. Its position depends on where TV Plus and the provider (meta) source tile
        /// sit in the current list. With no RF channels, the tile is removed unless the TV mode
        /// used for source changes still reports services.
        /// </summary>
        public void OnServiceListChanged(ServiceListChangedEventArgs e)
        {
            FSLogger.InfoC("AddToHomeHandler - OnServiceListChangedEvent");

            int lcnList = e.LiveTVServiceCount;
            FSLogger.DebugC("LiveTV(RF) Channel Count is %d1", lcnList);

            if (lcnList > 0)
            {
                if (alm.CheckComponent(LIVETV_TV_ID))
                {
                    return;
                }
                if (Singleton<RemovedByUserCache>.GetInstance().CheckRemovedByUser(LIVETV_TV_ID))
                {
                    return;
                }

                FSLogger.DebugC("Add LiveTV (%s1)", s1: LIVETV_TV_ID);

                // A null component list stops the add entirely.
                List<string> comps = alm.Components();
                if (comps == null)
                {
                    return;
                }

                int indexTVPlus = comps.FindIndex(comp => comp == LIVETV_TVPLUS_ID);
                int indexMeta = -1;
                SourceType msoSource;
                SourceManager.GetInstance().GetProviderSourceType(out msoSource);
                FSLogger.DebugC("msoSource[%s1]", s1: FSLogger.GetEnumName(msoSource));
                string metaComp = null;
                // A meta tile is looked for only when the provider source is neither TV nor NONE.
                // It is matched by the first component id that contains the source type's name; if
                // none matches, the index stays -1 and metaComp stays null.
                if ((msoSource != SourceType.TV) && (msoSource != SourceType.NONE))
                {
                    indexMeta = comps.FindIndex(comp => comp.Contains(msoSource.ToString()));
                    metaComp = comps.Find(comp => comp.Contains(msoSource.ToString()));
                }
                FSLogger.DebugC("indexTVPlus[%d1], indexMeta[%d2], metaComp[%s1]", indexTVPlus, indexMeta, s1: metaComp);

                // indexToAdd is the slot just before whichever of TV Plus or the meta tile comes
                // first. Example: TV Plus at 4 and meta at 2 gives 1. If both are absent it is -2,
                // and if the first one found is at 0 it is -1; in both cases no anchor tile is
                // read.
                int indexToAdd = -1;

                if (indexTVPlus < 0)
                {
                    indexToAdd = indexMeta - 1;
                }
                else if (indexMeta < 0)
                {
                    indexToAdd = indexTVPlus - 1;
                }
                else
                {
                    indexToAdd = (indexTVPlus < indexMeta ? indexTVPlus : indexMeta) - 1;
                }

                if (indexToAdd >= 0)
                {
                    string comp = comps[indexToAdd];
                    string oIapTypePrefix;
                    string sId;
                    // The anchor component id is split, and only its service id part is used to
                    // look up the preview "contentId".
                    Core.Component.SeperateComponentID(comp, out oIapTypePrefix, out sId);

                    PreviewManager previewManager = new PreviewManager();
                    string contentId = "";
                    previewManager.Get(sId, "contentId", ref contentId);
                    // When the tile just before TV Plus or meta carries the "QUAVILOR_SERVICE1"
                    // content id, both indexes are shifted down by indexToAdd + 1. The anchor tile
                    // and everything before it then no longer count. Example: indexToAdd 2 with TV
                    // Plus at 3 makes TV Plus 0, so the RF tile is placed as if TV Plus led the
                    // list.
                    if (contentId == "QUAVILOR_SERVICE1")
                    {
                        indexTVPlus -= (indexToAdd + 1);
                        indexMeta -= (indexToAdd + 1);
                        FSLogger.DebugC("Modified :: ss1Index[%d1] indexTVPlus[%d2], indexMeta[%d3]", indexToAdd, indexTVPlus, indexMeta);
                    }
                }

                // previous is handed to InsertComponent as the neighbour tile, and it stays null
                // unless TV Plus or the meta tile is at index 0. Examples: TV Plus 0 and meta 1
                // give metaComp; TV Plus 0 and meta 3 give TV Plus; TV Plus 2 and meta 0 give
                // metaComp.
                string previous = null;
                if (indexTVPlus == 0)
                {
                    if (indexMeta == 1)
                    { previous = metaComp; }
                    else
                    { previous = LIVETV_TVPLUS_ID; }
                }
                else if (indexMeta == 0)
                {
                    previous = metaComp;
                }

                FSLogger.DebugC("previous[%s1]", s1: previous);
                // The move argument is false. InsertCompToAppListManager skips the insert if the
                // RF tile already exists.
                InsertCompToAppListManager(previous, LIVETV_TV_ID, false);
            }
            else
            {
                // The RF count in the event is zero, so the service count for the TV source's
                // antenna and service mode is checked as a second opinion. A non-zero count keeps
                // the tile. If the mode lookup fails, execution falls through and the tile is
                // removed.
                int liveTVTVModeCount = 0;
                TvMode livetvMode;
                if (Singleton<TVServiceManager>.GetInstance().GetTvModeForSourceChange(TVSourceType.TV, out livetvMode) == true)
                {
                    liveTVTVModeCount = Singleton<TVServiceManager>.GetInstance().GetServiceCount(livetvMode.antennaMode, livetvMode.serviceMode);
                    FSLogger.Error(String.Format("livetvChannelsOfLivetvTvMode: {0}", liveTVTVModeCount));
                    if (liveTVTVModeCount != 0)
                        return;
                }
                else
                    FSLogger.Error("Failed to get livetv TvMode");
                RemoveCompFromAppListManager(LIVETV_TV_ID);
            }
        }

        /// <summary>
        /// On Android TV the reset list is left unchanged. Otherwise the ids from MakeAddToHomeList
        /// are inserted in order at index 0, ahead of every id already in the list.
        /// </summary>
        public void OnReset(List<string> list)
        {
            FSLogger.InfoC("OnReset Called");
            foreach (string str in list)
            {
                FSLogger.DebugC("  [B] ID:[%s1]", s1: str);
            }

            if (FSSystemProperty.IsAndroidTV)
            {
                // DO NOTHING
            }
            else
            {
                List<string> sourceList;
                MakeAddToHomeList(out sourceList);
                list.InsertRange(0, sourceList);

                foreach (string str in list)
                {
                    FSLogger.DebugC("  [A] ID:[%s1]", s1: str);
                }
            }
        }

        /// <summary>
        /// Adding the RF tile by hand clears its removed-by-user flag, so OnServiceListChanged can
        /// add it again later. The id is compared case-insensitively, and a null id is ignored.
        /// </summary>
        public void OnAddApp(string id)
        {
            FSLogger.ErrorC("OnAddApp called!");
            if (id == null)
            {
                return;
            }

            FSLogger.ErrorC("id: %s1", s1: id);
            if (String.Compare(id, LIVETV_TV_ID, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) == 0)
            {
                FSLogger.ErrorC("Set %s1 false", s1: LIVETV_TV_ID);
                Singleton<RemovedByUserCache>.GetInstance().UpdateCache(LIVETV_TV_ID, false);
            }
        }

        public void OnRemoveApp(string id)
        {
            // Do nothing
        }

        public void OnMoveApp(string id)
        {
            // Do nothing
        }

        /// <summary>
        /// Only FSCFG_WATCHINGTV_TO_ADDTOHOME is handled. Switching it on clears the RF
        /// removed-by-user flag, and switching it off changes nothing.
        /// </summary>
        public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
        {
            FSLogger.InfoC("Config Changed : key[%s1] value[%s2]", s1: FSLogger.GetEnumName(key), s2: changedValue ? "T" : "F");
            switch (key)
            {
                case FSConfigAdapter.BoolKey.FSCFG_WATCHINGTV_TO_ADDTOHOME:
                    if (changedValue)
                    {
                        Singleton<RemovedByUserCache>.GetInstance().UpdateCache(LIVETV_TV_ID, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// A change to the virtual-service count is forwarded as an event carrying the new value,
        /// on the same path the constructor uses.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.InfoC("Config Changed : key[%s1] value[%d1]", changedValue, s1: FSLogger.GetEnumName(key));
            switch (key)
            {
                case FSConfigAdapter.IntKey.FSCFG_APPLIST_NUMBER_OF_VIRTUAL_SERVICE:
                    FSEventManager.Send<FSEventManager.Object>(OnVirtualServiceEvent, new FSEventManager.Object(this, new object[] { changedValue }));
                    break;
            }
        }

        /// <summary>
        /// Each launcher tile whose id contains the TV key prefix is kept if its uuid still
        /// resolves to profile data. Otherwise it is removed. Nothing happens when there are no
        /// such tiles, and the isEnabled value is not read.
        /// </summary>
        public void OnTVKeyStatusChanged(bool isEnabled)
        {
            List<string> allComps = alm.Components();
            List<string> tvKeyComps = allComps == null ? null : allComps.Where(id => id.Contains(LIVETV_TVKEY_ID_PREFIX)).ToList();

            if (tvKeyComps == null || tvKeyComps.Count == 0)
            {
                FSLogger.DebugC("There is no tvkey launcehr tile. Skip to check");
                return;
            }

            TVKeyManager.TVKeyCacheData newProfiles;
            Singleton<TVKeyManager>.GetInstance().GetTVKeyProfiles(out newProfiles);

            foreach (string tvKeyComp in tvKeyComps)
            {
                // The uuid is whatever follows the prefix length, the reverse of the id built in
                // MakeAddToHomeList.
                string uuid = tvKeyComp.Substring(LIVETV_TVKEY_ID_PREFIX.Length);

                TVKeyManager.TVKeyProfileInfo profileData;
                if (Singleton<TVKeyManager>.GetInstance().GetTVKeyProfileData(uuid, out profileData) && profileData != null)
                {
                    FSLogger.InfoC("%s1 is installed tvkey profile", s1: tvKeyComp);
                    continue;
                }

                if (alm.CheckComponent(tvKeyComp))
                {
                    FSLogger.ErrorC("%s1 is deleted tvkey profile", s1: tvKeyComp);
                    alm.RemoveComponent(tvKeyComp);
                }
            }
        }

        /// <summary>
        /// Handles only the "removed_by_user" command, matched case-insensitively. If any value
        /// equals the RF tile id and the manager holds at least one matching component, the RF tile
        /// is flagged as removed by the user, which blocks automatic re-adding in
        /// OnServiceListChanged.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            if (String.Compare(command, SERVICE_CMD_REMOVED_BY_USER, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) != 0)
            {
                FSLogger.ErrorC("Invalid Command:[%s1]", s1: command);
                return;
            }

            if (values == null || values.Count == 0)
            {
                FSLogger.ErrorC("Wrong KVP!!!");
                return;
            }

            foreach (KeyValuePair<string, string> kvp in values)
            {
                if (String.Compare(kvp.Value, LIVETV_TV_ID, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase) == 0)
                {
                    List<Core.Component> comps = new List<Core.Component>();
                    alm.GetComponents(LIVETV_TV_ID, ref comps);
                    if (comps == null || comps.Count == 0)
                    {
                        // This return leaves the whole method, so any key/value pairs not yet
                        // visited are skipped.
                        return;
                    }

                    foreach (Core.Component rfComp in comps)
                    {
                        FSLogger.ErrorC("rfComp ID %s1", s1: rfComp.ID);
                        // Each matching component writes the same flag, so one match or several
                        // give the same cache state.
                        Singleton<RemovedByUserCache>.GetInstance().UpdateCache(LIVETV_TV_ID, true);
                    }
                }
            }
        }

        /// <summary>
        /// True only for source types that SourceManager reports as valid HDMI sources.
        /// </summary>
        private static bool IsAutoDetectionSupportSource(SourceType sourceType)
        {
            if (SourceManager.GetInstance().IsValidHdmiSource(sourceType))
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Returns false only when auto detection during first setup is unsupported and the system
        /// state is "PNP_SETUP"; in every other case it returns true.
        /// </summary>
        private bool NeedToAddDetectedSources()
        {
            String systemState;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FSCFG_SYSTEM_STATE, out systemState);
            if (FSSystemProperty.IsAutoDetectionOOBESupport == false && systemState == "PNP_SETUP")
            {
                FSLogger.InfoC("Auto Detection is not supported during OOBE. Do not add source tiles to launcher.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Copies from SourceManager's current list only the entries whose type passes
        /// IsConfigurableSource. The out value is null, not empty, when nothing passes, so callers
        /// must handle null.
        /// </summary>
        private void GetCurrentSourceList(out SOURCEINDEXValue sourceList)
        {
            sourceList = new SOURCEINDEXValue();
            SOURCEINDEXValue availableSourceList;
            SourceManager.GetInstance().GetCurrentSourceInfoList(out availableSourceList);
            List<string> keys = availableSourceList.Keys.ToList();
            foreach (string key in keys)
            {
                if (IsConfigurableSource(availableSourceList[key].SourceType))
                {
                    sourceList.Add(key, availableSourceList[key]);
                    SourceManager.PrintSourceInfo(availableSourceList[key]);
                }
            }
            if (sourceList.Count() == 0)
                sourceList = null;
            return;
        }

        /// <summary>
        /// Accepts HDMI sources, as defined by IsAutoDetectionSupportSource, plus the listed tuner,
        /// Android TV and XR types. Any other type is dropped from the current source list.
        /// </summary>
        private static bool IsConfigurableSource(SourceType sourceType)
        {
            if (IsAutoDetectionSupportSource(sourceType)
                || sourceType == SourceType.ANDROID_TV
                || sourceType == SourceType.XR
                || sourceType == SourceType.ATV
                || sourceType == SourceType.DTV
                || sourceType == SourceType.CATV
                || sourceType == SourceType.DTV_ANT_YPbPr
                || sourceType == SourceType.DTV_CAB_YPbPr
                || sourceType == SourceType.RSETTUNER)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the front tile list for a reset. The build order decides the final order: cable
        /// boxes and RF are added first, the provider's own tile goes to the head, then TV key
        /// profiles and TV Plus are each inserted at index 0. So TV Plus, when enabled, ends up
        /// first. An exception is logged, and the entries added before it are still returned.
        /// </summary>
        private void MakeAddToHomeList(out List<string> frontSourceList)
        {
            using (new CheckTime("MakeAddToHomeList"))
            {
                frontSourceList = new List<string>();
                try
                {
                    SOURCEINDEXValue availableSourceList = new SOURCEINDEXValue();
                    bool needToAddDetectedSources = NeedToAddDetectedSources();
                    GetCurrentSourceList(out availableSourceList);
                    // HDMI sources that were set up other than by auto detection survive only when
                    // NeedToAddDetectedSources allows it; all other sources are kept. A null list
                    // stays null because of the ?. operators.
                    availableSourceList = availableSourceList?.Where(kvp =>
                    {
                        if (IsAutoDetectionSupportSource(kvp.Value.SourceType) &&
                        kvp.Value.SettingMethod != SourceSettingMethod.AUTO_DETECTION)
                        {
                            FSLogger.DebugC("... Check %s1. (needToAddDetectedSources: %s2)", s1: FSLogger.GetEnumName(kvp.Value.SourceType), s2: needToAddDetectedSources ? "T" : "F");
                            return needToAddDetectedSources;
                        }
                        return true;
                    })?.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

                    SourceType msoSource;
                    SourceManager.GetInstance().GetProviderSourceType(out msoSource);

                    if (availableSourceList != null)
                    {
                        foreach (KeyValuePair<string, SourceInfo> source in availableSourceList)
                        {
                            if (SourceManager.GetInstance().IsLiveTVCableBox(source.Value))
                            {
                                string servename = SourceManager.GetInstance().GenerateSourceID(source.Value);
                                // The cable box whose type equals the provider source goes to the
                                // head, and the others are appended in dictionary order.
                                if (msoSource == source.Value.SourceType)
                                {
                                    FSLogger.InfoC("Add [%s1] at the head. (MetaSTB)", s1: servename);
                                    frontSourceList.Insert(0, Core.Component.ComponentID("s/livetv", servename));
                                }
                                else
                                {
                                    FSLogger.InfoC("Add [%s1] at the front", s1: servename);
                                    frontSourceList.Add(Core.Component.ComponentID("s/livetv", servename));
                                }
                            }
                        }
                    }

                    // RF is listed only on devices with a tuner and RF channels. It leads this
                    // part of the list when the provider source is TV, and is otherwise appended
                    // after the cable boxes.
                    if (FSSystemProperty.NumberOfTuner != 0)
                    {
                        if (Singleton<TVServiceManager>.GetInstance().GetRFChannelCount() != 0)
                        {
                            if (msoSource == SourceType.TV)
                            {
                                FSLogger.InfoC("Add RF at the head (Meta RF)");
                                frontSourceList.Insert(0, LIVETV_TV_ID);
                            }
                            else
                            {
                                frontSourceList.Add(LIVETV_TV_ID);
                            }
                        }
                    }

                    TVKeyManager.TVKeyCacheData tvKeyData;
                    if (Singleton<TVKeyManager>.GetInstance().GetTVKeyProfiles(out tvKeyData) && tvKeyData != null)
                    {
                        // Source to tv-key profile. Last installed profiles take last places in the app list.
                        tvKeyData.profiles.Reverse();
                        // Each profile is inserted at index 0, so the profile visited last ends up
                        // first among them, ahead of the cable-box and RF entries.
                        foreach (TVKeyManager.TVKeyProfileInfo profile in tvKeyData.profiles)
                        {
                            frontSourceList.Insert(0, Core.Component.ComponentID("s/livetv", "TVKEY/" + profile.uuid));
                        }
                    }

                    Int32 virtualServiceEnable;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FSCFG_APPLIST_NUMBER_OF_VIRTUAL_SERVICE, out virtualServiceEnable);
                    // Any non-zero count means TV Plus is enabled. If the config read fails, the
                    // out value keeps whatever GetConfigInt assigned.
                    if (virtualServiceEnable != 0)
                    {
                        FSLogger.InfoC("Add TVPlus at the head");
                        frontSourceList.Insert(0, LIVETV_TVPLUS_ID);
                    }

                    foreach (string str in frontSourceList)
                    {
                        FSLogger.InfoC("  2Front ID:[%s1]", s1: str);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception: %s1", s1: e.Message);
                }
            }
        }

        /// <summary>
        /// Acts only on changes to or from zero, compared against the cached count. Moving from
        /// non-zero to 0 removes TV Plus; moving from 0 to non-zero adds it with no neighbour if it
        /// is absent. Moving from 2 to 3 only updates the cache, which is always written
        /// afterwards.
        /// </summary>
        private void OnVirtualServiceEvent(FSEventManager.Object context)
        {
            // param[0] must hold a boxed Int32, as both senders pass.
            int virtualServiceCount = (Int32)context.param[0];

            int previouseCountFromCache = Singleton<VirtualServiceCache>.GetInstance().GetLastCount();
            FSLogger.InfoC("OnVirtualServiceEvent for MAIN Thread [NumOfVirtualService:%d1, previouseCountFromCache:%d2]", virtualServiceCount, previouseCountFromCache);
            if (virtualServiceCount == 0)
            {
                if (previouseCountFromCache != 0)
                {
                    FSLogger.DebugC("Virtual Service Count is 0 ===> remove TVPlus!");
                    RemoveCompFromAppListManager(LIVETV_TVPLUS_ID);
                }
            }
            else
            {
                if (previouseCountFromCache == 0 && !alm.CheckComponent(LIVETV_TVPLUS_ID))//VirtualService Count 1 => 0 => 1
                {
                    FSLogger.DebugC("Virtual Service Count is %d1 ===> Add TVPlus (%s1)", virtualServiceCount, s1: LIVETV_TVPLUS_ID);
                    InsertCompToAppListManager(null, LIVETV_TVPLUS_ID, false);
                }
            }
            Singleton<VirtualServiceCache>.GetInstance().UpdateCache(virtualServiceCount);
        }

        /// <summary>
        /// Inserts id next to previous, with a null previous allowed, and only if the tile is not
        /// already present, so repeated calls do not add duplicates. A null result from
        /// InsertComponent is logged and not retried.
        /// </summary>
        private void InsertCompToAppListManager(string previous, string id, bool move = true, object userdata = null)
        {
            FSLogger.DebugC("InsertCompToAppListManager %s1", s1: id);
            int visibleCount = alm.VisibleChildCount(AppListManager.Type.Launcher);

            /* Don't add tile when there is the to-be-added tile */
            if (!alm.CheckComponent(id))
            {
                if (alm.InsertComponent(previous, id, move, userdata) == null)
                {
                    FSLogger.ErrorC("Cannot add %s1 to Lacunter", s1: id);
                }
            }
        }

        /// <summary>
        /// Removes the tile only if present, so calling it for an absent id does nothing.
        /// </summary>
        private void RemoveCompFromAppListManager(string id)
        {
            FSLogger.DebugC("RemoveCompFromAppListManager %s1", s1: id);

            /* Remove the to-be-removed tile if exists*/
            if (alm.CheckComponent(id))
            {
                alm.RemoveComponent(id);
            }
        }
    }
}
