// Stand-in for the platform's app control: a launch request with its extra data. Sending one
// prints it; an app that the settings give a reply (app.<id>.reply.<key>=<value>) answers it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using StubHost;

namespace Tizen.Applications
{
    public static class AppControlOperations
    {
        public const string Default = "http://tizen.org/appcontrol/operation/default";
        public const string Main = "http://tizen.org/appcontrol/operation/main";
        public const string View = "http://tizen.org/appcontrol/operation/view";
        public const string Pick = "http://tizen.org/appcontrol/operation/pick";
        public const string Share = "http://tizen.org/appcontrol/operation/share";
        public const string Call = "http://tizen.org/appcontrol/operation/call";
        public const string Send = "http://tizen.org/appcontrol/operation/send";
        public const string Edit = "http://tizen.org/appcontrol/operation/edit";
        public const string Search = "http://tizen.org/appcontrol/operation/search";
        public const string Setting = "http://tizen.org/appcontrol/operation/setting";
    }

    public enum AppControlReplyResult
    {
        AppStarted = 1,
        Succeeded = 0,
        Failed = -1,
        Canceled = -2,
    }

    public enum AppControlLaunchMode
    {
        Single = 0,
        Group,
    }

    public enum AppControlLaunchResult
    {
        None = 0,
        AppStarted = 1,
        Canceled = -2,
        IOError = -5,
        TimedOut = -6,
        PermissionDenied = -13,
        ApplicationNotFound = -14,
    }

    public class AppControlResult
    {
        public AppControlResult(AppControl reply, AppControlReplyResult result)
        {
            ReplyMessage = reply;
            Result = result;
        }

        public AppControl ReplyMessage { get; }
        public AppControlReplyResult Result { get; }
    }

    public delegate void AppControlReplyCallback(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result);

    public class AppControl : IDisposable
    {
        public AppControl()
        {
            ExtraData = new ExtraDataCollection();
        }

        /// <summary>
        /// The argument is ignored, so no AppStarted result ever reaches a reply callback here. On
        /// the platform, this flag asks for that result.
        /// </summary>
        public AppControl(bool enableAppStartedResultEvent) : this()
        {
        }

        public string ApplicationId { get; set; }
        public string Operation { get; set; }
        public string Mime { get; set; }
        public string Uri { get; set; }
        public string Category { get; set; }
        public string ComponentId { get; set; }
        public string CallerApplicationId { get; set; }
        public AppControlLaunchMode LaunchMode { get; set; }
        public ExtraDataCollection ExtraData { get; }

        /// <summary>Prints the request; the reply callback gets the reply the settings give the app, if any.</summary>
        public static void SendLaunchRequest(AppControl launchRequest)
        {
            SendLaunchRequest(launchRequest, null);
        }

        public static void SendLaunchRequest(AppControl launchRequest, AppControlReplyCallback replyAfterLaunching)
        {
            if (launchRequest == null)
            {
                throw new ArgumentNullException(nameof(launchRequest));
            }
            // Nothing is checked against installed apps, so a launch never fails here. The
            // platform throws when the app is not found or the launch is refused.
            Host.Print("launch", launchRequest.Describe());
            Tizen.TV.Application.Window.VirtualScreenLinker.AppLaunched(launchRequest.ApplicationId);
            ReplyAsSettingsSay(launchRequest, replyAfterLaunching);
        }

        /// <summary>
        /// An app that the settings give a reply (app.&lt;id&gt;.reply.&lt;key&gt;=&lt;value&gt;) answers the
        /// request with those extra data, Succeeded, on the main loop.
        /// </summary>
        static void ReplyAsSettingsSay(AppControl launchRequest, AppControlReplyCallback replyAfterLaunching)
        {
            string prefix = "app." + launchRequest.ApplicationId + ".reply.";
            List<KeyValuePair<string, string>> extras;
            lock (Host.Settings)
            {
                extras = Host.Settings.Where(p => p.Key.StartsWith(prefix)).ToList();
            }
            if (replyAfterLaunching == null || launchRequest.ApplicationId == null || extras.Count == 0)
            {
                return;
            }
            var reply = new AppControl { ApplicationId = Host.AppId };
            foreach (var pair in extras)
            {
                reply.ExtraData.Add(pair.Key.Substring(prefix.Length), pair.Value);
            }
            Host.Loop.Post(() => replyAfterLaunching(launchRequest, reply, AppControlReplyResult.Succeeded));
        }

        public static Task<AppControlResult> SendLaunchRequestAsync(AppControl launchRequest, AppControlReplyCallback replyAfterLaunching)
        {
            SendLaunchRequest(launchRequest, replyAfterLaunching);
            return Task.FromResult(new AppControlResult(null, AppControlReplyResult.AppStarted));
        }

        public static Task<AppControlResult> SendLaunchRequestAsync(AppControl launchRequest)
        {
            return SendLaunchRequestAsync(launchRequest, null);
        }

        /// <summary>
        /// Only prints the id, with an empty string for a null request. The platform sends the
        /// terminate request to an app that this app launched.
        /// </summary>
        public static void SendTerminateRequest(AppControl terminateRequest)
        {
            Host.Print("terminate", terminateRequest?.ApplicationId ?? "");
        }

        public static IEnumerable<string> GetMatchedApplicationIds(AppControl control)
        {
            // Always empty here. The platform returns the ids of the installed apps that can
            // handle the control.
            return Enumerable.Empty<string>();
        }

        /// <summary>app id, operation, uri and extra data, as the printed lines show them.</summary>
        public string Describe()
        {
            string text = (ApplicationId ?? "(none)") + " " + (Operation ?? AppControlOperations.Default);
            if (!string.IsNullOrEmpty(Uri))
            {
                text += " uri=" + Uri;
            }
            if (!string.IsNullOrEmpty(Mime))
            {
                text += " mime=" + Mime;
            }
            return text + ExtraData.Describe();
        }

        /// <summary>
        /// Empty body, unlike the platform's app control, which releases its native handle.
        /// </summary>
        public void Dispose()
        {
        }

        public class ExtraDataCollection
        {
            readonly Dictionary<string, object> items = new Dictionary<string, object>();
            readonly List<string> order = new List<string>();

            public int Count => items.Count;

            void Put(string key, object value)
            {
                if (string.IsNullOrEmpty(key))
                {
                    throw new ArgumentNullException(nameof(key));
                }
                // As the platform's app control does, adding a key that is there replaces its value.
                if (!items.ContainsKey(key))
                {
                    order.Add(key);
                }
                items[key] = value;
            }

            public void Add(string key, string value) => Put(key, value ?? throw new ArgumentNullException(nameof(value)));
            public void Add(string key, IEnumerable<string> value) => Put(key, value.ToArray());

            public object Get(string key)
            {
                if (key == null || !items.ContainsKey(key))
                {
                    throw new KeyNotFoundException(key);
                }
                var v = items[key];
                return v is string[] array ? array.AsEnumerable() : v;
            }

            public T Get<T>(string key) => (T)Get(key);

            public bool TryGet(string key, out string value)
            {
                value = key != null && items.TryGetValue(key, out var v) ? v as string : null;
                return value != null;
            }

            public bool TryGet(string key, out IEnumerable<string> value)
            {
                value = key != null && items.TryGetValue(key, out var v) ? v as string[] : null;
                return value != null;
            }

            public IEnumerable<string> GetKeys() => order.ToList();

            public bool IsCollection(string key) => key != null && items.TryGetValue(key, out var v) && v is string[];

            public bool Remove(string key)
            {
                order.Remove(key);
                return key != null && items.Remove(key);
            }

            internal string Describe()
            {
                var pairs = order.Select(k => new KeyValuePair<string, string>(k, items[k] is string[] a ? "[" + string.Join(",", a) + "]" : (string)items[k]));
                return Host.Format(pairs);
            }
        }
    }

    /// <summary>The app control this app received; replies to it are printed.</summary>
    public class ReceivedAppControl : AppControl
    {
        public ReceivedAppControl()
        {
        }

        public ReceivedAppControl(string operation, IEnumerable<KeyValuePair<string, string>> extraData, string callerApplicationId)
        {
            Operation = operation;
            CallerApplicationId = callerApplicationId;
            ApplicationId = Host.AppId;
            foreach (var pair in extraData)
            {
                if (!ExtraData.TryGet(pair.Key, out string _))
                {
                    ExtraData.Add(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Always true here, whatever the caller asked. The platform reports whether the sender
        /// asked for a reply.
        /// </summary>
        public bool IsReplyRequested => true;

        /// <summary>
        /// Gives the caller's app id here, whereas the platform gives the caller's instance id.
        /// </summary>
        public string CallerInstanceId => CallerApplicationId;

        public void ReplyToLaunchRequest(AppControl replyRequest, AppControlReplyResult result)
        {
            // Only prints the result and the reply's extra data. Nothing is sent back to the
            // caller, unlike the platform's reply.
            Host.Print("reply", result + (replyRequest == null ? "" : replyRequest.ExtraData.Describe()));
        }
    }

    public class AppControlReceivedEventArgs : EventArgs
    {
        public AppControlReceivedEventArgs(ReceivedAppControl appControl)
        {
            ReceivedAppControl = appControl;
        }

        public ReceivedAppControl ReceivedAppControl { get; }
    }
}
