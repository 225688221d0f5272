using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.IoT.Client
{
    /// <summary>One resource of a device: its URI and its properties as the service last sent them.</summary>
    internal class Resource
    {
        internal string Uri { get; private set; } = string.Empty;
        internal JObject Detail { get; private set; }

        internal void BuildDetailInfo(JObject detail)
        {
            Uri = Base.Text(detail, "URI", Uri);
            Detail = detail;
        }
    }
}
