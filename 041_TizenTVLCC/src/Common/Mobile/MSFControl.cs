/*
 * Connects the TV to a local SmartView service channel, forwards messages received on it to
 * MobileControl, and publishes outgoing data on the same channel. A single instance is created
 * when the type is first used. Its constructor starts a background task that retries Initialize
 * every two seconds until the local service is found and Connect has run. Send reconnects on
 * demand, and ReleaseInstance detaches listeners and disconnects.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using SmartView;

namespace Tizen.TV.LCC.Common.Mobile
{
    internal class MSFControl
    {
        public static MSFControl Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Private so that the static instance is the only one. The retry loop runs on a
        /// thread-pool thread, and the constructor returns without waiting for it.
        /// </summary>
        private MSFControl()
        {
            Log.E("constructor");
            Task.Run(async () =>
            {
                Log.E("start init task");
                while (initialized == false)
                {
                    // The first attempt comes only after the two-second delay, and each failed
                    // attempt can add up to ten more seconds spent in Initialize's wait.
                    await Task.Delay(2000).ConfigureAwait(false);
                    Initialize();
                }
                Log.E("end init task");
            });
        }

        public void ReleaseInstance()
        {
            Log.E("ReleaseInstance");
            if (app_channel != null)
            {
                if (app_channel.IsConnected())
                {
                    // A no-op error listener replaces the old one before disconnecting, so errors
                    // raised during teardown go nowhere. The channel reference is kept after
                    // release.
                    app_channel.SetOnErrorListener((Error er) => { });
                    app_channel.Disconnect((Client client, Error er) =>
                    {
                        if (er != null)
                        {
                            Log.E(" Error while disconnect");
                        }
                    });
                    app_channel.RemoveOnMessageListeners();
                }
            }
            Log.E("Sample app channel disconnect");
        }

        /// <summary>
        /// Does nothing when no channel exists yet, which is the case until initialization
        /// succeeds.
        /// </summary>
        public void Send(string data)
        {
            Log.E("Send data = " + data);
            if (app_channel == null)
            {
                Log.E("app_channel is null");
                return;
            }

            // Connect creates a fresh channel and replaces app_channel. The publish below goes
            // ahead only when that reconnect left a connected channel.
            if (!app_channel.IsConnected())
            {
                Log.E("Channel is not connected");
                Connect();
                if (app_channel == null || !app_channel.IsConnected())
                {
                    Log.E("Channel is still not connected");
                    return;
                }
            }
            Log.E("app_channel.IsConnected()");
            // The payload goes out under the same event name the incoming listener uses, addressed
            // to "all" clients.
            app_channel.Publish(MSF_EVENT_NAME, data, "all");
            Log.E("app_channel.Publish done!!");
            Log.E("Send data done");
        }
        private void Initialize()
        {
            Log.E("initialize");
            // The event lets Initialize wait up to ten seconds for the asynchronous GetLocal
            // callback before the retry loop tries again.
            ManualResetEvent block = new ManualResetEvent(false);
            Log.E("ManualResetEvent is created");
            try
            {
                SmartView.Service.GetLocal(
                    (SmartView.Service services, Error er) =>
                    {
                        if (er == null)
                        {
                            Log.E("T.V local Service Invoked");
                            connectedService = services;
                            Connect();
                            Log.E("T.V local Service Invoked DONE");
                            // Set even if Connect failed inside, since Connect catches its own
                            // exceptions. Only GetLocal errors lead to another attempt.
                            initialized = true;
                        }
                        else
                        {
                            Log.E(" msf init error " + er.Code + " " + er.Name + " " + er.Message);
                        }
                        block?.Set();
                    });

            }
            catch (Exception e)
            {
                Log.E("failed to init :  " + e.Message);
                // A thrown exception releases the wait at once instead of waiting out the
                // ten-second timeout.
                block.Set();
            }
            Log.E("Block WAIT...");
            block.WaitOne(10000);
            Log.E("Block Dispose");
            block.Dispose();
            // The callback captures this variable, so clearing it makes a callback that arrives
            // after the timeout skip Set on the disposed event.
            block = null;
            Log.E("end");
        }

        private readonly static string MSF_CHANNEL_NAME = "com.quavilor.tv.ambient.contentapp";
        private readonly static string MSF_EVENT_NAME = "send.request";
        private readonly static string DEFAULT_DEVICE_ID = "00 - 00 - 00 - 00 - 00 - 00";
        /// <summary>
        /// Volatile because the GetLocal callback writes it and the retry loop reads it on another
        /// thread.
        /// </summary>
        private volatile bool initialized = false;
        /// <summary>
        /// Declared after the string constants, so static initialization, which runs in textual
        /// order, sets them before this constructor runs.
        /// </summary>
        private readonly static MSFControl instance = new MSFControl();
        private SmartView.Service connectedService;
        private Channel app_channel;
        private void Connect()
        {
            try
            {
                Log.E("Connecting..");
                // Each call makes a fresh channel and overwrites the previous reference. It
                // requires connectedService to have been set by Initialize.
                app_channel = connectedService.CreateChannel(MSF_CHANNEL_NAME);
                Log.E("Channel is created.");
                if (app_channel == null)
                {
                    Log.E("app_channel is null");
                    return;
                }
                if (app_channel.IsConnected() == false)
                {
                    Channel.OnMessageListener messageHandle = (Message message) =>
                    {
                        if (message?.Data != null)
                        {
                            Log.E("Message Received " + message.Data?.ToString());
                            // The payload is passed on only as a string; non-string data reaches
                            // the parser as null.
                            MobileControl.ParseRequestedMeassage(message.Data as string);
                        }
                        else
                        {
                            Log.E("Message Received with null");
                        }

                    };
                    app_channel.AddOnMessageListener(MSF_EVENT_NAME, messageHandle);
                    Log.E("Add Message Listener");

                    app_channel.Connect();
                }
                else
                {
                    Log.E("already connected!");
                }
                Log.E("Connect success");
            }
            catch (Exception e)
            {
                // Failures, including a null connectedService, are logged and swallowed. This can
                // leave app_channel null or unconnected, which Send then checks.
                Log.E("Failed to connect :  " + e.Message);
            }
        }
    }
}
