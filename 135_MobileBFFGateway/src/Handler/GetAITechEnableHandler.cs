/*
 * Answers a request by running a use case that reports a boolean and returning that value to the
 * caller. Handle gives the use case a result callback. When that callback fires, ConvertResponse
 * wraps the value as a JSON object with one "value" field and echoes the request's Version, Id and
 * SeqId so the reply can be matched to its request, and sendResponse delivers it. Dispose passes
 * disposal on to the use case.
 */
using MobileBFF.Gateway.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Tizen;

namespace MobileBFF.Gateway.Handler
{
    public class GetAITechEnableHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";
        private MobileBFF.Domain.AITech.UseCase.GetAITechEnable _aiTechInfo;
        public GetAITechEnableHandler(MobileBFF.Domain.AITech.UseCase.GetAITechEnable usecase)
        {
            _aiTechInfo = usecase;
            Log.Info(Tag, "GetAITechEnableHandler - Process " + usecase);

        }

        public void Handle(Gateway.Model.Request request, Action<Gateway.Model.Response> sendResponse)
        {
            Log.Debug(Tag, "GetAITechEnable - Handle " + request);

            // With a null use case the ?. operator skips Execute, so nothing runs and no reply is
            // sent.
            _aiTechInfo?.Execute((Boolean ret) =>
             {

                 Log.Info(Tag, "GetAITechEnable - Handle Result ");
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
        private Gateway.Model.Response ConvertResponse(Gateway.Model.Request request, Boolean resp)
        {

            JObject respObject = new JObject();
            respObject["value"] = resp;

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
