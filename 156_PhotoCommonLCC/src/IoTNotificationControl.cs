/*
 * Keeps one shared connection to the TV's IoT server on the channel named "contentsapp". It sends
 * strings out through that channel and re-raises received data through the receivedByChannel
 * event. Setup runs in InitServer, once from the constructor and again on every change of the IoT
 * thing status vconf key, so a connection that failed at start is retried later. The initialized
 * flag is shared by these calls: once it is true, later attempts return at once.
 */
using System;
using Com.Quavilor.TV.CLServerConnectionLCC;
using Tizen.TV.Service.IoT.Server;
using Tizen.TV.System;

namespace PhotoCommonLCC
{
    //NSV에서 IoT로 통신하는 모든 것들을 모아놓은 클래스
    public class IoTNotificationControl
    {
        /// <summary>
        /// Built on first use of the class, which also runs the first connection attempt.
        /// </summary>
        private static readonly IoTNotificationControl instance = new IoTNotificationControl();
        private IServer server;
        private IChannel channel;
        private bool initialized = false;

        public delegate void ReceivedByChannel(object sender, ReceivedDataEventArgs e);

        public event ReceivedByChannel receivedByChannel;

        public IoTNotificationControl()
        {
            LOG.E("constructor");
            string iotStatus = VconfKeys.IOT_THING_STATUS;

            // Each notification retries setup, and the initialized check makes repeats harmless
            // after success.
            Vconf.NotifyKeyChanged(iotStatus, (_, __) =>
            {
                LOG.E("iot vconf changed!");
                InitServer();
            }, IntPtr.Zero);

            InitServer();

        }


        public static IoTNotificationControl Instance => instance;

        private void InitServer()
        {
            if(initialized)
            {
                LOG.E("already initialized");
                return;
            }

            try
            {
                Vconf.GetInt(VconfKeys.IOT_THING_STATUS, out int ioiStatus);

                LOG.E("ioiStatus : " + ioiStatus);

                // Only a status of 1 counts as ready; any other value ends in the catch block with
                // initialized left false.
                if (ioiStatus != 1)
                {
                    throw new Exception("iot is not ready");
                }

                server = ServerFactory.Create();

                if (null == server)
                {
                    throw new Exception("IOT Server Create Error");
                }

                channel = server.Channel("contentsapp");

                if (null == channel)
                {
                    throw new Exception("IOT Channel Create Error");
                }

                channel.OnReceived += OnReceivedByChannel;

                channel.OnConnectionChanged += (obj, args) =>
                {
                    LOG.E("OnConnectionChanged  : " + args.Data);
                };
                initialized = true;
                LOG.E("initialized!");

            }
            catch(Exception e)
            {
                LOG.E("failed to init :  " + e.Message);
                initialized = false;
            }
        }


        /// <summary>
        /// Drops the server and channel but leaves initialized true, so InitServer will not
        /// recreate them and SendMsgToChannel becomes a no-op.
        /// </summary>
        public void ReleaseInstance()
        {
            channel = null;
            server = null;

        }

        public void SendMsgToChannel(string str)
        {
            if (null == channel)
            {
                return;
            }

            channel.Send(str);
        }

        private void OnReceivedByChannel(object sender, ReceivedDataEventArgs e)
        {
            LOG.E("IoTNotificationControl Channel_OnReceived");

            try
            {
                // Subscriber exceptions are logged here instead of escaping into the channel's
                // receive callback.
                receivedByChannel?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                LOG.E(ex.ToString());
            }

        }
    }
}
