/*
 * Wraps a param and value pair under a JSON key named Mobile. IsVaild reports whether the wrapper
 * and its param are both present, and ToString prints the pair.
 */
using Newtonsoft.Json;

namespace EzcalApp.Models
{
    internal class MobileMsfMessage
    {
        [JsonProperty("Mobile")]
        public MobileMsg mobileMsg;

        public MobileMsfMessage(string param, string value)
        {
            this.mobileMsg = new MobileMsg(param, value);
        }

        public bool IsVaild()
        {
            if (this.mobileMsg == null || this.mobileMsg.param == null)
            {
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            return $"[MobileMsfMessage [param: {this.mobileMsg.param}, value: {this.mobileMsg.value}]";
        }
    }

    internal class MobileMsg
    {
        [JsonProperty("param")]
        public string param;

        /// <summary>
        /// Because this is typed as object, the constructor accepts any value, though
        /// MobileMsfMessage only ever passes strings.
        /// </summary>
        [JsonProperty("value")]
        public object value;

        public MobileMsg(string param, object value)
        {
            this.param = param;
            this.value = value;
        }
    }
}
