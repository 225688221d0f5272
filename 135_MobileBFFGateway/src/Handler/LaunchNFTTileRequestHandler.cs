using System;
using MobileBFF.Gateway.Model;
using Tizen;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;
using MobileBFF.Domain.Apps.UseCase;

using MobileBFF.Domain.Apps.Model;

namespace MobileBFF.Gateway.Handler
{
    public class LaunchNFTTileRequestHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";
        private LaunchNFTTile _NFTTiles;

        public LaunchNFTTileRequestHandler(LaunchNFTTile usecase)
        {
            this._NFTTiles = usecase;
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Tizen.Log.Debug(Tag, "LaunchNFTTileRequestHandler - Handle " + request.ToString());
            object id;
            request.Params.TryGetValue("targetAppId", out id);
            object playURL;
            request.Params.TryGetValue("action_play_url", out playURL);
            // Either value may be null when its key is absent; the two are set together before
            // Execute runs.
            _NFTTiles?.SetLaunchAppTileId(id != null ? id.ToString() : null,
                                               playURL != null ? playURL.ToString() : null);
            _NFTTiles?.Execute(ret =>
            {
                Tizen.Log.Info(Tag, "LaunchNFTTileRequestHandler - Handle " + "Result ");
                Tizen.Log.Info(Tag, JsonConvert.SerializeObject(ret));
                sendResponse(ConvertLaunchResponse(request, ret));
            }, exception =>
            {
                Tizen.Log.Error(Tag, "LaunchNFTTileRequestHandler - Handle error " + exception);
                // Reusing the requested id keeps targetAppId in the failure reply matched to the
                // request, for example status "fail" with the id the caller sent.
                sendResponse(ConvertLaunchResponse(request, new AppTile { Title = "fail", Id = id?.ToString() }));
            }, () => {});
            Tizen.Log.Info(Tag, "LaunchNFTTileRequestHandler done");
        }

        public void Dispose()
        {
            _NFTTiles?.Dispose();
        }

        /// <summary>
        /// Status comes straight from resp.Title, with no mapping, so resp must not be null.
        /// </summary>
        private Response ConvertLaunchResponse(Request request, AppTile resp)
        {
            JObject data = new JObject();

            data["status"] = resp.Title;
            data["targetAppId"] = resp.Id;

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
