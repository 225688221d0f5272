namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    /// <summary>
    /// This enumeration is used to identify which Service requests HTTP API.
    /// </summary>
    public enum ServiceCode
    {
        /// Service code of Apps Service
        Apps = 114,
        /// Service code of Store Service
        Store = 154,
        /// Service code of Auth Service
        Auth = 178,
        /// Service code of Health Service
        Health = 232,
    }

    /// <summary>
    /// This enumeration is used to indicate which HTTP method to use.
    /// </summary>
    public enum RequestMethodType
    {
        /// <summary>
        /// GET is 0, so a default RequestMethodType is GET.
        /// </summary>
        GET = 0,
        POST,
        DELETE,
        PUT,
        // The name the multi-view presets (080) use.
        HTTP_GET = GET,
    }

    /// <summary>
    /// This enumeration is used to notify the result of a request result.
    /// </summary>
    public enum RequestResultType
    {
        NotUpdated = 0,
        Updated = 1,
        /// <summary>
        /// Error is 99, not 2, so the values do not form a contiguous range.
        /// </summary>
        Error = 99,
        // The names the multi-view presets (080) use: a response received, and one of a series
        // still coming (no request here answers so).
        FINISHED = Updated,
        CONTINUE = 2,
    }

    /// <summary>
    /// This interface is used to notify HTTP request result through listener
    /// </summary>
    public interface IHttpRequestResultListener
    {
        /// <summary>
        /// This function is used to notify the request result.
        /// </summary>
        void OnRequestComplete(object userdata, RequestResultType resultType, HttpRequestResult result);
    }
}
