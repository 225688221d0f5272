/*
 * Holds one media ID entry from a content provider, with defaults meaning unknown or empty, and
 * renders it as a compact log string.
 */
namespace VoiceMusic
{
    public class MediaIDItem
    {
        public MediaIDItem()
        {
            CPId = CPId.CP_ID_UNKNOWN;
            contentType = CPContentType.CONTENT_TYPE_INVALID;
            data = "";
            title = "";
        }
        public CPId CPId { get; set; }
        public CPContentType contentType { get; set; }
        public string data { get; set; }
        public string title { get; set; }

        /// <summary>
        /// Leaves out an unknown provider and any empty data or title, but always includes
        /// contentType. For example, a default item yields "  contentType:CONTENT_TYPE_INVALID"
        /// with two leading spaces.
        /// </summary>
        public override string ToString()
        {
            string value = "";

            if (CPId != CPId.CP_ID_UNKNOWN)
            {
                value += "CPId:" + CPId.ToString();
            }
            value += "  contentType:" + contentType.ToString();

            if (!string.IsNullOrEmpty(data))
            {
                value += "  data:" + data;
            }

            if (!string.IsNullOrEmpty(title))
            {
                value += "  title:" + title;
            }

            return value;
        }
    }
}
