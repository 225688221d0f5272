/*
 * Builds the app status reply, which serializes as {"id":..., "response":{"status":...}}.
 * AppStatus builds its nested AppStatusResponse from the status string it is given.
 */
using Newtonsoft.Json;

namespace EzcalApp.Models
{
    /// <summary>
    /// Model class for app status response
    /// </summary>
    internal class AppStatus
    {
        [JsonProperty("id")]
        public string id;
        [JsonProperty("response")]
        public AppStatusResponse response;
        /// <summary>
        /// Wraps the status in a new AppStatusResponse, so the status always sits one level down
        /// under "response".
        /// </summary>
        public AppStatus(string id, string status)
        {
            this.id = id;
            this.response = new AppStatusResponse(status);
        }
    }

    internal class AppStatusResponse
    {
        [JsonProperty("status")]
        public string status;
        public AppStatusResponse(string status)
        {
            this.status = status;
        }
    }
}
