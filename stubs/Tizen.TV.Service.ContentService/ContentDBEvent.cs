// Stand-in for the content database service's change signal (Tizen.TV.Service.ContentService.ContentDBEvent):
// after Listen, a run sends a change with the launcher's `message ContentDBEvent package=<package id>`
// and each listener gets EventReceived with that package name.
using System;
using Tizen.Applications.Messages;

namespace Tizen.TV.Service.ContentService
{
    public class ContentDBEventArgs : EventArgs
    {
        public ContentDBEventArgs(string packageName)
        {
            PackageName = packageName;
        }

        public string PackageName { get; }
    }

    public class ContentDBEvent
    {
        public const string PortName = "ContentDBEvent";

        MessagePort port;

        public event EventHandler<ContentDBEventArgs> EventReceived;

        public void Listen()
        {
            if (port != null)
            {
                return;
            }
            port = new MessagePort(PortName, false);
            port.MessageReceived += (s, e) =>
            {
                e.Message.TryGetItem("package", out string package);
                EventReceived?.Invoke(this, new ContentDBEventArgs(package ?? ""));
            };
            port.Listen();
        }
    }
}
