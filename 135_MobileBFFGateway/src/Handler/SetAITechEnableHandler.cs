/*
 * Turns a request's "value" parameter into a boolean, hands it to a use case through SetAIValue
 * and then runs Execute. The result callback wraps the boolean returned by the use case as a JSON
 * object under "value". It sends that object with the request's Version, Id and SeqId and status
 * "100". Dispose passes disposal on to the use case.
 */
using MobileBFF.Gateway.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Tizen;

namespace MobileBFF.Gateway.Handler
{
    public class SetAITechEnableHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";
        private MobileBFF.Domain.AITech.UseCase.SetAITechEnable _aiTechInfo;
        public SetAITechEnableHandler(MobileBFF.Domain.AITech.UseCase.SetAITechEnable usecase)
        {
            _aiTechInfo = usecase;
            Log.Info(Tag, "SetAITechEnableHandler - Process " + usecase);

        }

        public void Handle(Gateway.Model.Request request, Action<Gateway.Model.Response> sendResponse)
        {
            Log.Debug(Tag, "SetAITechEnableHandler - Handle " + request);
            request.Params.TryGetValue("value", out object value);
            // The test compares the parameter's string form exactly. "true" sets true, while
            // "True", "1", a missing value or anything else sets false.
            if (value?.ToString() == "true")
                _aiTechInfo?.SetAIValue(true);
            else
                _aiTechInfo?.SetAIValue(false);

            // The reply carries the value reported by Execute, not necessarily the one just set.
            _aiTechInfo?.Execute((Boolean ret) =>
            {

                Log.Info(Tag, "SetAITechEnableHandler - Handle Result ");
                Log.Info(Tag, JsonConvert.SerializeObject(ret));

                sendResponse(ConvertResponse(request, ret));

            },
             (Exception exception) =>
             {

             }, () =>
             {

             });
            Log.Info(Tag, "set Done");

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
