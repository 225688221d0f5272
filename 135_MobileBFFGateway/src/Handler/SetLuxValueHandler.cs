/*
 * Sets the lux value named in the request and replies with a status of ok or fail. Handle rejects
 * a request with no value parameter at once, answering fail. Otherwise it passes the value as text
 * to the use case, runs it, and turns the boolean result into the status.
 */
using System;
using MobileBFF.Domain;
using MobileBFF.Domain.FMS.Model;
using MobileBFF.Domain.FMS.UseCase;
using MobileBFF.Gateway.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen;

namespace MobileBFF.Gateway.Handler
{
    public class SetLuxValueHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";

        private SetLuxValue _fmsService;

        public SetLuxValueHandler(SetLuxValue usecase)
        {
            _fmsService = usecase;
            Log.Info(Tag, "SetLuxValueHandler - Process " + usecase.ToString());
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            Log.Debug(Tag, "SetLuxValueHandler - Handle " + request.ToString());
            request.Params.TryGetValue("value", out object value);
            // A missing key leaves value null, which is answered with fail without touching the
            // use case.
            if (value == null)
            {
                sendResponse(ConvertResponse(request, false));
                return;
            }
            // The value is passed in its string form, so a number 300 arrives as "300".
            _fmsService?.SetValue(value.ToString());
            _fmsService?.Execute(
                (ret) =>
                {
                    Log.Info(Tag, "SetLuxValueHandler - Handle Result ");
                    Log.Info(Tag, JsonConvert.SerializeObject(ret));
                    sendResponse(ConvertResponse(request, ret));
                },
                (exception) => {},
                () => {});
            Log.Info(Tag, "set Done");
        }

        public void Dispose()
        {
            _fmsService?.Dispose();
        }

        private Response ConvertResponse(Request request, bool resp)
        {
            var data = new JObject();
            // True becomes "ok" and false becomes "fail". Both are sent with status code "100", so
            // the outcome is carried only in Data.status.
            if(resp)
            {
                data["status"] = "ok";
            }
            else
            {
                data["status"] = "fail";
            }

            var response = new Response()
            {
                Version = request.Version,
                Id = request.Id,
                SeqId = request.SeqId,
                StatusCode = "100",
                Data = data,
            };
            return response;
        }
    }
}
