// Stand-in for the platform's remote message port: another app's port, which runs while that app
// runs (the app's `app.<id>.running` setting; this app's own ports while they listen).
using System;
using System.Linq;
using StubHost;

namespace Tizen.Applications.Messages
{
    public class RemotePort : IDisposable
    {
        public RemotePort(string appId, string portName, bool trusted)
        {
            if (string.IsNullOrEmpty(appId) || string.IsNullOrEmpty(portName))
            {
                throw new ArgumentException("appId and portName");
            }
            AppId = appId;
            PortName = portName;
            Trusted = trusted;
        }

        public string AppId { get; }
        public string PortName { get; }
        public bool Trusted { get; }

        public bool IsRunning()
        {
            if (AppId == Host.AppId)
            {
                return MessagePort.IsListening(PortName);
            }
            return ApplicationManager.IsRunning(AppId);
        }

        /// <summary>The port's registration changes; the host never changes it during a run, so
        /// subscribers are kept and not called.</summary>
        public event EventHandler<RemotePortStateChangedEventArgs> RemotePortStateChanged;

        public void Dispose()
        {
        }
    }

    public enum State
    {
        Registered = 1,
        Unregistered = 2,
    }

    public class RemotePortStateChangedEventArgs : EventArgs
    {
        public RemotePort RemotePort { get; internal set; }

        public State Status { get; internal set; }
    }
}
