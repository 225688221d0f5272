/*
 * Keeps the in-memory routine list, mirrors it into the database cache, and publishes it through
 * two subjects. The list is seeded from the cache at construction. It is then refreshed from the
 * server by FetchingDatas and by the Added, Updated and Removed callbacks. Every change goes
 * through RoutineChanged, which updates the list and the cache, then emits on
 * RoutineRegistrationStateChanged. EmitData sends a snapshot on RoutineCacheListLoaded. Both
 * subjects are plain settable properties and must be assigned before these methods run. locker
 * guards allRoutines, which is reached from several callers.
 */
using RendaVan.Common;
using RendaVan.Event;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Tizen.TV.GarvaVel;
namespace RendaVan.STModel
{
    internal sealed partial class RoutinesHandler : Handler, IDisposable
    {
        private readonly DisposeBag disposeBag = new DisposeBag();
        private readonly object locker = new object();
        /// <summary>
        /// Current routines across all locations. It is replaced wholesale only when the database
        /// cache was empty at fetch time.
        /// </summary>
        private List<Routine> allRoutines;
        private bool disposedValue;
        public ISubject<Event<(Location, List<Routine>)>> RoutineCacheListLoaded { get; set; }
        public ISubject<Event<ChangedRoutine>> RoutineRegistrationStateChanged { get; set; }
        public RoutinesHandler(Database.DatabaseHandler databaseHandler) : base(databaseHandler)
        {
            if (!databaseHandler.IsRoutineCacheEmpty())
            {
                allRoutines = databaseHandler.GetAllRoutineCaches();
            }
            else
            {
                allRoutines = new List<Routine>();
            }
        }

        public override void Bind()
        {
            Logger.Start();
        }
        /// <summary>
        /// Converts the routines of every location, skipping any that fail to parse. The result
        /// then goes to UpdateRoutineCacheDatas, which either seeds the cache or applies a diff.
        /// </summary>
        public void FetchingDatas()
        {
            Logger.Start();
            var allRoutine = new List<Routine>();
            STClient.Location.GetLocations().ForEach((stLocation) =>
            {
                stLocation.GetRoutines().ForEach((stRoutine) =>
                {
                    var routine = Convert(stRoutine);
                    if (routine != null)
                    {
                        allRoutine.Add(routine);
                        PrintRoutine(routine);
                    }
                    else
                    {
                        Logger.Error($"Routine parse failed. IRoutine : {stRoutine}");
                    }
                });
            });
            Logger.Info("Routine from server list : ");
            UpdateRoutineCacheDatas(allRoutine.Where((routine) => routine is object).ToList());
        }
        /// <summary>
        /// Clones the list under the lock, so subscribers get a snapshot that later changes cannot
        /// alter. An empty cache still emits, with an empty list.
        /// </summary>
        public override void EmitData()
        {
            Logger.Start();
            lock (locker)
            {
                List<Routine> cloned;
                if (!allRoutines.IsNullOrEmpty())
                {
                    cloned = allRoutines.Clone();
                }
                else
                {
                    Logger.Info("Routine cache list is empty.");
                    cloned = new List<Routine>();
                }
                Logger.Info($"lastSelectedLocation : {LastSelectedLocation}");
                Logger.Info($"All routines count : {cloned.Count}");
                cloned.ForEach(PrintRoutine);

                RoutineCacheListLoaded.OnNext(new Event<(Location, List<Routine>)>((LastSelectedLocation.Clone() as Location, cloned)));
            }
        }
        /// <summary>
        /// Each routine that parses is treated as an addition inside one database transaction.
        /// Routines that fail to parse are logged and skipped.
        /// </summary>
        public void RoutineAdded(IEnumerable<IRoutine> routines)
        {
            Logger.Start();
            using (new Database.DatabaseHandler.Transactor())
            {
                foreach (var stRoutine in routines)
                {
                    var routine = Convert(stRoutine);
                    if (routine == null)
                    {
                        Logger.Error("Parse routine failed.");
                        continue;
                    }
                    RoutineChanged(new ChangedRoutine() { ChangeState = STElementChangeState.Added, Routine = routine });
                }
            }
        }
        public void RoutineUpdated(IEnumerable<IRoutine> routines)
        {
            Logger.Start();
            using (new Database.DatabaseHandler.Transactor())
            {
                foreach (var stRoutine in routines)
                {
                    var routine = Convert(stRoutine);
                    if (routine == null)
                    {
                        Logger.Error("Parse routine failed.");
                        continue;
                    }
                    RoutineChanged(new ChangedRoutine() { ChangeState = STElementChangeState.Updated, Routine = routine });
                }
            }
        }
        /// <summary>
        /// Removal callbacks carry only ids, so the location id is looked up in the current list.
        /// If the id is not found, the removal is still emitted, with an empty LocationId.
        /// </summary>
        public void RoutineRemoved(IEnumerable<string> routineIds)
        {
            Logger.Start();
            using (new Database.DatabaseHandler.Transactor())
            {
                foreach (var stRoutineId in routineIds)
                {
                    var locationId = string.Empty;
                    lock (locker)
                    {
                        locationId = allRoutines.FirstOrDefault((routine) => routine.RoutineId.Equals(stRoutineId))?.LocationId ?? string.Empty;
                    }
                    if (locationId.IsNullOrEmpty())
                    {
                        Logger.Error($"There is no routine({stRoutineId}) in allRoutines.");
                    }
                    RoutineChanged(new ChangedRoutine() { ChangeState = STElementChangeState.Removed, Routine = new Routine() { RoutineId = stRoutineId, LocationId = locationId } });
                }
            }
        }
        /// <summary>
        /// Looks up the live routine from the client on every call, then asks it to flip its
        /// enabled status. Returns the API's success flag, or false when the id is not found.
        /// </summary>
        public async Task<bool> RoutineStateToggleAsync(string routineId)
        {
            Logger.Start();
            var stRoutineForAPI = GetRoutineById(routineId);
            if (stRoutineForAPI != null)
            {
                var beforeState = stRoutineForAPI.Enable;
                var result = await stRoutineForAPI.UpdateEnableStatusAsync();
                Logger.Info($"{stRoutineForAPI.Name}({stRoutineForAPI.Id}) state is updated({beforeState} -> {stRoutineForAPI.Enable}). result : {result.IsSuccess}");
                return result.IsSuccess;
            }
            Logger.Error("Routine is not found.");
            return false;
        }
        public override void Close()
        {
            Logger.Start();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Empties the base state and the in-memory list under the lock. The database cache is not
        /// touched here.
        /// </summary>
        public override void Clear()
        {
            Logger.Start();
            lock (locker)
            {
                base.Clear();
                allRoutines.Clear();
            }
        }
        /// <summary>
        /// With an empty database cache, every routine is inserted, the list is replaced, and a
        /// full snapshot is emitted. Otherwise only the differences from GetRoutinesDiff are
        /// applied, each raising its own change event.
        /// </summary>
        private void UpdateRoutineCacheDatas(List<Routine> allRoutines)
        {
            Logger.Start();
            if (databaseHandler.IsRoutineCacheEmpty())
            {
                using (new Database.DatabaseHandler.Transactor()) allRoutines.ForEach(databaseHandler.InsertRoutineCache);
                lock (locker)
                {
                    this.allRoutines = allRoutines;
                }
                EmitData();
                return;
            }
            var changes = databaseHandler.GetRoutinesDiff(allRoutines);
            using (new Database.DatabaseHandler.Transactor()) changes.ForEach(RoutineChanged);
        }
        /// <summary>
        /// The list and cache are updated before the event is published, so subscribers see the
        /// state that already includes the change.
        /// </summary>
        private void RoutineChanged(ChangedRoutine changed)
        {
            Logger.Start();
            Logger.Info($"Changed routine : {changed}");
            switch (changed.ChangeState)
            {
                case STElementChangeState.Added: RoutineAdded(changed); break;
                case STElementChangeState.Updated: RoutineUpdated(changed); break;
                case STElementChangeState.Removed: RoutineRemoved(changed); break;
            }
            RoutineRegistrationStateChanged.OnNext(new Event<ChangedRoutine>(changed));
        }
        private void RoutineAdded(ChangedRoutine changed)
        {
            Logger.Start();
            lock (locker)
            {
                allRoutines.Add(changed.Routine);
                databaseHandler.InsertRoutineCache(changed.Routine);
            }
        }
        /// <summary>
        /// Matching uses Routine.Equals. If no entry matches, the list is left as it is, but the
        /// database cache is still updated.
        /// </summary>
        private void RoutineUpdated(ChangedRoutine changed)
        {
            Logger.Start();

            lock (locker)
            {
                var replaceIndex = allRoutines.FindIndex(changed.Routine.Equals);
                if (replaceIndex != -1)
                {
                    allRoutines[replaceIndex] = changed.Routine;
                }
                databaseHandler.UpdateRoutineCache(changed.Routine);
            }
        }
        /// <summary>
        /// Removes every entry that Routine.Equals matches against a routine carrying only the id
        /// and location id, then drops the cache row by id.
        /// </summary>
        private void RoutineRemoved(ChangedRoutine changed)
        {
            Logger.Start();
            lock (locker)
            {
                allRoutines.RemoveAll(changed.Routine.Equals);
                databaseHandler.RemoveRoutineCache(changed.Routine.RoutineId);
            }
        }
        private void PrintRoutine(Routine routine)
        {
            Logger.Info($"Routine : {routine.Name}({routine.RoutineId}) [Enabled : {routine.Enabled}]");
            routine.Preconditions.ForEach((precondition) =>
            {
                Logger.Info($"\t{precondition}");
            });
            Logger.Info("\t >>> ");
            routine.Postconditions.ForEach((postcondition) =>
            {
                Logger.Info($"\t{postcondition}");
            });
            Logger.Info("");
        }
        private IRoutine GetRoutineById(string routineId)
        {
            var routines = STClient.Location.GetLocations().SelectMany((location) => location.GetRoutines());
            IRoutine routine = routines.Where((routine) => routine.Id.Equals(routineId)).FirstOrDefault();
            return routine;
        }
        /// <summary>
        /// disposedValue makes repeated calls do nothing. disposeBag is released only on an
        /// explicit Dispose.
        /// </summary>
        private void Dispose(bool disposing)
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
