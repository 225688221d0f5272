/*
 * Keeps a keyed cache of items of one type and brings it in line with incoming data, then calls
 * per-kind Invoke hooks. The bulk Update compares the cached dictionary with a new one, lets a
 * subclass validate the difference, and writes added, removed and updated entries into the cache.
 * It then calls the Invoke hooks only when Invokable is set, applies any deferred data and marks
 * the cache as loaded. The per-property Update instead runs a handler chosen by service and
 * property-list name, and either defers the change or reports a single updated device. Most steps
 * are virtual no-ops or log-only defaults for subclasses to override.
 */
namespace Tizen.TV.GarvaVel
{
    using global::System.Collections.Generic;
    using global::System.Linq;

    internal abstract class DataBase<T> : IData<T>
    {
        /// <summary>
        /// The cache that every Apply step writes into; Compare passes it as the current side of
        /// the comparison.
        /// </summary>
        private DataDict<T> data = new DataDict<T>();

        public DataDict<T> Data => this.data;

        /// <summary>
        /// Gates the Invoke hooks in both Update overloads; Clear resets it to false, so later
        /// updates change the cache without calling them until it is set again.
        /// </summary>
        public bool Invokable { get; set; }

        protected virtual void Prepare()
        {
            return; // do nothing
        }

        protected virtual void InvokeAdded(in Dictionary<string, T> addedDict)
        {
            Logger.Info($"No invoke of [{typeof(T).Name}] data");
            return;
        }

        protected virtual void InvokeRemoved(in Dictionary<string, T> removedDict)
        {
            Logger.Info($"No invoke of [{typeof(T).Name}] data");
            return;
        }

        protected virtual void InvokeUpdated(in Dictionary<string, T> updatedDict)
        {
            Logger.Info($"No invoke of [{typeof(T).Name}] data");
            return;
        }

        /// <summary>
        /// Returning true makes Invoke skip all three per-kind Invoke calls for that result.
        /// </summary>
        protected virtual bool HookedInvoking(in CompareResult<T> result)
        {
            return false;
        }

        /// <summary>
        /// Called by the per-property Update when its handler reports a deferred change;
        /// ApplyDeferredData runs at the end of every bulk Update.
        /// </summary>
        protected virtual void AddDeferredData(in PropertyList propertyList)
        {
            return; // do nothing
        }

        protected virtual void ApplyDeferredData()
        {
            return; // do nothing
        }

        public virtual void Clear()
        {
            this.Data.Clear();
            this.Invokable = false;
        }

        public virtual void ClearByQuery(DynamicData query)
        {
            Logger.Info($"default ClearByQuery. Do nothing"); // do nothing
        }

        public virtual void PrintAll()
        {
            Logger.Info($"default PrintAll. Do nothing"); // do nothing
        }

        /// <summary>
        /// Apply runs before Invoke, so hooks reading Data already see the new state. For example,
        /// if Compare reports c added and a removed, ApplyAdded stores c and ApplyRemoved drops a
        /// before InvokeAdded and InvokeRemoved run.
        /// </summary>
        public virtual void Update(in Dictionary<string, T> newData, string locationId)
        {
            Logger.Info($"newData dict Count: {newData.Count}");

            this.Prepare();

            CompareResult<T> result = this.Compare(in newData);

            // Only one validator runs; any locationId other than the empty string, null included,
            // selects the location-scoped one.
            if (locationId != string.Empty)
            {
                this.ValidateOnLocation(ref result, locationId);
            }
            else
            {
                this.Validate(ref result);
            }

            this.Apply(in result);
            Logger.Info($"Invokable:{this.Invokable} for {typeof(T).Name}");
            if (this.Invokable)
            {
                this.Invoke(in result);
            }

            // Deferred data is applied after the hooks, whether or not they ran.
            this.ApplyDeferredData();
            // Set even when the comparison found no change.
            this.Data.IsCached = true;
        }

        /// <summary>
        /// Per-device path that returns early, doing nothing, when the property list has no
        /// readable device id.
        /// </summary>
        public virtual void Update(string serviceName, PropertyList propertyList)
        {
            var propertyListName = propertyList.GetName();
            string deviceId = string.Empty;
            if (!propertyList.ReadProperty(PropertyKey.DeviceId, ref deviceId))
            {
                Logger.Info($"read failed for device id. do nothing");
                return;
            }

            Logger.Info($"serviceName:{serviceName}, propertyListName:{propertyListName}, deviceId:{deviceId}" +
                            $" to be updated");

            // The handler's result decides the outcome: Deferred stores the list, Nothingchanged
            // only logs, and any other type may report an update.
            var result = PropertyListHandlerFactory.Create(serviceName, propertyListName).Handler().Invoke(propertyList);
            if (result.InvokeType == InvokeType.Deferred)
            {
                Logger.Info($"Deferred - ");
                this.AddDeferredData(in propertyList);
            }
            else if (result.InvokeType == InvokeType.Nothingchanged)
            {
                Logger.Info($"Nothing Changed - ");
            }
            else
            {
                if (this.Invokable)
                {
                    // The cache is not modified on this path; the reported item is fetched through
                    // Fsm.Instance for the single device id.
                    var updated = new Dictionary<string, T>();
                    updated[deviceId] = Fsm.Instance.GetItem<T>(deviceId);
                    Logger.Info($"Try to Invoke Updated for [{deviceId}]");
                    this.InvokeUpdated(in updated);
                }
            }
        }

        public virtual void Add(in T newData)
        {
            Logger.Info($"default Add");
        }

        public virtual void Delete(string Id)
        {
            Logger.Info($"default Delete");
        }

        public virtual void ThrowIfNotExist(string id)
        {
            if (!this.data.ContainsKey(id))
            {
                throw new ItemNotFoundException($"item[{typeof(T).Name}] Not Found. itemId:{id}");
            }
        }

        /// <summary>
        /// The comparison itself is delegated to Comparer, with the cache as the current data and
        /// newData as the incoming data.
        /// </summary>
        protected virtual CompareResult<T> Compare(in Dictionary<string, T> newData)
        {
            Dictionary<string, T> currentData = this.data;
            return Comparer.Compare(in currentData, in newData);
        }

        protected virtual void Validate(ref CompareResult<T> result)
        {
            return; // do nothing
        }

        protected virtual void ValidateOnLocation(ref CompareResult<T> result, string locationId = "")
        {
            return; // do nothing
        }

        /// <summary>
        /// A null dictionary is skipped because a null Count compared with 0 is false; changes are
        /// written in the order added, removed, updated.
        /// </summary>
        private void Apply(in CompareResult<T> result)
        {
            if (result.AddedDict?.Count > 0)
            {
                this.ApplyAdded(in result.AddedDict);
            }

            if (result.RemovedDict?.Count > 0)
            {
                this.ApplyRemoved(in result.RemovedDict);
            }

            if (result.UpdatedDict?.Count > 0)
            {
                this.ApplyUpdated(in result.UpdatedDict);
            }
        }

        private void Invoke(in CompareResult<T> result)
        {
            if (this.HookedInvoking(in result))
            {
                Logger.Info($"Invoking Hooked [{typeof(T).Name}]. Other invokings are skipped");
                return;
            }

            // A missing dictionary prints an empty count here.
            Logger.Info($"[{typeof(T).Name}] added count: {result.AddedDict?.Count}, removed count: {result.RemovedDict?.Count}, updated count: {result.UpdatedDict?.Count}");
            if (result.AddedDict?.Count > 0)
            {
                result.AddedDict?.Keys.ToList()?.ForEach(Id => Logger.Info($"Try to Invoke Added [{Id}] for [{typeof(T).Name}]"));
                this.InvokeAdded(in result.AddedDict);
            }

            if (result.RemovedDict?.Count > 0)
            {
                result.RemovedDict?.Keys.ToList()?.ForEach(Id => Logger.Info($"Try to Invoke Removed [{Id}] for [{typeof(T).Name}]"));
                this.InvokeRemoved(in result.RemovedDict);
            }

            if (result.UpdatedDict?.Count > 0)
            {
                result.UpdatedDict?.Keys.ToList()?.ForEach(Id => Logger.Info($"Try to Invoke Updated [{Id}] for [{typeof(T).Name}]"));
                this.InvokeUpdated(in result.UpdatedDict);
            }
        }

        protected virtual void ApplyAdded(in Dictionary<string, T> addedDict)
        {
            // Indexer assignment overwrites an entry that already has the same id instead of
            // throwing.
            foreach (var (id, content) in addedDict)
            {
                this.data[id] = content;
                Logger.Info($"[{typeof(T).Name}] added. id: {id}");
            }
        }

        protected virtual void ApplyRemoved(in Dictionary<string, T> removedDict)
        {
            foreach (var (id, content) in removedDict)
            {
                this.data.Remove(id);
                // The content is logged through its string form as the name.
                Logger.Info($"{typeof(T).Name} removed. id: {id}, name: {content}");
            }
        }

        protected virtual void ApplyUpdated(in Dictionary<string, T> updatedDict)
        {
            foreach (var (id, content) in updatedDict)
            {
                this.data[id] = content;
                Logger.Info($"{typeof(T).Name} updated. id: {id}, name: {content}");
            }
        }
    }
}
