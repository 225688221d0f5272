/*
 * Answers a request with the list of external sources returned by a use case. Handle hands Execute
 * a result callback, and ConvertSourceTiles turns each ExtSources item into a JSON object and
 * collects them into an array. That array becomes the reply's Data, alongside the request's
 * Version, Id and SeqId. The list is logged as JSON only after the reply has been sent. Dispose
 * passes disposal on to the use case.
 */
using System.Collections.Generic;
using System;
using MobileBFF.Gateway.Model;
using Tizen;
using Newtonsoft.Json;
using MobileBFF.Domain.ExtSource.Model;
using Newtonsoft.Json.Linq;

namespace MobileBFF.Gateway.Handler
{
    public class GetExtSourcesHandler : IRequestHandler
    {

        private const string Tag = "MobileBFF.Gateway";
        private Domain.ExtSource.UseCase.GetExtSources _getExtSources;

        public GetExtSourcesHandler(Domain.ExtSource.UseCase.GetExtSources usecase)
        {
            _getExtSources = usecase;
            Log.Info(Tag, "GetExtSourcesHandler - Process " + usecase);
            Log.Info(Tag, "GetExtSourcesHandler - constructor");

        }

        public void Handle(Gateway.Model.Request request, Action<Gateway.Model.Response> sendResponse)
        {
            Log.Info(Tag, "GetExtSourcesHandler - Handle " + request);

            _getExtSources.Execute((List<ExtSources> extSources) =>
            {

                Log.Info(Tag, "GetExtSourcesHandler - Handle Result ");

                sendResponse(ConvertSourceTiles(request, extSources));

                Log.Info(Tag, JsonConvert.SerializeObject(extSources));

            },
            (Exception exception) =>
            {

            }
            , () =>
             {

             });
            Log.Info(Tag, "GetSource Done");

        }

        public void Dispose()
        {

            _getExtSources.Dispose();
        }

        /// <summary>
        /// Builds one array entry per source, in list order, with the keys sourceId, title,
        /// powerState, icon, iconType, powerOffIcon and currentSource. An empty list yields an
        /// empty array and still produces a reply.
        /// </summary>
        private Gateway.Model.Response ConvertSourceTiles(Gateway.Model.Request request, List<ExtSources> extSources)
        {

            JArray extSourceJsonArray = new JArray();

            extSources.ForEach((ExtSources extSource) =>
            {
                JObject extSourceJsonObj = new JObject();
                // The JSON key names differ from the model's: Id becomes sourceId, IconPath
                // becomes icon and PowerOffIconPath becomes powerOffIcon.
                extSourceJsonObj.Add("sourceId", extSource.Id);
                extSourceJsonObj.Add("title", extSource.Title);
                extSourceJsonObj.Add("powerState", extSource.PowerState);
                extSourceJsonObj.Add("icon", extSource.IconPath);
                extSourceJsonObj.Add("iconType", extSource.IconType);
                extSourceJsonObj.Add("powerOffIcon", extSource.PowerOffIconPath);
                extSourceJsonObj.Add("currentSource", extSource.CurrentSource);

                extSourceJsonArray.Add(extSourceJsonObj);
            });

            return new Gateway.Model.Response()
            {
                Version = request.Version,
                Id = request.Id,
                SeqId = request.SeqId,
                StatusCode = "100",
                Data = extSourceJsonArray
            };
        }

    }

}
