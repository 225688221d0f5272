/*
 * Connects to the IoT server's "contentsapp" channel once the vconf thing-status key reads 1, and
 * retries whenever that key changes until a connection succeeds. The constructor registers the
 * vconf watcher and makes a first attempt. The server, the channel and the iniialized flag are
 * shared between InitServer, ReleaseInstance and MobileControl. After connecting, it asks the peer
 * for its app version. Each incoming message is handed to MobileControl.ParseRequestedMeassage and
 * then passed on to receivedByChannel subscribers.
 */
using System;
using Tizen.TV.Service.IoT.Server;
using Tizen.TV.System;
using Newtonsoft.Json.Linq;


namespace Tizen.TV.LCC.Common.Mobile
{
    public class IoTNotificationControl
    {
        /// <summary>
        /// Built during static initialization, so the first use of Instance runs the constructor,
        /// which registers the vconf callback and makes the first connection attempt.
        /// </summary>
        private static readonly IoTNotificationControl instance = new IoTNotificationControl();
        public static IoTNotificationControl Instance
        {
            get { return instance; }
        }

        private IServer server = null;
        private IChannel channel = null;
        /// <summary>
        /// Stays null until InitServer succeeds and becomes null again after ReleaseInstance;
        /// MobileControl.Send checks it before sending.
        /// </summary>
        internal IChannel ServerChannel
        {
            get { return channel; }
        }

        public delegate void ReceivedByChannel(object sender, ReceivedDataEventArgs e);
        /// <summary>
        /// Raised after MobileControl has parsed the message;
        /// MobileControl.SetReceivedByChannelEvent adds subscribers to it.
        /// </summary>
        public event ReceivedByChannel receivedByChannel = null;
        /// <summary>
        /// Becomes true only after the channel exists and its handlers are attached, so repeated
        /// vconf notifications do not attach them again.
        /// </summary>
        private bool iniialized = false;

        public IoTNotificationControl()
        {
            Log.E("IoTNotificationControl constructor");
            // The callback ignores its arguments and simply reruns InitServer, so any later change
            // of the status key triggers a fresh attempt while not initialized.
            Vconf.NotifyKeyChanged(VconfKeys.IOT_THING_STATUS, (a, b) =>
            {
                Log.E("iot vconf changed!");
                InitServer();
            }, IntPtr.Zero);
            InitServer();
        }

        private void InitServer()
        {
            Log.E($"IoTNotificationControl InitServer iniialized: {iniialized}");
            if (iniialized)
            {
                Log.E("already initialized");
                return;
            }

            try
            {
                Vconf.GetInt(VconfKeys.IOT_THING_STATUS, out int ioiStatus);
                Log.E("ioiStatus : " + ioiStatus.ToString());
                // Any value other than 1 goes to the catch, which leaves the flag false, so the
                // next change of the key retries.
                if (ioiStatus != 1)
                    throw new Exception("iot is not ready");

                server = ServerFactory.Create();
                if (server == null)
                    throw new Exception("ServerFactory.Create() return null");

                channel = server.Channel("contentsapp");
                if (channel == null)
                    throw new Exception("server.Channel(\"contentsapp\") return null");

                channel.OnReceived += new EventHandler<ReceivedDataEventArgs>(OnReceivedByChannel);
                channel.OnConnectionChanged += (object obj, ConnectionEventArgs args) =>
                {
                    Log.E("OnConnectionChanged  : " + args.Data.ToString());
                };

                // Set before the version request is sent; if that send throws, the catch sets it
                // back to false.
                iniialized = true;

                JObject data = new JObject
                {
                    ["request"] = "get_app_version"
                };
                Log.E("request GetAppVersion : " + data.ToString());
                if (ServerChannel != null)
                {
                    // send request to get app version
                    ServerChannel.Send(data.ToString());
                }
                else
                {
                    Log.E("ServerChannel is null");
                }
                Log.E("ServerChannel.Send Done");
            }
            catch (Exception ex)
            {
                Log.E("failed to init :  " + ex.Message);
                // Keeps the control retryable on the next status-key change.
                iniialized = false;
            }
            Log.E("IoTNotificationControl InitServer Done");
        }

        public void ReleaseInstance()
        {
            Log.E("IoTNotificationControl ReleaseInstance");
            // Only the references are dropped; after this, ServerChannel is null and
            // MobileControl.Send logs the problem and skips sending.
            channel = null;
            server = null;
            Log.E("IoTNotificationControl ReleaseInstance Done");

        }

        private void OnReceivedByChannel(object sender, ReceivedDataEventArgs e)
        {
            Log.E("IoTNotificationControl Channel_OnReceived");

            try
            {
                //Ture or False in JSON string after parsing is lower letter
                JObject jo = JObject.Parse(e.Data);
                Log.E("Channel_OnReceived" + jo.ToString());
                MobileControl.ParseRequestedMeassage(e.Data);
                //IoT Server recevie call back again after Server sends data.
                receivedByChannel?.Invoke(sender, e);
                Log.E(" MobileControl.ParseRequestedMeassage and invoke receivedByChannel");
            }
            catch (Exception ex)
            {
                Log.E(ex.ToString());
            }
        }
    }
}
