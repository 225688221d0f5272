/*
 * Answers a request by running a use case that yields a string and returning that string to the
 * caller. The result callback handed to Execute puts the string into a JSON object with a single
 * "value" field and copies the request's Version, Id and SeqId into the reply. It then passes the
 * reply to sendResponse. Dispose passes disposal on to the use case.
 */
using MobileBFF.Gateway.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Tizen;

namespace MobileBFF.Gateway.Handler
{
    public class GetAITechSupportHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";
        private MobileBFF.Domain.AITech.UseCase.GetAITechSupported _aiTechInfo;
        public GetAITechSupportHandler(MobileBFF.Domain.AITech.UseCase.GetAITechSupported usecase)
        {
            _aiTechInfo = usecase;
        }

        public void Handle(Gateway.Model.Request request, Action<Gateway.Model.Response> sendResponse)
        {
            Log.Debug(Tag, "GetAITechSupportHandler - Handle " + request);

            _aiTechInfo?.Execute((String ret) =>
             {

                 Log.Info(Tag, "GetAITechSupportHandler - Handle Result ");
                 Log.Info(Tag, JsonConvert.SerializeObject(ret));

                 sendResponse(ConvertResponse(request, ret));

             },
             (Exception exception) =>
             {

             }, () =>
             {

             });
            Log.Info(Tag, "Get Done");

        }



        public void Dispose()
        {
            _aiTechInfo?.Dispose();

        }
        private Gateway.Model.Response ConvertResponse(Gateway.Model.Request request, String resp)
        {

            JObject respObject = new JObject();
            respObject["value"] = resp;

            // Every reply built here carries status "100", and the copied identifiers let the
            // caller pair it with its request.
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
