/*
 * Launches the art app with a slideshow deeplink whose id depends on the "type" extra. The choices
 * are a fixed slideshow id, photo or slideshowfail. Unknown or missing types launch nothing.
 */
using System.Collections.Generic;
using Tizen.Applications;

namespace ArtApp.src.Common.Test
{
    class SlideShowTestHandler : TestHandlerBase
    {
        private static readonly string Slideshow = "slideshow";
        private static readonly string SlideshowPhoto = "slideshow_photo";
        private static readonly string SlideshowFail = "slideshow_fail";

        /// <summary>
        /// Every entry uses none as its content type; only the id differs between the normal, photo
        /// and fail cases.
        /// </summary>
        private static readonly Dictionary<string, KeyValuePair<string, string>> SlideshowTestHandlerDic = new Dictionary<string, KeyValuePair<string, string>>()
        {
            { Slideshow, new KeyValuePair<string, string>("none", "SAM22_C0006_SC_0002") },
            { SlideshowPhoto, new KeyValuePair<string, string>("none", "photo") },
            { SlideshowFail, new KeyValuePair<string, string>("none", "slideshowfail") },
        };

        public override void Invoke(ReceivedAppControl arg)
        {
            string type = string.Empty;
            arg.ExtraData?.TryGet("type", out type);

            if (!string.IsNullOrEmpty(type) && SlideshowTestHandlerDic.TryGetValue(type, out KeyValuePair<string, string> info))
            {
                // slideshow_photo, for example, produces command slideshow, content_type none and
                // id photo.
                LaunchApp("slideshow", info.Key, info.Value);
            }

        }
    }
}
