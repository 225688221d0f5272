/*
 * Supplies the child list for a live TV PIG layer: up to a maximum number of default channel
 * previews, each given as a "s/livetv.default_pig" component ID. GetItems fills an ordered key map
 * first from context-aware channels (most watched or recent), then from the full service list.
 * Both sources skip unknown and recent channels, and duplicate keys are dropped. The constructor
 * registers service-list, context-aware, recent-source and PVR hooks, and only Dispose removes
 * them. Events either reload the PIG layers directly or first check whether the current children
 * still match the expected count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    ///////////////////////////////////////////////////////////////////////////////////////////////////
    // @class CompCacheDefaulPIGLayer
    ///////////////////////////////////////////////////////////////////////////////////////////////////
    public class CompCacheDefaulPIGLayer : ComponentCache, ISLiveEventListener, IContextAwareEventListener, IServiceListChangedListener, IChangeValue
    {
        /////////////////////////////////////////////////////////////////////////////////
        // @brief Members
        /////////////////////////////////////////////////////////////////////////////////

        private SourceType sourceType = SourceType.NONE;
        /// <summary>
        /// Full source identifier as given; only the part before any '/' is parsed into sourceType,
        /// but the whole string prefixes every child parameter.
        /// </summary>
        private string sourceID = "";

        /// <summary>
        /// Upper bound on the number of children GetItems returns; falls back to 3 when the
        /// configured text cannot be parsed.
        /// </summary>
        private int maxDefaultChNum = 0;

        /// <summary>
        /// Null when the owning component is not a CompPIGLayer; every reload path then does
        /// nothing.
        /// </summary>
        private CompPIGLayer pigComponent = null;

        /////////////////////////////////////////////////////////////////////////////////
        // @brief Member Functions
        /////////////////////////////////////////////////////////////////////////////////

        public CompCacheDefaulPIGLayer(Component component, string sourceID, string maxChNum) : base(component)
        {
            this.sourceID = sourceID;
            try
            {
                // NumberStyles.Any with the invariant culture accepts surrounding whitespace,
                // signs and group separators, so "3" and " 3 " both give 3.
                maxDefaultChNum = int.Parse(maxChNum, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch(Exception e)
            {
                FSLogger.ErrorC("[%s1] Failed to parse max channel number. Use minimum num (%d1)", e.Message, 3);
                maxDefaultChNum = 3;
            }
            // The 'as' cast yields null instead of throwing when the component has another type.
            pigComponent = component as CompPIGLayer;

            if (sourceID.Contains("/"))
            {
                string[] s = sourceID.Split('/');

                // For an ID such as "DVB/x", only "DVB" is parsed. Enum.Parse throws when the text
                // is not a SourceType name, so such an ID fails construction before any events are
                // registered.
                sourceType = (SourceType)Enum.Parse(typeof(SourceType), s[0]);
            }
            else
            {
                sourceType = (SourceType)Enum.Parse(typeof(SourceType), sourceID);
            }

            // Must come after sourceType is set, because the context-aware handler is registered
            // for that source type.
            RegisterEvent();
        }

        /// <summary>
        /// The finalizer is empty, so registered listeners stay attached until Dispose is called.
        /// </summary>
        ~CompCacheDefaulPIGLayer()
        {
        }

        public void Dispose()
        {
            UnregisterEvent();
        }

        //=========================================================================
        // @brief Get Items for Slide List Layout
        //=========================================================================

        public override bool GetItems(out string[] items)
        {
            // Key is "major-minor.serviceID" or "0-0.serviceID" (see AddToChannelList); value is
            // the channel category written into the child parameter.
            Dictionary<string, ParamDefChType> channelList = new Dictionary<string, ParamDefChType>();

            // Context-aware channels are added first, so they take slots before the plain service
            // list fills whatever room is left.
            AddContextAwareChannles(ref channelList);
            AddDefaultChannelList(ref channelList);

            List<string> childComponent = new List<string>();

            foreach (KeyValuePair<string, ParamDefChType> data in channelList)
            {
                // E.g. sourceID "DVB", category Default, key "0-0.1234" gives the parameter
                // "DVB.Default.0-0.1234".
                string param = string.Format("{0}.{1}.{2}", sourceID, data.Value, data.Key);

                childComponent.Add(Component.ComponentID("s/livetv.default_pig", param));
                FSLogger.DebugC("[CA Child] %s1", param);
            }

            items = childComponent.ToArray();
            FSLogger.DebugC("Children [%s1] [Count %d1]", items.Length, m_component.InstanceID);
            foreach (string str in items)
            {
                FSLogger.DebugC("Child: %s1", str);
            }
            // Always reports success, even when the list is empty.
            return true;
        }

        public void OnChangeValue(Vdb.StringKey key, string value)
        {
        }

        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {

        }

        /// <summary>
        /// Only the "RecentSourceInfo" key, registered in RegisterEvent, leads to a reload.
        /// </summary>
        public void OnChangeValue(string key, object value)
        {
            FSLogger.DebugC("OnChangeValue key: %s1", key);
            if (key == "RecentSourceInfo") {
                ReloadChild();
            }
        }

        public void OnSLiveEvent(SLiveEventArgs eventArgs)
        {
            FSLogger.DebugC("[%s1] EventName %s2", sourceID, FSLogger.GetEnumName(eventArgs.EventName));
            if (eventArgs.EventName == SLiveEventName.EventEPGInfo)
            {
                // EPG info updates reload the layers unconditionally, without the child count
                // check that ReloadChild applies.
                pigComponent?.OnReloadLayers(new FSEventManager.Object(null));
            }
        }

        public void OnContextAwareEvent(ContextAwareEventType eventType, SourceType source)
        {
            FSLogger.DebugC("[%s1][Event Received] %s2/%s3", pigComponent?.ID, FSLogger.GetEnumName(eventType), FSLogger.GetEnumName(source));

            // Events for other source types are ignored, because the handler is registered per
            // source type.
            if (!(source == sourceType))
            {
                return;
            }

            pigComponent?.OnReloadLayers(new FSEventManager.Object(null));
        }

        public void OnServiceListChanged(ServiceListChangedEventArgs eventArgs)
        {
            FSLogger.DebugC("[%s1] LiveTVServiceCount: %d1", pigComponent?.ID, eventArgs.LiveTVServiceCount);
            ReloadChild();
        }

        private void ReloadChild() {
            // Reloads only when the existing children no longer add up to a full valid set, which
            // avoids rebuilding an unchanged layer.
            if (CheckToReloadChild()) {
                FSLogger.InfoC("Reload children for updating channel list");
                pigComponent?.OnReloadLayers(new FSEventManager.Object(null));
            }
        }

        private bool CheckToReloadChild()
        {
            if (pigComponent == null)
            {
                return false;
            }
            else
            {
                int validCount = 0;
                // Counts only the leading run of valid children; the first child that fails a
                // check stops the count.
                foreach (Component childComp in pigComponent.m_control.listComponent)
                {
                    // Children that are not CompPIGDefault, or that have no action data, stop the
                    // scan.
                    string param = (childComp as CompPIGDefault)?.GetActionData();
                    if (param == null)
                    {
                        break;
                    }

                    ServiceData serviceData = TVServiceManager.GetInstance().GetServiceData(param);
                    if (serviceData == null)
                    {
                        FSLogger.InfoC("%s1 no service data", childComp.ID);
                        break;
                    }

                    FSLogger.InfoC("%s1 is exist in tvservice cache", childComp.ID);

                    // A child that has become the recent channel no longer counts, because
                    // GetItems would now exclude it.
                    if (LiveTVUtil.IsRecentChannel(SourceType.DVB, param))
                    {
                        FSLogger.InfoC("%s1 recent channel", childComp.ID);
                        break;
                    }
                    validCount++;
                    FSLogger.InfoC("%s1 is valid child", childComp.ID);
                }

                // E.g. with a maximum of 3: three valid children return false (no reload), while a
                // recent or vanished second child stops the count at 1 and returns true.
                return !(validCount == maxDefaultChNum);
            }
        }

        private void RegisterEvent()
        {
            // Each registration here has a matching call in UnregisterEvent; keep the two lists in
            // step.
            Singleton<PvrManager>.GetInstance().SetRecordingExceptionCase();
            Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);
            Singleton<ContextAwareChManager>.GetInstance().RegisterEventHandler(this, this.sourceType);
            Singleton<Vdb>.GetInstance().RegisterListener("RecentSourceInfo", this);
        }

        private void UnregisterEvent()
        {
            Singleton<PvrManager>.GetInstance().UnsetRecordingExceptionCase();
            Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);
            Singleton<ContextAwareChManager>.GetInstance().UnregisterEventHandler(this, sourceType);
            Singleton<Vdb>.GetInstance().UnregisterListener("RecentSourceInfo", this);
        }

        /////////////////////////////////////////////////////////////////////////////////
        // @brief Helper Functions
        /////////////////////////////////////////////////////////////////////////////////

        private void AddContextAwareChannles(ref Dictionary<string, ParamDefChType> channelList)
        {
            // The category label depends only on the viewing disclaimer: MostWatched when agreed,
            // otherwise Recent.
            var defaultChType = ParamDefChType.Recent;
            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeViewing())
            {
                defaultChType = ParamDefChType.MostWatched;
            }
            else
            {
                defaultChType = ParamDefChType.Recent;
            }

            List<ContextAwareChannel> contextAwareChList = Singleton<ContextAwareChManager>.GetInstance().GetContextAwareChannelList(sourceType);
            if (contextAwareChList != null)
            {
                foreach (ContextAwareChannel contextAwareCh in contextAwareChList)
                {
                    // Checked before each entry, so the list never grows past maxDefaultChNum; a
                    // duplicate key does not raise Count, so the next channel can still be added.
                    if (channelList.Count >= maxDefaultChNum)
                    {
                        break;
                    }

                    // Only DVB sources contribute context-aware channels; for other source types
                    // this method adds nothing.
                    if (sourceType == SourceType.DVB)
                    {
                        // Channels unknown to the TV service cache are skipped, so no child is
                        // built for a missing service.
                        if (TVServiceManager.GetInstance().GetServiceData(contextAwareCh.ServiceID) == null)
                        {
                            FSLogger.ErrorC("Skip %s1 - %s2 becase of NOT exist service ID", FSLogger.GetEnumName(defaultChType), contextAwareCh.ServiceID);
                            continue;
                        }
                        if (LiveTVUtil.IsRecentChannel(SourceType.DVB, contextAwareCh.ServiceID))
                        {
                            FSLogger.ErrorC("Skip %s1 - %s2 becase it is recent channel", FSLogger.GetEnumName(defaultChType), contextAwareCh.ServiceID);
                            continue;
                        }
                        AddToChannelList(ref channelList, defaultChType, contextAwareCh.ChMajor, contextAwareCh.ChMinor, contextAwareCh.ServiceID);
                    }
                }
            }
        }

        //=========================================================================
        // @param[in,out] : channelList
        //=========================================================================
        private void AddDefaultChannelList(ref Dictionary<string, ParamDefChType> channelList)
        {
            // The fallback list exists only for DVB; other source types get only context-aware
            // entries, which are also empty.
            if (sourceType == SourceType.DVB)
            {
                FSLogger.DebugC("Add default channel by TVService");
                List<ServiceData> listServiceData = TVServiceManager.GetInstance().GetAllServiceData();
                foreach (ServiceData serviceData in listServiceData)
                {
                    if (channelList.Count >= maxDefaultChNum)
                    {
                        break;
                    }

                    // ONLY_VIDEO channels are never offered as default previews.
                    if (serviceData.GetChannelType() != ChannelType.ONLY_VIDEO)
                    {
                        string param = serviceData.GetServiceId().ToString();

                        if (LiveTVUtil.IsRecentChannel(SourceType.DVB, param))
                        {
                            FSLogger.ErrorC("Skip %s1 - becase it is recent channel", param);
                        }
                        else
                        {
                            // Stops adding once the limit is reached at the top of the loop, so
                            // the first eligible services in GetAllServiceData order fill the
                            // remaining slots.
                            AddToChannelList(ref channelList, ParamDefChType.Default, serviceData.GetMajor(), serviceData.GetMinor(), param);
                        }
                    }
                }
            }
        }

        //=========================================================================
        // @param[in,out] : channelList
        // @param[in] : chType
        // @param[in] : major, minor, serviceID
        //=========================================================================
        private int AddToChannelList(ref Dictionary<string, ParamDefChType> channelList, ParamDefChType chType, int major, int minor, string serviceID)
        {
            bool isAdd = true;
            string key = null;

            // An empty serviceID keeps major and minor in the key; a non-empty one gives "0-0."
            // plus the ID, so entries are de-duplicated by service ID alone. E.g. major 5, minor
            // 1, ID "1234" gives "0-0.1234"; the same channel with no ID gives "5-1.".
            if (string.IsNullOrEmpty(serviceID))
            {
                key = string.Format("{0}-{1}.{2}", major, minor, serviceID);
            }
            else
            {
                key = "0-0." + serviceID;
            }

            // An existing key keeps its first category, so a context-aware entry is not
            // overwritten by the same service from the default list.
            if (channelList.ContainsKey(key))
            {
                isAdd = false;
            }

            if (isAdd)
            {
                channelList.Add(key, chType);

                FSLogger.InfoC("    [Add Child]  %s1.%s2", FSLogger.GetEnumName(chType), key);
            }
            else
            {
                FSLogger.InfoC("    [Skip Child]  %s1.%s2", FSLogger.GetEnumName(chType), key);
            }

            // Callers ignore the count and read channelList.Count themselves.
            return channelList.Count;
        }
    }
}
