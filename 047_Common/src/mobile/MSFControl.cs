/*
 * Connects the TV to a SmartView channel and relays requests from mobile devices. The private
 * constructor of the single instance starts a background loop that waits 2 s and calls Initialize
 * until the initialized flag turns true. Initialize asks for the local service and blocks up to 10
 * s for its callback. On success it stores the service and calls Connect, which creates the
 * channel, listens for the request event and starts connecting. Received messages go to
 * MobileControl.ParseRequestedMeassage, and Send publishes replies under the same event name.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Common.mobile
{
    internal class MSFControl
    {
        private static readonly string MSF_CHANNEL_NAME = "com.quavilor.tv.ambient.contentapp";
        /// <summary>
        /// One event name serves both directions: Connect listens on it for requests and Send
        /// publishes replies on it to all clients.
        /// </summary>
        private static readonly string MSF_EVENT_NAME = "send.request";
        private static readonly string DEFAULT_DEVICE_ID = "00 - 00 - 00 - 00 - 00 - 00";

        // msf variables
        private static readonly MSFControl instance = new MSFControl();

        /// <summary>
        /// Assigned in the GetLocal success callback before the first Connect, so later Connect
        /// calls made from Send find it set.
        /// </summary>
        private SmartView.Service connectedService;
        private SmartView.Channel app_channel;

        private MSFControl()
        {
            Log.E("constructor");
            Task.Run(async () =>
            {
                Log.E("start init task");
                // With a 2 s delay before each attempt and up to 10 s of waiting inside
                // Initialize, attempts come roughly every 2 to 12 s until a callback reports
                // success.
                while (!initialized)
                {
                    await Task.Delay(2000).ConfigureAwait(false);
                    Initialize();
                }

                Log.E("end init task");
            });
        }

        public static MSFControl Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Volatile so the init loop sees the value written from the GetLocal callback.
        /// </summary>
        private volatile bool initialized = false;

        public void ReleaseInstance()
        {
            Log.E("ReleaseInstance");
            if (app_channel != null && app_channel.IsConnected())
            {
                // The error listener is replaced with an empty one before disconnecting, so errors
                // raised during the disconnect are dropped.
                app_channel.SetOnErrorListener((SmartView.Error er) =>
                {
                });

                app_channel.Disconnect(new SmartView.OnResultHandler<SmartView.Client>((SmartView.Client client, SmartView.Error er) =>

                {
                    if (er != null)
                    {
                        Log.E(" Error while disconnect");
                    }
                }));
                app_channel.RemoveOnMessageListeners();
            }
            Log.E("Sample app channel disconnect");
        }

        public void Send(string data)
        {
            Log.E("Send data = " + data);

            if (app_channel == null)
            {
                Log.E("app_channel is null");
                return;
            }

            if (app_channel.IsConnected() == false)
            {
                Log.E("Channel is not connected");
                // Connect only starts connecting, so the publish goes ahead only when that
                // reconnect left a connected channel.
                Connect();
                if (app_channel == null || !app_channel.IsConnected())
                {
                    Log.E("Channel is still not connected");
                    return;
                }
            }

            Log.E("app_channel.IsConnected()");
            app_channel.Publish(MSF_EVENT_NAME, data, "all");
            Log.E("app_channel.Publish done!!");
            Log.E("Send data done");
        }

        private void Initialize()
        {
            Log.E("initialize");
            ManualResetEvent block = new ManualResetEvent(false);
            Log.E("ManualResetEvent is created");
            try
            {
                SmartView.Service.GetLocal((SmartView.Service services, SmartView.Error er) =>
                {
                    if (er == null)
                    {
                        Log.E("T.V local Service Invoked");
                        connectedService = services;
                        Connect();
                        Log.E("T.V local Service Invoked DONE");
                        initialized = true;
                    }
                    else
                    {
                        Log.E(" msf init error " + er.Code + " " + er.Name + " " + er.Message);
                    }
                    // The null check matters because block is cleared after the wait: a callback
                    // arriving after the 10 s timeout finds null and skips Set.
                    block?.Set();
                });
            }
            catch (System.Exception e)
            {
                Log.E("failed to init :  " + e.Message);
                block.Set();
            }

            Log.E("Block WAIT...");
            // Returns when the callback or the catch signals, or after 10 s; a timeout is not
            // treated as failure, and the outer loop simply tries again while initialized is
            // false.
            block.WaitOne(10000);
            Log.E("Block Dispose");
            block.Dispose();
            block = null;
            Log.E("end");
        }

        private void Connect()
        {
            Log.E("Connecting..");
            // Each call creates a new channel object and replaces app_channel, so a reconnect from
            // Send registers a fresh listener on the new channel.
            app_channel = connectedService.CreateChannel(MSF_CHANNEL_NAME);
            Log.E("Channel is created.");
            if (app_channel != null && app_channel.IsConnected() == false)
            {
                SmartView.Channel.OnMessageListener messageListener = (SmartView.Message message) =>
                {
                    if (message?.Data != null)
                    {
                        Log.E("Message Received " + message.Data);
                        // Data that is not a string becomes null through the cast and is passed on
                        // as null.
                        MobileControl.ParseRequestedMeassage(message.Data as string);
                    }
                    else
                    {
                        Log.E("Message Received with null");
                    }
                };
                app_channel.AddOnMessageListener(MSF_EVENT_NAME, messageListener);
                Log.E("Add Message Listener");

                app_channel.Connect();
            }
            else
            {
                Log.E("already connected!");
            }
            Log.E("Connect success");
        }
    }
}
