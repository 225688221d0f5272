/*
 * Decides which external input sources (HDMI, USB-C, DisplayPort, AV, component) are offered for
 * adding to the home screen whenever the source list changes. The constructor registers for
 * setup-mode and config changes, saves the current candidate list as previousSourceList and
 * records HDMI detection states. NotifySourceListChangedEvent then compares each new candidate
 * list with that saved list. In a setup pass it places sources straight into home categories
 * through AddSetupList. Outside setup it first tries manual-setup additions and otherwise sends
 * newly detected sources to the IAddToHome handler through RequestAddToHome. A provider-recommend
 * config value of "done" starts an Initial setup pass.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;


//Disable defined but not used warning
#pragma warning disable 0414

namespace Tizen.TV.Service.CoBA.Core
{
    internal partial class AddToHomeHandler : IConfigStrListener
    {
        /// <summary>
        /// Receives every add-to-home request built by RequestAddToHome; it is set once, in the
        /// constructor.
        /// </summary>
        private IAddToHome eventHandler;

        /// <summary>
        /// Mode sent per source in the request dictionary. Hotplug detections of valid HDMI types
        /// and flushed detection failures use Movable; USB-C and DisplayPort detections use Manual.
        /// Cable boxes from manual setup get Manual or Instant according to their setting method.
        /// </summary>
        public enum AddToHomeMode
        {
            Instant = 0,
            Manual = 1,
            Movable = 2,
        }

        /// <summary>
        /// None marks an ordinary source-list change. Initial and Other both go through
        /// AddSetupList, but only Initial also puts not-detected sources into the media category.
        /// </summary>
        internal enum SetupMode
        {
            None = -1,
            Initial = 0,
            Other = 1,
        }

        /// <summary>
        /// InitializeSetup runs first so the setup state is known before any notification. Seeding
        /// previousSourceList means the first notification reports only changes made after
        /// construction. InitDetectionState creates the two collections that
        /// UpdateDetectionFailedList and RemoveFromDetectionFailedList rely on.
        /// </summary>
        public AddToHomeHandler(IAddToHome eventHandler)
        {
            FSLogger.DebugC("Create AddToHomeHandler");
            this.eventHandler = eventHandler;

            //Setup Part
            InitializeSetup();

            alm = new AppListManager(null);
            Dictionary<string, SourceInfo> newlist = null;
            // Passing null makes GetCandidateSourceList fetch the current list itself; the result
            // is null when no configurable source exists.
            GetCandidateSourceList(null, out newlist);
            previousSourceList = newlist;
            InitDetectionState();
        }

        /// <summary>
        /// Undoes the two registrations made in InitializeSetup.
        /// </summary>
        ~AddToHomeHandler()
        {
            alm = null;
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.FSCONFIG_STR_KEY_PROVIDER_RECOMMEND, this);
            Vconf.IgnoreKeyChanged(WIZARD_MODE_VCONF_KEY, OnWizardModeVconfCallBack);

        }

        /// <summary>
        /// Example: previous list has HDMI1 with no detected name; the new list has HDMI1 with a
        /// detected name, set by AutoDetection and not a home theater. GetDetectedList reports it,
        /// it is requested as Movable with Hotplug origin, and it leaves the detection-failed list.
        /// </summary>
        public void NotifySourceListChangedEvent(Dictionary<string, SourceInfo> fullSourceList, SetupMode setup = SetupMode.None)
        {
            Dictionary<string, SourceInfo> currentSourceList;

            //1. Get source list with some conditions.
            GetCandidateSourceList(fullSourceList, out currentSourceList);

            // The saved list is still replaced, here by null or empty, so sources that reappear
            // later count as new.
            if (currentSourceList == null || currentSourceList.Count() == 0)
            {
                FSLogger.InfoC("No SOURCE to Handle AddToHome!!!");
                previousSourceList = currentSourceList;
                return;
            }

            if (setup != SetupMode.None) // Case Setup
            {
                AddSetupList(currentSourceList, setup);
            }
            else
            {
                // Nothing is requested during setup, yet the saved list still advances at the end,
                // so sources that appear during setup are not reported as detected afterwards.
                if (IsInSetupProcess())
                {
                    FSLogger.DebugC("In Setup Process, Do nothing");
                }
                else
                {
                    // Failed detections are recorded before the manual path. MakeManualSetupList
                    // then removes again every source it handles.
                    UpdateDetectionFailedList(currentSourceList);

                    // Manual-setup additions take priority; when any are requested, hotplug
                    // detection is skipped for this call.
                    if (AddManualSetupList(currentSourceList))
                    {

                    }
                    else
                    {
                        List<string> detectedList;
                        GetDetectedList(previousSourceList, currentSourceList, out detectedList);

                        if (detectedList.Count > 0)
                        {
                            // Only sources set by AutoDetection that are not home theaters are
                            // requested. If the filter leaves none, RequestAddToHome only logs.
                            RequestAddToHome(
                                detectedList.Where(item => currentSourceList[item].SettingMethod == SourceSettingMethod.AutoDetection && currentSourceList[item].SourceCategory != SourceCategory.HOME_THEATER).ToDictionary(item => item, 
                                    item => (IsAutoDetectionSupportSource(currentSourceList[item].SourceType) ? AddToHomeMode.Movable : AddToHomeMode.Manual)),
                                        AddToHomeManager.AddToHomeFrom.Hotplug);
                        }

                        // Every detected ID leaves the failed list, including ones filtered out of
                        // the request, so NotifyDeviceSetupDone will not request them again.
                        foreach (string id in detectedList)
                        {
                            RemoveFromDetectionFailedList(id);
                        }
                    }

                }
            }

            // 2. Prepare the candidate list to send update event. Only need info such as Setting method by now.
            previousSourceList = currentSourceList;
        }

        /// <summary>
        /// Each detected source is added in the background to the category that CheckCategory
        /// returns for its component ID. IDs bound for the media category are joined, each followed
        /// by "|", and added in one call; two IDs a and b give "a|b|".
        /// </summary>
        private void AddSetupList(Dictionary<string, SourceInfo> currentSourceList, SetupMode setupMode)
        {
            FSLogger.DebugC("[%s1] Check Setup list", FSLogger.GetEnumName(setupMode));

            List<string> addToHomeSourceListForSetup;
            List<string> notDetectedList;
            if (!GetSourceListForSetup(currentSourceList, out addToHomeSourceListForSetup, out notDetectedList))
            {
                FSLogger.DebugC("empty setup list");
                return;
            }
            FSLogger.DebugC("detected source count: %d1, not detected source count: %d2", addToHomeSourceListForSetup.Count, notDetectedList.Count);

            string categoryStr = ""; //"%s1|%s2" source hot key id, source categorgy component id
            foreach (string item in addToHomeSourceListForSetup)
            {
                SourceInfo source;
                SourceManager.GetInstance().GetSourceInfo(item, out source);
                if (source == null)
                {
                    FSLogger.ErrorC("   No source info [%s1]", item);
                    continue;
                }
                string componentId = GenerateComponentID(source.SourceType, item);
                Component existstCategory = null;
                int categoryIndex = -1;
                Singleton<AddToHomeManager>.GetInstance().CheckCategory(componentId, AddToHomeManager.AddType.Source, ref existstCategory, ref categoryIndex);
                FSLogger.ErrorC(existstCategory?.ID);

                //addtohome
                if (existstCategory?.ID == "d/media.category")
                {
                    // Media-category IDs are collected so that the category is looked up only
                    // once, below.
                    categoryStr += componentId + "|";
                }
                else
                {
                    // When CheckCategory finds no category, existstCategory stays null and the
                    // source is not added anywhere.
                    existstCategory?.AddSourceBG(componentId, AddToHomeManager.AddToHomeFrom.Setup);
                }
                FSLogger.InfoC("  addtohome source - [%s1][%s2]", componentId, existstCategory?.ID); 
            }

            // In Other mode, not-detected sources are left off the home screen.
            if (setupMode == SetupMode.Initial)
            {
                foreach (string id in notDetectedList)
                {
                    SourceInfo source;
                    SourceManager.GetInstance().GetSourceInfo(id, out source);
                    if (source == null)
                    {
                        FSLogger.ErrorC("   No source info [%s1]", id);
                        continue;
                    }
                    string componentId = GenerateComponentID(source.SourceType, id);
                    categoryStr += componentId + "|"; //media category
                    FSLogger.InfoC("  addtohome source - [%s1][%s2]", componentId, "d/media.category");
                }
            }

            // Media category
            if (!string.IsNullOrEmpty(categoryStr))
            {
                List<Component> CategoryList = new List<Component>();
                // The media category is searched among the child components of the first component
                // returned for the first screen.
                AppListManager.GetInstance().GetComponents("s/firstscreen", ref CategoryList, 1, 1);
                Component Channel = null;
                foreach (Component item in CategoryList[0].m_control.listComponent)
                {
                    if (item.ID == "d/media.category")
                    {
                        Channel = item;
                        break;
                    }
                }
                if (Channel == null)
                {
                    FSLogger.ErrorC("Can not find media category. notDetectedList count: %d1", notDetectedList.Count);
                    return;
                }
                FSLogger.ErrorC(Channel?.ID);
                Channel?.AddSourceBG(categoryStr, AddToHomeManager.AddToHomeFrom.Setup);
                FSLogger.InfoC("  AddSourceBG to Meida - [%s1]", categoryStr);
            }
        }

        // Case Manual Setup
        private bool AddManualSetupList(Dictionary<string, SourceInfo> currentSourceList)
        {
            // Returns true only when at least one source was requested, which tells
            // NotifySourceListChangedEvent to skip hotplug detection.
            Dictionary<string, AddToHomeMode> addToHomeSourceList;
            if(MakeManualSetupList(currentSourceList, out addToHomeSourceList) == true)
            {
                if(addToHomeSourceList == null || addToHomeSourceList.Count == 0)
                    return false;

                // The request is flagged for direct add only when the last recorded setup mode is
                // provider-recommend setup.
                bool directAdd = (lastMbrSetupMode == "PROVIDER_RECOMMEND_SETUP");

                RequestAddToHome(addToHomeSourceList, AddToHomeManager.AddToHomeFrom.ManualSetup, directAdd);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps only configurable types: valid HDMI, USB-C, DisplayPort, AV1-3 and COMP1-3. A null
        /// or empty input is replaced by SourceManager's current list. When nothing qualifies the
        /// result is null rather than empty, so callers must check for null.
        /// </summary>
        private void GetCandidateSourceList(Dictionary<string, SourceInfo> fullSourceList, out Dictionary<string, SourceInfo> candidateList)
        {
            candidateList = new Dictionary<string, SourceInfo>();
            if (fullSourceList == null || fullSourceList.Count == 0)
            {
                SourceManager.GetInstance().GetCurrentSourceInfoList(out fullSourceList);
            }
            List<string> keys = fullSourceList.Keys.ToList();
            foreach (string key in keys)
            {
                if (IsConfigurableSource(fullSourceList[key].SourceType))
                {
                    candidateList.Add(key, fullSourceList[key]);
                    SourceManager.PrintSourceInfo(fullSourceList[key]);
                }
            }

            if (candidateList.Count() == 0)
                candidateList = null;
        }

        /// <summary>
        /// The Where predicate does not depend on the entry. It keeps every source when MBR is
        /// supported or the force flag is set, and none otherwise. With a null previous list,
        /// GetDetectedList counts each qualifying source that has a detected name as new. Returns
        /// true when either output list is non-empty.
        /// </summary>
        private bool GetSourceListForSetup(Dictionary<string, SourceInfo> fullSourceList, out List<string> addToHomeSourceListForSetup, out List<string> notDetectedList)
        {
            FSLogger.DebugC("GetAddToHomeSetupSourceList");

            addToHomeSourceListForSetup = new List<string>();
            var tempDic = fullSourceList?.Where(kvp => !(!Tizen.TV.System.Mbr.Mbr.IsSupported() && !IsForceAddSourceIconToHome)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            if (tempDic == null)
            {
                tempDic = new Dictionary<string, SourceInfo>();
            }
            Dictionary<string, SourceInfo> detectableSourceList = tempDic;
            if (detectableSourceList.Count > 0)
            {
                GetDetectedList(null, detectableSourceList, out addToHomeSourceListForSetup); // Get Detected List
            }
            else
            {
                FSLogger.Error("detectableSourceList empty");
            }

            // Not-detected also takes AV and COMP sources, which GetDetectedList never checks, and
            // detected sources whose category is MEDIA or Invalid.
            notDetectedList = detectableSourceList.Keys.Except(addToHomeSourceListForSetup).ToList();

            // Home-theater sources are dropped only after not-detected was computed, so a detected
            // home theater ends up in neither list.
            addToHomeSourceListForSetup = addToHomeSourceListForSetup.Where(item => detectableSourceList[item].SourceCategory != SourceCategory.HOME_THEATER).ToList();

            foreach (var item in detectableSourceList)
            {
                FSLogger.Error("detectable:: " + item.Key + ", " + item.Value.EditName);
            }

            foreach (var item in notDetectedList)
            {
                FSLogger.Error("notDetectedList:: " + item);
            }

            foreach (var item in addToHomeSourceListForSetup)
            {
                FSLogger.Error("addtohome:: " + item);
            }

            bool bResult = (notDetectedList.Count > 0) || (addToHomeSourceListForSetup.Count > 0);
            return bResult;
        }

        // return with one key min and one key type AddToHomeMode.Instant or AddToHomeMode.Manual
        private bool MakeManualSetupList(Dictionary<string, SourceInfo> sourceList, out Dictionary<string, AddToHomeMode> addToHomeSourceList) 
        {
            // Candidates come from SourceManager's added and modified lists. A source qualifies
            // only if it has a detected name, is a live TV cable box and passes IsFullyChanged.
            // AutoDetection sources are left to the hotplug path. The dictionary is null and the
            // result false when nothing qualifies.
            FSLogger.InfoC("MakeManualSetupList");
            List<string> sourceIDList;
            GetAddedAndModifiedSourceIDList(sourceList, out sourceIDList);
            if (sourceIDList.Count() == 0)
            {
                addToHomeSourceList = null;
                return false;
            }

            addToHomeSourceList = new Dictionary<string, AddToHomeMode>();

            foreach (string sourceid in sourceIDList)
            {
                // Sources without a detected name are skipped before the failed-list removal, so
                // they stay in detectionFailedSourceList.
                if (string.IsNullOrEmpty(sourceList[sourceid].DetectedName))
                {
                    continue;
                }

                // The ContainsKey check matters because an ID in both the added and modified lists
                // appears twice in sourceIDList.
                if (true == SourceManager.GetInstance().IsLiveTVCableBox(sourceList[sourceid]) && IsFullyChanged(sourceid, sourceList[sourceid]) && !addToHomeSourceList.ContainsKey(sourceid))
                {
                    if(sourceList[sourceid].SettingMethod == SourceSettingMethod.AutoDetection) {
                        FSLogger.InfoC("%s1 is detected by auto detection. Skip to manual add", sourceid);
                        continue;
                    }
                    addToHomeSourceList.Add(sourceid,
                        sourceList[sourceid].SettingMethod == SourceSettingMethod.Manual ?
                        AddToHomeMode.Manual : AddToHomeMode.Instant);

                }
                else
                {
                    FSLogger.ErrorC("Cannot AddToHome - CUR:[%s1]", FSLogger.GetEnumName(sourceList[sourceid].SourceType));
                }

                // Every candidate with a detected name leaves the failed list, whether or not it
                // was added.
                RemoveFromDetectionFailedList(sourceList[sourceid].SourceType);
            }

            if (addToHomeSourceList.Count() == 0)
            {
                addToHomeSourceList = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when there is no previous entry for the ID. Otherwise detected name, edit name,
        /// setting method and category must all differ, and the method must now be Manual. Example:
        /// only the edit name changed gives false, and the result then becomes true only if some
        /// MbrChangedList value equals the ID.
        /// </summary>
        private bool IsFullyChanged(string sourceID, SourceInfo current)
        {
            bool result = true;
            SourceInfo pre;

            if (previousSourceList != null && previousSourceList.TryGetValue(sourceID, out pre))
            {
                result = (pre.DetectedName != current.DetectedName) && (pre.EditName != current.EditName) && (pre.SettingMethod != current.SettingMethod) && (current.SettingMethod == SourceSettingMethod.Manual) && (pre.SourceCategory != current.SourceCategory);
                if (!result)
                {
                    FSLogger.DebugC("Is not fully changed, but exists in MbrChangedList!");
                    Dictionary<string, string> MbrChangedList;
                    SourceManager.GetInstance().GetMbrChangedList(out MbrChangedList);
                    result = MbrChangedList.Any(kvp => kvp.Value == sourceID);
                }
            }

            FSLogger.ErrorC("[%s1] is fully changed ---> %s2", sourceID, result ? "T" : "F");

            return result;
        }

        /// <summary>
        /// Combines the class ID of the source type with the source ID; any exception is logged and
        /// null is returned.
        /// </summary>
        public static string GenerateComponentID(SourceType sourceType, string sourceID)
        {
            try
            {
                return Component.ComponentID(SourceIDConverter.SourceClassID(sourceType), sourceID);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return null;
        }

        /// <summary>
        /// Keeps only IDs starting with HDMI, AV or COMP that exist in sourceList, added ones first
        /// and then modified ones, without removing duplicates.
        /// </summary>
        private void GetAddedAndModifiedSourceIDList(Dictionary<string, SourceInfo> sourceList, out List<string> sourceIDList)
        {
            sourceIDList = new List<string>();

            List<string> addedList;
            SourceManager.GetInstance().GetAddedList(out addedList);
            foreach (var id in addedList.Where(id => id.StartsWith("HDMI") || id.StartsWith("AV") || id.StartsWith("COMP")))
            {
                if (sourceList.ContainsKey(id))
                {
                    sourceIDList.Add(id);
                    FSLogger.ErrorC("Added - Candidates : [%s1]", id);
                    SourceManager.PrintSourceInfo(sourceList[id]);
                }
                else
                {
                    FSLogger.ErrorC("Non-exist [%s1]", id);
                }
            }

            List<string> modifiedList;
            SourceManager.GetInstance().GetModifiedList(out modifiedList);
            foreach (var id in modifiedList.Where(id => id.StartsWith("HDMI") || id.StartsWith("AV") || id.StartsWith("COMP")))
            {
                if (sourceList.ContainsKey(id))
                {
                    sourceIDList.Add(id);
                    FSLogger.ErrorC("Modified - Candidates : [%s1]", id);
                    SourceManager.PrintSourceInfo(sourceList[id]);
                }
                else
                {
                    FSLogger.ErrorC("Non-exist [%s1]", id);
                }
            }
        }

        /// <summary>
        /// Checks valid HDMI, USB-C and DisplayPort sources. A source counts as detected when it is
        /// new with a non-empty detected name, when its detected name changed to a non-empty value,
        /// or when its detected name is "PC" and its setting method changed. Example: "A" to "B" is
        /// detected; "A" to an empty name is not. MEDIA and Invalid categories are excluded.
        /// </summary>
        private void GetDetectedList(
            Dictionary<string, SourceInfo> preSourceList,
            Dictionary<string, SourceInfo> postSourceList,
            out List<string> detectedList)
        {
            detectedList = new List<string>();
            if (postSourceList == null)
            {
                FSLogger.ErrorC("postSourceList is null!!!");
                return;
            }

            FSLogger.ErrorC("GetAddToHomeSourceList");
            foreach (var kvp in postSourceList)
            {
                if (IsAutoDetectionSupportSource(kvp.Value.SourceType)  || kvp.Value.SourceType == SourceType.USB_C || kvp.Value.SourceType == SourceType.DISPLAYPORT)
                {
                    bool hasNewDetectedName = ((preSourceList == null || !preSourceList.ContainsKey(kvp.Key)) && kvp.Value.DetectedName != null && kvp.Value.DetectedName.Length > 0);
                    if (hasNewDetectedName) FSLogger.ErrorC("hasNewDetectedName : [%s1]", kvp.Value.DetectedName);

                    bool hasModifiedDetectedName = (preSourceList != null && preSourceList.ContainsKey(kvp.Key) && kvp.Value.DetectedName != null && kvp.Value.DetectedName.Length > 0 && kvp.Value.DetectedName != preSourceList[kvp.Key].DetectedName);
                    if (hasModifiedDetectedName) FSLogger.ErrorC("hasModifiedDetectedName : [%s1] -> [%s2]", preSourceList[kvp.Key].DetectedName, kvp.Value.DetectedName);

                    bool hasSettingMethodChangedDevice = (preSourceList != null && preSourceList.ContainsKey(kvp.Key) && kvp.Value.DetectedName != null && kvp.Value.DetectedName == "PC" && kvp.Value.SettingMethod != preSourceList[kvp.Key].SettingMethod);
                    if (hasSettingMethodChangedDevice) FSLogger.ErrorC("hasSettingMethodChangedDevice : [%s1] - [%s2] -> [%s3]", kvp.Value.DetectedName, FSLogger.GetEnumName(preSourceList[kvp.Key].SettingMethod), FSLogger.GetEnumName(kvp.Value.SettingMethod));
                
                    if (hasNewDetectedName || hasModifiedDetectedName || hasSettingMethodChangedDevice)
                    {
                        SourceCategory category = SourceManager.GetInstance().SourceCategory(kvp.Value);
                        if (category == SourceCategory.MEDIA || category == SourceCategory.Invalid)
                        {
                            continue;
                        }

                        detectedList.Add(kvp.Key);
                        FSLogger.ErrorC("Detected : %s1 (%s2, %s3)", kvp.Key, kvp.Value.DetectedName, FSLogger.GetEnumName(category));
                        SourceManager.PrintSourceInfo(kvp.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the list, origin and direct-add flag in one event object for the handler; a null
        /// or empty list is only logged.
        /// </summary>
        private void RequestAddToHome(Dictionary<string, AddToHomeMode> sourceList, AddToHomeManager.AddToHomeFrom from, bool directAdd = false)
        {
            FSLogger.InfoC("RequestAddToHome");

            if (sourceList == null || sourceList.Count() == 0)
            {
                FSLogger.ErrorC("Empty SourceList for AddToHome");
            }
            else
            {
                eventHandler.OnAddToHome(new FSEventManager.Object(this, sourceList, from, directAdd));
            }
        }

        /// <summary>
        /// Auto-detection support here means exactly what SourceManager.IsValidHdmiSource reports
        /// for the type.
        /// </summary>
        private static bool IsAutoDetectionSupportSource(SourceType sourceType)
        {
            if (SourceManager.GetInstance().IsValidHdmiSource(sourceType))
            {
                return true;
            }
            return false;
        }

        private static bool IsConfigurableSource(SourceType sourceType)
        {
            if (IsAutoDetectionSupportSource(sourceType)
                || sourceType == SourceType.USB_C
                || sourceType == SourceType.DISPLAYPORT
                || sourceType == SourceType.AV1 || sourceType == SourceType.AV2 || sourceType == SourceType.AV3
                || sourceType == SourceType.COMP1 || sourceType == SourceType.COMP2 || sourceType == SourceType.COMP3)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null until the first successful read, after which the value is cached. When the read
        /// throws, the getter returns true without caching, so the next access tries again.
        /// </summary>
        private static bool? isForceAddSourceIconToHome = null;
        public static bool IsForceAddSourceIconToHome
        {
            get
            {
                if (isForceAddSourceIconToHome == null)
                {
                    try
                    {
                        bool isForce = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/eden.force_add_source_icon_to_home");
                        FSLogger.DebugC("[eden.force_add_source_icon_to_home|%s1]", isForce ? "T" : "F");

                        isForceAddSourceIconToHome = isForce;
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[IsForceAddSourceIconToHome] - %s1", e.Message);

                        return true;
                    }
                }

                return (bool)isForceAddSourceIconToHome;
            }
        }
        /// <summary>
        /// The setup mode is read synchronously first. After that, wizard-mode vconf changes arrive
        /// in OnWizardModeVconfCallBack and provider-recommend changes arrive in OnChange. No user
        /// data is passed to the vconf callback.
        /// </summary>
        private void InitializeSetup()
        {
            CheckInSetupProcessMode();
            Vconf.NotifyKeyChanged(WIZARD_MODE_VCONF_KEY, OnWizardModeVconfCallBack, new IntPtr(0));
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.FSCONFIG_STR_KEY_PROVIDER_RECOMMEND, this);
        }
        
        /// <summary>
        /// Stores the detection state and setter of each valid HDMI source numbered 1 up to the
        /// configured count. Only types stored here are later checked by
        /// GetDetectionFailedSourceList. With a count of zero or less, both collections stay empty.
        /// </summary>
        private void InitDetectionState()
        {
            previousDetectionStateList = new Dictionary<SourceType, Tuple<string, string>>();
            detectionFailedSourceList = new List<SourceType>();

            int supportHdmiCount = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FSCONFIG_INT_SUPPORT_HDMICEC, out supportHdmiCount);
            if(supportHdmiCount <= 0)
                return;

            for (int i = 1; i <= supportHdmiCount; ++i)
            {
                SourceType sourceType = SourceTypeConverter.GetHdmiSourceType(i);
                if (false == SourceManager.GetInstance().IsValidHdmiSource(sourceType))
                    continue;

                Tuple<string, string> values;
                bool bResult = SourceManager.GetInstance().GetHdmiDetectionStateAndSetter(sourceType, out values);
                if(bResult == true)
                {
                    FSLogger.ErrorC("Add %s1 (%s2,%s3)", FSLogger.GetEnumName(sourceType), values.Item1, values.Item2);
                    previousDetectionStateList.Add(sourceType, values);
                }
            }
        }

        /// <summary>
        /// Only the value "done" for the provider-recommend key acts. It runs an Initial setup pass
        /// on a freshly fetched list, then clears afterOOBE.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC("key: %s1, value: %s2", FSLogger.GetEnumName(key), changedValue);

            switch (key)
            {
                case FSConfigAdapter.StrKey.FSCONFIG_STR_KEY_PROVIDER_RECOMMEND:
                {
                    if(changedValue == "done")
                    {
                        NotifySourceListChangedEvent(null, SetupMode.Initial);
                        afterOOBE = false;
                    }
                }
                break;
            }
        }

        private static readonly string WIZARD_MODE_VCONF_KEY = "memory/wizard/wizard_mode";
    }
}
