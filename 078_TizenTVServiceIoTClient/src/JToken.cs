using Newtonsoft.Json;

namespace Tizen.TV.Service.IoT.Client
{
    /// <summary>
    /// The token calls of the part's JSON library: reading a token, and its null test (a missing
    /// key or a JSON null), over Newtonsoft.Json.
    /// </summary>
    internal static class JToken
    {
        internal static Newtonsoft.Json.Linq.JToken ReadFrom(JsonReader reader)
        {
            return Newtonsoft.Json.Linq.JToken.ReadFrom(reader);
        }

        internal static bool IsNull(Newtonsoft.Json.Linq.JToken token)
        {
            return token == null || token.Type == Newtonsoft.Json.Linq.JTokenType.Null;
        }
    }
}
