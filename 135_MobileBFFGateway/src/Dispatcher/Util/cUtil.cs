/*
 * Turns a raw JSON message into a Request with Newtonsoft.Json, so the dispatcher gets either a
 * parsed Request or null.
 */
using System;
using MobileBFF.Gateway.Model;
using Tizen;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MobileBFF.Domain.Apps.Model;
using Tizen.TV.Service.CoBA.Common;

namespace MobileBFF.Gateway.Dispatcher.Util
{
    public class cUtil
    {
        public static Request ConvertRequest(string message)
        {
            try
            {
                return JsonConvert.DeserializeObject<Request>(message);
            }
            catch(JsonException is_exception)
            {
                FSLogger.Exception(is_exception);

                // Only a JsonException is caught and logged here, and it yields null, so callers
                // must check for null before dispatching; other exceptions propagate.
                return null;
            }
        }
    }
}
