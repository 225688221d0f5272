/*
 * Serves the recommended-app-tiles request by running the GetRecommendedAppTiles use case with no
 * parameters and converting its result through rUtil.ConvertAppTileList, the same conversion the
 * other app-tile handlers use. The constructor logs the use case with ToString, so it expects a
 * non-null instance. Later calls tolerate null through the null-conditional operator.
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
    public class GetRecommedAppTilesRequestHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";

        private GetRecommendedAppTiles _getRecommendAppTiles;

        public GetRecommedAppTilesRequestHandler(GetRecommendedAppTiles usecase)
        {
            _getRecommendAppTiles = usecase;
            Log.Info(Tag, "GetRecommedAppTilesRequestHandler - Process " + usecase.ToString());
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Log.Info(Tag, "GetRecommedAppTilesRequestHandler - Handle " + request.ToString());
            _getRecommendAppTiles?.Execute((appTiles) => sendResponse(rUtil.ConvertAppTileList(request, appTiles)),
                (exception) => { },
                () => { });
        }

        public void Dispose()
        {
            _getRecommendAppTiles?.Dispose();
        }
    }
}
