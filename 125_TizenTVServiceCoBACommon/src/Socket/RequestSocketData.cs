/*
 * Holds event fields as settable string properties in two plain data classes. Each GetDataString
 * joins its fields as name(value) pairs: eventType "x" and candidateId "7" give "eventType(x),
 * candidateId(7)", and a null property shows as empty parentheses.
 */
using Tizen.TV.Service.SourceList;
using Tizen.TV.Service.IoT.Server;

namespace Tizen.TV.Service.CoBA.Common.Socket
{
    public class RequestSocketData
    {
        public string eventType { get; set; }
        public string uid { get; set; }
        public string componentId { get; set; }
        public string remoteType { get; set; }

        public string GetDataString()
        {
            string data = "eventType("+eventType+"), uid("+uid+"), componentId("+componentId+"), remoteType("+remoteType+")";
            return data;
        }
    }

    public class ReturnSocketData
    {
        public string eventType { get; set; }
        public string candidateId { get; set; }

        public string GetDataString()
        {
            string data = "eventType("+eventType+"), candidateId("+candidateId+")";
            return data;
        }
    }
}
