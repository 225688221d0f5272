/*
 * Keeps an in-memory list of favorites that mirrors a database favorite cache, and publishes every
 * change to it through subjects. When favorite sync is on, favorites are read from the STClient
 * locations. Add, remove and reorder requests go to the location API, and FavoritesAdded,
 * FavoritesUpdated and FavoritesRemoved later apply the server's notifications to the list and the
 * cache. When sync is off, adds and removes are applied locally and published at once. Bind's
 * subscriptions drop favorites whose location, device or scene disappears, but they act only while
 * sync is off. The subject properties must be assigned before Bind, EmitData or any change method
 * runs, because those methods dereference them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RendaVan.Common;
using RendaVan.Config;
using RendaVan.Database;
using RendaVan.Event;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Observable.Aliases;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Tizen.TV.GarvaVel;
using Logger = ZenlaLix.Common.Logger;

namespace RendaVan.STModel
{
    internal sealed class FavoritesHandler : Handler, IDisposable
    {
        /// <summary>
        /// Bind filters this stream down to Removed locations, which LocationRemoved handles.
        /// </summary>
        public ISubject<Event<ChangedLocation>> LocationRegistrationStateChanged { get; set; }

        public ISubject<Event<ChangedDevice>> DeviceRegistrationStateChanged { get; set; }

        public ISubject<Event<ChangedScene>> SceneRegistrationStateChanged { get; set; }

        /// <summary>
        /// Each event carries the batch of changes that was actually applied to the list and cache.
        /// The batch may be empty, for example when LocationRemoved finds no favorites in that
        /// location.
        /// </summary>
        public ISubject<Event<List<ChangedFavorite>>> FavoriteRegistrationStateChanged { get; set; }

        /// <summary>
        /// EmitData publishes the sorted favorites here as a new list, paired with the last
        /// selected location.
        /// </summary>
        public ISubject<Event<(Location, List<Favorite>)>> FavoriteCacheListLoaded { get; set; }

        public IObservable<bool> FavoriteSyncStateChanged { get; set; }

        /// <summary>
        /// The value is read from the current config on every access, so Bind's filters see a
        /// change at event time rather than at subscription time. The setter persists the change
        /// immediately through Save.
        /// </summary>
        public bool FavoriteSyncState
        {
            get
            {
                return AppConfig.Instance.Data.GetCurrentConfig().FavoriteSync;
            }
            set
            {
                AppConfig.Instance.Data.GetCurrentConfig().FavoriteSync = value;
                AppConfig.Instance.Save();
            }
        }

        /// <summary>
        /// Holds the in-memory copy of the cached favorites. The constructor fills it from the
        /// database, and UpdateFavoriteCacheDatas replaces it with a fresh read. EmitData and
        /// FavoriteChanged sort it in place, so order-dependent lookups such as the LastOrDefault
        /// in AddNewFavoriteAsync see the sorted order.
        /// </summary>
        private List<Favorite> allFavorites;
        /// <summary>
        /// Taken around mutations, sorting and cloning of allFavorites.
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Holds the three subscriptions made in Bind until Dispose(true) releases them.
        /// </summary>
        private readonly DisposeBag disposeBag = new DisposeBag();
        private bool disposedValue;

        /// <summary>
        /// Loading the cache here means the sync-off path of FetchingDatas has data to emit without
        /// any server call.
        /// </summary>
        public FavoritesHandler(DatabaseHandler databaseHandler) : base(databaseHandler)
        {
            allFavorites = databaseHandler.GetAllFavoriteCaches();
        }

        /// <summary>
        /// Calling Bind more than once adds a second set of subscriptions, and each event is then
        /// handled twice.
        /// </summary>
        public override void Bind()
        {
            Logger.Start();
            // The sync check runs before ObserveOn, so it uses the state at publish time on the
            // publisher's thread. The handler itself then runs on a new thread.
            disposeBag.Add(LocationRegistrationStateChanged.Filter(_ => !FavoriteSyncState).ObserveOn(new NewThreadScheduler()).Filter(changed => changed.Args.ChangeState == STElementChangeState.Removed).Map(changed => changed.Args.Location).Subscribe(LocationRemoved));
            // Device updates are forwarded because a device can move to another location.
            // MemberChanged acts on an update only when the device's LocationId differs from the
            // favorite's.
            disposeBag.Add(DeviceRegistrationStateChanged.Filter(_ => !FavoriteSyncState).ObserveOn(new NewThreadScheduler()).Filter(changed => changed.Args.ChangeState == STElementChangeState.Updated
            || changed.Args.ChangeState == STElementChangeState.Removed).Map(changed => (changed.Args.Device, changed.Args.ChangeState)).Subscribe(MemberChanged));
            // Scenes are mapped with a fixed Removed state, so scene updates never reach
            // MemberChanged.
            disposeBag.Add(SceneRegistrationStateChanged.Filter(_ => !FavoriteSyncState).ObserveOn(new NewThreadScheduler()).Filter(changed => changed.Args.ChangeState == STElementChangeState.Removed).Map(changed => (changed.Args.Scene, STElementChangeState.Removed)).Subscribe(MemberChanged));
        }

        /// <summary>
        /// With sync on, favorites are gathered from every location, each one gets its cached
        /// member attached, invalid ones are dropped, and duplicates are removed by Favorite's own
        /// equality. The result is then merged into the cache. With sync off, the cached list is
        /// emitted unchanged.
        /// </summary>
        public void FetchingDatas()
        {
            Logger.Start();
            if (FavoriteSyncState)
            {
                var favorites = new List<Favorite>();

                // For IFavorite elements, the method group resolves to the one-parameter Convert
                // overload, so needMember is true and every favorite gets its member looked up.
                favorites.AddRange(STClient.Location.GetLocations().SelectMany(stLocation => stLocation.GetFavorites()).Select(Convert)
                    .Where(databaseHandler.IsFavoriteValid).Distinct());

                Logger.Info($"Favorite count : {favorites.Count}");

                // An empty server result leaves the list and the cache untouched and emits
                // nothing, so subscribers keep whatever they last received.
                if (!favorites.IsNullOrEmpty())
                {
                    UpdateFavoriteCacheDatas(favorites);
                }
                else
                {
                    Logger.Info("There are no favorites.");
                }
            }
            else
            {
                allFavorites.ForEach(favorite =>
                {
                    Logger.Info($"local favorite : {favorite}");
                });
                EmitData();
            }
        }

        /// <summary>
        /// Sorts and copies the list under the lock and publishes the copy, so subscribers never
        /// receive the live allFavorites instance. The OnNext call also happens while the lock is
        /// held.
        /// </summary>
        public override void EmitData()
        {
            Logger.Start();
            lock (locker)
            {
                List<Favorite> clonedFavoriteList = null;
                if (!allFavorites.IsNullOrEmpty())
                {
                    // The sort uses Favorite's own comparison and mutates the shared list, not
                    // just the copy.
                    allFavorites.Sort();
                    clonedFavoriteList = allFavorites.Clone();
                }
                else
                {
                    Logger.Info("Favorite cache list is empty.");
                    clonedFavoriteList = new List<Favorite>();
                }
                Logger.Info($"lastSelectedLocation : {LastSelectedLocation}");
                Logger.Info($"All favorites count : {clonedFavoriteList.Count}");
                clonedFavoriteList.ForEach(favorite =>
                {
                    Logger.Info($"Favorite copied : {favorite}");
                });

                // The location passes through Clone and an as cast, so a Clone result that is not
                // a Location arrives as null.
                FavoriteCacheListLoaded.OnNext(new Event<(Location, List<Favorite>)>((LastSelectedLocation.Clone() as Location, clonedFavoriteList)));
            }
        }

        /// <summary>
        /// The validity check uses a conversion without a member, so it does not depend on the
        /// device or scene caches. Each favorite that passes is converted again with its member.
        /// Favorites whose member cannot be resolved come back null and are dropped before being
        /// applied.
        /// </summary>
        public void FavoritesAdded(IEnumerable<IFavorite> favorites)
        {
            Logger.Start();
            if (FavoriteSyncState)
            {
                var added = favorites.Where(stFavorite => databaseHandler.IsFavoriteValid(Convert(stFavorite, false))).Select(stFavorite =>
                {
                    return new ChangedFavorite
                    {
                        ChangeState = STElementChangeState.Added,
                        Favorite = Convert(stFavorite)
                    };
                }).Where(changed => changed.Favorite != null).ToList();
                FavoriteChanged(added);
            }
            else
            {
                Logger.Info("Favorite sync is off. Dispose event.");
            }
        }

        /// <summary>
        /// No validity check is made here. UpdateFavorite later keeps only the entries whose
        /// AlignOrder actually changed, so only those are published.
        /// </summary>
        public void FavoritesUpdated(IEnumerable<IFavorite> favorites)
        {
            Logger.Start();
            if (FavoriteSyncState)
            {
                var added = favorites.Select(stFavorite =>
                {
                    return new ChangedFavorite
                    {
                        ChangeState = STElementChangeState.Updated,
                        Favorite = Convert(stFavorite)
                    };
                }).Where(changed => changed.Favorite != null).ToList();
                FavoriteChanged(added);
            }
            else
            {
                Logger.Info("Favorite sync is off. Dispose event.");
            }
        }

        /// <summary>
        /// Matches the given ids against cached favorites by FavoriteId. Unknown ids are ignored,
        /// and an id listed twice matches its favorite twice.
        /// </summary>
        public void FavoritesRemoved(IEnumerable<string> favoriteIds)
        {
            Logger.Start();
            if (FavoriteSyncState)
            {
                favoriteIds.ForEach(favoriteId =>
                {
                    Logger.Error($"Remove favorite : {favoriteId}");
                });
                allFavorites.ForEach(favorite =>
                {
                    Logger.Error($"Current favorite : {favorite}");
                });
                IEnumerable<Favorite> removed = null;
                lock (locker)
                {
                    // Join is deferred and runs when ToList enumerates it below. That enumeration
                    // finishes before FavoriteChanged removes anything, so the list is not
                    // modified while it is being read.
                    removed = allFavorites.Join(favoriteIds, favorite => favorite.FavoriteId,
                    removeId => removeId, (favorite, removeId) => favorite);
                }

                FavoriteChanged(removed.Select(favorite =>
                {
                    return new ChangedFavorite
                    {
                        ChangeState = STElementChangeState.Removed,
                        Favorite = favorite
                    };
                }).ToList());
            }
            else
            {
                Logger.Info("Favorite sync is off. Dispose event.");
            }
        }

        /// <summary>
        /// Only a real change is saved. Turning sync on triggers a full fetch from the server.
        /// Turning it off saves the flag and keeps the current list as it is, without emitting
        /// anything.
        /// </summary>
        public void SetFavoriteSyncState(bool syncState)
        {
            Logger.Start();
            if (FavoriteSyncState != syncState)
            {
                Logger.Info($"Favorite sync state : {syncState}");
                FavoriteSyncState = syncState;
                if (syncState)
                {
                    FetchingDatas();
                }
            }
            else
            {
                Logger.Info("No changed state.");
            }
        }

        public async Task<(bool result, ErrorCode errorCode)> AddFavoriteItemAsync(string locationId, string memberId, FavoriteType favoriteType)
        {
            Logger.Start();

            var (result, errorCode) = await AddNewFavoriteAsync(locationId, memberId, favoriteType);
            Logger.Info($"AddNewFavoriteAsync done. locationId : {locationId} | memberId : {memberId}(type : {favoriteType}) | result : {result} | errorCode : {errorCode}");

            return (result, errorCode);
        }

        /// <summary>
        /// Matches by MemberId with exact string equality, across all locations.
        /// </summary>
        public bool IsFavoriteItem(string memberId)
        {
            return allFavorites.FindIndex(favorite => favorite.MemberId.Equals(memberId)) != -1;
        }

        /// <summary>
        /// First throws InvalidOperationException when no cached favorite has this id.
        /// RemoveFavoriteItemByMemberIdAsync returns an error tuple in the same situation instead.
        /// </summary>
        public async Task<(bool result, ErrorCode errorCode)> RemoveFavoriteItemAsync(string favoriteId)
        {
            Logger.Start();

            var locationId = allFavorites.First(favorite => favorite.FavoriteId.Equals(favoriteId)).LocationId;
            var (result, errorCode) = await RemoveFavoriteAsync(locationId, favoriteId);
            Logger.Info($"RemoveFavoriteAsync done. locationId : {locationId} | favoriteId : {favoriteId} | result : {result} | errorCode : {errorCode}");

            return (result, errorCode);
        }

        /// <summary>
        /// A member with no favorite yields (false, NotSupported) without any API call.
        /// </summary>
        public async Task<(bool result, ErrorCode errorCode)> RemoveFavoriteItemByMemberIdAsync(string memberId)
        {
            Logger.Start();

            var favorite = allFavorites.FirstOrDefault(c => c.MemberId.Equals(memberId));
            if (favorite == null)
            {
                Logger.Error($"There is no favorite for memberId({memberId})");
                return (false, ErrorCode.NotSupported);
            }

            var (result, errorCode) = await RemoveFavoriteAsync(favorite.LocationId, favorite.FavoriteId);
            Logger.Info($"RemoveFavoriteAsync done. locationId : {favorite.LocationId} | favoriteId : {favorite.FavoriteId} | result : {result} | errorCode : {errorCode}");

            return (result, errorCode);
        }

        /// <summary>
        /// The caller passes the reordered favorites of one type for one location. The location's
        /// favorites of the other type are appended to the caller's list, in their current list
        /// order, and the whole set is sent to replace the server's favorites. For example,
        /// reordered devices [D2, D1] plus an existing scene S1 are sent as [D2, D1, S1]. Each
        /// entry keeps its AlignOrder as passed, because nothing here renumbers them. The local
        /// list is not changed by this method.
        /// </summary>
        public async Task<bool> SetFavoritesOrderAsync(List<Favorite> favorites, FavoriteType favoriteType, string locationId)
        {
            Logger.Start();

            var location = STClient.Location.GetLocations().FirstOrDefault(location => location.Id.Equals(locationId));
            if (location == null)
            {
                Logger.Error($"There is no location for locationId({locationId}).");
                return false;
            }

            var localFavorites = allFavorites.Where((favorite) => favorite.LocationId.Equals(locationId));
            // Only Device and Scene are accepted. Any other type throws, but only after the
            // location lookup has succeeded.
            switch (favoriteType)
            {
                case FavoriteType.Device:
                    favorites.AddRange(localFavorites.Where(favorite =>
                    favorite.LocationId.Equals(locationId) && favorite.FavoriteType != FavoriteType.Device));
                    break;
                case FavoriteType.Scene:
                    favorites.AddRange(localFavorites.Where(favorite =>
                    favorite.LocationId.Equals(locationId) && favorite.FavoriteType != FavoriteType.Scene));
                    break;
                default:
                    throw new ArgumentException("FavoriteType is invalid.");
            }

            // For Favorite elements the method group resolves to the JObject-returning Convert
            // overload.
            var newArray = new JArray(favorites.Select(Convert));
            // A location id that is not found has already returned false above.
            var result = await location.ReplaceFavoritesAsync(newArray.ToString());
            if (!result.IsSuccess)
            {
                Logger.Error($"Favorite ordering failed. Reason : {result.Reason}");
                return false;
            }
            Logger.Info($"Favorites ordering done.");
            return true;
        }

        public override void Close()
        {
            Logger.Start();
        }

        /// <summary>
        /// Clears only the in-memory list, under the lock. No database call is made here.
        /// </summary>
        public override void Clear()
        {
            Logger.Start();
            lock (locker)
            {
                base.Clear();
                allFavorites.Clear();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When the database cache is empty, every server favorite is inserted inside one
        /// Transactor scope and the full list is emitted. Otherwise the differences against the
        /// cache are computed first, the list is reloaded from the cache, and then each difference
        /// is applied to both list and cache and published as one batch.
        /// </summary>
        private void UpdateFavoriteCacheDatas(IEnumerable<Favorite> favorites)
        {
            Logger.Start();
            Logger.Error($"Valid favorite list from server : ");
            favorites.ForEach(favorite =>
            {
                Logger.Error($"\t{favorite}");
            });
            if (databaseHandler.IsFavoriteCacheEmpty())
            {
                lock (locker)
                {
                    allFavorites.AddRange(favorites);
                    using (new DatabaseHandler.Transactor())
                    {
                        favorites.ForEach(databaseHandler.InsertFavoriteCache);
                    }
                }
                EmitData();
            }
            else
            {
                var changedList = databaseHandler.GetFavoritesDiff(favorites);
                lock (locker)
                {
                    allFavorites = databaseHandler.GetAllFavoriteCaches();
                }
                FavoriteChanged(changedList);
            }
        }

        /// <summary>
        /// All cache writes from this batch run inside one Transactor scope. Where with the bool
        /// overload applies each change, and ToList forces those changes to run. Only changes whose
        /// apply step returned true are published, and the batch is published even when it is
        /// empty. The final sort happens outside locker.
        /// </summary>
        private void FavoriteChanged(List<ChangedFavorite> list)
        {
            Logger.Start();
            using (new DatabaseHandler.Transactor())
            {
                // Do only logs each element as it passes through the enumeration.
                var traceableChangedFavorites = list.Do(changed => {
                    Logger.Info($"Changed favorite : {changed}");
                }).Where(FavoriteChanged).ToList();

                allFavorites.Sort();

                FavoriteRegistrationStateChanged.OnNext(new Event<List<ChangedFavorite>>(traceableChangedFavorites));
            }
        }

        /// <summary>
        /// Dispatches on the change kind. Moved, and any other state, is not applied and returns
        /// false.
        /// </summary>
        private bool FavoriteChanged(ChangedFavorite changed)
        {
            return changed.ChangeState switch
            {
                STElementChangeState.Added => AddFavorite(changed),
                STElementChangeState.Updated => UpdateFavorite(changed),
                STElementChangeState.Removed => RemoveFavorite(changed),
                _ => false,
            };
        }

        /// <summary>
        /// There is no duplicate check, so an Added change repeated for the same favorite leaves
        /// two entries in the list.
        /// </summary>
        private bool AddFavorite(ChangedFavorite changed)
        {
            Logger.Start();

            Logger.Info($"Added : {changed}");
            lock (locker)
            {
                allFavorites.Add(changed.Favorite);

                databaseHandler.InsertFavoriteCache(changed.Favorite);

                return true;
            }
        }

        /// <summary>
        /// Finds the entry with Favorite's Equals. It replaces the entry and the cache row only
        /// when AlignOrder differs. For example, a cached order of 2 with an incoming order of 2
        /// returns false, and that change is then left out of the published batch.
        /// </summary>
        private bool UpdateFavorite(ChangedFavorite changed)
        {
            Logger.Start();

            Logger.Info($"Updated : {changed}");
            lock (locker)
            {
                var index = allFavorites.FindIndex(changed.Favorite.Equals);
                if (index != -1)
                {
                    if (allFavorites[index].AlignOrder != changed.Favorite.AlignOrder)
                    {
                        allFavorites[index] = changed.Favorite;

                        databaseHandler.UpdateFavoriteCache(changed.Favorite);
                        return true;
                    }
                    else
                    {
                        Logger.Info("Just updated time changed case.");
                    }
                }
                else
                {
                    Logger.Error($"Index is not valid. changed : {changed}");
                }
                return false;
            }
        }

        /// <summary>
        /// Removes every equal entry and the cache row by FavoriteId. It returns true even when
        /// nothing matched.
        /// </summary>
        private bool RemoveFavorite(ChangedFavorite changed)
        {
            Logger.Start();

            Logger.Info($"Removed : {changed}");
            lock (locker)
            {
                allFavorites.RemoveAll(changed.Favorite.Equals);

                databaseHandler.RemoveFavoriteCacheByFavoriteId(changed.Favorite.FavoriteId);

                return true;
            }
        }

        /// <summary>
        /// The duplicate check is by MemberId across all locations. The new sortOrder is one more
        /// than the AlignOrder of the last listed favorite with the same location and type, or 0
        /// when there is none. For example, if that last favorite has order 3, the new one gets 4.
        /// With sync on, only the API request is made: a success does not touch the list, and
        /// FavoritesAdded applies the addition. With sync off, the favorite is created, applied and
        /// published right away.
        /// </summary>
        private async Task<(bool, ErrorCode)> AddNewFavoriteAsync(string locationId, string memberId, FavoriteType favoriteType)
        {
            Logger.Start();

            Logger.Info("current favorite state : ");
            allFavorites.ForEach(favorite =>
            {
                Logger.Info($"\t{favorite}");
            });

            Logger.Info($"Add new favorite info : [locationId : {locationId} | memberId : {memberId} | favoriteType : {favoriteType}]");

            if (allFavorites.FindIndex(favorite => favorite.MemberId.Equals(memberId)) != -1)
            {
                Logger.Error($"MemberId({memberId})[{favoriteType}] is already added in favorites.");
                return (false, ErrorCode.AlreadyExist);
            }
            var favoriteInSameLocation = allFavorites.LastOrDefault((favorite) => favorite.LocationId.Equals(locationId) && favorite.FavoriteType == favoriteType);
            int order = favoriteInSameLocation == null ? 0 : favoriteInSameLocation.AlignOrder + 1;

            if (FavoriteSyncState)
            {
                var location = STClient.Location.GetLocations().FirstOrDefault(location => location.Id.Equals(locationId));
                var type = favoriteType switch
                {
                    FavoriteType.Device => "DEVICE",
                    FavoriteType.Scene => "SCENE",
                    _ => "UNKNOWN"
                };
                // A missing location while sync is on falls through to the final (false,
                // NoReason).
                if (location == null)
                {
                    Logger.Error($"There is no location for locationId({locationId}).");
                }
                else
                {
                    var json = new JObject()
                    {
                        {"memberId", memberId },
                        {"memberType", type },
                        {"sortOrder", order },
                        {"additionalId", string.Empty }
                    };
                    Logger.Info($"Add favorite json : {json}");
                    var apiResult = await location.CreateFavoriteAsync(json.ToString());
                    if (!apiResult.IsSuccess)
                    {
                        Logger.Error($"Add favorite is failed. Reason : {apiResult.Reason}  [locationId : {locationId} | memberId : {memberId} | favoriteType : {favoriteType}]");
                        return (false, apiResult.Reason.GetErrorCode());
                    }
                    Logger.Info("Favorite added.");
                    return (true, apiResult.Reason.GetErrorCode());
                }
            }
            else
            {
                // The bool overload of FavoriteChanged applies the change without publishing it.
                // The explicit OnNext below then publishes it, whatever the apply step returned.
                var added = new ChangedFavorite
                {
                    ChangeState = STElementChangeState.Added,
                    Favorite = CreateFavorite(locationId, memberId, favoriteType, order)
                };
                FavoriteChanged(added);
                FavoriteRegistrationStateChanged.OnNext(
                    new Event<List<ChangedFavorite>>(new List<ChangedFavorite>() { added }));
                return (true, ErrorCode.NoReason);
            }

            return (false, ErrorCode.NoReason);
        }

        /// <summary>
        /// With sync on, the API's success flag and error code are returned as they are, and the
        /// list is left for FavoritesRemoved to update. With sync off, the favorite is removed and
        /// published locally. Both a missing location and an unknown id end in (false, NotExist).
        /// </summary>
        private async Task<(bool, ErrorCode)> RemoveFavoriteAsync(string locationId, string favoriteId)
        {
            Logger.Start();

            if (FavoriteSyncState)
            {
                var location = STClient.Location.GetLocations().FirstOrDefault(location => location.Id.Equals(locationId));
                if (location != null)
                {
                    var apiResult = await location.DeleteFavoriteAsync(favoriteId);
                    Logger.Info($"Remove favorite requested for favoriteId({favoriteId}). result : {apiResult.IsSuccess} | errorCode : {apiResult.Reason.GetErrorCode()}");
                    return (apiResult.IsSuccess, apiResult.Reason.GetErrorCode());
                }
                else
                {
                    Logger.Error($"There is no location for locationId({locationId}).");
                }
            }
            else
            {
                int index = allFavorites.FindIndex(favorite => favorite.FavoriteId.Equals(favoriteId));
                if (index != -1)
                {
                    var removedFavorite = allFavorites[index];
                    // The entry is already gone when RemoveFavorite runs, so its RemoveAll finds
                    // nothing. That call still deletes the cache row by FavoriteId.
                    allFavorites.Remove(removedFavorite);
                    var changed = new ChangedFavorite
                    {
                        ChangeState = STElementChangeState.Removed,
                        Favorite = removedFavorite
                    };
                    FavoriteChanged(changed);
                    FavoriteRegistrationStateChanged.OnNext(new Event<List<ChangedFavorite>>(new List<ChangedFavorite>() { changed }));
                    return (true, ErrorCode.NoReason);
                }
                else
                {
                    Logger.Error($"There is no favorite item for favoriteId({favoriteId}).");
                }
            }

            return (false, ErrorCode.NotExist);
        }

        /// <summary>
        /// Takes out every favorite of the removed location under the lock, deletes their cache
        /// rows in one call, and publishes one Removed entry per favorite. If the location had no
        /// favorites, an empty batch is published.
        /// </summary>
        private void LocationRemoved(Location removed)
        {
            Logger.Start();
            Logger.Info($"Removed : {removed}");
            List<Favorite> removedList;
            lock (locker)
            {
                removedList = allFavorites.Where(favorite => favorite.LocationId.Equals(removed.LocationId)).ToList();
                allFavorites.RemoveAll(favorite => favorite.LocationId.Equals(removed.LocationId));
            }

            databaseHandler.RemoveFavoritesCacheByLocationId(removed.LocationId);

            FavoriteRegistrationStateChanged.OnNext(new Event<List<ChangedFavorite>>(removedList.Select(c => {
                return new ChangedFavorite()
                {
                    Favorite = c,
                    ChangeState = STElementChangeState.Removed
                };
            }).ToList()));
        }

        /// <summary>
        /// These tuple overloads match the element types produced by the device and scene pipelines
        /// in Bind.
        /// </summary>
        private void MemberChanged((Device device, STElementChangeState state) tuple)
        {
            MemberChanged(tuple.device, tuple.state);
        }

        private void MemberChanged((Scene scene, STElementChangeState state) tuple)
        {
            MemberChanged(tuple.scene, tuple.state);
        }

        /// <summary>
        /// Only the first favorite with the member's id is changed. An unknown member returns
        /// without publishing anything.
        /// </summary>
        private void MemberChanged(IFavoriteSelectable changed, STElementChangeState state)
        {
            Logger.Start();
            Logger.Info($"Changed : {changed}");
            Logger.Info($"Changed state : {state}");
            var index = allFavorites.FindIndex(favorite => favorite.MemberId.Equals(changed.MemberId));
            if (index == -1)
            {
                Logger.Error($"index is not valid. Changed : {changed}");
                return;
            }

            // A Removed member takes its entry out of the list and its cache row by member id. An
            // Updated or Moved device moves the favorite to the device's current location. Bind
            // never passes Moved, and it passes scenes only as Removed.
            var favorite = allFavorites[index];
            switch (state)
            {
                case STElementChangeState.Removed:
                    allFavorites.RemoveAt(index);
                    databaseHandler.RemoveFavoriteCacheByMemberId(changed.MemberId);
                    break;
                case STElementChangeState.Updated:
                case STElementChangeState.Moved:
                    if (changed is Device device)
                    {
                        if (favorite.LocationId.Equals(device.LocationId))
                        {
                            Logger.Info("Favorite is same before.");
                            // When the location is unchanged, the method returns without writing
                            // anything or publishing an event.
                            return;
                        }
                        // The favorite is changed in place. It is the same object held in
                        // allFavorites, so the published change refers to the live entry.
                        favorite.LocationId = device.LocationId;
                        databaseHandler.UpdateFavoriteCache(device.LocationId, changed.MemberId);
                    }
                    else
                    {
                        // Even for a non-device update, the unchanged favorite is still published
                        // below with the Updated state.
                        Logger.Error($"changed favorite should be device. favorite : {changed}");
                    }
                    break;
            }
            FavoriteRegistrationStateChanged.OnNext(new Event<List<ChangedFavorite>>(
                new List<ChangedFavorite>() {
                    new ChangedFavorite
                    {
                        Favorite = favorite,
                        ChangeState = state
                    }
                }));
        }

        /// <summary>
        /// Builds a local favorite with a new id from GetGUID. Its member comes from the device or
        /// scene cache, and can be null if the cache has no entry for that member.
        /// </summary>
        private Favorite CreateFavorite(string locationId, string memberId, FavoriteType type, int order)
        {
            Favorite favorite = new Favorite()
            {
                FavoriteId = GetGUID(),
                LocationId = locationId,
                MemberId = memberId,
                MemberType = type switch {
                    FavoriteType.Device => "DEVICE",
                    FavoriteType.Scene => "SCENE",
                    _ => "UNKNOWN"
                },
                Member = type switch
                {
                    FavoriteType.Device => databaseHandler.GetDeviceCache(memberId),
                    FavoriteType.Scene => databaseHandler.GetSceneCache(memberId),
                    _ => null
                },
                AlignOrder = order
            };
            return favorite;
        }

        private Favorite Convert(IFavorite stFavorite)
        {
            return Convert(stFavorite, true);
        }

        /// <summary>
        /// Deserializes the favorite from its JSON. With needMember false, the bare favorite is
        /// returned. A device favorite needs both a cached device and a live device: live state
        /// fields are copied onto the cached device, which becomes the member. A scene favorite
        /// needs only a cached scene. Any other type, or any missing piece, returns null.
        /// </summary>
        private Favorite Convert(IFavorite stFavorite, bool needMember = true)
        {
            var favorite = JsonConvert.DeserializeObject<Favorite>(stFavorite.JsonData);

            if (needMember)
            {
                if (favorite.FavoriteType == FavoriteType.Device)
                {
                    var cacheDevice = databaseHandler.GetDeviceCache(favorite.MemberId);
                    var realDevice = GetDeviceById(favorite.MemberId);

                    if (cacheDevice == null)
                    {
                        Logger.Error($"There is no device for favorite({favorite}) in database.");
                        return null;
                    }

                    if (realDevice == null)
                    {
                        Logger.Error($"There is no device for favorite({favorite}).");
                        return null;
                    }

                    cacheDevice.ActiveState = realDevice.ActiveState.GetActiveState();
                    cacheDevice.RunningState = realDevice.RunningState;
                    cacheDevice.CloudDeviceStatus = realDevice.CloudState.GetCloudDeviceStatus();
                    cacheDevice.Controllable = realDevice.Controllable;
                    cacheDevice.ActionState = realDevice.ActionState.GetActionState();
                    cacheDevice.StateText = realDevice.StateText;

                    favorite.Member = cacheDevice;
                }
                else if (favorite.FavoriteType == FavoriteType.Scene)
                {
                    var cacheScene = databaseHandler.GetSceneCache(favorite.MemberId);
                    if (cacheScene == null)
                    {
                        Logger.Error($"There is no scene for favorite({favorite}).");
                        return null;
                    }

                    favorite.Member = cacheScene;
                }
                else
                {
                    Logger.Error($"Not supported favorite type({stFavorite.MemberType}) yet.");
                    return null;
                }
            }

            return favorite;
        }

        /// <summary>
        /// AlignOrder is sent under the key sortOrder, the same key AddNewFavoriteAsync uses when
        /// creating a favorite.
        /// </summary>
        private JObject Convert(Favorite favorite)
        {
            var jsonFavorite = new JObject()
            {
                {"favoriteId", favorite.FavoriteId },
                {"locationId", favorite.LocationId },
                {"memberId", favorite.MemberId },
                {"memberType", favorite.MemberType },
                {"sortOrder", favorite.AlignOrder }
            };
            return jsonFavorite;
        }

        /// <summary>
        /// Running this more than once does nothing after the first call. Only disposing=true
        /// releases the subscriptions from Bind.
        /// </summary>
        internal void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    disposeBag.Dispose();
                }

                disposedValue = true;
            }
        }
    }
}
