/*
 * Builds and holds the channel lists that the multi-view setup reads. The first list holds every
 * broadcast and TV Plus service plus the tunable channels of each HDMI input; the second holds the
 * current channel and the recently watched ones. All loading runs once, in order, inside the
 * singleton's constructor: TV services, then the Hybridcast event hook, the HDMI inputs, the
 * current channel, the viewing history, and last the context-aware API. HDMI icons that are not
 * downloaded yet keep a download id; a download-finished event later fills in their paths and
 * copies them onto matching recent entries. Callers read the lists directly or ask for a
 * provider's most-watched channels, which are filled in from the full list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Thumbnail;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.ContextAware;
using Tizen.TV.Service.CoBA.Common;
using Types = Tizen.TV.Broadcast.TVService.Types;
using HDMITypes = Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace MultiViewSetupApp
{
    /// <summary>
    /// Provide API functions to MultiView about channel information
    /// </summary>
    internal class ChannelListData : Singleton<ChannelListData>
    {
        public const string TVPLUS_CH_COUNT = "db/mw/number_of_virtualservices";

        /// <summary>
        /// Entries are appended in load order: TV and TV Plus services first, then HDMI1 to HDMI4,
        /// then HDMI5 and HDMI6 when supported. Later lookups by service id or major take the first
        /// match, so this order decides which entry wins.
        /// </summary>
        private List<ChannelData> channelDataList = null;
        /// <summary>
        /// The current channel goes in first, if there is one, followed by history entries. Because
        /// duplicates are checked by channel number against this whole list, a history entry with
        /// the current channel's number is dropped.
        /// </summary>
        private List<ChannelData> recentChannelDataList = null;

        /// <summary>
        /// Stays null when the factory returns no subscriber; Initiallize then stops early, so no
        /// HDMI channels, current or recent channels, or context-aware API are loaded.
        /// </summary>
        private IEventSubscriber EventSubscriberAPI = null;
        /// <summary>
        /// Assigned only at the very end of Initiallize. GetMostUsedChannelList returns null while
        /// it is unset, and the finalizer releases it only if it was set.
        /// </summary>
        private IContextAwareAPI ContextAware = null;

        /// <summary>
        /// Private so that instances come only through Singleton; all data is loaded synchronously
        /// during construction.
        /// </summary>
        private ChannelListData()
        {
            Initiallize();
        }

        ~ChannelListData()
        {
            if (ContextAware != null)
            {
                FSLogger.Info("ContextAware.FinalizeService");
                ContextAware.FinalizeService();
            }
        }

        /// <summary>
        /// The order matters. Both lists must exist before SaveTVChannel appends to them. The TV
        /// services must be loaded before the current and recent channels, because
        /// MakeChannelNumber(ulong) and the HDMI icon lookup search channelDataList.
        /// SaveCurrentChannel runs before SaveRecentChannel so that the current channel comes first
        /// and blocks a history duplicate.
        /// </summary>
        private void Initiallize()
        {
            ContextAwareManager.InitService();

            channelDataList = new List<ChannelData>();
            recentChannelDataList = new List<ChannelData>();

            SaveTVChannel();

            EventSubscriberAPI = HybridcastAPIFactory.GetEventSubscriber();
            if (EventSubscriberAPI == null)
            {
                FSLogger.Error("Can't get EventSubscriber API.");
                return;
            }

            // The handler is set before any HDMI icon download is requested below, so download ids
            // recorded by SaveHDMIChannel already have a listener.
            EventSubscriberAPI.SetEventHandler(OnHybridcastEvent);

            SaveHDMIChannel(HDMITypes.Source.HDMI1);
            SaveHDMIChannel(HDMITypes.Source.HDMI2);
            SaveHDMIChannel(HDMITypes.Source.HDMI3);
            SaveHDMIChannel(HDMITypes.Source.HDMI4);
            // HDMI5 and HDMI6 are queried only when MMOContext reports MLED support.
            if (Singleton<MMOContext>.GetInstance().IsMLEDSupport)
            {
                SaveHDMIChannel(HDMITypes.Source.HDMI5);
                SaveHDMIChannel(HDMITypes.Source.HDMI6);
            }

            SaveCurrentChannel();
            SaveRecentChannel();

            ContextAware = ContextAwareAPI.GetInstance();
            ContextAware.IntializeService();
        }


        /// <summary>
        /// Only Ciap3DownloadFinished is acted on, and its params are not used to pick an item.
        /// Each channel with a pending download id gets its icon replaced by the downloaded path.
        /// Each recent entry then takes the icon of the channel whose major and serviceID both
        /// match it; if several match, the last one wins.
        /// </summary>
        private void OnHybridcastEvent(HybridcastEvent eventName, int param1, int param2, int param3)
        {
            FSLogger.Error(String.Format("Event Received [EVENT] {0}, param1: {1}, param2: {2}, param3: {3}", eventName, param1, param2, param3));

            switch (eventName)
            {
                case HybridcastEvent.Ciap3DownloadFinished:
                    {
                        foreach (ChannelData channelData in channelDataList)
                        {
                            // A downloadIconId of -1 marks a channel with no pending download;
                            // these keep their current icon.
                            if (channelData.downloadIconId == -1)
                            {
                                continue;
                            }

                            IThumbnail thumbnailAPI = HybridcastAPIFactory.GetThumbnailAPI();
                            String iconPath = "";

                            if (thumbnailAPI != null)
                            {
                                thumbnailAPI.GetDownloadedItem(channelData.downloadIconId, out iconPath);
                                channelData.icon = iconPath;
                            }
                        }

                        foreach(ChannelData recentChannelData in recentChannelDataList)
                        {
                            foreach(ChannelData data in channelDataList)
                            {
                                if(recentChannelData.major == data.major && recentChannelData.serviceID == data.serviceID)
                                {
                                    recentChannelData.icon = data.icon;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens a service navigation for the UserMain profile, reads the current TV mode, and
        /// fetches the default service list sorted by minor number with the listed properties. It
        /// converts each service to a ChannelData and then disposes the navigation. Services of the
        /// Virtual channel type become TVPLUS entries with a logo from the TV Plus API; all others
        /// become TV entries with no icon set here.
        /// </summary>
        private void SaveTVChannel()
        {
            IServiceNavigation m_service = null;

            using (new CheckTime("CreateServiceNavigation"))
                m_service = TVServiceAPI.Instance().CreateServiceNavigation(Types.Profile.UserMain, 0);

            Types.TvMode mode = new Types.TvMode();
            m_service.GetTvMode(mode);
            m_service.SetTvModeInfo(mode, false);

            Types.CriteriaHelper criteriaHelper = new Types.CriteriaHelper();
            // Criteria come from the default navigation mode, sorted by minor number, so entries
            // are appended in that order.
            Types.NavigationModeHelper.GetNavigationCriteria(Types.NavigationMode.Default, ref criteriaHelper, Types.NavigationSortMode.MinorNumber);
            criteriaHelper.Fetch(Types.ServiceProperty.Svcid);
            criteriaHelper.Fetch(Types.ServiceProperty.Major);
            criteriaHelper.Fetch(Types.ServiceProperty.Name);
            criteriaHelper.Fetch(Types.ServiceProperty.Poweron);
            criteriaHelper.Fetch(Types.ServiceProperty.Enabled);
            criteriaHelper.Fetch(Types.ServiceProperty.Ecm);

            List<Types.ServiceData> svcList = new List<Types.ServiceData>();
            m_service.GetServiceList(criteriaHelper, svcList);

            FSLogger.Error(String.Format("  serviceList {0}", svcList.Count));

            foreach (Types.ServiceData svc in svcList)
            {
                ChannelData data = new ChannelData();

                data.channelName = svc.GetServiceName();
                // The channel number is a display string formatted by ChannelInfo from the TV
                // mode's service mode, the channel type, the major and the minor. major and minor
                // are also kept as plain strings for matching elsewhere.
                data.channelNumber = MakeChannelNumber(mode.serviceMode, svc.GetChannelType(), svc.GetMajor(), svc.GetMinor());
                data.major = svc.GetMajor().ToString();
                data.minor = svc.GetMinor().ToString();
                data.serviceID = svc.GetServiceId();
                if (svc.GetChannelType() == Types.ChannelType.Virtual)
                {
                    data.icon = GetTVPlusChannelLogo(svc.GetServiceId());
                    data.sourceType = MVSourceType.TVPLUS;
                }
                else
                {
                    data.sourceType = MVSourceType.TV;
                }

                FSLogger.Error(String.Format("ServiceID:[{0}], Channel[{1}][{2}]:{3}", data.serviceID.ToString(), svc.GetChannelType().ToString(), data.channelNumber, data.channelName));
                channelDataList.Add(data);
            }
            m_service.Dispose();
        }


        /// <summary>
        /// Loads the tunable channels of one HDMI source through the Live API and appends them to
        /// channelDataList. It first gets the live content activity for the source, passing -1 for
        /// the input id and the preset number, and then asks for that activity's tunable channel
        /// list. If the API or the list is missing, or the list is empty, nothing is added.
        /// </summary>
        private void SaveHDMIChannel(HDMITypes.Source type)
        {
            FSLogger.Error(String.Format("{0}", type));

            int externalInputID = -1;
            int extPresetNumber = -1;

            // Starts as -1 cast to the enum; it is only passed on when LiveAPI exists, in which
            // case the call above has filled it.
            HDMITypes.LiveContentActivity externalContentActivity = (HDMITypes.LiveContentActivity)(-1);

            ILive LiveAPI = HybridcastAPIFactory.GetLiveAPI();
            if (LiveAPI != null)
            {
                LiveAPI.GetLiveContentActivityByTVSourceAndTVMode(type, externalInputID, extPresetNumber, out externalContentActivity);
            }

            FSLogger.Error(String.Format("{0}", externalContentActivity));

            List<HDMITypes.LiveChannelAttribute> liveChannelList = null;
            if (LiveAPI != null)
            {
                LiveAPI.GetTunableChannelList(externalContentActivity, out liveChannelList);
            }
            FSLogger.Error(String.Format("get {0} channel list count={1}", type, liveChannelList?.Count));

            if (liveChannelList != null && liveChannelList.Count > 0)
            {
                for (int i = 0; i < liveChannelList.Count; i++)
                {
                    ChannelData data = new ChannelData();
                    data.channelName = liveChannelList[i].ChannelName;
                    data.channelNumber = liveChannelList[i].ChannelNumber;
                    data.major = liveChannelList[i].Major.ToString();
                    // A major of -1 is replaced by the channel number string, so HDMI entries
                    // still have a major that GetMostUsedChannelList and the recent-list lookups
                    // can match.
                    if (data.major == "-1")
                    {
                        data.major = data.channelNumber;
                    }
                    data.minor = liveChannelList[i].Minor.ToString();

                    FSLogger.Error("Channel[" + liveChannelList[i].ChannelNumber + "]:" + liveChannelList[i].ChannelName);
                    FSLogger.Error(String.Format("major[{0}], minor[{1}]", liveChannelList[i].Major, liveChannelList[i].Minor));

                    // Fills the "%02d" placeholder with UrlIndex, or with "15" when UrlIndex is
                    // null, and uses an empty string when IconUrl is null. For example,
                    // "logo_%02d.png" with no UrlIndex becomes "logo_15.png".
                    string iconUrl = liveChannelList[i].IconUrl?.Replace("%02d", liveChannelList[i].UrlIndex ?? "15") ?? string.Empty;

                    FSLogger.Error("iconUrl [" + iconUrl + "]");

                    IThumbnail thumbnailAPI = HybridcastAPIFactory.GetThumbnailAPI();
                    int id = 0;
                    string downloadPath = "";
                    if (thumbnailAPI != null)
                    {
                        // When the download succeeds at once, the local path becomes the icon.
                        // Otherwise the id is stored so OnHybridcastEvent can fill the icon in
                        // later. If the thumbnail API is unavailable, neither is set.
                        DownloadStatus status = thumbnailAPI.RequestDownloadItem(iconUrl, DownloadLocation.External, out id, out downloadPath);
                        if (status == DownloadStatus.Succeed)
                        {
                            data.icon = downloadPath;
                        }
                        else
                        {
                            FSLogger.Error("DownloadStatus not succeed yet :[" + status.ToString() + "]");
                            data.downloadIconId = id;
                        }

                        FSLogger.Error("downloaded icon[" + downloadPath + "] ");
                        FSLogger.Error("*****");
                    }

                    // Maps the Hybridcast source to the matching MVSourceType; a source outside
                    // HDMI1 to HDMI6 leaves sourceType at its default.
                    switch (type)
                    {
                        case HDMITypes.Source.HDMI1:
                            data.sourceType = MVSourceType.HDMI1;
                            break;

                        case HDMITypes.Source.HDMI2:
                            data.sourceType = MVSourceType.HDMI2;
                            break;

                        case HDMITypes.Source.HDMI3:
                            data.sourceType = MVSourceType.HDMI3;
                            break;

                        case HDMITypes.Source.HDMI4:
                            data.sourceType = MVSourceType.HDMI4;
                            break;

                        case HDMITypes.Source.HDMI5:
                            data.sourceType = MVSourceType.HDMI5;
                            break;

                        case HDMITypes.Source.HDMI6:
                            data.sourceType = MVSourceType.HDMI6;
                            break;
                    }

                    channelDataList.Add(data);
                }
            }
            else
            {
                FSLogger.Error("not get channel list");
            }
        }

        /// <summary>
        /// Returns the 84x48 logo URL for a TV Plus service, or an empty string when the TV Plus
        /// API is unavailable.
        /// </summary>
        private string GetTVPlusChannelLogo(ulong svcId)
        {
            ITVPlus TVPlusAPI = HybridcastAPIFactory.GetTVPlusAPI();
            ChannelLogoSize size = ChannelLogoSize.Size84x48;
            String url = "";

            if (TVPlusAPI != null)
            {
                TVPlusAPI.GetChannelLogo(svcId, size, out url);
            }

            return url;
        }

        /// <summary>
        /// Reads the viewing history from ContextAwareManager as a JSON string and deserializes it,
        /// ignoring null members. It stops when the result or its Status is null, and adds nothing
        /// when ChList is null or Status is "Error". An InvalidOperationException is logged as a
        /// short message and any other exception is logged in full, so a failure leaves whatever
        /// was already added.
        /// </summary>
        private void SaveRecentChannel()
        {
            try
            {
                int channelCount = 0;
                string channelList = null;
                ContextAwareManager.SetSourceAndModel(ContextAwareSrcType.ContentHist, ContextAwareModelType.ContentRecentHistModel);
                ContextAwareManager.GetChannelList(out channelList, ref channelCount);
                FSLogger.Debug("- [Channel Count] : " + channelCount);

                JsonSerializerSettings set = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                };
                ContextAwareResult contextAwareResult = JsonConvert.DeserializeObject<ContextAwareResult>(channelList, set);

                if (contextAwareResult == null || contextAwareResult.Status == null)
                {
                    FSLogger.Error("contextAwareResult or status is null");
                    return;
                }

                FSLogger.Debug("- [Model] : " + contextAwareResult.Model);
                FSLogger.Debug("- [Status] : " + contextAwareResult.Status);

                if (contextAwareResult.ChList != null && !contextAwareResult.Status.Equals("Error"))
                {
                    foreach (var channel in contextAwareResult.ChList)
                    {
                        FSLogger.Info(JsonConvert.SerializeObject(channel) ?? "");
                        // An entry with ChMajor 0 is skipped.
                        if (channel.ChMajor == 0)
                        {
                            FSLogger.Info(String.Format("something wrong {0}", channel.ChMajor));
                            continue;
                        }
                        ChannelData data = new ChannelData();
                        data.channelName = channel.ChName;
                        data.sourceType = ConvertSourceToMVSourceType(channel.Source);
                        // An entry without a service id gets serviceID 0 and uses its major as the
                        // channel number. Its icon is copied from a loaded channel that also has
                        // serviceID 0 and the same major; if several match, the last one wins.
                        if (channel.ServiceID == null || channel.ServiceID == "")
                        {
                            data.serviceID = 0;
                            data.channelNumber = channel.ChMajor.ToString();
                            foreach(ChannelData storeData in channelDataList)
                            {
                                if(storeData.serviceID == 0 && storeData.major == channel.ChMajor.ToString())
                                {
                                    data.icon = storeData.icon;
                                }
                            }
                        }
                        else
                        {
                            ulong svcId;
                            // If the id does not parse, serviceID keeps its default and the
                            // channel number is looked up with that value.
                            if (ulong.TryParse(channel.ServiceID, NumberStyles.Any, CultureInfo.InvariantCulture, out svcId))
                            {
                                data.serviceID = svcId;
                            }
                            // This resolves through the loaded channels first and only queries the
                            // TV service when none matches. A TV Plus entry also gets a fresh logo
                            // from the TV Plus API.
                            data.channelNumber = MakeChannelNumber(data.serviceID);
                            if (data.sourceType == MVSourceType.TVPLUS)
                            {
                                data.icon = GetTVPlusChannelLogo(data.serviceID);
                            }
                        }
                        data.major = channel.ChMajor.ToString();
                        data.minor = channel.ChMinor.ToString();

                        FSLogger.Error(String.Format("channel.ChMajor [{0}]", channel.ChMajor));
                        FSLogger.Error(String.Format("channel.ChMinor[{0}]", channel.ChMinor));
                        FSLogger.Error("channel.ChName[" + channel.ChName + "]");
                        FSLogger.Error("channel.Source[" + channel.Source + "] ");
                        FSLogger.Error("channel.ServiceID[" + channel.ServiceID + "] ");
                        FSLogger.Error("*****");

                        // Duplicates are found by channel number alone. For example, two entries
                        // without service ids that share major 3 both get the number "3", so only
                        // the first is kept.
                        bool exist = false;
                        foreach (ChannelData channelData in recentChannelDataList)
                        {
                            if (channelData.channelNumber == data.channelNumber)
                            {
                                FSLogger.Error("current channel [" + channelData.channelNumber + "] is alreay in");
                                exist = true;
                                break;
                            }
                        }
                        if (!exist)
                        {
                            recentChannelDataList.Add(data);
                            FSLogger.Error("[" + channel.ServiceID + " / " + channel.Source + "] ");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex is InvalidOperationException)
                    FSLogger.Error("FAILED to get Channel List.");
                else
                    FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// Convert String as Source to enum type MVSourceType
        /// </summary>
        /// <param name="sourceExt">Source to convert</param>
        /// <returns>enum MVSourceType</returns>
        public static MVSourceType ConvertSourceToMVSourceType(string sourceExt)
        {
            // Matching ignores case. Air, cable and satellite sources all map to TV, and any
            // string not listed maps to NONE.
            switch (sourceExt.ToUpperInvariant())
            {
                case "AIR":
                case "CABLE":
                case "SATELLITE":
                    return MVSourceType.TV;
                case "HDMI1":
                    return MVSourceType.HDMI1;
                case "HDMI2":
                    return MVSourceType.HDMI2;
                case "HDMI3":
                    return MVSourceType.HDMI3;
                case "HDMI4":
                    return MVSourceType.HDMI4;
                case "HDMI5":
                    return MVSourceType.HDMI5;
                case "HDMI6":
                    return MVSourceType.HDMI6;
                case "AV1":
                    return MVSourceType.AV1;
                case "COMP1":
                    return MVSourceType.COMP1;
                case "DISPLAYPORT":
                    return MVSourceType.DisplayPort;
                case "USB_C":
                    return MVSourceType.USB_C;
                case "TVPLUS":
                    return MVSourceType.TVPLUS;
                default:
                    return MVSourceType.NONE;
            }
        }

        /// <summary>
        /// Reads the current channel as a JSON string and, when it describes a channel, adds it as
        /// the first recent entry. Nothing is added when the string is empty, when ChMajor is
        /// absent, or when ServiceID is empty. The channel number is resolved from the service id
        /// in the same way as for history entries, and a TV Plus channel gets its logo.
        /// </summary>
        private void SaveCurrentChannel()
        {
            string currentChannel = "";
            ContextAwareManager.GetCurrentChannelInfo(out currentChannel);

            ChannelData data = new ChannelData();
            if (currentChannel != "")
            {
                JObject curChannel = JObject.Parse(currentChannel);
                FSLogger.Info(JsonConvert.SerializeObject(currentChannel) ?? "");
                if (curChannel["ChMajor"] == null)
                {
                    return;
                }
                string curMajor = curChannel["ChMajor"].ToString();
                string curMinor = curChannel["ChMinor"].ToString();
                string curName = curChannel["ChName"].ToString();
                string curSource = curChannel["Source"].ToString();
                string curSvcID = curChannel["ServiceID"].ToString();

                FSLogger.Error("curMajor [" + curMajor + "]");
                FSLogger.Error("curMinor[" + curMinor + "]");
                FSLogger.Error("curName[" + curName + "]");
                FSLogger.Error("curSource[" + curSource + "] ");
                FSLogger.Error("curServiceID[" + curSvcID + "] ");
                FSLogger.Error("*****");

                if (curSvcID == "")
                {
                    FSLogger.Error("There is no current channel");
                    return;
                }
                data.channelName = curName;
                ulong svcId;
                if (ulong.TryParse(curSvcID, NumberStyles.Any, CultureInfo.InvariantCulture, out svcId))
                {
                    data.serviceID = svcId;
                }
                data.channelNumber = MakeChannelNumber(data.serviceID);
                data.sourceType = ConvertSourceToMVSourceType(curSource);
                data.major = curMajor;
                data.minor = curMinor;
                if (data.sourceType == MVSourceType.TVPLUS)
                {
                    data.icon = GetTVPlusChannelLogo(data.serviceID);
                }
                recentChannelDataList.Add(data);
            }
        }

        private string MakeChannelNumber(Types.ServiceMode serviceMode, Types.ChannelType type, int major, int minor)
        {
            return Singleton<ChannelInfo>.GetInstance().ChannelNumberString(serviceMode, type, major, minor);
        }

        /// <summary>
        /// Looks the channel number up by service id, first in the loaded channels, where the first
        /// match wins. If there is none, it opens a separate navigation (UserMain, 1), reads the
        /// service list, formats the matching service's number with the current TV mode, and
        /// returns an empty string when no service matches. The navigation is disposed once svcList
        /// is filled, before the list is scanned.
        /// </summary>
        private string MakeChannelNumber(ulong serviceId)
        {
            foreach (ChannelData channelData in channelDataList)
            {
                if (channelData.serviceID == serviceId)
                {
                    return channelData.channelNumber;
                }
            }

            IServiceNavigation m_service = null;

            using (new CheckTime("CreateServiceNavigation"))
                m_service = TVServiceAPI.Instance().CreateServiceNavigation(Types.Profile.UserMain, 1);

            Types.TvMode mode = new Types.TvMode();
            m_service.GetTvMode(mode);

            Types.CriteriaHelper criteriaHelper = new Types.CriteriaHelper();
            Types.NavigationModeHelper.GetNavigationCriteria(Types.NavigationMode.Default, ref criteriaHelper, Types.NavigationSortMode.MinorNumber);
            criteriaHelper.Fetch(Types.ServiceProperty.Svcid);
            criteriaHelper.Fetch(Types.ServiceProperty.Name);
            criteriaHelper.Fetch(Types.ServiceProperty.Poweron);
            criteriaHelper.Fetch(Types.ServiceProperty.Enabled);

            List<Types.ServiceData> svcList = new List<Types.ServiceData>();
            m_service.GetServiceList(criteriaHelper, svcList);

            m_service.Dispose();

            foreach (Types.ServiceData svc in svcList)
            {
                if (serviceId == svc.GetServiceId())
                {
                    return MakeChannelNumber(mode.serviceMode, svc.GetChannelType(), svc.GetMajor(), svc.GetMinor());
                }
            }

            return "";
        }

        /// <summary>
        /// Returns a list of most watched channels for the provider
        /// </summary>
        /// <param name="provider">Service provider name</param>
        /// <returns>List of most watched channels for the provider</returns>
        public List<ChannelData> GetMostUsedChannelList(string provider)
        {
            // The provider name is placed directly inside the JSON text as the ServiceProvider
            // value.
            string inputJson = "{\"ServiceProvider\" : \"" + provider + "\"}";
            FSLogger.Info("inputJson=" + inputJson);

            string outputJson;
            if (ContextAware == null)
            {
                FSLogger.Error("ContextAware is null, return");
                return null;
            }
            ContextAware.ReadPrefChannelListByServiceProvider(inputJson, out outputJson);

            try
            {
                // Only an empty response or this exact text counts as "no data"; any other text
                // goes on to parsing.
                if (string.IsNullOrEmpty(outputJson) || outputJson.Equals("{\"Size\":0}"))
                {
                    FSLogger.Error("not get data, return");
                    return null;
                }

                JObject jObj = JObject.Parse(outputJson);
                FSLogger.Info(JsonConvert.SerializeObject(outputJson) ?? "");

                // The response is expected to be an object keyed by the provider name and holding
                // a "list" array. If the key is absent, the indexer yields null, the exception is
                // caught below, and the method returns null.
                JArray listJson = (JArray)jObj[provider]["list"];

                var favListData = new List<ChannelData>();

                var tempList = channelDataList;

                FSLogger.Info(String.Format("listJson.Count={0}", listJson.Count));

                for (int i = 0; i < listJson.Count; ++i)
                {
                    FSLogger.Info("add one");
                    JObject o = (JObject)listJson[i];
                    var fav = new ChannelData();
                    fav.major = o["major"].ToString();
                    fav.minor = o["minor"].ToString();
                    ulong svcId;
                    // service_id is optional; when it is missing or does not parse, serviceID
                    // keeps its default.
                    if (o["service_id"] != null && ulong.TryParse(o["service_id"].ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out svcId))
                    {
                        fav.serviceID = svcId;
                    }
                    // "type" must be the exact name of an MVSourceType member. Any other value
                    // throws, and the whole call then returns null.
                    fav.sourceType = (MVSourceType)Enum.Parse(typeof(MVSourceType), o["type"].ToString());

                    ChannelData channelData = null;
                    if (tempList != null)
                    {
                        // Name, number and icon come from the first loaded channel with the same
                        // major, whatever its source. TV services are loaded first, so they win
                        // over an HDMI channel with an equal major. When nothing matches, the
                        // major doubles as the channel number.
                        channelData = channelDataList.Find(channel => channel != null && channel.major == fav.major);
                    }

                    if (channelData != null)
                    {
                        FSLogger.Info("find=" + fav.major);

                        fav.channelName = channelData.channelName;
                        fav.channelNumber = channelData.channelNumber;
                        fav.icon = channelData.icon;
                    }
                    else
                    {
                        fav.channelNumber = fav.major;
                    }

                    // Entries are deduplicated by major; the first occurrence in the response
                    // order is kept.
                    if (favListData.Find(channel => channel != null && channel.major == fav.major) == null)
                    {
                        FSLogger.Error("add most watched channel " + fav.major);
                        favListData.Add(fav);
                    }
                    else
                    {
                        FSLogger.Error("duplicate channel exists: " + fav.major);
                    }
                }
                return favListData;
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns a list of all channel data
        /// </summary>
        /// <returns>List of all channel data</returns>
        public List<ChannelData> GetDataList()
        {
            // Returns the live list itself, so later icon updates from download events show
            // through, and changes made by the caller affect this instance.
            return channelDataList;
        }

        /// <summary>
        /// Returns a list of recent channel data
        /// </summary>
        /// <returns>List of all Recent channel data</returns>
        public List<ChannelData> GetRecentChannelDataList()
        {
            // Returns the live list itself; the current channel, when present, is its first
            // element.
            return recentChannelDataList;
        }

        /// <summary>
        /// Returns number of data in the channel data list
        /// </summary>
        /// <returns>Number of data</returns>
        public int GetDataCount()
        {
            // Counts TV, TV Plus and HDMI entries together.
            return channelDataList.Count;
        }
    }
}
