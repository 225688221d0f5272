namespace Tizen.TV.Service.MyContents
{
    static public partial class StreamLineLog
    {
        /// <summary>The channels of the app's own life steps (the views use raw numbers from 20 up).</summary>
        public enum StreamLineTag : uint
        {
            STREAM_LINE_TAG_START_PERFORMANCE = 1,
            STREAM_LINE_TAG_CREATE = 2,
            STREAM_LINE_TAG_APP_CONTROL = 3,
            STREAM_LINE_TAG_RESUME = 4,
        }
    }
}
