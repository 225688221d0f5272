/*
 * Builds a launch payload with main text, app info and a nested grid deeplink. It then launches
 * the art app's video command with content_type video_url and, as id, either a fixed video URL or
 * the text TestFail. The payload travels as the extra field of the outer deeplink JSON.
 */
using System.Collections.Generic;
using Tizen.Applications;
using Com.Quavilor.TV.ArtApp.UI;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtApp.src.Common.Test
{
    class VideoTestHandler : TestHandlerBase
    {
        private static readonly string Video = "video";
        private static readonly string VideoFail = "video_fail";

        /// <summary>
        /// Both entries use video_url as content type; the fail entry puts plain text where the
        /// normal entry has a URL.
        /// </summary>
        private static readonly Dictionary<string, KeyValuePair<string, string>> VideoTestHandlerDic = new Dictionary<string, KeyValuePair<string, string>>()
        {
            { Video, new KeyValuePair<string, string>("video_url", "https://cdn.example/public//banner/MeetTheArtistDanaReed.mp4") },
            { VideoFail, new KeyValuePair<string, string>("video_url", "TestFail") }
        };

        public override void Invoke(ReceivedAppControl arg)
        {
            //툴에서 받은 타입의 정보
            string type = string.Empty;
            arg.ExtraData?.TryGet("type", out type);

            if (!string.IsNullOrEmpty(type) && VideoTestHandlerDic.TryGetValue(type, out KeyValuePair<string, string> info))
            {
                JObject launchObject = new JObject();
                launchObject.Add("main_text", "Meet The Artist Dana Reed");

                JObject data = new JObject();
                // duration is written as the integer 173261, and no unit is stated here.
                data.Add("duration", 173261);
                data.Add("text", "Go to Collection");
                data.Add("thumb_url", "https://cdn.example/public/searchAll_thumb/SAM-F0106_20210219044449.jpg");
                launchObject.Add("launch_app_info", data);

                JObject extraInfo = new JObject();
                extraInfo.Add("mode", "deeplink");
                extraInfo.Add("command", "grid");
                extraInfo.Add("content_type", "art_artist");
                // extra_info has the same mode, command, content_type and id shape that
                // GetTestLaunchString in TestHandlerBase produces.
                extraInfo.Add("id", "102");

                launchObject.Add("extra_info", extraInfo);

                ArtLog.E($"{launchObject}" );

                // SerializeObject emits compact JSON text. TestHandlerBase adds this text as a
                // string value, so its quotes are escaped inside the outer deeplink JSON.
                string base64 = JsonConvert.SerializeObject(launchObject);

                ArtLog.E(base64);

                LaunchApp(Video, info.Key, info.Value, base64);
            }

        }
    }
}
