/*
 * A process-wide singleton that opens a local message port under a fixed name and routes incoming
 * messages to a handler chosen by the caller.
 */
using System;

using Tizen.Applications;
using Tizen.Applications.Messages;

using Tizen.TV.LCC.Common;

namespace Tizen.TV.LCC.ScreenSaverHelper
{
    using Log = Tizen.TV.LCC.Common.Log;

    internal class MessagePortControl
    {
        private static readonly MessagePortControl instance = new MessagePortControl();
        public static MessagePortControl Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Static, so each Initialize call replaces the port held here.
        /// </summary>
        private static MessagePort messagePort;

        private static string messagePortName = "LifestyleContentScreenSaver";
        private static string hostAppName = "com.quavilor.tv.screensaver";

        public void Initialize(EventHandler<MessageReceivedEventArgs> e)
        {
            // The second argument creates the port as non-trusted.
            messagePort = new MessagePort(messagePortName, false);
            // Subscribed before Listen so that no message arrives without a handler.
            messagePort.MessageReceived += e;
            try
            {
                if (!messagePort.Listening)
                {
                    messagePort.Listen();
                }
                else
                {
                    Log.E("Already Port Listening..");
                }
            }
            catch(Exception err)
            {
                // Listen failures are only logged, so the caller carries on without a listening
                // port.
                Log.E("Port Listening Error.. [" + err.Message + "]");
            }
        }
    }
}
