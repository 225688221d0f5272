/*
 * Launches a saved multiview mode. Handle takes the optional "requestId" parameter, stores it in
 * the LaunchSavedMode use case through SetID as a string or null, and then runs Execute. The
 * integer result, or 0 when the error callback fires, is turned by ConvertResponse into a JSON
 * status. That reply carries the request's version, id and sequence id. Dispose passes disposal on
 * to the use case.
 */
using System;
using MobileBFF.Gateway.Model;
using Tizen;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;
using MobileBFF.Domain.Multiview.UseCase;

namespace MobileBFF.Gateway.Handler
{
    public class LaunchSavedModeHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";
        private LaunchSavedMode _multiviewService;

        public LaunchSavedModeHandler(LaunchSavedMode usecase)
        {
            this._multiviewService = usecase;
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Tizen.Log.Debug(Tag, "LaunchSavedModeHandler - Handle " + request.ToString());
            object id;
            // A missing "requestId" leaves id null, and SetID then receives null rather than a
            // string.
            request.Params.TryGetValue("requestId", out id);

            // The id is stored before Execute so the use case holds it when it runs.
            _multiviewService?.SetID(id != null ? id.ToString() : null);

            // A result or an error produces a response; the completion callback is empty.
            _multiviewService?.Execute(ret =>
            {
                Tizen.Log.Info(Tag, "LaunchSavedModeHandler - Handle " + "Result ");
                Tizen.Log.Info(Tag, JsonConvert.SerializeObject(ret));
                sendResponse(ConvertResponse(request, ret));
            }, exception =>
            {
                Tizen.Log.Error(Tag, "LaunchSavedModeHandler - Handle " + "Error " + exception?.Message);
                sendResponse(ConvertResponse(request, 0));
            }, () => {});
            Tizen.Log.Info(Tag, "set Done");
	     
        }

        public void Dispose()
        {
            _multiviewService?.Dispose();
        }

        /// <summary>
        /// Maps 1 to "ok" and 0 to "fail"; any other value, such as -1, becomes "abnormal".
        /// StatusCode is always "100".
        /// </summary>
        private Response ConvertResponse(Request request, int resp)
        {
            JObject data = new JObject();

            if (resp == 1)
            {
                data["status"] = "ok";
            }

            else if (resp == 0)
            {  
                data["status"] = "fail";       
            } 
            else
            {
                data["status"] = "abnormal";
            }
          
                        return new Response
            {
                Version = request.Version,
                Id = request.Id,
                SeqId = request.SeqId,
                StatusCode = "100",
                Data = data
            };
        }
    }
}
