/*
 * Answers a request for a string system setting named by the request's "key" parameter. Handle
 * passes the key's string form to the use case through Setkey and then calls Execute. The result
 * callback wraps the string as a JSON object under "value" and sends it with the request's
 * Version, Id and SeqId and status "100". Dispose passes disposal on to the use case.
 */
using MobileBFF.Gateway.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Tizen;

namespace MobileBFF.Gateway.Handler
{
    public class GetSystemInfoStringHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";
        private MobileBFF.Domain.FMS.UseCase.GetSystemInfoString _fmsService;
        public GetSystemInfoStringHandler(MobileBFF.Domain.FMS.UseCase.GetSystemInfoString usecase)
        {
            _fmsService = usecase;
        }

        public void Handle(Gateway.Model.Request requestGetSystemInfo, Action<Gateway.Model.Response> sendResponse)
        {
            Log.Debug(Tag, "GetSystemInfoIntHandler - Handle " + requestGetSystemInfo);
            requestGetSystemInfo.Params.TryGetValue("key", out object value);
            _fmsService?.Setkey(value.ToString());

            // Setkey runs before Execute on the same use case instance. With a null use case both
            // calls are skipped and no reply is sent.
            _fmsService?.Execute((string ret) =>
             {

                 Log.Info(Tag, "GetSystemInfoStringHandler - Handle Result ");
                 Log.Info(Tag, JsonConvert.SerializeObject(ret));

                 sendResponse(ConvertResponse(requestGetSystemInfo, ret));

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
        private Gateway.Model.Response ConvertResponse(Gateway.Model.Request requestGetSystemInfo, String resp)
        {

            JObject respObject = new JObject();
            respObject["value"] = resp;

            return new Gateway.Model.Response()
            {
                Version = requestGetSystemInfo.Version,
                Id = requestGetSystemInfo.Id,
                SeqId = requestGetSystemInfo.SeqId,
                StatusCode = "100",
                Data = respObject
            };
        }




    }
}
