/*
 * Finds the current input source type as a string. It first reads a stored config value, and when
 * that is empty or defers to the TV service, it asks the TV service under a 5 second timeout.
 */
using System;
using System.Linq;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Source = Tizen.TV.Broadcast.TVService.Types.Source;

namespace Tizen.Tv.App.CoBA.Components.MultiScreen
{
    public class SourceHandler
    {
        private const int TIMEOUT_MSEC = 5000;
        public static string GetCurrentSourceType()
        {
            string ret = string.Empty;
            FSConfigAdapter.GetInstance().GetConfigStr("memory/eden/source/current_source", out ret);

            try
            {
                // An empty value or "tv-service" triggers the service query. A JSON value with a
                // "uuid" field yields that field without its "SOURCE_TYPE_" prefix, so
                // "SOURCE_TYPE_X" becomes "X". Any other value is returned as stored, and a parse
                // failure returns the raw value.
                if (string.IsNullOrEmpty(ret) || ret.Equals("tv-service"))
                {
                    ret = GetCurrentSourceTypeViaTVServiceAPI();
                }
                else if (ret.Contains("uuid"))
                {
                    ret = Newtonsoft.Json.Linq.JObject.Parse(ret)["uuid"].ToString().Replace("SOURCE_TYPE_", "");
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error("[MVP] Exception: " + ex.Message);
            }

            FSLogger.Error("[MVP] CurrentSourceType:[" + ret + "]");

            return ret;

        }

        public static string GetCurrentSourceTypeViaTVServiceAPI()
        {
            FSLogger.Info("[MVP] GetCurrentSourceTypeViaTVServiceAPI");

            // -1 is a sentinel for no reported source. If the call times out or fails before
            // filling it, it stays -1 and becomes an empty string on return.
            Source source = (Source)(-1);
            int result = 0;

            FSTimeoutCall.Run<object>(o =>
            {
                using (var Source = TVServiceAPI.Instance().CreateSourceControl(Profile.DVB, 0))
                    result = Source.GetCurrentSourceInfo(ref source);
            }, null, TIMEOUT_MSEC);

            FSLogger.Info($"[MVP] GetCurrentSourceInfo source : {source}");

            // A result other than 1 is only logged; whatever source was filled in is still
            // returned.
            if (result != 1)
                FSLogger.Error($"[MVP] Cannot get current source type !!! result : {result}");

            FSLogger.Error($"[MVP] GetCurrentSourceTypeViaTVServiceAPI:[{source}]");

            return (int)source == -1 ? string.Empty : source.ToString();
          
        }
    }
}
