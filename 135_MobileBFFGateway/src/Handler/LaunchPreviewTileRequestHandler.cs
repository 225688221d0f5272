/*
 * Launches a preview tile through the same LaunchAppTile use case type used for app tiles. Handle
 * reads the optional "requestId" parameter, passes it on as a string or null, and then runs
 * Execute. An integer result, or 0 from the error callback, becomes a "ok", "fail" or "abnormal"
 * status in ConvertLaunchResponse. That reply goes out with the request's version, id and sequence
 * id. If the use case is null, nothing is set, executed or sent.
 */
using System;
using MobileBFF.Gateway.Model;
using Tizen;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;
using MobileBFF.Domain.Apps.UseCase;


namespace MobileBFF.Gateway.Handler
{
    public class LaunchPreviewTileRequestHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";
        private LaunchAppTile _launchTile;

        public LaunchPreviewTileRequestHandler(LaunchAppTile usecase)
        {
            this._launchTile = usecase;
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Tizen.Log.Debug(Tag, "LaunchPreviewTileRequestHandler - Handle " + request.ToString());
            
            // TryGetValue sets id to null when "requestId" is absent, so the use case then
            // receives null.
            object id;
            request.Params.TryGetValue("requestId", out id);
            _launchTile?.SetLaunchAppTileId(id != null ? id.ToString() : null);
            // The result and error callbacks produce a reply; the completion callback is empty.
            _launchTile?.Execute(ret =>
            {
                Tizen.Log.Info(Tag, "GetLaunchTileHandler - Handle " + "Result ");
                Tizen.Log.Info(Tag, JsonConvert.SerializeObject(ret));
                sendResponse(ConvertLaunchResponse(request, ret));
            }, exception =>
            {
                Tizen.Log.Error(Tag, "LaunchPreviewTileRequestHandler - Handle error " + exception);
                sendResponse(ConvertLaunchResponse(request, 0));
            }, () => {});
            Tizen.Log.Info(Tag, "Select Done");  

        }

        public void Dispose()
        {
            _launchTile?.Dispose();
        }

        /// <summary>
        /// For example, 1 gives "ok", 0 gives "fail" and 5 gives "abnormal". StatusCode stays "100"
        /// for all outcomes, so callers must read the status field to tell them apart.
        /// </summary>
        private Response ConvertLaunchResponse(Request request, int respLaunchPreview)
        {
            JObject data = new JObject();

            if (respLaunchPreview == 1)
            {
                data["status"] = "ok";
            }

            else if(respLaunchPreview==0)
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
