/*
 * Keeps a list of scenes in step with a database cache and with the modes that a remote client
 * reports for each location, and publishes the changes through subjects. The constructor seeds the
 * list from the cache. FetchingDatas reads every location's modes: if the cache is empty it fills
 * it and emits the whole list, otherwise it applies a computed diff through SceneChanged. Add,
 * update and remove notifications also go through SceneChanged, which dispatches on the change
 * state and then publishes the change. The list is shared across threads under locker, and one
 * cancellation source lets Close and Clear stop icon downloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using ZenlaLix.AppCoreData;
using Tizen.TV.GarvaVel;
using Emitable = System.ValueTuple<ZenlaLix.AppCoreData.Location, System.Collections.Generic.List<ZenlaLix.AppCoreData.Scene>>;
using Newthread = System.Reactive.Concurrency.NewThreadScheduler;
using ZenlaLix.Common;
using System.Threading.Tasks;
using Extensions = ZenlaLix.Common.Extensions;
using Logger = ZenlaLix.Common.Logger;
using ZenlaLix.Enum;
using RendaVan.Event;
using System.Reactive.Subjects;
using RendaVan.Database;
using Newtonsoft.Json.Linq;
using RendaVan.Common;
using Newtonsoft.Json;

namespace RendaVan.STModel
{
    /// <summary>
    /// ScenesHandler will manage scene informations and be the mediator between view and smartthings api.
    /// It has responsible for fetch, filter scene datas.
    /// </summary> 
    internal sealed partial class ScenesHandler : Handler, IDisposable
    {
        /// <summary>
        /// Scene list shared by callers, the request scheduler thread and the download tasks;
        /// SceneCollection, EmitData and the change handlers read or write it under locker.
        /// </summary>
        private List<Scene> allScenes;
        /// <summary>
        /// Holds the RemoveSceneRequested subscription and each token source created by
        /// FetchingDatas, so Dispose releases them together.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        /// <summary>
        /// Separate new-thread scheduler, so remove requests run off the thread that produced them.
        /// </summary>
        private readonly Newthread requestScheduler = new Newthread();
        private readonly object locker = new object();
        private bool disposedValue = false;
        /// <summary>
        /// Replaced on each FetchingDatas call and null until the first one, hence the
        /// null-conditional checks. The download methods test it between icons, and Close and Clear
        /// cancel it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Stored so that Close can wait for a bulk icon download that is still running after it
        /// cancels.
        /// </summary>
        private Task downloadTask;

        #region Public Properties

        public List<Scene> SceneCollection
        {
            get
            {
                lock (locker)
                {
                    // Clone runs while locker is held, so no other thread changes the list while
                    // it is being read.
                    return allScenes.Clone();
                }
            }
        }

        /// <summary>
        /// Carries the last selected location together with the scene list; it must be assigned
        /// before EmitData runs.
        /// </summary>
        public ISubject<Event<Emitable>> SceneCacheListLoaded { get; set; }

        public ISubject<Event<SceneIcon>> SceneIconDownloaded { get; set; }

        public ISubject<Event<ChangedScene>> SceneRegistrationStateChanged { get; set; }

        /// <summary>
        /// Stream of scene ids to delete; Bind subscribes to it, so it must be set before Bind is
        /// called.
        /// </summary>
        public IObservable<string> RemoveSceneRequested { get; set; }

        #endregion Public Properties

        #region Public Method

        /// <summary>
        /// Seeds the list from the database cache when the cache has entries and otherwise starts
        /// empty, so EmitData can publish cached scenes before any fetch.
        /// </summary>
        public ScenesHandler(DatabaseHandler databaseHandler) : base(databaseHandler)
        {
            if (!databaseHandler.IsSceneCacheEmpty())
            {
                allScenes = databaseHandler.GetAllSceneCaches();
            }
            else
            {
                allScenes = new List<Scene>();
            }
        }

        public override void Bind()
        {
            Logger.Start();

            // Each id is handled by RemoveSceneAsync on requestScheduler; the subscription stays
            // in disposeBag until Dispose.
            disposeBag.Add(RemoveSceneRequested.ObserveOn(requestScheduler).Subscribe(RemoveSceneAsync));
        }

        /// <summary>
        /// Get scene datas and save it.
        /// </summary>
        public void FetchingDatas()
        {
            Logger.Start();

            // A new source is created for each fetch and also added to disposeBag, so the source
            // from every fetch is disposed along with the handler.
            cancellationTokenSource = new CancellationTokenSource();
            disposeBag.Add(cancellationTokenSource);

            // This local list shadows the field; UpdateSceneCacheDatas decides whether it replaces
            // the field.
            var allScenes = new List<Scene>();

            STClient.Location.GetLocations().ForEach(stLocation =>
            {
                var stModes = stLocation.GetModes();
                stModes.ForEach(mode => { Logger.Fatal(mode); });
                // Each mode of each location becomes a Scene through Convert(IMode), so the list
                // holds the scenes grouped in the order of the locations.
                allScenes.AddRange(stModes.Select(Convert));
            });

            allScenes.ForEach(scene => Logger.Info($"scene from server : {scene}"));

            // With an empty cache this fills the cache and emits the whole list; otherwise only
            // the differences are applied.
            UpdateSceneCacheDatas(allScenes);
        }

        public async Task DownloadIconsAsync()
        {
            Logger.Start();

            var allStModes = GetAllIModes();
            if (allStModes.IsNullOrEmpty())
            {
                Logger.Error("There is no scenes.");
                return;
            }

            // Lazy query, so each check, count and the download loop below enumerates it again.
            // Each pass yields one SceneIcon per mode, including modes whose IconUrl is empty.
            var allIcons = allStModes.Select(scene => new SceneIcon
            {
                IconPath = scene.IconUrl,
                IconId = scene.IconId,
                Name = scene.Name
            });

            if (!allIcons.IsNullOrEmpty())
            {
                allIcons.ForEach(icon => Logger.Info($"Icon from server : {icon}"));
                Logger.Info($"Scene list size : {allStModes.Count()}");
                Logger.Info($"Valid icon list size : {allIcons.Count()}");

                // Runs the synchronous download loop on the thread pool and keeps the task so
                // Close can wait on it.
                downloadTask = Task.Run(() =>
                {
                    DownloadIcons(allIcons);
                });

                await downloadTask;
            }
            else
            {
                Logger.Error("icon info list is null or empty.");
            }
        }

        /// <summary>
        /// notify event for 
        /// LocationsHandler.LastSelectedLocation changed 
        /// Or
        /// Locations changed
        /// </summary>
        public override void EmitData()
        {
            Logger.Start();

            lock (locker)
            {
                // Subscribers receive either the result of Clone or a new empty list, never the
                // field itself and never null.
                List<Scene> allScenes = null;
                if (!this.allScenes.IsNullOrEmpty())
                {
                    allScenes = this.allScenes.Clone();
                }
                else
                {
                    Logger.Info("Scene cache list is empty.");
                    allScenes = new List<Scene>();
                }

                Logger.Info($"lastSelectedLocation : {LastSelectedLocation}");
                Logger.Info($"All scenes count : {allScenes.Count}");
                allScenes.ForEach(scene => Logger.Info($"Scene copied : {scene}"));

                // Emitted while locker is still held, so the location and the list are captured
                // together with no change in between. The as cast gives null if the clone is not a
                // Location.
                SceneCacheListLoaded.OnNext(new Event<Emitable>
                (
                    (LastSelectedLocation.Clone() as Location, allScenes)
                ));
            }
        }

        public async Task SceneAddedAsync(IEnumerable<IMode> modes)
        {
            Logger.Start();

            // All modes are handled inside one Transactor scope, and that scope stays open across
            // each awaited icon download. Scenes are processed one at a time.
            using (new DatabaseHandler.Transactor())
            {
                foreach (var stMode in modes)
                {
                    var scene = Convert(stMode);

                    // SceneChanged adds the scene to the list and cache and raises
                    // SceneRegistrationStateChanged before the icon is fetched.
                    SceneChanged(new ChangedScene
                    {
                        ChangeState = STElementChangeState.Added,
                        Scene = scene
                    });
                    // Skipped when the mode has no icon URL.
                    await DownloadIconIfNotExistAsync(scene.SceneIcon);
                }
            }
        }

        public async Task SceneUpdatedAsync(IEnumerable<IMode> modes)
        {
            Logger.Start();

            using (new DatabaseHandler.Transactor())
            {
                foreach (var stMode in modes)
                {
                    var scene = Convert(stMode);

                    SceneChanged(new ChangedScene
                    {
                        ChangeState = STElementChangeState.Updated,
                        Scene = scene
                    });
                    await DownloadIconIfNotExistAsync(scene.SceneIcon);
                }
            }
        }

        public void SceneRemoved(IEnumerable<string> modeIds)
        {
            Logger.Start();

            using (new DatabaseHandler.Transactor())
            {
                // Ids that are not in the list are logged and skipped; the return only leaves the
                // lambda for that id.
                modeIds.ForEach(sceneId =>
                {
                    Scene scene = null;
                    lock (locker)
                    {
                        // Only ids are given here, so the Removed change carries the cached Scene
                        // that this lookup finds rather than a freshly converted one.
                        scene = allScenes.Find(scene => scene.SceneId.Equals(sceneId));
                    }

                    if (null == scene)
                    {
                        Logger.Error($"There is no scene({sceneId}).");
                        return;
                    }

                    SceneChanged(new ChangedScene
                    {
                        ChangeState = STElementChangeState.Removed,
                        Scene = scene
                    });
                });
            }
        }

        /// <summary>
        /// Asks the location to create a scene mode from json, then caches a Scene built from the
        /// response id and the request's name and meta.icon. Returns the new id, or an empty string
        /// when the location is missing, the call fails or anything throws.
        /// </summary>
        public async Task<string> CreateSceneRequestAsync(string locationId, string json)
        {
            Logger.Start();

            var location = STClient.Location.GetLocation(locationId);
            string sceneId = string.Empty;

            if (null == location)
            {
                Logger.Error($"There is no location for locationId({locationId}). json : {json}");
                return string.Empty;
            }

            try
            {
                Logger.Info("scene json : " + json);
                var response = await location.CreateModeAsync(json, ModeType.Scene);

                if (response.IsSuccess)
                {
                    Logger.Info("Scene creation requested. json : " + json);

                    // If the response or the request json lacks id, name or meta.icon, this throws
                    // and the method returns an empty string.
                    sceneId = JObject.Parse(response.JsonData)["id"].ToString();
                    var childObj = JObject.Parse(json);
                    // The new scene is written to the database cache only; allScenes is not
                    // changed here.
                    databaseHandler.InsertSceneCache(new Scene
                    {
                        LocationId = location.Id,
                        SceneId = sceneId,
                        IconId = childObj["meta"]["icon"].ToString(),
                        Name = childObj["name"].ToString()
                    });
                }
                else
                {
                    Logger.Error("Create scene failed.");
                }

                Logger.Info("scene id : " + sceneId);

                return sceneId;
            }
            catch (Exception e)
            {
                Logger.Error("Message : " + e.Message);
                Logger.Error("StackTrace : " + e.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// Looks the mode up live across all locations and runs it. On success it records a
        /// most-used write keyed by the mode data type, the location id and the scene id. Returns
        /// false when no mode matches.
        /// </summary>
        public async Task<bool> SceneMainActionRequestAsync(string sceneId)
        {
            Logger.Start();

            var stScene = GetSceneById(sceneId);
            if (null != stScene)
            {
                var result = await stScene.ExecuteAsync();

                Logger.Info($"{stScene.Name}({stScene.Id}) do main action. result : {result.IsSuccess}");

                if (result.IsSuccess)
                {
                    Logger.Info($"Increase most used count for {stScene.Name}({stScene.Id})");

                    VconfTool.SetMostUsedDatabaseWriteNotify(Tizen.TV.GarvaVel.DataType.Mode.ToString(), stScene.LocationId, stScene.Id);

                    Logger.Info($"Success write data to vconf.");
                }

                return result.IsSuccess;
            }
            else
            {
                Logger.Error("Controllable scene is not found.");

                return false;
            }
        }

        public string FindLocationId(string sceneId)
        {
            Logger.Start();

            // Builds a probe Scene from the id and looks for the first entry that its Equals
            // accepts; returns an empty string when there is none.
            var target = new Scene(sceneId);
            var index = allScenes.FindIndex(target.Equals);

            if (allScenes.FindIndex(target.Equals) != -1)
            {
                return allScenes[index].LocationId;
            }
            else
            {
                Logger.Error($"There is no location for sceneId({sceneId}).");
                return string.Empty;
            }
        }

        public override void Close()
        {
            Logger.Start();

            // Cancelling stops the download loops before their next icon. An icon download already
            // in progress finishes first, and Wait then blocks until the bulk task ends.
            cancellationTokenSource?.Cancel();
            downloadTask?.Wait();
        }

        public override void Clear()
        {
            Logger.Start();

            // Base cleanup, emptying the list and cancelling downloads happen in one locked step,
            // so code that reads under locker sees either the old list or an empty one.
            lock (locker)
            {
                base.Clear();

                allScenes.Clear();
                cancellationTokenSource?.Cancel();
            }
        }

        #region IDisposable Support 
        public void Dispose()
        {
            Logger.Start();

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // This code added to correctly implement the disposable pattern.
        internal void Dispose(bool disposing)
        {
            // disposedValue makes any repeated call do nothing.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Disposes the remove subscription and every token source collected so far.
                    disposeBag.Dispose();
                }
                disposedValue = true;
            }
        }
        #endregion

        #endregion Public Method

        #region Private Method

        private void UpdateSceneCacheDatas(List<Scene> allScenes)
        {
            Logger.Start();

            // On first launch with three modes on the server, this does three inserts, sets a list
            // of three and raises one SceneCacheListLoaded event. Later fetches take the diff
            // branch instead, and each difference passes through SceneChanged.
            if (databaseHandler.IsSceneCacheEmpty())
            {
                using (new DatabaseHandler.Transactor())
                {
                    allScenes.ForEach(databaseHandler.InsertSceneCache);
                }

                lock (locker)
                {
                    // The list is swapped under the lock after the inserts, so readers get either
                    // the old list or the complete new one.
                    this.allScenes = allScenes;
                }

                EmitData();
            }
            else
            {
                // Differences between the cache and the server list; each one is applied and
                // announced through SceneChanged inside one Transactor scope.
                var diff = databaseHandler.GetScenesDiff(allScenes);
                using (new DatabaseHandler.Transactor())
                {
                    diff.ForEach(SceneChanged);
                }
            }
        }

        private void DownloadIcons(IEnumerable<SceneIcon> icons)
        {
            Logger.Start();

            if (icons.IsNullOrEmpty())
            {
                Logger.Error("Icon list is null or empty.");
                return;
            }

            using (new DatabaseHandler.Transactor())
            {
                foreach (var icon in icons)
                {
                    // Checked before each icon, so cancellation stops the loop between downloads
                    // and icons already stored stay cached.
                    if (cancellationTokenSource?.IsCancellationRequested == true)
                    {
                        Logger.Warn("Cancellation is requested.");
                        break;
                    }

                    DownloadIcon(icon);
                }
            }

            Logger.End();
        }

        private void DownloadIcon(SceneIcon icon)
        {
            Logger.Start();

            try
            {
                // This second check also covers calls from DownloadIconIfNotExistAsync, which do
                // not go through the loop.
                if (cancellationTokenSource?.IsCancellationRequested == true)
                {
                    Logger.Warn("Cancellation is requested.");
                    return;
                }

                Logger.Info($"Download request icon : {icon}");
                var sceneIcon = ResourceProvider.DownloadSceneIcon(icon);
                // A null result is only logged. Exceptions are logged and swallowed, so one
                // failing icon does not stop the rest of the loop.
                if (null != sceneIcon)
                {
                    databaseHandler.InsertSceneIconCache(sceneIcon);
                    SceneIconDownloaded.OnNext(new Event<SceneIcon>(sceneIcon));
                }
                else
                {
                    Logger.Error("Icon download failed.");
                }
            }
            catch (Exception e)
            {
                Logger.Fatal($"Icon : {icon}");
                Logger.Fatal("Message : " + e.Message);
                Logger.Fatal("StackTrace : " + e.StackTrace);
            }

            Logger.End();
        }

        private async Task DownloadIconIfNotExistAsync(SceneIcon icon)
        {
            Logger.Start();

            // Only icons that have a URL are downloaded, each on a thread-pool task.
            if (!icon.IconPath.IsNullOrEmpty())
            {
                await Task.Run(() =>
                {
                    DownloadIcon(icon);
                });
            }
            else
            {
                Logger.Error($"Scene icon url is empty. icon : {icon}");
            }
        }

        private void SceneChanged(ChangedScene changed)
        {
            Logger.Start();

            Logger.Info($"Changed scene : {changed}");

            // A state other than these three causes no list change but is still published below.
            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    SceneAdded(changed);
                    break;
                case STElementChangeState.Updated:
                    SceneUpdated(changed);
                    break;
                case STElementChangeState.Removed:
                    SceneRemoved(changed);
                    break;
            }

            SceneRegistrationStateChanged.OnNext(new Event<ChangedScene>(changed));
        }

        private void SceneAdded(ChangedScene changed)
        {
            Logger.Start();

            lock (locker)
            {
                // The list and the cache are updated under the same lock, so both agree for anyone
                // reading under locker.
                allScenes.Add(changed.Scene);
                databaseHandler.InsertSceneCache(changed.Scene);
            }
        }

        /// <summary>
        /// Called for each id on requestScheduler. It only asks the location to delete the mode and
        /// leaves the list and cache unchanged here.
        /// </summary>
        private async void RemoveSceneAsync(string sceneId)
        {
            Logger.Start();

            Scene target = null;
            lock (locker)
            {
                target = allScenes.Find(scene => scene.SceneId.Equals(sceneId));
            }
            if (null == target)
            {
                Logger.Error($"There is no scene for sceneId({sceneId}).");
                return;
            }

            var location = GetSTLocation(target.LocationId);
            if (null == location)
            {
                Logger.Error($"There is no location for scene({target}).");
                return;
            }

            await location.DeleteModeAsync(sceneId, ModeType.Scene);

            Logger.Info($"Scene({sceneId}) is removed.");
        }

        /// <summary>
        /// The Scene and its SceneIcon share the mode's icon id and name; IconPath holds the icon
        /// URL that the download paths use.
        /// </summary>
        private Scene Convert(IMode stMode) => new Scene
        {
            SceneId = stMode.Id,
            Name = stMode.Name,
            LocationId = stMode.LocationId,
            IconId = stMode.IconId,
            SceneIcon = new SceneIcon
            {
                IconId = stMode.IconId,
                IconPath = stMode.IconUrl,
                Name = stMode.Name
            }
        };

        private (ILocation, string) Convert((string locationId, string modeId) tuple) => (GetSTLocation(tuple.locationId), tuple.modeId);

        /// <summary>
        /// Queries every location's modes on each call instead of using the cached list; returns
        /// null when no mode id matches.
        /// </summary>
        private IMode GetSceneById(string sceneId) =>
            STClient.Location.GetLocations().SelectMany(location => location.GetModes()).Where(mode => mode.Id.Equals(sceneId)).FirstOrDefault();

        #endregion Private Method
    }
}
