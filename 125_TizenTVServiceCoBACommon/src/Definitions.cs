namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Enumeration for FSDLResult
    /// </summary>
    public enum FSDLResult
    {
        /// <summary>
        /// Unknown is 0, so a default FSDLResult reads as Unknown. The other members count up from
        /// 1 in declared order.
        /// </summary>
        Unknown = 0,
        Success,
        Fail,
        Equal,
        Cancel,
        SUCCESS = Success,
        // The older names: a download done, or one already held (the same file) in the cache.
        FSDL_SUCCESS = Success,
        FSDL_CACHED = Equal,
        // The names the multi-view presets (080) use.
        FINISH = Success,
        NOT_MODIFIED = Equal,
    }

    /// <summary>
    /// Interface for IFSGlobalHandler
    /// </summary>
    public interface IFSGlobalHandler
    {
        void OnDownloadComponet(FSDownloadManager.FSUrl url, FSDLResult success);
        void OnRemove(string url);
    }

    /// <summary>
    /// Enumeration for LogLevel
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Values run from 0 in declared order, with DBG as 0 and EXCEPTION as 5.
        /// </summary>
        DBG,
        ERR,
        WRN,
        INF,
        CKT,
        EXCEPTION,
        FATAL,
    }

    /// <summary>
    /// Enumeration for MobileConnectionType
    /// </summary>
    public enum MobileConnectionType
    {
        OCF,
        MSF,
        WIFI,
    }

    ///!< IMobileConnectionListener Interface
    public interface IMobileConnectionListner
    {
        void OnMobileConnectionEvent(MobileConnectionType connectionType, string channelName, string data);
    }
}
