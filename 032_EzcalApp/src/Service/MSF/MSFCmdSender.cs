/*
 * Holds the SmartView channel used to reach the phone and publishes every reply as JSON on one
 * fixed broadcast path; until SetMSFChannel supplies a connected channel, SendDataToMobile logs
 * each message and drops it without raising an error.
 */
using EzcalApp.Models;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Service.MSF
{
    class MSFCmdSender : Singleton<MSFCmdSender>
    {
        SmartView.Channel Channel;

        public void SetMSFChannel(SmartView.Channel channel)
        {
            Channel = channel;
        }

        public void SendDataToMobile(object obj)
        {
            FSLogger.Error($"[MSG SEND] {JsonConvert.SerializeObject(obj)}");

            if ((object)Channel == null)
            {
                FSLogger.Error("channel is null");
                return;
            }

            if (!Channel.IsConnected())
            {
                FSLogger.Error("channel is not connect");
                return;
            }

            Channel.Publish("/sec/tv/appdata/ezcalapp", JsonConvert.SerializeObject(obj), "broadcast");
        }
    }
}
