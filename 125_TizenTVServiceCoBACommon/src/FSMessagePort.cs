/*
 * Opens a named MessagePort and makes it listen, and retries from a background thread when the
 * first attempt fails. The retry thread sleeps 500 ms, then posts sm_CbCheck to FSEventManager at
 * low priority, and the listen attempt runs inside that callback. The callback sets done when
 * OnTimer reports success, which ends the loop. Callers attach or detach receive handlers and send
 * bundles through the same port.
 */
using System.Diagnostics;

using Tizen.Applications.Messages;
using System;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSMessagePort
    {
        /// <summary>
        /// Delay in milliseconds between retry posts.
        /// </summary>
        static readonly int TIMER_CHECK = 500;
        bool done = false;
        MessagePort messagePort;
        public string Name { get; protected set; }

        void sm_CbCheck(FSEventManager.Object obj)
        {
            // A true result from OnTimer means the listen attempt failed, so done stays false and
            // the retries go on.
            if (!OnTimer()) {
                done = true;
            }
        }

        void sm_Main()
        {
            FSThread.SetName("MsgPort." + Name);
            // done is only written by sm_CbCheck, so the loop keeps sleeping and posting until a
            // posted check succeeds.
            while (!done)
            {
                Thread.Sleep(TIMER_CHECK);

                FSEventManager.Send(sm_CbCheck, new FSEventManager.Object(this), FSEventManager.Priority.Low);
            }
        }

        public FSMessagePort(string name = null)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            // With no name given, the port is named after the process id; for example, process
            // 1234 gives "FS/PID/1234".
            if (name == null)
            {
                using (var pr = Process.GetCurrentProcess())
                    name = string.Format("FS/PID/{0}", pr.Id);
            }

            this.Name = name;
            FSLogger.DebugC("Constructor : name %s1", name);
            messagePort = new MessagePort(name, false);

            // The retry thread is only started when the first listen attempt throws.
            if (OnTimer())
            {
                var thread = new Thread(obj => sm_Main());
                thread.Start();
            }
        }

        /// <summary>
        /// Returns true only when checking or starting Listen throws, and false when the port is
        /// already listening or Listen succeeds.
        /// </summary>
        bool OnTimer() {
            using (new CheckTime("FSMessageport:" + this.Name))
            {
                try
                {
                    FSLogger.DebugC("messagePort.Listening:%s1", @messagePort.Listening ? "T" : "F");
                    if (!(@messagePort.Listening))
                    {
                        messagePort.Listen();
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("MESSAGE:%s1", e.Message);
                    return true;
                }
            }
            return false;
        }

        public void RegisterOnMessageReceived(EventHandler<MessageReceivedEventArgs> messageReceivedCallback)
        {
            messagePort.MessageReceived += messageReceivedCallback;
        }

        public void UnregisterOnMessageReceived(EventHandler<MessageReceivedEventArgs> messageReceivedCallback)
        {
            messagePort.MessageReceived -= messageReceivedCallback;
        }

        public void SendMessage(Tizen.Applications.Bundle message, string remoteAppId, string remotePortName)
        {
            messagePort.Send(message, remoteAppId, remotePortName, false);
        }

    }
}
