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
    }

    public enum DownloadStatus
    {
        DOWNLOAD_STATUS_NONE,
        DOWNLOAD_STATUS_DOWNLOADING,
        DOWNLOAD_STATUS_COMPLETE,
        DOWNLOAD_STATUS_FAILED,
    }

    public class LiveChannelAttribute
    {
        public string ProgramSourceID { get; set; }
        public string IconUrl { get; set; }
        public string ChannelName { get; set; }
    }
}
