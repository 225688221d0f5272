// Stand-in for the TV's Hybridcast service types: the live channel attributes, the activities
// channels are featured for, the logo sizes and the states of a download.
using System.Collections.Generic;

namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public enum LiveContentActivity
    {
        WATCHING,
        RECOMMENDED,
        // The names the multi-view plug-in (037) uses. (no activity)
        None = -1,
        Unknown = -2,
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
        // The names the multi-view plug-in (037) uses. (the tuner, and no input)
        Dtv = 100,
        None = -1,
        Unknown = -2,
    }

    /// <summary>Where a download is kept.</summary>
    public enum DownloadLocation
    {
        Internal,
        External,
        // The names the multi-view plug-in (037) uses. (the files a download brings in)
        Import = 2,
    }

    public enum DownloadStatus
    {
        DOWNLOAD_STATUS_NONE,
        DOWNLOAD_STATUS_DOWNLOADING,
        DOWNLOAD_STATUS_COMPLETE,
        DOWNLOAD_STATUS_FAILED,
        Succeed = DOWNLOAD_STATUS_COMPLETE,
        // The names the multi-view plug-in (037) uses. (a request still running, or asked for before)
        Success = DOWNLOAD_STATUS_COMPLETE,
        Pending = DOWNLOAD_STATUS_DOWNLOADING,
        AlreadyRequested = 4,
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
        /// <summary>The activity (service) the channel belongs to.</summary>
        public LiveContentActivity ActivityID { get; set; }
    }

    /// <summary>A programme on air (the multi-view plug-in's preset channels, 037).</summary>
    public class LiveProgramAttribute
    {
        public string Title { get; set; } = "";
        public List<string> GenreArray { get; set; } = new List<string>();
        public string ProgramId { get; set; } = "";
        public string ProgramSourceID { get; set; } = "";
        public string Series { get; set; } = "";
        public string Description { get; set; } = "";
        public string ShortDescription { get; set; } = "";
        public string PosterIndex { get; set; } = "";
        public string PosterType { get; set; } = "";
        public string PosterOverlay { get; set; } = "";
        public string PosterUrl { get; set; } = "";
    }
}
