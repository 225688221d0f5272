using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace WidgetHost
{
    /// <summary>
    /// Loads the installed widgets through CoBA's WidgetLoader (as the home UI does) and invokes
    /// the service command an app control names (command=NAME, the other extras as its values),
    /// printing `service: NAME handled|unhandled` (and `reply: NAME ...` for what the widget answers).
    /// </summary>
    public class Program : FluxApplication
    {
        public static void Main(string[] args)
        {
            new Program().Run(args);
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            ComponentEntry.Initialize();
            var app = Tizen.Applications.Application.Current;
            DB.Initialize(app.ApplicationInfo.PackageId, app.DirectoryInfo);
            FSParallelThread.Initialize(FSParallelThread.NumOfTasks);
            // The host is the presentation the widgets register their views with.
            Tizen.TV.Service.CoBA.BPI.BPIFactory.SetInstance(new HostPresentation());
            Singleton<WidgetLoader>.GetInstance();
        }

        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            base.OnAppControlReceived(e);
            var extra = e.ReceivedAppControl.ExtraData;
            if (!extra.TryGet("command", out string command) || string.IsNullOrEmpty(command))
            {
                return;
            }
            var values = new Dictionary<string, string>();
            foreach (var key in extra.GetKeys())
            {
                if (key != "command" && extra.TryGet(key, out string value))
                {
                    values[key] = value;
                }
            }
            // What a widget answers (e.g. a popup's choice) goes back to the caller: printed `reply: NAME k=v ...`.
            bool handled = Singleton<ServiceManager>.GetInstance().InvokeService(command, values, result =>
                StubHost.Host.Print("reply", command + (result is IDictionary<string, string> reply
                    ? " " + string.Join(" ", System.Linq.Enumerable.Select(reply, kv => kv.Key + "=" + kv.Value))
                    : " " + result)));
            StubHost.Host.Print("service", command + (handled ? " handled" : " unhandled"));
        }
    }
}
