// Stand-in for the TV's Hybridcast service types: the live channel attributes, the activities
// channels are featured for, the logo sizes and the states of a download.
namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public enum LiveContentActivity
    {
        WATCHING,
        RECOMMENDED,
    }

    public enum ChannelLogoSize
    {
        SIZE_180_135,
        SIZE_360_270,
        Size84x48,
    }

    /// <summary>The TV inputs the live service knows channels for (the set-top boxes on HDMI).</summary>
    public enum Source
    {
        HDMI1,
        HDMI2,
        HDMI3,
        HDMI4,
        HDMI5,
        HDMI6,
    }

    /// <summary>Where a download is kept.</summary>
    public enum DownloadLocation
    {
        Internal,
        External,
    }

    public enum DownloadStatus
    {
        DOWNLOAD_STATUS_NONE,
        DOWNLOAD_STATUS_DOWNLOADING,
        DOWNLOAD_STATUS_COMPLETE,
        DOWNLOAD_STATUS_FAILED,
        Succeed = DOWNLOAD_STATUS_COMPLETE,
    }

    public class LiveChannelAttribute
    {
        public string ProgramSourceID { get; set; }
        public string IconUrl { get; set; }
        public string ChannelName { get; set; }
        public string ChannelNumber { get; set; }
        public int Major { get; set; }
        public int Minor { get; set; }
        public string UrlIndex { get; set; }
    }
}
