// Stand-in for the window's auxiliary messages from the window manager (Window.AuxiliaryMessage:
// key, value, options). A run raises one with `message Window.AuxiliaryMessage key=<k> value=<v>`.
using System;
using System.Collections.Generic;
using Tizen.Applications.Messages;

namespace Tizen.NUI
{
    public class AuxiliaryMessageEventArgs : EventArgs
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public IList<string> Options { get; set; } = new List<string>();
    }

    public partial class Window
    {
        EventHandler<AuxiliaryMessageEventArgs> auxiliaryMessage;
        MessagePort auxiliaryPort;

        public event EventHandler<AuxiliaryMessageEventArgs> AuxiliaryMessage
        {
            add
            {
                auxiliaryMessage += value;
                if (auxiliaryPort == null)
                {
                    auxiliaryPort = new MessagePort("Window.AuxiliaryMessage", false);
                    auxiliaryPort.MessageReceived += (s, e) =>
                    {
                        e.Message.TryGetItem("key", out string key);
                        e.Message.TryGetItem("value", out string val);
                        // Options is always left empty here, though the toolkit passes on the
                        // options the window manager sent.
                        auxiliaryMessage?.Invoke(this, new AuxiliaryMessageEventArgs { Key = key, Value = val });
                    };
                    auxiliaryPort.Listen();
                }
            }
            remove => auxiliaryMessage -= value;
        }
    }
}
