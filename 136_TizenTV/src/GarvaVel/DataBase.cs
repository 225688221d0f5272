/*
 * Keeps a cache of items of type T keyed by string id and refreshes it in two ways. A full refresh
 * compares a new dictionary with the cache and lets subclasses validate the result. It then writes
 * the changes into the cache, raises notifications when enabled, applies deferred data and marks
 * the cache as cached. A per-item refresh reads a device id from a property list and runs a
 * handler chosen by service and list name. Depending on the handler's InvokeType, it defers,
 * ignores, or reports an update for that one item. Subclasses customise both paths through the
 * virtual hooks, and the Invokable flag gates the notifications raised here.
 */
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.GarvaVel
{
    internal abstract class DataBase<T> : IData<T>
    {
        protected DataBase() {}

        // dictionary cache of the data
        private DataDict<T> data = new DataDict<T>();

        // implmement IData interface
        public DataDict<T> Data => data;
        /// <summary>
        /// When false, both Update paths still do their work but call none of the Invoke hooks;
        /// Clear resets it to false.
        /// </summary>
        public bool Invokable { get; set; }

        // empty virtual methods

        protected virtual void Prepare() {}

        /// <summary>
        /// The default notification hooks only log, so a subclass must override them for changes to
        /// reach anyone.
        /// </summary>
        protected virtual void InvokeAdded(in Dictionary<string, T> addedDict)
            { Logger.Info("No invoke of [" + typeof(T).Name + "] data"); }
        protected virtual void InvokeRemoved(in Dictionary<string, T> removedDict)
            { Logger.Info("No invoke of [" + typeof(T).Name + "] data"); }
        protected virtual void InvokeUpdated(in Dictionary<string, T> updatedDict)
            { Logger.Info("No invoke of [" + typeof(T).Name + "] data"); }

        /// <summary>
        /// Returning true makes Invoke skip all three per-kind callbacks, leaving the subclass to
        /// handle the whole CompareResult itself.
        /// </summary>
        protected virtual bool HookedInvoking(in CompareResult<T> result) { return false; }

        /// <summary>
        /// Called when a property-list handler returns Deferred; the stored data is meant for
        /// ApplyDeferredData, which runs near the end of the full Update, after Invoke.
        /// </summary>
        protected virtual void AddDeferredData(in PropertyList propertyList) {}

        protected virtual void ApplyDeferredData() {}

        // public operations

        public virtual void Clear()
        {
            data.Clear();
            // After Clear, a later Update fills the cache without notifications until Invokable is
            // set again.
            Invokable = false;
        }

        public virtual void ClearByQuery(DynamicData query)
        {
            Logger.Info("default ClearByQuery. Do nothing");
        }

        public virtual void PrintAll()
        {
            Logger.Info("default PrintAll. Do nothing");
        }

        public virtual void Update(in Dictionary<string, T> newData, string locationId)
        {
            Logger.Info($"newData dict Count: { newData.Count }");

            // Order matters: Compare reads the cache before Apply changes it, and Invoke runs
            // after Apply, so callbacks see the cache already updated.
            Prepare();

            CompareResult<T> result = Compare(newData);

            // An empty locationId selects Validate, and any other value, including null, selects
            // ValidateOnLocation; both may edit the result by ref before it is applied.
            if (locationId != string.Empty)
                ValidateOnLocation(ref result, locationId);
            else
                Validate(ref result);

            Apply(result);

            Logger.Info($"Invokable:{ Invokable } for { typeof(T).Name }");
            if (Invokable)
                Invoke(result);

            ApplyDeferredData();

            // Set on every full Update, even when the comparison found no changes.
            Data.IsCached = true;
        }

        public virtual void Update(string serviceName, PropertyList propertyList)
        {
            string propertyListName = propertyList.GetName();
            string deviceId = string.Empty;

            // Without a device id the handler is never created or run.
            if (propertyList.ReadProperty(PropertyKey.DeviceId, ref deviceId) == false)
            {
                Logger.Info($"read failed for device id. do nothing");
                return;
            }

            Logger.Info("serviceName:" + serviceName + ", propertyListName:" + propertyListName + ", deviceId:" + deviceId + " to be updated");

            // create a hander according to the name of the property list
            var handler = PropertyListHandlerFactory.Create(serviceName, propertyListName).Handler();

            // call the handler to get the state changes of the updated items
            var result = handler(propertyList);

            // A deferred change returns before any notification; nothing is written to the cache
            // on this path.
            if (result.InvokeType == InvokeType.Deferred)
            {
                Logger.Info("Deferred - ");
                AddDeferredData(in propertyList);
                return;
            }
            else if (result.InvokeType == InvokeType.NoInvoke)
            {
                Logger.Info("Nothing Changed - ");
                return;
            }

            // The item reported comes from Fsm.Instance, not from this cache, and is wrapped in a
            // one-entry dictionary keyed by the device id.
            if (Invokable)
            {
                Dictionary<string, T> dict = new Dictionary<string, T>();
                dict[deviceId] = Fsm.Instance.GetItem<T>(deviceId);
                Logger.Info("Try to Invoke Updated for [" + deviceId + "]");
                InvokeUpdated(dict);
            }
        }

        public virtual void Add(in T newData)
        {
            Logger.Info("default Add");
        }

        public virtual void Delete(string Id)
        {
            Logger.Info("default Delete");
        }

        public virtual void ThrowIfNotExist(string id)
        {
            bool exist = data.ContainsKey(id);
            // Checks only the cache, so an id not yet loaded by an Update also throws
            // ItemNotFoundException.
            if (!exist) throw new ItemNotFoundException("item[" + typeof(T).Name + "] Not Found. itemId:" + id);
        }

        protected virtual CompareResult<T> Compare(in Dictionary<string, T> newData)
        {
            return Comparer.Compare<T>(data, newData);
        }

        protected virtual void Validate(ref CompareResult<T> result) {}
        protected virtual void ValidateOnLocation(ref CompareResult<T> result, string locationId = "") {}

        // private methods ------------------------------------------------

        private void Apply(in CompareResult<T> result)
        {
            // A null or empty part makes the null-conditional comparison false, so that part is
            // skipped; the parts are applied in the order added, removed, then updated.
            if (result.AddedDict?.Count > 0) ApplyAdded(result.AddedDict);
            if (result.RemovedDict?.Count > 0) ApplyRemoved(result.RemovedDict);
            if (result.UpdatedDict?.Count > 0) ApplyUpdated(result.UpdatedDict);
        }

        private void Invoke(in CompareResult<T> result)
        {
            // Checked before anything is logged or invoked, so a hooked result suppresses even the
            // count log.
            if (HookedInvoking(result))
            {
                Logger.Info("Invoking Hooked [" + typeof(T).Name + "]. Other invokings are skipped");
            }

            else
            {
                Logger.Info($"[{ typeof(T).Name }] added count: { result.AddedDict?.Count }, removed count: { result.RemovedDict?.Count }, updated count: { result.UpdatedDict?.Count }");

                if (result.AddedDict?.Count > 0)
                {
                    // Logs each key before the callback, giving one log line per affected id.
                    result.AddedDict?.Keys?.ToList()?.ForEach((Id) => Logger.Info("Try to Invoke Added [" + Id + "] for [" + typeof(T).Name + "]"));
                    InvokeAdded(result.AddedDict);
                }
                if (result.RemovedDict?.Count > 0)
                {
                    result.RemovedDict?.Keys?.ToList()?.ForEach((Id) => Logger.Info("Try to Invoke Removed [" + Id + "] for [" + typeof(T).Name + "]"));
                    InvokeRemoved(result.RemovedDict);
                }
                if (result.UpdatedDict?.Count > 0)
                {
                    result.UpdatedDict?.Keys?.ToList()?.ForEach((Id) => Logger.Info("Try to Invoke Updated [" + Id + "] for [" + typeof(T).Name + "]"));
                    InvokeUpdated(result.UpdatedDict);
                }
            }
        }

        protected virtual void ApplyAdded(in Dictionary<string, T> addedDict)
        {
            foreach (KeyValuePair<string, T> pair in addedDict)
            {
                string Id = pair.Key;
                T item = pair.Value;
                data[Id] = item;
                Logger.Info("[" + typeof(T).Name + "] added. id: " + Id);
            }
        }

        protected virtual void ApplyRemoved(in Dictionary<string, T> removedDict)
        {
            foreach (KeyValuePair<string, T> pair in removedDict)
            {
                string Id = pair.Key;
                T item = pair.Value;
                // Removal uses only the key; the value is read only for the log line.
                data.Remove(Id);
                Logger.Info($"{ typeof(T).Name } removed. id: { Id }, name: { item }");
            }

        }

        protected virtual void ApplyUpdated(in Dictionary<string, T> updatedDict)
        {
            foreach (KeyValuePair<string, T> pair in updatedDict)
            {
                string Id = pair.Key;
                T item = pair.Value;
                // The entry is written under its id exactly as for added items, so both kinds end
                // up stored the same way.
                data[Id] = item;
                Logger.Info($"{ typeof(T).Name } updated. id: { Id }, name: { item }");
            }
        }

    }
}
