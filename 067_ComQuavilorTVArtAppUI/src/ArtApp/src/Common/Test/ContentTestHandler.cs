/*
 * Maps the "type" extra to a fixed content type and content id, then launches the art app with a
 * fullscreen deeplink. The two *_fail entries keep the same content types as the normal ones but
 * use plain-text ids in place of the ids the other entries carry. A missing, empty or unknown type
 * launches nothing.
 */
using System.Collections.Generic;
using Tizen.Applications;

namespace ArtApp.src.Common.Test
{
    class ContentTestHandler : TestHandlerBase
    {
        private static readonly string ContentAmbientNormal = "content_ambient";
        private static readonly string ContentAmbientVideo = "content_ambient_video";
        private static readonly string ContentArt = "content_art";
        private static readonly string ContentAmbientFail = "content_ambient_fail";
        private static readonly string ContentArtFail = "content_art_fail";

        /// <summary>
        /// The dictionary key is the test type. The pair's Key becomes content_type in the deeplink
        /// JSON, and its Value becomes id.
        /// </summary>
        private static readonly Dictionary<string, KeyValuePair<string, string>> ContentTestHandlerDic = new Dictionary<string, KeyValuePair<string, string>>()
        {
            { ContentAmbientNormal, new KeyValuePair<string, string>("TEMPLATEAPP", "3202006020931") },
            { ContentAmbientVideo, new KeyValuePair<string, string>("TEMPLATEAPP", "3202107024480") },
            { ContentArt, new KeyValuePair<string, string>("art", "SAM-F0103") },

            { ContentAmbientFail, new KeyValuePair<string, string>("TEMPLATEAPP", "ambientcontentfail") },
            { ContentArtFail, new KeyValuePair<string, string>("art", "artcontentfail") }
        };

        public override void Invoke(ReceivedAppControl arg)
        {
            string type = string.Empty;
            arg.ExtraData?.TryGet("type", out type);

            // The empty check keeps a missing extra away from TryGetValue; passing a null key to
            // that method would throw ArgumentNullException.
            if (!string.IsNullOrEmpty(type) && ContentTestHandlerDic.TryGetValue(type, out KeyValuePair<string, string> info))
            {
                // For example, content_art launches with command fullscreen, content_type art and
                // id SAM-F0103.
                LaunchApp("fullscreen", info.Key, info.Value);
            }

        }
    }
}
