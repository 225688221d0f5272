/*
 * Gates a smart-hub request on disclaimer agreement and network state, then parses the JSON reply
 * before handing it to the base parser. While parsing, it stores the reply's
 * rsp.homeRecommendation text, or "false", under a configuration key. A feature flag, read once
 * and cached, overrides the reply and forces "false".
 */
namespace Tizen.TV.Service.CoBA.Core
{
    using global::System.Collections.Generic;
    using Newtonsoft.Json.Linq;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core.Util;
    using Tizen.TV.System.Config;

    public class MakeNextHome : MakeYourSmarthub
    {
        /// <summary>
        /// Builds a new empty list on every call; nothing is cached or filled here.
        /// </summary>
        public List<string> GetCategoryCache()
        {
            return new List<string>();
        }

        public override void RequestMakeYourSmartHub(ISmartHubListener listener)
        {
            // Both checks return silently without notifying the listener; the base request runs
            // only when the disclaimer is agreed and the network is connected.
            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() == false)
            {
                return;
            }

            if (FSNetworkUtil.FlagNetworkConnected() == false)
            {
                return;
            }

            FSLogger.DebugC(format: string.Empty);

            base.RequestMakeYourSmartHub(listener);
        }

        /// <summary>
        /// Returns false for null or empty input, JSON without "rsp", or any exception; otherwise
        /// it returns the base parser's result. The config value is written before base parsing, so
        /// it stays stored even if the base parse then fails.
        /// </summary>
        internal override bool ParseJson(string rawData)
        {
            string configKey = "db/eden/homeRecommendation";

            try
            {
                if (string.IsNullOrEmpty(rawData))
                {
                    return false;
                }

                var AllData = JObject.Parse(rawData);

                if (AllData["rsp"] == null)
                {
                    FSLogger.ErrorC(format: "The JSON is different.");
                    return false;
                }

                // The force-disable flag wins over whatever the reply contains.
                if (IsEdenForceDisableUG)
                {
                    FSLogger.ErrorC(format: "UG is force disabled");
                    FSConfigAdapter.GetInstance().SetConfigStr(configKey, "false");
                }
                else if (AllData["rsp"]["homeRecommendation"] != null)
                {
                    FSLogger.ErrorC(format: "%s1:", s1: AllData["rsp"]["homeRecommendation"].ToString());
                    FSConfigAdapter.GetInstance().SetConfigStr(configKey, AllData["rsp"]["homeRecommendation"].ToString());
                }
                else
                {
                    FSLogger.ErrorC(format: "No homeRecommendation info");
                    FSConfigAdapter.GetInstance().SetConfigStr(configKey, "false");
                }

                return base.ParseJson(rawData);
            }
            catch (Newtonsoft.Json.JsonReaderException e)
            {
                FSLogger.DebugC(format: "JsonReaderException : %s1", s1: e.Message);
            }
            catch (global::System.Exception e)
            {
                FSLogger.Exception(e);
            }

            return false;
        }

        /// <summary>
        /// Null means the flag has not been read yet, so the lookup runs only until it succeeds
        /// once.
        /// </summary>
        bool? isEdenForceDisableUG = null;
        bool IsEdenForceDisableUG
        {
            get
            {
                try
                {
                    if (isEdenForceDisableUG == null)
                    {
                        isEdenForceDisableUG = system_info.GetCustomBoolean("com.quavilor/featureconf/eden.force_disable_ug");
                        FSLogger.InfoC(format: "IsEdenForceDisableUG: %s1", s1: isEdenForceDisableUG.Value ? "T" : "F");
                    }
                    return isEdenForceDisableUG.Value;
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error(e);
                }
                return false;
            }
        }
    }
}
