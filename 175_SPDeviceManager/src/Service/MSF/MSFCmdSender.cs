using Newtonsoft.Json;
using SPDeviceManager.Configs;
using Tizen.TV.Service.CoBA.Common;

namespace SPDeviceManager.Service.MSF
{
    /// <summary>
    /// Sends the TV's answers to the phone on the app's MSF channel. With no channel, or one that
    /// is not connected, a message is logged and dropped.
    /// </summary>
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

            // Every answer goes to the app's request event with the "broadcast" target, so every
            // client on the channel receives it.
            Channel.Publish(Constants.MSF_REQUEST_EVENT, JsonConvert.SerializeObject(obj), "broadcast");
        }
    }
}
