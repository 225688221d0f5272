/*
 * Keeps an in-memory list of lives, mirrored in a database cache, and publishes loads and changes
 * through three subjects. Fetching a location's lives converts the platform objects, then either
 * seeds the cache and the list when that location has no cache yet, or applies a database-computed
 * diff. Push-style add, update and remove calls send each item through LifeChanged, which changes
 * the list and cache under the lock and then publishes the change. Energy data is fetched or
 * parsed from JSON and published per location. Nothing in this class assigns the subjects, so
 * callers must set them before any publishing method runs.
 */
using RendaVan.Database;
using RendaVan.Event;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using ZenlaLix.Enum;
using SmartThingsAppResources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Tizen.TV.GarvaVel;
using Newtonsoft.Json;
using LifeType = Tizen.TV.GarvaVel.LifeType;

namespace RendaVan.STModel
{
    /// <summary>
    /// 입력된 허브의 라이프에 대한 정보를 로딩하고 관리하는 핸들러를 제공합니다.
    /// </summary>
    internal sealed class LifesHandler : Handler, IDisposable
    {
        /// <summary>
        /// Receives one event per energy batch; every tuple in a batch carries the same location
        /// id.
        /// </summary>
        public ISubject<Event<List<(string locationId, EnergyData energyData)>>> EnergyDataListLoaded;

        /// <summary>
        /// Receives, from EmitData, a clone of the last selected location paired with a copy of
        /// every life held in memory.
        /// </summary>
        public ISubject<Event<(Location location, List<Life> lifes)>> LifeListLoaded
        {
            get;
            set;
        }

        /// <summary>
        /// Receives one event per life that is added, updated or removed, and one per life when a
        /// location's cache is seeded for the first time.
        /// </summary>
        public ISubject<Event<ChangedLife>> LifeRegistrationStateChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Guards allLifes; the cache writes in the private LifeAdded, LifeUpdated and LifeRemoved
        /// also run inside this lock, so the list and the cache change together.
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Lives of all locations, not only one; it starts from the database cache.
        /// </summary>
        private List<Life> allLifes;
        private bool disposedValue;

        /// <summary>
        /// 입력된 로컬로케이션에 속한 라이프 정보를 로딩하고 관리하는 핸들러의 생성자
        /// </summary>
        public LifesHandler(DatabaseHandler databaseHandler) : base (databaseHandler)
        {
            // Seeding from the cache lets EmitData publish before any fetch has run.
            allLifes = new List<Life>(databaseHandler.GetAllLifeCaches());
        }

        public override void Bind()
        {
            Logger.Start();
        }

        /// <summary>
        /// 입력된 로케이션에 대해 라이프 정보를 FetchingData를 수행합니다.
        /// </summary>
        public async Task FetchingDatasAsync(string locationId)
        {
            // 디버깅을 위해 추가
            Logger.Start();

            ILocation stLocation = GetSTLocation(locationId);

            // An unknown location ends the fetch without publishing anything.
            if (stLocation == null)
            {
                Logger.Error($"There is no location for locationId({locationId}).");
                return;
            }

            // The query is deferred, so Convert runs again each time it is enumerated: once for
            // the logging below and again for each pass inside UpdateLifeCacheDatas, each pass
            // creating new Life objects.
            IEnumerable<Life> enum_life = 
                (await stLocation.GetLifesAsync()).Select(Convert)
                    .Where(life => life != null);

            Logger.Info($"Life from server list : ");
            enum_life.ForEach(life => Logger.Info($"life : {life}"));

            UpdateLifeCacheDatas(enum_life, locationId);
        }

        /// <summary>
        /// 입력된 로케이션에 대해 에너지 정보를 FetchingData를 수행합니다.
        /// </summary>
        public async Task FetchingEnergyDatasAsync(string locationId)
        {
            // 디버깅을 위해 추가
            Logger.Start();

            ILocation stLocation = GetSTLocation(locationId);

            if (stLocation == null)
            {
                Logger.Error($"There is no location for locationId({locationId}).");
                return;
            }

            // All EnergyData List in the Location
            // Assume Location has only one IEnergy
            List<EnergyData> stEnergies =
                await ((await stLocation.GetLifesAsync())
                    .Select(life => life as IEnergy)
                    .Where(energy => energy != null)
                    .Select(ConvertAsync)
                    .FirstOrDefault() ?? Task.FromResult<List<EnergyData>>(null));

            Logger.Info("Energy from server list : ");

            // A null list (no IEnergy) and an empty list (GetInfoAsync failed) both end in the
            // error branch.
            if (!stEnergies.IsNullOrEmpty())
            {
                stEnergies.ForEach(energy => Logger.Info($"location : {locationId} | energy : {energy}"));

                // Each entry is tagged with the requested id; three entries for "loc1" become
                // three ("loc1", data) tuples in one event.
                List<(string locationId, EnergyData energyData)> energyDatas =
                    stEnergies
                        .Select(data => (locationId, data))
                        .ToList();
                
                EnergyDataListLoaded.OnNext(new Event<List<(string locationId, EnergyData energyData)>>(energyDatas));
            }
            else
            {
                Logger.Error($"Energy collection is empty. location : {locationId}");
            }
        }

        public override void EmitData()
        {
            // 디버깅을 위해 추가
            Logger.Start();

            List<Life> copyList = null;

            // The copy is taken under the lock, so the logging and publishing below run without
            // holding it.
            lock (locker)
            {
                if (!allLifes.IsNullOrEmpty())
                {
                    // Subscribers get a separate list, so later changes to allLifes don't alter
                    // what they received.
                    copyList = allLifes.ToList().Clone();
                }
                else
                {
                    Logger.Info("Life list is empty.");
                    // An empty list is still published, so subscribers always get an event.
                    copyList = new List<Life>();
                }
            }

            Logger.Info($"lastSelectedLocation : {LastSelectedLocation}");
            Logger.Info($"All lifes count : {copyList.Count}");

            copyList.ForEach(life =>
            {
                Logger.Info($"Life copied : {life}");
            });

            // The location is cloned and cast with as, so a clone that isn't a Location would be
            // published as null.
            LifeListLoaded.OnNext(
                new Event<(Location location, List<Life> lifes)>(
                    (LastSelectedLocation.Clone() as Location, copyList)
                )
            );
        }

        /// <summary>
        /// 메모리 상에 적재되어 있는 라이프 리스트를 리턴합니다.
        /// </summary>
        public List<Life> GetAllLifes()
        {
            lock (locker)
            {
                // Callers get a copy; changing it does not touch the in-memory list.
                return allLifes.ToList().Clone();
            }
        }

        /// <summary>
        /// 입력된 라이프 정보들을 추가합니다.
        /// </summary>
        /// <param name="lifes"></param>
        public void LifeAdded(List<ILife> lifes)
        {
            // 디버깅을 위해 추가
            Logger.Start();

            // All cache writes that LifeChanged makes for this batch happen inside one transactor
            // scope.
            using (var transaction = new DatabaseHandler.Transactor())
            {
                foreach (ILife stLife in lifes)
                {
                    // Unsupported or failed conversions are logged and skipped; the rest of the
                    // batch still goes on.
                    Life life = Convert(stLife);

                    if (life != null)
                    {
                        LifeChanged(new ChangedLife()
                        {
                            ChangeState = STElementChangeState.Added,
                            Life = life
                        });
                    }
                    else
                    {
                        Logger.Error($"Converted life is null. stLife : {stLife}");
                    }
                }
            }
        }

        /// <summary>
        /// 입력된 라이프 정보들을 변경 사항 확인 절차 없이 무조건 UPDATE 합니다.
        /// </summary>
        public void LifeUpdated(List<ILife> lifes)
        {
            // 디버깅을 위해 추가
            Logger.Start();

            using (var transaction = new DatabaseHandler.Transactor())
            {
                foreach (ILife stLife in lifes)
                {
                    Life life = Convert(stLife);

                    if (life != null)
                    {
                        LifeChanged(new ChangedLife()
                        {
                            ChangeState = STElementChangeState.Updated,
                            Life = life
                        });
                    }
                    else
                    {
                        Logger.Error($"Converted life is null. stLife : {stLife}");
                    }
                }
            }
        }

        /// <summary>
        /// 입력된 라이프 정보들을 제거합니다.
        /// </summary>
        public void LifeRemoved(List<string> installedAppIds)
        {
            // 디버깅을 위해 추가
            Logger.Start();

            using (var transaction = new DatabaseHandler.Transactor())
            {
                foreach (string installedAppId in installedAppIds)
                {
                    // Only the id is known, so a bare Life is built from it; the list removal
                    // matches it through Life's Equals, while the cache removal uses the id alone.
                    Life life = new Life(installedAppId);
                    LifeChanged(new ChangedLife()
                    {
                        ChangeState = STElementChangeState.Removed,
                        Life = life
                    });
                }
            }
        }

        /// <summary>
        /// 입력된 에너지 정보들을 갱신합니다.
        /// </summary>
        public void EnergyUpdated(IEnumerable<string> energyList)
        {
            // 디버깅을 위해 추가
            Logger.Start();

            // Each string is its own batch and, when it resolves, yields its own event.
            foreach (string json in energyList)
            {
                Logger.Info("json : " + json);

                // A JSON null would make the List constructor throw, since it rejects a null
                // source.
                List<EnergyData> stEnergies =
                    new List<EnergyData>(
                        JsonConvert.DeserializeObject<List<EnergyData>>(json)
                    );

                if (!stEnergies.IsNullOrEmpty())
                {
                    // The location comes from the first entry's device id, and every entry in this
                    // string is tagged with it.
                    ILocation stLocation = GetSTLocationByDeviceId(stEnergies.FirstOrDefault().DeviceId);

                    if (stLocation == null)
                    {
                        Logger.Error("stLocation is null. json : " + json);
                        continue;
                    }

                    stEnergies.ForEach(energy => Logger.Info($"location : {stLocation.Id} | energy : {energy}"));

                    List<(string locationId, EnergyData energyData)> energyDatas =
                        stEnergies
                            .Select(data => (stLocation.Id, data))
                            .ToList();

                    EnergyDataListLoaded.OnNext(new Event<List<(string locationId, EnergyData energyData)>>(energyDatas));
                }
                else
                {
                    Logger.Error("Converted energy is null. json : " + json);
                    continue;
                }
            }
        }

        /// <summary>
        /// 라이프 핸들러를 닫습니다.
        /// </summary>
        public override void Close()
        {
            // 디버깅을 위해 추가
            Logger.Start();
        }

        /// <summary>
        /// 라이프 핸들러를 정리 합니다.
        /// </summary>
        public override void Clear()
        {
            lock (locker)
            {
                // The base state is cleared under the same lock as the list.
                base.Clear();

                allLifes.Clear();
            }
        }

        /// <summary>
        /// Dispose(bool) only sets a flag, so disposing frees nothing and stops no method from
        /// working.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 입력된 라이프 리스트에 대하여 라이프 캐시를 최신화 합니다.
        /// </summary>
        /// <param name="allLifes"></param>
        /// <param name="locationId"></param>
        private void UpdateLifeCacheDatas(IEnumerable<Life> allLifes, string locationId)
        {
            // 라이프 캐시에 최초에 추가하는 라이프정보들에 대한 System Event 를 RegistrationChanged 으로 변경하기 위해
            ChangedLife GetNewLife(Life life) => new ChangedLife()
            {
                ChangeState = STElementChangeState.Added,
                Life = life
            };

            // 디버깅을 위해 추가
            Logger.Start();

            // A location with no cached lives is seeded in bulk; otherwise only the differences
            // are applied.
            if (databaseHandler.IsLifeCacheEmpty(locationId))
            {
                Logger.Info($"There is no caches for locationId({locationId})");

                using (var transaction = new DatabaseHandler.Transactor())
                {
                    allLifes.ForEach(databaseHandler.InsertLifeCache);
                }

                lock (locker)
                {
                    // The parameter shadows the field, so this. is what reaches the in-memory
                    // list.
                    this.allLifes.AddRange(allLifes);
                }

                // Added events are sent straight to the subject instead of through LifeChanged,
                // because the list and cache are already filled; going through LifeChanged would
                // insert each life a second time.
                allLifes.Select(GetNewLife).ForEach(changed => LifeRegistrationStateChanged.OnNext(new Event<ChangedLife>(changed)));
            }
            else
            {
                // Each diff entry goes through LifeChanged, which both applies it and publishes
                // it.
                List<ChangedLife> changedLifeList =
                    databaseHandler.GetLifesDiff(allLifes, locationId);

                using (var transaction = new DatabaseHandler.Transactor())
                {
                    changedLifeList.ForEach(LifeChanged);
                }
            }
        }

        private void LifeChanged(ChangedLife changed)
        {
            // 디버깅을 위해 추가
            Logger.Start();

            Logger.Info($"Changed life : {changed}");

            // A state other than these three is published but changes neither the list nor the
            // cache.
            switch (changed.ChangeState)
            {
                case STElementChangeState.Added:
                    LifeAdded(changed);
                    break;

                case STElementChangeState.Updated:
                    LifeUpdated(changed);
                    break;
                    
                case STElementChangeState.Removed:
                    LifeRemoved(changed);
                    break;
            }

            // Publishing comes after the change, so a subscriber that calls GetAllLifes already
            // sees it.
            LifeRegistrationStateChanged.OnNext(new Event<ChangedLife>(changed));
        }

        private void LifeAdded(ChangedLife changed)
        {
            // 디버깅을 위해 추가
            Logger.Start();

            lock(locker)
            {
                // There is no duplicate check; adding a life already present appends a second
                // entry.
                allLifes.Add(changed.Life);
                databaseHandler.InsertLifeCache(changed.Life);
            }
        }

        private void LifeUpdated(ChangedLife changed)
        {
            // 디버깅을 위해 추가
            Logger.Start();

            lock (locker)
            {
                // If no entry matches, memory stays unchanged, but the cache update still runs.
                int index = allLifes.FindIndex(changed.Life.Equals);

                if (index != -1)
                {
                    allLifes[index] = changed.Life;
                }
                databaseHandler.UpdateLifeCache(changed.Life);
            }
        }

        private void LifeRemoved(ChangedLife changed)
        {
            // 디버깅을 위해 추가
            Logger.Start();

            lock (locker)
            {
                // Remove drops only the first matching entry.
                allLifes.Remove(changed.Life);
                databaseHandler.RemoveLifeCache(changed.Life.InstalledAppId);
            }
        }

        private Life Convert(ILife stLife)
        {
            // Other and Action lives are rejected before any mapping.
            if (stLife.Type == LifeType.Other || stLife.Type == LifeType.Action)
            {
                Logger.Error($"life type is not supported. life : {stLife}");
                return null;
            }

            // A null RenderingData becomes an empty string; the other fields are copied as they
            // are.
            var life = new Life
            {
                InstalledAppId = stLife.InstalledAppId,
                EndPointAppId = stLife.EndpointAppId,
                AppInternalName = stLife.Name,
                LocationId = stLife.LocationId,
                PluginId = stLife.PluginId,
                PluginUri = stLife.PluginUri,
                RenderingData = stLife?.RenderingData ?? string.Empty,
            };

            // Life and Dashboard map to their own values; any other accepted type becomes Unknown.
            switch (stLife.Type)
            {
                case LifeType.Life:
                    life.Type = ZenlaLix.Enum.LifeType.LIFE;
                    break;

                case LifeType.Dashboard:
                    life.Type = ZenlaLix.Enum.LifeType.DASHBOARD;
                    break;

                default:
                    life.Type = ZenlaLix.Enum.LifeType.Unknown;
                    break;
            }

            return life;
        }

        private async Task<List<EnergyData>> ConvertAsync(IEnergy stEnergy)
        {
            if (stEnergy == null)
            {
                Logger.Error("stEnergy is null.");
                return null;
            }

            GetEnergyInfoResult stEnergyInfo = await stEnergy.GetInfoAsync();

            if (stEnergyInfo.IsSuccess)
            {
                Logger.Info("json : " + stEnergyInfo.EnergyInfoJson);

                // Success returns the parsed entries.
                return new List<EnergyData>(
                    JsonConvert.DeserializeObject<List<EnergyData>>(stEnergyInfo.EnergyInfoJson)
                );
            }
            else
            {
                // An empty list, unlike null, tells the caller the call failed rather than that no
                // IEnergy exists, though both reach the same error branch.
                Logger.Error("GetInfoAsync() failed. Return empty list.");
                return new List<EnergyData>();
            }
        }

        /// <summary>
        /// Only the flag is set; no resource or subject is released.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }
    }
}
