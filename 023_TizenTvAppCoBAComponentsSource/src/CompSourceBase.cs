/*
 * Represents one input source as a selectable component, built from the SourceInfo that
 * SourceManager holds for its instance ID. Run works out multiscreen-layer support, subscribes to
 * source-list changes and, for multiscreen sources, to the graphic-zoom config; it also refreshes
 * SourceInfo if it went stale. OnExit undoes these steps. Selecting the component switches the
 * source either before or after base handling, depending on SourceChangeFirstMode. Source-list
 * events update SourceInfo and visibility, follow MBR instance-ID changes and may queue a full
 * reload. The menu hooks decide which actions are enabled and carry out add-to-home, whose result
 * is kept in one static ID shared by all instances under a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.ScreenOnScreen.MVPreviewData;
using Tizen.TV.Service.CoBA.Core.Util;

/**
 * @ingroup     CompSource
 * @defgroup    CompSourceBase
 *
 * @brief       CompSourceBase
 *
 * @see         Component
 */
namespace Tizen.Tv.App.CoBA.Components.Source
{
    /**
     * Master Class for all sources,
     * Includes a field as a SourceInfo type.
     *
     * CompSource inherit the Component class
     *
     * @ingroup     CompSourceBase
     * @{
     */
    public class CompSourceBase : Component, IMenuEnabler, IMenuDelegator, IConfigIntListener
    {
        /// <summary>
        /// Shared by all instances so that writes and reads of addedToHomeSourceID from different
        /// threads go through one lock.
        /// </summary>
        private static object lockForAddToHome = new object();
        /// <summary>
        /// Component ID of the last successful add-to-home by any instance; each AddToHome attempt
        /// resets it to null first.
        /// </summary>
        private static string addedToHomeSourceID = null;
        /// <summary>
        /// Replaced only through UpdateSourceInfo, which ignores null, so once set it is never
        /// cleared back to null.
        /// </summary>
        public SourceInfo SourceInfo { get; private set; } = null;
        /// <summary>
        /// Kept so OnExit can unregister the exact delegate instance that Run registered; null
        /// while not subscribed.
        /// </summary>
        protected SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;
        /// <summary>
        /// Created only by the four-argument constructor and set to null in OnExit; AddToHome and
        /// IsDuplicatedChild check it for null before use.
        /// </summary>
        protected AppListManager alm = null;
        /// <summary>
        /// True makes OnSelected call DoSourceChange before base.OnSelected; false makes it call
        /// DoSourceChange after.
        /// </summary>
        protected bool SourceChangeFirstMode { get; set; } = true;
        /// <summary>
        /// Set in Run by InitializeMSLayer from the parent's features; it selects the focus rule,
        /// the zoom-config subscription and the flag passed to ChangeSource.
        /// </summary>
        protected bool IsSupportMSLayer { get; set; } = false;

        /// <summary>
        /// Part of the visibility rule in UpdateSourceInfo; while false the component stays hidden
        /// whatever the connection state.
        /// </summary>
        protected bool SoundBarVisible { get; set; } = true;

        public CompSourceBase(Component parent, string classId, string instanceId, SourceInfo sourceInfo)
            : base(parent, classId, instanceId)
        {
            // Must exist before IsDuplicated runs below, since IsDuplicatedChild queries it when
            // not in sidebar mode.
            alm = new AppListManager(null);

            UpdateSourceInfo(sourceInfo);

            // IsDuplicated returns true for every non-original component, so this logs each copy
            // placed outside the source layers.
            if (IsDuplicated() == true && IsOriginalComponent() == false)
            {
                FSLogger.InfoC("Duplicated : [" + ID + "]");
            }
        }

        /// <summary>
        /// Leaves SourceInfo and alm null, so members that read SourceInfo depend on a derived
        /// class setting it through UpdateSourceInfo.
        /// </summary>
        public CompSourceBase(Component parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
        }

        override public void OnExit()
        {
            // Cleared so that a stale selection flag cannot block OnSelected the next time a
            // source component is selected.
            SourceData.GetInstance().IsSelectedMSLayer = false;
            (CurrentElement as CompSourceElementBase)?.OnExit();

            base.OnExit();

            FSLogger.InfoC("[" + ID + " (parent: " + Parent?.ID + ")]");

            FinalizeMSLayer();

            // The null check skips unregistering when Run never subscribed, and clearing the field
            // prevents a second unregistration.
            if (delegateSourceListChangedEvent != null)
            {
                SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
                delegateSourceListChangedEvent = null;
            }

            // Matches Run, which registers the zoom listener only when IsSupportMSLayer was true
            // at that point.
            if (IsSupportMSLayer == true)
            {
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.MVPGraphicZoom, this);
            }

            //Delegate About AddToHome
            alm = null;
        }

        /// <summary>
        /// Looks up SourceInfo for instanceId and builds sourceType through a constructor taking
        /// (Component, string, SourceInfo). It returns null when SourceManager has no entry for the
        /// ID, or when the created object is not a Component.
        /// </summary>
        public static Component CreateSourceInstance(Type sourceType, Component parent, string instanceId)
        {
            SourceInfo source;
            SourceManager.GetInstance().GetSourceInfo(instanceId, out source);
            if (null == source)
            {
                FSLogger.ErrorC("Unavailable Instance ID : [" + instanceId + "]");
                return null;
            }

            return Activator.CreateInstance(sourceType, new object[] { parent, instanceId, source }) as Component;
        }

        override public void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            // Must come before the zoom registration below, because it sets IsSupportMSLayer.
            InitializeMSLayer();

            delegateSourceListChangedEvent = new SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
            SourceManager.GetInstance().RegisterEventHandler(delegateSourceListChangedEvent);

            if (IsSupportMSLayer == true)
            {
                FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.MVPGraphicZoom, this);
            }

            // Compares the held SourceInfo with SourceManager's current entry and catches changes
            // made while no handler was registered. Sources of type NONE are skipped.
            if (SourceInfo != null && SourceInfo.SourceType != SourceType.NONE)
            {
                SourceInfo source;
                SourceManager.GetInstance().GetSourceInfo(InstanceID, out source);
                // When SourceManager still has an entry that differs, the element is refreshed
                // through UpdateSourceInfo(…, true) and the item is redrawn.
                if (source != null && SourceInfo.Equals(source) == false)
                {
                    FSLogger.ErrorC("Update SourceInfo (" + ID + ")");
                    UpdateSourceInfo(source, true);
                    UpdateItem();
                }
            }

            // Element events are registered last, after SourceInfo has been brought up to date.
            var element = CurrentElement as CompSourceElementBase;
            if (element != null)
            {
                element.RegisterEvent();
            }
        }

        /// <summary>
        /// Multiscreen-layer sources always report priority 0 and take their answer from
        /// MVPreviewWantToFocusManager for the MS layer. Other sources claim focus with priority 10
        /// only when they are the current source. For example, instance "TV" with status Layer
        /// returns true, while any other instance in Layer status falls back to base.WantToFocus.
        /// </summary>
        override public bool WantToFocus(ref int priority)
        {
            if (IsSupportMSLayer == true)
            {
                priority = 0;
                return MVPreviewWantToFocusManager.GetValue(PreviewLayerType.MS);
            }
            else
            {
                string instanceId;
                CurrentSourceInfo.Status status;
                CurrentSourceInfo.GetCurrentSource(out instanceId, out status);
                if (!string.IsNullOrEmpty(instanceId) && instanceId.Equals(InstanceID))
                {
                    if (status == CurrentSourceInfo.Status.Playing || (instanceId.Equals("TV") && status == CurrentSourceInfo.Status.Layer))
                    {
                        priority = 10;
                        return true;
                    }
                }
                return base.WantToFocus(ref priority);
            }
        }

        override public void OnSelected(Element element)
        {
            FSLogger.InfoC("[" + ID + "] OnSelected!!!");

            // Stops the selection when the class ID is in the disclaimer list and Message.Show
            // reports the warning as shown. Nothing else runs in that case, including the source
            // change and the KPI report.
            if (Globals.needToCheckDisclaimerSourceList.Any(id => id == ClassID) && Message.Show(Message.Type.DisclaimerWarning))
            {
                FSLogger.ErrorC("[" + ID + "] Show DisclaimerWarning");
                return;
            }
            else if (SourceData.GetInstance().IsSelectedMSLayer == true)
            {
                FSLogger.ErrorC("[" + ID + "] is already selected once. Return");
                return;
            }

            // For sources outside the default list, a SEL_SOURCE_TYPE_FOR_SERO value of 0 together
            // with multiscreen support first tries to launch multiscreen; if that succeeds,
            // selection ends there.
            if (!Globals.defaultSourceList.Any(id => id == ID))
            {
                int valueForSero;
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SEL_SOURCE_TYPE_FOR_SERO, out valueForSero);
                if (valueForSero == 0 && IsSupportMSLayer == true)
                {
                    if (CompSourceMultiviewCommon.LaunchMultiScreenForSero(InstanceID))
                    {
                        return;
                    }
                }
            }

            // Whichever branch applies, DoSourceChange runs exactly once per selection that gets
            // past the checks above.
            if (SourceChangeFirstMode)
            {
                FSLogger.DebugC("SourceChangeFirstMode:" + (SourceChangeFirstMode ? "T" : "F"));

                DoSourceChange();
            }
            base.OnSelected(element);

            if (!SourceChangeFirstMode)
            {
                FSLogger.DebugC("SourceChangeFirstMode:" + (SourceChangeFirstMode ? "T" : "F"));

                DoSourceChange();
            }

            // Reached only when none of the early returns above was taken.
            KPIManager.SendSelect(this);
        }

        override public void OnFocused(Element element)
        {
            base.OnFocused(element);
            UpdateMenu();    // update for the case of Item Background change

        }

        override public void OnUnfocused(Element element)
        {
            // Clearing the flag when focus leaves allows OnSelected to proceed on the next
            // selection.
            SourceData.GetInstance().IsSelectedMSLayer = false;
            base.OnUnfocused(element);
        }

        /// <summary>
        /// Original components report the generic "SOURCE"; copies report the element title, or the
        /// source type name when there is no source element.
        /// </summary>
        override public string ContentInfo()
        {
            if (IsOriginalComponent())
            {
                return "SOURCE";
            }
            else
            {
                CompSourceElementBase element = CurrentElement as CompSourceElementBase;
                return element != null ? element.title : SourceInfo.SourceType.ToString();
            }
        }

        override public string ContentType()
        {
            return "source";
        }

        override public string AcceleratorSectionInfo()
        {
            // Uses the grandparent's title when it is a CompSource; otherwise the section is
            // labeled "Sources".
            CompSource parent = Parent.Parent as CompSource;
            return parent != null ? parent.Title() : "Sources";
        }

        override public string AcceleratorInfo()
        {
            CompSourceElementBase element = CurrentElement as CompSourceElementBase;
            return element != null ? element.title : SourceInfo.SourceType.ToString();
        }

        override public string AcceleratorType()
        {
            return "source";
        }

        override public string VoiceName()
        {
            CompSourceElementBase element = CurrentElement as CompSourceElementBase;
            // Uses rawTitle instead of title for voice, falling back to the source type name like
            // AcceleratorInfo does.
            return element != null ? element.rawTitle : SourceInfo.SourceType.ToString();
        }

        #region IMenuEnabler
        /// <summary>
        /// Maps each menu enabler type to a check on this component; any type not listed returns
        /// false.
        /// </summary>
        virtual public bool CheckMenuEnabler(MenuEnablerType type)
        {
            switch (type)
            {
                case MenuEnablerType.MbrAbility:
                    return HasMbrAbility();
                case MenuEnablerType.NotDuplicated:
                    {
                        // AoT support or signage mode disables this menu regardless of
                        // duplication.
                        if (CompSourceCommon.IsSupportAoT || FSSystemProperty.IsSignage)
                            return false;

                        return !IsDuplicated();
                    }
                case MenuEnablerType.Editable:
                    {
                        // Editing is disabled while any multiview, multiview-setup or multi-HDMI
                        // mode is on.
                        if (CompSourceMultiviewCommon.IsMultiViewOn
                            || CompSourceMultiviewCommon.IsMultiViewSetupOn
                            || CompSourceMultiviewCommon.IsMultiHdmiOn
                            )
                        {
                            return false;
                        }
                        return IsEditable();
                    }
                case MenuEnablerType.OriginalComponent:
                    return IsOriginalComponent();
                case MenuEnablerType.AnynetPlus:
                    return IsAnynetPlusMenuSupported();
                case MenuEnablerType.Usb:
                    return IsUsb();
                case MenuEnablerType.SetUpTVAvailable:
                    return IsSetUpTVAvailable();
                default:
                    {
                        return false;
                    }
            }
        }

        virtual public Boolean HasMbrAbility()
        {
            return false;
        }

        /// <summary>
        /// For an original component with instance X, checks both its own ID and
        /// ComponentID(LIVETV_CLASSID, X), so a LiveTV copy of the same source also counts.
        /// Non-original components always return true, which means NotDuplicated is never enabled
        /// for them.
        /// </summary>
        virtual public Boolean IsDuplicated()
        {
            if (IsOriginalComponent())
            {
                var liveTVCompID = Component.ComponentID(Globals.LIVETV_CLASSID, InstanceID);

                return IsDuplicatedChild(ID) || IsDuplicatedChild(liveTVCompID);
            }
            else
            {
                return true;
            }
        }
        virtual public Boolean IsEditable()
        {
            return false;
        }

        /// <summary>
        /// With a parent, the component is original only under the source layer or the featured
        /// layer. Without a parent, it is original only in sidebar mode.
        /// </summary>
        virtual public Boolean IsOriginalComponent()
        {
            if (Parent == null)
            {
                return CompSourceCommon.IsSidebarMode;
            }
            else
            {
                return Parent.ClassID == Globals.CLASS_ID_SOURCE_LAYER || Parent.ClassID == CompSourceFeaturedLayer.CLASS_ID;
            }
        }

        virtual public bool IsAnynetPlusMenuSupported()
        {
            // Source doesn't have this feature
            return false;
        }

        virtual public bool IsUsb()
        {
            // Source doesn't have this feature
            return false;
        }

        virtual public bool IsSetUpTVAvailable()
        {
            // Source doesn't have this feature
            return false;
        }
        #endregion IMenuEnabler

        #region IMenuDelegator
        /// <summary>
        /// Only original components act. Sources whose type supports LiveTV and that SourceManager
        /// reports as a LiveTV cable box are added under the LiveTV class ID instead of their own
        /// ID.
        /// </summary>
        virtual public void DelegateAddToHome()
        {
            FSLogger.InfoC("[" + ID + "] DelegateAddToHome() called!!!");

            if (IsOriginalComponent())
            {
                var id = ID;

                if (Globals.liveTVSupportSourceTypes.Any(type => type == SourceInfo.SourceType) && SourceManager.GetInstance().IsLiveTVCableBox(SourceInfo))
                {
                    id = Component.ComponentID(Globals.LIVETV_CLASSID, InstanceID);
                }

                AddToHome(id);
            }
        }

        /// <summary>
        /// First asks AddToHomeManager to build add info; if that works, it switches page and adds
        /// the component. Otherwise it falls back to alm.AddComponent. Either success records
        /// componentID in AddedToHomeSourceID and returns true. Failures and exceptions return
        /// false and leave the ID null.
        /// </summary>
        protected bool AddToHome(string componentID)
        {
            // lock for homescreen AddToHome
            AddedToHomeSourceID = null;

            // alm is null after OnExit or when the three-argument constructor was used.
            if (alm == null)
            {
                FSLogger.ErrorC("[" + componentID + "] ==> alm is null!!!");
                return false;
            }

            try
            {
                if (Singleton<AddToHomeManager>.GetInstance().MakeAddInfo(componentID, AddToHomeManager.AddType.HOME, AddToHomeManager.AddToHomeFrom.SIDEBAR))
                {
                    Singleton<AddToHomeManager>.GetInstance().SwitchPageAndAddComponent(AddToHomeManager.AddType.HOME);
                    // lock for homescreen AddToHome
                    AddedToHomeSourceID = componentID;
                    return true;
                }

                if (alm.AddComponent(componentID))
                {
                    FSLogger.InfoC("[" + componentID + "] ==> AddToHome requested");
                    // lock for homescreen AddToHome
                    AddedToHomeSourceID = componentID;
                    return true;
                }

                FSLogger.InfoC("[" + componentID + "] ==> AddToHome Failed");
                return false;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[" + componentID + "] ==> Exception: " + e.Message);
                return false;
            }
        }

        // lock for homescreen AddToHome
        public static string AddedToHomeSourceID
        {
            set
            {
                lock (lockForAddToHome)
                {
                    addedToHomeSourceID = value;
                }
            }

            get
            {
                lock (lockForAddToHome)
                {
                    return addedToHomeSourceID;
                }
            }
        }

        /// <summary>
        /// The base version always throws NotImplementedException with the component ID, so only an
        /// override can supply viewInfo.
        /// </summary>
        virtual public void DelegateGetDetailInformation(out ResourceSource.UsbDetailInfo viewInfo)
        {
            throw new NotImplementedException("[" + ID + "]");
        }

        virtual public void DelegateGetPayloadForEditMenu(out Dictionary<string, string> payload)
        {
            CompSourceCommon.GetPayloadForEditMenu(InstanceID, out payload);
        }

        /// <summary>
        /// With no SourceInfo, it logs an InvalidOperationException without throwing and returns a
        /// null payload. Otherwise it writes the CEC brand settings as a side effect before
        /// returning the PROVIDER_SETUP payload.
        /// </summary>
        public virtual void DelegateGetPayloadForSetUpTVMenu(out Dictionary<string, string> payload)
        {
            if (SourceInfo == null)
            {
                FSLogger.Exception(new InvalidOperationException("[" + ID + "] SourceInfo is NULL!"));
                payload = null;
                return;
            }
            SetBrandName(SourceInfo.SourceType);
            payload = new Dictionary<string, string>() { { "type", "PROVIDER_SETUP" } };
        }
        #endregion IMenuDelegator

        /// <summary>
        /// Writes the numeric source type to CecOwnDeviceId, then the first non-null of the first
        /// two brand names to CecMenuLanguage. For example, [a, b] writes a, [null, b] writes b,
        /// and an empty list writes nothing. Exceptions are logged and swallowed, so CecOwnDeviceId
        /// may already be set when a later step fails.
        /// </summary>
        protected void SetBrandName(SourceType sourceType)
        {
            try
            {
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.CecOwnDeviceId, Convert.ToInt32(sourceType));

                List<string> brandNames;
                SourceManager.GetInstance().GetBrandNameForSTB(sourceType, out brandNames);

                if (brandNames != null)
                {
                    if (brandNames.Count > 0 && brandNames[0] != null)
                    {
                        FSLogger.InfoC("[" + ID + "] Set 1st BrandName : " + brandNames[0]);
                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.CecMenuLanguage, brandNames[0]);
                    }
                    else if (brandNames.Count > 1 && brandNames[1] != null)
                    {
                        FSLogger.InfoC("[" + ID + "] Set 2nd BrandName : " + brandNames[1]);
                        FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.CecMenuLanguage, brandNames[1]);
                    }
                }

            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Kept as a fixed private target for the registered delegate so that derived classes can
        /// override HandleSourceListChangedEvent.
        /// </summary>
        private void OnSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            HandleSourceListChangedEvent(sender, e);
        }

        /// <summary>
        /// All flags are computed up front against the InstanceID held before any MBR change below.
        /// </summary>
        public virtual void HandleSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            var compSourceId = InstanceID;
            var isModified = e.modifiedList.Contains(InstanceID);
            var isMbrChanged = e.mbrChangedList.Keys.Contains(InstanceID);
            var isReloadAll = false;
            // Additions are handled only for instance IDs starting with "DLNA".
            var isAdded = e.addedList.Contains(InstanceID) && InstanceID.StartsWith("DLNA");
            // Compares this source's power state with the event's entry for the same ID; this only
            // happens when IsNoHdmiIdent is set and the source is in the modified list.
            var isNoHdmiPowerStateChanged = CompSourceCommon.IsNoHdmiIdent && e.modifiedList.Contains(InstanceID) && ((SourceInfo.PowerState == e.sourceInfoList[compSourceId].PowerState) == false);

            // An MBR change replaces compSourceId with the new instance ID from mbrChangedList and
            // forces the modified path.
            if (isMbrChanged == true)
            {
                isModified = true;
                compSourceId = e.mbrChangedList[InstanceID];

                FSLogger.InfoC("[" + ID + "] MBR Changed Source - Old:[" + InstanceID + "] -> New:[" + compSourceId + "]");

                // An original component takes the new InstanceID in place and swaps its
                // source-cache entry from the old ID to the new ID, along with the new connection
                // state.
                if (IsOriginalComponent())
                {
                    var oldID = ID;

                    InstanceID = compSourceId;

                    SourceData.GetInstance().ReplaceSourceCacheItem(oldID, new KeyValuePair<string, Tuple<string, bool>>(ID, new Tuple<string, bool>(ID, e.sourceInfoList[compSourceId].ConnectionState)));
                }
                else
                {
                    // To remove the original component which has 'instanceId_STBOn', check the AddToHome
                    AppListManager alm = new AppListManager(null);

                    // A copy instead renames its home entry to an ID built from the source type
                    // and the new instance ID, then asks for a full reload.
                    alm.RenameComponent(ID, CompSourceCommon.GenerateComponentID(SourceInfo.SourceType, compSourceId));

                    isReloadAll = true;
                }
            }

            if (isModified == true)
            {
                FSLogger.InfoC("[" + ID + "] Modified Source : " + compSourceId);

                // The monitor receives compSourceId, which is the new instance ID after an MBR
                // change.
                UpdateCurrentSourceMonitor(compSourceId);

                // Tuner-type sources re-read SourceInfo from SourceManager by InstanceID; if the
                // entry is missing, the component is hidden. Other types take the event's entry
                // for compSourceId.
                switch (SourceInfo.SourceType)
                {
                    case SourceType.TV:
                    case SourceType.STB:
                    case SourceType.SAT:
                    case SourceType.ADTV:
                    case SourceType.REMOTEWITHSTB:
                    case SourceType.REMOTEWITHSAT:
                        {
                            // For the cable box of livetv, The connection state and volume are changed by mbr.
                            // If mbrchanged is true, The sourceInfo of instanceID is not updated.
                            SourceInfo updatedSourceInfo;
                            SourceManager.GetInstance().GetSourceInfo(InstanceID, out updatedSourceInfo);
                            if (updatedSourceInfo != null)
                            {
                                UpdateSourceInfo(updatedSourceInfo, true);
                            }
                            else
                            {
                                FSLogger.ErrorC("[" + ID + "] Cannot find [" + InstanceID + "] from SourceManager!!! ---> make it invisible!!!");
                                Visible = false;
                            }
                            break;
                        }
                    default:
                        {
                            UpdateSourceInfo(e.sourceInfoList[compSourceId], true);
                            break;
                        }
                }

                // param renewal check
                UpdateItem();

                // For copies whose control exists, a SetupTV child or an APPOTHERS category
                // triggers a full reload.
                if (m_control != null && !IsOriginalComponent())
                {
                    // exception code
                    if (Child(Component.ComponentID(Globals.SETUP_LAYER_CLASS_ID, "SetupTV")) != null || SourceInfo.SourceCategory == SourceCategory.APPOTHERS
                        || (Child(Component.ComponentID(Globals.SETUP_LAYER_CLASS_ID, "SetupTV")) == null && SourceInfo.SourceCategory == SourceCategory.APPOTHERS))
                    {
                        isReloadAll = true;
                    }
                }
            }

            if (isAdded == true)
            {
                FSLogger.ErrorC("update DLNA : " + InstanceID);

                UpdateSourceInfo(e.sourceInfoList[compSourceId], true);
                // Calls the base UpdateItem directly, so any override of UpdateItem in a derived
                // class is skipped for DLNA additions.
                base.UpdateItem();
            }

            // need to be updated only for nohdmi
            if (isNoHdmiPowerStateChanged == true)
            {
                FSLogger.ErrorC("update Power State : " + InstanceID);

                UpdateSourceInfo(e.sourceInfoList[compSourceId], true);
                UpdateMenu();
            }

            // The reload is queued through FSEventManager, and OnReload then calls m_control.Load.
            if (isReloadAll)
            {
                FSLogger.InfoC("[" + ID + "] >>>>> Reload");
                FSEventManager.Send(OnReload);
            }
        }

        protected void OnReload(FSEventManager.Object context)
        {
            FSLogger.InfoC("[" + ID + "]");
            m_control?.Load();
        }

        /// <summary>
        /// Ignores null input completely. Visibility is SoundBarVisible alone when unplugged
        /// sources are displayed; otherwise it also needs ConnectionState. For example, a
        /// disconnected source with SoundBarVisible true is hidden unless unplugged display is on.
        /// The element's menu and content are refreshed only when updateElement is true.
        /// </summary>
        public virtual void UpdateSourceInfo(SourceInfo sourceInfo, bool updateElement = false)
        {
            if (sourceInfo != null)
            {
                SourceInfo = sourceInfo;

                bool visible = FSSystemProperty.IsUnpluggedSourceDisplayed ? SoundBarVisible : (SourceInfo.ConnectionState && SoundBarVisible);

                if (Visible != visible)
                {
                    Visible = visible;
                    FSLogger.InfoC("Visible changed : " + (Visible ? "T" : "F"));
                }

                if (updateElement == true)
                {
                    var element = CurrentElement as CompSourceElementBase;
                    if (element != null)
                    {
                        element.UpdateMenu();
                        element.Update();
                    }
                }
            }
        }

        /// <summary>
        /// Throws when SourceInfo is null. Otherwise it switches to InstanceID and passes
        /// IsSupportMSLayer to ChangeSource.
        /// </summary>
        public virtual void DoSourceChange()
        {
            if (SourceInfo == null)
            {
                throw new Exception($"[{ID}] Invalid Source Info");
            }

            CompSourceCommon.ChangeSource(InstanceID, null, null, IsSupportMSLayer);
        }

        virtual protected bool IsGameConsole()
        {
            return false;
        }

        /// <summary>
        /// Checks run in order: an MBR-capable copy in the APPOTHERS category, then the UHDBD bit
        /// in Conditions, then MbrActivityMode, then game console; if none match, the result is
        /// Unknown. For example, a UHDBD condition returns AppLayerForUHDBD even when
        /// MbrActivityMode is Blueray.
        /// </summary>
        protected Globals.SourceLocation GetLayerType()
        {
            if (SourceManager.GetInstance().IsMbrSupported() && !IsOriginalComponent() && SourceInfo.SourceCategory == SourceCategory.APPOTHERS)
            {
                return Globals.SourceLocation.AppLayerForSetupTV;
            }
            else if (((int)SourceInfo.Conditions & (int)HdmiContents.UHDBD) == (int)HdmiContents.UHDBD)
            {
                return Globals.SourceLocation.AppLayerForUHDBD;
            }
            else
            {
                switch (SourceInfo.MbrActivityMode)
                {
                    case Tizen.TV.Service.CoBA.Core.Manager.SourceMbrActivityMode.DVDs:
                    case Tizen.TV.Service.CoBA.Core.Manager.SourceMbrActivityMode.Blueray:
                        return Globals.SourceLocation.AppLayerForBD;

                    case Tizen.TV.Service.CoBA.Core.Manager.SourceMbrActivityMode.HomeCinema:
                        return Globals.SourceLocation.AppLayerForHTS;

                    case Tizen.TV.Service.CoBA.Core.Manager.SourceMbrActivityMode.STB:
                    case Tizen.TV.Service.CoBA.Core.Manager.SourceMbrActivityMode.SP:
                        return Globals.SourceLocation.AppLayerForSTB;
                }

                if (IsGameConsole())
                {
                    return Globals.SourceLocation.AppLayerForGameConsole;
                }
            }

            return Globals.SourceLocation.Unknown;
        }

        /// <summary>
        /// Outside sidebar mode, it first asks alm whether childID is already placed. It then
        /// returns true if the instance part of childID appears in the other-app list.
        /// </summary>
        protected bool IsDuplicatedChild(string childID)
        {
            if (!CompSourceCommon.IsSidebarMode)
            {
                if (alm != null && alm.CheckComponent(childID))
                {
                    return true;
                }
            }

            string classId;
            string instanceId;
            Component.SeperateComponentID(childID, out classId, out instanceId);
            foreach (string duplicatedCheckingList in CompSourceCommon.GetOtherAppList())
            {
                if (string.Equals(duplicatedCheckingList, instanceId))
                {
                    FSLogger.ErrorC(childID + " is in other app");
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The item is redrawn only when the element reports that its menu changed.
        /// </summary>
        public void UpdateMenu()
        {
            FSLogger.InfoC("[" + ID + "] Update Menu");

            CompSourceElementBase element = CurrentElement as CompSourceElementBase;
            if (element != null)
            {
                if (element.UpdateMenu())
                {
                    UpdateItem();
                }
            }
        }

        /// <summary>
        /// Forwards the possibly changed source ID to the current element's monitor; derived
        /// classes may override.
        /// </summary>
        virtual protected void UpdateCurrentSourceMonitor(string sourceID)
        {
            CompSourceElementBase element = CurrentElement as CompSourceElementBase;
            if (element != null)
            {
                element.UpdateCurrentSourceMonitorSourceID(sourceID);
            }
        }

        /// <summary>
        /// A virtual, parentless component only logs, so IsSupportMSLayer stays false. Otherwise
        /// support comes from the parent instance's features, and multiscreen-layer sources are
        /// hidden in any package other than the multiscreen app.
        /// </summary>
        private void InitializeMSLayer()
        {
            if (IsVirtual && Parent == null)
            {
                FSLogger.ErrorC("Intance created by NotFoundEntityHandler. % s1");
            }
            else
            {
                IsSupportMSLayer = CompSourceMultiviewCommon.HasSupportFeature(Parent.InstanceID, Globals.SUPPORT_FEATURE_MULTISCREEN_LAYER);

                if (IsSupportMSLayer == true && DB.PACKAGE_NAME != Globals.APP_ID_MULTISCREEN)
                {
                    Visible = false;
                }
            }
        }

        private void FinalizeMSLayer()
        {
            // DO nothing since this feature is not supporting since 2014
        }

        /// <summary>
        /// Registered only for multiscreen-layer sources in Run. Only MVPGraphicZoom changes
        /// trigger UpdateAll.
        /// </summary>
        void IConfigIntListener.OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.InfoC("[MVP] Graphiczoom Vconf Changed [" + FSLogger.GetEnumName(key) + "] => [" + changedValue + "]");

            if (key == FSConfigAdapter.IntKey.MVPGraphicZoom)
            {
                UpdateAll();
            }
        }
    }

    /* @} */
}
