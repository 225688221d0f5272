/*
 * Represents live TV as one entry in the source list. It decides which TV flavor the instance
 * covers: broadcast TV, TV Plus, or both. It keeps the entry's single element in step with TV key
 * status and virtual-service count changes, and launches the viewer app when the source is chosen.
 * The constructor reads the flavor and an external-layer feature flag only for the original
 * component. Run subscribes to the TV key manager and, under conditions, to the
 * NUM_OF_VIRTUAL_SERVICE config key. OnExit removes those subscriptions under the same conditions.
 * Config changes reach OnChange and are queued through FSEventManager to OnVirtualServiceEvent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public class CompSourceTV : CompSourceBase, IConfigIntListener, ITVKeyStatusListener
    {
        public static readonly string CLASS_ID = "s/source.layer.tv";

        /// <summary>
        /// Stays false unless the original component's parent reports the TV Plus support feature.
        /// When true, Run and OnExit skip the virtual-service subscription and DelegateAddToHome
        /// skips its RF-channel branch.
        /// </summary>
        private bool IsSupportTVPlusForExternalLayer { get; set; } = false;
        /// <summary>
        /// Flag set of the TV flavors this instance covers. It defaults to both TV and TVPlus, and
        /// only the original component replaces it. Methods below compare it with Equals against
        /// single flags, so the combined value falls through to the base-class or shared paths.
        /// </summary>
        private Globals.TVType GetTVType { set; get; } = Globals.TVType.TV | Globals.TVType.TVPlus;

        public CompSourceTV(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            // Only the original component reads its flavor and feature flag; other instances keep
            // the defaults above.
            if (IsOriginalComponent())
            {
                GetTVType = CompSourceCommon.GetTVTypeFromComponent(this);
                IsSupportTVPlusForExternalLayer = CompSourceMultiviewCommon.HasSupportFeature(Parent?.InstanceID, Globals.SUPPORT_FEATURE_TVPLUS);
            }

            // Exactly one element is created and made current; the handlers below cast
            // CurrentElement to CompSourceTVElement and do nothing if that cast fails.
            Elements = new Element[] {
                new CompSourceTVElement(this)
            };

            CurrentElement = Elements[0];
        }

        ~CompSourceTV()
        {

        }

        public override void OnExit()
        {
            base.OnExit();

            FSLogger.InfoC("");

            // Removal mirrors Run: the config listener is removed only under the same two
            // conditions that added it, so a change to one condition must be made in both places.
            Singleton<TVKeyManager>.GetInstance().UnregisterEventHandler(this);

            if (!IsSupportTVPlusForExternalLayer)
            {
                if (GetTVType.HasFlag(Globals.TVType.TVPlus))
                {
                    FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.NUM_OF_VIRTUAL_SERVICE, this);
                }
            }
        }

        #region ITVKeyStatusListener
        public void OnTVKeyStatusChanged(bool isEnabled)
        {
            FSLogger.InfoC("OnTVKeyStatusChanged " + (isEnabled ? "T" : "F"));

            if (CurrentElement is CompSourceTVElement item)
            {
                // The element first reloads its TV key state, then its content, and only then is
                // the item view refreshed.
                item.UpdateTVKeyStatus();
                item.Update();
                UpdateItem();
            }
        }
        #endregion

        public static Component Alloc(Component parent, string instanceId)
        {
            // The factory always builds a TV source marked as connected.
            SourceInfo sourceInfo = new SourceInfo
            {
                SourceType = SourceType.TV,
                ConnectionState = true,
            };

            return new CompSourceTV(parent, instanceId, sourceInfo);
        }

        public override void Run(int syncCount = 0)
        {
            if (!IsSupportTVPlusForExternalLayer)
            {
                if (GetTVType.HasFlag(Globals.TVType.TVPlus))
                {
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.NUM_OF_VIRTUAL_SERVICE, this);
                }

                // When only virtual service is supported and the resolved type is None, the entry
                // is hidden before base.Run.
                if (CompSourceCommon.IsOnlySupportVirtualService && Type().Equals(Globals.TVType.None))
                {
                    Visible = false;
                }
            }

            Singleton<TVKeyManager>.GetInstance().RegisterEventHandler(this);

            base.Run(syncCount);
        }

        public override bool WantToFocus(ref int priority)
        {
            // An instance covering both flavors, or any instance with MS layer support, uses the
            // base rule.
            if ((GetTVType.Equals(Globals.TVType.TV | Globals.TVType.TVPlus)) || IsSupportMSLayer)
            {
                return base.WantToFocus(ref priority);
            }
            else
            {
                // Otherwise priority is forced to 10 and focus follows the current source status.
                // ConnectedOnly favors the TV Plus-only instance; any other status favors the
                // TV-only instance. For example, a TV-only instance with status ConnectedOnly
                // returns false.
                priority = 10;

                string sourceId;
                CurrentSourceInfo.Status connectionStatus;
                CurrentSourceInfo.GetCurrentSource(out sourceId, out connectionStatus);

                return (connectionStatus == CurrentSourceInfo.Status.ConnectedOnly) ? GetTVType.Equals(Globals.TVType.TVPlus) : GetTVType.Equals(Globals.TVType.TV);
            }
        }

        public override string ContentInfo()
        {
            if (IsOriginalComponent())
            {
                return "SOURCE";
            }
            else
            {
                return "TV";
            }
        }

        public override string AcceleratorInfo()
        {
            return "TV";
        }

        public override string VoiceName()
        {
            // Falls back to "TV" when the current element is not a TV element.
            return (CurrentElement is CompSourceTVElement item)
              ? item.rawTitle
              : "TV";
        }

        public override void DoSourceChange()
        {
            // Only the original component changes source.
            if (IsOriginalComponent())
            {
                CompSourceTVElement item = CurrentElement as CompSourceTVElement;
                string sourceType = item?.sourceType;
                // The resource lookup key comes from the element's sourceType, or the resolved
                // type's name when the element has none.
                if (sourceType == null)
                {
                    sourceType = Type().ToString();
                }

                Tuple<string, string, string, string, string> resourceInfo;
                ResourceSource.GetResourceInfoWithFullPath(ResourceSource.ComponentType.TV, sourceType, out resourceInfo);

                // A single-flavor instance launches the viewer itself through ChangeSource below;
                // the combined instance hands off to CompSourceCommon.ChangeSource with the
                // element's prefix title.
                if(GetTVType.Equals(Globals.TVType.TV) || GetTVType.Equals(Globals.TVType.TVPlus))
                {
                    ChangeSource(new Tuple<string, string>(resourceInfo.Item1, resourceInfo.Item2));
                }
                else
                {
                    CompSourceCommon.ChangeSource(InstanceID, new Tuple<string, string>(resourceInfo.Item1, resourceInfo.Item2), item?.prefixTitle, IsSupportMSLayer);
                }
            }
        }

        public override bool IsDuplicated()
        {
            // Non-original components always count as duplicated.
            if (IsOriginalComponent())
            {
                switch (Type())
                {
                    case Globals.TVType.TV:
                        return IsDuplicatedChild(Globals.LIVETV_TV_ID);
                    case Globals.TVType.TVPlus:

                        // A TV Plus-only instance checks just its own child.
                        if(GetTVType.Equals(Globals.TVType.TVPlus))
                        {
                            return IsDuplicatedChild(Globals.LIVETV_TVPLUS_ID);
                        }

                        // With zero RF channels only the TV Plus child matters; otherwise both the
                        // TV and TV Plus children must exist.
                        return (Singleton<TVServiceManager>.GetInstance().GetRFChannelCount() == 0) ? IsDuplicatedChild(Globals.LIVETV_TVPLUS_ID) :
                               (IsDuplicatedChild(Globals.LIVETV_TV_ID) && IsDuplicatedChild(Globals.LIVETV_TVPLUS_ID));
                    case Globals.TVType.None:
                        // None always counts as duplicated; any other unlisted value never does.
                        return true;
                    default:
                        return false;
                }
            }
            return true;
        }

        public override bool IsSetUpTVAvailable()
        {
            SourceType sourceType;

            // Setup is offered only when the instance is not TV Plus-only, a provider setting
            // exists and is switched on, and the provider's source type is not TV.
            if (GetTVType.Equals(Globals.TVType.TVPlus))
                return false;

            if (!SourceManager.GetInstance().HasProviderSetting())
                return false;

            if (!SourceData.GetInstance().IsServiceProviderOn)
                return false;

            SourceManager.GetInstance().GetProviderSourceType(out sourceType);
            FSLogger.InfoC("SourceType : " + FSLogger.GetEnumName(sourceType));
            switch (sourceType)
            {
                case SourceType.TV:
                    return false;
                default:
                    break;
            }

            return true;
        }

        public override void DelegateAddToHome()
        {
            FSLogger.InfoC("DelegateAddToHome() called!!!");
            if (IsOriginalComponent())
            {
                switch (Type())
                {
                    case Globals.TVType.TV:
                        if (!IsDuplicatedChild(Globals.LIVETV_TV_ID))
                        {
                            AddToHome(Globals.LIVETV_TV_ID);
                        }
                        break;
                    case Globals.TVType.TVPlus:
                        // Both children are checked up front so the branches below can pick which
                        // single child to add.
                        bool tplus = IsDuplicatedChild(Globals.LIVETV_TVPLUS_ID);
                        bool tv = IsDuplicatedChild(Globals.LIVETV_TV_ID);

                        // With RF channels and the feature flag off: if neither child exists, or
                        // only TV Plus exists, the TV child is added; if only TV exists, the TV
                        // Plus child is added; if both exist, nothing is added. Example: RF count
                        // 5, tplus false, tv true adds LIVETV_TVPLUS_ID.
                        if (Singleton<TVServiceManager>.GetInstance().GetRFChannelCount() > 0 && !IsSupportTVPlusForExternalLayer)
                        {
                            if (!(tplus || tv) || ((tplus && !tv)))
                            {
                                AddToHome(Globals.LIVETV_TV_ID);
                            }
                            else if (!tplus && tv)
                            {
                                AddToHome(Globals.LIVETV_TVPLUS_ID);
                            }
                        }
                        else if (!tplus)
                        {
                            AddToHome(Globals.LIVETV_TVPLUS_ID);
                        }
                        break;
                }
            }
        }

        public override void DelegateGetPayloadForSetUpTVMenu(out Dictionary<string, string> payload)
        {
            SetBrandName(SourceType.TV);

            // The payload always carries just the PROVIDER_SETUP type, set after the brand name.
            payload = new Dictionary<string, string>
            {
                { "type", "PROVIDER_SETUP" }
            };
        }

        public override void HandleSourceListChangedEvent(object sender, SourceListChangedEventArgs e)
        {
            // Only logs when this instance is in the modified list.
            if (e.modifiedList.Contains(InstanceID))
            {
                FSLogger.InfoC("Modified Source : " + InstanceID);
            }
        }

        #region IConfigIntListener
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.InfoC("DelegateChangeConfigIntHandler : " + FSLogger.GetEnumName(key));

            switch (key)
            {
                case FSConfigAdapter.IntKey.NUM_OF_VIRTUAL_SERVICE:
                    // The new count is not handled inline; it is queued at medium priority as the
                    // single boxed parameter read back by OnVirtualServiceEvent.
                    FSEventManager.Send((FSEventManager.Object context) => { this.OnVirtualServiceEvent(context); }, new FSEventManager.Object(this, new object[] { changedValue }), FSEventManager.Priority.MEDIUM);
                    break;
                case FSConfigAdapter.IntKey.TIZEN_TESTMODE:
                    UpdateAll();
                    break;
                default:
                    break;
            }

        }
        #endregion

        private Globals.TVType Type()
        {
            // switch statements use this resolved value, while flavor checks use the raw
            // GetTVType.
            return CompSourceCommon.RealTVType(GetTVType);
        }

        private void OnVirtualServiceEvent(FSEventManager.Object context)
        {
            // param[0] must be the boxed int placed there by OnChange.
            int numOfVirtualService = (int)context.param[0];
            FSLogger.InfoC(FSStr.F("OnVirtualServiceEvent for MAIN Thread [NumOfVirtualService:{0}]", numOfVirtualService));

            if (CurrentElement is CompSourceTVElement item)
            {
                // Visibility changes only for a TV Plus-only instance: visible when the count is
                // above zero, or, when only virtual service is supported, also whenever the
                // resolved type is TVPlus. The element is refreshed in every case.
                if (GetTVType.Equals(Globals.TVType.TVPlus))
                {
                    if (CompSourceCommon.IsOnlySupportVirtualService)
                    {
                        Visible = (numOfVirtualService > 0 || Type() == Globals.TVType.TVPlus);
                    }
                    else
                    {
                        Visible = (numOfVirtualService > 0);
                    }
                }
                item.Update();
                UpdateItem();
            }
        }

        private void ChangeSource(Tuple<string, string> resourceInfo)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("change_source", 0.ToString());
            data.Add("sourceName", resourceInfo.Item1);
            data.Add("sourceIcon", resourceInfo.Item2);
            data.Add("mbrIndex", Convert.ToInt32((int)SourceMbrActivityIndex.TV).ToString(CultureInfo.InvariantCulture));

            // Reached only for a single-flavor instance, so anything not TV-only maps to TVPLUS.
            TVSourceType sourceType = GetTVType.Equals(Globals.TVType.TV) ? TVSourceType.LiveTV : TVSourceType.TVPLUS;
            string serviceId = "";

            // For live TV in a TV-key TV mode, the latest service ID is used; otherwise the
            // service manager picks one for the source type. An empty result leaves out the
            // service ID key.
            if (sourceType == TVSourceType.LiveTV && Singleton<TVServiceManager>.GetInstance().GetCurrentTvMode(out TvMode tvMode) && Singleton<TVKeyManager>.GetInstance().IsTVKeyTvMode(tvMode))
            {
                serviceId = Singleton<TVServiceManager>.GetInstance().GetLatestServiceID(true);
            }
            else
            {
                Singleton<TVServiceManager>.GetInstance().GetTVServiceIDForSourceChange(sourceType, out serviceId);
            }

            if (!string.IsNullOrEmpty(serviceId))
            {
                data.Add("change_source_with_svcid", serviceId);
            }

            data.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NUM_OF_VIRTUAL_SERVICE, out int virtualServiceCount);
            // TV Plus with zero virtual services asks the viewer to suppress its channel banner.
            if (sourceType == TVSourceType.TVPLUS && virtualServiceCount == 0)
            {
                data.Add("noChannelBanner", "1");
            }

            CompSourceCommon.LaunchApp("org.tizen.tv-viewer", data, IsSupportMSLayer);
        }
    }
}
