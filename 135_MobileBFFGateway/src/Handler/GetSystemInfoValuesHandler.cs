/*
 * Reads a batch of system info values and replies with the JSON the use case returns. Handle
 * parses key_names into SystemInfoValues entries, passes them with entry_count through SetRequest,
 * and runs Execute. The result string is logged and then parsed into the response's Data by
 * ConvertResponse.
 */
using System;
using System.Collections.Generic;
using MobileBFF.Domain;
using MobileBFF.Domain.FMS.Model;
using MobileBFF.Domain.FMS.UseCase;
using MobileBFF.Gateway.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen;

namespace MobileBFF.Gateway.Handler
{
    public class GetSystemInfoValuesHandler : IRequestHandler
    {
        private const string Tag = "MobileBFF.Gateway";

        private GetSystemInfoValues _GetSystemInfoValue;

        public GetSystemInfoValuesHandler(GetSystemInfoValues GetSystemInfoValue)
        {
            _GetSystemInfoValue = GetSystemInfoValue;
        }

        public void Handle(Request request, Action<Response> sendResponse)
        {
            request.Params.TryGetValue("entry_count", out object entry_count);
            request.Params.TryGetValue("key_names", out object params1);

            // Parsing, SetRequest and Execute share one try block. A missing parameter or
            // malformed JSON is therefore logged as an error, and no response is sent.
            try
            {
                List<SystemInfoValues> keys = JsonConvert.DeserializeObject<List<SystemInfoValues>>(params1.ToString());
                _GetSystemInfoValue.SetRequest(entry_count.ToString(), keys);
                _GetSystemInfoValue.Execute(
                    (ret) =>
                    {
                        Log.Info(Tag, JsonConvert.SerializeObject(ret));
                        sendResponse(ConvertResponse(request, ret));
                    },
                    (exception) => {},
                    () => {});
            }
            catch (Exception e)
            {
                Log.Error(Tag, $"Exception : {e}");
            }
        }

        public void Dispose()
        {
            _GetSystemInfoValue.Dispose();
        }

        private Response ConvertResponse(Request request, string resp)
        {
            // JObject.Parse requires the result to be a JSON object, so an array or a plain value
            // throws here, inside the result callback.
            var response = new Response()
            {
                Version = request.Version,
                Id = request.Id,
                SeqId = request.SeqId,
                StatusCode = "100",
                Data = JObject.Parse(resp),
            };
            return response;
        }
    }
}
