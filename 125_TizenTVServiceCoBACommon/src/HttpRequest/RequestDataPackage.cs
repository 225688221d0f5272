using System.Collections.Generic;
namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    /// <summary>
    /// Http Request package class
    /// </summary>
    public class RequestDataPackage
    {
        /// <summary>
        /// Http Request URL
        /// </summary>
        public string API { get; set; } = null;

        /// <summary>
        /// Http Request parameter
        /// </summary>
        public SortedDictionary<string, string> Parameter { get; set; } = null;

        /// <summary>
        /// Http Request headers
        /// </summary>
        public SortedDictionary<string, string> Header { get; set; } = null;

        /// <summary>
        /// Http Request body
        /// not supported for GET Method
        /// </summary>
        public string Body { get; set; } = null;

        /// <summary>
        /// Http Request Time Out. Default value is 10 seconds.
        /// </summary>
        public int TimeOut = 10 * 1000;

        /// <summary>
        /// Client ID for S Access Token (for new style client)
        /// </summary>
        internal string clientID = "";

        /// <summary>
        /// TermsAgreementRequired
        /// </summary>
        internal bool tncRequired = false;
    }
}
