/*
 * Listens on a message port named QuickSettingMessagePort and serves one specific editor app. That
 * app can ask for the default setting list, ask for the current setting list, or save a new
 * current list. Each request is read from the "externalRequest" item of the incoming bundle. Each
 * reply is a new bundle whose "externalRequest" names the reply kind and whose "responce" item
 * carries the payload. Replies are sent back to that same app ID on the same port name. Messages
 * from other apps, messages without "externalRequest", and unknown request names get no reply.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.Tv.App.CoBA.Components.Hotel.Common;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal class SettingMessagePortHandler
    {
        private FSMessagePort messagePort;
        private const string SettingPortName = "QuickSettingMessagePort";

        public void StartSettingMessagePort()
        {
            FSLogger.DebugC("StartSettingMessagePort");
            messagePort = new FSMessagePort(SettingPortName);
            messagePort.RegisterOnMessageReceived(OnMessageReceived);
        }

        public void StopSettingMessagePort()
        {
            // A null port means Start was never called or Stop already ran, and this is logged as
            // an exception instead of thrown.
            if (messagePort == null)
            {
                FSLogger.Exception(new Exception("StopSettingMessagePort() has been called when messagePort is null."));
                return;
            }

            messagePort.UnregisterOnMessageReceived(OnMessageReceived);
            // Clearing the field lets a later Start create a fresh port.
            messagePort = null;
        }

        private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            string strReqType;
            FSLogger.DebugC("OnMessageReceived");

            // Both checks are needed because AppId is compared against the editor's ID below.
            if (e.Remote == null || e.Remote.AppId == null)
            {
                FSLogger.ErrorC("e.Remote.AppId is null");
                return;
            }

            FSLogger.InfoC("OnMessageReceived request sent by %s1.", e.Remote.AppId);

            // Only this exact app ID is served, and any other sender is logged above and then
            // ignored.
            if (e.Remote.AppId.Equals("com.quavilor.ep.hotel-quicksetting-editor"))
            {
                if (e.Message.TryGetItem("externalRequest", out strReqType))
                {
                    switch (strReqType)
                    {
                        case "GetDefaultSettingList":
                            SettingUtil.GetDefaultSettingItems(out string[] items);
                            // The null-conditional is used because the returned array may be null.
                            FSLogger.Debug($"strRequestType: {strReqType} items.Length: {items?.Length}");

                            using (var message = new Bundle())
                            {
                                message.AddItem("externalRequest", "SendDefaultSettingList");
                                // All three replies use the key spelled "responce", and the
                                // receiving side must read that same spelling.
                                message.AddItem("responce", items);
                                messagePort.SendMessage(message, "com.quavilor.ep.hotel-quicksetting-editor", SettingPortName);
                            }
                            break;

                        case "GetCurrentSettingList":
                            SettingUtil.GetCurrentSettingItems(out string[] curItems);

                            using (var message = new Bundle())
                            {
                                message.AddItem("externalRequest", "SendCurrentSettingList");
                                message.AddItem("responce", curItems);
                                messagePort.SendMessage(message, "com.quavilor.ep.hotel-quicksetting-editor", SettingPortName);
                            }
                            break;

                        case "SaveCurrentSettingList":
                            // The TryGetItem result is not checked, so the save below still runs
                            // when "ExtraData" is absent.
                            e.Message.TryGetItem("ExtraData", out string extraData);

                            using (var message = new Bundle())
                            {
                                message.AddItem("externalRequest", "SavedCurrentSettingList");
                                FSLogger.Debug($"strRequestType: {strReqType} strExtraData: {extraData}");
                                bool ret = SettingUtil.SaveCurrentSettingItems(extraData);
                                // The boolean result of the save becomes the string "success" or
                                // "failed" in the reply.
                                if (ret == true)
                                {
                                    message.AddItem("responce", "success");
                                }
                                else
                                {
                                    message.AddItem("responce", "failed");
                                }
                                messagePort.SendMessage(message, "com.quavilor.ep.hotel-quicksetting-editor", SettingPortName);
                            }
                            break;

                        // Unrecognised request names are dropped without a reply.
                        default:
                            break;
                    }
                }
            }
        }
    }
}
