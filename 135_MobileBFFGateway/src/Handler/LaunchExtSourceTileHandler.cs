/*
 * Launches an external source tile and reports whether the launch worked. Handle reads the
 * "requestId" parameter, gives its string form to the use case through SetSourceTileId and then
 * calls Execute. Both the result callback and the error callback send a reply, and the error path
 * passes -1. ConvertLaunchResponse maps the integer outcome to a status word in the reply's Data.
 */
using System;
using MobileBFF.Gateway.Model;
using Tizen;
using Newtonsoft.Json;
using MobileBFF.Domain.ExtSource.Model;
using Newtonsoft.Json.Linq;

namespace MobileBFF.Gateway.Handler
{
    public class LaunchExtSourceTileHandler : IRequestHandler
    {

        private const string Tag = "MobileBFF.Gateway";
        private Domain.ExtSource.UseCase.LaunchSourceTile _launchTile;

        public LaunchExtSourceTileHandler(Domain.ExtSource.UseCase.LaunchSourceTile usecase)
        {
            _launchTile = usecase;
            Log.Info(Tag, "LaunchExtSourceTileHandler - Process " + usecase);
            Log.Info(Tag, "LaunchExtSourceTileHandler - constructor");

        }

        public void Handle(Gateway.Model.Request request, Action<Gateway.Model.Response> sendResponse)
        {
            Log.Info(Tag, "LaunchExtSourceTileHandler - Handle " + request);

            // A missing "requestId" leaves the object null, and requestId?.ToString() then passes
            // null to SetSourceTileId rather than throwing.
            request.Params.TryGetValue("requestId", out object requestId);

            _launchTile.SetSourceTileId(requestId?.ToString());

            _launchTile.Execute((int ret) =>
            {

                Log.Info(Tag, "LaunchExtSourceTileHandler - Handle Result ");
                Log.Info(Tag, JsonConvert.SerializeObject(ret));

                sendResponse(ConvertLaunchResponse(request, ret));

            },
            (Exception exception) =>
            {
                // Sending -1 here means an error still produces a reply, with the status
                // "abnormal".
                Log.Error(Tag, "LaunchExtSourceTileHandler - Handle Error " + exception.Message);
                sendResponse(ConvertLaunchResponse(request, -1));
            }
            , () =>
            {

            });
            Log.Info(Tag, "Select Done");

        }

        public void Dispose()
        {

            _launchTile.Dispose();
        }

        private Gateway.Model.Response ConvertLaunchResponse(Gateway.Model.Request request, int resp)
        {
            JObject respObject = new JObject();

            // The mapping is: 1 gives "ok", 0 gives "fail", and any other value, such as -1 from
            // the error callback or 2, gives "abnormal".
            if (resp == 1)
            {
                respObject["status"] = "ok";
            }
            else if (resp == 0)
            {
                respObject["status"] = "fail";
            }
            else
            {
                respObject["status"] = "abnormal";
            }

            return new Gateway.Model.Response()
            {
                Version = request.Version,
                Id = request.Id,
                SeqId = request.SeqId,
                StatusCode = "100",
                Data = respObject
            };
        }
    }

}
