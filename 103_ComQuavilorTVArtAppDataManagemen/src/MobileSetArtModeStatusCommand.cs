/*
 * Turns art mode on or off at a mobile device's request by launching the art app with a mode.
 * Execute parses "value" and rejects a missing or unknown value with an error. It then prepares a
 * response holding the status and picks the launch mode from the current UI status. LaunchWithMode
 * sends the app-control request with that mode, a mobile requester and the response.
 */
using System;
using Tizen.Applications;
using Tizen.Multimedia;
using Tizen.TV.UIFW;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileSetArtModeStatusCommand : MobileArtCommandBase
    {
        private string status;

        public MobileSetArtModeStatusCommand(string data) : base(data)
        {
            this.status = string.Empty;
        }

        public override void Execute()
        {
            ArtLog.I("MobileSetArtModeStatusCommand Execute");
            try
            {
                ArtLog.I("Message Received data " + Data);
                var json = Newtonsoft.Json.Linq.JObject.Parse(Data);
                // A missing "value" gives null, which the empty check below reports as
                // INVALID_PARAMETER rather than as a parse failure.
                status = json["value"]?.ToString();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.REQUEST_PARSE_FAIL, RequestID, Data);
                return;
            }

            if (string.IsNullOrEmpty(status))
            {
                ArtLog.E("IsNullOrEmpty status");
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
                return;
            }

            AppUIStatus staus = ArtScreenAPI.GetUIStatus();


            var oJson = GetCommonResponse();
            oJson["status"] = status;

            var sendMessage = oJson.ToString();

            // Values are compared case-sensitively, so "On" falls to the last branch and gets
            // INVALID_PARAMETER.
            if (status == "on")
            {
                // With "on" in any other UI status, nothing is launched and no reply is sent.
                if (staus == AppUIStatus.FullScreen || staus == AppUIStatus.Navigation)
                {
                    // launch with fullscreen-forced
                    if (MobileManager.Instance.IsPossibleToLaunch())
                    {
                        // FullScreen relaunches with "fullscreen"; Navigation, the only other
                        // status that reaches here, uses "fullscreen-forced".
                        var mode = staus == AppUIStatus.FullScreen ? "fullscreen" : "fullscreen-forced";
                        ArtLog.E($"AppUIStatus : {staus} , launch mode : {mode}");
                        LaunchWithMode(mode, sendMessage);
                    }
                    else
                    {
                        ArtLog.W("Do not send DATA_EVENT_SET_MOBILE_PREVIEW by m_IsPossibleToLaunch");
                        IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.TEMPORARILY_UNAVAILABLE,
                            RequestID, Data);
                    }
                }
            }
            else if (status == "off")
            {
                // launch with exit
                if (staus != AppUIStatus.FullScreen)
                {
                    // With "off" in full-screen, nothing is launched and nothing is sent; every
                    // other status launches with "exit".
                    LaunchWithMode("exit", sendMessage);
                }
            }
            else
            {
                ArtLog.E("status : " + status);
                IoTServerControl.Instance.SendError(MobileDefine.MobileErrorCode.INVALID_PARAMETER, RequestID, Data);
            }
            return;
        }

        public override string ToString()
        {
            return "MobileSetArtModeStatusCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// The response message travels in the launch extra data as mobileResponse when it is not
        /// null or empty. A launch failure is only logged, so the caller sends no error.
        /// </summary>
        internal void LaunchWithMode(string mode, string message = null)
        {
            ArtLog.E("LaunchWithMode : " + mode);
            AppControl appControl = new AppControl();
            appControl.ApplicationId = Config.Define.ApplicationID.ArtApp;
            appControl.ExtraData.Add("mode", mode);
            appControl.ExtraData.Add("requester", "mobile");
            if (!string.IsNullOrEmpty(message))
            {
                appControl.ExtraData.Add("mobileResponse", message);
            }
            try
            {
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
        }
    }
}
