/*
 * Builds the list of tunable channels whose current program carries a given genre, starts icon
 * downloads for them, and tunes a chosen entry. GetFilteredList queries the live API for the
 * source set by SetSource, keeps the matching channels, and queues by id each icon download that
 * has not finished yet. Thumbnail completion events reach OnHybridcastEvent, which removes ids
 * from that queue. Once the list is built and the queue is empty, UpdateThumbnailIcon writes local
 * icon paths into the entries and OnThumnailDownloadDone is raised. TuneChannel indexes the last
 * built list and, for Dtv, launches the TV viewer with a service id; for other sources it sends a
 * channel number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Broadcast.Hybridcast.Thumbnail;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Broadcast.TVService;
using Types = Tizen.TV.Broadcast.Hybridcast.Types;
using TVServiceType = Tizen.TV.Broadcast.TVService.Types;
using TVServiceAPI = Tizen.TV.Broadcast.TVService;

namespace MSView.Views.PopupState
{
    public class PresetSelectChannelDataManager
    {
        public delegate void DelegateThumnailDownloadDone();

        /// <summary>
        /// Raised when every queued icon download for the current list has completed and the local
        /// paths have been written into its entries, so subscribers can refresh the icons.
        /// </summary>
        public event DelegateThumnailDownloadDone OnThumnailDownloadDone;

        /// <summary>
        /// Result of the last GetFilteredList call. TuneChannel and GetChannelDataBy index into it,
        /// so indexes taken from an older list refer to different entries after a rebuild.
        /// </summary>
        List<PresetSelectChannelData> channelDataList = null;
        /// <summary>
        /// Ids of icon downloads still pending for the list being built or last built;
        /// OnHybridcastEvent removes them as completion events arrive.
        /// </summary>
        List<int> thumbnailDownloadJobList = null;
        /// <summary>
        /// False while GetFilteredList is queuing jobs, so an empty queue during the build cannot
        /// raise the done event. Set true once the list is complete and cleared again after the
        /// event fires.
        /// </summary>
        bool thumbnailDownloadFlag = false;

        private ILive liveAPI = null;
        private IThumbnail thumbnailAPI = null;

        /// <summary>
        /// Stays None until SetSource is called. Dtv selects the TV-mode lookup, service id
        /// resolution and app-launch tuning; any other value takes the channel-number path.
        /// </summary>
        private Types.Source currentSource = Types.Source.None;

        private IEventSubscriber eventSubscriberAPI = null;
        
        public PresetSelectChannelDataManager()
        {
            FSLogger.Error($"PresetSelectChannelDataManager Initialize");
            channelDataList = new List<PresetSelectChannelData>();
            thumbnailDownloadJobList = new List<int>();
            thumbnailDownloadFlag = false;
            liveAPI = HybridcastAPIFactory.GetLiveAPI();
            thumbnailAPI = HybridcastAPIFactory.GetThumbnailAPI();
            eventSubscriberAPI = HybridcastAPIFactory.GetEventSubscriber();
            // Routes thumbnail completion events to OnHybridcastEvent. Without this subscription
            // queued jobs would never be removed, and the done event could only fire from
            // GetFilteredList.
            eventSubscriberAPI?.SetEventHandler(OnHybridcastEvent);
            eventSubscriberAPI?.SubscribeEvent(HybridcastEvent.kEvent_ThumbnailDownloadComplete);
        }

        ~PresetSelectChannelDataManager()
        {
            FSLogger.Error($"PresetSelectChannelDataManager DeInitialize");
            // Undoes the constructor's subscription when the object is finalized.
            eventSubscriberAPI?.UnsubscribeEvent(HybridcastEvent.kEvent_ThumbnailDownloadComplete);
        }

        public void SetSource(Types.Source source)
        {
            FSLogger.Error($"SetSource {source}");
            currentSource = source;
        }

        public void TuneChannel(int index)
        {
            // An index outside the list throws from the List indexer; the null branch only covers
            // a null entry.
            PresetSelectChannelData channel = channelDataList[index];
            if (channel != null)
            {
                if (currentSource == Types.Source.Dtv)
                {
                    TuneLiveTV(channel);
                }
                else
                {
                    TuneMbr(channel);
                }                
            }
            else
            {
                FSLogger.Error($"Invalid Index");
            }
        }

        public List<PresetSelectChannelData> GetChannelDataList()
        {
            return channelDataList;
        }

        public PresetSelectChannelData GetChannelDataBy(int index)
        {
            return channelDataList[index];
        }

        /// <summary>
        /// Keeps only channels whose program airing now lists genreKey among its genres, and
        /// replaces channelDataList with the result. The queue is cleared first, so later
        /// completions for a previous list's ids are ignored.
        /// </summary>
        public List<PresetSelectChannelData> GetFilteredList(string genreKey)
        {
            FSLogger.Error("======================================================================================================");
            FSLogger.Error($"GetFilteredList Start");

            List<PresetSelectChannelData> filteredList = new List<PresetSelectChannelData>();
            thumbnailDownloadFlag = false;
            thumbnailDownloadJobList.Clear();

            Types.LiveContentActivity liveContentActivity = Types.LiveContentActivity.None;
            List<Types.LiveChannelAttribute> tunableChannelList = null;
            // Both modes stay -1 for non-Dtv sources, because only the Dtv branch reads them from
            // the TV service.
            int antennaMode = -1;
            int serviceMode = -1;
            if (currentSource == Types.Source.Dtv)
            {
                TVServiceType.TvMode tvMode = new TVServiceType.TvMode();
                using (TVServiceAPI.API.Interface.IServiceNavigation serviceNavigation = TVServiceAPI.TVServiceAPI.Instance().CreateServiceNavigation(TVServiceType.Profile.RemoteUI))
                {
                    serviceNavigation.GetTvMode(tvMode);
                    antennaMode = (int)tvMode.antennaMode;
                    serviceMode = (int)tvMode.serviceMode;
                }
            }

            liveAPI.GetLiveContentActivityByTVSourceAndTVMode(currentSource, antennaMode, serviceMode, out liveContentActivity);
            liveAPI.GetTunableChannelList(liveContentActivity, out tunableChannelList);
            FSLogger.Error($"Request GetLiveContentActivityByTVSourceAndTVMode : {currentSource} : {antennaMode} : {serviceMode}");
            FSLogger.Error($"GetLiveContentActivityByTVSourceAndTVMode : {liveContentActivity.ToString()}");
            FSLogger.Error($"GetTunableChannelList : {tunableChannelList.Count}");

            Types.LiveProgramAttribute live;
            foreach (Types.LiveChannelAttribute channel in tunableChannelList)
            {
                try
                {
                    // Requests the program at the current UTC time in Unix seconds. Any exception
                    // here or further down in this block skips only this channel and is logged in
                    // the catch.
                    liveAPI.GetLiveProgramByProgramSourceID(channel.ActivityID, channel.ProgramSourceID, (ulong)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds(), out live);
                    if (live.GenreArray.Contains(genreKey))
                    {
                        PresetSelectChannelData preset = new PresetSelectChannelData(currentSource, channel);
                        preset.ProgramTitle = live.Title;

                        // The %02d placeholder in the icon template is replaced by the channel's
                        // UrlIndex, and a null template becomes an empty URL.
                        string iconUrl = channel.IconUrl?.Replace("%02d", channel.UrlIndex) ?? string.Empty;
                        int iconId = 0;
                        string localPath = "";

                        FSLogger.Error($"======================================================================================================");
                        FSLogger.Error($"[{channel.ChannelNumber}]:[{channel.Major}:{channel.Minor}]:{channel.ChannelName}:{live.Title}");
                        FSLogger.Error($"[{live.ProgramId}:{live.ProgramSourceID}] {live.Series}:{live.Description}:{live.ShortDescription}");
                        FSLogger.Error($"PosterIndex:{live.PosterIndex} / PosterType:{live.PosterType} / PosterOverlay:{live.PosterOverlay} / PosterUrl:{live.PosterUrl}");
                        live.GenreArray.ForEach((genre) => FSLogger.Error($"  - {genre}"));

                        // Success means the file is already local. Otherwise the returned id is
                        // kept so that UpdateThumbnailIcon can look up the local path later.
                        var ret = thumbnailAPI.RequestDownloadItem(iconUrl, DownloadLocation.Import, out iconId, out localPath);
                        if (ret == DownloadStatus.Success)
                        {
                            preset.IconUrl = localPath;
                            FSLogger.Error($"DownloadStatusSuccess [{channel.ChannelNumber}]{channel.ChannelName}. {preset.IconUrl}");
                        }
                        else if ((ret == DownloadStatus.Pending || ret == DownloadStatus.AlreadyRequested) && iconId != -1)
                        {
                            // Pending and already-requested downloads are tracked by id; an id of
                            // -1 is never queued.
                            thumbnailDownloadJobList.Add(iconId);
                            preset.DownloadIconId = iconId;
                            FSLogger.Error($"DownloadStatusProgress [{channel.ChannelNumber}]{channel.ChannelName}. Add jobList {iconId}. Total : {thumbnailDownloadJobList.Count}");
                        }
                        else
                        {
                            FSLogger.Error($"{ret.ToString()} [{channel.ChannelNumber}]{channel.ChannelName}. : {iconId}");
                            if (iconId != -1)
                            {
                                thumbnailDownloadJobList.Add(iconId);
                                preset.DownloadIconId = iconId;
                                FSLogger.Error($"----- Temporary Code. If the Hybridcast is fixed. It will never called.");
                            }
                        }

                        if (currentSource == Types.Source.Dtv)
                        {
                            // Only Dtv entries get a service id, and TuneLiveTV passes it to the
                            // TV viewer.
                            preset.ServiceId = GetServiceId(channel.Major.ToString(), channel.Minor.ToString());
                        }

                        FSLogger.Error($"has " + genreKey + " Genre. Add List.");
                        filteredList.Add(preset);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error($"======================================================================================================");
                    FSLogger.Error($"Exception [{channel.ChannelNumber}]{channel.ChannelName} : {e.Message}");
                }
            }
            FSLogger.Error($"======================================================================================================");
            FSLogger.Error($"Total {filteredList.Count} channels has include in List.");
            FSLogger.Error($"GetFilteredList End");
            FSLogger.Error($"======================================================================================================");
            
            // Set only after all jobs are queued; if every job already finished, the done event
            // is raised here for this list.
            thumbnailDownloadFlag = true;
            // Assigned before the check below because UpdateThumbnailIcon walks channelDataList.
            channelDataList = filteredList;
            // Example: two jobs are queued and both completion events arrive while the loop is
            // still running. OnHybridcastEvent removes them but skips the done event because the
            // flag was false, so the count is 0 here and the refresh happens now. The Any test
            // raises the event only when some entry holds a download id.
            if (thumbnailDownloadFlag && thumbnailDownloadJobList.Count == 0 && channelDataList.Any(c => c.DownloadIconId != -1))
            {
                thumbnailDownloadFlag = false;
                UpdateThumbnailIcon();
                OnThumnailDownloadDone?.Invoke();
            }
            return channelDataList;
        }

        //If ChannelNumber is external channel, Major is -1
        private void TuneMbr(PresetSelectChannelData channelData)
        {
            // The tune request is handed to FSParallelThread.Task instead of running inline.
            FSParallelThread.Task((o) =>
            {
                using (new CheckTime("TuneChannel... "))
                {
                    // Example: Major "-1" with ChannelNumber "101" tunes 101, and Major "7" tunes
                    // 7. The chosen text must parse as an invariant-culture integer, or nothing is
                    // sent.
                    string channelNo = channelData.Major == "-1" ? channelData.ChannelNumber : channelData.Major;
                    int channelNoInt;
                    if (int.TryParse(channelNo, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out channelNoInt))
                    {
                        FSLogger.Error($"TuneMbr {channelNoInt}, ChannelNumber:{channelData.ChannelNumber}, Major:{channelData.Major}");
                        Tizen.TV.System.Mbr.Mbr.SendChannelNumberWithSourceType(channelNoInt, -1, ((int)currentSource));
                    }
                    else
                    {
                        FSLogger.Error($"TuneMbr Error");
                    }
                }
                return null;
            }, null);
        }

        private void TuneLiveTV(PresetSelectChannelData channel)
        {
            FSLogger.Error($"TuneLiveTV {currentSource.ToString()} : {channel.Major} : {channel.Minor} : {channel.ServiceId}");
            FSParallelThread.Task((o) =>
            {
                using (new CheckTime("TuneChannel... "))
                {
                    Dictionary<string, string> extraData = new Dictionary<string, string>();
                    // Tunes by launching the TV viewer app with the Dtv source and the service id
                    // resolved in GetFilteredList, instead of going through the live API.
                    Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
                    appControl.Operation = "http://tizen.org/appcontrol/operation/default";
                    appControl.ApplicationId = "org.tizen.tv-viewer";
                    appControl.ExtraData.Add("change_source", ((int)Types.Source.Dtv).ToString());
                    appControl.ExtraData.Add("noChannelBanner", "1");
                    appControl.ExtraData.Add("mbrIndex", "-2");
                    appControl.ExtraData.Add("change_source_with_svcid", channel.ServiceId.ToString());
                    Tizen.Applications.AppControl.SendLaunchRequest(appControl);
                }
                return null;
            }, null);
        }

        /// <summary>
        /// Looks up the service for a major/minor pair with HybridBasic navigation criteria, using
        /// the major and minor as filters. Returns 0 when there is no service data object.
        /// </summary>
        private ulong GetServiceId(string major, string minor)
        {
            TVServiceType.ServiceData serviceData = new TVServiceType.ServiceData();
            TVServiceType.CriteriaHelper criteria = new TVServiceType.CriteriaHelper();
            TVServiceType.NavigationModeHelper.GetNavigationCriteria(TVServiceType.NavigationMode.HybridBasic, ref criteria);
            criteria.Fetch(12);
            criteria.Where(13, major);
            criteria.Where(14, minor);
            using (TVServiceAPI.API.Interface.IService service = TVServiceAPI.TVServiceAPI.Instance().CreateService())
            {
                service.FindService(criteria, serviceData);
            }
    
            return serviceData?.GetServiceId() ?? 0;
        }

        private void UpdateThumbnailIcon()
        {
            // Entries whose download is not reported as Success keep their current IconUrl.
            foreach (var channel in channelDataList)
            {
                string localPath;
                if (channel.DownloadIconId != -1 && thumbnailAPI.GetDownloadedItem(channel.DownloadIconId, out localPath) == DownloadStatus.Success)
                {
                    channel.IconUrl = localPath;
                    FSLogger.Error($"Change thumbnail path to Local [{channel.ChannelNumber}]{channel.ChannelName} : {channel.IconUrl}");
                }
            }
        }

        /// <summary>
        /// param1 carries the download id. Ids not in the current queue are ignored, including ids
        /// from a list that has since been rebuilt.
        /// </summary>
        private void OnHybridcastEvent(HybridcastEvent eventName, int param1, int param2, int param3)
        {
            switch (eventName)
            {
                case HybridcastEvent.kEvent_ThumbnailDownloadComplete:
                    FSLogger.Error($"OnHybridcastEvent ThumbnailDownloadComplete {param1} : {param2} : {param3}");
                    if (thumbnailDownloadJobList.Contains(param1))
                    {
                        thumbnailDownloadJobList.Remove(param1);
                        FSLogger.Error($"DownloadJob Remains : {thumbnailDownloadJobList.Count}");
                        // Example: ids 5, 7 and 9 are queued. Events for 5 and 7 leave one job,
                        // and the event for 9 empties the queue and triggers the refresh, provided
                        // GetFilteredList has finished queuing.
                        if (thumbnailDownloadFlag && thumbnailDownloadJobList.Count == 0)
                        {
                            FSLogger.Error($"All Thumbnails are Downloaded..");
                            UpdateThumbnailIcon();
                            OnThumnailDownloadDone?.Invoke();
                            // Cleared so that further completions cannot raise the event again
                            // until GetFilteredList sets the flag for a new list.
                            thumbnailDownloadFlag = false;
                        }
                    }
                    break;
            }
        }
    }
}
