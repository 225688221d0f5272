/*
 * Launches an app tile for a request. Handle reads the optional "requestId" parameter and gives it
 * to the LaunchAppTile use case as a string, or as null when the key is absent. The id is set
 * first, and then Execute runs. The use case's integer result, or 0 when its error callback fires,
 * is mapped by ConvertLaunchResponse to a status string. That status is sent with the request's
 * version, id and sequence id.
 */
using System;
using MobileBFF.Gateway.Model;
using Tizen;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MobileBFF.Domain.Apps.UseCase;

namespace MobileBFF.Gateway.Handler
{
    public class LaunchAppTileRequestHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";
        private LaunchAppTile _appTiles;

        public LaunchAppTileRequestHandler(LaunchAppTile usecase)
        {
            this._appTiles = usecase;
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Tizen.Log.Debug(Tag, "LaunchAppTileRequestHandler - Handle " + request.ToString());

            // TryGetValue leaves id null when "requestId" is missing, and that null is passed on
            // unchanged rather than as a string.
            object id;
            request.Params.TryGetValue("requestId", out id);
            _appTiles?.SetLaunchAppTileId(id != null ? id.ToString() : null);
            // The result and error callbacks send a reply; the completion callback is empty.
            _appTiles?.Execute(ret =>
            {
                Tizen.Log.Info(Tag, "LaunchAppTileRequestHandler - Handle " + "Result ");
                Tizen.Log.Info(Tag, JsonConvert.SerializeObject(ret));
                sendResponse(ConvertLaunchResponse(request, ret));
            }, exception =>
            {
                Tizen.Log.Error(Tag, "LaunchAppTileRequestHandler - Handle error " + exception);
                sendResponse(ConvertLaunchResponse(request, 0));
            }, () => {});
            Tizen.Log.Info(Tag, "LaunchAppTileRequestHandler Completed");
        }

        public void Dispose()
        {
            _appTiles?.Dispose();
        }

        /// <summary>
        /// Maps 0 to "fail", 1 to "ok" and any other value, such as 2 or -1, to "abnormal";
        /// StatusCode stays "100" in all three cases.
        /// </summary>
        private Response ConvertLaunchResponse(Request request, int resp)
        {
            JObject data = new JObject();

            if (resp == 0)
            {
                data["status"] = "fail";
            }
            else if (resp == 1)
            {
                data["status"] = "ok";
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
