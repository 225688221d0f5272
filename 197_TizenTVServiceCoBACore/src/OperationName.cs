namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// The Operation Name defined for operation parameter of app control.
    /// </summary>
    public class OperationName
    {
        /// <summary>
        /// Epg operation name.
        /// </summary>
        public const string EPG = "http://quavilor.com/tv/appcontrol/operation/epg";

        /// <summary>
        /// Channel list operation name.
        /// </summary>
        public const string CHANNEL_LIST = "http://quavilor.com/tv/appcontrol/operation/channel-list";
    }
}
