// Stand-in for the TV window manager's notice that another app's window appeared
// (Tizen.TV.Application.AppWindowExtension.WindowAppeared). A run raises it with the launcher's
// `message AppWindowExtension.WindowAppeared appid=<id> pid=<n> event=<name>`.
using System;
using Tizen.Applications.Messages;

namespace Tizen.TV.Application
{
    public class AppWindowEventArgs : EventArgs
    {
        public string ApplicationId { get; set; }
        public int ProcessId { get; set; }
        public string EventName { get; set; }
    }

    public static class AppWindowExtension
    {
        static EventHandler<AppWindowEventArgs> windowAppeared;
        static MessagePort port;

        public static event EventHandler<AppWindowEventArgs> WindowAppeared
        {
            add
            {
                windowAppeared += value;
                if (port == null)
                {
                    port = new MessagePort("AppWindowExtension.WindowAppeared", false);
                    port.MessageReceived += (s, e) =>
                    {
                        e.Message.TryGetItem("appid", out string appId);
                        e.Message.TryGetItem("pid", out string pid);
                        e.Message.TryGetItem("event", out string name);
                        int.TryParse(pid, out int processId);
                        windowAppeared?.Invoke(null, new AppWindowEventArgs { ApplicationId = appId, ProcessId = processId, EventName = name });
                    };
                    port.Listen();
                }
            }
            remove => windowAppeared -= value;
        }
    }
}
