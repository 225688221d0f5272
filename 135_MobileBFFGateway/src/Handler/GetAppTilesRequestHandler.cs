/*
 * Forwards an app-tile request to the GetAppTiles use case without reading any parameters, and
 * turns the returned tiles into a response through rUtil.ConvertAppTileList. Only the result
 * callback sends anything, because the error and completion callbacks are empty. Dispose hands
 * cleanup to the use case.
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
    public class GetAppTilesRequestHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";

        private GetAppTiles _getAppTiles;

        public GetAppTilesRequestHandler(GetAppTiles usecase)
        {
            _getAppTiles = usecase;
            Log.Info(Tag, "GetAppTilesRequestHandler - Process " + usecase.ToString());
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Log.Debug(Tag, "GetAppTilesRequestHandler - Handle " + request.ToString());
            _getAppTiles?.Execute((appTiles) => sendResponse(rUtil.ConvertAppTileList(request, appTiles)),
                (exception) => { },
                () => { });
        }

        public void Dispose()
        {
            _getAppTiles?.Dispose();
        }
    }
}
