/*
 * Fetches a resource by path and replies with its Base64 content. The requestId parameter is
 * stored as the IconPath of a Resource passed to the use case. ConvertAppTileList puts the
 * result's Path back under the same requestId key, so the caller can match the data to what it
 * asked for.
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
    public class GetResourceRequestHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";

        private GetResource _getResource;

        public GetResourceRequestHandler(GetResource usecase)
        {
            _getResource = usecase;
            Log.Info(Tag, "GetResourceRequestHandler - Process " + usecase.ToString());
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Log.Info(Tag, "GetResourceRequestHandler - Handle " + request.ToString());
            request.Params.TryGetValue("requestId", out object requestId);
            _getResource?.SetResource(new Resource() { IconPath = requestId.ToString() });
            _getResource?.Execute((resource) => sendResponse(ConvertAppTileList(request, resource)),
                (exception) => { },
                () => { });
        }

        public void Dispose()
        {
            _getResource?.Dispose();
        }

        private Response ConvertAppTileList(Request request, ResourceResponse resource)
        {
            var data = new JObject();
            // This reply sets no StatusCode, unlike the other handlers here, which set "100". Data
            // holds only requestId and base64.
            data.Add("requestId", resource.Path);
            data.Add("base64", resource.Base64);
            var response = new Response()
            {
                Version = request.Version,
                Id = request.Id,
                SeqId = request.SeqId,
                Data = data
            };
            return response;
        }
    }
}
