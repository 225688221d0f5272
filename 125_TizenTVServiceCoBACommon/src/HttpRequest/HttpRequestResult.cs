namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    /// <summary>
    /// Http Request result class
    /// </summary>
    public class HttpRequestResult
    {
        /// <summary>
        /// Request package of the result
        /// </summary>
        public RequestDataPackage RequestDataPackage { get; set; }

        /// <summary>
        /// Response data of the result
        /// </summary>
        public string ResponseData { get; set; }
    }
}
