/*
 * Carries one command and up to three string arguments from the mobile side. The parser
 * deserializes incoming JSON into it, and any field missing from the JSON stays null. ProcessMsg
 * logs it through Serialize.
 */
using Newtonsoft.Json;

namespace SPDeviceManager.Models
{
     class MobileMsfMessage
    {
        [JsonProperty("cmd")]
        public string cmd;
        [JsonProperty("arg1")]
        public string arg1;
        [JsonProperty("arg2")]
        public string arg2;
        [JsonProperty("arg3")]
        public string arg3;

        public MobileMsfMessage(string cmd, string arg1, string arg2, string arg3)
        {
            this.cmd = cmd;
            this.arg1 = arg1;
            this.arg2 = arg2;
            this.arg3 = arg3;
        }

        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
