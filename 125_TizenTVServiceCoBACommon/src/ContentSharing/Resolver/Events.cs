using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.ContentSharing.Resolver
{
    /// <summary>
    /// What a client of a ContentResolver hears: its requests done, its provider changed, the
    /// framework's providers changed.
    /// </summary>
    public interface IContentResolverListener
    {
        void OnRequestDone(RequestDoneEventArgs e);
        void OnContentProviderChanged(ContentProviderEventArgs e);
        void OnContentSharingFrameworkChanged();
    }

    /// <summary>
    /// An event of the provider ID.
    /// </summary>
    public class ContentProviderEventArgs : EventArgs
    {
        public string ID { get; set; } = null;
        public ContentProviderEventType EventType { get; set; } = ContentProviderEventType.Changed;
        public Dictionary<string, string> Params { get; set; } = null;
        public ResponseInfo ErrorInfo { get; set; } = null;
    }

    /// <summary>
    /// The result of a request, or of one part of it: a request of several parts (sources, files)
    /// reports each part with its SubRequestID of TotalSubRequests, then the whole without them.
    /// ContentInfoList gives for each content id its values, named by ContentInfoKeyList.
    /// </summary>
    public class RequestDoneEventArgs : EventArgs
    {
        public string RequestID { get; set; } = null;
        public RequestType EventType { get; set; } = RequestType.Query;
        public bool Result { get; set; } = false;
        public int SubRequestID { get; set; } = 0;
        public int TotalSubRequests { get; set; } = 0;
        public List<string> ContentInfoKeyList { get; set; } = null;
        public Dictionary<string, List<string>> ContentInfoList { get; set; } = null;
        public ResponseInfo ResponseInfo { get; set; } = null;

        public override string ToString()
        {
            return $"[{RequestID}|{EventType}|{Result}|{SubRequestID}/{TotalSubRequests}]";
        }
    }
}
