/*
 * Exchanges quick-settings lists with one fixed remote application over a message port named
 * QuickSettingMessagePort. A lazily created singleton opens and starts listening on the local port
 * in its constructor, so the first access to Instance begins receiving. Incoming messages from
 * that application are routed by their externalRequest value. Their payload goes to every delegate
 * registered through RegisterEventHandler, as JSON or plain text, tagged with an EventTypes value.
 * Outgoing requests go through SendMessage, which first checks that the remote app and its port
 * are running and otherwise sends nothing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Model
{
    internal class SettingMessagePortHandler
    {
        private readonly MessagePort messagePort;
        /// <summary>
        /// The local port, the remote-port check and every send all get this one flag, so they
        /// agree on the port mode.
        /// </summary>
        private readonly bool isTrustedPort = false;
        private const string SettingPortName = "QuickSettingMessagePort";
        /// <summary>
        /// Multicast delegate that stays null until a handler is registered; events arriving before
        /// then are dropped by the null-conditional invokes.
        /// </summary>
        private ChangeSettingDataHandler notifier = null;

        public delegate void ChangeSettingDataHandler(EventTypes eventType, string strJson);

        private static SettingMessagePortHandler instance;
        /// <summary>
        /// The first get builds the instance, which opens the port and starts listening as a side
        /// effect.
        /// </summary>
        public static SettingMessagePortHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    Logger.Debug("Creating an instance of SettingMessagePortHandler");
                    instance = new SettingMessagePortHandler();
                }

                return instance;
            }
        }

        /// <summary>
        /// Tells handlers which payload they got. DefaultSettings and CurrentSettings carry a JSON
        /// string array, and SaveSettings carries the raw response string.
        /// </summary>
        public enum EventTypes
        {
            DefaultSettings = 0,
            CurrentSettings = 1,
            SaveSettings = 2,
        }

        private SettingMessagePortHandler()
        {
            messagePort = new MessagePort(SettingPortName, isTrustedPort);
            messagePort.MessageReceived += OnMessageReceived;
            messagePort.Listen();
        }

        ~SettingMessagePortHandler()
        {
            messagePort.MessageReceived-= OnMessageReceived;
        }

        /// <summary>
        /// Messages from any other app id, or without an externalRequest string, are ignored after
        /// the app id is logged.
        /// </summary>
        private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            Logger.Debug("Remote AppId: " + e.Remote.AppId);

            if (e.Remote.AppId.Equals("com.quavilor.tv.home.sidebar") && e.Message.TryGetItem("externalRequest", out string strRequestType))
            {
                switch (strRequestType)
                {
                    case "SendDefaultSettingList":
                        if (e.Message.TryGetItem("responce", out IEnumerable<string> compList))
                        {
                            // The list is re-serialized as a JSON array; for example, items a and
                            // b become ["a","b"], the shape GenerateDataList deserializes.
                            notifier?.Invoke(EventTypes.DefaultSettings, JsonConvert.SerializeObject(compList));
                        }
                        else
                        {
                            Logger.Error("Failed: e.Message.TryGetItem()");
                        }
                        break;

                    case "SendCurrentSettingList":
                        try
                        {
                            if (e.Message.TryGetItem("responce", out IEnumerable<string> compListNew))
                            {
                                notifier?.Invoke(EventTypes.CurrentSettings, JsonConvert.SerializeObject(compListNew));
                            }
                            else
                            {
                                Logger.Error("Failed: e.Message.TryGetItem()");
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only this case notifies handlers on an exception, sending a
                            // CurrentSettings event with an empty string in place of JSON.
                            Logger.Error("Encountered Exception while getting 'responce': " + ex.Message);
                            notifier?.Invoke(EventTypes.CurrentSettings, string.Empty);
                        }
                        break;

                    case "SavedCurrentSettingList":
                        if (e.Message.TryGetItem("responce", out string strResponse))
                        {
                            // The response text is forwarded unchanged, not JSON-encoded.
                            notifier?.Invoke(EventTypes.SaveSettings, strResponse);
                        }
                        else
                        {
                            Logger.Error("Failed: e.Message.TryGetItem()");
                        }
                        break;

                    default:
                        // No actions needed
                        break;
                }
            }
        }

        /// <summary>
        /// Returns nothing; a target that is not running or a failed send is only logged. ExtraData
        /// is added only when the extra string is not null, empty or whitespace.
        /// </summary>
        public void SendMessage(string strRequestType, string strExtraData = "")
        {
            Logger.Info("SendMessage strRequestType: " + strRequestType + " strExtraData: " + strExtraData);

            if (CheckRemotePort())
            {
                try
                {
                    using (Bundle data = new Bundle())
                    {
                        data.AddItem("externalRequest", strRequestType);
                        if (!string.IsNullOrWhiteSpace(strExtraData))
                        {
                            data.AddItem("ExtraData", strExtraData);
                        }
                        messagePort.Send(data, "com.quavilor.tv.home.sidebar", SettingPortName, isTrustedPort);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception while sending message: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// True only when the remote app is running and its port of the same name reports running;
        /// any exception counts as false.
        /// </summary>
        private bool CheckRemotePort()
        {
            bool isSuccess = false;

            Logger.Info("Checking remote port");
            try
            {
                if (ApplicationManager.IsRunning("com.quavilor.tv.home.sidebar"))
                {
                    // The RemotePort is disposed right after the check, so each send creates a
                    // fresh one.
                    using (RemotePort remotePort = new RemotePort("com.quavilor.tv.home.sidebar", SettingPortName, isTrustedPort))
                    {
                        if (remotePort.IsRunning())
                        {
                            Logger.Info("Success...");
                            isSuccess = true;
                        }
                        else
                        {
                            Logger.Error("Failed: QuickSettingMessagePort not running.");
                        }
                    }
                }
                else
                {
                    Logger.Error("Failed: com.quavilor.tv.home.sidebar not running.");
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception: " + ex.Message);
            }

            return isSuccess;
        }

        public void RegisterEventHandler(ChangeSettingDataHandler eventHandler)
        {
            // Registering the same handler twice makes it run twice per event; each unregister
            // removes one occurrence.
            notifier += eventHandler;
        }

        public void UnregisterEventHandler(ChangeSettingDataHandler eventHandler)
        {
            notifier -= eventHandler;
        }
    }
}
