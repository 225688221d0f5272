// Stand-in for the platform's push service client (Tizen.Messaging.Push). Connecting reports the
// state the run's settings give: `push.regid=<id>` registered (with that id), else unregistered;
// registering with the server answers `push.register=Success|...` (default Success, and then the
// client is registered). The push server is not rebuilt: while connected, a push arrives as the
// launcher's `event push appData=<data> message=<message>` (JSON written with single quotes).
using System;
using System.Threading.Tasks;
using StubHost;

namespace Tizen.Messaging.Push
{
    public class PushConnectionStateEventArgs : EventArgs
    {
        public enum PushState
        {
            Unregistered,
            Registered,
            StateError,
            Error = StateError,
        }

        public PushState State { get; internal set; }

        public string Error { get; internal set; }
    }

    public class PushMessageEventArgs : EventArgs
    {
        public string AppData { get; internal set; }

        public string Message { get; internal set; }
    }

    public class ServerResponse
    {
        public enum Result
        {
            Success,
            Timeout,
            ServerError,
            SystemError,
        }

        public Result ServerResult { get; internal set; }

        public string ServerMessage { get; internal set; }
    }

    public static class PushClient
    {
        static string regId;

        public static event EventHandler<PushConnectionStateEventArgs> StateChanged;

        public static event EventHandler<PushMessageEventArgs> NotificationReceived;

        /// <summary>Connects; the state follows on the main loop.</summary>
        static Tizen.Applications.EventManager.EventReceiver pushes;

        public static void PushServiceConnect(string pushAppId)
        {
            Host.Print("push", "connect " + pushAppId);
            if (pushes == null)
            {
                pushes = new Tizen.Applications.EventManager.EventReceiver("push");
                pushes.Received += (sender, e) =>
                {
                    e.Data.TryGetItem("appData", out string appData);
                    e.Data.TryGetItem("message", out string message);
                    NotificationReceived?.Invoke(null, new PushMessageEventArgs { AppData = appData, Message = message });
                };
            }
            regId = Host.Setting("push.regid");
            var state = regId != null ? PushConnectionStateEventArgs.PushState.Registered : PushConnectionStateEventArgs.PushState.Unregistered;
            Host.Loop.Post(() => StateChanged?.Invoke(null, new PushConnectionStateEventArgs { State = state }));
        }

        public static void PushServiceDisconnect()
        {
            Host.Print("push", "disconnect");
            pushes?.Dispose();
            pushes = null;
        }

        public static Task<ServerResponse> PushServerRegister()
        {
            var result = Enum.TryParse<ServerResponse.Result>(Host.Setting("push.register", "Success"), true, out var r) ? r : ServerResponse.Result.ServerError;
            if (result == ServerResponse.Result.Success)
            {
                regId = Host.Setting("push.regid", "push-regid");
                Host.Loop.Post(() => StateChanged?.Invoke(null, new PushConnectionStateEventArgs { State = PushConnectionStateEventArgs.PushState.Registered }));
            }
            return Task.FromResult(new ServerResponse { ServerResult = result, ServerMessage = result.ToString() });
        }

        public static Task<ServerResponse> PushServerUnregister()
        {
            regId = null;
            return Task.FromResult(new ServerResponse { ServerResult = ServerResponse.Result.Success, ServerMessage = "Success" });
        }

        public static string GetRegistrationId() => regId;

        /// <summary>No notification waits on the host.</summary>
        public static void GetUnreadNotifications()
        {
        }
    }
}
