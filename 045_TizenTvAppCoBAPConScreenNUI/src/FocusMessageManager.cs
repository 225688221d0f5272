using System;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    /// <summary>A focus message from the home app: its name (OnStateChanged, FocusToApp, DetachApp ...) and parameter.</summary>
    public class FocuseMessageEventArgs : EventArgs
    {
        public FocuseMessageEventArgs(string message, string param)
        {
            Message = message;
            Param = param ?? "";
        }

        public string Message { get; }

        public string Param { get; }
    }

    /// <summary>
    /// The focus hand-over between the workspace and the home app (CSFS): both listen on the
    /// message port "focus_message"; a message carries "message" (its name) and "param".
    /// </summary>
    public class FocusMessageManager
    {
        public const string PORT_NAME = "focus_message";

        public enum MessageType
        {
            FocusMove,
            FocusInfo_Req,
            FOCUS_REQ_GET,
            // The Edenview home (034) asks the app to let keys pass again before its window comes up.
            UnlockKeyPass,
        }

        private MessagePort port;

        public event EventHandler<FocuseMessageEventArgs> FocusMessageEvent;

        /// <summary>Starts listening for the home app's focus messages (once).</summary>
        public void Start()
        {
            if (port != null)
            {
                return;
            }
            port = new MessagePort(PORT_NAME, false);
            port.MessageReceived += OnMessageReceived;
            port.Listen();
        }

        private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            string message = e.Message?.Contains("message") == true ? e.Message.GetItem<string>("message") : null;
            string param = e.Message?.Contains("param") == true ? e.Message.GetItem<string>("param") : null;
            FSLogger.Debug($"FocusMessage {message} {param} from {e.Remote?.AppId}");
            if (!string.IsNullOrEmpty(message))
            {
                FocusMessageEvent?.Invoke(this, new FocuseMessageEventArgs(message, param));
            }
        }

        /// <summary>Sends the message of that type with its parameter to the app's focus port.</summary>
        public void SendMessage(string appId, MessageType type, string param)
        {
            FSLogger.Debug($"SendMessage {appId} {type} {param}");
            try
            {
                using (var bundle = new Bundle())
                {
                    bundle.AddItem("message", type.ToString());
                    bundle.AddItem("param", param ?? "");
                    (port ?? new MessagePort(PORT_NAME, false)).Send(bundle, appId, PORT_NAME);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}
