// Stand-in for the platform's .NET information (Tizen.Common.DotnetUtil): the Tizen API version
// the device offers, from the setting `dotnet.tizenapiversion` (default 6).
using StubHost;

namespace Tizen.Common
{
    public static class DotnetUtil
    {
        public static int TizenAPIVersion => int.TryParse(Host.Setting("dotnet.tizenapiversion", "6"), out int version) ? version : 6;
    }
}
