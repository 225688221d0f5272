/*
 * Base class for mobile request commands. The constructor keeps the raw JSON and reads its
 * request_id and request fields. GetCommonResponse then echoes these back as request_id and event,
 * and subclasses add their own fields to that object before sending it.
 */
using Newtonsoft.Json.Linq;
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public abstract class MobileArtCommandBase : CommandBase
    {
        protected string Data { get; }
        protected string RequestID { get; set; }
        protected string Event { get; set; }

        public MobileArtCommandBase(string data)
        {
            // Data is assigned before parsing, so if parsing fails it is still set and the failure
            // is only logged. RequestID and Event then stay null.
            try
            {
                ArtLog.E(data);
                Data = data;

                JObject jsonObject = JObject.Parse(Data);
                RequestID = jsonObject["request_id"]?.ToString();
                Event = jsonObject["request"]?.ToString();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }

        protected JObject GetCommonResponse()
        {
            JObject response = new JObject();
            try
            {
                response.Add("event", Event);
                response.Add("request_id", RequestID);
            }
            catch (Exception e)
            {
                ArtLog.E(e.Message);
            }
            return response;
        }
    }
}
