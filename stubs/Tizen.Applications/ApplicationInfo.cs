// Stand-in for the platform's installed apps and packages. What is installed, and what runs, comes
// from the run's settings:
//   app.<appid>.package=<pkgid>       app.<appid>.label=<text>        app.<appid>.running=<pid while alive, or 1>
//   app.<appid>.metadata.<key>=<value>   app.<appid>.type=<dotnet|...>  app.<appid>.nodisplay=true
//   package.<pkgid>.path=<root folder: bin/, lib/, shared/res/>   package.<pkgid>.version=<v>
//   package.<pkgid>.sharedres=<folder that stands for the package's shared/res/>
// The running program is installed too: its id is Host.AppId and its root the run's root.
// The launcher's `package install|update|uninstall <pkgid>` raises the package manager's events,
// `app launch|terminate <appid>` the app manager's ApplicationLaunched and ApplicationTerminated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using StubHost;

namespace Tizen.Applications
{
    /// <summary>
    /// Answers app and package queries from the run's settings: ApplicationInfo reads its package,
    /// label, type and metadata from app.&lt;id&gt;.* keys, and InstalledIds gathers the ids those
    /// keys name, plus Host.AppId. ApplicationManager, ApplicationRunningContext, Package and
    /// PackageManager build their lists, lookups and running checks on those ids. Requests that
    /// would change the platform, such as terminate, resume, install, uninstall and window attach,
    /// are only printed. The app and package events fire only when the launcher calls
    /// ChangeFromOutside.
    /// </summary>
    public class ApplicationInfo : IDisposable
    {
        public ApplicationInfo(string applicationId)
        {
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }

        public string PackageId => Host.Setting("app." + ApplicationId + ".package", ApplicationId == Host.AppId ? Host.AppId : ApplicationId);

        public string Label => Host.Setting("app." + ApplicationId + ".label", ApplicationId);

        public string ExecutablePath => Path.Combine(Package.RootOf(PackageId), "bin", ApplicationId + ".dll");

        public string IconPath => Host.Setting("app." + ApplicationId + ".icon", Path.Combine(SharedResourcePath, "icon.png"));

        public string ApplicationType => Host.Setting("app." + ApplicationId + ".type", "dotnet");

        public bool IsNoDisplay => Host.Setting("app." + ApplicationId + ".nodisplay", "false") == "true";

        /// <summary>
        /// Always false in this stub; the platform reports whether the app is set to start at boot.
        /// </summary>
        public bool IsOnBoot => false;

        /// <summary>
        /// Always true here, whatever the app; the platform reports whether that app was preloaded.
        /// </summary>
        public bool IsPreload => true;

        public string SharedResourcePath => Package.SharedResourceOf(PackageId);

        public string SharedDataPath => Path.Combine(Package.RootOf(PackageId), "shared", "data") + "/";

        public string SharedTrustedPath => Path.Combine(Package.RootOf(PackageId), "shared", "trusted") + "/";

        /// <summary>
        /// The same folder as SharedDataPath in this stub; the platform gives a path on external
        /// storage.
        /// </summary>
        public string ExternalSharedDataPath => SharedDataPath;

        public IDictionary<string, string> Metadata
        {
            get
            {
                string prefix = "app." + ApplicationId + ".metadata.";
                lock (Host.Settings)
                {
                    return Host.Settings.Where(p => p.Key.StartsWith(prefix)).ToDictionary(p => p.Key.Substring(prefix.Length), p => p.Value);
                }
            }
        }

        /// <summary>
        /// Always empty in this stub, unlike the platform, which returns the categories the app
        /// declares.
        /// </summary>
        public IEnumerable<string> Categories => Enumerable.Empty<string>();

        /// <summary>
        /// The locale is ignored here and Label is returned; the platform gives the label for the
        /// requested locale.
        /// </summary>
        public string GetLocalizedLabel(string locale) => Label;

        /// <summary>Every app that the settings (or the running program) name as installed.</summary>
        internal static IEnumerable<string> InstalledIds()
        {
            var ids = new List<string> { Host.AppId };
            lock (Host.Settings)
            {
                foreach (var key in Host.Settings.Keys)
                {
                    if (!key.StartsWith("app."))
                    {
                        continue;
                    }
                    // app ids hold dots, so the id ends where the first field name begins
                    int at = -1;
                    foreach (var field in new[] { ".package", ".label", ".running", ".metadata.", ".type", ".nodisplay", ".icon" })
                    {
                        int i = key.IndexOf(field, 4, StringComparison.Ordinal);
                        if (i > 4 && (at < 0 || i < at))
                        {
                            at = i;
                        }
                    }
                    if (at > 4 && !ids.Contains(key.Substring(4, at - 4)))
                    {
                        ids.Add(key.Substring(4, at - 4));
                    }
                }
            }
            return ids;
        }

        /// <summary>
        /// Does nothing here; the platform's ApplicationInfo releases its native handle on Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ApplicationInfoFilter
    {
        public static class Keys
        {
            public const string Id = "PACKAGE_INFO_PROP_APP_ID";
            public const string Type = "PACKAGE_INFO_PROP_APP_TYPE";
            public const string Category = "PACKAGE_INFO_PROP_APP_CATEGORY";
            public const string NoDisplay = "PACKAGE_INFO_PROP_APP_NODISPLAY";
            public const string TaskManage = "PACKAGE_INFO_PROP_APP_TASKMANAGE";
        }

        public IDictionary<string, string> Filter { get; } = new Dictionary<string, string>();

        internal virtual bool Matches(ApplicationInfo info)
        {
            foreach (var pair in Filter)
            {
                string actual = pair.Key == Keys.Id ? info.ApplicationId
                    : pair.Key == Keys.Type ? info.ApplicationType
                    : pair.Key == Keys.NoDisplay ? (info.IsNoDisplay ? "true" : "false")
                    : null;
                if (actual != null && pair.Value != null && actual != pair.Value)
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>Apps whose metadata hold each key; a null value matches any value.</summary>
    public class ApplicationInfoMetadataFilter : ApplicationInfoFilter
    {
        internal override bool Matches(ApplicationInfo info)
        {
            var metadata = info.Metadata;
            foreach (var pair in Filter)
            {
                if (!metadata.TryGetValue(pair.Key, out var value) || (pair.Value != null && pair.Value != value))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class ApplicationLaunchedEventArgs : EventArgs
    {
        public ApplicationRunningContext ApplicationRunningContext { get; internal set; }
    }

    public class ApplicationTerminatedEventArgs : EventArgs
    {
        public ApplicationRunningContext ApplicationRunningContext { get; internal set; }
    }

    public static class ApplicationManager
    {
        public static event EventHandler<ApplicationLaunchedEventArgs> ApplicationLaunched;
        public static event EventHandler<ApplicationTerminatedEventArgs> ApplicationTerminated;

        /// <summary>
        /// The launcher's `app launch|terminate &lt;appid&gt;`: another app starts or ends (its
        /// app.&lt;appid&gt;.running is set or cleared), told by ApplicationLaunched or ApplicationTerminated.
        /// </summary>
        internal static void ChangeFromOutside(string change, string applicationId)
        {
            if (change != "launch" && change != "terminate")
            {
                Console.Error.WriteLine("launcher: app launch|terminate <appid>");
                return;
            }
            lock (Host.Settings)
            {
                Host.Settings["app." + applicationId + ".running"] = "1";
            }
            var context = new ApplicationRunningContext(applicationId);
            if (change == "launch")
            {
                ApplicationLaunched?.Invoke(null, new ApplicationLaunchedEventArgs { ApplicationRunningContext = context });
            }
            else
            {
                lock (Host.Settings)
                {
                    Host.Settings.Remove("app." + applicationId + ".running");
                }
                ApplicationTerminated?.Invoke(null, new ApplicationTerminatedEventArgs { ApplicationRunningContext = context });
            }
        }

        /// <summary>Attaches the child app's window to the parent app's window (printed).</summary>
        public static void AttachWindow(string parentAppId, string childAppId)
        {
            StubHost.Host.Print("attachwindow", parentAppId + " " + childAppId);
        }

        /// <summary>Attaches the child app's window below the parent app's window (printed).</summary>
        public static void AttachWindowBelow(string parentAppId, string childAppId)
        {
            StubHost.Host.Print("attachwindowbelow", parentAppId + " " + childAppId);
        }

        /// <summary>Detaches the app's window from the window it was attached to (printed).</summary>
        public static void DetachWindow(string appId)
        {
            StubHost.Host.Print("detachwindow", appId);
        }

        public static ApplicationInfo GetInstalledApplication(string applicationId)
        {
            if (applicationId == null || !ApplicationInfo.InstalledIds().Contains(applicationId))
            {
                throw new ArgumentException("No such application: " + applicationId);
            }
            return new ApplicationInfo(applicationId);
        }

        public static Task<IEnumerable<ApplicationInfo>> GetInstalledApplicationsAsync()
        {
            return GetInstalledApplicationsAsync(new ApplicationInfoFilter());
        }

        public static Task<IEnumerable<ApplicationInfo>> GetInstalledApplicationsAsync(ApplicationInfoFilter filter)
        {
            IEnumerable<ApplicationInfo> list = ApplicationInfo.InstalledIds().Select(id => new ApplicationInfo(id)).Where(filter.Matches).ToList();
            return Task.FromResult(list);
        }

        public static Task<IEnumerable<ApplicationRunningContext>> GetRunningApplicationsAsync()
        {
            IEnumerable<ApplicationRunningContext> list = ApplicationInfo.InstalledIds().Where(IsRunning).Select(id => new ApplicationRunningContext(id)).ToList();
            return Task.FromResult(list);
        }

        /// <summary>The running program, and each app whose settings give it a pid that is alive (or a word: 1, true).</summary>
        /// <summary>The recently used apps, most recent first: setting apps.recent=id,id,...</summary>
        public static IEnumerable<RecentApplicationInfo> GetRecentApplications()
        {
            return (Host.Setting("apps.recent") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(id => new RecentApplicationInfo(id)).ToList();
        }

        public static bool IsRunning(string applicationId)
        {
            if (applicationId == Host.AppId)
            {
                return true;
            }
            string pid = Host.Setting("app." + applicationId + ".running");
            return pid != null && (!int.TryParse(pid, out var n) || n <= 1 || Directory.Exists("/proc/" + n));
        }

        /// <summary>Asks the platform to end a background app: printed `terminate: <appid>`.</summary>
        public static void TerminateBackgroundApplication(ApplicationRunningContext app)
        {
            if (app == null)
            {
                throw new ArgumentNullException(nameof(app));
            }
            Host.Print("terminate", app.ApplicationId);
        }

        public static string GetAppId(int processId)
        {
            if (processId == Environment.ProcessId)
            {
                return Host.AppId;
            }
            foreach (var id in ApplicationInfo.InstalledIds())
            {
                if (Host.Setting("app." + id + ".running") == processId.ToString())
                {
                    return id;
                }
            }
            throw new ArgumentException("No app runs with pid " + processId);
        }
    }

    public class ApplicationRunningContext : IDisposable
    {
        public ApplicationRunningContext(string applicationId)
        {
            if (!ApplicationManager.IsRunning(applicationId))
            {
                throw new ArgumentException("Not running: " + applicationId);
            }
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }

        public string PackageId => new ApplicationInfo(ApplicationId).PackageId;

        public int ProcessId => ApplicationId == Host.AppId ? Environment.ProcessId : int.TryParse(Host.Setting("app." + ApplicationId + ".running"), out var pid) ? pid : 0;

        public bool IsTerminated => !ApplicationManager.IsRunning(ApplicationId);

        public enum AppState
        {
            Undefined = 0,
            Foreground,
            Background,
            Service,
            Terminated,
        }

        /// <summary>Setting app.&lt;id&gt;.state (foreground, background, service); else the running program is in the foreground, other apps in the background.</summary>
        public AppState State
        {
            get
            {
                if (IsTerminated)
                {
                    return AppState.Terminated;
                }
                string state = Host.Setting("app." + ApplicationId + ".state");
                if (state != null && Enum.TryParse<AppState>(state, true, out var s))
                {
                    return s;
                }
                return ApplicationId == Host.AppId ? AppState.Foreground : AppState.Background;
            }
        }

        public void Terminate()
        {
            Host.Print("terminate", ApplicationId);
        }

        public void Resume()
        {
            Host.Print("resume", ApplicationId);
        }

        public void Dispose()
        {
        }
    }

    public class Package
    {
        internal Package(string id)
        {
            Id = id;
        }

        public string Id { get; }

        /// <summary>
        /// The package id stands as the label here; the platform returns the label the package
        /// declares.
        /// </summary>
        public string Label => Id;

        public string Version => Host.Setting("package." + Id + ".version", "1.0.0");

        /// <summary>The package's icon: the setting package.&lt;id&gt;.icon (default none).</summary>
        public string IconPath => Host.Setting("package." + Id + ".icon", "");

        public string RootPath => RootOf(Id);

        /// <summary>
        /// Every package is reported as Tpk in this stub; the platform reports the package's actual
        /// type.
        /// </summary>
        public PackageType PackageType => PackageType.Tpk;

        /// <summary>
        /// IsSystemPackage is always false and IsPreloaded always true here, where the platform
        /// reports each package's own flags.
        /// </summary>
        public bool IsSystemPackage => false;

        public bool IsPreloaded => true;

        /// <summary>Setting package.&lt;id&gt;.privileges=&lt;privilege&gt;,...</summary>
        public IEnumerable<string> Privileges => (Host.Setting("package." + Id + ".privileges") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();

        /// <summary>The package's first app (its main app); null when it has none.</summary>
        public ApplicationInfo MainApplication => GetApplications().FirstOrDefault();

        public IEnumerable<ApplicationInfo> GetApplications()
        {
            return ApplicationInfo.InstalledIds().Select(id => new ApplicationInfo(id)).Where(a => a.PackageId == Id).ToList();
        }

        /// <summary>The package's apps of the type (app.&lt;id&gt;.type: "service" for service apps, anything else UI).</summary>
        public IEnumerable<ApplicationInfo> GetApplications(ApplicationType type)
        {
            return GetApplications().Where(a => type == ApplicationType.All || (a.ApplicationType == "service") == (type == ApplicationType.Service)).ToList();
        }

        internal static string RootOf(string pkgId)
        {
            string path = Host.Setting("package." + pkgId + ".path");
            if (path != null)
            {
                // The platform gives a package's root as an absolute path.
                return Path.GetFullPath(path);
            }
            return pkgId == new ApplicationInfo(Host.AppId).PackageId ? Host.EnsureRoot() : Path.Combine("/opt/usr/apps", pkgId);
        }

        internal static string SharedResourceOf(string pkgId)
        {
            string path = Host.Setting("package." + pkgId + ".sharedres");
            return path != null ? Path.GetFullPath(path).TrimEnd('/') + "/" : Path.Combine(RootOf(pkgId), "shared", "res") + "/";
        }

        internal static bool Installed(string pkgId)
        {
            return ApplicationInfo.InstalledIds().Any(id => new ApplicationInfo(id).PackageId == pkgId) || Host.Setting("package." + pkgId + ".path") != null;
        }
    }

    public static class PackageManager
    {
        public static event EventHandler<PackageManagerEventArgs> InstallProgressChanged;
        public static event EventHandler<PackageManagerEventArgs> UninstallProgressChanged;
        public static event EventHandler<PackageManagerEventArgs> UpdateProgressChanged;

        public static Package GetPackage(string packageId)
        {
            if (string.IsNullOrEmpty(packageId) || !Package.Installed(packageId))
            {
                throw new ArgumentException("No such package: " + packageId);
            }
            return new Package(packageId);
        }

        public static string GetPackageIdByApplicationId(string applicationId)
        {
            return new ApplicationInfo(applicationId).PackageId;
        }

        public delegate void RequestEventCallback(string type, string packageId, PackageEventType eventType, PackageEventState eventState, int progress);

        /// <summary>Asks the platform to install the package file at path (printed); the request is taken.</summary>
        public static bool Install(string path, PackageType type, InstallationMode mode = InstallationMode.Normal)
        {
            // The type and mode are ignored here, and nothing is installed or checked, so true
            // comes back even for a path that holds no package.
            Host.Print("package", "install " + path);
            return true;
        }

        /// <summary>Asks the platform to uninstall the package (printed); the request is taken.</summary>
        public static bool Uninstall(string packageId, RequestEventCallback eventCallback = null)
        {
            // The callback is never called in this stub, where the platform reports the
            // uninstall's progress through it.
            Host.Print("package", "uninstall " + packageId);
            return true;
        }

        /// <summary>
        /// The launcher's `package install|update|uninstall &lt;pkgid&gt;`: the package manager's events
        /// of that change (Started, then Completed); what is installed still comes from the settings.
        /// </summary>
        internal static void ChangeFromOutside(string change, string packageId)
        {
            if (!Enum.TryParse<PackageEventType>(change, true, out var type))
            {
                Console.Error.WriteLine("launcher: package install|update|uninstall <pkgid>");
                return;
            }
            var handler = type == PackageEventType.Install ? InstallProgressChanged : type == PackageEventType.Update ? UpdateProgressChanged : UninstallProgressChanged;
            foreach (var state in new[] { PackageEventState.Started, PackageEventState.Completed })
            {
                handler?.Invoke(null, new PackageManagerEventArgs
                {
                    PackageType = PackageType.Tpk,
                    PackageId = packageId,
                    Progress = state == PackageEventState.Completed ? 100 : 0,
                    State = state,
                    EventType = type,
                });
            }
        }
    }

    public enum PackageEventType
    {
        Install = 0,
        Uninstall,
        Update,
    }

    public enum PackageEventState
    {
        Started = 0,
        Processing,
        Completed,
        Failed,
        Pending,
    }

    public enum PackageType
    {
        Unknown = 0,
        Tpk,
        Wgt,
        TPK = Tpk,
        WGT = Wgt,
    }

    public enum InstallationMode
    {
        Normal = 0,
    }

    public enum ApplicationType
    {
        All = 0,
        Ui,
        Service,
    }

    public class PackageManagerEventArgs : EventArgs
    {
        public PackageType PackageType { get; internal set; }
        public string PackageId { get; internal set; }
        public int Progress { get; internal set; }
        public PackageEventState State { get; internal set; }
        public PackageEventType EventType { get; internal set; }
    }
}
