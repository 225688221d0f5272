using System.Collections.Generic;

namespace Tizen.TV.Service.ContentSharing
{
    /// <summary>
    /// What a client tells the framework before its first request: the provider it wants and how to
    /// reach the provider's source (HostInfo, UserCredentials: keys each provider documents).
    /// </summary>
    public class UserConfigurationInfo
    {
        public string PackageName { get; set; } = null;
        public string ContentProviderID { get; set; } = null;
        public CacheMode CacheMode { get; set; } = CacheMode.CACHE_MODE_LIVE;
        /// <summary>A folder of the client's own under the provider's cache.</summary>
        public string CachePath { get; set; } = null;
        public Dictionary<string, string> HostInfo { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> UserCredentials { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// What a provider is and offers, as its factory registers it.
    /// </summary>
    public class ContentProviderInfo
    {
        public string ID { get; set; } = null;
        public string Name { get; set; } = null;
        public string Description { get; set; } = null;
        public List<string> BasePath { get; set; } = null;
        /// <summary>Requests are served one after the other.</summary>
        public bool Sequential { get; set; } = false;
        public bool Shareable { get; set; } = false;
        /// <summary>The provider keeps fetched contents in its local cache.</summary>
        public bool Cache { get; set; } = false;
        /// <summary>The HostInfo and UserCredentials keys a client fills in.</summary>
        public List<string> InputFieldList { get; set; } = null;
        public List<string> ContentInfoKeyList { get; set; } = null;
    }

    /// <summary>
    /// The framework's version and every provider it has loaded.
    /// </summary>
    public class ContentSharingFrameworkInfo
    {
        public string Version { get; set; } = null;
        public List<ContentProviderInfo> AllContentProviders { get; set; } = new List<ContentProviderInfo>();
    }

    /// <summary>
    /// The handle of one request, given back to the client; it names the request in its done
    /// events, GetResponseInfo and CancelRequest.
    /// </summary>
    public class Request
    {
        public string ID { get; set; } = null;
    }

    /// <summary>
    /// How a request ended (ErrorType None while it runs and when it succeeded).
    /// </summary>
    public class ResponseInfo
    {
        public string RequestID { get; set; } = null;
        public ErrorType ErrorType { get; set; } = ErrorType.None;
        public string ErrorMessage { get; set; } = null;
    }
}
