/*
 * Downloads a JSON recommendation feed over HTTP, turns each entry into a preview tile and stores
 * the result in the content database under the livetv_tvkey profile. Main runs
 * InjectionRecommendData, which calls DownLaodData, then Parse_RecommendData, then
 * ContentDBAPI.SetPreviewMetadata, passing strings from one step to the next.
 * TVKeyRecommendationElement holds one feed entry as plain strings. For each entry,
 * t_ConverActionDataFromtriplet looks up the matching channel in the TV service database. Only
 * entries whose channel is found become tiles. A finish notification is sent at the end whether or
 * not any step failed.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.ContentService;

namespace TVKeyRecommendDownloader
{
    //same as src/tvkeylive/jsoncpp/TVKeyElement.h
    public class TVKeyRecommendationElement
    {
        /// <summary>
        /// Every field holds the raw text of a JSON value, numbers included, and is never null
        /// because the constructor sets each one to an empty string.
        /// </summary>
        public string str_title { get; set; }
        public string start { get; set; }
        public string end { get; set; }
        public string image_url { get; set; }
        public string popularity { get; set; }
        public string channel_logo { get; set; }
        public string onid { get; set; }
        public string tsid { get; set; }
        public string sid { get; set; }
        public string resolution { get; set; }
        public string width { get; set; }
        public string height { get; set; }
        public string position { get; set; }

        /// <summary>
        /// The constructor is private, so FromJson is the only way to build an element, and a
        /// missing key there simply leaves "" in place.
        /// </summary>
        private TVKeyRecommendationElement()
        {
            str_title = "";
            start = "";
            end = "";
            image_url = "";
            popularity = "";
            channel_logo = "";
            onid = "";
            tsid = "";
            sid = "";
            resolution = "";
            width = "";
            height = "";
            position = "";
        }

        /// <summary>
        /// Always assigns outRecommendation before the try, so callers get an object even when
        /// false is returned. On an exception the element may be only partly filled.
        /// </summary>
        internal static bool FromJson(JObject inJObject, out TVKeyRecommendationElement outRecommendation)
        {
            outRecommendation = new TVKeyRecommendationElement();
            try
            {
                // Each key is read independently. A key that is absent, null, an empty string, an
                // empty array or an empty object is skipped by IsNullOrEmpty and keeps "". For
                // example {"title":"News","sid":1025} fills str_title with "News" and sid with
                // "1025" and leaves the rest empty.
                JToken token;
                token = inJObject["title"];
                if (!IsNullOrEmpty(ref token))
                {
                    outRecommendation.str_title = token.ToString();
                }
                token = inJObject["start"];
                if (!IsNullOrEmpty(ref token))
                {
                    outRecommendation.start = token.ToString();
                }
                token = inJObject["end"];
                if (!IsNullOrEmpty(ref token))
                {
                    outRecommendation.end = token.ToString();
                }
                token = inJObject["image_url"];
                if (!IsNullOrEmpty(ref token))
                {
                    outRecommendation.image_url = token.ToString();
                }
                token = inJObject["popularity"];
                if (!IsNullOrEmpty(ref token))
                {
                    outRecommendation.popularity = token.ToString();
                }
                token = inJObject["channel_logo"];
                if (!IsNullOrEmpty(ref token))
                {
                    outRecommendation.channel_logo = token.ToString();
                }
                token = inJObject["onid"];
                if (!IsNullOrEmpty(ref token))
                {
                    outRecommendation.onid = token.ToString();
                }
                token = inJObject["tsid"];
                if (!IsNullOrEmpty(ref token))
                {
                    outRecommendation.tsid = token.ToString();
                }
                token = inJObject["sid"];
                if (!IsNullOrEmpty(ref token))
                {
                    outRecommendation.sid = token.ToString();
                }
                token = inJObject["resolution"];
                if (!IsNullOrEmpty(ref token))
                {
                    outRecommendation.resolution = token.ToString();
                }
                // The JSON keys image_width and image_height map to the width and height fields.
                // Parse_RecommendData later parses these as integers.
                token = inJObject["image_width"];
                if (!IsNullOrEmpty(ref token))
                {
                    outRecommendation.width = token.ToString();
                }
                token = inJObject["image_height"];
                if (!IsNullOrEmpty(ref token))
                {
                    outRecommendation.height = token.ToString();
                }
                token = inJObject["position"];
                if (!IsNullOrEmpty(ref token))
                {
                    outRecommendation.position = token.ToString();
                }
            }
            catch (Exception e)
            {
                // The full exception text, including its stack trace, goes to the fatal log before
                // false is returned.
                string tagStr = string.Format("Exception : {0}", e);
                Tizen.Log.Fatal("tvkeyrecommend", tagStr);
                return false;
            }
            // Returns true even when no key matched, because an element with all fields empty is
            // still a valid result here.
            return true;
        }

        //same as src/tvkeyrecommend/jsoncpp/JsonObjectUtil.cpp
        internal static bool IsNullOrEmpty(ref JToken token)
        {
            // A number, boolean or non-empty string counts as present. Zero is not empty, so
            // "sid":0 yields "0". The ref parameter is only read here.
            return (token == null) ||
                   (token.Type == JTokenType.Array && !token.HasValues) ||
                   (token.Type == JTokenType.Object && !token.HasValues) ||
                   (token.Type == JTokenType.String && token.ToString() == String.Empty) ||
                   (token.Type == JTokenType.Null);
        }
    }

    /// <summary>
    /// Runs as a Tizen service application, but Main drives the download directly rather than
    /// through the lifecycle callbacks below. Those callbacks only log and defer to the base class.
    /// </summary>
    public class Program : ServiceApplication
    {
        //same as src/tvkeyrecommend/utils/TVKeyRecommendUtil.h
        protected override void OnCreate()
        {
            Tizen.Log.Fatal("tvkeyrecommend", "OnCreate");
            base.OnCreate();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            Tizen.Log.Fatal("tvkeyrecommend", "OnAppControlReceived");
            base.OnAppControlReceived(e);
            /* If app is Relaunched, it will be called now */
        }

        protected override void OnTerminate()
        {
            Tizen.Log.Fatal("tvkeyrecommend", "OnTerminate");
            base.OnTerminate();
        }

        /// <summary>
        /// The Program instance is used only as a holder for the instance methods and is disposed
        /// right after the single download-and-store pass.
        /// </summary>
        static void Main(string[] args)
        {
            Tizen.Log.Fatal("tvkeyrecommend", "Running TVKeyRecommendDownloader");
            try
            {
                // Exceptions escaping InjectionRecommendData are logged by message only, and the
                // finally block still runs afterwards.
                Program app = new Program();
                app.InjectionRecommendData();
                app.Dispose();
            }
            catch (Exception e)
            {
                Tizen.Log.Fatal("tvkeyrecommend", "Fail to Run : " + e.Message);
            }
            //Send finish event regardless of success or failure of recommendation updating
            finally
            {
                // The finish notice carries a fixed application id. If the LiveTV API instance
                // cannot be obtained, the failure is only logged.
                Tizen.TV.Broadcast.Hybridcast.Live.ILive api = Tizen.TV.Broadcast.Hybridcast.HybridcastAPIFactory.GetLiveAPI();
                if (null != api)
                {
                    api.NotifyPreviewDownloaderFinish("com.quavilor.tv.tvkey-preview");
                    Tizen.Log.Fatal("tvkeyrecommend", "Sent finish event");
                }
                else
                {
                    Tizen.Log.Fatal("tvkeyrecommend", "Failed to send finish event : unable to get LiveTV API instance");
                }
            }
        }

        //same as src/tvkeyrecommend/utils/DownLoaderUtil.cpp
        private void InjectionRecommendData()
        {
            // The three steps run strictly in order and communicate only through the two strings.
            // A failed download leaves dataChunk empty. A failed or rejected parse leaves
            // json_data null, and that value is still passed to SetPreviewMetadata.
            string profilePath = "livetv_tvkey";
            string dataChunk;
            string json_data;

            //Request JSON-formatted recommendation data
            DownLaodData(out dataChunk);

            //Convert into a format which is readable at preview DB
            Parse_RecommendData(dataChunk, out json_data);

            //Add recommendation data into livetv_db through preview DB
            ContentDBAPI.SetPreviewMetadata(json_data, profilePath);
        }

        /// <summary>
        /// Blocks the calling thread until the asynchronous request completes. Any error, including
        /// the AggregateException thrown by Wait, is logged and leaves dataChunk as "".
        /// </summary>
        private void DownLaodData(out string dataChunk)
        {
            dataChunk = "";
            try
            {
                // Wait followed by Result makes the download synchronous, which Main needs because
                // it is not async.
                Task<string> task = RequestDataChunk();
                task.Wait();
                dataChunk = task.Result;
            }
            catch (Exception e)
            {
                Tizen.Log.Fatal("tvkeyrecommend", "Fail to DownLaodData : " + e.Message);
            }
        }

        /// <summary>
        /// The endpoint and proxy are read from vconf keys, and an empty value falls back to a
        /// built-in default. The whole response body is returned as one string.
        /// </summary>
        private static async Task<string> RequestDataChunk()
        {
            string url = Tizen.TV.System.Vconf.GetString("db/tvkeyrecommend/url");
            if (url == "")
                url = "http://files.recommend.example/ERS/data/tvkeyrecommend/rsp_tvkeyrecommend_com.sec.android.widgetapp.ap.hero.accuweather-apac-us.json";
            string profilePath = "livetv_tvkey";

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.UseDefaultCredentials = false;
            string proxyAddress = Tizen.TV.System.Vconf.GetString("db/tvkeyrecommend/proxy");
            if (proxyAddress == "")
                proxyAddress = "http://203.0.113.118:8080/";
            // The second argument sets BypassOnLocal, so local addresses are fetched without going
            // through the proxy.
            IWebProxy proxy = new WebProxy(proxyAddress, true);      //tizen test
            webRequest.Proxy = proxy;
            webRequest.PreAuthenticate = true;
            webRequest.Credentials = CredentialCache.DefaultCredentials;
            webRequest.ContentType = "application/json";

            webRequest.Method = "GET";
            // A non-success HTTP status or network error throws from here and ends up in
            // DownLaodData's catch.
            WebResponse response = await webRequest.GetResponseAsync();

            System.IO.StreamReader sr = new System.IO.StreamReader(response.GetResponseStream());
            string dataChunk = sr.ReadToEnd();

            Tizen.Log.Fatal("tvkeyrecommend", "Entered RequestDataChunk");
            return dataChunk;
        }

        /// <summary>
        /// Maps width divided by height onto the nearest bucket at or above it. For example,
        /// 200x400 gives 0.5 and "2by3", 1000x800 gives 1.25 and "4by3", and 1920x1080 gives about
        /// 1.78 and "16by9".
        /// </summary>
        private void t_CalcurateImageRatio(int width, int height, out string outData)
        {
            outData = "1by1";

            // A zero height would divide by zero, so it keeps the default "1by1".
            if (0 == height)
                return;
            float ratio = (float)width / (float)height;

            if (ratio <= (2.0f / 3.0f))
                outData = "2by3";
            else if (ratio <= 1.0f)
                outData = "1by1";
            else if (ratio <= (4.0f / 3.0f))
                outData = "4by3";
            else
                outData = "16by9";
        }

        //same as src/tvkeyrecommend/utils/DownLoaderUtil.cpp
        private void Parse_RecommendData(string inData, out string json_string_for_previewdb)
        {
            // Stays null whenever the status is not ok or any exception escapes below, so a caller
            // can tell that no output was produced.
            json_string_for_previewdb = null;
            try
            {
                // The expected shape is {"rsp":{"stat":"ok","data":[...]}}. If rsp or stat is
                // missing, the indexer returns null and the resulting exception is caught by the
                // outer catch.
                JObject objInput = JObject.Parse(inData);
                string stat = objInput["rsp"]["stat"].ToString();
                // check rsp.stat is "ok" :
                if ("ok" != stat)
                {
                    Tizen.Log.Fatal("tvkeyrecommend", "return stat is not OK");
                    return;
                }

                // Put formatted data into the "recommendation" list.
                List<TVKeyRecommendationElement> recommendation = new List<TVKeyRecommendationElement>();

                // The data value is serialized and re-parsed, so a data value that is not an array
                // throws and aborts the whole parse.
                JArray items = JArray.Parse(objInput["rsp"]["data"].ToString());
                // The cast to JObject happens in the foreach itself, outside the inner try. A
                // non-object element in data therefore ends the whole parse through the outer
                // catch.
                foreach (JObject item in items)
                {
                    try
                    {
                        // The boolean result of FromJson is not checked, so an element that threw
                        // partway through is still added with the fields it managed to fill.
                        TVKeyRecommendationElement recom_element;
                        TVKeyRecommendationElement.FromJson(item, out recom_element);
                        recommendation.Add(recom_element);
                    }
                    catch (Exception e)
                    {
                        Tizen.Log.Fatal("liverecommend", "Exception occurred " + e.Message);
                    }
                }

                // Each tile gets title, image_url, source_icon, display_from, display_until,
                // action_type, action_data, image_ratio, position and is_progress, all as strings.
                JArray arrayInPreviewDB = new JArray();
                // Convert recommendation data into format which is readable by preview DB
                foreach (TVKeyRecommendationElement recommendation_element in recommendation)
                {
                    Tizen.Log.Fatal("tvkeyrecommend", "=================");
                    Tizen.Log.Fatal("tvkeyrecommend", "str_title : " + recommendation_element.str_title);
                    Tizen.Log.Fatal("tvkeyrecommend", "start : " + recommendation_element.start);
                    Tizen.Log.Fatal("tvkeyrecommend", "end : " + recommendation_element.end);
                    Tizen.Log.Fatal("tvkeyrecommend", "image_url : " + recommendation_element.image_url);
                    Tizen.Log.Fatal("tvkeyrecommend", "popularity : " + recommendation_element.popularity);
                    Tizen.Log.Fatal("tvkeyrecommend", "channel_logo : " + recommendation_element.channel_logo + "length :" + recommendation_element.channel_logo.Length.ToString());
                    Tizen.Log.Fatal("tvkeyrecommend", "onid : " + recommendation_element.onid);
                    Tizen.Log.Fatal("tvkeyrecommend", "tsid : " + recommendation_element.tsid);
                    Tizen.Log.Fatal("tvkeyrecommend", "sid : " + recommendation_element.sid);
                    Tizen.Log.Fatal("tvkeyrecommend", "resolution : " + recommendation_element.resolution);
                    Tizen.Log.Fatal("tvkeyrecommend", "width : " + recommendation_element.width);
                    Tizen.Log.Fatal("tvkeyrecommend", "height : " + recommendation_element.height);
                    Tizen.Log.Fatal("tvkeyrecommend", "position : " + recommendation_element.position);
                    Tizen.Log.Fatal("tvkeyrecommend", "=================");

                    // Converting recommendation data into a format which is readable at preview DB
                    JObject target = new JObject();
                    target["title"] = recommendation_element.str_title.ToString();
                    target["image_url"] = recommendation_element.image_url.ToString();
                    target["source_icon"] = recommendation_element.channel_logo.ToString();
                    target["display_from"] = recommendation_element.start.ToString();
                    target["display_until"] = recommendation_element.end.ToString();
                    target["action_type"] = "TUNER_REQUEST";
                    {
                        string json_action_data = "";
                        bool supportable = true;
                        // Entries whose channel cannot be found in the service database are
                        // dropped here through continue, before any image ratio work.
                        supportable = t_ConverActionDataFromtriplet(recommendation_element.onid, recommendation_element.tsid, recommendation_element.sid, out json_action_data);
                        if (supportable == true)
                            target["action_data"] = json_action_data;
                        else
                            continue;
                    }
                    // image_ratio stays "" when no height was supplied. When height is present,
                    // width must also parse as an integer, otherwise the FormatException aborts
                    // the whole parse through the outer catch.
                    target["image_ratio"] = "";
                    target["position"] = recommendation_element.position.ToString();
                    if (recommendation_element.height.ToString() != "")
                    {
                        int image_width = int.Parse(recommendation_element.width.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                        int image_height = int.Parse(recommendation_element.height.ToString(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                        string ratio;
                        t_CalcurateImageRatio(image_width, image_height, out ratio);
                        target["image_ratio"] = ratio;
                    }
                    target["is_progress"] = "1";
                    arrayInPreviewDB.Add(target);
                }
                // All tiles go into a single section with a fixed heading, giving
                // {"sections":[{"title":"Popular Now","tiles":[...]}]}.
                JObject sectionObject = new JObject();
                JArray sectionArray = new JArray();
                //Currently there is no data for title format in server side. we will refer tvkeyrecomm_download_strategy_spec and path's agreement
                sectionObject["title"] = "Popular Now";
                sectionObject["tiles"] = arrayInPreviewDB;
                sectionArray.Add(sectionObject);

                JObject outputObject = new JObject();
                outputObject["sections"] = sectionArray;
                // Formatting.None produces compact single-line JSON, which is the string later
                // handed to the preview database.
                json_string_for_previewdb = outputObject.ToString(Formatting.None);
                Tizen.Log.Fatal("tvkeyrecommend", "--------------------------- start -------------------------------");
                Tizen.Log.Fatal("tvkeyrecommend", json_string_for_previewdb);
                Tizen.Log.Fatal("tvkeyrecommend", "--------------------------- end -------------------------------");
            }
            catch (Exception e)
            {
                Tizen.Log.Fatal("tvkeyrecommend", "Parse_RecommendData error" + e.Message);
            }
        }

        /// <summary>
        /// Returns true and a compact JSON string with serviceId, channelType, antennaMode, major
        /// and minor only when the service lookup finds a match. Otherwise it returns false with
        /// json_action_data left as "".
        /// </summary>
        private bool t_ConverActionDataFromtriplet(string inOnid, string inTsid, string inSid, out string json_action_data)
        {
            json_action_data = "";

            string tempString;
            int onid = 0;
            int tsid = 0;
            int sid = 0;
            tempString = inOnid;
            if (tempString != "")
            {
                // An empty id string stays 0, so a feed entry with onid "" still queries with onid
                // 0. A non-numeric string throws, and the exception propagates to
                // Parse_RecommendData.
                onid = int.Parse(tempString, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
            }
            tempString = inTsid;
            if (tempString != "")
            {
                tsid = int.Parse(tempString, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
            }
            tempString = inSid;
            if (tempString != "")
            {
                sid = int.Parse(tempString, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
            }

            // The service handle is disposed on both the failure and success paths below.
            IService service = TVServiceAPI.Instance().CreateService();
            ServiceData outServiceInfo = new ServiceData();

            // Requests channel type, service id and major/minor numbers, filtered on the three
            // one-touch id columns that take the onid/tsid/sid values.
            CriteriaHelper criteriaHelper = new CriteriaHelper();

            // A culumn which is involved in Channel detail.
            criteriaHelper.Fetch(CriteriaHelper.Column.CHANNEL_TYPE);
            criteriaHelper.Fetch(CriteriaHelper.Column.SERVICE_ID);
            criteriaHelper.Fetch(CriteriaHelper.Column.MAJOR_NUMBER);
            criteriaHelper.Fetch(CriteriaHelper.Column.MINOR_NUMBER);
            criteriaHelper.Where(CriteriaHelper.Column.ONETOUCH_ORIGIN_NETWORK_ID, onid);
            criteriaHelper.Where(CriteriaHelper.Column.ONETOUCH_TRANSPORT_STREAM_ID, tsid);
            criteriaHelper.Where(CriteriaHelper.Column.ONETOUCH_SERVICE_ID, sid);

            // Only a positive return counts as a match. Zero or a negative value is treated as not
            // found.
            if (!(0 < service.FindService(criteriaHelper, outServiceInfo, true)))
            {
                Tizen.Log.Fatal("tvkeyrecommend", "t_ConverActionDataFromtriplet fail findservice onid : " + onid.ToString() + "tsid : " + tsid.ToString() + "sid : " + sid.ToString());
                service.Dispose();
                return false;
            }

            // The live TV navigation handle is created only after a match. It is used solely to
            // read the current antenna mode that goes into action_data.
            IServiceNavigation currRef = TVServiceAPI.Instance().CreateServiceNavigation(Profile.LIVETV, 0);
            TvMode tvmode = new TvMode();
            currRef.GetTvMode(tvmode);
            ChannelType d_type = outServiceInfo.GetChannelType();
            int major = outServiceInfo.GetMajor();
            int minor = outServiceInfo.GetMinor();
            ulong serviceId = outServiceInfo.GetServiceId();

            // Every value is stored as a string. The enums are written by name through ToString,
            // and serviceId is written as its decimal text.
            JObject actiondataObject = new JObject();
            actiondataObject["serviceId"] = serviceId.ToString();
            actiondataObject["channelType"] = d_type.ToString();
            actiondataObject["antennaMode"] = tvmode.antennaMode.ToString();
            actiondataObject["major"] = major.ToString();
            actiondataObject["minor"] = minor.ToString();
            json_action_data = actiondataObject.ToString(Formatting.None);

            service.Dispose();
            currRef.Dispose();
            return true;
        }
    }
}
