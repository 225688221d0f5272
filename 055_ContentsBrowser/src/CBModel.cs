 /*
  * Builds a display model for one content item from its JSON. ParseData copies the top-level
  * fields, the first provider's fields (chosen by its type), and the content_detail and
  * content_config subfields into a ModelData record, and the read-only properties expose those
  * fields. Numbers are read with int.TryParse, so missing or malformed numbers become 0, while
  * unassigned strings keep the ModelData defaults of "" or "-1". License turns known license words
  * into localized resource text when read, and License and End can also fall back to a private
  * string dictionary. An exception during parsing is logged, and the fields set before it are
  * kept.
  */
 using System;
 using System.Collections.Generic;
 using System.ComponentModel;
 using System.Dynamic;
 using System.Globalization;
 using System.Linq;
 using System.Text.Json;
 using Tizen.TV.Service.CoBA.BPIWrapper;
 using Tizen.TV.Service.CoBA.Common;
 using ContentsBrowser.Common;
 using SourceListInfo = System.Collections.Generic.List<Tizen.TV.Service.CoBA.BPIWrapper.ChannelMgr.Channel>;

 namespace ContentsBrowser
 {
    public class CBModel : ModelBase
    {
        /// <summary>
        /// Every property reads this record.
        /// </summary>
        private ModelData modelData;
        /// <summary>
        /// Receives the data passed to ParseData only while it is null. Because the constructor
        /// assigns a new element here, that happens only after Clear.
        /// </summary>
        private SafeJsonElement jsonData;
        /// <summary>
        /// Fallback source for License and End, consulted only while the parsed value is still at
        /// its default.
        /// </summary>
        private Dictionary<string, string> dictionary;

        #region Public Functions
        /// <summary>
        /// Passes no key list to ModelBase, so the base list is null.
        /// </summary>
        public CBModel() : base()
        {
            this.modelData = new ModelData();
            this.jsonData = new SafeJsonElement();
            this.dictionary = new Dictionary<string, string>();
        }

        public override void Clear()
        {
            // Unlike CBColleciton.Clear, this sets modelData to null instead of giving it a fresh
            // ModelData.
            this.modelData = null;
            this.jsonData = null;
            this.dictionary.Clear();
        }

        #endregion
        /// <summary>
        /// Plain properties like this one return the ModelData field as ParseData left it, or the
        /// ModelData default if ParseData never assigned it.
        /// </summary>
        public string Track_id
        {
            get { return modelData.track_id; }
        }

        public string Episode_number
        {
            get { return modelData.episode_number; }
        }

        public string Number_of_episodes
        {
            get { return modelData.number_of_episodes; }
        }

        public string Season_number
        {
            get { return modelData.season_number; }
        }

        public string Number_of_seasons
        {
            get { return modelData.number_of_seasons; }
        }

        public string Parental_rating
        {
            get { return modelData.parental_rating; }
        }

        /// <summary>
        /// Fills license from the dictionary while it is still empty. It then maps known license
        /// words, compared ignoring case, to localized resource strings; for example "rent" becomes
        /// the COM_TV_SID_RENT text. Any other value is returned unchanged.
        /// </summary>
        public string License
        {
            get
            {
                if (this.modelData.license == "" && dictionary.ContainsKey("license"))
                {
                    this.modelData.license = this.dictionary["license"];
                }
                // The translated text is written back into modelData, so later reads start from
                // the localized string rather than the English word.
                if (modelData.license.Equals("Free with subscription", StringComparison.OrdinalIgnoreCase))
                {
                    modelData.license = CBTextResources.Resources.COM_SID_FREE_SUBSCRIPTION;
                }
                else if (modelData.license.Equals("Free", StringComparison.OrdinalIgnoreCase))
                {
                    modelData.license = CBTextResources.Resources.SID_FREE_M_FREE;
                }
                else if (modelData.license.Equals("Rent", StringComparison.OrdinalIgnoreCase))
                {
                    modelData.license = CBTextResources.Resources.COM_TV_SID_RENT;
                }
                else if (modelData.license.Equals("Purchase", StringComparison.OrdinalIgnoreCase))
                {
                    modelData.license = CBTextResources.Resources.COM_TV_SID_PURCHASE;
                }
                else if (modelData.license.Equals("Buy", StringComparison.OrdinalIgnoreCase))
                {
                    modelData.license = CBTextResources.Resources.COM_SID_BUY;
                }
                else if (modelData.license.Equals("Authentication", StringComparison.OrdinalIgnoreCase))
                {
                    modelData.license = CBTextResources.Resources.TV_SID_UG_CCAPR_AUTHENTICATION_WHATCH_AFTER_SIGN_IN;
                }

                return this.modelData.license;
            }
        }
        public string Program_id
        {
            get { return modelData.program_id; }
        }

        public string App_id
        {
            get { return modelData.app_id; }
        }

        public string Group_tag
        {
            get { return modelData.group_tag; }
        }

        public string Content_title
        {
            get { return modelData.content_title; }
        }

        /// <summary>
        /// 0 when duration was missing or did not parse as an integer.
        /// </summary>
        public int Duration
        {
            get { return modelData.duration; }
        }

        public int Playback
        {
            get { return modelData.playback; }
        }

        public string Content_id
        {
            get { return modelData.content_id; }
        }

        public string Rate
        {
            get { return modelData.rate; }
        }

        public string Channel_name
        {
            get { return modelData.channel_name; }
        }

        public string Video_id
        {
            get { return modelData.video_id; }
        }

        public string Payload
        {
            get { return modelData.payload; }
        }

        public string Preferred_action
        {
            get { return modelData.preferred_action; }
        }

        public string Action_play_url
        {
            get { return modelData.action_play_url; }
        }

        /// <summary>
        /// Raw trailers element from content_detail. Null if ParseData never set it.
        /// </summary>
        public SafeJsonElement TrailerData
        {
            get { return modelData.trailers; }
        }

        public string Title
        {
            get
            {
                return modelData.title;
            }
        }

        public string Show_title
        {
            get
            {
                return modelData.show_title;
            }
        }

        public string Type
        {
            get
            {
                return modelData.type;
            }
        }

        public string Release_date
        {
            get
            {
                return modelData.release_date;
            }
        }

        public string Release
        {
            get
            {
                return modelData.release;
            }
        }

        /// <summary>
        /// Virtual_channel, Source_id, Channel_name and ChannelID are filled only when the first
        /// provider's type is LIVETV.
        /// </summary>
        public string Virtual_channel
        {
            get { return modelData.virtual_channel; }
        }

        public string App_icon
        {
            get { return modelData.app_icon; }
        }

        public string Source_id
        {
            get { return modelData.source_id; }
        }

        public string Running_time
        {
            get { return modelData.running_time; }
        }

        /// <summary>
        /// Keeps the "-1" default unless the first provider's type is LIVETV, LIVEOTT, OTT or
        /// TVPLUS, whose branch assigns it.
        /// </summary>
        public string Start
        {
            get
            {
                return modelData.start;
            }
        }

        public string End
        {
            get
            {
                // "-1" is the not-set marker. Only then, and only if the dictionary holds a
                // non-empty "end", is the dictionary value taken and cached.
                if ((this.modelData.end == (-1).ToString()) && dictionary.ContainsKey("end") && dictionary["end"] != "")
                {
                    this.modelData.end = this.dictionary["end"];
                }
                return this.modelData.end;
            }
        }

        /// <summary>
        /// Display_Until and DisplayFrom default to "-1" and come from the top-level display_until
        /// and display_from keys.
        /// </summary>
        public string Display_Until
        {
            get
            {
                return modelData.display_until;
            }
        }

        public string DisplayFrom
        {
            get
            {
                return modelData.display_from;
            }
        }

        public string Group_title
        {
            get
            {
                return modelData.group_title;
            }
        }

        public string Rel_id
        {
            get { return modelData.rel_id; }
        }

        public string Group_id
        {
            get { return modelData.group_id; }
        }

        public string Group_type
        {
            get { return modelData.group_type; }
        }

        /// <summary>
        /// Provider_id and Service_id are set only when the first provider's type is TVPLUS.
        /// </summary>
        public string Provider_id
        {
            get { return modelData.provider_id; }
        }

        public string Service_id
        {
            get { return modelData.service_id; }
        }

        public string Group_desc
        {
            get { return modelData.group_desc; }
        }

        public string Image_url
        {
            get { return modelData.image_url; }
        }

        public string Gog_image_url
        {
            get { return modelData.gog_image_url; }
        }

        public string Livetv
        {
            get { return modelData.livetv; }
        }

        /// <summary>
        /// 0 when image_height was missing or not an integer, and the same rule applies to
        /// Image_width and Popularity.
        /// </summary>
        public int Image_height
        {
            get { return modelData.image_height; }
        }

        public int Image_width
        {
            get { return modelData.image_width; }
        }

        public string Expiry
        {
            get { return modelData.expiry; }
        }

        public string Quality
        {
            get { return modelData.quality; }
        }

        public int Popularity
        {
            get { return modelData.popularity; }
        }

        /// <summary>
        /// Comes from content_detail.providers_summary and stays null by default.
        /// </summary>
        public SafeJsonElement List_of_apps
        {
            get { return modelData.list_of_apps; }
        }

        /// <summary>
        /// Set only when the first provider's type is LIVEOTT or OTT.
        /// </summary>
        public string DeeplinkID
        {
            get { return modelData.deeplink_id; }
        }

        public string ChannelID
        {
            get { return modelData.channel_id; }
        }

        /// <summary>
        /// 0 when providers_summary.remaining_count is missing or not an integer.
        /// </summary>
        public int RemainingCount
        {
            get { return modelData.remaining_count; }
        }

        #region Parse data
        /// <summary>
        /// Fills modelData in a fixed order: top-level fields, first provider, content_detail,
        /// content_config, providers_summary, the display window, then fallbacks. Since all of it
        /// sits in one try block, an exception at any step skips the remaining steps. The earlier
        /// fields stay set, later ones keep their defaults, and the error is logged at Info level.
        /// </summary>
        public override void ParseData(SafeJsonElement data)
        {
            try
            {
                if (jsonData == null)
                {
                    jsonData = data;
                }

                if (data != null)
                {
                    // The top-level app_id is assigned first so that a LIVEOTT or OTT provider
                    // below can overwrite it.
                    modelData.app_id = (string)data["app_id"];
                    modelData.app_icon = (string)data["app_icon"];
                    modelData.content_id = (string)data["content_id"];
                    modelData.content_title = (string)data["content_title"];
                    modelData.release = (string)data["release"];
                    modelData.rate = (string)data["rate"];
                    // TryParse with NumberStyles.Any and the invariant culture accepts forms such
                    // as " 1,200 " as 1200 and "12.0" as 12. On failure it writes 0 into the
                    // field.
                    int.TryParse((string)data["playback"], NumberStyles.Any, CultureInfo.InvariantCulture, out modelData.playback);
                    int.TryParse((string)data["duration"], NumberStyles.Any, CultureInfo.InvariantCulture, out modelData.duration);
                    modelData.expiry = (string)data["expiry"];
                    modelData.payload = (string)data["payload"];
                    modelData.gog_image_url = (string)data["gog_image_url"];
                    modelData.group_desc = (string)data["group_desc"];
                    modelData.group_id = (string)data["group_id"];
                    modelData.group_title = (string)data["group_title"];
                    modelData.group_type = (string)data["group_type"];
                    modelData.rel_id = (string)data["rel_id"];

                    // The ?. makes a null providers element count as no providers, which skips the
                    // provider block. Only the first provider is ever read.
                    if(data["content_detail"]["providers"]?.Count > 0)
                    {
                        string provider_type = (string)data["content_detail"]["providers"][0]["type"];
                        // The type comparison ignores case, so "livetv" also selects this branch.
                        // An unknown type leaves every provider field at its default.
                        if (provider_type.Equals("LIVETV", StringComparison.OrdinalIgnoreCase))
                        {
                            modelData.channel_id = (string)data["content_detail"]["providers"][0]["livetv"]["channel_id"];
                            modelData.source_id = (string)data["content_detail"]["providers"][0]["livetv"]["source_id"];
                            modelData.virtual_channel = (string)data["content_detail"]["providers"][0]["livetv"]["virtual_channel"];
                            modelData.channel_name = (string)data["content_detail"]["providers"][0]["livetv"]["channel_name"];
                            modelData.start = (string)data["content_detail"]["providers"][0]["livetv"]["start"];
                            modelData.end = (string)data["content_detail"]["providers"][0]["livetv"]["end"];
                        }
                        else if (provider_type.Equals("LIVEOTT", StringComparison.OrdinalIgnoreCase))
                        {
                            // Replaces the top-level app_id with the provider's own app_id.
                            modelData.app_id = (string)data["content_detail"]["providers"][0]["liveott"]["app_id"];
                            modelData.deeplink_id = (string)data["content_detail"]["providers"][0]["liveott"]["deeplink_id"];
                            modelData.license = (string)data["content_detail"]["providers"][0]["liveott"]["license"];
                            modelData.quality = (string)data["content_detail"]["providers"][0]["liveott"]["quality"];
                            modelData.start = (string)data["content_detail"]["providers"][0]["liveott"]["start"];
                            modelData.end = (string)data["content_detail"]["providers"][0]["liveott"]["end"];
                        }
                        else if (provider_type.Equals("OTT", StringComparison.OrdinalIgnoreCase))
                        {
                            modelData.app_id = (string)data["content_detail"]["providers"][0]["ott"]["app_id"];
                            modelData.deeplink_id = (string)data["content_detail"]["providers"][0]["ott"]["deeplink_id"];
                            modelData.license = (string)data["content_detail"]["providers"][0]["ott"]["license"];
                            modelData.quality = (string)data["content_detail"]["providers"][0]["ott"]["quality"];
                            modelData.start = (string)data["content_detail"]["providers"][0]["ott"]["start"];
                            modelData.end = (string)data["content_detail"]["providers"][0]["ott"]["end"];
                        }
                        else if (provider_type.Equals("TVPLUS", StringComparison.OrdinalIgnoreCase))
                        {
                            modelData.provider_id = (string)data["content_detail"]["providers"][0]["tvplus"]["provider_id"];
                            modelData.service_id = (string)data["content_detail"]["providers"][0]["tvplus"]["service_id"];
                            modelData.start = (string)data["content_detail"]["providers"][0]["tvplus"]["start"];
                            modelData.end = (string)data["content_detail"]["providers"][0]["tvplus"]["end"];
                        }
                    }

                    modelData.title = (string)data["content_detail"]["title"];
                    modelData.show_title = (string)data["content_detail"]["show_title"];
                    modelData.type = (string)data["content_detail"]["type"];
                    modelData.program_id = (string)data["content_detail"]["program_id"];
                    modelData.image_url = (string)data["content_detail"]["image_url"];
                    int.TryParse((string)data["content_detail"]["image_width"], NumberStyles.Any, CultureInfo.InvariantCulture, out modelData.image_width);
                    int.TryParse((string)data["content_detail"]["image_height"], NumberStyles.Any, CultureInfo.InvariantCulture, out modelData.image_height);
                    modelData.number_of_episodes = (string)data["content_detail"]["number_of_episodes"];
                    modelData.number_of_seasons = (string)data["content_detail"]["number_of_seasons"];
                    modelData.parental_rating = (string)data["content_detail"]["parental_rating"];
                    int.TryParse((string)data["content_detail"]["popularity"], NumberStyles.Any, CultureInfo.InvariantCulture, out modelData.popularity);
                    modelData.release_date = (string)data["content_detail"]["release_date"];
                    modelData.running_time = (string)data["content_detail"]["running_time"];
                    modelData.season_number = (string)data["content_detail"]["season_number"];
                    modelData.episode_number = (string)data["content_detail"]["episode_number"];
                    // trailers and, below, list_of_apps keep the raw JSON elements rather than
                    // strings.
                    modelData.trailers = data["content_detail"]["trailers"];

                    // track_id and preferred_action come from content_config, a sibling of
                    // content_detail.
                    modelData.track_id = (string)data["content_config"]["track_id"];
                    modelData.preferred_action = (string)data["content_config"]["preferred_action"];

                    modelData.list_of_apps = data["content_detail"]["providers_summary"]["list_of_apps"];
                    int.TryParse((string)data["content_detail"]["providers_summary"]["remaining_count"], NumberStyles.Any, CultureInfo.InvariantCulture, out modelData.remaining_count);

                    modelData.display_from = (string)data["display_from"];
                    modelData.display_until = (string)data["display_until"];

                    // content_detail.image_url takes priority. The top-level image_url is used
                    // only when it is null or empty.
                    if (string.IsNullOrEmpty(modelData.image_url))
                    {
                        modelData.image_url = (string)data["image_url"];
                    }

                    // The top-level title is a fallback only when content_detail gives neither a
                    // title nor a show_title. A show_title alone is enough to leave title as it
                    // is.
                    if (string.IsNullOrEmpty(modelData.title) && string.IsNullOrEmpty(modelData.show_title))
                    {
                        modelData.title = (string)data["title"];
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Info($"[CBHome] error is: {e.Message}");
            }
        }
        #endregion
    }

    /// <summary>
    /// Flat record of every field a CBModel can expose. The values are public fields rather than
    /// properties so that int.TryParse can write into them through out.
    /// </summary>
    public class ModelData
    {
        public string action_play_url;
        public string app_icon;
        public string app_id;
        public string channel_name;
        public string content_id;
        public string content_title;
        public int duration;
        public string end;
        public string episode_number;
        public string expiry;
        public string extra;
        public string gog_image_url;
        public string group_desc;
        public string group_id;
        public string group_tag;
        public string group_title;
        public string group_type;
        public int image_height;
        public string image_url;
        public int image_width;
        public string license;
        public string livetv;
        public string number_of_episodes;
        public string number_of_seasons;
        public string parental_rating;
        public string payload;
        public int playback;
        public string preferred_action;
        public string program_id;
        public string provider_id;
        public string provider_image_url;
        public string quality;
        public string rate;
        public string release_date;
        public string rel_id;
        public string running_time;
        public string season_number;
        public string service_id;
        public string show_title;
        public string source_id;
        public string start;
        public string title;
        public string track_id;
        public string trailer_url;
        public string type;
        public string video_id;
        public string virtual_channel;
        public string display_from;
        public string display_until;
        public string release;
        public int popularity;
        public SafeJsonElement list_of_apps;
        public SafeJsonElement trailers;
        public string deeplink_id;
        public string channel_id;
        public int remaining_count;

        /// <summary>
        /// Strings start as "", numbers as 0 and elements as null. start, end, display_from and
        /// display_until start as "-1", which End checks as its not-set marker.
        /// </summary>
        public ModelData()
        {
            action_play_url = "";
            app_icon = "";
            app_id = "";
            channel_name = "";
            content_id = "";
            content_title = "";
            duration = 0;
            end = (-1).ToString();
            episode_number = "";
            expiry = "";
            extra = "";
            gog_image_url = "";
            group_desc = "";
            group_id = "";
            group_tag = "";
            group_title = "";
            group_type = "";
            image_height = 0;
            image_url = "";
            image_width = 0;
            license = "";
            livetv = "";
            number_of_episodes = "";
            number_of_seasons = "";
            parental_rating = "";
            payload = "";
            playback = 0;
            preferred_action = "";
            program_id = "";
            provider_id = "";
            provider_image_url = "";
            quality = "";
            rate = "";
            release_date = "";
            rel_id = "";
            running_time = "";
            season_number = "";
            service_id = "";
            show_title = "";
            source_id = "";
            start = (-1).ToString();
            title = "";
            track_id = "";
            trailer_url = "";
            type = "";
            video_id = "";
            virtual_channel = "";
            display_from = (-1).ToString();
            display_until = (-1).ToString();
            release = "";
            popularity = 0;
            list_of_apps = null;
            trailers = null;
            deeplink_id = "";
            channel_id = "";
            remaining_count = 0;
        }
    }
 }
