/*
 * Keeps one messaging channel open between the TV and its mobile clients, and routes incoming
 * messages. Connect requests the local service; that callback creates the channel, registers the
 * listeners and starts connecting. Connect then polls until OnConnect sees the host client and
 * marks the manager connected. SetChannel shares the channel with MSFCmdSender, so outgoing data
 * follows every reset. Client connect and disconnect events keep ClientDic current and pause the
 * app once no remote client remains. Incoming messages are split into JSON commands and raw demura
 * chunks, and both are handed to MSFMsgParser.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using SmartView;
using SPDeviceManager.Models;
using SPDeviceManager.Controls;
using SPDeviceManager.Managers;

namespace SPDeviceManager.Service.MSF
{
    internal class MSFManager : Singleton<MSFManager>
    {
        /// <summary>
        /// Guards AddListener so the same channel does not get its handlers twice. RemoveListener
        /// clears it during Disconnect, so the next channel gets its own listeners.
        /// </summary>
        bool isListnerAdded = false;
        /// <summary>
        /// Stops GetLocalResultHandler from running its setup again while a setup is already under
        /// way.
        /// </summary>
        bool isAddingLocalHandler = false;
        /// <summary>
        /// True while Connect is in progress. A second Connect call made during that time returns
        /// false instead of waiting.
        /// </summary>
        bool isConnecting = false;
        /// <summary>
        /// Set to true only when OnConnect sees the host client. IsConnected needs this flag and a
        /// live channel together.
        /// </summary>
        bool isConnected = false;

        private Channel Channel;
        /// <summary>
        /// Maps client id to client. It is filled on connect events and pruned on disconnect
        /// events. Disconnect walks it to close each client's channel.
        /// </summary>
        Dictionary<string, Client> ClientDic;
        MSFMsgParser msgParser;
        /// <summary>
        /// Counts AddListener registrations. The count is only logged, after a successful Connect.
        /// </summary>
        int lcnt = 0;
        /// <summary>
        /// Private, so instances come only through Singleton&lt;MSFManager&gt;.
        /// </summary>
        private MSFManager()
        {
            FSLogger.Error("MSFManager created");
            msgParser = new MSFMsgParser();
            ClientDic = new Dictionary<string, Client>();

        }

        /// <summary>
        /// Treats the channel as empty when the channel or its client list is missing, or when the
        /// list is empty. It is also empty when the list holds one entry and Me() is non-null, i.e.
        /// only this endpoint is left.
        /// </summary>
        bool IsAllClientDisconnected()
        {
            if (Channel == null) return true;
            if (Channel.Clientlist == null) return true;
            if (Channel.Clientlist.Size() == 0 || (Channel.Clientlist.Size() == 1 && Channel.Clientlist.Me() != null)) return true;
            return false;
        }

        /// <summary>
        /// Every channel change goes through here so MSFCmdSender always sends on the same channel.
        /// Passing null clears both.
        /// </summary>
        private void SetChannel(Channel channel)
        {
            Channel = channel;
            Singleton<MSFCmdSender>.GetInstance().SetMSFChannel(channel);
        }
        private void AddListener()
        {
            FSLogger.Error("AddListener");
            if (isListnerAdded)
            {
                FSLogger.Error("skip AddListener");
                return;
            }
            isListnerAdded = true;
            // The Set* calls replace any earlier handler. The message listener is added for the
            // path the mobile side publishes on.
            Channel.SetOnConnectListener(OnConnect);
            Channel.SetOnDisconnectListener(OnDisconnect);
            Channel.SetOnClientConnectListener(OnClientConnect);
            Channel.SetOnClientDisconnectListener(OnClientDisconnect);
            Channel.AddOnMessageListener("/sec/tv/appdata/sdm", OnMessage);
            lcnt++;
        }

        private void RemoveListener()
        {
            FSLogger.Error("RemoveListener");
            isListnerAdded = false;
            if (Channel == null) return;
            // Only the message listener is removed. The connect and disconnect handlers stay
            // attached to the old channel object.
            Channel.RemoveOnMessageListener("/sec/tv/appdata/sdm", OnMessage);
        }

        /// <summary>
        /// Callback for the GetLocal request that Connect starts. On failure it clears the channel,
        /// so Connect's polling runs out. On success, when no channel exists yet, it creates one,
        /// attaches the listeners and connects. isConnected stays false until OnConnect confirms
        /// the connection.
        /// </summary>
        private void GetLocalResultHandler(SmartView.Service service, Error error)
        {
            if (isAddingLocalHandler)
            {
                FSLogger.Error("skip add GetLocalResultHandler");
                return;
            }
            isAddingLocalHandler = true;
            if (service == null || error != null)
            {
                FSLogger.Error($"Fail to GetLocal! service: {service}, error: {error}");
                SetChannel(null);
                isConnected = false;
                isAddingLocalHandler = false;
                return;
            }
            if (Channel == null)
            {
                SetChannel(service.CreateChannel("com.quavilor.tv.sdm"));
                if (Channel == null)
                {
                    isConnected = false;
                    isAddingLocalHandler = false;
                    return;
                }
                isConnected = false;
                AddListener();
                // Connecting is asynchronous here; the connected state arrives later through
                // OnConnect.
                Channel.Connect();
                isAddingLocalHandler = false;
            }
        }
        /// <summary>
        /// Only a host client on a connected channel counts as success. It records the client and
        /// sets isConnected, which ends Connect's polling loop, then publishes the status.
        /// </summary>
        private void OnConnect(Client client)
        {
            FSLogger.Error("OnConnect");
            FSLogger.Error($"num of client: {Channel?.Clientlist?.Size()}, isHost: {client?.Host.ToString()}, ClientId: {client?.Id}");
            if (client == null || client.Channel == null || !client.Channel.IsConnected())
            {
                FSLogger.Error("Fail to connect channel.");
                return;
            }

            if (client.Host)
            {
                FSLogger.Error("Success to connect channel.");
                try
                {
                    // Add throws on a repeated id. The catch keeps a reconnect with the same id
                    // from stopping the success path.
                    ClientDic.Add(client.Id, client);
                }
                catch (Exception ex)
                {
                    FSLogger.Error($"err add clientDic: {ex}");
                }
                isConnected = true;
                NotifyAppStatus();
            }
        }

        /// <summary>
        /// Drops the client from ClientDic first, then ignores host events. For any other client it
        /// pauses the app when no remote client remains.
        /// </summary>
        private void OnDisconnect(Client client)
        {
            FSLogger.Error("OnDisconnect");
            FSLogger.Error($"num of client: {Channel?.Clientlist?.Size()}, isHost: {client?.Host.ToString()}, ClientId: {client?.Id}");
            if (client != null && ClientDic.ContainsKey(client.Id))
            {
                ClientDic.Remove(client.Id);
            }
            if (client == null || client.Host)
            {
                FSLogger.Error($"Skip to disconnect client({client?.Id}). client is host.");
                return;
            }
            if (IsAllClientDisconnected())
            {
                FSLogger.Error($"All client is disconnected. PauseApp");
                Singleton<PowerManager>.GetInstance().PauseApp();
            }
            FSLogger.Error($"{client.Id} is disconnected.");
        }

        /// <summary>
        /// A non-host client that joins is recorded and sent the current status. Sending that
        /// status may first trigger a reconnect through NotifyAppStatus.
        /// </summary>
        private void OnClientConnect(Client client)
        {
            FSLogger.Error("OnClientConnect");
            FSLogger.Error($"num of client: {Channel?.Clientlist?.Size()}, isHost: {client?.Host.ToString()}, ClientId: {client?.Id}");
            if (client == null || client.Host)
            {
                FSLogger.Error($"Skip to connect client({client?.Id}). client is host.");
                return;
            }
            ClientDic.Add(client.Id, client);
            NotifyAppStatus();

            FSLogger.Error($"Client is connected.");
        }

        /// <summary>
        /// Applies the same rules as OnDisconnect, here for client-disconnect events.
        /// </summary>
        private void OnClientDisconnect(Client client)
        {
            FSLogger.Error("OnClientDisconnect");
            FSLogger.Error($"num of client: {Channel?.Clientlist?.Size()}, isHost: {client?.Host.ToString()}, ClientId: {client?.Id}");
            if (client != null && ClientDic.ContainsKey(client.Id))
            {
                ClientDic.Remove(client.Id);
            }
            if (client == null || client.Host)
            {
                FSLogger.Error($"Skip to disconnect client({client?.Id}). client is host.");
                return;
            }
            if (IsAllClientDisconnected())
            {
                FSLogger.Error($"All client is disconnected. PauseApp");
                Singleton<PowerManager>.GetInstance().PauseApp();
            }
            FSLogger.Error($"{client.Id} is disconnected.");
        }

        /// <summary>
        /// Any parse exception means the text is not JSON. The parsed value itself is discarded.
        /// </summary>
        bool isValidJSON(string msg)
        {
            try
            {
                JToken.Parse(msg);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Routes each message by format. Parseable JSON goes to ParseMessage as a command.
        /// Otherwise, a payload of at least 1024 characters is treated as a data chunk when its
        /// header, cut at the first '/', equals *22DEMURA. For example, in a 1200-character chunk,
        /// characters 0–1023 are the header and the rest is the body. Anything else is only logged.
        /// </summary>
        private void OnMessage(Message msg)
        {
            if (isValidJSON(msg.Data.ToString()))
            {
                msgParser.ParseMessage(msg);
            }
            else if(msg.Data.ToString().Length >= 1024 && msg.Data.ToString().Substring(0,1024).Split('/')[0] == "*22DEMURA")
            {
                 msgParser.Parse22DEMURA(msg);
            }
            else
            {
                FSLogger.Error("ERROR!! Header missmatch");
            }
        }
        public void Initialize()
        {
            FSLogger.Error("MSFControl Initialize");
            FSLogger.Error("Try Connect from Initialize");
            Connect();
        }

        /// <summary>
        /// Blocks the caller. After requesting the local service it checks IsConnected every 300
        /// ms, up to 100 times, so a failed attempt holds the caller for about 30 seconds. A
        /// channel that exists but is not connected is torn down first, so the callback creates a
        /// fresh one. When already connected, it republishes the status and returns true at once.
        /// </summary>
        public bool Connect()
        {
            FSLogger.Error("Try Connect");
            int retryCount = 0;
            if (isConnecting)
            {
                FSLogger.Error("isConnecting is true. skip to try connect");
                return false;
            }
            isConnecting = true;
            if (IsConnected())
            {
                FSLogger.Error("Channel is already connected! Skip to connect channel.");
                isConnecting = false;
                NotifyAppStatus();
                return true;
            }

            using (var checkTime = new CheckTime("Try connect MSF server"))
            {
                if (Channel != null)
                {
                    FSLogger.Error("Channel exists but is not connected. Reset channel.");
                    Disconnect();
                }
                if (Channel == null)
                {
                    FSLogger.Error("Register GetLocalResultHandler");
                    SmartView.Service.GetLocal(GetLocalResultHandler);
                    while (retryCount < 100)
                    {
                        if (IsConnected())
                        {
                            FSLogger.Error($"Success connect MSF server. num of client: {Channel?.Clientlist?.Size()}");
                            isConnecting = false;
                            // The guide view is shown only after a fresh connection, not on the
                            // already-connected path.
                            Singleton<ViewControl>.GetInstance().ShowGuideView();
                            FSLogger.Error($"listener cnt : {lcnt}");
                            return true;
                        }
                        FSLogger.Error($"MSF server connect retry count : {retryCount}");
                        System.Threading.Thread.Sleep(300);
                        retryCount++;
                    }
                }
            }
            FSLogger.Error("Fail to connect MSF server");
            isConnecting = false;
            return false;
        }

        /// <summary>
        /// Removes the message listener, closes every recorded client channel and then the main
        /// channel, and ignores errors from each close. It always clears the shared channel and
        /// isConnected, even when no channel existed.
        /// </summary>
        public void Disconnect()
        {
            FSLogger.Error("Disconnect");
            if (Channel != null)
            {
                RemoveListener();
                foreach (Client client in ClientDic.Values)
                {
                    try
                    {
                        if (client != null && client.Channel?.IsConnected() == true)  client?.Channel?.Disconnect();
                    }
                    catch { }
                }
                if (Channel != null && Channel.IsConnected())
                {
                    try
                    {
                        Channel.Disconnect();
                    }
                    catch { }
                }
            }
            SetChannel(null);
            isConnected = false;
        }

        /// <summary>
        /// All three must hold: OnConnect has seen the host, the channel is present, and the
        /// channel reports connected.
        /// </summary>
        public bool IsConnected()
        {
            if (isConnected == false || Channel == null || Channel?.IsConnected() == false) return false;
            return true;
        }

        /// <summary>
        /// Connects first when needed, and publishes nothing if that attempt fails.
        /// </summary>
        public void NotifyAppStatus()
        {
            if (IsConnected() == false)
            {
                FSLogger.Error("Try Connect from NotifyAppStatus");
                if(Connect() == false)
                {
                    FSLogger.Error($"Skip to NotifyAppStatus. appChannel is null or not connected");
                    return;
                }
            }
            FSLogger.Error("Published appStatus to Client.");
            // Sends {"id":"notify.sdm.status","response":{"status":"ready"}} when connected, and
            // "abnormal" as the status otherwise.
            AppStatus appStatus = new AppStatus("notify.sdm.status", IsConnected()?"ready":"abnormal");
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(appStatus);
        }
    }
}
