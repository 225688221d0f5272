/*
 * Sends a serial-number registration request and records the server's verdict on the model.
 * UpdateDeviceSN awaits RequestManager with an event name made unique by the view ID. It parses
 * the reply into Result, ErrorCode and ErrorMessage, then passes the raw response to the callback,
 * which can read those properties.
 */
using CSAccount.Common_Util;
using static CSAccount.Common_Util.SSOServerResponse;
using MyAccountTextResources;

namespace CSAccount.TVRegister
{
    internal class TVRegisterModel
    {
        public string Result { get; set; } = string.Empty;
        public string ErrorCode { get; set; } = string.Empty;
        public string ErrorMessage { get; set; } = string.Empty;

        private readonly string viewID;

        public TVRegisterModel(string viewID)
        {
            this.viewID = viewID;
        }

        public async void UpdateDeviceSN(string guid, string sn, string deviceId, _EventHandler cb)
        {
            string response = await RequestManager.UpdateDeviceSNRegister(guid, sn, deviceId, SSOUtil.GetUniqueEventName(SSOEvent.EVENT_SN_UPDATE, viewID));

            SSOLogger.Info("response from server : " + response);

            // A null or empty response invokes no callback and leaves the properties unchanged.
            // The properties are not reset on each call, so earlier values persist unless they are
            // overwritten.
            if (!string.IsNullOrEmpty(response))
            {
                try
                {
                    RestResponse restResponse = ResponseBase<RestResponse>.GetResult(response);
                    if (restResponse != null)
                    {
                        Result = restResponse.Stat;
                        if ("fail" == Result && restResponse.Error != null)
                        {
                            ErrorCode = restResponse.Error.Code;
                            ErrorMessage = restResponse.Error.Msg;
                        }
                    }
                }
                catch (System.Exception e)
                {
                    SSOLogger.Err(e.GetType().ToString());
                    // A parse failure sets Result to fail but leaves ErrorCode and ErrorMessage as
                    // they were.
                    Result = "fail";
                }

                cb?.Invoke(response);
            }
        }
    }
}
