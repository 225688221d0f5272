/*
 * Answers a request for an integer system setting named by the request's "key" parameter. Handle
 * passes the key's string form to the use case through Setkey before calling Execute. The result
 * callback wraps the integer as a JSON object under "value" and sends it with the request's
 * Version, Id and SeqId. Dispose passes disposal on to the use case.
 */
using MobileBFF.Gateway.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Tizen;

namespace MobileBFF.Gateway.Handler
{
    public class GetSystemInfoIntHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";
        private MobileBFF.Domain.FMS.UseCase.GetSystemInfoInt _fmsService;
        public GetSystemInfoIntHandler(MobileBFF.Domain.FMS.UseCase.GetSystemInfoInt usecase)
        {
            _fmsService = usecase;
        }

        public void Handle(Gateway.Model.Request request, Action<Gateway.Model.Response> sendResponse)
        {
            Log.Debug(Tag, "GetSystemInfoIntHandler - Handle " + request);
            request.Params.TryGetValue("key", out object value);
            // When the use case is null, the ?. operator skips the call entirely, including the
            // evaluation of value.ToString().
            _fmsService?.Setkey(value.ToString());

            _fmsService?.Execute((int ret) =>
             {

                 Log.Info(Tag, "GetSystemInfoIntHandler - Handle Result ");
                 Log.Info(Tag, JsonConvert.SerializeObject(ret));

                 sendResponse(ConvertResponse(request, ret));

             },
             (Exception exception) =>
             {

             }, () =>
             {

             });
            Log.Info(Tag, "get Done");

        }



        public void Dispose()
        {
            _fmsService?.Dispose();

        }
        private Gateway.Model.Response ConvertResponse(Gateway.Model.Request request, int resp)
        {

            JObject respObject = new JObject();
            // For example, a result of 3 is sent as {"value": 3} with status "100".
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
