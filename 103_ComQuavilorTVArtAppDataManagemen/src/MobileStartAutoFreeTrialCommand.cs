/*
 * Handles a phone's request to start an automatic free trial. IsServicePrepared checks readiness
 * in a fixed order: network, disclaimer agreement, then a non-empty vconf token. If any check
 * fails, the phone gets TEMPORARILY_UNAVAILABLE and nothing else happens. Otherwise, a server
 * trial command is queued when the device is known not to subscribe, and the common response is
 * sent either way.
 */
using Tizen.Applications;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using Newtonsoft.Json.Linq;
using static Com.Quavilor.TV.ArtApp.DataManagement.MobileDefine;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config.Define;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class MobileStartAutoFreeTrialCommand : MobileArtCommandBase
    {
        public MobileStartAutoFreeTrialCommand(string data) : base(data)
        {
        }

        public override void Execute()
        {
            ArtLog.E.Log("+");

            // Returning here means neither the trial request nor the common response is sent for
            // this request.
            if (IsServicePrepared() == false)
            {
                ArtLog.I.Log("TEMPORARILY_UNAVAILABLE data " + Data);
                IoTServerControl.Instance.SendError(MobileErrorCode.TEMPORARILY_UNAVAILABLE, RequestID, Data);
                return;
            }

            // 서버 자동 Free Trial request
            if (DataManager.Instance.GetSubscribeStatus(out bool isSubscriber) && (isSubscriber == false))
            {
                ArtLog.I.Log("Request start auto free trial");
                // Queued only when GetSubscribeStatus succeeds and reports a non-subscriber. If
                // the status cannot be read, or the device already subscribes, no trial is
                // requested.
                ServerManager.Instance.RequestCommand(new ServerPutAutoFreeTrialStartCommand());
            }

            // The success reply is sent whether or not a trial command was queued, so it only
            // confirms the request was accepted.
            JObject responseJson = GetCommonResponse();

            IoTServerControl.Instance.Send(responseJson.ToString());
            ArtLog.E.Log("-");
        }

        /// <summary>
        /// Returns at the first failing check, so each call triggers at most one of the recovery
        /// side effects below.
        /// </summary>
        internal bool IsServicePrepared()
        {
            // Checking whether the network connection has made.
            if (NetworkInfo.Instance.CheckNetworkStatus() == false)
            {
                ArtLog.E.Log("Network is not connected");
                // Starts network monitoring so that connectivity changes are watched after this
                // refusal.
                NetworkInfo.Instance.StartMonitorNetworkStatus();
                return false;
            }

            // Checking whether disclaimer is agreed or not
            if (VconfKeyUtil.IsDisclaimerAgreed() == false)
            {
                ArtLog.E.Log("Default disclaimer is not agreed!!");
                return false;
            }

            // Checking whether this terminal is registered.
            if (VconfKeyUtil.GetVconfString("db/comss/atoken", out string atoken) == false || string.IsNullOrEmpty(atoken))
            {
                ArtLog.E.Log("Fail to get atoken");
                // Registers for token changes so that the token's later arrival is observed; the
                // current request still fails.
                DataVconfCallback.Instance.RegisterAtokenCallback();
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            return "MobileStartAutoFreeTrialCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
