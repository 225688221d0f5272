/*
 * Shared helpers for Bixby action handlers. CommonWork logs a request's string parameters and runs
 * the handler's action; if the action throws, it answers the request with a FAILURE response.
 * GenerateResponse builds the JSON reply text, and SendResponseToBixby hands that text back to
 * Bixby under the request's handler key. The fixed result codes and user-data dictionaries supply
 * the reply's contents.
 */
using System.Collections.Generic;
using System;
using ZenlaLix.Common;
using Newtonsoft.Json;
using Tizen.Bixby;
using Newtonsoft.Json.Linq;

namespace MimeVex.ExtraService
{
    class BixbyActionHandlerBase
    {
        protected static readonly string STRING_RESULT_CODE_SUCCESS = "SUCCESS";
        protected static readonly string STRING_RESULT_CODE_FAILURE = "FAILURE";
        protected static readonly string STRING_RESULT_CODE_ALREADY = "ALREADY";
        protected static readonly string STRING_RESULT_CODE_INVALID = "INVALID";
        protected static readonly string STRING_RESULT_CODE_EXCEPTION = "EXCEPTION";

        protected static readonly string STRING_YES = "Yes";
        protected static readonly string STRING_NO = "No";

        protected const string ResponseSID = "responseSID";
        protected const string ExceptionUnSupport = "Exception_UnSupport";
        protected const string ExceptionChangeIntensityMax = "Exception_ChangeIntensity_Max";
        protected const string ExceptionChangeIntensityMin = "Exception_ChangeIntensity_Min";

        /// <summary>
        /// These dictionaries are shared by every handler, and readonly fixes only the reference,
        /// so their contents stay mutable. Passed as userd, each one yields a user_response object
        /// with a single responseSID entry.
        /// </summary>
        protected static readonly Dictionary<string, string> UserDataExceptionUnSupport = new Dictionary<string, string>() { { ResponseSID, ExceptionUnSupport } };
        protected static readonly Dictionary<string, string> UserDataExceptionChangeIntensityMax = new Dictionary<string, string>() { { ResponseSID, ExceptionChangeIntensityMax } };
        protected static readonly Dictionary<string, string> UserDataExceptionChangeIntensityMin = new Dictionary<string, string>() { { ResponseSID, ExceptionChangeIntensityMin } };

        protected static void PrintParams(ActionRequestEventArgs args)
        {
            foreach (var key in args.Parameters.Keys)
            {
                // Only string-valued parameters are logged. The type test comes first, so
                // GetItem<string> is never asked for a value of another type.
                if (args.Parameters.GetItem(key) is string)
                {
                    Logger.Error("param " + key + " : " + args.Parameters.GetItem<string>(key));
                }
            }
        }

        /// <summary>
        /// Nothing is sent when act completes normally. Any exception from logging or from act is
        /// caught and logged, then turned into a FAILURE response whose description is the
        /// exception message, which completes the request under args.ActionHandlerKey.
        /// </summary>
        protected static void CommonWork(ActionRequestEventArgs args, Action act)
        {
            try
            {
                PrintParams(args);
                act.Invoke();
            }
            catch (Exception ex)
            {
                Logger.Error("ex " + ex.ToString());
                SendResponseToBixby(args.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_FAILURE, ex.Message.ToString()));
            }
        }

        /// <summary>
        /// Builds a JSON array holding one object. Example: GenerateResponse("FAILURE", "x",
        /// UserDataExceptionUnSupport) yields an object with result_code FAILURE, description x and
        /// user_response {responseSID: Exception_UnSupport}. With desc null or empty and userd null
        /// or empty, only result_code is present.
        /// </summary>
        protected static string GenerateResponse(string result, string desc = null, Dictionary<string, string> userd = null)
        {
            var resp = new JObject();
            resp.Add(new JProperty("result_code", result));
            if (!string.IsNullOrEmpty(desc))
            {
                resp.Add(new JProperty("description", desc));
            }

            if (userd != null && userd.Count > 0)
            {
                //send error messages
                var userResponse = new JObject();
                foreach (KeyValuePair<string, string> kv in userd)
                {
                    userResponse.Add(new JProperty(kv.Key, kv.Value));
                }
                resp.Add(new JProperty("user_response", userResponse));
            }

            // JObject.ToString produces indented JSON, so the returned text spans several lines
            // inside the brackets.
            var returnString = "[" + resp.ToString() + "]";
            Logger.Error("resp : " + returnString);
            return returnString;
        }

        protected static void SendResponseToBixby(int actionHandlerKey, String response)
        {
            Bixby.Instance.CompleteExecutionRequestHandler(actionHandlerKey, response);
        }

        protected static void SetVoiceKPILog(string voiceID, string voiceKeyword = null, string tag = null)
        {
            Logger.Info("SetVoiceKPI data");
        }

        protected static void LaunchContent(ActionRequestEventArgs args, string tag, string launchType, string info)
        {
        }
    }
}
