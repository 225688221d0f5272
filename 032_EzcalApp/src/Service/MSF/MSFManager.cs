/*
 * Keeps one SmartView channel between this TV app and its mobile clients. Connect asks for the
 * local service; its callback, GetLocalResultHandler, creates the channel, registers the listeners
 * and starts the connection. Meanwhile Connect polls until OnConnect marks the host as connected.
 * Every channel change goes through SetChannel, so MSFCmdSender always sends on the same channel.
 * The client callbacks keep ClientDic current and pause the app once no remote client is left, and
 * incoming messages go to MSFMsgParser. NotifyAppStatus reconnects if needed and then publishes a
 * status message, while Disconnect requests exit and drops every client and the channel.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using SmartView;
using EzcalApp.Managers;
using System.Threading;
using EzcalApp.Controls;
using EzcalApp.Models;

namespace EzcalApp.Service.MSF
{
    internal class MSFManager : Singleton<MSFManager>
    {
        /// <summary>
        /// Set on the first AddListener and cleared by RemoveListener, so the listeners are
        /// attached once per channel and attached again after the channel is released.
        /// </summary>
        private bool isListnerAdded;
        /// <summary>
        /// Guards GetLocalResultHandler against a repeated callback while one is already setting up
        /// the channel.
        /// </summary>
        private bool isAddingLocalHandler;
        /// <summary>
        /// True only while Connect runs, so a nested or concurrent Connect returns false at once
        /// instead of starting a second GetLocal.
        /// </summary>
        private bool isConnecting;
        /// <summary>
        /// Set to true only by OnConnect for the host client. IsConnected also needs the channel's
        /// own IsConnected, so a stale true is not trusted alone.
        /// </summary>
        private bool isConnected;
        private Channel Channel;
        /// <summary>
        /// Connected clients keyed by Id, both the host added in OnConnect and the remote ones from
        /// OnClientConnect. Disconnect walks these values to close each client.
        /// </summary>
        private Dictionary<string, Client> ClientDic;
        private MSFMsgParser msgParser;
        /// <summary>
        /// Counts how many times AddListener actually attached listeners. It is only logged after a
        /// successful Connect.
        /// </summary>
        private int lcnt;

        /// <summary>
        /// Private so the Singleton base is the only way to obtain the instance.
        /// </summary>
        private MSFManager()
        {
            FSLogger.Error("MSFManager created");
            msgParser = new MSFMsgParser();
            ClientDic = new Dictionary<string, Client>();
        }

        /// <summary>
        /// True with no channel or no client list, with zero clients, or with exactly one client
        /// while Me() is non-null. That single entry is taken as this side's own, so for example a
        /// list of size 1 counts as empty.
        /// </summary>
        private bool IsAllClientDisconnected()
        {
            if (Channel == null || Channel.Clientlist == null)
            {
                return true;
            }

            if (Channel.Clientlist.Size() == 0 || (Channel.Clientlist.Size() == 1 && Channel.Clientlist.Me() != null))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Use this rather than assigning Channel directly, or MSFCmdSender would keep sending on a
        /// released or outdated channel.
        /// </summary>
        private void SetChannel(Channel channel)
        {
            Channel = channel;
            MSFCmdSender.GetInstance().SetMSFChannel(channel);
        }

        private void AddListener()
        {
            FSLogger.Error("AddListener");

            if (isListnerAdded == true)
            {
                FSLogger.Error("skip AddListener");
                return;
            }

            isListnerAdded = true;

            // All four connection callbacks and the message listener are bound to the channel
            // current at this moment, so AddListener must run after the channel has been created.
            Channel.SetOnConnectListener(new Channel.OnClientResultListener(OnConnect));
            Channel.SetOnDisconnectListener(new Channel.OnClientResultListener(OnDisconnect));
            Channel.SetOnClientConnectListener(new Channel.OnClientResultListener(OnClientConnect));
            Channel.SetOnClientDisconnectListener(new Channel.OnClientResultListener(OnClientDisconnect));
            Channel.AddOnMessageListener("/sec/tv/appdata/ezcalapp", OnMessage);

            lcnt++;

        }

        private void RemoveListener()
        {
            FSLogger.Error("RemoveListener");
            // Only the message listener is removed here; clearing the flag lets the next channel
            // get a fresh AddListener.
            isListnerAdded = false;

            if (Channel == null)
            {
                return;
            }

            Channel.RemoveOnMessageListener("/sec/tv/appdata/ezcalapp", OnMessage);
        }

        /// <summary>
        /// Callback from SmartView.Service.GetLocal. On success with no channel yet, it creates the
        /// channel, attaches the listeners and starts an asynchronous Connect. The result then
        /// arrives in OnConnect, which Connect's polling loop waits for.
        /// </summary>
        private void GetLocalResultHandler(SmartView.Service service, Error error)
        {
            if (isAddingLocalHandler == true)
            {
                FSLogger.Error("skip add GetLocalResultHandler");
                return;
            }

            isAddingLocalHandler = true;

            // A failed lookup clears the channel and both flags, so the next Connect can start
            // from scratch.
            if (service == null || error != null)
            {
                FSLogger.Error(string.Format("Fail to GetLocal! service: {0}, error: {1}", service, error));
                SetChannel(null);
                isConnected = false;
                isAddingLocalHandler = false;
                return;
            }

            if (Channel == null)
            {
                SetChannel(service.CreateChannel("com.quavilor.tv.ezcalapp"));

                if (Channel == null)
                {
                    isConnected = false;
                    isAddingLocalHandler = false;
                    return;
                }

                // Stays false until OnConnect confirms the host, even though Connect has been
                // called on the channel.
                isConnected = false;
                AddListener();

                Channel.Connect();
                isAddingLocalHandler = false;
            }
        }

        private void OnConnect(Client client)
        {
            FSLogger.Error();

            FSLogger.Error(string.Format("num of client: {0}, isHost: {1}, ClientId: {2}", Channel?.Clientlist?.Size(), client?.Host.ToString(), client?.Id));

            // A client whose channel is missing or not connected means the connect attempt failed,
            // so isConnected stays false and Connect keeps polling until it times out.
            if (client == null || client.Channel == null || client.Channel.IsConnected() == false)
            {
                FSLogger.Error("Fail to connect channel.");
                return;
            }

            if (client.Host == true)
            {
                FSLogger.Error("Success to connect channel.");

                // Host is connected
                try
                {
                    // Dictionary.Add throws on a duplicate Id, which the catch turns into a log
                    // line so isConnected is still set.
                    ClientDic.Add(client.Id, client);
                }
                catch (Exception e)
                {
                    FSLogger.Error(string.Format("err add clientDic: {0}", e));
                }

                isConnected = true;
                // isConnected is already true here, so NotifyAppStatus sends directly instead of
                // calling Connect; a nested Connect would return false anyway while isConnecting
                // is set.
                NotifyAppStatus();
            }
        }

        private void OnDisconnect(Client client)
        {
            FSLogger.Error();
            FSLogger.Error(string.Format("num of client: {0}, isHost: {1}, ClientId: {2}", Channel?.Clientlist?.Size(), client?.Host.ToString(), client?.Id));

            // The client is removed before the host check, so the host's own entry also leaves
            // ClientDic.
            if (client != null && ClientDic.ContainsKey(client.Id) == true)
            {
                ClientDic.Remove(client.Id);
            }

            if (client == null || client.Host == true)
            {
                FSLogger.Error("Skip to disconnect client(" + client?.Id + "). client is host.");
                return;
            }

            // if all client is disconnected. stop app
            if (IsAllClientDisconnected() == true)
            {
                FSLogger.Error("All client is disconnected. PauseApp");
                PowerManager.GetInstance().PauseApp();
            }

            FSLogger.Error(client.Id + " is disconnected.");
        }

        private void OnClientConnect(Client client)
        {
            FSLogger.Error();

            FSLogger.Error(string.Format("num of client: {0}, isHost: {1}, ClientId: {2}", Channel?.Clientlist?.Size(), client?.Host.ToString(), client?.Id));

            if (client == null || client.Host == true)
            {
                FSLogger.Error("Skip to connect client(" + client?.Id + "). client is host.");
                return;
            }

            // save this channel for MOB
            ClientDic.Add(client.Id, client);

            NotifyAppStatus();
            FSLogger.Error("Client is connected.");
        }

        private void OnClientDisconnect(Client client)
        {
            FSLogger.Error();
            FSLogger.Error(string.Format("num of client: {0}, isHost: {1}, ClientId: {2}", Channel?.Clientlist?.Size(), client?.Host.ToString(), client?.Id));

            if (client != null && ClientDic.ContainsKey(client.Id) == true)
            {
                ClientDic.Remove(client.Id);
            }

            if (client == null || client.Host == true)
            {
                FSLogger.Error("Skip to disconnect client(" + client?.Id + "). client is host.");
                return;
            }

            // if all client is disconnected. stop app
            if (IsAllClientDisconnected() == true)
            {
                FSLogger.Error("All client is disconnected. PauseApp");
                PowerManager.GetInstance().PauseApp();
            }

            FSLogger.Error(client.Id + " is disconnected.");
        }

        private void OnMessage(Message msg)
        {
            msgParser.ParseMessage(msg);
        }

        /// <summary>
        /// Makes the first connection attempt, which blocks for up to about 10 seconds while
        /// Connect polls.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Error("MSFControl Initialize");
            FSLogger.Error("Try Connect from Initialize");
            Connect();
        }

        /// <summary>
        /// if client is connected return true.
        /// else try to connect more and wait untill connect successfully or 10 sec
        /// if connection fail, return false.
        /// </summary>
        public bool Connect()
        {
            FSLogger.Error("Try Connect");
            int retryCnt = 0;

            // Returns false rather than waiting, so a caller such as NotifyAppStatus skips its
            // send when another connect is in progress.
            if (isConnecting == true)
            {
                FSLogger.Error("isConnecting is true. skip to try connect");
                return false;
            }

            isConnecting = true;

            // Already connected: the status is still published, so every successful Connect path
            // except the polling one notifies the clients.
            if (IsConnected() == true)
            {
                FSLogger.Error("Channel is already connected! Skip to connect channel.");
                isConnecting = false;

                NotifyAppStatus();
                return true;
            }

            using (new CheckTime("Try connect MSF server"))
            {
                // A channel that exists but reports not connected is dropped with its listeners.
                // This makes the next block request a fresh one.
                if (Channel != null && Channel.IsConnected() == false)
                {
                    FSLogger.Error("Channel is not connected. Release channel to connect again");
                    RemoveListener();
                    SetChannel(null);
                    isConnected = false;
                }

                // Current status -> Disconnected
                if (Channel == null)
                {
                    // Connect MSF Server
                    FSLogger.Error("Register GetLocalResultHandler");
                    // Asynchronous: the channel is created later in GetLocalResultHandler, and
                    // isConnected only becomes true in OnConnect.
                    SmartView.Service.GetLocal(GetLocalResultHandler);

                    // retry to connect
                    for (; retryCnt < 100; retryCnt++)
                    {
                        if (IsConnected() == true)
                        {
                            FSLogger.Error("Success connect MSF server. num of client: " + Channel?.Clientlist?.Size());

                            isConnecting = false;
                            FSLogger.Error("listener cnt : " + lcnt);
                            return true;
                        }

                        FSLogger.Error("MSF server connect retry count : " + retryCnt);
                        Thread.Sleep(100);
                    }
                }
            }

            // Reached after the polling times out, or when a non-null, connected channel was still
            // not counted as connected because isConnected is false.
            FSLogger.Error("Fail to connect MSF server");
            isConnecting = false;
            return false;
        }

        /// <summary>
        /// Order matters: exit is requested while the channel can still send, then listeners are
        /// removed, then each client and finally the channel are disconnected.
        /// </summary>
        public void Disconnect()
        {
            FSLogger.Error();

            if (Channel != null)
            {
                // notify exit to TPH
                msgParser.RequestExit();
                RemoveListener();

                // disconnect all client. client receive disconnect msg and exit the app.
                foreach (Client client in ClientDic.Values)
                {
                    try
                    {
                        // Each client disconnect is wrapped on its own, so one failure does not
                        // stop the rest from being closed.
                        if (client != null && client.Channel?.IsConnected() == true)
                        {
                            client?.Channel?.Disconnect();
                        }
                    }
                    catch { }
                }

                // disconnect channel
                if (Channel != null && Channel.IsConnected() == true)
                {
                    try
                    {
                        Channel.Disconnect();
                    }
                    catch { }
                }
            }

            // Runs even with no channel, so both the manager and MSFCmdSender always end up with
            // no channel and isConnected false.
            SetChannel(null);
            isConnected = false;
        }

        /// <summary>
        /// Needs all three: the host-confirmed flag, a channel, and the channel reporting
        /// connected.
        /// </summary>
        public bool IsConnected()
        {
            if (isConnected == false || Channel == null || Channel?.IsConnected() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// If the EWBS warning is shown, the app exits instead of sending anything. Otherwise it
        /// tries Connect when needed and gives up quietly if that fails.
        /// </summary>
        public void NotifyAppStatus()
        {
            // exit if ewbs warning is displayed
            if (EWBSControl.GetInstance().IsEWBSWarning == true)
            {
                FSLogger.Error("IsEWBSWarning: " + EWBSControl.GetInstance().IsEWBSWarning + ". ExitApp!!!");
                PowerManager.GetInstance().ExitApp();
                return;
            }

            if (IsConnected() == false)
            {
                if (Connect() == false)
                {
                    FSLogger.Error("Skip to NotifyAppStatus. appChannel is null or not connected");
                    return;
                }
            }

            FSLogger.Error("Published appStatus to Client.");
            // IsConnected was just confirmed, so "abnormal" is sent only if the state changes
            // between that check and this line.
            AppStatus data = new AppStatus("notify.ezcalapp.status", IsConnected() == true ? "ready" : "abnormal");

            MSFCmdSender.GetInstance().SendDataToMobile(data);
        }
    }
}
