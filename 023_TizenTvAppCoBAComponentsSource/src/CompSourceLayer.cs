/*
 * Builds and maintains a source-list layer whose child tiles come from the source manager, and
 * keeps them current as sources, TV service counts, launcher settings and home app positions
 * change. The constructor reads per-instance support features, creates the app list manager and,
 * depending on those features, the key handler and the external-layer handler, then loads source
 * data on a background thread. Run registers the source-list handler, the menu-visibility service
 * command, the focus observer and the vconf listener, then does the first child load. OnExit
 * undoes those registrations and clears the references. Change callbacks funnel into
 * UpdateChildItems or UpdateSourceMenu, and child focus toggles auto source change through the key
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Manager = Tizen.TV.Service.CoBA.Core.Manager;
using Broadcast = Tizen.TV.Broadcast;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// CompSourceLayer class
    /// Extends from the Component class
    /// Implements the "IChangeApp" interface
    /// Implements the "IHandleService" interface
    /// Implements the "IComponentListener" interface
    /// Implements the "ILauncherVconfChanged" interface
    /// </summary>
    /// <since_tizen> 3 </since_tizen>
    public class CompSourceLayer : Component, IChangeApp, IHandleService, IComponentListener, LauncherVconfManager.ILauncherVconfChanged
    {

        /// <summary>
        /// Tracks app entries for duplicate checks and for the insertion in OnMoveApp; it is nulled
        /// in OnExit, after which IsDuplicatedChild returns false.
        /// </summary>
        private AppListManager alm = null;
        /// <summary> ClassID </summary>
        /// <since_tizen> 3 </since_tizen>
        public static readonly string CLASS_ID = @"s/source.layer";
        /// <summary>
        /// Static, so it is shared by every instance: the service list cache is initialized at most
        /// once per process, and only by an instance with the TVPlus tile feature.
        /// </summary>
        static private bool initialized = false;

        /// <summary>
        /// Command name registered in Run; OnCommand matches incoming commands against it ignoring
        /// case.
        /// </summary>
        private static readonly string SERVICE_CMD_MENU = "change_source_menu_visibility";
        private static readonly string SERVICE_CMD_MENU_ON = "On";
        private static readonly string SERVICE_CMD_MENU_OFF = "Off";
        /// <summary>
        /// Help text passed with the command registration; the keys it lists are parsed in
        /// OnCommand as MenuItemType names, and the values are the On/Off strings.
        /// </summary>
        private static readonly string SERVICE_CMD_DOXYGEN = "Key:[" + "AddToHome" + "|" + "AnynetPlus" + "|" + "Edit" + "|" + "SetUpTV" + "|" + "UniversalRemote" + "|" + "ViewInformation" + "]" + ", " +
                "Value:[" + SERVICE_CMD_MENU_ON+"|"+SERVICE_CMD_MENU_OFF + "]";

        /// <summary>
        /// Stays null when the multiscreen layer feature is supported, so SetAutoSourceChange then
        /// returns false and resets do nothing.
        /// </summary>
        public SourceKeyEventHandler keyEventHandler = null;

        /// <summary> is activated </summary>
        private bool activated = false;
        /// <summary> Event Type</summary>
        private readonly uint mask = Mask.EventType.Focused | Mask.EventType.Unfocused;
        /// <summary>
        /// Kept so that OnExit can unregister the same delegate instance that Run registered.
        /// </summary>
        private Manager.SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;
        /// <summary>
        /// Created only when the TVPlus tile feature is supported; it reports changes through
        /// OnExternalLayerStateChanged.
        /// </summary>
        private TVPlusSupportedExternalLayerHandler tvplusSupportedExternalLayerHandler = null;
        private DelegateExternalLayerStateChanged delegateExternalLayerStateChanged = null;
        /// <summary>
        /// Handle returned by RegisterCommand; it stays null until Run, so OnExit skips
        /// unregistering if Run never happened.
        /// </summary>
        private object serviceCommand = null;

        // Feature
        private bool IsSupportAppTileForExternalLayer { get; set; } = true;
        /// <summary>
        /// The three feature flags are overwritten by UpdateSupportFeature before the constructor
        /// uses them, so the initializers matter only until then.
        /// </summary>
        private bool IsSupportTVPlusTileForExternalLayer { get; set; } = false;
        private bool IsSupportMSLayer { get; set; } = false;

        /// <summary>
        /// Reads the features configured for this InstanceID; these flags decide which handlers
        /// exist and how many children load synchronously.
        /// </summary>
        private void UpdateSupportFeature()
        {
            // Inverted: app tiles are supported unless the instance lists the no-app feature.
            IsSupportAppTileForExternalLayer = !CompSourceMultiviewCommon.HasSupportFeature(InstanceID, Globals.SUPPORT_FEATURE_NOAPP);
            IsSupportTVPlusTileForExternalLayer = CompSourceMultiviewCommon.HasSupportFeature(InstanceID, Globals.SUPPORT_FEATURE_TVPLUS);
            IsSupportMSLayer = CompSourceMultiviewCommon.HasSupportFeature(InstanceID, Globals.SUPPORT_FEATURE_MULTISCREEN_LAYER);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">Component instance</param>
        /// <param name="instanceId">Instance ID</param>
        /// <since_tizen> 3 </since_tizen>
        public CompSourceLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            using (new CheckTime("CompSourceLayer:Constructor"))
            {
                // Support Feature
                UpdateSupportFeature();

                // A single element serves as the current element; OnExit nulls both.
                Elements = new Element[] { new CompSourceLayerElement(this) };
                CurrentElement = Elements[0];

                // The control is created lazily on the first UpdateChildItems call.
                this.m_control = null;

                this.alm = new AppListManager(this);
                if (IsSupportMSLayer == false)
                {
                    // The key handler reads the visible child order through
                    // GetSortedVisibleChildList, passed as a delegate.
                    this.keyEventHandler = new SourceKeyEventHandler(this, new DelegateGetSortedVisibleChildList(this.GetSortedVisibleChildList), IsSupportTVPlusTileForExternalLayer);
                }

                if (IsSupportTVPlusTileForExternalLayer)
                {
                    // The delegate is held in a field for as long as the handler that calls it
                    // exists, and both are dropped together in OnExit.
                    this.delegateExternalLayerStateChanged = new DelegateExternalLayerStateChanged(this.OnExternalLayerStateChanged);
                    this.tvplusSupportedExternalLayerHandler = new TVPlusSupportedExternalLayerHandler(this.delegateExternalLayerStateChanged);
                }

                // Set here rather than in Run, so callbacks arriving between construction and exit
                // are processed; OnExit clears it.
                this.activated = true;
                this.PriorityLoad = true;

                // Guarded by the static flag, so a second instance with the TVPlus feature does
                // not reinitialize the cache.
                if (IsSupportTVPlusTileForExternalLayer && initialized == false)
                {
                    initialized = true;
                    using (new CheckTime("Call TVServiceManager.InitializeServiceListCache!!!"))
                    {
                        Singleton<Manager.TVServiceManager>.GetInstance().InitializeServiceListCache();
                    }
                }

                // Resets the shared other-app list; OnLauncherVconfChanged later feeds the same
                // call real key/value pairs.
                CompSourceCommon.SetOtherAppList(null, null);

                // Source data loads on its own thread, without a join, so it runs alongside the
                // rest of construction and Run.
                global::System.Threading.Thread getSource = new global::System.Threading.Thread(() => SourceData.GetInstance().Load());
                getSource.Start();
            }
        }

        /// <summary>
        /// Finalize
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        ~CompSourceLayer()
        {
            // The finalizer only logs; all release work happens in OnExit.
            FSLogger.DebugC();
        }

        /// <summary>
        /// OnExit
        /// </summary>
        /// <since_tizen> 3 </since_tizen>
        public override void OnExit()
        {
            base.OnExit();
            FSLogger.InfoC();

            // Cleared right after the base exit so later callbacks hit the activated checks and
            // return early.
            activated = false;

            if (IsSupportTVPlusTileForExternalLayer)
            {
                tvplusSupportedExternalLayerHandler?.Dispose();
                delegateExternalLayerStateChanged = null;
                tvplusSupportedExternalLayerHandler = null;
            }

            // serviceCommand is null if Run was never called, so there is nothing to unregister.
            if (this.serviceCommand != null)
            {
                Singleton<ServiceManager>.GetInstance().UnregisterCommand(this.serviceCommand);
            }
            Singleton<ComponentObserver>.GetInstance().UnsubscribeListener(this, this.mask);
            Manager.SourceManager.GetInstance().UnregisterEventHandler(this.delegateSourceListChangedEvent);
            this.delegateSourceListChangedEvent = null;
            Singleton<LauncherVconfManager>.GetInstance().UnregisterListener(this);

            // Dropping these references makes SetAutoSourceChange return false, IsDuplicatedChild
            // return false, and UpdateSourceMenu find nothing.
            this.keyEventHandler = null;
            this.alm = null;
            this.m_control = null;
            CurrentElement = null;
            Elements = null;
        }

        /// <summary>
        /// OnLauncherVconfChanged
        /// Called when the Launcher vconf is changed
        /// </summary>
        /// <param name="key">vconf key</param>
        /// <param name="value">vconf value</param>
        /// <since_tizen> 3 </since_tizen>
        public void OnLauncherVconfChanged(string key, string value)
        {
            // Updates the shared other-app list first, because the menus rebuilt next depend on
            // it.
            CompSourceCommon.SetOtherAppList(key, value);
            this.UpdateSourceMenuByOtherApp();
        }

        /// <summary>
        /// OnEosCategory
        /// Called when the Eos category occured
        /// </summary>
        /// <param name="category">category</param>
        /// <param name="value">value</param>
        /// <since_tizen> 3 </since_tizen>
        public void OnEosCategory(string category, string value)
        {
        }

        /// <summary>
        /// Allocation
        /// </summary>
        /// <param name="parent">Component instance</param>
        /// <param name="instanceId">Instance ID</param>
        /// <returns>Component instance</returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            // Factory used to create the layer for a parent and instance ID.
            return new CompSourceLayer(parent, instanceId);
        }

        /// <summary>
        /// Reloads children only when a TV or TVPlus tile's presence no longer matches the reported
        /// state; otherwise it just logs.
        /// </summary>
        private void OnExternalLayerStateChanged(TVPlusSupportedExternalLayerHandler.ChangedType type, int changedValue)
        {
            FSLogger.InfoC($"{this.ID} ({FSLogger.GetEnumName(type)}: {changedValue})");
            if (this.activated == false)
            {
                FSLogger.ErrorC($"{this.ID} is not activated!!!");
                return;
            }

            // RF count and TV key changes both decide whether a plain TV tile should be present.
            if (type == TVPlusSupportedExternalLayerHandler.ChangedType.RFCountChanged || type == TVPlusSupportedExternalLayerHandler.ChangedType.TVKeyStateChanged)
            {
                bool isTVTileAvailable = CompSourceCommon.IsTVTileAvailableForExternalLayer();
                Component tvTV = this.Child(Component.ComponentID(Globals.CLASS_ID_TV, Globals.TV_TV));
                // No TV tile yet: reload only if one is now available; otherwise there is nothing
                // to remove.
                if (tvTV == null)
                {
                    if (isTVTileAvailable)
                    {
                        FSLogger.InfoC($"No TV tile. Realod child {this.ID}");
                        UpdateChildItems(null);
                    }
                    return;
                }

                Globals.TVType tvType = CompSourceCommon.GetTVTypeFromComponent(tvTV);
                // A TV tile of another type is left alone; only a plain TV tile that is no longer
                // available triggers a reload.
                if (tvType.Equals(Globals.TVType.TV))
                {
                    if (!isTVTileAvailable)
                    {
                        FSLogger.InfoC($"Remove TV tile in { this.ID}");
                        UpdateChildItems(null);
                    }
                }
            }
            else if (type == TVPlusSupportedExternalLayerHandler.ChangedType.TVPlusCountChanged)
            {
                Component tvPlusTV = this.Child(Component.ComponentID(Globals.CLASS_ID_TV, Globals.TV_TVPLUS));
                // Reloads on a mismatch only: tile missing and count 3 reloads, tile present and
                // count 0 reloads, tile present and count 2 does nothing.
                if (((tvPlusTV == null && changedValue > 0) || (tvPlusTV != null && changedValue == 0)))
                {
                    FSLogger.InfoC($"Reload {this.ID} (tvplus count: {changedValue})");
                    UpdateChildItems(null);
                }
            }
        }

        private void OnSourceListChangedEvent(object sender, Manager.SourceListChangedEventArgs e)
        {
            FSLogger.InfoC("CompSourceLayer - SourceListChanged");
            // Passes the event args on so that removed entries are processed and the
            // member-changed list is stored.
            this.UpdateChildItems(e);
        }

        /// <summary>
        /// Single reload path for source-list events (with args) and for Run and external-layer
        /// changes (null args).
        /// </summary>
        private void UpdateChildItems(Manager.SourceListChangedEventArgs args)
        {
            if (this.activated == false)
            {
                FSLogger.ErrorC($"{this.ID} is not activated!!!");
                return;
            }

            if (args != null)
            {
                FSLogger.InfoC("Modified : "+args.modifiedList.Count+"  Removed : "+args.removedList.Count+"  Added : "+args.addedList.Count+"  MbrChanged : "+args.mbrChangedList.Count);
                // Stores the member-changed list in the SourceData singleton before loading.
                SourceData.GetInstance().MbrChangedList = args.mbrChangedList;
            }

            if (this.m_control == null)
            {
                // The control and its cache are built on first use and then reused for every later
                // reload.
                this.m_control = new ComponentControl(this, new CompSourceLayerCache(this));
            }

            // Resets auto source change for removed tiles before Load rebuilds the list, while
            // those children can still be found.
            this.ProcessRemovedList(args);

            // A virtual instance reloads only on real source-list events, never on the null-arg
            // calls.
            if (args != null || IsVirtual == false)
            {
                // Passes 1 only in sidebar mode on a non-virtual, non-multiscreen layer, and 0
                // otherwise; this matches the syncCount that Run uses.
                this.m_control.Load(!CompSourceCommon.IsSidebarMode || IsVirtual || IsSupportMSLayer ? 0 : 1);
            }
        }

        private void ProcessRemovedList(Manager.SourceListChangedEventArgs args)
        {
            if (args == null)
            {
                return;
            }

            // Removed entries are matched by InstanceID, but the reset uses the child's full ID.
            foreach (string id in args.removedList)
            {
                Component child = this.m_control?.listComponent?.Find((item) => item.InstanceID.Equals(id));
                if (child == null)
                {
                    // An ID that has no current child is logged and skipped.
                    FSLogger.InfoC($"removed item is not exitst : {id}");
                    continue;
                }
                this.keyEventHandler?.ResetAutoSourceChange(child.ID);
            }
        }

        /// <summary>
        /// IsDuplicatedChild
        /// </summary>
        /// <param name="childID">Component ID</param>
        /// <since_tizen> 3 </since_tizen>
        public bool IsDuplicatedChild(string childID)
        {
            // After OnExit the app list manager is gone, so no child counts as a duplicate.
            if (this.alm == null)
            {
                return false;
            }
            return this.alm.CheckComponent(childID);
        }

        /// <summary>
        /// GetSortedVisibleChildList
        /// </summary>
        /// <param name="sortedChildList">list for sorted ComponentID</param>
        /// <since_tizen> 3 </since_tizen>
        public void GetSortedVisibleChildList(ref List<string> sortedChildList)
        {
            // Appends the IDs of visible children in the control's list order to the caller's list
            // without clearing it first; the key handler uses this order.
            foreach (var item in this.m_control?.listComponent)
            {
                if (item.Visible == true)
                {
                    sortedChildList.Add(item.ID);

                    FSLogger.InfoC($"   sorted child list : {item.ID}");
                }
            }
        }

        /// <summary>
        /// SetAutoSourceChange
        /// </summary>
        /// <param name="ID">Component ID</param>
        /// <returns>bool for SetAutoSourceChange</returns>
        /// <since_tizen> 3 </since_tizen>
        public bool SetAutoSourceChange(string ID)
        {
            // Returns false when there is no key handler, that is on a multiscreen layer or after
            // exit.
            if (this.keyEventHandler == null)
            {
                return false;
            }
            return this.keyEventHandler.SetAutoSourceChange(ID);
        }

        /// <summary>
        /// ResetAutoSourceChange
        /// </summary>
        /// <param name="ID">Component ID</param>
        /// <since_tizen> 3 </since_tizen>
        public void ResetAutoSourceChange(string ID)
        {
            this.keyEventHandler?.ResetAutoSourceChange(ID);
        }

        /// <summary>OnAddApp called when an app added to <see cref="AppListManager"></see></summary>
        public void OnAddApp(string id)
        {
            FSLogger.DebugC("OnAddApp called!!!");
            // Additions and removals both refresh only the menu of the source tile that matches
            // the app ID.
            this.UpdateSourceMenu(id);
        }

        /// <summary>OnRemoveApp called when an app removed from <see cref="AppListManager"></see></summary>
        public void OnRemoveApp(string id)
        {
            FSLogger.InfoC("OnRemoveApp called!!!");
            this.UpdateSourceMenu(id);
        }

        /// <summary>
        /// Run
        /// </summary>
        /// <param name="syncCount">sync count</param>
        /// <since_tizen> 3 </since_tizen>
        public override void Run(int syncCount = 0)
        {
            // Forces 1 in sidebar mode on a non-virtual, non-multiscreen layer; otherwise the
            // caller's value is kept. For example, sidebar mode on a normal layer turns 0 into 1.
            syncCount = CompSourceCommon.IsSidebarMode && !IsVirtual && !IsSupportMSLayer ? 1 : syncCount;
            FSLogger.DebugC($"[{ID} (Virtual:{(IsVirtual?"T":"F")})] syncCount: {syncCount}");
            base.Run(syncCount);

            // Stored so OnExit can unregister this exact delegate.
            this.delegateSourceListChangedEvent = new Manager.SourceManager.SourceListChangedEvent(this.OnSourceListChangedEvent);
            Manager.SourceManager.GetInstance().RegisterEventHandler(this.delegateSourceListChangedEvent, false);

            this.serviceCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand(SERVICE_CMD_MENU, SERVICE_CMD_DOXYGEN, this);
            // The mask limits notifications to focus and unfocus, which OnCompPostCondition
            // handles.
            Singleton<ComponentObserver>.GetInstance().SubscribeListener(this, this.mask);
            Singleton<LauncherVconfManager>.GetInstance().RegisterListener(this);

            if (IsSupportTVPlusTileForExternalLayer)
            {
                // The handler starts after the registrations, so its first reports can already
                // reload children.
                tvplusSupportedExternalLayerHandler?.Initialize();
            }
            // First load with null args; a virtual instance skips it and waits for a source-list
            // event.
            this.UpdateChildItems(null);
        }

        /// <summary>
        /// OnMoveApp
        /// Called when an component is moved
        /// </summary>
        /// <param name="id">Component ID</param>
        public void OnMoveApp(string id)
        {
            if (!activated)
            {
                FSLogger.ErrorC($"{ID}({(IsVirtual ? "Virtual" : "Normal")}) is not activated!!!");
                return;
            }

            FSLogger.InfoC($"OnMoveApp - ID:[{id}]");

            // Acts only on the move that follows an add-to-home of this source; the ID is cleared
            // below, so the handling happens once.
            if (CompSourceBase.AddedToHomeSourceID != null && id.StartsWith(CompSourceBase.AddedToHomeSourceID))
            {
                if (id == Globals.LIVETV_TV_ID)
                {
                    bool tvPlusOnOff = true;
                    if (IsSupportTVPlusTileForExternalLayer)
                    {
                        string tvplusComponentID = Component.ComponentID(Globals.CLASS_ID_TV, Globals.TV_TVPLUS);
                        Component tvplusComponent = m_control.listComponent.Find((item) => item.ID == tvplusComponentID);
                        if (tvplusComponent != null)
                        {
                            // If a TVPlus tile already exists and is visible, nothing is inserted
                            // for the TV move.
                            tvPlusOnOff = !tvplusComponent.Visible;
                        }
                    }

                    if (tvPlusOnOff)
                    {
                        try
                        {
                            // Uses the first child of the TV class; if there is none, the
                            // exception below is caught and only logged.
                            Component tvComponent = m_control.listComponent.Find((item) => item.ClassID == Globals.CLASS_ID_TV);
                            if (tvComponent == null)
                            {
                                throw new Exception("TV is not created yet!!! Cannot find TV Source on CompSourceLayer");
                            }

                            Globals.TVType tvType = CompSourceCommon.GetTVTypeFromComponent(tvComponent);
                            // Inserts TVPlus only when the TV tile is really TVPlus and the app
                            // list does not already hold the TVPlus entry.
                            if (CompSourceCommon.RealTVType(tvType) == Globals.TVType.TVPlus &&
                                IsDuplicatedChild(Globals.LIVETV_TVPLUS_ID) == false)
                            {
                                List<string> listAllComponentIDs = this.alm.Components();
                                if (listAllComponentIDs != null)
                                {
                                    // Passes the entry before the moved ID: for [A, TV, B] the
                                    // index is 0, so A is passed; if TV is first or absent, the
                                    // index is below 0 and null is passed.
                                    int index = listAllComponentIDs.IndexOf(id) - 1;
                                    string resultID = (index >= 0) ? listAllComponentIDs[index] : null;
                                    this.alm.InsertComponent(resultID, Globals.LIVETV_TVPLUS_ID, false, null);
                                    SetTVPlusOnOff();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.InfoC($"Exception: {e.Message}");
                        }
                    }
                }
                else if (id == Globals.LIVETV_TVPLUS_ID)
                {
                    // Moving the TVPlus entry itself only applies the on/off rule.
                    SetTVPlusOnOff();
                }

                // Clearing the shared ID keeps later moves from repeating this handling.
                CompSourceBase.AddedToHomeSourceID = null;
                UpdateSourceMenu(id);
            }
        }

        private void UpdateSourceMenu(string id)
        {
            // Maps the external ID to a source component ID; null means the ID is not a source,
            // and nothing is updated.
            string sourceID = CompSourceCommon.CompSourceIDFromExtID(id);
            if (sourceID != null)
            {
                FSLogger.InfoC($"Update Source Menu : [{id}|{sourceID}]");
                // Only a child that is a CompSourceBase gets its menu rebuilt.
                CompSourceBase source = this.m_control?.listComponent.Find((item) => item.ID.Equals(sourceID)) as CompSourceBase;
                if (source != null)
                {
                    source.UpdateMenu();
                }
            }
        }

        private void UpdateSourceMenuByOtherApp()
        {
            FSLogger.DebugC();
            if (this.m_control == null)
            {
                return;
            }
            // Rebuilds every source tile's menu, since a change to the other-app list can affect
            // any of them.
            foreach (Component component in this.m_control.listComponent)
            {
                CompSourceBase source = component as CompSourceBase;
                if (source != null)
                {
                    source.UpdateMenu();
                }
            }
        }

        /// <summary>
        /// Switches TVPlus on through the Hybridcast API only when the config value is 0 and the
        /// database holds virtual services. For example, config 0 with 4 services calls the API,
        /// while config 1 does nothing.
        /// </summary>
        private void SetTVPlusOnOff()
        {
            int tvplusOnOff;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VI_CONTROL_HTV_ONOFF, out tvplusOnOff);
            int virtualCount = 0;
        
            Singleton<Manager.TVServiceManager>.GetInstance().GetVirtualServiceCount(ref virtualCount);
            FSLogger.InfoC($"virtual service count [vconf: {tvplusOnOff}] [DB: {virtualCount}]");

            if ((tvplusOnOff == 0) && virtualCount > 0)
            {
                Broadcast.Hybridcast.TVPlus.ITVPlus tvplus = Broadcast.Hybridcast.HybridcastAPIFactory.GetTVPlusAPI();
                if (tvplus == null)
                {
                    FSLogger.ErrorC("HybridcastAPIFactory.GetTVPlusAPI() returned NULL");
                    return;
                }

                bool isSuccess = tvplus.SetTVPlusOnOff(true);
                if (isSuccess == false)
                {
                    // A failure is only logged; no retry or rollback follows.
                    FSLogger.ErrorC("Failed to SetTVPlusOnOff");
                }
            }
        }

        /// <summary>
        /// OnCommand
        /// </summary>
        /// <param name="command"> String </param>
        /// <param name="values"> Dictionary </param>
        /// <param name="callback"> Method for Reply </param>
        /// <since_tizen> 3 </since_tizen>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            // Check Command
            if (string.Compare(command, SERVICE_CMD_MENU, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.CompareOptions.IgnoreCase) != 0)
            {
                // Any other command name is rejected after a case-insensitive comparison.
                FSLogger.ErrorC($"Invalid Command:[{command}]");
                return;
            }

            // Check Values
            if (values == null || values.Count == 0)
            {
                FSLogger.ErrorC($"Wrong KVP!!!");
                return;
            }

            // Starts from the current flags, so menu items not named in this command keep their
            // state.
            SourceMenuCreator.MenuItemType flags = SourceMenuCreator.VisibleOffFlag;
            // Flag Values
            foreach (var item in values)
            {
                try
                {
                    // "Off" sets the parsed item's bit and "On" clears it; other values are
                    // ignored. For example, {"Edit":"Off"} adds the Edit bit.
                    if (string.Compare(item.Value, SERVICE_CMD_MENU_OFF, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.CompareOptions.IgnoreCase) == 0)
                    {
                        // Enum.Parse ignores case; an unknown key throws, is caught below, and
                        // only that pair is skipped.
                        flags |= (SourceMenuCreator.MenuItemType)global::System.Enum.Parse(typeof(SourceMenuCreator.MenuItemType), item.Key, true);
                        FSLogger.InfoC($"OFF Menu Flag: {FSLogger.GetEnumName(flags)}");
                    }
                    else if (string.Compare(item.Value, SERVICE_CMD_MENU_ON, global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.CompareOptions.IgnoreCase) == 0)
                    {
                        flags &= ~(SourceMenuCreator.MenuItemType)global::System.Enum.Parse(typeof(SourceMenuCreator.MenuItemType), item.Key, true);
                        FSLogger.InfoC($"ON Menu Flag: {FSLogger.GetEnumName(flags)}");
                    }

                }
                catch (Exception e)
                {
                    FSLogger.ErrorC($"Exception: {e.Message}");
                }
            }

            // The merged flags are written back once, after all pairs have been applied.
            SourceMenuCreator.VisibleOffFlag = flags;
        }

        /// <summary>
        /// OnCompPreCondition
        /// </summary>
        /// <param name="eventType">CompEventType</param>
        /// <param name="obj">Object</param>
        /// <since_tizen> 3 </since_tizen>
        public bool OnCompPreCondition(CompEventType eventType, Object obj)
        {
            // Always returns false for every event type.
            return false;
        }

        /// <summary>
        /// OnCompPostCondition
        /// </summary>
        /// <param name="eventType">CompEventType</param>
        /// <param name="obj">Object</param>
        /// <since_tizen> 3 </since_tizen>
        public void OnCompPostCondition(CompEventType eventType, Object obj)
        {
            // obj is expected to be an Element whose Parent is the component; anything else gives
            // null and is ignored.
            Component component = (obj as Element)?.Parent as Component;
            // Only children whose parent's ID equals the source layer class ID are handled.
            if (component != null && component.Parent.ID.Equals(Globals.CLASS_ID_SOURCE_LAYER))
            {
                switch (eventType)
                {
                    case CompEventType.EVENT_TYPE_FOCUS:
                        FSLogger.InfoC($"OnFocused : {component.ID}");
                        // Focus enables auto source change for the tile and unfocus resets it;
                        // both go through the key handler and do nothing without it.
                        SetAutoSourceChange(component.ID);
                        break;
                    case CompEventType.EVENT_TYPE_UNFOCUS:
                        FSLogger.InfoC($"OnUnfocused : {component.ID}");
                        ResetAutoSourceChange(component.ID);
                        break;
                }
            }
        }

        /// <summary>
        /// OnCompNotify
        /// </summary>
        /// <param name="notiType">CompNotifyType</param>
        /// <param name="obj">Object</param>
        /// <since_tizen> 3 </since_tizen>
        public void OnCompNotify(CompNotifyType notiType, Object obj)
        {
        }
    }
}
