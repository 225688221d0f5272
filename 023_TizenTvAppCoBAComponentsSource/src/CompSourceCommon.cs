/*
 * Static helpers that the source-list components use to turn SourceManager data into menu
 * payloads, icon tuples, component IDs and TV tile types, and to start a source change or an app
 * launch. Many methods first look up a SourceInfo through SourceManager and then map it to
 * ResourceSource menu items and resources. Several flag properties read a device setting once and
 * keep it in a nullable static field, so later reads skip the lookup. The "other app" map is
 * filled by SetOtherAppList and read by GetOtherAppList, and both methods lock the same
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Core;
using System.IO;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Newtonsoft.Json.Linq;

using Tizen.TV.System.Config;

using EditMenuItem = Tizen.Tv.App.CoBA.Components.Source.ResourceSource.EditMenuItem;
using TVType = Tizen.Tv.App.CoBA.Components.Source.Globals.TVType;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public static class CompSourceCommon
    {
        /// <summary>
        /// Builds the key/value payload for the edit menu of one source. The SourceInfo fields win
        /// over the fallback name and icon from ResourceSource. Throws when the instance ID has no
        /// SourceInfo. Entries whose value ends up as an empty string are dropped before the
        /// payload is returned, so callers must handle missing keys.
        /// </summary>
        public static void GetPayloadForEditMenu(string instanceID, out Dictionary<string, string> payload)
        {
            FSLogger.InfoC("GetPayloadForEditMenu() called!!!");

            SourceInfo srcInfo = null;
            SourceManager.GetInstance().GetSourceInfo(instanceID, out srcInfo);
            if (srcInfo == null)
            {
                throw new Exception(Globals.EXCEPTION_NON_EXIST_SOURCE_ID + " : [" + instanceID + "]");
            }

            Tuple<string, string, string, string, string> resourceInfo;
            // Item1 is used below as the default type name and sourceName, and Item2 as the
            // default icon.
            ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.SOURCE, srcInfo.SourceType.ToString(), out resourceInfo);
            SourceCategory srcCategory = SourceManager.GetInstance().SourceCategory(srcInfo);

            // When the category name matches no EditMenuItem, the value is the -1 sentinel, which
            // the check further down relies on.
            EditMenuItem srcEditMenu = ConvertSourceDeviceTypeToMenuItem(srcCategory.ToString());
            // The result is not used later in this method, but the call still logs the edit name
            // and the menu title.
            var bEditSource = IsUserEditedSource(srcInfo, srcEditMenu);

            // The device type comes from the user's edit if there is one. Only when there is no
            // edit and no detected name does it fall back to the menu item name. For example, with
            // EditDeviceType null, DetectedName null and a category that parses to a valid item,
            // deviceType becomes that item's enum name.
            var deviceType = string.IsNullOrEmpty(srcInfo.EditDeviceType) ? "none" : srcInfo.EditDeviceType;
            if (deviceType == "none" && string.IsNullOrEmpty(srcInfo.DetectedName))
            {
                if ((int)srcEditMenu != -1)
                {
                    deviceType = srcEditMenu.ToString();
                }
            }

            var payloadForMenu = new Dictionary<string, string>() { { "sourceId", instanceID } };
            payloadForMenu.Add("sourceNumber", Convert.ToInt32(srcInfo.SourceType).ToString());
            payloadForMenu.Add("sourceTypeName", srcInfo.DetectedName ?? resourceInfo.Item1);
            // A detected name means the device gave its own identity, so its original icon is used
            // if set. Without a detected name, the resource icon is used even when OrgIconPath
            // exists.
            payloadForMenu.Add("sourceIcon", (string.IsNullOrEmpty(srcInfo.DetectedName)) ? resourceInfo.Item2 : srcInfo.OrgIconPath ?? resourceInfo.Item2);

            payloadForMenu.Add("mbrIndex", Convert.ToInt32(srcInfo.MbrActivityIndex).ToString());
            payloadForMenu.Add("deviceType", deviceType);
            payloadForMenu.Add("sourceName", srcInfo.EditName ?? resourceInfo.Item1);

            foreach (var x in payloadForMenu)
            {
                FSLogger.InfoC("  %s1 - %s2", x.Key, x.Value);
            }

            // The keys are copied with ToList first because removing entries while enumerating the
            // dictionary itself would throw.
            var removableKeys = payloadForMenu.Keys.Where(k => payloadForMenu[k].Length == 0).ToList();
            foreach (var k in removableKeys)
            {
                payloadForMenu.Remove(k);
            }

            payload = payloadForMenu;
        }

        /// <summary>
        /// Passes the payload saved from an earlier edit-menu session and the menu result to
        /// SourceManager. A null payload means there is nothing to apply. Exceptions are logged and
        /// swallowed, so the caller cannot tell whether the source list was updated.
        /// </summary>
        public static void SetEditInfo(Dictionary<string, string> previousEditPayload, string result)
        {
            if (previousEditPayload == null)
            {
                FSLogger.InfoC("Previous Edit Payload is null... SKIP");
                return;
            }

            try
            {
                SourceManager.GetInstance().SetEditInfoToSourceList(previousEditPayload, result);
            }
            catch (Exception e)
            {
                FSLogger.InfoC("Exception: %s1", e.Message);
            }

        }

        /// <summary>
        /// Returns only the instance part of a full component ID, as split by
        /// Component.SeperateComponentID.
        /// </summary>
        public static string InstanceID(string id)
        {
            string classID, instanceID;
            Component.SeperateComponentID(id, out classID, out instanceID);

            return instanceID;
        }

        /// <summary>
        /// Uses the enum name of the source type as the instance ID. For example, a type named
        /// HDMI1 gives an instance part of "HDMI1".
        /// </summary>
        public static string GenerateComponentID(SourceType sourceType)
        {
            return GenerateComponentID(sourceType, sourceType.ToString());
        }

        /// <summary>
        /// Returns null instead of throwing when SourceIDConverter or Component.ComponentID fails,
        /// so callers must check for null.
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
                return null;
            }
        }

        /// <summary>
        /// Maps an external or live TV component ID to the matching source-layer component ID. IDs
        /// already in the source-layer class are returned unchanged. Live TV IDs whose instance
        /// starts with HDMI get their class text rewritten. Any other live TV ID collapses to the
        /// single TV component, and IDs of other classes give null.
        /// </summary>
        public static string CompSourceIDFromExtID(string id)
        {
            if (id.StartsWith(Globals.CLASS_ID_SOURCE_LAYER))
            {
                return id;
            }
            else if (id.StartsWith(Globals.LIVETV_CLASSID))
            {
                string classid;
                string instanceid;
                Component.SeperateComponentID(id, out classid, out instanceid);

                if (instanceid.StartsWith("HDMI"))
                {
                    // Replace changes every "livetv" substring in the whole ID, and the instance
                    // part is kept as it is.
                    return id.Replace("livetv", "source.layer.hdmi");
                }
                else
                {
                    return Component.ComponentID(Globals.CLASS_ID_TV, "TV");
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Parses the name case-insensitively into an EditMenuItem. On any parse failure it returns
        /// -1 cast to the enum, and callers test (int)value == -1 to detect that case.
        /// </summary>
        public static EditMenuItem ConvertSourceDeviceTypeToMenuItem(string sourceDeviceType)
        {

            try
            {
                EditMenuItem menuItem = (EditMenuItem)Enum.Parse(typeof(EditMenuItem), sourceDeviceType, true);
                FSLogger.InfoC("  [%s1]", FSLogger.GetEnumName(menuItem));
                return menuItem;
            }
            catch (Exception ex)
            {
                FSLogger.InfoC("Exception: %s1", ex.Message);
                return (EditMenuItem)(-1);
            }
        }

        /// <summary>
        /// True when the stored edit name differs from the default title of the menu item, which
        /// includes a null EditName against a non-null title. Any exception, for example from the
        /// title lookup, gives false.
        /// </summary>
        public static bool IsUserEditedSource(SourceInfo sourceInfo, EditMenuItem menuItem)
        {
            try
            {
                string editMenuTitle = ResourceSource.EditMenuItemTitle(menuItem);
                FSLogger.InfoC("EditName: [%s1]", sourceInfo.EditName);
                FSLogger.InfoC("EditMenu: [%s1]", editMenuTitle);
                //If the source is originally edited, it returns true.
                return sourceInfo.EditName != editMenuTitle;
            }
            catch (Exception ex)
            {
                FSLogger.InfoC("Exception: %s1", ex.Message);
                return false;
            }
        }

        // only component is not original's child, this function is valid.
        public static bool IsMovableState(bool originalComponent, Component comp)
        {
            // If an extended component is waiting for user response before being committed to the final output
            if (originalComponent == false && comp.GetStatus() == Component.Status.READY)
            {
                // comp.Parent is read here for the log, so a READY non-original component is
                // expected to have a parent.
                FSLogger.InfoC("MovableState : %s1 is waiting for user response on %s2.", comp.ID, comp.Parent.ID);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Asks AppListManager for the components registered under the ID and checks with ==
        /// whether the given instance is among them. A failed lookup or an absent instance both
        /// give false.
        /// </summary>
        public static bool IsValidComponent(string componentID, Component component)
        {
            List<Component> comps = new List<Component>();
            if (new AppListManager(null).GetComponents(componentID, ref comps))
            {
                if (comps.Any(comp => comp == component))
                {
                    FSLogger.ErrorC("Valid [%s1]", componentID);
                    return true;
                }
            }

            FSLogger.ErrorC("Invalid [%s1]", componentID);
            return false;
        }

        /// <summary>
        /// The common start of every source-layer class ID that IsValidComponentID accepts.
        /// </summary>
        private static readonly string SOURCE_CLASSID_PREFIX = "s/source.layer.";

        /// <summary>
        /// IDs that contain any of these strings skip the class and instance checks and are treated
        /// as valid.
        /// </summary>
        private static string[] exceptionalSourceType = { "tv", "connectionguide", "universalremote", "remoteworkspace", Globals.CLASS_ID_EXTERNAL_MLED_MULTIVIEW, Globals.CLASS_ID_EXTERNAL_REMOTE_KEY_GUIDE, Globals.CLASS_ID_EXTERNAL_TV_TO_LUXO, Globals.CLASS_ID_EXTERNAL_TV_TO_LUXO_DEVICE_LIST };
        /// <summary>
        /// Checks that a component ID is either exempt or well formed. Well formed means the class
        /// starts with the source-layer prefix and the instance starts with the upper-case rest of
        /// the class. For example, class "s/source.layer.hdmi" leaves "hdmi", so the instance must
        /// start with "HDMI", and "HDMI2" passes. Failures are thrown inside the try, logged, and
        /// returned as false.
        /// </summary>
        public static bool IsValidComponentID(string componentID)
        {
            try
            {
                string classID;
                string instanceID;
                Component.SeperateComponentID(componentID, out classID, out instanceID);

                // Contains tests the whole ID, instance part included, so an exempt string
                // anywhere in it is enough.
                if (exceptionalSourceType.Any(id => componentID.Contains(id)))
                {
                    return true;
                }

                if (!classID.StartsWith(SOURCE_CLASSID_PREFIX))
                {
                    throw new Exception("[" + componentID + "] wrong ClassID");
                }

                if (!instanceID.StartsWith(classID.Substring(SOURCE_CLASSID_PREFIX.Length).ToUpperInvariant()))
                {
                    throw new Exception("[" + componentID + "] wrong InstanceID");
                }

                return true;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Switches to a source, or hands the switch to the multi-screen flow. An unknown source ID
        /// only logs and returns. resourceInfo may be null, and then its name and icon are simply
        /// not used as fallbacks.
        /// </summary>
        public static void ChangeSource(string sourceID, Tuple<string, string> resourceInfo = null, string prefixTitle = null, bool viaMultiScreen = false)
        {
            SourceInfo sourceInfo = null;
            SourceManager.GetInstance().GetSourceInfo(sourceID, out sourceInfo);
            if (sourceInfo == null)
            {
                FSLogger.ErrorC("%s1 sourceInfo is null", sourceID);
                return;
            }

            if (viaMultiScreen)
            {
                // The multi-screen payload carries the numeric source type and MBR index plus the
                // display name and icon. The name is chosen in this order: edit name, then
                // detected name, then resource name.
                var payload = new Dictionary<string, string>() { { "change_source", ((int)sourceInfo.SourceType).ToString() } };
                payload.Add("sourceName", sourceInfo.EditName ?? sourceInfo.DetectedName ?? resourceInfo?.Item1);
                payload.Add("sourceIcon", sourceInfo.IconPath ?? resourceInfo?.Item2);

                payload.Add("mbrIndex", ((int)sourceInfo.MbrActivityIndex).ToString());
                payload.Add("uniqueKey", sourceInfo.UniqueKey);

                CompSourceMultiviewCommon.LaunchMultiScreenForSourceChange(payload);
                return;
            }
            else
            {
                // SourceManager switches first and the UI context second. Only errors from the
                // context step are caught here, so an exception from SourceManager reaches the
                // caller.
                SourceManager.GetInstance().ChangeSource(sourceID, resourceInfo);

                try
                {
                    SourceChangeContext.ChangeSource(sourceInfo, resourceInfo, prefixTitle);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("[%s1] - Source Change Error : %s2 ", sourceID, e.Message);
                }
            }
        }

        /// <summary>
        /// Launches an app directly, or passes the payload to the multi-screen launcher without
        /// changes. On the direct path the payload passed in is changed in place. It must not
        /// already hold the force-boost key, because Dictionary.Add would throw on a duplicate key.
        /// </summary>
        public static void LaunchApp(string appID, Dictionary<string, string> payload = null, bool viaMultiScreen = false)
        {
            if (viaMultiScreen)
            {
                CompSourceMultiviewCommon.LaunchMultiScreenForSourceChange(payload);
            }
            else
            {
                using (new CheckTime("LaunchApp : [" + appID + "]"))
                {
                    if (payload == null)
                    {
                        payload = new Dictionary<string, string>();
                    }

                    payload.Add("__K_EX_FORCE_BOOST", "enable");
                    // The focus request is made before the launch call, so the target app is
                    // already the focused one when it starts.
                    CompSourceMultiviewCommon.RequestToSetFocusedVSID(appID);

                    FSLogger.CheckTimeC("BEGIN - LaunchApp : [%s1]", appID);
                    AppLauncher.LaunchApp(appID, payload, false);
                    FSLogger.CheckTimeC("END - LaunchApp : [%s1]", appID);
                }
            }
        }

        /// <summary>
        /// Picks the name and icon tuple (name, icon, unfocused icon) for a source. It tries three
        /// sources in priority order: edit resources, then brand logo, then MBR activity resources.
        /// An exception inside one stage is logged and falls through to the next stage. When no
        /// stage produces a result, info is null.
        /// </summary>
        public static void CoordinateIconPath(SourceInfo sourceInfo, out Tuple<string, string, string> info)
        {
            //1) Edit 기능을 통해 Edit Name이 지정된 Source는 해당 EditName에
            //대응하는 Icon을 제공한다.
            var customEditName = sourceInfo.EditName;
            SourceCategory srcCategory = SourceManager.GetInstance().SourceCategory(sourceInfo);
            // A user edit only counts here when an edit name exists and the source is in the sound
            // category or was renamed to Soundbar or Receiver.
            var userEditSource = (customEditName != null)
                      && ((srcCategory == SourceCategory.SOUND) || (customEditName == "Soundbar")
                          || customEditName == "Receiver");

            //2) Brand Logo의 제공을 지원하는 Source는 제공된 Icon을 그대로 보여준다.
            var brandLogoSource = sourceInfo.Conditions.HasFlag(SourceCondition.BRAND_LOGO);
            var launcherIconSource = !string.IsNullOrEmpty(sourceInfo.LauncherFocusedIconPath)
                            && !string.IsNullOrEmpty(sourceInfo.LauncherUnfocusedIconPath);

            // A CI+ style source can show its own vendor logo here; that icon must come from the
            // edit resources.
            if (sourceInfo.Conditions.HasFlag(SourceCondition.GENERAL_ICON) || userEditSource)
            {
                //Custom icon으로 CI+와 같은 고유 벤더사의 로고가 나올 수 있는데,
                //이들은 LaunchEdit resource에서 제공해야 한다.
                //I-SRC-151230014 [Launcher] For CI Plus channel, it will be shown CAM vendor icon and label after editing in source list
                FSLogger.InfoC("try to get Edit resources");
                try
                {
                    var strEditMenu = srcCategory.ToString();
                    if (userEditSource)
                    {
                        // Every user-edited audio source uses the audio-system menu item. Before
                        // that, the current icon file name or the edit name can select a fixed
                        // soundbar or receiver icon with no name override.
                        strEditMenu = EditMenuItem.AUDIO_SYSTEM.ToString();
                        if (!string.IsNullOrEmpty(sourceInfo.IconPath))
                        {
                            var iconFile = global::System.IO.Path.GetFileName(sourceInfo.IconPath);
                            if (customEditName == "Soundbar" || iconFile.StartsWith("i_icon_device_m_soundbar"))
                            {
                                info = new Tuple<string, string, string>(null, ResourceSource.GetReceiverLauncherIcon(ResourceSource.ReceiverType.SOUND_BAR), null);
                                return;
                            }
                            else if (customEditName == "Receiver" || iconFile.StartsWith("i_icon_device_m_receiver"))
                            {
                                info = new Tuple<string, string, string>(null, ResourceSource.GetReceiverLauncherIcon(ResourceSource.ReceiverType.RECEIVER), null);
                                return;
                            }
                        }
                    }

                    var menuItem = ConvertSourceDeviceTypeToMenuItem(strEditMenu);
                    Tuple<string, string, string> editInfo;
                    ResourceSource.GetEditMenuResource(menuItem, sourceInfo.SourceType.ToString(), out editInfo);
                    // The override name is dropped for user-edited sources, so their edit name
                    // stays in use, and when the menu item is the -1 sentinel. The icons always
                    // come from the edit resource.
                    info = new Tuple<string, string, string>(userEditSource ? null : ((int)menuItem == -1) ? null : editInfo.Item1 /*overridedName*/, editInfo.Item2 /*editIcon*/, editInfo.Item3 /*unfocusedIcon*/);
                    return;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
            }

            if (brandLogoSource)
            {
                FSLogger.InfoC("try to get Brand Logo resources");
                try
                {
                    // A source with both launcher icons set uses its own three paths. Otherwise
                    // its own icon is combined with the focused and unfocused icons from the edit
                    // resource for its category.
                    if (launcherIconSource)
                    {
                        info = new Tuple<string, string, string> (sourceInfo.IconPath, sourceInfo.LauncherFocusedIconPath, sourceInfo.LauncherUnfocusedIconPath);
                    }
                    else
                    {
                        var menuItem = ConvertSourceDeviceTypeToMenuItem(sourceInfo.SourceCategory.ToString());
                        Tuple<string, string, string> editInfo;
                        ResourceSource.GetEditMenuResource(menuItem, sourceInfo.SourceType.ToString(), out editInfo);
                        info = new Tuple<string, string, string>(sourceInfo.IconPath, editInfo.Item2 /*editIcon*/, editInfo.Item3 /*unfocusedIcon*/);
                    }

                    return;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
            }

            //3) MBR Icon이나 MBR Logo의 제공을 지원하고 현재 Activity와 관련된
            //Icon 또는 Logo가 존재하는 경우 해당 Icon 또는 Logo를 제공한다.
            var mbrMode = SourceManager.GetInstance().MbrActivityMode(sourceInfo);

            // -1 from MbrActivityMode means no activity. Otherwise the name is parsed
            // case-insensitively into the ResourceSource enum. A name that does not parse throws,
            // and that exception is caught below.
            if (sourceInfo.Conditions.HasFlag(SourceCondition.MBR) && (int)mbrMode != -1)
            { // EDID info로 ActivityMode에 대응하는 Icon
                FSLogger.InfoC("try to get MBR resources");
                try
                {
                    var activityMode = (ResourceSource.MbrActivityMode)Enum.Parse(typeof(ResourceSource.MbrActivityMode), mbrMode.ToString(), true);

                    Tuple<string, string, string> mibrInfo;
                    ResourceSource.GetActivityModeResource(activityMode, out mibrInfo);
                    // A null resource tuple is not an error; it just leads to the final null
                    // result.
                    if (mibrInfo != null)
                    {
                        info = new Tuple<string, string, string>(mibrInfo.Item1, mibrInfo.Item2, mibrInfo.Item3);
                        return;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                }
            }

            FSLogger.InfoC("NOTHING to get ... ");
            info = null;
        }

        /// <summary>
        /// Returns the "title" value of the UI JSON. Invalid JSON, or a missing title that makes
        /// the indexer return null and ToString throw, falls back to defaultTitle.
        /// </summary>
        public static string ExtractTitle(string id, string UIJson, string defaultTitle)
        {
            string title = null;
            try
            {
                JObject o = JObject.Parse(UIJson);
                title = o["title"].ToString();
                FSLogger.InfoC("[%s1] Extracted Tile : %s2", id, title);
            }
            catch (Exception e)
            {
                FSLogger.InfoC("[%s1] No Title : %s2", id, e.Message);
                title = defaultTitle;
            }

            return title;
        }

        /// <summary>
        /// Cached result for IsOnlySupportVirtualService; null means it has not been worked out
        /// yet.
        /// </summary>
        static bool? isOnlySupportVirtualService = null;
        /// <summary>
        /// True when the device has no tuner but supports TV Plus, so only virtual channels can be
        /// watched. An exception returns false without filling the cache, so the next read tries
        /// again.
        /// </summary>
        public static bool IsOnlySupportVirtualService
        {
            get
            {
                if (!isOnlySupportVirtualService.HasValue)
                {
                    try
                    {
                        isOnlySupportVirtualService = (FSSystemProperty.NumberOfTuner == 0 && FSSystemProperty.IsTVPLUSSupport);
                        FSLogger.DebugC("[IsOnlySupportVirtualService] : %s1]", isOnlySupportVirtualService.GetValueOrDefault() ? "T" : "F");
                    }
                    catch(Exception e)
                    {
                        FSLogger.ErrorC("Exception: %s1", e.Message);
                        return false;
                    }
                }

                return isOnlySupportVirtualService.Value;
            }
        }

        /// <summary>
        /// Works out which TV tile types a TV-class component stands for. A root component in
        /// sidebar mode gives Both unless the device is virtual-only. A child of the source layer
        /// gives one type when its parent supports TV Plus or the device is virtual-only, and
        /// TV|TVPlus otherwise. Any other class, or a parent of another class, gives None.
        /// </summary>
        public static TVType GetTVTypeFromComponent(Component component)
        {
            // Check ClassID prefix
            if (component.ClassID != Globals.CLASS_ID_TV)
            {
                return Globals.TVType.None;
            }

            // TV
            if (component.Parent == null)
            {
                if (IsSidebarMode == true)
                {
                    // In sidebar mode on a device with tuners, one root TV component covers both
                    // tile types.
                    return IsOnlySupportVirtualService ? (component.InstanceID == Globals.TV_TV ? Globals.TVType.TV : Globals.TVType.TVPlus) : TVType.Both;
                }
                else
                {
                    return (component.InstanceID == Globals.TV_TV ? Globals.TVType.TV : Globals.TVType.TVPlus);
                }
            }
            // TVPlus
            else
            {
                if (component.Parent.ClassID != Globals.CLASS_ID_SOURCE_LAYER)
                {
                    return Globals.TVType.None;
                }
                else if (CompSourceMultiviewCommon.HasSupportFeature(component.Parent.InstanceID, Globals.SUPPORT_FEATURE_TVPLUS) || IsOnlySupportVirtualService)
                {
                    // The instance ID equal to TV_TV maps to TV, and every other instance maps to
                    // TVPlus.
                    return (component.InstanceID == Globals.TV_TV ? Globals.TVType.TV : Globals.TVType.TVPlus);
                }
                else //if antenna mode is ON, TVPlus have to be displayed on source list
                {
                    return (Globals.TVType.TV | Globals.TVType.TVPlus);
                }
            }
        }

        /// <summary>
        /// Reduces a requested tile type to the one that can be shown now, based on the virtual
        /// service count. TVPlus with no virtual services, or a failed count lookup, gives None. A
        /// combined type gives TVPlus when the count is above 0, for example 3 services give
        /// TVPlus, and TV otherwise.
        /// </summary>
        public static TVType RealTVType(TVType type)
        {
            if (type.Equals(TVType.TV))
            {
                return TVType.TV;
            }
            else
            {
                var virtualServiceCount = 0;
                var isGetResult = Singleton<TVServiceManager>.GetInstance().GetVirtualServiceCount(ref virtualServiceCount);
                if (type.Equals(TVType.TVPlus))
                {
                    return (isGetResult && virtualServiceCount > 0) ? TVType.TVPlus : TVType.None;
                }
                else //TVType.TVWithPlus
                {
                    return (isGetResult && virtualServiceCount > 0) ? TVType.TVPlus : TVType.TV;
                }
            }
        }

        /// <summary>
        /// The TV tile is available when there is at least one RF channel. It is also available
        /// with zero channels when TV key profiles exist and the current antenna and service mode
        /// is a TV key mode.
        /// </summary>
        public static bool IsTVTileAvailableForExternalLayer()
        {
            int rfCount = Singleton<TVServiceManager>.GetInstance().GetRFChannelCount();
            FSLogger.InfoC("GetRFChannelCount - [RF:%d1]", rfCount);
            bool available = (rfCount > 0);

            TVKeyManager.TVKeyCacheData profileCache;
            Singleton<TVKeyManager>.GetInstance().GetTVKeyProfiles(out profileCache);
            if (profileCache != null && profileCache.profiles.Count > 0)
            {
                Tizen.TV.Broadcast.TVService.Types.TvMode tvMode;
                Singleton<TVServiceManager>.GetInstance().GetCurrentTvMode(out tvMode);

                if (Singleton<TVKeyManager>.GetInstance().IsTVKeyTvMode(tvMode))
                {
                    FSLogger.InfoC("current is tvkey tvmode. (%s1, %s2)", FSLogger.GetEnumName(tvMode.antennaMode), FSLogger.GetEnumName(tvMode.serviceMode));
                    available = true;
                }
            }

            return available;
        }

        /// <summary>
        /// The TV Plus tile needs at least one tuner, as read from the current-tuner config value.
        /// </summary>
        public static bool IsTVPlusTileAvailableForExternalLayer()
        {
            Int32 tunercount;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CURRENT_NUMBER_OF_TUNER, out tunercount);
            return tunercount > 0;
        }

        /// <summary>
        /// Feature key passed to system_info for the HDMI cable identification setting.
        /// </summary>
        static readonly string FMS_NO_HDMI_IDENT = "com.quavilor/featureconf/hdmi_cable_ident_dont_support";

        static bool? noHdmiIdent = null;
        /// <summary>
        /// Reads the custom boolean once and caches it. An exception returns false without caching,
        /// so the next read tries again.
        /// </summary>
        public static bool IsNoHdmiIdent
        {
            get
            {
                if (!noHdmiIdent.HasValue)
                {
                    try
                    {
                        noHdmiIdent = system_info.GetCustomBoolean(FMS_NO_HDMI_IDENT);
                        FSLogger.DebugC("[%s1|%s2]", FMS_NO_HDMI_IDENT, noHdmiIdent.GetValueOrDefault() ? "T" : "F");
                    }
                    catch(Exception e)
                    {
                        FSLogger.ErrorC("Exception:[%s1] - %s2", FMS_NO_HDMI_IDENT, e.Message);
                        return false;
                    }
                }

                return noHdmiIdent.Value;
            }
        }

        /// <summary>
        /// Feature key passed to system_info for the Android-on-Tizen support flag.
        /// </summary>
        static readonly string FMS_ANDROID_ON_TIZEN_SUPPORT = "com.quavilor/featureconf/android_on_tizen.support";

        static bool? isSupportAoT = null;
        /// <summary>
        /// Same lazy caching as IsNoHdmiIdent: on an exception it returns false for this call only,
        /// and the lookup is retried later.
        /// </summary>
        public static bool IsSupportAoT
        {
            get
            {
                if (!isSupportAoT.HasValue)
                {
                    try
                    {
                        isSupportAoT = system_info.GetCustomBoolean(FMS_ANDROID_ON_TIZEN_SUPPORT);
                        FSLogger.DebugC("[%s1|%s2]", FMS_ANDROID_ON_TIZEN_SUPPORT, isSupportAoT.GetValueOrDefault() ? "T" : "F");
                    }
                    catch(Exception e)
                    {
                        FSLogger.ErrorC("Exception:[%s1] - %s2", FMS_ANDROID_ON_TIZEN_SUPPORT, e.Message);
                        return false;
                    }
                }

                return isSupportAoT.Value;
            }
        }

        static bool? sidebarMode = null;
        /// <summary>
        /// Sidebar mode is set by a marker file under the DB root. Its presence is checked once, so
        /// creating or deleting the file later has no effect until the process restarts.
        /// </summary>
        public static bool IsSidebarMode
        {
            get
            {
                if (sidebarMode.HasValue == false)
                {
                    var sidebarPath = DB.PATH_ROOT + "shared/res/SidebarMode";
                    sidebarMode = File.Exists(sidebarPath);
                    FSLogger.ErrorC("SidebarMode : %s1", sidebarMode.Value ? "T" : "F");
                }

                return sidebarMode.Value;
            }
        }

        /// <summary>
        /// Feature key passed to system_info for the connection guide first-screen icon support.
        /// </summary>
        static readonly string FMS_CONNECTIONGUIDE_FIRST_SCREEN_ICON_SUPPORT = "com.quavilor/featureconf/connectionguide.first_screen_icon_support";

        static bool? isConnectionGuideSupported = null;
        /// <summary>
        /// Cached like the other feature flags; a failed read returns false without caching.
        /// </summary>
        public static bool IsConnectionGuideSupported
        {
            get
            {
                if (!isConnectionGuideSupported.HasValue)
                {
                    try
                    {
                        isConnectionGuideSupported = system_info.GetCustomBoolean(FMS_CONNECTIONGUIDE_FIRST_SCREEN_ICON_SUPPORT);
                        FSLogger.DebugC("[%s1|%s2]", FMS_CONNECTIONGUIDE_FIRST_SCREEN_ICON_SUPPORT, isConnectionGuideSupported.GetValueOrDefault() ? "T" : "F");
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[%s1] - %s2", FMS_CONNECTIONGUIDE_FIRST_SCREEN_ICON_SUPPORT, e.Message);
                        return false;
                    }
                }

                return isConnectionGuideSupported.Value;
            }
        }

        /// <summary>
        /// Feature key passed to system_info for USB camera entries in the signage source list.
        /// </summary>
        static readonly string FMS_USBCAM_SOURCELIST_SUPPORT = "com.quavilor/featureconf/signagehome.sourcelist.usbcam_support";

        static bool? isUSBCamSupported = null;
        /// <summary>
        /// If the feature key cannot be read, the default is true on non-signage devices and false
        /// on signage. That default is not cached.
        /// </summary>
        public static bool IsUSBCamSupported
        {
            get
            {
                if (!isUSBCamSupported.HasValue)
                {
                    try
                    {
                        isUSBCamSupported = system_info.GetCustomBoolean(FMS_USBCAM_SOURCELIST_SUPPORT);
                        FSLogger.DebugC("[%s1|%s2]", FMS_USBCAM_SOURCELIST_SUPPORT, isUSBCamSupported.GetValueOrDefault() ? "T" : "F");
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[%s1] - %s2", FMS_USBCAM_SOURCELIST_SUPPORT, e.Message);
                        return FSSystemProperty.IsSignage ? false : true;
                    }
                }

                return isUSBCamSupported.Value;
            }
        }

        /// <summary>
        /// Feature key passed to system_info for screen mirroring entries in the signage source
        /// list.
        /// </summary>
        static readonly string FMS_SCREENMIRRORING_SOURCELIST_SUPPORT = "com.quavilor/featureconf/signagehome.sourcelist.screenmirroring_support";

        static bool? isScreenMirroringSupported = null;
        /// <summary>
        /// Same fallback rule as IsUSBCamSupported: when the read fails, the answer is true only on
        /// non-signage devices, and it is worked out again on the next read.
        /// </summary>
        public static bool IsScreenMirroringSupported
        {
            get
            {
                if (!isScreenMirroringSupported.HasValue)
                {
                    try
                    {
                        isScreenMirroringSupported = system_info.GetCustomBoolean(FMS_SCREENMIRRORING_SOURCELIST_SUPPORT);
                        FSLogger.DebugC("[%s1|%s2]", FMS_SCREENMIRRORING_SOURCELIST_SUPPORT, isScreenMirroringSupported.GetValueOrDefault() ? "T" : "F");
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[%s1] - %s2", FMS_SCREENMIRRORING_SOURCELIST_SUPPORT, e.Message);
                        return FSSystemProperty.IsSignage ? false : true;
                    }
                }

                return isScreenMirroringSupported.Value;
            }
        }

        /// <summary>
        /// Maps each launcher vconf key to the instance IDs of components listed in its app layer.
        /// Every access goes through a lock on this dictionary.
        /// </summary>
        static Dictionary<string, List<string>> otherappList = new Dictionary<string, List<string>>();

        /// <summary>
        /// A null or empty key rebuilds the whole map from every launcher vconf key. Any other key
        /// replaces only that key's list with the IDs parsed from changeValue. If the launcher
        /// returns a duplicate key during a rebuild, Add throws, the error is logged, and the map
        /// is left partly filled.
        /// </summary>
        internal static void SetOtherAppList(string key, string changeValue)
        {
            lock (otherappList)
            {
                try
                {
                    if (string.IsNullOrEmpty(key))
                    {
                        //initialize
                        otherappList.Clear();
                        foreach (string vconfKey in Singleton<LauncherVconfManager>.GetInstance().GetLauncherVconf())
                        {
                            otherappList.Add(vconfKey, new List<string>());
                            string jsonStr = null;
                            FSConfigAdapter.GetInstance().GetConfigStr(vconfKey, out jsonStr);
                            ParseVconf(vconfKey, jsonStr);
                        }
                    }
                    else
                    {
                        if (!otherappList.ContainsKey(key))
                        {
                            // The new key is added with a null list first, and the next statement
                            // puts an empty list in its place before parsing.
                            otherappList.Add(key, null);
                        }

                        otherappList[key] = new List<string>();
                        ParseVconf(key, changeValue);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// Expects JSON shaped like {"app_layer":{"list":[{"component_id":...}]}} and appends the
        /// instance part of each component ID to the key's list. It must run under the otherappList
        /// lock and only after the key's list exists. IDs added before a parse error stay in the
        /// list.
        /// </summary>
        private static void ParseVconf(string key, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    JObject stateJSON = JObject.Parse(value);

                    if (stateJSON["app_layer"] != null && stateJSON["app_layer"]["list"] != null)
                    {
                        JArray compJSONArray = JArray.Parse(stateJSON["app_layer"]["list"].ToString());

                        foreach (var item in compJSONArray)
                        {
                            if (item["component_id"] != null)
                            {
                                FSLogger.DebugC("%s1", item["component_id"]?.ToString());
                                string classid, instanceid;
                                Tizen.TV.Service.CoBA.Core.Component.SeperateComponentID(item["component_id"].ToString(), out classid, out instanceid);

                                if (!string.IsNullOrEmpty(instanceid))
                                {
                                    otherappList[key].Add(instanceid);
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    FSLogger.ErrorC("%s1, fail to parse", key);
                }
            }
            else
            {
                FSLogger.ErrorC("%s1 is empty", key);
                if (otherappList.ContainsKey(key))
                {
                    otherappList[key].Clear();
                }
            }
        }

        /// <summary>
        /// Flattens every key's list into one new list, in dictionary order, while holding the
        /// lock. The same ID under two keys appears twice, and callers can change the result
        /// without affecting the shared map.
        /// </summary>
        internal static List<string> GetOtherAppList()
        {
            List<string> retlist = new List<string>();
            lock (otherappList)
            {
                foreach (KeyValuePair<string, List<string>> keypair in otherappList)
                {
                    foreach (var item in keypair.Value)
                    {
                        FSLogger.DebugC(item);
                        retlist.Add(item);
                    }
                }
            }

            return new List<string>(retlist);
        }
    }
}
