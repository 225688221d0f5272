/*
 * Builds a message whose JSON form nests a param and value pair under "TV", for example
 * {"TV":{"param":"p","value":"v"}}. The constructor takes both strings.
 */
using Newtonsoft.Json;

namespace EzcalApp.Models
{
    class TvMsfMessage
    {
        [JsonProperty("TV")] public TvMsg tvMsg;

        public TvMsfMessage(string param, string value)
        {
            tvMsg = new TvMsg(param, value);
        }
    }

    class TvMsg
    {
        [JsonProperty("param")] public string param;
        [JsonProperty("value")] public string value;

        public TvMsg(string param, string value)
        {
            this.param = param;
            this.value = value;
        }
    }
}
