/*
 * Builds and refreshes the UI JSON for one source tile owned by a CompSourceBase entity, and
 * tracks whether that source is the one currently shown. Update picks a tile kind: original or
 * movable components get a preview tile, and all others get a launcher tile. It fills a
 * SourceCommonData, stores the result in UIJson, patches that JSON for default focus and the
 * multiscreen layer, then extracts the titles. UpdateIconPath must run before Update, because the
 * tile builders read the icon path fields it sets. A CurrentSourceMonitor calls back into
 * OnCurrentSourceChanged, which re-runs Update and asks the parent to redraw; when the multiscreen
 * layer is supported, both the menu and current-source tracking are disabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    using static ResourceSource;
    using MenuItem = Tizen.TV.Service.CoBA.BPI.MenuItem;

    /// <summary>
    /// Tile element for a source; it implements ICurrentSource so a CurrentSourceMonitor can report
    /// changes back through OnCurrentSourceChanged.
    /// </summary>
    public class CompSourceElementBase : Element, ICurrentSource
    {
        /* show or hide contents */
        public bool HasMenu { get; private set; } = true;
        protected bool IsSupportMSLayer { get; set; } = false;
        /// <summary>
        /// File names that NeedToFit excludes from fitting, even when their path is in a directory
        /// that would otherwise be fitted.
        /// </summary>
        private static readonly List<string> canalysisSourceOnlyIcons = new List<string>
        {
            "source_icon_bd.png",
            "source_icon_game.png",
            "source_icon_hometheater.png",
            "source_icon_pc.png",
            "source_icon_receiver.png",
            "source_icon_soundbar.png",
            "source_icon_stb.png",
            "source_icon_streamingmediaplayer.png",
        };

        /// <summary>
        /// Owning entity, set in the constructor. The constructor throws unless the entity is a
        /// CompSourceBase, so every other member can rely on it being non-null.
        /// </summary>
        public CompSourceBase parent = null;
        public string title = null;
        /// <summary>
        /// Title taken from the tile data before any JSON patching; title, by contrast, is
        /// extracted from the final UIJson.
        /// </summary>
        public string rawTitle = null;
        public string  prefixTitle = null;
        public string sourceIconPath = null;
        public string launcherFocusedIconPath = null;
        public string launcherUnfocusedIconPath = null;

        /// <summary>
        /// Cached tri-state that stays UNKNOWN until IsCurrentSource or OnCurrentSourceChanged
        /// resolves it to YES or NO.
        /// </summary>
        public CurrentSourceState currentSourceState = CurrentSourceState.UNKNOWN;
        /// <summary>
        /// Created only by CreateCurrentSourceMonitor and released in OnExit.
        /// </summary>
        private CurrentSourceMonitor currentSourceMonitor = null;

        public CompSourceElementBase(Entity entity, bool hasMenu = true) : base(entity)
        {
            parent = entity as CompSourceBase;
            if (parent == null)
            {
                throw new global::System.ArgumentException("Invalid Entity : " + entity.ID);
            }

            if (parent.Parent != null)
            {
                // The multiscreen feature is looked up by the grandparent's InstanceID, so a
                // top-level entity with no Parent never supports it.
                IsSupportMSLayer = CompSourceMultiviewCommon.HasSupportFeature(parent.Parent.InstanceID, Globals.SUPPORT_FEATURE_MULTISCREEN_LAYER);
            }

            // With the multiscreen layer the menu is always off, whatever the caller asked for.
            HasMenu = IsSupportMSLayer ? false : hasMenu;
            // Builds the initial menu here, which is why parent must already be validated above.
            UpdateMenu();
        }

        ~CompSourceElementBase()
        {
            FSLogger.DebugC("~CompSourceElementBase");
        }

        public virtual void OnExit()
        {
            FSLogger.InfoC("[%s1]", s1: parent.ID);
            // Disposing and nulling lets a later CreateCurrentSourceMonitor build a fresh monitor.
            currentSourceMonitor?.Dispose();
            currentSourceMonitor = null;
        }

        public virtual void RegisterEvent()
        {
        }

        public override void Update()
        {
            // Passing UNKNOWN makes IsCurrentSource ask the monitor instead of using a supplied
            // state.
            Update(CurrentSourceState.UNKNOWN);
        }

        public bool UpdateMenu()
        {
            bool isChanged = false;
            // Only original components that allow a menu get one; for anything else, Menu is left
            // untouched and false is returned.
            if (HasMenu && parent.IsOriginalComponent())
            {
                List<MenuItem> newMenuItems = null;
                // When HDMI identification is on and nothing is connected, the menu is cleared
                // rather than rebuilt.
                if (CompSourceCommon.IsNoHdmiIdent && parent.SourceInfo.PowerState == SourcePowerState.NO_HDMI_CONNECTION)
                {
                    FSLogger.DebugC("[%s1] No Menu!!!", s1: parent.ID);
                    newMenuItems = null;
                }
                else
                {
                    newMenuItems = SourceMenuCreator.CreateSubMenuList(parent, Menu);
                }

                // A null list and an empty list both count as empty. For example, going from a
                // null Menu to a null result is no change, while going from a null Menu to a
                // non-empty result is a change.
                bool empty = Menu == null || Menu.Count == 0;
                bool newEmpty = newMenuItems == null || newMenuItems.Count == 0;

                if (empty && newEmpty)
                {
                    isChanged = false;
                }
                else if (empty != newEmpty)
                {
                    isChanged = true;
                }
                else
                {
                    if (newMenuItems.Equals(Menu) == false)
                    {
                        isChanged = true;
                    }
                }

                if (isChanged)
                {
                    FSLogger.InfoC("Menu Changed:%s1", s1: parent.ID);
                    Menu = newMenuItems;
                }
            }
            return isChanged;
        }

        public virtual bool Update(CurrentSourceState currentSourceState)
        {
            return Update(currentSourceState, false);
        }

        protected bool Update(CurrentSourceState currentSourceState, bool downscale)
        {
            SourceInfo info = parent.SourceInfo;
            // A movable component also gets the preview-style builder, with the movable launcher
            // layout chosen inside it.
            bool movableState = CompSourceCommon.IsMovableState(parent.IsOriginalComponent(), parent);

            SourceCommonData data = new SourceCommonData();
            if (parent.IsOriginalComponent() || movableState)
            {
                data.icon_downscale = downscale;

                BuildSourcePreviewTile(currentSourceState, ref data, movableState);
            }
            else
            {
                BuildSourceLauncherTile(ref data);
            }
            // The order matters: UpdateMSLayer later forces default_focus back to "false", so the
            // multiscreen value wins over the non-original "true".
            UpdateDefaultFocus();
            UpdateMSLayer();

            FSLogger.DebugC(UIJson);

            rawTitle = SourceRawTitle(data, ComponentType.COMPONENT_SOURCE);
            FSLogger.InfoC("ID: [%s1]   rawTitle: [%s2]", s1: parent.ID, s2: rawTitle);
            // The title is taken from the patched JSON, so it reflects any changes made by
            // UpdateDefaultFocus and UpdateMSLayer.
            title = CompSourceCommon.ExtractTitle(parent.ID, UIJson, parent.SourceInfo.SourceType.ToString());
            // This form returns true on every path, so OnCurrentSourceChanged redraws whenever it
            // calls it, unless a subclass overrides the public overload.
            return true;
        }

        public virtual void UpdateIconPath()
        {
            SourceInfo info = parent.SourceInfo;
            bool movableState = CompSourceCommon.IsMovableState(parent.IsOriginalComponent(), parent);
            try
            {
                // The tuple supplies the configured source icon, the focused launcher icon and an
                // unfocused candidate, in that order. Each falls back as shown when missing.
                CompSourceCommon.CoordinateIconPath(info, out Tuple<string, string, string> dConfiguredIcons);
                sourceIconPath = info.IconPath ?? dConfiguredIcons?.Item1;
                launcherFocusedIconPath = dConfiguredIcons?.Item2 ?? sourceIconPath;
                if(parent.IsOriginalComponent() || movableState)
                {
                    // no need to apply icon name on focused information(devices)
                }
                else
                {
                    // launcher
                    launcherUnfocusedIconPath = GetPrincipleDeviceIcon(dConfiguredIcons?.Item3) ?? launcherFocusedIconPath;
                }
                FSLogger.InfoC("[%s1] %s2 | %s3 | %s4", s1: parent.ID, s2: sourceIconPath, s3: launcherFocusedIconPath, s4: launcherUnfocusedIconPath);
            }
            catch (Exception e)
            {
                // Clears all three paths so the tile builders never mix stale and new icons.
                FSLogger.ErrorC("[%s1] Exception: %s2", s1: parent.ID, s2: e.Message);
                sourceIconPath = null;
                launcherFocusedIconPath = null;
                launcherUnfocusedIconPath = null;
            }
        }

        public virtual bool IsCurrentSource(CurrentSourceState currentSourceState)
        {
            if(IsSupportMSLayer)
            {
                FSLogger.ErrorC("[MVP] DO NOT support CurrentSource");
                return false;
            }

            bool isCurrentSource = false;
            // With UNKNOWN, the answer comes from the monitor. With no monitor the answer is NO,
            // and the cached state is overwritten either way.
            if (currentSourceState == CurrentSourceState.UNKNOWN)
            {
                isCurrentSource = currentSourceMonitor?.IsCurrent ?? false;
                this.currentSourceState = isCurrentSource ? CurrentSourceState.YES : CurrentSourceState.NO;
                FSLogger.InfoC("[%s1] currentSourceState : %s2", s1: parent.ID, s2: FSLogger.GetEnumName(this.currentSourceState));
            }
            else
            {
                if (this.currentSourceState == currentSourceState)
                {
                    FSLogger.InfoC("[%s1] No change on currentSourceState : %s2", s1: parent.ID, s2: FSLogger.GetEnumName(this.currentSourceState));
                }
                else
                {
                    this.currentSourceState = currentSourceState;
                    FSLogger.InfoC("[%s1] currentSourceState changed : %s2", s1: parent.ID, s2: FSLogger.GetEnumName(this.currentSourceState));
                }

                // A supplied YES or NO is cached and then echoed back.
                isCurrentSource = (this.currentSourceState == CurrentSourceState.YES);
            }

            return isCurrentSource;
        }

        protected virtual void BuildSourcePreviewTile(CurrentSourceState currentSourceState, ref SourceCommonData previewData, bool movable)
        {
            SourceInfo info = parent.SourceInfo;
            SourceCategory category = SourceManager.GetInstance().SourceCategory(info);
            // NO_SOURCE and UNKNOWN categories count as off.
            bool sourceOn = (category != SourceCategory.NO_SOURCE && category != SourceCategory.UNKNOWN);
            bool launcher = (category == SourceCategory.LAUNCHER);

            previewData.source = info.SourceType.ToString();
            // Name priority is USB device name, then edited name, then detected name.
            previewData.title = info.UsbDeviceName ?? info.EditName ?? info.DetectedName ?? null;
            previewData.focused_icon = sourceIconPath ?? info.IconPath ?? null;
            previewData.unfocused_icon = GetPrincipleDeviceIcon(previewData.focused_icon);
            previewData.current_source = IsCurrentSource(currentSourceState);
            // A source that is off, or a launcher-category source, is reported as POWER_ON; only
            // other sources report their real power state. For example, the NO_SOURCE category
            // yields POWER_ON even if info.PowerState says otherwise.
            previewData.power_state = !sourceOn ?  Convert.ToInt32(SourcePowerState.POWER_ON) : (launcher ? Convert.ToInt32(SourcePowerState.POWER_ON) : Convert.ToInt32(info.PowerState));
            // Reads focused_icon, so this must follow the assignment above.
            previewData.icon_fit = NeedToFit(previewData.focused_icon);
            previewData.connection_state = info.ConnectionState;

            // MSLaygout adds more objects on UI json
            UIJson = movable ? SourceLauncherMovable(previewData) : SourcePreview(previewData);
        }

        protected virtual void BuildSourceLauncherTile(ref SourceCommonData previewData)
        {
            SourceInfo info = parent.SourceInfo;

            previewData.source = info.SourceType.ToString();
            previewData.connection_state = info.ConnectionState;
            previewData.title = info.UsbDeviceName ?? info.EditName ?? info.DetectedName ?? null;
            // Both launcher icons come from UpdateIconPath; if it has not run, both are null.
            previewData.focused_icon = launcherFocusedIconPath;
            previewData.unfocused_icon = launcherUnfocusedIconPath;
            previewData.connection_state = info.ConnectionState;

            UIJson = SourceLauncher(previewData, ComponentType.COMPONENT_SOURCE);
        }

        /**
         * Desc : Returns icon path which icon name has specific substring. It is used for setting moused icons on devices in sidebar and source list.
         */
        protected string GetPrincipleDeviceIcon(string path)
        {
            // Returns the path unchanged when its file name has a device-icon prefix or the path
            // lies in one of the listed directories, and null otherwise. For example,
            // "/a/dlna/x.png" is returned as is, and "/a/b/x.png" gives null.
            if(!string.IsNullOrEmpty(path))
            {
                string fileName = Path.GetFileName(path);
                if(fileName.StartsWith("i_icon_device_") ||
                    fileName.StartsWith("r_icon_device_") ||
                    path.Contains("/com.quavilor.tv.canalysis-service/") ||
                    path.Contains("/canalysis/") ||
                    path.Contains("/dlna/") ||
                    path.Contains("/EPMBRLogo/"))
                {
                    return path;
                }
            }
            return null;
        }

        protected bool NeedToFit(string path)
        {

            if (!string.IsNullOrEmpty(path))
            {
                bool isCanalysis = path.Contains("/canalysis/") || path.Contains("/com.quavilor.tv.canalysis-service/");
                bool isEPMBR = path.Contains("/EPMBRLogo/");

                // Fitting applies to paths in the canalysis or EPMBRLogo directories, except
                // canalysis paths ending in a listed icon name. For example,
                // ".../canalysis/source_icon_pc.png" gives false, while ".../canalysis/other.png"
                // gives true.
                return !(isCanalysis && canalysisSourceOnlyIcons.Any(icon => path.EndsWith(icon))) && (isCanalysis || isEPMBR);
            }
            return false;
        }

        protected void CreateCurrentSourceMonitor(string sourceID = null)
        {
            if(IsSupportMSLayer)
            {
                FSLogger.ErrorC("[MVP] DO NOT monitor CurrentSource");
                return;
            }

            // At most one monitor exists at a time, and it is created only when CheckOriginal
            // passes.
            if (currentSourceMonitor == null && CheckOriginal())
            {
                // Without an explicit ID, the monitor watches the parent's InstanceID.
                currentSourceMonitor = new CurrentSourceMonitor(sourceID ?? parent.InstanceID, GetInterestAPPIDs(), this);
                // Refresh runs right away so the initial current-source state is resolved without
                // waiting for a change.
                currentSourceMonitor.Refresh();
            }
        }

        public void UpdateCurrentSourceMonitorSourceID(string sourceID)
        {
            // No monitor means there is nothing to retarget; this method never creates one.
            if(currentSourceMonitor == null)
            {
                FSLogger.DebugC("IsSupportMSLayer: %s1", s1: IsSupportMSLayer ? "T" : "F");
            }
            else if (CheckOriginal())
            {
                currentSourceMonitor.UpdateInterestSourceID(sourceID);
                currentSourceMonitor.Refresh();
            }
        }

        private bool CheckOriginal()
        {
            bool original = false;
            // A top-level entity counts as original only in sidebar mode. A nested one counts if
            // its grandparent is the source class or its parent is the source layer.
            if (parent.Parent == null)
            {
                original = CompSourceCommon.IsSidebarMode;
            }
            else
            {
                if (parent.Parent.Parent != null && parent.Parent.Parent.ID == Globals.CLASS_ID_SOURCE)
                {
                    original = true;
                }
                else if (parent.Parent.ID == Globals.CLASS_ID_SOURCE_LAYER)
                {
                    original = true;
                }
            }

            // HDMIElement always create CurrentSourceMonitor
            if (original || this is CompSourceHdmiElement)
            {
                return true;
            }

            return false;
        }

        public virtual List<string> GetInterestAPPIDs()
        {
            // The default passes null interest IDs to the monitor; subclasses may supply a list.
            return null;
        }

        public void OnCurrentSourceChanged(bool changed)
        {
            bool originalValue = currentSourceState == CurrentSourceState.YES;
            // The first report always triggers an update, even if it matches the default. For
            // example, from UNKNOWN with changed=false, the tile updates to NO; from NO with
            // changed=false, nothing happens.
            bool isFirstChange = (currentSourceState == CurrentSourceState.UNKNOWN);
            if(originalValue == changed)
            {
                FSLogger.InfoC("[%s1] No Change: %s2", s1: parent.ID, s2: changed ? "T" : "F");
            }
            else
            {
                FSLogger.InfoC("[%s1] Change: %s2", s1: parent.ID, s2: changed ? "T" : "F");
                isFirstChange = true;
            }

            if(isFirstChange && Update(changed ? CurrentSourceState.YES : CurrentSourceState.NO))
            {
                FSLogger.InfoC("[%s1] Update", s1: parent.ID);
                // Update only rebuilds UIJson; the parent must be told to redraw the item.
                parent.UpdateItem();
            }
        }

        protected void UpdateMSLayer()
        {
            // Uses the Element's Parent, not the parent field, so this runs only for attached
            // elements.
            if (Parent != null && IsSupportMSLayer)
            {
                try
                {
                    int animation = 0;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MULTIVIEW_MS_LAYOUT_ANIMATION_STATUS, out animation);
                    JObject uiSource = JObject.Parse(UIJson);
                    uiSource["type"] = "MVAddPreview";
                    uiSource["default_focus"] = "false";
                    if (animation == 0)
                    {
                        // With layout animation off (0), a 20 loading time is set; any other value
                        // sets 0.
                        uiSource["select_loading_time"] = 20;
                    }
                    else
                    {
                        uiSource["select_loading_time"] = 0;
                    }

                    // A missing extension object throws here, and the catch leaves UIJson
                    // unchanged because it is reassigned only at the end.
                    JObject extensionParam = (JObject)uiSource["extension"];
                    JToken value;
                    // Keys already present keep their values; only missing ones get defaults.
                    if (extensionParam.TryGetValue("width", out value) == false)
                    {
                        extensionParam.Add("width", 18);
                    }

                    if (extensionParam.TryGetValue("masking", out value) == false)
                    {
                        extensionParam.Add("masking", true);
                    }

                    if (extensionParam.TryGetValue("icon_fit", out value) == false)
                    {
                        extensionParam.Add("icon_fit", true);
                    }

                    UIJson = uiSource.ToString();
                    FSLogger.ErrorC("[MVP] [%s1]:[%s2]", s1: Parent.ID, s2: UIJson);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("parse error - %s1", s1: e.Message);
                }
            }
        }

        protected void UpdateDefaultFocus()
        {
            // Only non-original tiles get default focus; original ones keep whatever the builder
            // produced.
            if (parent != null && parent.IsOriginalComponent() == false)
            {
                FSLogger.DebugC("%s1 is not original", s1: parent.ID);
                try
                {
                    // A parse failure leaves UIJson as it was and only logs.
                    JObject json = JObject.Parse(UIJson);
                    json["default_focus"] = "true";
                    UIJson = json.ToString();
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("parse error - %s1", s1: e.Message);
                }
            }
        }
    }
}
