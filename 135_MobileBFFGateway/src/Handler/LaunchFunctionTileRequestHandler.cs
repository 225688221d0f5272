/*
 * Launches a function tile. Handle takes the optional "requestId" parameter, converts it to a
 * string or null, and stores it in the LaunchFunctionTile use case before running Execute. A
 * successful integer result, or 0 after an error, is turned into a JSON status by
 * ConvertLaunchResponse. That reply carries the request's version, id and sequence id back through
 * sendResponse. Dispose passes disposal on to the use case. When the use case is null, neither
 * call runs and no reply is sent.
 */
using System;
using MobileBFF.Gateway.Model;
using Tizen;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;
using MobileBFF.Domain.Apps.UseCase;


namespace MobileBFF.Gateway.Handler
{
    public class LaunchFunctionTileRequestHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";
        private LaunchFunctionTile _functionsLaunch;

        public LaunchFunctionTileRequestHandler(LaunchFunctionTile usecase)
        {
            this._functionsLaunch = usecase;
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Tizen.Log.Debug(Tag, "LaunchFunctionTileRequestHandler - Handle " + request.ToString());
            // A missing "requestId" key leaves id null, and the use case then receives null
            // instead of a string.
            object id;
            request.Params.TryGetValue("requestId", out id);
            _functionsLaunch?.SetLaunchFunctionTileId(id != null ? id.ToString() : null);
            // The result callback sends the mapped reply and the error callback sends a "fail"
            // reply; the completion callback does nothing.
            _functionsLaunch?.Execute(ret =>
            {
                Tizen.Log.Info(Tag, "LaunchFunctionTileRequestHandler - Handle " + "Result ");
                Tizen.Log.Info(Tag, JsonConvert.SerializeObject(ret));
                sendResponse(ConvertLaunchResponse(request, ret));
            }, exception =>
            {
                // The null-conditional on exception means a null exception still gets logged and
                // answered with a "fail" reply.
                Tizen.Log.Error(Tag, "LaunchFunctionTileRequestHandler - Handle " + "Error " + exception?.Message);
                sendResponse(ConvertLaunchResponse(request, 0));
            }, () => {});
            Tizen.Log.Info(Tag, "Select Done");
	     
        }

        public void Dispose()
        {
            _functionsLaunch?.Dispose();
        }

        /// <summary>
        /// Result 1 gives "ok" and 0 gives "fail"; for example 3 falls to "abnormal". StatusCode is
        /// "100" whatever the status is.
        /// </summary>
        private Response ConvertLaunchResponse(Request request, int resp)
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
