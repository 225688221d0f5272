/*
 * Finds provider plug-in DLLs through installed app metadata, loads each one's factory by
 * reflection, and keeps the highest version of every provider ID in one process-wide
 * ContentProviderVersionManager. Each ContentResolver holds one provider instance chosen by
 * SetUserConfigurationInfo, plus a table of its own requests keyed by IDs from a process-wide
 * counter. Request methods register an ID, call the provider and return; the provider reports back
 * through a ProviderEvents object, which updates the table and forwards to the client listener.
 * Package install, update and uninstall events rebuild the whole provider set and notify every
 * live resolver when a provider package was involved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentSharing.Provider;

namespace Tizen.TV.Service.ContentSharing.Resolver
{
    /// <summary>
    /// A client's way to the content providers, and the loader of the provider plug-ins.
    /// <para>A provider plug-in is an app package whose app names its DLL (in the package's shared/res/)
    /// in the metadata PROVIDER_METADATA_KEY; the DLL's class
    /// Tizen.TV.Service.ContentSharing.ContentProvider.Factory adds its providers by id, and the
    /// highest version of an id wins. The providers are loaded once and again when a provider
    /// package is installed, updated or uninstalled; the resolvers' listeners then hear
    /// OnContentSharingFrameworkChanged.</para>
    /// <para>SetUserConfigurationInfo picks the provider (ContentProviderID) and makes this client's
    /// instance of it. Each data request returns at once with its Request, or throws what the
    /// provider threw; its result comes to the listener's OnRequestDone, and stays for
    /// GetResponseInfo.</para>
    /// </summary>
    public sealed class ContentResolver : IDisposable
    {
        /// <summary>
        /// Apps whose metadata has this key are treated as provider plug-ins, and the key's value
        /// is the DLL's file name under the app's shared resource path.
        /// </summary>
        public static readonly string PROVIDER_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-content-provider";
        /// <summary>
        /// Full name of the type each plug-in DLL must contain; Activator needs it to have a public
        /// parameterless constructor, and it must implement IContentProviderFactory.
        /// </summary>
        private static readonly string FACTORY_TYPE_NAME = "Tizen.TV.Service.ContentSharing.ContentProvider.Factory";

        /// <summary>
        /// Guards agents and providerPackages, which OnPackageChanged replaces together and readers
        /// reach through Agents.
        /// </summary>
        private static readonly object loadLock = new object();
        /// <summary>
        /// Null until the first load; being non-null also marks the load as done, so
        /// LoadContentProviders runs Load only once.
        /// </summary>
        private static ContentProviderVersionManager agents = null;
        /// <summary>
        /// IDs of packages that had the metadata key at the last load, whether or not their DLL
        /// loaded.
        /// </summary>
        private static HashSet<string> providerPackages = new HashSet<string>();
        /// <summary>
        /// Weak references, so being listed here never keeps a resolver alive; dead entries are
        /// pruned whenever a resolver is built or disposed.
        /// </summary>
        private static readonly List<WeakReference<ContentResolver>> resolvers = new List<WeakReference<ContentResolver>>();
        /// <summary>
        /// Shared by all resolvers, so request IDs are unique within the process; the first request
        /// gets "1".
        /// </summary>
        private static long lastRequestID = 0;

        private readonly IContentResolverListener listener;
        private readonly RuntimeMode runtimeMode;
        private readonly ProviderEvents events;
        private IContentProvider provider = null;
        private ContentProviderInfo providerInfo = null;
        /// <summary>
        /// Entries stay after a request ends, so GetResponseInfo still answers; only a call that
        /// throws inside Execute removes its entry.
        /// </summary>
        private readonly Dictionary<string, RequestState> requests = new Dictionary<string, RequestState>();
        private bool disposed = false;

        /// <summary>
        /// Makes sure the providers are loaded, then lists this resolver for framework-change
        /// notices; no provider instance exists until SetUserConfigurationInfo.
        /// </summary>
        public ContentResolver(IContentResolverListener listener, RuntimeMode runtimeMode)
        {
            FSLogger.Info($"RuntimeMode: {runtimeMode}");
            this.listener = listener;
            this.runtimeMode = runtimeMode;
            events = new ProviderEvents(this);
            LoadContentProviders();
            lock (resolvers)
            {
                resolvers.RemoveAll(item => !item.TryGetTarget(out _));
                resolvers.Add(new WeakReference<ContentResolver>(this));
            }
        }

        /// <summary>
        /// Defaults the runtime mode to RUNTIME_MODE_CP.
        /// </summary>
        public ContentResolver(IContentResolverListener listener, UserConfigurationInfo userConfigurationInfo)
            : this(listener, userConfigurationInfo, RuntimeMode.RUNTIME_MODE_CP)
        {
        }

        public ContentResolver(IContentResolverListener listener, UserConfigurationInfo userConfigurationInfo, RuntimeMode runtimeMode)
            : this(listener, runtimeMode)
        {
            // An unknown or missing provider ID makes this constructor throw.
            SetUserConfigurationInfo(userConfigurationInfo);
        }

        #region Loader
        /// <summary>
        /// Loads the providers once, and keeps them up to date with the provider packages.
        /// </summary>
        internal static void LoadContentProviders()
        {
            lock (loadLock)
            {
                // The null check sits inside the lock, so resolvers built at the same moment still
                // load only once.
                if (agents != null)
                {
                    return;
                }
                agents = Load(out providerPackages);
                // Subscribed only on the first load, so each package event triggers exactly one
                // reload.
                PackageManager.InstallProgressChanged += OnPackageChanged;
                PackageManager.UpdateProgressChanged += OnPackageChanged;
                PackageManager.UninstallProgressChanged += OnPackageChanged;
            }
        }

        private static ContentProviderVersionManager Load(out HashSet<string> packages)
        {
            var versionManager = new ContentProviderVersionManager();
            packages = new HashSet<string>();
            using (new CheckTime("Loading Content Provider DLLs"))
            {
                IEnumerable<ApplicationInfo> apps;
                try
                {
                    var filter = new ApplicationInfoMetadataFilter();
                    filter.Filter.Add(PROVIDER_METADATA_KEY, null);
                    // The installed-app query runs on a pool thread and is waited on; if it fails,
                    // the empty manager is returned and no provider is available until a package
                    // event reloads.
                    apps = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
                }
                catch (Exception e)
                {
                    FSLogger.Error($"Exception: {e}");
                    return versionManager;
                }

                // Each app has its own try block, so one bad plug-in is logged and skipped while
                // the rest still load.
                foreach (ApplicationInfo app in apps)
                {
                    try
                    {
                        app.Metadata.TryGetValue(PROVIDER_METADATA_KEY, out string dllName);
                        // With no value the path is the resource folder itself, which LoadFrom
                        // cannot load; that error is logged in the catch below.
                        string path = Path.Combine(app.SharedResourcePath, dllName ?? "");
                        FSLogger.Info($"[{app.PackageId}] {path}");
                        // Recorded before loading, so a package whose DLL fails still counts for
                        // change detection.
                        packages.Add(app.PackageId);
                        LoadPlugin(path, versionManager);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"[{app.ApplicationId}] Exception: {e}");
                    }
                }
            }
            return versionManager;
        }

        private static void LoadPlugin(string path, ContentProviderVersionManager versionManager)
        {
            Assembly assembly = Assembly.LoadFrom(path);
            Type type = assembly.GetType(FACTORY_TYPE_NAME);
            if (type == null)
            {
                throw new TypeLoadException(FACTORY_TYPE_NAME + " does not exist in " + path);
            }
            // The "as" cast gives null for a type that does not implement the interface, which
            // becomes the InvalidCastException below.
            var factory = Activator.CreateInstance(type) as IContentProviderFactory;
            if (factory == null)
            {
                throw new InvalidCastException(FACTORY_TYPE_NAME + " is not an IContentProviderFactory in " + path);
            }
            IContentProviderVersionManager cpvm = versionManager;
            // The factory registers its providers into the shared manager through the interface
            // reference, and Add decides which versions are kept.
            factory.GetContentProvider(ref cpvm);
        }

        private static void OnPackageChanged(object sender, PackageManagerEventArgs e)
        {
            // Only the Completed state reloads; every other state, failed included, is ignored.
            if (e.State != PackageEventState.Completed)
            {
                return;
            }
            bool changed;
            lock (loadLock)
            {
                // A package counts if it was a provider before the reload, as on update or
                // uninstall, or after it, as on a new install. Example: uninstalling a provider
                // package finds it only in the old set, which is enough.
                changed = providerPackages.Contains(e.PackageId);
                // Every package event rebuilds the whole set from scratch; resolvers keep the
                // provider instances they already made.
                agents = Load(out providerPackages);
                changed = changed || providerPackages.Contains(e.PackageId);
            }
            FSLogger.Info($"[{e.PackageId}] {e.EventType}: providers changed: {changed}");
            if (changed)
            {
                List<ContentResolver> list;
                lock (resolvers)
                {
                    // Copies the live, undisposed resolvers under the lock and notifies after it,
                    // so listener code never runs while holding it.
                    list = resolvers.Select(item => item.TryGetTarget(out var r) ? r : null).Where(r => r != null && !r.disposed).ToList();
                }
                foreach (var resolver in list)
                {
                    resolver.Notify(() => resolver.listener.OnContentSharingFrameworkChanged());
                }
            }
        }

        private static ContentProviderVersionManager Agents
        {
            get
            {
                lock (loadLock)
                {
                    return agents;
                }
            }
        }
        #endregion

        #region Information
        /// <summary>
        /// Lists the providers sorted by ID with ordinal comparison; the list is a fresh copy, so
        /// later reloads do not change it.
        /// </summary>
        public void GetContentSharingFrameworkInfo(out ContentSharingFrameworkInfo contentSharingFrameworkInfo)
        {
            contentSharingFrameworkInfo = new ContentSharingFrameworkInfo
            {
                Version = CoSS.VERSION,
                AllContentProviders = Agents.All.Select(agent => agent.Info).ToList(),
            };
        }

        /// <summary>
        /// The provider that SetUserConfigurationInfo picked.
        /// </summary>
        public void GetContentProviderInfo(out ContentProviderInfo contentProviderInfo)
        {
            // Null until a SetUserConfigurationInfo call completes.
            contentProviderInfo = providerInfo ?? throw new InvalidOperationException("No content provider: SetUserConfigurationInfo first");
        }

        /// <summary>
        /// Makes this client's instance of the provider ContentProviderID (in place of the one before).
        /// </summary>
        public void SetUserConfigurationInfo(UserConfigurationInfo userConfigurationInfo)
        {
            if (userConfigurationInfo == null)
            {
                throw new ArgumentNullException(nameof(userConfigurationInfo));
            }
            // Looks up the current provider set, so an ID added by a package install after this
            // resolver was built is found.
            ContentProviderAgent agent = Agents.Get(userConfigurationInfo.ContentProviderID);
            if (agent == null)
            {
                throw new ArgumentException("Unknown content provider: " + userConfigurationInfo.ContentProviderID);
            }
            FSLogger.Info($"[{userConfigurationInfo.PackageName}] {userConfigurationInfo.ContentProviderID} (Ver{agent.Version})");

            // The old instance is disposed before the new one is made, and a failure there is
            // logged without stopping the switch.
            try
            {
                provider?.Dispose();
            }
            catch (Exception e)
            {
                // A provider that failed its Dispose would fail it again in its finalizer, and end the service.
                GC.SuppressFinalize(provider);
                FSLogger.Error($"Exception: {e}");
            }
            // Both are cleared first and set again only after the new instance has its listener
            // and configuration, so if Alloc or either setup call throws, the resolver has no
            // provider and requests throw InvalidOperationException.
            provider = null;
            providerInfo = null;

            IContentProvider created = agent.Alloc(new ProviderHelper());
            // The listener is set before configuration, so events the provider raises while
            // configuring already reach the client.
            created.SetListener(events);
            created.SetUserConfigurationInfo(userConfigurationInfo);
            provider = created;
            providerInfo = agent.Info;
        }
        #endregion

        #region Requests
        /// <summary>
        /// Each request form passes its own provider call to Execute, which supplies the ID and the
        /// bookkeeping.
        /// </summary>
        public Request Insert(SqlInsert sql) => Execute(sql, (p, request) => p.Insert(sql, events, request));
        public Request Query(SqlQuery sql) => Execute(sql, (p, request) => p.Query(sql, events, request));
        public Request Update(SqlUpdate sql) => Execute(sql, (p, request) => p.Update(sql, events, request));
        public Request Delete(SqlDelete sql) => Execute(sql, (p, request) => p.Delete(sql, events, request));
        public Request Refresh(SqlRefresh sql) => Execute(sql, (p, request) => p.Refresh(sql, events, request));
        public Request CopyTo(SqlCopyTo sql) => Execute(sql, (p, request) => p.CopyTo(sql, events, request));

        /// <summary>
        /// How the request ended, or ErrorType None while it runs.
        /// </summary>
        public void GetResponseInfo(Request request, out ResponseInfo responseInfo)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            lock (requests)
            {
                // A null ID looks up the empty string, which is never a key because IDs come from
                // the counter, so it throws.
                if (!requests.TryGetValue(request.ID ?? "", out var state))
                {
                    throw new ArgumentException("Unknown request: " + request.ID);
                }
                // Returns the stored object: ErrorType None while running, the provider's result
                // when done, or Aborted after a cancel.
                responseInfo = state.Response;
            }
        }

        /// <summary>
        /// Gives up the requests that still run (all of them for null): their results are dropped and
        /// they end as Aborted.
        /// </summary>
        public void CancelRequest(List<Request> requestList)
        {
            lock (requests)
            {
                IEnumerable<RequestState> targets;
                // Null cancels every request of this resolver; finished ones are skipped below.
                if (requestList == null)
                {
                    targets = requests.Values.ToList();
                }
                else
                {
                    var list = new List<RequestState>();
                    foreach (var request in requestList)
                    {
                        // Every entry is checked before any is cancelled, so one null or unknown
                        // request throws and cancels none.
                        if (request == null || !requests.TryGetValue(request.ID ?? "", out var state))
                        {
                            throw new ArgumentException("Unknown request: " + request?.ID);
                        }
                        list.Add(state);
                    }
                    targets = list;
                }
                foreach (var state in targets.Where(item => !item.Done))
                {
                    FSLogger.Info($"Cancel [{state.Response.RequestID}]");
                    // Cancelled makes OnRequestDone drop any later result, so the Aborted response
                    // stays.
                    state.Done = true;
                    state.Cancelled = true;
                    state.Response = new ResponseInfo { RequestID = state.Response.RequestID, ErrorType = ErrorType.Aborted, ErrorMessage = "Cancelled" };
                }
            }
        }

        private Request Execute(SqlBase sql, Action<IContentProvider, Request> call)
        {
            if (sql == null)
            {
                throw new ArgumentNullException(nameof(sql));
            }
            // Reads the provider field once, so this call keeps using the same instance even if
            // the provider is switched meanwhile.
            IContentProvider target = provider ?? throw new InvalidOperationException("No content provider: SetUserConfigurationInfo first");
            // Interlocked keeps IDs unique across resolvers used on different threads.
            var request = new Request { ID = Interlocked.Increment(ref lastRequestID).ToString() };
            FSLogger.Info($"RequestID: {request.ID} {sql}");
            lock (requests)
            {
                // Registered before the call, so a provider that finishes synchronously inside it
                // already finds the entry.
                requests[request.ID] = new RequestState(request.ID);
            }
            try
            {
                call(target, request);
            }
            catch
            {
                lock (requests)
                {
                    // A throwing call leaves no entry, so its ID becomes unknown to
                    // GetResponseInfo and CancelRequest.
                    requests.Remove(request.ID);
                }
                throw;
            }
            return request;
        }

        private bool OnRequestDone(RequestDoneEventArgs args, object userData)
        {
            // Prefers the Request passed back as userData and falls back to the ID in the
            // arguments.
            string id = (userData as Request)?.ID ?? args?.RequestID ?? "";
            lock (requests)
            {
                // Results for unknown or cancelled requests return false and never reach the
                // client listener.
                if (!requests.TryGetValue(id, out var state) || state.Cancelled)
                {
                    FSLogger.Info($"RequestID: {id} is not waited for");
                    return false;
                }
                // Only the result of the whole request (not of a part) ends it.
                if (args.TotalSubRequests == 0)
                {
                    // Partial results skip this and leave the state untouched, but still reach the
                    // listener below.
                    state.Done = true;
                    // When the provider gives no ResponseInfo, one is built from Result: true
                    // gives None, false gives UNKNOWN_ERROR.
                    state.Response = args.ResponseInfo ?? new ResponseInfo { RequestID = id, ErrorType = args.Result ? ErrorType.None : ErrorType.UNKNOWN_ERROR };
                }
            }
            // Runs after the lock is released, so listener code never runs while holding the
            // request table.
            Notify(() => listener.OnRequestDone(args));
            return true;
        }

        private void Notify(Action call)
        {
            // Without a listener every notice is dropped; exceptions from listener code are logged
            // and swallowed, so they never reach the provider or the package event.
            if (listener == null)
            {
                return;
            }
            try
            {
                call();
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e}");
            }
        }
        #endregion

        public void Dispose()
        {
            // A second Dispose does nothing.
            if (disposed)
            {
                return;
            }
            disposed = true;
            FSLogger.Info();
            try
            {
                provider?.Dispose();
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e}");
            }
            provider = null;
            // The request table is kept; the resolver leaves the notice list, and OnPackageChanged
            // also skips it through disposed.
            lock (resolvers)
            {
                resolvers.RemoveAll(item => !item.TryGetTarget(out var r) || r == this);
            }
        }

        /// <summary>
        /// Per-request record: Done once a final result or a cancel arrives, Cancelled only after
        /// CancelRequest.
        /// </summary>
        private sealed class RequestState
        {
            public RequestState(string id)
            {
                Response = new ResponseInfo { RequestID = id, ErrorType = ErrorType.None };
            }

            public bool Done { get; set; } = false;
            public bool Cancelled { get; set; } = false;
            public ResponseInfo Response { get; set; }
        }

        /// <summary>
        /// What the provider calls back: its events and its requests' results, passed on to the client.
        /// </summary>
        private sealed class ProviderEvents : IContentProviderListener, IRequestCallback
        {
            /// <summary>
            /// Providers are handed this object rather than the resolver, so they reach only these
            /// two callbacks and not the resolver's public methods.
            /// </summary>
            private readonly ContentResolver resolver;

            public ProviderEvents(ContentResolver resolver)
            {
                this.resolver = resolver;
            }

            public void OnContentProviderChanged(ContentProviderEventArgs args)
            {
                FSLogger.Info($"[{args?.ID}] {args?.EventType}");
                resolver.Notify(() => resolver.listener.OnContentProviderChanged(args));
            }

            public bool OnRequestDone(RequestDoneEventArgs args, object userData)
            {
                return resolver.OnRequestDone(args, userData);
            }
        }
    }

    /// <summary>
    /// The providers that the plug-ins add, the highest version of each id.
    /// </summary>
    internal sealed class ContentProviderVersionManager : IContentProviderVersionManager
    {
        /// <summary>
        /// Keyed by provider ID; every access locks it, since factories add entries while others
        /// may read.
        /// </summary>
        private readonly Dictionary<string, ContentProviderAgent> agents = new Dictionary<string, ContentProviderAgent>();

        public bool Add(string contentProviderID, ContentProviderAgent agent)
        {
            // An empty ID or an agent with no Alloc is refused with false.
            if (string.IsNullOrEmpty(contentProviderID) || agent?.Alloc == null)
            {
                return false;
            }
            lock (agents)
            {
                // Only a strictly higher version replaces. Example: with Ver2 stored, another Ver2
                // is refused and Ver3 replaces it, whatever order the DLLs load in.
                if (agents.TryGetValue(contentProviderID, out var existing) && existing.Version >= agent.Version)
                {
                    FSLogger.Info($"{contentProviderID} (Ver{agent.Version}) was not added: Ver{existing.Version} is there");
                    return false;
                }
                agents[contentProviderID] = agent;
            }
            FSLogger.Info($"{contentProviderID} (Ver{agent.Version}) is added");
            return true;
        }

        public ContentProviderAgent Get(string contentProviderID)
        {
            lock (agents)
            {
                // A null ID gives null instead of throwing.
                return contentProviderID != null && agents.TryGetValue(contentProviderID, out var agent) ? agent : null;
            }
        }

        public List<ContentProviderAgent> All
        {
            get
            {
                lock (agents)
                {
                    return agents.OrderBy(item => item.Key, StringComparer.Ordinal).Select(item => item.Value).ToList();
                }
            }
        }
    }
}
