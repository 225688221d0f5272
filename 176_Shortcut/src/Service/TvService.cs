/*
 * Wraps the Tizen TV service navigation API as a lazily created singleton that caches the saved
 * channel list, the current antenna/service mode and Hybridcast channel logos. InitChannelList
 * must run before the lookups that index the cache (GetChannelCount, GetChannelData,
 * GetCurrentChannel), because they read eleven per-type lists by position. The mode is read at
 * construction, rewritten by SetAntennaMode, and used by GetServiceList when the cache is filled.
 * Logos are fetched on the first GetChannelIconPath call and dropped whenever the channel list is
 * rebuilt. ChannelData owns the ServiceData it wraps and disposes it with itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
// Hybridcast
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.Hybridcast.Thumbnail;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Broadcast.Pvr;
using Source = Tizen.TV.Broadcast.TVService.Types.Source;

namespace Shortcut.Service
{
    internal class TvService : IDisposable
    {
        /// <summary>
        /// The single shared instance. Dispose sets it back to null, so the next Instance access
        /// builds a new one.
        /// </summary>
        private static TvService instance;
        private IServiceNavigation Service;
        private static object sync = new object();
        /// <summary>
        /// Logos of the featured live channels, matched by service ID. Null means not loaded yet:
        /// InitChannelList resets it to null and GetChannelIconPath fills it on demand.
        /// </summary>
        private List<IconData> IconList;
        /// <summary>
        /// Once loaded, holds exactly eleven List&lt;ChannelData&gt;, one per channel type, at
        /// index type - 1. For example, type 1 (AIR) sits at index 0 and type 11 (NETWORK) at index
        /// 10. Every reader indexes it this way, so an empty list makes them throw.
        /// </summary>
        private ArrayList ChannelList = new ArrayList();   // of List<ChannelData>
        /// <summary>
        /// The cached current TV mode. Service queries for the channel cache pass it, and
        /// CheckTvMode overwrites it with whatever mode the service reports.
        /// </summary>
        private TvMode Mode = new TvMode();

        private TvService()
        {
            // Opens navigation for the HBBTV profile at index 0, then copies the current TV mode
            // into Mode, so the cached mode is filled from the start.
            Service = Tizen.TV.Broadcast.TVService.TVServiceAPI.Instance().CreateServiceNavigation(Profile.HBBTV, 0);
            Service.GetTvMode(Mode);
        }
        /// <summary>
        /// The finalizer disposes the cached ChannelData entries, which in turn dispose their
        /// ServiceData.
        /// </summary>
        ~TvService()
        {
            ClearChannelList();
        }

        /// <summary>
        /// Uses double-checked locking. The outer null test skips the lock once the instance
        /// exists. The inner test stops two threads that both passed the outer test from each
        /// building an instance.
        /// </summary>
        public static TvService Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (sync)
                    {
                        if (instance == null)
                            instance = new TvService();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Disposes every cached ChannelData and nulls its slot, then empties the outer list. It
        /// assumes a non-empty ChannelList has all eleven slots, as InitChannelList leaves it.
        /// </summary>
        private void ClearChannelList()
        {
            if (ChannelList.Count == 0)
                return;

            //Channel Type from 1 to 11
            for (int i = 1; i < 12; i++)
            {
                List<ChannelData> list = ChannelList[i - 1] as List<ChannelData>;
                if (list != null)
                {
                    for (int j = 0; j < list.Count; j++)
                    {
                        list[j].Dispose();
                        list[j] = null;
                    }
                }
            }
            ChannelList.Clear();
        }


        /// <summary>
        /// Rebuilds the cache from the service. Old entries are disposed first. Then one list per
        /// channel type 1 to 11 is fetched under the current Mode and appended in type order, which
        /// produces the index = type - 1 layout. A type with no services still gets an empty list,
        /// so there are always eleven lists afterwards.
        /// </summary>
        public void InitChannelList()
        {
            if (ChannelList.Count != 0)
            {
                ClearChannelList();
            }
            // Forces the logos to reload, because GetChannelIconPath rebuilds IconList whenever it
            // is null.
            IconList = null;

            Logger.Info("TV Mode: " + Mode.antennaMode.ToString());
            Logger.Info("Service Mode: " + Mode.serviceMode.ToString());

            //Channel Type from 1(AIR) to 11(NETWORK)
            for (int i = 1; i < 12; i++)
            {
                List<ChannelData> list = new List<ChannelData>();
                List<ServiceData> l = GetServiceList((ChannelType)i);
                if (l != null)
                {
                    for (int j = 0, len = l.Count; j < len; j++)
                        list.Add(new ChannelData(l[j]));
                }
                ChannelList.Add(list);
            }
        }

        /// <summary>
        /// Logs one channel's fields. Null is ignored, so GetChannelData can pass a miss straight
        /// in.
        /// </summary>
        private void DumpChannel(ChannelData data)
        {
            if (data == null) return;
            Logger.Debug("Service ID: " + data.GetServiceId().ToString());
            Logger.Debug("Service Name: " + data.GetServiceName());
            Logger.Debug("Channel Type: " + data.GetChannelType().ToString());
            Logger.Debug("Channel Number: " + data.GetChannelNumber());
            Logger.Debug("Logo Path: " + data.IconPath);
        }

        /// <summary>
        /// Debug dump of each type's list size and its channels, followed by the logo table if it
        /// is loaded.
        /// </summary>
        private void DumpServiceList()
        {
            //Channel Type from 1(AIR) to 11(NETWORK)
            for (int i = 1; i < 12; i++)
            {
                List<ChannelData> list = ChannelList[i - 1] as List<ChannelData>;
                if (list != null)
                {
                    Logger.Debug("-------------" + ((ChannelType)i).ToString() + ": " + list.Count.ToString());
                    for (int j = 0; j < list.Count; j++)
                        DumpChannel(list[j]);
                }
                else
                {
                    Logger.Debug("-------------" + ((ChannelType)i).ToString() + ": 0");
                }
            }
            if (IconList != null)
            {
                Logger.Debug("------------- Icon List");
                for (int i = 0; i < IconList.Count; i++)
                {
                    Logger.Debug("Service ID: " + IconList[i].ServiceId.ToString());
                    Logger.Debug("Logo Path: " + IconList[i].IconPath);
                }
            }
        }

        /// <summary>
        /// Sums the sizes of the eleven cached lists. It reads only the cache and does not query
        /// the service.
        /// </summary>
        public int GetChannelCount()
        {
            int count = 0;
            //Channel Type from 1(AIR) to 11(NETWORK)
            for (int i = 1; i < 12; i++)
            {
                List<ChannelData> list = ChannelList[i - 1] as List<ChannelData>;
                if (list != null)
                    count += list.Count;
            }
            return count;
        }

        /// <summary>
        /// Asks the service, not the cache, how many saved services exist under the given antenna
        /// and service mode, without changing Mode. SetCriteria() with no ID applies no filter. Any
        /// exception is logged and reported as 0, so 0 can mean either no channels or a failed
        /// query.
        /// </summary>
        public int GetChannelCount(int antennaMode, int serviceMode)
        {
            int service_count = 0;
            try
            {
                TvMode mode = new TvMode();
                mode.antennaMode = (AntennaMode)antennaMode;
                mode.serviceMode = (ServiceMode)serviceMode;
                Service.GetServiceCount(SetCriteria(), ref service_count, mode, ServiceListType.SAVED);
                Logger.Debug(mode.antennaMode.ToString() + " / " + mode.serviceMode.ToString() + " : " + service_count.ToString());
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                return 0;
            }
            return service_count;
        }

        public TvMode GetTvMode() { return Mode; }
        public int GetAntennaMode() { return (int)Mode.antennaMode; }
        public int GetServiceMode() { return (int)Mode.serviceMode; }

        /// <summary>
        /// With tune false, only the cached Mode is rewritten and the service is not called. With
        /// tune true, the service is asked to switch and is then polled until it reports the new
        /// mode. Returns false when SetTvMode returns 0 or anything throws; otherwise it returns
        /// true, even when polling ran out.
        /// </summary>
        public bool SetAntennaMode(int antennaMode, int serviceMode, bool tune)
        {
            try
            {
                TvMode mode = new TvMode();
                mode.antennaMode = (AntennaMode)antennaMode;
                mode.serviceMode = (ServiceMode)serviceMode;

                if (tune)
                {
                    // Source.MAX is only a starting value; GetCurrentSource overwrites it through
                    // the ref.
                    Source src = Source.MAX;
                    SourceService.Instance.GetCurrentSource(ref src);
                    Logger.Info("Current Source : " + src.ToString());
                    //if current source is hbbtv, async call needed for SetTVMode
                    if (src == Source.TV_HBBTV)
                    {
                        SourceService.Instance.ChangeLiveTVSource();
                        Logger.Info("Sleep for SetTVMode - async call");
                        // A fixed 500 ms wait gives the source change time to happen before the
                        // mode is set, since the change is not awaited.
                        System.Threading.Thread.Sleep(500);
                    }

                    // A return value of 0 from SetTvMode is treated as failure.
                    if (Service.SetTvMode(mode, "com.quavilor.tv.shortcut") == 0)
                    {
                        Logger.Error("Failed to set antenna mode");
                        return false;
                    }

                    if (!CheckTvMode(mode))
                    {
                        //if TVMode is not set correctly, set inServiceMode value forcefully !!
                        Logger.Error("Antenna mode was not changed yet, set tvmode forced!");
                        Mode.antennaMode = mode.antennaMode;
                        Mode.serviceMode = mode.serviceMode;
                    }
                }
                else
                {
                    Mode.antennaMode = mode.antennaMode;
                    Mode.serviceMode = mode.serviceMode;
                }
                Logger.Info("SetAntennaMode: " + Mode.antennaMode.ToString());
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Polls the service's mode into Mode up to 100 times, 100 ms apart, so it waits at most
        /// about 10 seconds. Each poll overwrites Mode, so after a timeout Mode holds the last
        /// reported value until the caller replaces it.
        /// </summary>
        private bool CheckTvMode(TvMode mode)
        {
            for (int i = 0; i < 100; i++)
            {
                Service.GetTvMode(Mode);
                if (mode.antennaMode == Mode.antennaMode && mode.serviceMode == Mode.serviceMode)
                    return true;
                Logger.Debug("Antenna mode was not changed yet, retry: " + i.ToString());
                System.Threading.Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>
        /// Placeholder service with ID 0 and major 0, used when no real service can be found.
        /// Wrapped in a ChannelData, its channel number has major 0.
        /// </summary>
        private ServiceData GetNewServiceData()
        {
            ServiceData data = new ServiceData();
            data.SetServiceId(0);
            data.SetMajor(0);
            return data;
        }

        /// <summary>
        /// Returns a new ChannelData for the channel now playing; the caller owns it. If the
        /// current service can't be read, the placeholder is used. For a Media channel, the latest
        /// RF service is looked up in the cache instead and wrapped in a new ServiceData built from
        /// the cached entry's data. Returns null only if reading the channel type throws.
        /// </summary>
        public ChannelData GetCurrentChannelData()
        {
            ServiceData data = GetCurrentService() ?? GetNewServiceData();
            try
            {
                if (data.GetChannelType() == ChannelType.Media)
                {
                    Logger.Info("Channel type is Media: get latest RF channel");
                    // get latest RF channel
                    try
                    {
                        ulong id = 0;
                        // Disposing here is done before the lookup. If an exception follows, data
                        // is replaced with placeholder data in the catch below.
                        data.Dispose();
                        Service.GetLatestRFService(ref id, Mode);
                        // Type -1 means search all 11 types. The cached lists have to be loaded
                        // first, or the indexing throws and placeholder data is used.
                        ChannelData channel = GetChannelData(id, (ChannelType)(-1));
                        // Falls back to the placeholder when the RF service ID is not in the
                        // cache.
                        if (channel == null)
                        {
                            data = GetNewServiceData();
                        }  
                        else
                        {
                            data = new ServiceData(channel.Data);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e.Message);
                        data = GetNewServiceData();
                    }
                    // if (there is no available lastest RF channel)? dummy data shall be used : RF channel data shall be used
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                return null;
            }
            return new ChannelData(data);
        }

        /// <summary>
        /// Searches the cache linearly for a service ID, either within one channel type or, with
        /// type -1, across all eleven. The break leaves only the inner loop, so in an all-types
        /// search a match in a later type replaces an earlier one. The cached object itself is
        /// returned, so disposing it affects the cache. A type outside 1 to 11, other than -1,
        /// makes the indexing throw.
        /// </summary>
        public ChannelData GetChannelData(ulong id, ChannelType ch)
        {
            ChannelData data = null;
            int start, end;

            if (ch == (ChannelType)(-1))
            {
                start = 1;
                end = 12;
            }
            else
            {
                start = (int)ch;
                end = (int)ch + 1;
            }

            for (int i = start; i < end; i++)
            {
                List<ChannelData> list = ChannelList[i - 1] as List<ChannelData>;
                if (list != null)
                {
                    for (int j = 0, len = list.Count; j < len; j++)
                    {
                        if (list[j].GetServiceId() == id)
                        {
                            data = list[j];
                            break;
                        }
                    }
                }
            }
            DumpChannel(data);
            return data;
        }

        /// <summary>
        /// Builds the query used for the current service and for counts. It fetches the same
        /// columns as the per-type query plus the number-selectable flag, sorted by service index.
        /// An ID of 0 means no filter, because the Where clause is added only for a non-zero ID.
        /// </summary>
        private CriteriaHelper SetCriteria(ulong id = 0)
        {
            CriteriaHelper criteria = new CriteriaHelper();

            criteria.Fetch((int)CriteriaColumn.eID);
            criteria.Fetch((int)CriteriaColumn.ePROGRAMME_SOURCE_ID);
            criteria.Fetch((int)CriteriaColumn.eSERVICE_INDEX);
            criteria.Fetch((int)CriteriaColumn.eLCN);
            criteria.Fetch((int)CriteriaColumn.eCHANNEL_TYPE);
            criteria.Fetch((int)CriteriaColumn.eMINOR);
            criteria.Fetch((int)CriteriaColumn.eNUMBER_SELECTABLE);
            if (id != 0)
                criteria.Where((int)CriteriaColumn.eID, id);
            criteria.OrderBy((int)CriteriaColumn.eSERVICE_INDEX);
            return criteria;
        }

        /// <summary>
        /// Query for one channel type's services, with the same columns minus the number-selectable
        /// flag. It requests them sorted by service index, and each cached list keeps that order.
        /// </summary>
        private CriteriaHelper SetCriteria(ChannelType ch)
        {
            CriteriaHelper criteria = new CriteriaHelper();

            criteria.Fetch((int)CriteriaColumn.eID);
            criteria.Fetch((int)CriteriaColumn.ePROGRAMME_SOURCE_ID);
            criteria.Fetch((int)CriteriaColumn.eSERVICE_INDEX);
            criteria.Fetch((int)CriteriaColumn.eLCN);
            criteria.Fetch((int)CriteriaColumn.eCHANNEL_TYPE);
            criteria.Fetch((int)CriteriaColumn.eMINOR);
            criteria.Where((int)CriteriaColumn.eCHANNEL_TYPE, (int)ch);
            criteria.OrderBy((int)CriteriaColumn.eSERVICE_INDEX);
            return criteria;
        }

        /// <summary>
        /// Fills a new ServiceData with the current service. On a -1 result or an exception, the
        /// data is disposed and null is returned, so the caller gets either data it must dispose or
        /// null.
        /// </summary>
        private ServiceData GetCurrentService()
        {
            ServiceData data = new ServiceData();

            try
            {
                if (Service.GetCurrentServiceInfo(SetCriteria(), data) == -1)
                {
                    Logger.Error("GetCurrentServiceInfo fail");
                    data.Dispose();
                    return null;
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                data.Dispose();
                return null;
            }
            return data;
        }

        /// <summary>
        /// Never returns null. A failing query is logged, and whatever the list holds is returned,
        /// possibly empty.
        /// </summary>
        private List<ServiceData> GetServiceList(ChannelType ch)
        {
            List<ServiceData> list = new List<ServiceData>();
            try
            {
                Service.GetServiceList(SetCriteria(ch), list, Mode, ServiceListType.SAVED, false);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
            if (list.Count == 0)
            {
                Logger.Debug("Can't get Service for " + ch.ToString());
            }
            return list;
        }

        /// <summary>
        /// Filters ChList down to the IDs present in the cache, keeping ChList order. An ID is
        /// added once per cached entry that matches it, so repeated IDs repeat in the result. For
        /// example, ChList {5, 9, 5} with 5 cached once and 9 absent gives {5, 5}. With an empty
        /// cache the result is empty.
        /// </summary>
        public List<ulong> GetCurrentChannel(List<ulong> ChList)
        {
            Logger.Debug("get list channels :" + ChList.Count.ToString() + " " + ChannelList.Count.ToString());
            List<ulong> list = new List<ulong>();
            //Channel Type from 1 to 11
            for (int k = 0; k < ChList.Count; k++)
            {
                for (int i = 0; i < ChannelList.Count; i++)
                {
                    Logger.Debug("Get current channel " + i.ToString());
                    List<ChannelData> l = ChannelList[i] as List<ChannelData>;
                    if (l != null)
                    {
                        for (int j = 0; j < l.Count; j++)
                        {
                            if (l[j].GetServiceId() == ChList[k])
                            {
                                list.Add(l[j].GetServiceId());
                                Logger.Debug(" add to list: " + l[j].GetServiceId().ToString());
                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Builds IconList from the Hybridcast featured channels currently being watched. IconList
        /// is assigned only after both API objects are obtained. If the featured-channel fetch then
        /// throws, IconList stays an empty list, and GetChannelIconPath does not rebuild it until
        /// InitChannelList resets it.
        /// </summary>
        private void InitIconList()
        {
            try
            {
                ILive liveAPI = HybridcastAPIFactory.GetLiveAPI();
                IServiceFinder serviceFinder = HybridcastAPIFactory.GetServiceFinderAPI();

                if (liveAPI == null || serviceFinder == null)
                {
                    throw new System.NullReferenceException("getting object is null : " + (liveAPI == null ? "LiveAPI" : "serviceFinder"));
                }

                IconList = new List<IconData>();
                List<LiveChannelAttribute> lcal;
                liveAPI.GetFeaturedChannels(LiveContentActivity.WATCHING, out lcal);
                GetIconList(serviceFinder, lcal);
            }
            catch (NullReferenceException e)
            {
                Logger.Error(e.Message);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }

        /// <summary>
        /// Maps each featured channel's program source ID to a service ID and keeps only the
        /// channels that have an icon URL. Null items are skipped. Each item has its own try, so
        /// one failing lookup is logged and skipped without losing the rest.
        /// </summary>
        private void GetIconList(IServiceFinder serviceFinder, List<LiveChannelAttribute> list)
        {
            int size = list.Count;
            for (int i = 0; i < size; i++)
            {
                try
                {
                    LiveChannelAttribute lca = list[i];
                    if (lca == null)
                        continue;

                    ulong serviceId;
                    serviceFinder.GetServiceIDByProgramSourceID(LiveContentActivity.WATCHING, lca?.ProgramSourceID, out serviceId);
                    if (lca.IconUrl != null && lca.IconUrl.Length != 0)
                    {
                        IconData data = new IconData();
                        // replace some strange string in mis
                        data.IconPath = lca.IconUrl.Replace("%02d", "89");
                        data.ServiceId = serviceId;
                        IconList.Add(data);
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                }
            }
        }

        /// <summary>
        /// Asks the TV Plus API for a 180x135 logo. On failure the out value is overwritten with an
        /// empty string, unlike GetChannelIconPath, which uses null.
        /// </summary>
        public void GetTvPlusIconPath(ulong ServiceId, out string IconPath)
        {
            bool ret = HybridcastAPIFactory.GetTVPlusAPI().GetChannelLogo(ServiceId, ChannelLogoSize.SIZE_180_135, out IconPath);
            if (ret == false)
            {
                Logger.Warn("failed to get TV Plus Channel Logo: " + ServiceId.ToString());
                IconPath = "";
            }
        }

        /// <summary>
        /// Resolves a service's logo to the item path returned by the thumbnail API, loading the
        /// logo table first if needed. IconPath is null when the service has no logo or the
        /// thumbnail step throws. An incomplete download is only logged; the path the API returned
        /// is still passed out.
        /// </summary>
        public void GetChannelIconPath(ulong ServiceId, out string IconPath)
        {
            if (IconList == null)
            {
                InitIconList();
            }

            IconData data = GetIconData(ServiceId);
            if (data != null)
            {
                try
                {
                    IThumbnail tab = HybridcastAPIFactory.GetThumbnailAPI();
                    if (tab == null)
                    {
                        throw new System.Exception("thumbnailAPI is NULL");
                    }

                    DownloadStatus status = tab.GetDownloadedItem(data.IconPath, out IconPath);
                    if (status != DownloadStatus.DOWNLOAD_STATUS_COMPLETE)
                        Logger.Warn("Icon was not downloaded (" + status.ToString() + ")");
                }
                catch (Exception e)
                {
                    Logger.Error(e.Message);
                    IconPath = null;
                }
            }
            else
            {
                Logger.Debug(ServiceId.ToString() + " doesn't have a logo");
                IconPath = null;
            }
        }

        /// <summary>
        /// Linear search in which the first entry with the ID wins. IconList must be non-null here.
        /// </summary>
        private IconData GetIconData(ulong ServiceId)
        {
            for (int i = IconList.Count, j = 0; j < i; j++)
            {
                if (IconList[j].ServiceId == ServiceId)
                    return IconList[j];
            }
            return null;
        }

        // for Timeshift(Recording) API
        public bool GetRecording()
        {
            // Reports whether a recording is running. A missing PVR control or an exception gives
            // false, so false cannot tell idle apart from failure.
            try
            {
                var PvrControl = ControlAPI.GetInstance();
                if (PvrControl == null) return false;
                bool isRecording = false;
                PvrControl.IsRecordingNow(ref isRecording);
                return isRecording;
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
            return false;
        }
        /// <summary>
        /// Follows the same pattern for timeshift: false when the control is missing or the call
        /// throws.
        /// </summary>
        public bool GetTimeShift()
        {
            try
            {
                var PvrControl = ControlAPI.GetInstance();
                if (PvrControl == null) return false;
                bool isTimeShifting = false;
                PvrControl.IsTimeshiftingNow(ref isTimeShifting);
                return isTimeShifting;
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
            return false;
        }

        /// <summary>
        /// Releases the navigation object and clears the singleton, so the next Instance access
        /// creates a fresh service. The cached channel list is left as it is; it is cleared by the
        /// finalizer or by the next InitChannelList.
        /// </summary>
        public void Dispose()
        {
            Logger.Error("Dispose TvService");
            Service.Dispose();
            instance = null;
        }
    }

    // Data class for Channel
    public class ChannelData : IDisposable
    {
        /// <summary>
        /// Takes ownership of the ServiceData, which Dispose disposes.
        /// </summary>
        public ChannelData(ServiceData service)
        {
            Data = service;
        }

        public ServiceData Data { get; set; }

        public string IconPath { get; set; }

        /// <summary>
        /// Locked and parental-locked channels both count as locked; every other mode returns
        /// false.
        /// </summary>
        public bool GetLockedMode()
        {
            LockedMode mode = Data.GetLockedMode();
            switch (mode)
            {
                case LockedMode.LOCKED:
                {
                    return true;
                }
                case LockedMode.PARENTAL:
                {
                    return true;
                }
                default:
                {
                    return false;
                }
            }
        }

        public ulong GetServiceId()
        {
            return Data.GetServiceId();
        }

        /// <summary>
        /// TrimEnd() with no arguments strips all trailing whitespace, not only the newline.
        /// </summary>
        public string GetServiceName()
        {
            // TrimEnd() : remove '\n' character
            return Data.GetServiceName().TrimEnd();
        }

        public ChannelType GetChannelType()
        {
            return Data.GetChannelType();
        }

        public int GetMajor()
        {
            return Data.GetMajor();
        }

        public int GetMinor()
        {
            return Data.GetMinor();
        }

        /// <summary>
        /// Formats "major-minor" only for a minor from 1 to 59999, otherwise just the major. For
        /// example, major 11 with minor 2 gives "11-2", while minor 0 or 60666 gives "11". A value
        /// that fails to be read stays 0, so a failure on the first read gives "0".
        /// </summary>
        public string GetChannelNumber()
        {
            string channelNumber = null;
            int major = 0;
            int minor = 0;

            try
            {
                major = Data.GetMajor();
                minor = Data.GetMinor();
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }

            if (minor > 0 && minor < 60000) //minor 60666 is dummy number because TS manager doesn't supports 'is_favorite' option
                channelNumber = major.ToString() + "-" + minor.ToString();
            else
                channelNumber = major.ToString();

            return channelNumber;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Call this only once. After it, Data is null, so the getters above and a second Dispose
        /// throw NullReferenceException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Data.Dispose();
                Data = null;
            }
        }
    } // End of ChannelData

    // Data class for Icon download
    public class IconData
    {
        /// <summary>
        /// Holds the remote logo URL after token replacement, not a local file; GetChannelIconPath
        /// turns it into the downloaded path.
        /// </summary>
        public string IconPath { get; set; }
        public ulong ServiceId { get; set; }
        public int DownloadId { get; set; }
    } // End of IconData
}
