/*
 * Builds the status message sent to the mobile side. When serialized it nests as {"id": id,
 * "response": {"status": status}}, because the constructor wraps the status string in an
 * AppStatusResponse.
 */
using Newtonsoft.Json;

namespace SPDeviceManager.Models
{
    class AppStatus
    {
        [JsonProperty("id")]
        public string id;
        [JsonProperty("response")]
        public AppStatusResponse response;

        public AppStatus(string id, string status)
        {
            this.id = id;
            this.response = new AppStatusResponse(status);
        }
    }

    class AppStatusResponse
    {
        [JsonProperty("status")]
        public string status;

        public AppStatusResponse(string status)
        {
            this.status = status;
        }
    }
}
