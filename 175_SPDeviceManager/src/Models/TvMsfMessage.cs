/*
 * Carries a command and up to three string arguments, serialized to JSON under the keys cmd and
 * arg1 to arg3. Arguments a constructor leaves unset stay null and are still written. For example,
 * new TvMsfMessage("x", "a").Serialize() gives {"cmd":"x","arg1":"a","arg2":null,"arg3":null}.
 */
using Newtonsoft.Json;

namespace SPDeviceManager.Models
{
    internal class TvMsfMessage
    {
        [JsonProperty("cmd")]
        public string cmd;

        [JsonProperty("arg1")]
        public string arg1;

        [JsonProperty("arg2")]
        public string arg2;

        [JsonProperty("arg3")]
        public string arg3;

        public TvMsfMessage(string cmd)
        {
            this.cmd = cmd;
        }

        public TvMsfMessage(string cmd, string arg1)
        {
            this.cmd = cmd;
            this.arg1 = arg1;
        }

        public TvMsfMessage(string cmd, string arg1, string arg2)
        {
            this.cmd = cmd;
            this.arg1 = arg1;
            this.arg2 = arg2;
        }

        public TvMsfMessage(string cmd, string arg1, string arg2, string arg3)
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
