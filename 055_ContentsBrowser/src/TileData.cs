/*
 * Holds the data for one tile: a tracking id (PM_ID) and a TileData record whose nested
 * DetailData, ExtensionData and AdditionalDataForLock objects are built with empty or fixed
 * defaults. ParseTileKPIData later writes row and position fields into the detail object, and
 * CalculateAspectRatio picks a lock thumbnail icon and its size from the image's width-to-height
 * ratio. The TileBase constructor and finalizer raise and lower ViewModel.TileBaseCount, so that
 * counter tracks instances not yet finalized. SetTilePMID and SetLiveTVTilePMID build PM_ID by
 * joining their arguments with underscores.
 */
using System.Collections.Generic;

namespace ContentsBrowser
{

    /**
     * A class to represent common tile data
     */
    public class TileBase
        {
            /// <summary>
            /// Stays null until SetTilePMID or SetLiveTVTilePMID assigns it, because the
            /// constructor never sets it.
            /// </summary>
            public string PM_ID { get; set; }

        /**
         * A class to represent tile data
         */
            public class TileData
            {


                /**
                 * A class to represent DetailData
                 */
                public class DetailData
                {
                    /// <summary>
                    /// Almost every field here is a string, including ones that look numeric or
                    /// boolean such as year, season, is_installed and IsTVPlus. Only
                    /// extra_logo_count and metacritic_score are ints.
                    /// </summary>
                    public string season_info { get; set; }
                    public string year { get; set; }
                    public string genre { get; set; }
                    public string running_time { get; set; }
                    public string release_date { get; set; }
                    public string description { get; set; }
                    public string airtime { get; set; }
                    public string season { get; set; }
                    public string episode { get; set; }
                    public string parental_rating { get; set; }
                    public string price { get; set; }
                    public string license { get; set; }
                    /// <summary>
                    /// These two lists start empty rather than null, but the setters accept any
                    /// list, null included.
                    /// </summary>
                    public List<string> logo_icon_list { get; set; }
                    public List<string> app_name_list { get; set; }
                    public int extra_logo_count { get; set; }
                    public string content_title { get; set; }
                    public string hdr { get; set; }
                    public string content_description { get; set; }
                    public string contents_position { get; set; }
                    public string app_id { get; set; }
                    public string category_title { get; set; }
                    public string category_position { get; set; }
                    public string is_installed { get; set; }
                    public string is_bookmark_tile { get; set; }
                    public string program_id { get; set; }
                    public string program_title { get; set; }
                    public string track_id { get; set; }
                    public string row_id { get; set; }
                    public string row_identifier { get; set; }
                    public string IsTVPlus { get; set; }
                    public int metacritic_score { get; set; }

                    public string linkType { get; set; }
                    public string provider_id { get; set; }
                    public string service_id { get; set; }


                    /// <summary>
                    /// Each string starts as "" rather than null, so reads of an unset field return
                    /// an empty string. The flags is_bookmark_tile ("n") and IsTVPlus ("false") are
                    /// the only strings with non-empty defaults.
                    /// </summary>
                    public DetailData()
                    {
                        this.season_info = "";
                        this.year = "";
                        this.release_date = "";
                        this.genre = "";
                        this.description = "";
                        this.running_time = "";
                        this.airtime = "";
                        this.season = "";
                        this.episode = "";
                        this.parental_rating = "";
                        this.price = "";
                        this.license = "";
                        this.logo_icon_list = new List<string>();
                        this.app_name_list = new List<string>();
                        this.extra_logo_count = 0;
                        this.content_title = "";
                        this.hdr = "";
                        this.content_description = "";
                        this.contents_position = "";
                        this.app_id = "";
                        this.category_title = "";
                        this.category_position = "";
                        this.is_installed = "";
                        this.is_bookmark_tile = "n";
                        this.program_id = "";
                        this.program_title = "";
                        this.track_id = "";
                        this.row_id = "";
                        this.row_identifier = "";
                        this.IsTVPlus = "false";
                        this.metacritic_score = 0;
                        linkType = "";
                        provider_id = "";
                        service_id = "";
                }
                }


                /**
                 * A class to represent ExtensionData
                 */
                public class ExtensionData
                {
                    /// <summary>
                    /// is_lock is a real bool, while the similar-looking is_progress is a string
                    /// that starts empty.
                    /// </summary>
                    public bool is_lock { get; set; }
                    public string display_from { get; set; }
                    public string display_until { get; set; }
                    public string is_progress { get; set; }
                    public string action_type { get; set; }

                    public int svg_width { get; set; }
                    public int svg_height { get; set; }

                    public int duration { get; set; }
                    public int playback { get; set; }

                    public string appicon { get; set; }
                    public string title_display_mode { get; set; }

                    public string videoUrl { get; set; }
                    public string on_hover { get; set; }
                    public string audio_on { get; set; }
                    public string video_playback_noti_interval { get; set; }
                    public string hover_time { get; set; }

                    public string start_time { get; set; }
                    public string end_time { get; set; }
                    public string progress_start_time { get; set; }
                    public string progress_end_time { get; set; }

                    /// <summary>
                    /// Strings start empty and ints start at zero, so a freshly built ExtensionData
                    /// has no video, hover or time window values.
                    /// </summary>
                    public ExtensionData()
                    {
                        this.is_lock = false;
                        this.display_from = "";
                        this.display_until = "";
                        this.is_progress = "";
                        this.action_type = "";

                        this.svg_width = 0;
                        this.svg_height = 0;

                        this.duration = 0;
                        this.playback = 0;

                        this.appicon = "";
                        this.title_display_mode = "";

                        this.videoUrl = "";
                        this.on_hover = "";
                        this.audio_on = "";
                        this.video_playback_noti_interval = "";
                        this.hover_time = "";

                        this.start_time = "";
                        this.end_time = "";
                        this.progress_start_time = "";
                        this.progress_end_time = "";
                    }
                }

                /**
                 * A class to represent AdditionalDataForLock
                 */ 
                public class AdditionalDataForLock
                {
                    public string default_focused_icon { get; set; }
                    public string default_type { get; set; }
                    /// <summary>
                    /// Not assigned in the constructor, so it starts as false, the bool default.
                    /// </summary>
                    public bool is_youtube { get; set; }
                    public string lock_action_play_url { get; set; }
                    public string lock_extra_app_id { get; set; }
                    public string lock_focused_icon { get; set; }
                    /// <summary>
                    /// CalculateAspectRatio writes these as a small ratio pair: 16 and 9, 2 and 3,
                    /// or 1 and 1.
                    /// </summary>
                    public int lock_svg_width { get; set; }
                    public int lock_svg_height { get; set; }
                    public string unlock_action_play_url { get; set; }
                    public string unlock_extra_app_id { get; set; }
                    public string youtube_action_play_url { get; set; }
                    public string youtube_extra_app_id { get; set; }
                    public bool is_need_check_lock { get; set; }

                    public AdditionalDataForLock()
                    {
                        default_focused_icon = "";
                        default_type = "";
                        // The only field in this class whose default is true. Every other field
                        // starts empty, zero or false.
                        is_need_check_lock = true;
                        lock_action_play_url = "";
                        lock_extra_app_id = "";
                        lock_focused_icon = "";
                        lock_svg_width = 0;
                        lock_svg_height = 0;
                        unlock_action_play_url = "";
                        unlock_extra_app_id = "";
                        youtube_action_play_url = "";
                        youtube_extra_app_id = "";
                    }
                }

                /// <summary>
                /// Builds a tile with default values and creates all three nested objects.
                /// ParseTileKPIData and CalculateAspectRatio dereference those objects without
                /// checking for null.
                /// </summary>
                public TileData()
                {
                    this.age = "";
                    this.type = CommonDefines.TILE_TYPE_IMAGE_PREVIEW;
                    this.title = "";
                    this.subtitle = "";
                    this.description = "";
                    this.focused_icon = "";
                    this.action_type = "EXTRA_APP_LAUNCH";

                    // A 16 by 9 default makes the ratio in CalculateAspectRatio 1.78, so an
                    // unchanged tile gets the 16-9 lock icon.
                    this.image_width = 16;
                    this.image_height = 9;

                    this.extra_app_id = "";
                    this.action_play_url = "";

                    // -1 is the starting value; nothing in this file assigns source afterwards.
                    this.source = -1;

                deeplink_id = "";
                    this.content_detail = new DetailData();
                    this.extension = new ExtensionData();
                    this.additionalDataForLock = new AdditionalDataForLock();
                    this.playable = false;
                }

                public string age { get; set; }
                public string type { get; set; }
                public string title { get; set; }
                public string subtitle { get; set; }
                public string description { get; set; }
                public string focused_icon { get; set; }

                public int image_height { get; set; }
                public int image_width { get; set; }

                public string action_type { get; set; }

                public string extra_app_id { get; set; }
                public string action_play_url { get; set; }

                public string deeplink_id { get; set; }

                public int source { get; set; }
                public bool playable { get; set; }

                /// <summary>
                /// These setters accept replacement objects or null. A null here would make
                /// ParseTileKPIData or CalculateAspectRatio throw when they dereference it.
                /// </summary>
                public DetailData content_detail { get; set; }
                public ExtensionData extension { get; set; }
                public AdditionalDataForLock additionalDataForLock { get; set; }

                /// <summary>
                /// Parse Only kpi info of content details. 
                /// </summary>
                public void ParseTileKPIData(string title, string groupId, string rowIdentifier, string contentPosition,
                                      string categoryPosition, string trackId = "", string isTVPlus = "", string isBookmarkTile = "")
                {
                    // Copies the arguments straight into content_detail as given, with no checks
                    // or trimming.
                    this.content_detail.category_title = title;
                    this.content_detail.row_id = groupId;
                    this.content_detail.row_identifier = rowIdentifier;
                    this.content_detail.contents_position = contentPosition;
                    this.content_detail.category_position = categoryPosition;
                    this.content_detail.track_id = trackId;
                    // The optional parameters default to "", so a call that omits isTVPlus or
                    // isBookmarkTile replaces the constructor defaults "false" and "n" with empty
                    // strings.
                    this.content_detail.IsTVPlus = isTVPlus;
                this.content_detail.is_bookmark_tile = isBookmarkTile;
            }

                /// <summary>
                /// Calculate the aspect ratio.
                /// </summary>
                public  void CalculateAspectRatio()
                {
                    // Copies the current focused_icon as it is at call time, so focused_icon
                    // should be set before this method runs.
                    this.additionalDataForLock.default_focused_icon = this.focused_icon;

                    // Multiplying by 1.0 forces floating-point division. For example, 16 and 9
                    // give 1.78, and 2 and 3 give 0.67. A zero height does not throw: it gives
                    // positive infinity for a positive width, which takes the 16-9 branch. If
                    // width is also zero it gives NaN, which fails both comparisons and takes the
                    // 1-1 branch.
                    double ratio = image_width * 1.0 / image_height;

                    // Ratios above 1.1 count as wide, so 4:3 (1.33) also gets the 16-9 icon.
                    // Ratios from 0.9 to 1.1 inclusive fall through to the square case.
                    if (ratio > 1.1)
                    {
                        this.additionalDataForLock.lock_focused_icon = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_content_thumbnail_lock_16-9"];
                        this.additionalDataForLock.lock_svg_width = 16;
                        this.additionalDataForLock.lock_svg_height = 9;
                    }
                    else if (ratio < 0.9)
                    {
                    // Tall images below 0.9, such as 2:3 posters at 0.67, get the 2-3 lock icon
                    // and a 2 by 3 size.
                    this.additionalDataForLock.lock_focused_icon = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_content_thumbnail_lock_2-3"];
                    this.additionalDataForLock.lock_svg_width = 2;
                        this.additionalDataForLock.lock_svg_height = 3;
                    }
                    else
                    {
                    // Ratios from 0.9 to 1.1, such as 1:1, end here with the 1-1 icon and a 1 by 1
                    // size.
                    this.additionalDataForLock.lock_focused_icon = CBResourceUtil.HomeIconResourceDictionary["home_i_icon_content_thumbnail_lock_1-1"];
                    this.additionalDataForLock.lock_svg_width = 1;
                    this.additionalDataForLock.lock_svg_height = 1;
                }
                }
            }

        private TileData tileData;
        /// <summary>
        /// The setter stores the given reference itself, null included. Later writes through that
        /// object change the caller's instance too.
        /// </summary>
        public TileData Data
        {
            get { return tileData; }
            set
            {
                tileData = value;
            }
        }

        public TileBase()
        {
            // The counter rises once for each construction and falls only in the finalizer, so it
            // counts TileBase objects that have not yet been finalized.
            ViewModel.TileBaseCount++;
            tileData = new TileData();
            
        }
        ~TileBase()
        {
            // Runs on the finalizer thread at a time chosen by the garbage collector, so the count
            // drops some time after the last reference is gone.
            ViewModel.TileBaseCount--;
            tileData = null;
        }

        public void SetTilePMID(string groupId, string sectionIdex, string tileIndex, string programId, string lineupId)
        {
            // The id joins six parts with underscores. For example, groupId "g", sectionIdex "1",
            // tileIndex "2", programId "p" and lineupId "l" give PM_TILE followed by "_g_1_2_p_l".
            // A null argument becomes an empty string in C# concatenation, which leaves two
            // underscores side by side.
            PM_ID = CommonDefines.PM_TILE + "_" + groupId + "_" + sectionIdex + "_" + tileIndex + "_" + programId + "_" + lineupId; 
        }

        public void SetLiveTVTilePMID(string groupId, string programId, string lineupId, string info)
        {
            // Unlike SetTilePMID, this omits the section and tile indexes and appends info last,
            // giving PM_TILE plus "_groupId_programId_lineupId_info".
            PM_ID = CommonDefines.PM_TILE + "_" + groupId + "_" + programId + "_" + lineupId + "_" +info;
        }

        }
}
