/*
 * Answers a request for a boolean system setting named by the request's "key" parameter. Handle
 * reads the key and hands its string form to the use case through Setkey. Only then does it call
 * Execute, so the use case instance held by this handler receives the key for this request before
 * it runs. The result callback wraps the boolean as a JSON object with a "value" field and sends
 * it with the request's identifiers.
 */
using MobileBFF.Gateway.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Tizen;

namespace MobileBFF.Gateway.Handler
{
    public class GetSystemInfoBoolHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";
        private MobileBFF.Domain.FMS.UseCase.GetSystemInfoBool _fmsService;
        public GetSystemInfoBoolHandler(MobileBFF.Domain.FMS.UseCase.GetSystemInfoBool usecase)
        {
            _fmsService = usecase;
            Log.Info(Tag, "GetSystemInfoBoolHandler - Process " + usecase);

        }

        public void Handle(Gateway.Model.Request request, Action<Gateway.Model.Response> sendResponse)
        {
            Log.Debug(Tag, "GetSystemInfoBoolHandler - Handle " + request);
            request.Params.TryGetValue("key", out object value);
            _fmsService?.Setkey(value.ToString());

            _fmsService?.Execute((Boolean ret) =>
             {

                 Log.Info(Tag, "GetSystemInfoBoolHandler - Handle Result ");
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
        /// <summary>
        /// Data is {"value": true} or {"value": false}, sent with status "100" and the request's
        /// Version, Id and SeqId.
        /// </summary>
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
