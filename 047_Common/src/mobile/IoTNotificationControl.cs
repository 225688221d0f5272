/*
 * Connects the TV to the IoT server channel named "contentsapp" and relays messages from it. The
 * single, eagerly created instance watches the IoT status key and tries setup at once. Setup runs
 * again on each later change of that key, and once an attempt succeeds the initialized flag makes
 * further calls return early. A successful setup attaches the receive handler and sends a
 * get_app_version request. Each received message goes to MobileControl.ParseRequestedMeassage and
 * is then raised through receivedByChannel, while replies are sent through ServerChannel.
 */
using Tizen.TV.Service.IoT.Server;
using Newtonsoft.Json.Linq;
using Tizen.TV.System;

namespace Common.mobile
{
    /// <summary>
    /// Manager for communication using IoT Hub.
    /// </summary>
    public class IoTNotificationControl
    {
        /// <summary>
        /// Defines ReceivedByChannel event handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Channel arguments for received data.</param>
        public delegate void ReceivedByChannel(object sender, ReceivedDataEventArgs e);

        /// <summary>
        /// Created during type initialization, so the constructor, with its status watcher and
        /// first setup attempt, runs once on first use of the class.
        /// </summary>
        private static readonly IoTNotificationControl instance = new IoTNotificationControl();

        private IChannel channel;
        internal IChannel ServerChannel
        {
            get { return channel; }
        }

        private IServer server;

        /// <summary>
        /// Stays false while setup keeps failing, and becomes true only after the server and
        /// channel exist and handlers are attached.
        /// </summary>
        private bool iniialized = false;

        /// <summary>
        /// IoTNotificationControl event.
        /// </summary>
        public event ReceivedByChannel receivedByChannel = null;

        /// <summary>
        ///  IoTNotificationControl constructor.
        /// </summary>
        public IoTNotificationControl()
        {
            Log.E("IoTNotificationControl constructor");

            // The callback ignores the key and user data and just retries setup, so a status that
            // becomes ready after startup still brings the channel up.
            Vconf.NotifyKeyChanged(VconfKeys.IOT_THING_STATUS, (key, userData) =>
            {
                Log.E("iot vconf changed!");
                InitServer();
            }, System.IntPtr.Zero);

            InitServer();
        }

        /// <summary>
        /// Static instance of IoTNotificationControl.
        /// </summary>
        public static IoTNotificationControl Instance
        {
            get { return instance; }
        }

        private void InitServer()
        {
            Log.E("IoTNotificationControl InitServer");

            if (iniialized)
            {
                Log.E("already initialized");
                return;
            }

            try
            {
                Vconf.GetInt(VconfKeys.IOT_THING_STATUS, out int ioiStatus);
                Log.E("ioiStatus : " + ioiStatus);

                // Only status 1 counts as ready; any other value aborts setup through the catch
                // below and waits for the next key change.
                if (ioiStatus != 1)
                {
                    throw new System.Exception("iot is not ready");
                }

                server = ServerFactory.Create();
                if (server == null)
                {
                    throw new System.Exception("ServerFactory.Create() return null");
                }

                channel = server.Channel("contentsapp");
                if (channel == null)
                {
                    throw new System.Exception("server.Channel(\"contentsapp\") return null");
                }

                channel.OnReceived += this.OnReceivedByChannel;

                channel.OnConnectionChanged += (object obj, ConnectionEventArgs args) =>
                {
                    Log.E("OnConnectionChanged  : " + args.Data);
                };

                // Set before the version request, so a Send that throws still falls into the
                // catch, which clears the flag and lets the next key change repeat the whole
                // setup.
                iniialized = true;

                JObject reqJO = new JObject();
                reqJO.Add("request", "get_app_version");
                Log.E("request GetAppVersion : " + reqJO);

                if (ServerChannel != null)
                {
                    ServerChannel.Send(reqJO.ToString());
                }
                else
                {
                    Log.E("ServerChannel is null");
                }
                Log.E("ServerChannel.Send Done");
            }
            catch (System.Exception e)
            {
                Log.E("failed to init :  " + e.Message);
                iniialized = false;
            }

            Log.E("IoTNotificationControl InitServer Done");
        }

        /// <summary>
        /// IoT Notification Control instance, channel and server are released in this method.
        /// </summary>
        public void ReleaseInstance()
        {
            Log.E("IoTNotificationControl ReleaseInstance");
            // Only the references are dropped; ServerChannel then returns null, so
            // MobileControl.Send logs and skips IoT sends.
            channel = null;
            server = null;
            Log.E("IoTNotificationControl ReleaseInstance Done");
        }

        /// <summary>
        /// Triggered when a request is made from the mobile device.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Channel arguments for received data.</param>
        private void OnReceivedByChannel(object sender, ReceivedDataEventArgs e)
        {
            Log.E("IoTNotificationControl Channel_OnReceived");

            try
            {
                // Parsing first rejects malformed JSON: the exception is logged, and neither
                // MobileControl nor the subscribers see the message.
                JObject jo = JObject.Parse(e.Data);
                Log.E("Channel_OnReceived" + jo);
                MobileControl.ParseRequestedMeassage(e.Data);
                // Raised after MobileControl has handled the request, with the same sender and
                // arguments.
                receivedByChannel?.Invoke(sender, e);
                Log.E(" MobileControl.ParseRequestedMeassage and invoke receivedByChannel");
            }
            catch (System.Exception ex)
            {
                Log.E(ex.ToString());
            }
        }
    }
}
