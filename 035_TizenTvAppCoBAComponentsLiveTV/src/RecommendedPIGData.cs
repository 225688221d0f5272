/*
 * Fills a recommended preview tile's playback and display fields from a JSON preview entry looked
 * up by tile id, then derives its parental rating lock from the rating found there.
 * UpdateByPreviewData clears the state under synclock, stores the id and calls
 * GetDataFromPreviewData. That method branches on the action type to set the source type, action
 * data, channel number and name, then reads the display window, the display modes and a rating
 * string. UpdateRatingLock then turns that rating string into the lock flag. UpdateChannelInfo can
 * later refresh the channel number and name from the service id kept in ActionData.
 */
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// TileData
    /// </summary>
    public class RecommendedPIGData : PIGData
    {
        /// <summary>
        /// Always true, so RecommendedPIGElement.SetTitle titles this tile from channel info, never
        /// from the source name.
        /// </summary>
        public override bool HasChannelInfo() { return true; }

        /// <summary>
        /// Returns false for a null or empty id, or when the preview cannot be parsed; true means
        /// the fields were filled and the rating lock was recomputed.
        /// </summary>
        public bool UpdateByPreviewData(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }

            // ClearData and UpdateRatingLock take synclock again; C# monitor locks are reentrant
            // on the same thread, so the nesting does not block.
            lock (synclock)
            {
                ClearData();
                // Must follow ClearData, which blanks tileID, because GetDataFromPreviewData uses
                // tileID as the preview key.
                tileID = id;

                // Reset dirty flags
                contentRating = null; // reset contentRating for request rating lock in UpdateRatingLock()

                // All field should be updated
                if (GetDataFromPreviewData() == false)
                {
                    return false;
                }

                UpdateRatingLock();
            }

            return true;
        }

        /// <summary>
        /// Tries the service-id lookups first and fetches service data only when either result is
        /// empty, filling just the empty one. For example, a found number with an empty name takes
        /// only the name from service data. Returns true when either value differs from the stored
        /// one, and logs the tile content in that case.
        /// </summary>
        public bool UpdateChannelInfo()
        {
            var newChannelNo = LiveTVUtil.GetChannelNumberByServiceID(ActionData);
            var newChannelName = LiveTVUtil.GetChannelNameByServiceID(ActionData);

            if (string.IsNullOrEmpty(newChannelNo) || string.IsNullOrEmpty(newChannelName))
            {
                // The service data is disposed after use; when it is null, the empty lookup
                // results are compared and stored as they are.
                using (var serviceData = LiveTVUtil.GetServiceData(ActionData))
                {
                    if (serviceData != null)
                    {
                        if (string.IsNullOrEmpty(newChannelNo))
                        {
                            newChannelNo = LiveTVUtil.GetChannelNumberByServiceData(serviceData);
                        }

                        if (string.IsNullOrEmpty(newChannelName))
                        {
                            newChannelName = LiveTVUtil.GetChannelNameByServiceData(serviceData);
                        }
                    }
                }
            }

            bool isChanged = false;

            if (ChannelNumber != newChannelNo)
            {
                ChannelNumber = newChannelNo;
                isChanged = true;
            }

            if (ChannelName != newChannelName)
            {
                ChannelName = newChannelName;
                isChanged = true;
            }

            if (isChanged)
            {
                PrintPIGContent();
            }

            return isChanged;
        }

        /// <summary>
        /// The locked argument is not read: the flag comes from contentRating and IsTVPlus. Returns
        /// whether the flag changed. If the rating query throws, cur stays equal to prev, so
        /// ratingLock is left untouched and the result is false.
        /// </summary>
        public override bool UpdateRatingLock(bool? locked = null)
        {
            lock (synclock)
            {
                bool prev = ratingLock;
                bool cur = prev;

                try
                {
                    cur = RatingLockInfo.GetInstance().IsContentRatingLocked(contentRating, IsTVPlus);
                    FSLogger.InfoC($"[{ProgramName}] RatingLock({contentRating}) {(prev ? "T" : "F")} -> {(cur ? "T" : "F")}");
                    ratingLock = cur;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }

                return prev != cur;
            }
        }

        /// <summary>
        /// Logs tileID first, then the base fields, then this class's rating and display modes.
        /// </summary>
        protected override void PrintPIGContent()
        {
            FSLogger.DebugC("PIG Content Recommended");
            FSLogger.DebugC("    - tileID:          " + tileID);

            base.PrintPIGContent();

            FSLogger.DebugC("    - contentRating:   " + contentRating);
            FSLogger.DebugC("    - titleMode:       " + TitleDisplayMode);
            FSLogger.DebugC("    - subtitleMode:    " + SubtitleDisplayMode);
        }

        /// <summary>
        /// contentRating is not reset here; UpdateByPreviewData nulls it separately before parsing.
        /// </summary>
        protected override void ClearData()
        {
            lock (synclock)
            {
                base.ClearData();
                tileID = "";
                TitleDisplayMode = "";
                SubtitleDisplayMode = "";
                ContentDetail = null;
            }
        }

        /// <summary>
        /// Reads the preview JSON for tileID and deserializes it as UIDataPIGCh. Returns false only
        /// when deserialization yields null or an external source type or MBR index is invalid.
        /// Those early returns leave the fields partly set. An exception inside the try clears the
        /// data but keeps tileID, and the method still returns true.
        /// </summary>
        private bool GetDataFromPreviewData()
        {
            var source = new PreviewManager();
            var preview = source.Data(tileID);

            FSLogger.InfoC(tileID);
            FSLogger.InfoC(preview);

            var data = LiveTVUtil.DeserializeJson<UIDataPIGCh>(preview);
            if (data == null)
            {
                FSLogger.ErrorC($"{tileID} - Can't parse preview db tile data. set to empty object.");
                return false;
            }

            try
            {
                ProgramName = data.title;
                ThumbnailPath = data.focused_icon;

                // An unknown action type is only logged: the source and action fields keep their
                // cleared values, and parsing goes on to the extension and rating below.
                switch (data.action_type)
                {
                    case "TUNER_REQUEST":
                        SourceType = Tizen.TV.Service.CoBA.Common.SourceType.TUNERTV;
                        ActionType = ActionType.TunnerRequest;

                        if (string.IsNullOrEmpty(data.action_play_url))
                        {
                            FSLogger.Error(preview);
                            // Caught by the handler at the end of this method, which clears the
                            // parsed fields.
                            throw new Exception("action_play_url is null or empty. (id: " + tileID + ")");
                        }

                        // A substring test: when the URL mentions serviceId, that value is read
                        // out of it as JSON; otherwise the whole URL becomes ActionData and the
                        // tile counts as TV Plus.
                        if (data.action_play_url.Contains("serviceId"))
                        {
                            ActionData = LiveTVUtil.GetJsonValue(data.action_play_url, "serviceId");
                        }
                        else
                        {
                            IsTVPlus = true;
                            ActionData = data.action_play_url;
                        }

                        MbrIndex = SourceMbrActivityIndex.None;
                        ChannelNumber = LiveTVUtil.GetChannelNumberByServiceID(ActionData);
                        // A non-empty preview subtitle takes priority over the name lookup; the
                        // number always comes from the lookup.
                        ChannelName = string.IsNullOrEmpty(data.subtitle)
                            ? LiveTVUtil.GetChannelNameByServiceID(ActionData)
                            : data.subtitle;

                        UpdateManualLock();

                        using (var serviceData = LiveTVUtil.GetServiceData(ActionData))
                        {
                            if (serviceData != null)
                            {
                                // True only when the tag's text is exactly "1"; a missing tag
                                // gives false.
                                ATSC30 = serviceData.Get(ServiceDataTag.ATSC30)?.ToString() == "1" ? true : false;

                                if (string.IsNullOrEmpty(ChannelNumber))
                                {
                                    ChannelNumber = LiveTVUtil.GetChannelNumberByServiceData(serviceData);
                                }

                                if (string.IsNullOrEmpty(ChannelName))
                                {
                                    ChannelName = LiveTVUtil.GetChannelNameByServiceData(serviceData);
                                }

                                // The antenna and service modes are read from service data only
                                // for TV Plus tiles. When the service data is null, TVPlusTvMode
                                // is not assigned.
                                TVPlusTvMode = IsTVPlus
                                    ? new Tuple<AntennaMode, ServiceMode>(LiveTVUtil.GetTVPlusAntennaMode(serviceData), LiveTVUtil.GetTVPlusServiceMode(serviceData))
                                    : new Tuple<AntennaMode, ServiceMode>((AntennaMode)(-1) /* For unsetting */, (ServiceMode)(-1) /* For unsetting */);
                            }
                        }
                        break;

                    case "MBR_REQUEST":
                        // The source must parse to a non-negative SourceType, and it must map to a
                        // non-negative MBR index.
                        if (SetSourceTypeForExternalSource(data.source) == false)
                        {
                            FSLogger.ErrorC($"[{tileID}] Failed to parse source type {data.source}");
                            return false;
                        }

                        MbrIndex = LiveTVUtil.GetMbrActivityIndex(SourceType);
                        if (MbrIndex < 0)
                        {
                            FSLogger.ErrorC($"[{tileID}] Failed to get valid MbrIndex {FSLogger.GetEnumName(MbrIndex)}");
                            return false;
                        }

                        ActionType = ActionType.MbrRequest;
                        ActionData = data.action_play_url;
                        // For MBR the play URL itself is the channel number. When the subtitle is
                        // empty it must parse as an integer: "5" looks up channel 5, while text
                        // that is not a number throws into the handler below.
                        ChannelNumber = ActionData;
                        ChannelName = string.IsNullOrEmpty(data.subtitle)
                            ? LiveTVUtil.GetChannelNameBySLive(SourceType, int.Parse(ChannelNumber, NumberStyles.Any, CultureInfo.InvariantCulture))
                            : data.subtitle;
                        break;

                    case "HTTP_REQUEST":
                        if (SetSourceTypeForExternalSource(data.source) == false)
                        {
                            FSLogger.ErrorC($"[{tileID}] Failed to parse source type {data.source}");
                            return false;
                        }

                        MbrIndex = LiveTVUtil.GetMbrActivityIndex(SourceType);
                        if (MbrIndex < 0)
                        {
                            FSLogger.ErrorC($"[{tileID}] Failed to get valid MbrIndex {FSLogger.GetEnumName(MbrIndex)}");
                            return false;
                        }

                        ActionType = ActionType.HttpRequest;
                        ActionData = data.action_play_url;

                        // The channel number is the text after the last '/': "live/12" gives "12".
                        // A URL ending in '/' gives an empty number, which int.Parse rejects when
                        // the subtitle is empty.
                        string[] tokens = ActionData.Split('/');
                        if (tokens != null)
                        {
                            ChannelNumber = tokens[tokens.Length - 1];

                            ChannelName = string.IsNullOrEmpty(data.subtitle)
                                ? LiveTVUtil.GetChannelNameBySLive(SourceType, int.Parse(ChannelNumber, NumberStyles.Any, CultureInfo.InvariantCulture))
                                : data.subtitle;
                        }

                        break;

                    default:
                        FSLogger.ErrorC($"Invalid action type {data.action_type}");
                        break;
                }

                if (data.extension != null)
                {
                    // A missing display_from or display_until becomes 0; text that is not a number
                    // throws into the handler below.
                    DisplayFrom = ulong.Parse(data.extension.display_from ?? "0",
                        NumberStyles.Any, CultureInfo.InvariantCulture);
                    DisplayUntil = ulong.Parse(data.extension.display_until ?? "0",
                        NumberStyles.Any, CultureInfo.InvariantCulture);

                    TitleDisplayMode = data.extension.title_display_mode;
                    SubtitleDisplayMode = data.extension.subtitle_display_mode;
                }

                ContentDetail = data.content_detail;
                // The rating comes from content_detail's parental_rating when content_detail is
                // present, otherwise from extra_data's rating, otherwise it is null. Either source
                // must be JSON object text for JObject.Parse.
                if (ContentDetail != null) // TVONDEVICE
                {
                    var ratingJson = JObject.Parse(ContentDetail?.ToString());
                    contentRating = ratingJson["parental_rating"]?.ToString();
                    FSLogger.InfoC($"parental_rating: {ratingJson["parental_rating"]?.ToString()}");
                }
                else if (string.IsNullOrEmpty(data.extra_data) == false) // TVPLUS
                {
                    var ratingJson = JObject.Parse(data.extra_data);
                    contentRating = ratingJson["rating"]?.ToString();
                    FSLogger.InfoC($"extra.rating: {ratingJson["rating"]?.ToString()}");
                }
                else
                {
                    contentRating = null;
                }
            }
            catch (Exception e)
            {
                // tileID is saved around ClearData so the log line and later refreshes still name
                // the tile.
                var tmp = tileID;
                ClearData();
                tileID = tmp;
                FSLogger.ErrorC($"[{tileID}] Clear ");
                FSLogger.Error(e);
            }

            // Runs on both the success path and the caught-exception path.
            PrintPIGContent();

            return true;
        }

        // sourceType = "-1"  : Antenna, Cable
        // sourceType = null  : TunerRequest
        // sourceType = "Int" : MBR Request
        private bool SetSourceTypeForExternalSource(string sourceType)
        {
            // A null source falls back to the provider's current source type from SourceManager;
            // any other text is parsed as an integer and cast, so text that is not a number throws
            // to the caller.
            if (sourceType == null)
            {
                Tizen.TV.Service.CoBA.Common.SourceType providerSourceType;
                SourceManager.GetInstance().GetProviderSourceType(out providerSourceType);
                SourceType = providerSourceType;
            }
            else
            {
                SourceType = (SourceType)int.Parse(sourceType, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            // Valid only when non-negative: "-1" gives false.
            return (int)SourceType > -1;
        }

        /// <summary>
        /// Copied from the preview extension into the UI payload by RecommendedPIGElement;
        /// ClearData resets it to empty.
        /// </summary>
        public string TitleDisplayMode { get; private set; } = "";
        public string SubtitleDisplayMode { get; private set; } = "";

        /// <summary>
        /// Passed to the UI unchanged, and also the first place searched for a parental rating.
        /// </summary>
        public object ContentDetail = null; // For TVONDEVICE
        private string tileID = "";
        /// <summary>
        /// Read by UpdateRatingLock; null when the preview carries no rating.
        /// </summary>
        private string contentRating = null;
    }
}
