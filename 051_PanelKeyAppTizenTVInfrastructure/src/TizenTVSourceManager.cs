/*
 * Builds an ordered list of selectable input sources from the platform source list, tracks which
 * entry is current, and cycles to the next one by sending a launch request to the TV viewer app.
 * PrepareSourceData must run first. It rebuilds the list (optionally putting a TV Plus entry at
 * the front, then adding platform items in legacySource order), asks the TV service for the
 * current source and stores its index. CanSwitchToNextSource and SwitchToNextSource depend on that
 * stored index. IsPCSource, IsExternalSource and IsDPSource query the current source afresh on
 * each call and do not use the list.
 */
using System;
using PanelKeyApp.Core.Infrastructures;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.Applications;
using SourceList = Tizen.TV.Service.SourceList;
using TV = Tizen.TV;
using System.Collections.Generic;
using Tizen.TV.System;

namespace PanelKeyApp.TizenTV.Infrastructures
{
    public class TizenTVSourceManager : ISourceManager
    {
        readonly ILogger _logger;
        /// <summary>
        /// Rebuilt by every LoadSourceList call; its order is the order SwitchToNextSource cycles
        /// through.
        /// </summary>
        readonly List<SourceList.SourceItem> _sourceList = new List<SourceList.SourceItem>();
        /// <summary>
        /// -1 means the current source was not found in _sourceList, which disables switching until
        /// PrepareSourceData finds it.
        /// </summary>
        int _currIndex = -1;

        /// <summary>
        /// Acts as both filter and ordering. Platform items whose sourceType matches no entry here
        /// are dropped, and kept items are grouped in this order rather than the platform's order.
        /// </summary>
        static readonly List<TV.Broadcast.TVService.Types.Source> legacySource = new List<TV.Broadcast.TVService.Types.Source>{
            TV.Broadcast.TVService.Types.Source.ATV,
            TV.Broadcast.TVService.Types.Source.Scart,
            TV.Broadcast.TVService.Types.Source.Scart2,
            TV.Broadcast.TVService.Types.Source.Scart3,
            TV.Broadcast.TVService.Types.Source.Scart4,

            TV.Broadcast.TVService.Types.Source.Port1HDMI,
            TV.Broadcast.TVService.Types.Source.Port2HDMI,
            TV.Broadcast.TVService.Types.Source.Port3HDMI,
            TV.Broadcast.TVService.Types.Source.Port4HDMI,

            TV.Broadcast.TVService.Types.Source.PC,
            TV.Broadcast.TVService.Types.Source.BNC,
            TV.Broadcast.TVService.Types.Source.Dvi,

            TV.Broadcast.TVService.Types.Source.Svideo,
            TV.Broadcast.TVService.Types.Source.Svideo2,
            TV.Broadcast.TVService.Types.Source.Svideo3,

            TV.Broadcast.TVService.Types.Source.Sv_USBIn,

            TV.Broadcast.TVService.Types.Source.AV,
            TV.Broadcast.TVService.Types.Source.AV2,
            TV.Broadcast.TVService.Types.Source.AV3,

            TV.Broadcast.TVService.Types.Source.SideAV,
            TV.Broadcast.TVService.Types.Source.SideSVideo,
            TV.Broadcast.TVService.Types.Source.SideComponent,

            TV.Broadcast.TVService.Types.Source.Dvi2,
            TV.Broadcast.TVService.Types.Source.Dvi3,
            TV.Broadcast.TVService.Types.Source.Dvi4,

            TV.Broadcast.TVService.Types.Source.Component,
            TV.Broadcast.TVService.Types.Source.Component2,
            TV.Broadcast.TVService.Types.Source.Component3,

            TV.Broadcast.TVService.Types.Source.DpMediaTV,
        };

        public TizenTVSourceManager(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// The index must be computed after the reload, because it is a position in the freshly
        /// built list. If the current source is Unknown or unlisted, _currIndex becomes -1.
        /// </summary>
        public void PrepareSourceData()
        {
            LoadSourceList();
            var source = TV.Broadcast.TVService.Types.Source.Unknown;
            GetCurrentSource(ref source);
            _currIndex = GetCurrentSourceIndex(_sourceList, source);

            _logger.Info($"currIndex: {_currIndex}");
        }

        public bool CanSwitchToNextSource()
        {
            _logger.Info($"count: {_sourceList.Count}, currIndex:{_currIndex}");
            // Requires at least two entries, since cycling a single entry would relaunch the same
            // source, and a known current position.
            return _sourceList.Count > 1 && _currIndex >= 0;
        }

        public void SwitchToNextSource()
        {
            // Repeats the CanSwitchToNextSource checks, so calling this without checking first is
            // a silent no-op.
            if (_sourceList.Count <= 1)
            {
                return;
            }
            if (_currIndex < 0)
            {
                return;
            }
            // Wraps around the list, e.g. count 3 and index 2 gives (2+1)%3 = 0, the first entry.
            _currIndex = ( _currIndex + 1 ) % _sourceList.Count;
            var item = _sourceList[_currIndex];
            _logger.Info($"switch to {item.sourceType}");
            // _currIndex has already advanced at this point, and nothing checks whether the launch
            // request succeeded.
            SetSource(item);
        }

        private string GetSourceName(SourceList.SourceItem srcItem)
        {
            // Prefers the user-edited name and falls back to the detected name when editName is
            // null or empty.
            var sourceName = string.IsNullOrEmpty(srcItem.editName) ?
                        srcItem.detectedName : srcItem.editName;
            _logger.Error("sourceName -> " + sourceName);
            return sourceName;
        }
        /// <summary>
        /// Switches the source indirectly by launching the TV viewer app with the source details as
        /// extra data, after setting the MBR activity index from the same item.
        /// </summary>
        private void SetSource(SourceList.SourceItem srcItem)
        {
            AppControl launchRequest = new AppControl
            {
                Operation = AppControlOperations.Default,
                ApplicationId = "org.tizen.tv-viewer"
            };
            Tizen.TV.System.Mbr.Mbr.SetActivityIndex((Tizen.TV.System.Mbr.MbrActivityIndex)srcItem.mbrActivityIndex);
            // sourceType is an int here, so the value sent is its numeric text, not the enum name.
            launchRequest.ExtraData?.Add("change_source", srcItem.sourceType.ToString());
            _logger.Info("[Source Changed] Source Type " + srcItem.sourceType.ToString());

            var sourceName = GetSourceName(srcItem);
            // Name and icon keys are added only when non-empty, so the receiver may get a request
            // without them.
            if (!String.IsNullOrEmpty(sourceName))
            {
                launchRequest.ExtraData?.Add("sourceName", sourceName);
                _logger.Info("[Source Changed] sourceName " + sourceName);
            }
            if (!String.IsNullOrEmpty(srcItem.iconPath))
            {
                launchRequest.ExtraData?.Add("sourceIcon", srcItem.iconPath.ToString());
                _logger.Info("[Source Changed] sourceIcon " + srcItem.iconPath.ToString());
            }
            launchRequest.ExtraData?.Add("mbrIndex", srcItem.mbrActivityIndex.ToString());
            _logger.Info("[Source Changed] nMbrActivityIndex " + srcItem.mbrActivityIndex.ToString());

            // Tags the request with requestor value "user".
            launchRequest.ExtraData?.Add("__K_EX_LAUNCH_REQUESTOR", "user");
            AppControl.SendLaunchRequest(launchRequest);
            _logger.Info(Environment.NewLine);
        }

        /// <summary>
        /// Creates a synthetic entry typed as ATV and inserts it at position 0, so it comes first
        /// in the cycle. Because it shares the ATV type, GetCurrentSourceIndex will match this
        /// entry before any real ATV item.
        /// </summary>
        private void AddTVPlusSource()
        {
            var tvPlus = new SourceList.SourceItem(
                    (int)TV.Broadcast.TVService.Types.Source.ATV,
                    PanelKeyAppTextResource.Resources.COM_TV_SID_QUAVILOR_TV_PLUS,
                    " ",
                    "/usr/apps/com.quavilor.tv.theme-resource/shared/res/com.quavilor.tv.coba.source/SOURCE/source_icon_device_quavilortvplus.svg",
                    " ",
                    true,
                    (int)TV.Broadcast.TVService.Types.Source.ATV, -2);
            _logger.Info("Add TV Plus Source to 1st src -> SourceType:" + tvPlus.sourceType.ToString() + " DetectName:" + tvPlus.detectedName + " EditName:" + tvPlus.editName);
            _sourceList.Insert(0, tvPlus);
        }

        private void LoadSourceList()
        {
            _sourceList.Clear();
            // TV Plus is considered only on smart-monitor products or on products without RF tuner
            // support. Both flags are read before the check, so the non-short-circuit | changes
            // nothing.
            bool hasSmartMonitorFeature = TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            bool bHasNoTVService = !TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.connectivity.rf_tuner_support");
            _logger.Info($"bHasNoTVService : {bHasNoTVService}");
            if (hasSmartMonitorFeature | bHasNoTVService)
            {
                if (IsTVPlusAvailable())
                {
                    AddTVPlusSource();
                }
            }
            List<SourceList.SourceItem> srcList;

            // Fetches the platform's own source list, which is then filtered and reordered below.
            SourceList.SourceList.GetSourceList(out srcList);
            // The outer loop runs over legacySource, so output order follows that list. Several
            // platform items with the same type are all kept, in the platform's relative order.
            foreach (TV.Broadcast.TVService.Types.Source src in legacySource)
            {
                foreach (var memberSrc in srcList)
                {
                    if (memberSrc.sourceType == (int)src)
                    {
                        _logger.Info(
                            $"sourceType: {(TV.Broadcast.TVService.Types.Source)memberSrc.sourceType}({memberSrc.sourceType})"
                            + $" | connection: {memberSrc.connectionState}"
                            + $" | detectedName: {memberSrc.detectedName}"
                            + $" | uniqueKey: {memberSrc.uniqueKey}");
                        _sourceList.Add(memberSrc);
                    }
                }
            }
        }

        /// <summary>
        /// The source control is disposed after each query. The result code of GetCurrentSourceInfo
        /// is ignored here, so source keeps the caller's initial value if the call does not set it.
        /// </summary>
        private void GetCurrentSource(ref TV.Broadcast.TVService.Types.Source source)
        {
            using (ISourceControl srcControl = TV.Broadcast.TVService.TVServiceAPI.Instance().CreateSourceControl())
            {
                srcControl.GetCurrentSourceInfo(ref source);
                _logger.Info($"{source}");
            }
        }

        /// <summary>
        /// Linear search returning the first entry whose type matches, or -1 when none does. With
        /// TV Plus inserted, a current ATV source yields 0.
        /// </summary>
        private int GetCurrentSourceIndex(List<SourceList.SourceItem> sourceList, TV.Broadcast.TVService.Types.Source currSrc)
        {
            for (int i = 0; i < sourceList.Count; i++)
            {
                if (sourceList[i].sourceType == (int)currSrc)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Reports a PC source when the current source's edit name is exactly "PC" or its device
        /// type is 9 or 11. Any failure along the way is logged and yields false.
        /// </summary>
        public bool IsPCSource()
        {
            TV.Broadcast.TVService.Types.Source tvTypeSource = TV.Broadcast.TVService.Types.Source.Unknown;
            try
            {
                int result = 0;
                string stringEditName;
                int intSourceType;

                using (ISourceControl srcControl = TV.Broadcast.TVService.TVServiceAPI.Instance().CreateSourceControl())
                {
                    result = srcControl.GetCurrentSourceInfo(ref tvTypeSource);
                }

                // Only a result of 1 counts as success. The exception thrown here is caught just
                // below, so the method returns false instead of propagating it.
                if (result != 1)
                {
                    throw new System.InvalidOperationException(
                        $"Cannot get current source type from GetCurrentSourceInfo!!! result : {result}");
                }

                _logger.Error("Current source is: " + tvTypeSource.ToString());
                // The output values of these two lookups are compared without checking their
                // return codes.
                SourceList.SourceList.GetSourceEditName((int)tvTypeSource, out stringEditName);
                SourceList.SourceList.GetSourceDeviceType((int)tvTypeSource, out intSourceType);
                _logger.Info($"edit name {stringEditName} and sourceNameType {intSourceType}");
                return (stringEditName == "PC") ||
                        (intSourceType == 9) ||
                        (intSourceType == 11);
            }
            catch (Exception e)
            {
                _logger.Error("Exception: " + e.Message);
            }
            return false;
        }

        public bool IsExternalSource()
        {
            TV.Broadcast.TVService.Types.Source source = TV.Broadcast.TVService.Types.Source.Unknown;
            GetCurrentSource(ref source);

            bool retVal = false;
            // Only the listed cases return true. Every other value, including Unknown left by a
            // failed query, returns false.
            switch (source)
            {
                case TV.Broadcast.TVService.Types.Source.Component:
                case TV.Broadcast.TVService.Types.Source.Component2:
                case TV.Broadcast.TVService.Types.Source.Component3:
                case TV.Broadcast.TVService.Types.Source.Scart:
                case TV.Broadcast.TVService.Types.Source.Scart2:
                case TV.Broadcast.TVService.Types.Source.Scart3:
                case TV.Broadcast.TVService.Types.Source.Scart4:
                case TV.Broadcast.TVService.Types.Source.SideAV:
                case TV.Broadcast.TVService.Types.Source.SideSVideo:
                case TV.Broadcast.TVService.Types.Source.SideComponent:
                case TV.Broadcast.TVService.Types.Source.DpMediaTV:
                case TV.Broadcast.TVService.Types.Source.Port1HDMI:
                case TV.Broadcast.TVService.Types.Source.Port2HDMI:
                case TV.Broadcast.TVService.Types.Source.Sv_USBIn:
                    retVal = true;
                    break;
                default:
                    retVal = false;
                    break;
            }
            _logger.Info($"{retVal}");
            return retVal;
        }

        /// <summary>
        /// True only when the current source is DpMediaTV; it shares GetCurrentSource's behaviour
        /// of leaving Unknown on an unanswered query.
        /// </summary>
        public bool IsDPSource()
        {
            TV.Broadcast.TVService.Types.Source source = TV.Broadcast.TVService.Types.Source.Unknown;
            GetCurrentSource(ref source);
            _logger.Info($"{source}");
            return TV.Broadcast.TVService.Types.Source.DpMediaTV == source;
        }

        /// <summary>
        /// Treats any nonzero count of virtual services as TV Plus being available, e.g. 2 gives
        /// true and 0 gives false. The return value of Vconf.GetInt is not checked.
        /// </summary>
        public bool IsTVPlusAvailable()
        {
            int numberOfVirtualservices;
            Vconf.GetInt("db/mw/number_of_virtualservices", out numberOfVirtualservices);
            _logger.Info($"number_of_virtualservices: {numberOfVirtualservices}");

            var isNumberOfVirtualServices = !(numberOfVirtualservices == 0);
            _logger.Info($"{isNumberOfVirtualServices}");
            return isNumberOfVirtualServices;
        }
    }
}
