/*
 * Answers a saved multiview query. Handle runs the GetMultiViewSavedMode use case, and its result
 * callback passes the returned list of MultiviewData to ConvertResponse. ConvertResponse maps each
 * entry to a JSON object with id, title and extra_data, and the reply is sent with the request's
 * version, id and sequence id. In the shown code the reply is sent only from that result callback,
 * and when the use case is null nothing runs and nothing is sent. Dispose passes disposal on to
 * the use case.
 */
using System;
using MobileBFF.Domain.Multiview.Model;
using Tizen;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;
using MobileBFF.Domain.Multiview.UseCase;

using System.Collections.Generic;
using MobileBFF.Gateway.Model;

namespace MobileBFF.Gateway.Handler
{
    public class GetMultiViewSavedModeHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";
        private GetMultiViewSavedMode _muliviewService;

        public GetMultiViewSavedModeHandler(GetMultiViewSavedMode usecase)
        {
            this._muliviewService = usecase;
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Tizen.Log.Debug(Tag, "GetMultiViewSavedModeHandler - Handle " + request.ToString());

            _muliviewService?.Execute(ret =>
            {
                Tizen.Log.Info(Tag, "GetMultiViewSavedModeHandler - Handle " + "Result ");
                Tizen.Log.Info(Tag, JsonConvert.SerializeObject(ret));
                sendResponse(ConvertResponse(request, ret));
            }, exception => { }, () => {});
            Tizen.Log.Info(Tag, "Get Done");
	     
        }

        public void Dispose()
        {
            _muliviewService?.Dispose();
        }

        private Response ConvertResponse(Request request, List<MultiviewData> multiviewdata)
        {
            JArray getMultiviewDataResponse = new JArray();

            // Entries keep the list's order, and an empty list gives an empty JSON array; the list
            // itself must not be null.
            multiviewdata.ForEach(data =>
            {
                JObject getData = new JObject();
                getData.Add("id", data.Id);
                getData.Add("title", data.Title);
                getData.Add("extra_data", data.Extra_Data);
                getMultiviewDataResponse.Add(getData);
            });

            // StatusCode is fixed at "100" for every reply built here, whatever the list holds.
            return new Response
            {
                Version = request.Version,
                Id = request.Id,
                SeqId = request.SeqId,
                StatusCode = "100",
                Data = getMultiviewDataResponse
            };
        }
    }
}
