/*
 * Serves the recent-app-tiles request: it reads no parameters, runs the GetRecentAppTiles use case
 * and sends the tiles back through the shared rUtil.ConvertAppTileList conversion, so the reply
 * format matches the other app-tile handlers. Only the result callback responds, because the error
 * and completion callbacks do nothing. Dispose releases the use case.
 */
using System;
using MobileBFF.Domain;
using MobileBFF.Domain.Apps.Model;
using MobileBFF.Domain.Apps.UseCase;
using MobileBFF.Gateway.Handler.Util;
using MobileBFF.Gateway.Model;
using Tizen;

namespace MobileBFF.Gateway.Handler
{
    public class GetRecentAppTilesRequestHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";

        private GetRecentAppTiles _getRecentAppTiles;

        public GetRecentAppTilesRequestHandler(GetRecentAppTiles usecase)
        {
            _getRecentAppTiles = usecase;
            Log.Info(Tag, "GetRecentAppTilesRequestHandler - Process " + usecase.ToString());
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Log.Info(Tag, "GetRecentAppTilesRequestHandler - Handle " + request.ToString());
            _getRecentAppTiles?.Execute((appTiles) => sendResponse(rUtil.ConvertAppTileList(request, appTiles)),
                (exception) => { },
                () => { });
        }

        public void Dispose()
        {
            _getRecentAppTiles?.Dispose();
        }
    }
}
