/*
 * Looks up ambient data for the package named by the request's targetPkgId parameter and replies
 * with it as a JSON object. Handle stores that id on the use case before calling Execute, so the
 * id must be set first. Only the result callback produces a response. ConvertFunctionSectionList
 * copies the request's Version, Id and SeqId into the reply so the caller can match it to its
 * request.
 */
using System;
using MobileBFF.Domain;
using MobileBFF.Domain.Apps.Model;
using MobileBFF.Domain.Apps.UseCase;
using MobileBFF.Gateway.Model;
using Newtonsoft.Json.Linq;
using Tizen;

namespace MobileBFF.Gateway.Handler
{
    public class GetAmbientDataForNFTRequestHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";

        /// <summary>
        /// Injected use case. Every null-conditional call below skips the work when it is null, and
        /// Dispose releases it.
        /// </summary>
        private GetAmbientNFTData _getAmbientData;

        public GetAmbientDataForNFTRequestHandler(GetAmbientNFTData usecase)
        {
            _getAmbientData = usecase;
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Log.Info(Tag, "GetAmbientDataForNFTRequestHandler - Handle " + request.ToString());
            request.Params.TryGetValue("targetPkgId", out object targetPkgId);
            _getAmbientData?.SetAppTile(new AppTile() { Id = targetPkgId.ToString() });
            _getAmbientData?.Execute((ambientData) => sendResponse(ConvertFunctionSectionList(request, ambientData)),
                (exception) => { },
                () => { });
        }

        public void Dispose()
        {
            _getAmbientData?.Dispose();
        }

        private Response ConvertFunctionSectionList(Request request, AmbientNFTData ambientData)
        {
            var targetAppObject = new JObject();
            targetAppObject.Add("targetAppId", ambientData.targetAppId);
            targetAppObject.Add("data", ambientData.data);

            // The envelope echoes the request identifiers and carries a fixed status code of "100"
            // whatever the data holds.
            var response = new Response()
            {
                Version = request.Version,
                Id = request.Id,
                SeqId = request.SeqId,
                StatusCode = "100",
                Data = targetAppObject,
            };
            return response;
        }
    }
}
